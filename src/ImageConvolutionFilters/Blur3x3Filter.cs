using UnityEngine;
using UnityEngine.UI;

namespace ImageConvolutionFilters {
public class Blur3x3Filter : ConvolutionFilterBase
{

    public override string FilterName
    {
        get { return "Blur3x3Filter"; }
    }

    private float factor = 1.0f;
    public override float Factor
    {
        get { return factor; }
    }

    private float bias = 0.0f;
    public override float Bias
    {
        get { return bias;  }
    }

    /// <summary>
    /// The weights sum to 1.2, so with Factor 1 and Bias 0 each blurred pixel comes out about 20%
    /// brighter than the average of its neighbours.
    /// </summary>
    private float[,] filterMatrix = { 
                {   0.0f,   0.2f,   0.0f   },
                {   0.2f,   0.2f,   0.2f   },
                {   0.0f,   0.2f,   0.2f   } 
    };

    public override float[,] FilterMatrix
    {
        get { return filterMatrix; }
    }

}
}
