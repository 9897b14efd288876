using UnityEngine;

/// <summary>
/// When variation is <see cref="MonoBehaviour.enabled"/>, all other variation roots are deactivated.
/// </summary>
public class Variations : MonoBehaviour
{
    public GameObject[] variationRoots;

    private void OnEnable()
    {
        // An empty array leaves every root untouched, so no index below is ever read out of range.
        if (variationRoots.Length > 0)
        {
            int variation;

            for (int i = 0; i < variationRoots.Length; i++)
            {
                variationRoots[i].SetActive(false);
            }

            variation = Random.Range(0, variationRoots.Length);
            // Clamping keeps the index valid for any non-empty array, even a single root.
            variation = Mathf.Min(variation, variationRoots.Length - 1);
            // All roots are switched off first, so exactly one stays active after this.
            variationRoots[variation].SetActive(true);
        }
    }
}
