/*
 * Provides a component whose UpdateScale only logs a warning.
 */
using UnityEngine;

public class Scale : MonoBehaviour
{

    public void UpdateScale()
    {
		Debug.LogWarning("This method is not yet re implemented oops!");
    }

}
