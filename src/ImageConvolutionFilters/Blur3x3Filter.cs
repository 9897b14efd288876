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
    /// The pixel and its four side neighbours weigh 0.2 each; the weights sum to 1, so with Factor
    /// 1 and Bias 0 the blur keeps the image's brightness.
    /// </summary>
    private float[,] filterMatrix = { 
                {   0.0f,   0.2f,   0.0f   },
                {   0.2f,   0.2f,   0.2f   },
                {   0.0f,   0.2f,   0.0f   } 
    };

    public override float[,] FilterMatrix
    {
        get { return filterMatrix; }
    }

}
}
