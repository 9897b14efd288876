/*
 * Shop scene view that shows the player's coins when it initializes and returns to the previous
 * scene on Escape or through its back button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopView : UISceneView
{
    public Text CoinsLabel;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Back");
            Loader.GoBack();
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        CoinsLabel.text = MonoSingleton<UserDataManager>.Instance.gameProgress.coins.ToString("# ##0");
    }

    protected override void DeInitialize()
    {
        base.DeInitialize();
    }

    public void OnGoBack()
    {
        Loader.GoBack();
    }
}
