/*
 * Drives a costume shop carousel in which Items, Simis and a fixed costume number per ID are kept
 * in parallel. SwitchItem is the one place that shows a costume's labels, model and buy or equip
 * state. Prev and next clicks wrap around the list and go through SwitchItem. Equip and buy clicks
 * write to the shared UserDataManager progress (selected costume, unlock flags, coins) and then
 * set the buttons directly rather than calling SwitchItem again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICostumesTabView : UITabView
{
    public Text ItemLabel;
    public Text SpecialLabel;
    public Text DescriptionLabel;
    public Text CostLabel;

    public Text EquipLabel;

    public Text CoinsLabel;

    public Button BuyButton;
    public Button EquipButton;

    /// <summary>
    /// Turned on in Initialize; nothing else in this class touches it.
    /// </summary>
    public GameObject Alrator3D;
    /// <summary>
    /// One animator per shop item, at the same position as in Items, so its length must be at least
    /// Items.Count. Only the entry for CurrentItem is meant to stay active.
    /// </summary>
    public Animator[] Simis;

    public List<ShopItem> Items = new List<ShopItem>();
    /// <summary>
    /// Position in both Items and Simis. It starts at 0, which Initialize relies on when it leaves
    /// Simis[0] active.
    /// </summary>
    protected int CurrentItem;

    /// <summary>
    /// Unity calls this once when the component starts, so the view begins showing itself with
    /// ShowViewAnim without any outside call.
    /// </summary>
    protected virtual void Start()
    {
        ShowView(ShowViewAnim);
    }

    protected override void Initialize()
    {
        base.Initialize();

        Alrator3D.SetActive(true);

        // Starts at 1 on purpose. Index 0 stays active because CurrentItem is still 0, and
        // SwitchItem hides Simis[CurrentItem] before it shows the chosen one.
        for(int i = 1; i < Simis.Length; i++){
            Simis[i].gameObject.SetActive(false);
        }

        // The saved costume number is used here as a list position, while the switches map IDs to
        // the numbers 0 to 9. Items must therefore be ordered to match (AlratorNormal at 0,
        // AlratorBombero at 1 and so on) for the equipped costume to be the one shown first.
        SwitchItem(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar);
    }

    protected void SwitchItem(int item)
    {
        // An out-of-range index is ignored silently, which leaves the previous item, model and
        // labels on screen.
        if (item >= Items.Count || item < 0)
            return;

        // The old model is hidden before CurrentItem changes; from here on the labels and the
        // model follow the new index.
        Simis[CurrentItem].gameObject.SetActive(false);

        CurrentItem = item;
        SpecialLabel.text = ItemLabel.text = Items[CurrentItem].Name;
        DescriptionLabel.text = Items[CurrentItem].Description;
        // Group-separated with at least one digit: a cost of 1500 shows as 1,500 under a culture
        // that groups with commas, and a cost of 0 shows as 0.
        CostLabel.text = Items[CurrentItem].Cost.ToString("#,##0");
        Simis[CurrentItem].gameObject.SetActive (true);
        // Sets the Idle trigger so the newly shown model plays its idle animation.
        Simis [CurrentItem].SetTrigger ("Idle");
		
		// Each case reads one unlock flag. A locked costume shows only Buy; an unlocked one shows
		// only Equip. Equip is disabled and reads EQUIPADO when the case's fixed number equals
		// lastSelectedCar, and otherwise it is enabled and reads EQUIPAR. An ID with no case
		// leaves both buttons as the previous item set them.
		switch (Items [CurrentItem].ID) {
		case "AlratorNormal":
			
			BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorNormalUnlock));
			EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorNormalUnlock);

			// Compares against the costume number, not CurrentItem; these are equal only while
			// Items keeps the order described in Initialize.
			if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==0)
			{
				EquipButton.interactable=false;
				EquipLabel.text="EQUIPADO";
			}
			else{
				EquipButton.interactable=true;
				EquipLabel.text="EQUIPAR";
			}
				break;
			case "AlratorBombero":
				BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorBomberoUnlock));
				EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorBomberoUnlock);

				if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==1)
				{
					EquipButton.interactable=false;
					EquipLabel.text="EQUIPADO";
				}
				else{
					EquipButton.interactable=true;
					EquipLabel.text="EQUIPAR";
				}
				break;
			case "AlratorCharro":
			BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCharroUnlock));
			EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCharroUnlock);

			if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==2)
			{
				EquipButton.interactable=false;
				EquipLabel.text="EQUIPADO";
			}
			else{
				EquipButton.interactable=true;
				EquipLabel.text="EQUIPAR";
			}
				break;
			case "AlratorCorredor":
			BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCorredorUnlock));
			EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCorredorUnlock);

			if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==3)
			{
				EquipButton.interactable=false;
				EquipLabel.text="EQUIPADO";
			}
			else{
				EquipButton.interactable=true;
				EquipLabel.text="EQUIPAR";
			}
				break;
			case "AlratorSanta":
			BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorSantaUnlock));
			EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorSantaUnlock);

			if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==4)
			{
				EquipButton.interactable=false;
				EquipLabel.text="EQUIPADO";
			}
			else{
				EquipButton.interactable=true;
				EquipLabel.text="EQUIPAR";
			}
				break;
			case "AlratorCupido":
			BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCupidoUnlock));
			EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCupidoUnlock);

			if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==5)
			{
				EquipButton.interactable=false;
				EquipLabel.text="EQUIPADO";
			}
			else{
				EquipButton.interactable=true;
				EquipLabel.text="EQUIPAR";
			}
				break;

			case "AlratorAstronauta":
			BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorAstronautaUnlock));
			EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorAstronautaUnlock);

			if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==6)
			{
				EquipButton.interactable=false;
				EquipLabel.text="EQUIPADO";
			}
			else{
				EquipButton.interactable=true;
				EquipLabel.text="EQUIPAR";
			}
				break;

			case "AlratorAzteca":
			BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorAztecaUnlock));
			EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorAztecaUnlock);

			if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==7)
			{
				EquipButton.interactable=false;
				EquipLabel.text="EQUIPADO";
			}
			else{
				EquipButton.interactable=true;
				EquipLabel.text="EQUIPAR";
			}
				break;

			case "AlratorHuichol":
			BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorHuicholUnlock));
			EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorHuicholUnlock);

			if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==8)
			{
				EquipButton.interactable=false;
				EquipLabel.text="EQUIPADO";
			}
			else{
				EquipButton.interactable=true;
				EquipLabel.text="EQUIPAR";
			}
				break;

			case "AlratorSamurai":
			BuyButton.gameObject.SetActive(!(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorSamuraiUnlock));
			EquipButton.gameObject.SetActive(MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorSamuraiUnlock);

			if(MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar==9)
			{
				EquipButton.interactable=false;
				EquipLabel.text="EQUIPADO";
			}
			else{
				EquipButton.interactable=true;
				EquipLabel.text="EQUIPAR";
			}
				break;
		}
    }

    /// <summary>
    /// Steps back one and wraps from the first item to the last: with 10 items and CurrentItem 0,
    /// the target is 9.
    /// </summary>
    public void OnPrevClick ()
    {
        SwitchItem(CurrentItem-1 == -1 ? Items.Count-1 : CurrentItem-1);
    }

    public void OnNextClick()
    {
        // Steps forward with wrap-around: with 10 items, (9 + 1) % 10 gives 0.
        SwitchItem((CurrentItem+1) % Items.Count);
    }

    public void OnEquipClick()
    {
		// Stores the costume's fixed number as the selected one and plays its voice clip.
		// SwitchItem shows Equip only for unlocked costumes, and nothing in this method checks the
		// unlock flag again.
		switch (Items [CurrentItem].ID) {
		case "AlratorNormal":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 0;
			AudioManager.PlayUISFX("alrator_voces_normal", 1f, 1f, false, true);
			break;
		case "AlratorBombero":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 1;
			AudioManager.PlayUISFX("alrator_voces_bombero", 1f, 1f, false, true);
			break;
		case "AlratorCharro":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 2;
			AudioManager.PlayUISFX("alrator_voces_charro", 1f, 1f, false, true);
			break;
		case "AlratorCorredor":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 3;
			AudioManager.PlayUISFX("alrator_voces_corredor", 1f, 1f, false, true);
			break;
		case "AlratorSanta":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 4;
			AudioManager.PlayUISFX("alrator_voces_santa", 1f, 1f, false, true);
			break;
		case "AlratorCupido":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 5;
			AudioManager.PlayUISFX("alrator_voces_cupido", 1f, 1f, false, true);
			break;
		case "AlratorAstronauta":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 6;
			AudioManager.PlayUISFX("voice_buyAstronaut", 1f, 1f, false, true);
			break;
		case "AlratorAzteca":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 7;
			AudioManager.PlayUISFX("voice_buyAztec", 1f, 1f, false, true);
			break;
		case "AlratorHuichol":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 8;
			AudioManager.PlayUISFX("voice_buyTipico", 1f, 1f, false, true);
			break;
		case "AlratorSamurai":
			MonoSingleton<UserDataManager>.Instance.gameProgress.lastSelectedCar = 9;
			AudioManager.PlayUISFX("voice_buySamuraiSuit", 1f, 1f, false, true);
			break;
		};

        // Updates the buttons in place instead of calling SwitchItem, so the model keeps its Dance
        // trigger rather than being set back to Idle.
        Simis[CurrentItem].SetTrigger("Dance");
        EquipButton.interactable = false;
        EquipLabel.text = "EQUIPADO";
    }

    public void OnBuyClick()
    {
        // Nothing happens when coins are short. With 1000 coins and a cost of 800, the purchase
        // goes through and leaves 200.
        if (MonoSingleton<UserDataManager>.Instance.gameProgress.coins >= Items[CurrentItem].Cost) {
			// There is no AlratorNormal case: that costume is treated as owned from the start.
			switch( Items[CurrentItem].ID){
				case "AlratorBombero":
					MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorBomberoUnlock = true;
					// Each purchase reports a Store_Purchase event whose item entry is the costume
					// ID.
					Dictionary<string, object> bomberoPurchase = new Dictionary<string, object>() { { "item", "AlratorBombero" } };
					MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, bomberoPurchase);
					break;
				case "AlratorCharro":
					MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCharroUnlock = true;
					Dictionary<string, object> charroPurchase = new Dictionary<string, object>() { { "item", "AlratorCharro" } };
					MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, charroPurchase);
					break;
				case "AlratorCorredor":
					MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCorredorUnlock = true;
					Dictionary<string, object> corredorPurchase = new Dictionary<string, object>() { { "item", "AlratorCorredor" } };
					MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, corredorPurchase);
					break;
				case "AlratorSanta":
					MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorSantaUnlock = true;
					Dictionary<string, object> santaPurchase = new Dictionary<string, object>() { { "item", "AlratorSanta" } };
					MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, santaPurchase);
					break;
				case "AlratorCupido":
					MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorCupidoUnlock = true;
					Dictionary<string, object> cupidoPurchase = new Dictionary<string, object>() { { "item", "AlratorCupido" } };
					MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, cupidoPurchase);
					break;
				case "AlratorAstronauta":
					MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorAstronautaUnlock = true;
					Dictionary<string, object> astronautaPurchase = new Dictionary<string, object>() { { "item", "AlratorAstronauta" } };
					MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, astronautaPurchase);
					break;
				case "AlratorAzteca":
					MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorAztecaUnlock = true;
					Dictionary<string, object> aztecaPurchase = new Dictionary<string, object>() { { "item", "AlratorAzteca" } };
					MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, aztecaPurchase);
					break;
				case "AlratorHuichol":
					MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorHuicholUnlock = true;
					Dictionary<string, object> huicholPurchase = new Dictionary<string, object>() { { "item", "AlratorHuichol" } };
					MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, huicholPurchase);
					break;
				case "AlratorSamurai":
					MonoSingleton<UserDataManager>.Instance.gameProgress.AlratorSamuraiUnlock = true;
					Dictionary<string, object> samuraiPurchase = new Dictionary<string, object>() { { "item", "AlratorSamurai" } };
					MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.Store_Purchase, samuraiPurchase);
					break;
			};
            // After buying, Buy is hidden and Equip is shown enabled. This matches what SwitchItem
            // shows for an unlocked costume that is not the selected one.
            Simis[CurrentItem].SetTrigger("Dance");
            BuyButton.gameObject.SetActive(false);
            EquipButton.gameObject.SetActive(true);
            EquipButton.interactable = true;
            EquipLabel.text = "EQUIPAR";
            // The cost is subtracted only after the unlock flag is set. The coins label then uses
            // the # ##0 pattern, unlike the cost label.
            MonoSingleton<UserDataManager>.Instance.gameProgress.coins -= Items[CurrentItem].Cost;
            CoinsLabel.text = MonoSingleton<UserDataManager>.Instance.gameProgress.coins.ToString("# ##0");
            // Raised before UpdateAchievementsStatus runs, so any check it makes on this count
            // already includes the new costume.
            MonoSingleton<UserDataManager>.Instance.gameProgress.CostumesUnlocked++;
            MonoSingleton<AchievementManager>.Instance.UpdateAchievementsStatus();

			AudioManager.PlayUISFX("alrator_sfx_compraRealizada", 1f, 1f, false, false);
        }
    }
}
