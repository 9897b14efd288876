/*
 * Credits screen that returns to the previous scene through Loader.GoBack, from either the Escape
 * key or a button.
 */
using UnityEngine;

public class UICreditsView : UISceneView
{
    void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Back");
            Loader.GoBack();
        }
    }

    public void OnGoBack()
    {
        Loader.GoBack();
    }

    public void OpenValmedor()
    {
        Application.OpenURL("http://www.studio.example");
    }
}
