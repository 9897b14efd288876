/*
 * A shop tab that pages through power-up items one at a time, showing each item's name, icon,
 * description and cost. The buy button is hidden when the item's unlock flag in saved progress is
 * already set. Buying an affordable item sets its flag, reports a store purchase to analytics and
 * takes the cost from the coins. It then counts the unlock and refreshes achievements. String ID
 * cases tie the inspector-edited ShopItem list to the unlock flags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Serializable so the Items list can be filled in the inspector; ID must be one of the strings the
/// switch cases test.
/// </summary>
[System.Serializable]
public class ShopItem
{
    public string ID;

    public string Name;

    public string Description;

    public Sprite Icon;

    /// <summary>
    /// Compared with the player's coins using &gt;=, so an exact balance is enough to buy.
    /// </summary>
    public int Cost;
}

public class UIPowerUpTabView : UITabView
{
    public List<ShopItem> Items = new List<ShopItem>();

    public Text ItemLabel;
    public Text SpecialLabel;
    public Image ItemIcon;
    public Text DescriptionLabel;
    public Text CostLabel;
    public Text CoinsLabel;
    public Button BuyBtn;

    public GameObject Alrator3D;
    protected int CurrentItem;

    protected virtual void Start()
    {
        ShowView(ShowViewAnim);
    }

    protected override void Initialize()
    {
        base.Initialize();
        Alrator3D.SetActive(false);
        // Shows the first item each time the tab initializes, after hiding the 3D character model.
        SwitchItem(0);
    }

    protected void SwitchItem(int item)
    {
        // Out-of-range indexes are ignored, so an empty Items list leaves every label untouched.
        if (item >= Items.Count || item < 0) return;
        CurrentItem = item;

        SpecialLabel.text = ItemLabel.text = Items[CurrentItem].Name;
        ItemIcon.sprite = Items[CurrentItem].Icon;
        DescriptionLabel.text = Items[CurrentItem].Description;
        // The comma format groups digits with the current culture's separator, unlike the literal
        // space used for the coin labels.
        CostLabel.text = Items[CurrentItem].Cost.ToString("#,##0");

        // For an ID that no case names, the buy button keeps whatever state the previous item left
        // it in.
        switch(Items[CurrentItem].ID){
            case "MAGNET":
                BuyBtn.gameObject.SetActive(!MonoSingleton<UserDataManager>.Instance.gameProgress.MagnetUnlock);
                break;
            case "SHIELD":
                BuyBtn.gameObject.SetActive(!MonoSingleton<UserDataManager>.Instance.gameProgress.ShieldUnlock);
                break;
            case "MEGA":
                BuyBtn.gameObject.SetActive(!MonoSingleton<UserDataManager>.Instance.gameProgress.MegaUnlock);
                break;
            case "SUPERVITAMINA":
                BuyBtn.gameObject.SetActive(!MonoSingleton<UserDataManager>.Instance.gameProgress.SuperVitaminaUnlock);
                break;
            case "FLOATINGSIMI":
                BuyBtn.gameObject.SetActive(!MonoSingleton<UserDataManager>.Instance.gameProgress.FloatingAlratorUnlock);
                break;   
            case "SAMURAISWORD":
                BuyBtn.gameObject.SetActive(!MonoSingleton<UserDataManager>.Instance.gameProgress.SamuraiSwordUnlock);
                break;   
        }
    }

    public void OnPrevClick()
    {
        // Wraps backwards: with 4 items, index 0 goes to 3.
        SwitchItem(((CurrentItem - 1) == -1)?(Items.Count-1):(CurrentItem - 1));
    }

    public void OnNextClick()
    {
        // Wraps forwards by modulo: with 4 items, index 3 goes to 0. Items must not be empty here,
        // or the modulo divides by zero.
        SwitchItem((CurrentItem + 1) % Items.Count);
    }

    public void OnBuyClick()
    {
        // With 500 coins and a cost of 500 the purchase goes through and leaves 0; with 499
        // nothing happens, with no sound or message.
        if (MonoSingleton<UserDataManager>.Instance.gameProgress.coins >= Items[CurrentItem].Cost)
        {
            switch(Items[CurrentItem].ID){
                case "MAGNET":
                    MonoSingleton<UserDataManager>.Instance.gameProgress.MagnetUnlock = true;
                    var magnetdata = new Dictionary<string, object>();
                    magnetdata.Add("item", "Magnet");
                    MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, magnetdata);
                    break;
                case "SHIELD":
                    MonoSingleton<UserDataManager>.Instance.gameProgress.ShieldUnlock = true;
                    var shielddata = new Dictionary<string, object>();
                    shielddata.Add("item", "Shield");
                    MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, shielddata);
                    break;
                case "MEGA":
                    MonoSingleton<UserDataManager>.Instance.gameProgress.MegaUnlock = true;
                    var megadata = new Dictionary<string, object>();
                    megadata.Add("item", "MegaAlrator");
                    MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, megadata);
                    break;
                case "SUPERVITAMINA":
                    MonoSingleton<UserDataManager>.Instance.gameProgress.SuperVitaminaUnlock = true;
                    var vitamidata = new Dictionary<string, object>();
                    vitamidata.Add("item", "SuperVitamina");
                    MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, vitamidata);
                    AudioManager.PlayUISFX("voice_superVitaminas");
                    break;
                case "FLOATINGSIMI":
                    MonoSingleton<UserDataManager>.Instance.gameProgress.FloatingAlratorUnlock = true;
                    var floatingsimidata = new Dictionary<string, object>();
                    floatingsimidata.Add("item", "FloatingAlrator");
                    MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, floatingsimidata);
                    AudioManager.PlayUISFX("voice_alratorVolador");
                    break;  
                case "SAMURAISWORD":
                    MonoSingleton<UserDataManager>.Instance.gameProgress.SamuraiSwordUnlock = true;
                    var samuraidata = new Dictionary<string, object>();
                    samuraidata.Add("item", "SamuraiSword");
                    MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, samuraidata);
                    AudioManager.PlayUISFX("voice_buySamuraiPower");
                    break;  
            }

            // The cost is deducted once per purchase, and the coin label is refreshed from the new
            // balance.
            MonoSingleton<UserDataManager>.Instance.gameProgress.coins -= Items[CurrentItem].Cost;
            CoinsLabel.text = MonoSingleton<UserDataManager>.Instance.gameProgress.coins.ToString("# ##0");
            MonoSingleton<UserDataManager>.Instance.gameProgress.PowerUpsUnlocked++;
            // The unlock counter is raised before achievements are re-evaluated, so that check can
            // see the new count.
            MonoSingleton<AchievementManager>.Instance.UpdateAchievementsStatus();

            // The button is hidden because the item is now unlocked, which matches what SwitchItem
            // would show for it.
            BuyBtn.gameObject.SetActive(false);
                    
            AudioManager.PlayUISFX("alrator_sfx_compraRealizada");
        }
    }
}
