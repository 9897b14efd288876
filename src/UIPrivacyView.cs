/*
 * Privacy screen that returns to the previous scene on the Escape key or through its on-screen
 * button.
 */
using UnityEngine;

public class UIPrivacyView : UISceneView
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Back");
            Loader.GoBack();
        }
    }

    public void OnGoBack()
    {
        Loader.GoBack();
    }
}
