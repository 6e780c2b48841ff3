/*
 * Drives a shop screen with a timed free deal, two gem-priced deals and four in-app purchase
 * packs. Start logs the screen and fills the fixed price labels from Constants once. Update then
 * polls every frame to refresh the free-deal countdown, the gem deals' interactable state and the
 * gold and gem balances. The free deal's next availability is a timestamp kept in PlayerPrefs and
 * exposed through ResetAtTime; OnClickDeal1 pushes it 30 minutes ahead and Update compares it with
 * the clock. Gem deals open the shared gift panel and subtract gems, while the pack buttons go to
 * the Android purchase manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StorePanelManager : MonoBehaviour
{
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	// INSPECTOR

	public GameObject giftPanel;

	public Button dealButton1;
	public Button dealButton2;
	public Button dealButton3;
	public Text dealLabel1;
	public Text dealLabel2;
	public Text dealLabel3;
	public Text dealValueLabel1;

	public Text inAppPriceLabel1;
	public Text inAppPriceLabel2;
	public Text inAppPriceLabel3;
	public Text inAppPriceLabel4;
	public Text inAppValueLabel1;
	public Text inAppValueLabel2;
	public Text inAppValueLabel3;
	public Text inAppValueLabel4;

	public Text currentGoldLabel;
	public Text currentGemLabel;

	public GameObject standardDealPanel;

	public AudioClip rareDeal;
	public AudioClip epicDeal;
	public AudioClip freeDeal;

	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	private DateTime resetAtTime;

	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public DateTime ResetAtTime
	{
		// The stored value is DateTime.ToBinary written as a decimal string. On the first read no
		// key exists, so the current time is written, which makes the free deal available at once.
		get
		{
			if (!PlayerPrefs.HasKey("deal_reset_at_time"))
			{
				PlayerPrefs.SetString("deal_reset_at_time", DateTime.Now.ToBinary().ToString());
			}

			// The field is refreshed from PlayerPrefs on every read, so the stored key, not the
			// field, holds the value the rest of the class sees.
			resetAtTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("deal_reset_at_time")));
			return resetAtTime;
		}
		set
		{
			resetAtTime = value;
			// Writes the same key and ToBinary string both locally and through CloudDataManager.
			PlayerPrefs.SetString("deal_reset_at_time", resetAtTime.ToBinary().ToString());
			Singleton<CloudDataManager>.Instance.SaveData("deal_reset_at_time", resetAtTime.ToBinary().ToString());
		}
	}

	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	private void Start()
	{
		UniversalAnalytics.LogScreenView("Shop");

		// Setup runs only once because every value it shows comes from Constants.
		Setup();	
	}

	private void Update()
	{
		// Reads PlayerPrefs through the getter each frame. A positive remainder means the free
		// deal is still cooling down.
		TimeSpan timeSpan = ResetAtTime - DateTime.Now;

		if (timeSpan.TotalSeconds > 0)
		{
			// Hours, Minutes and Seconds are components, not totals: 25 minutes 5 seconds left
			// shows 00:25:05, and whole days are not shown.
			dealLabel1.text = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds); 
			dealButton1.interactable = false;
		}
		else
		{
			// Once the timestamp has passed, the button stays free until OnClickDeal1 moves it
			// forward again.
			dealLabel1.text = "FREE";
			dealButton1.interactable = true;
		}

		// The same gem costs that OnClickDeal2 and OnClickDeal3 take and Setup shows.
		dealButton2.interactable = Constants.deal2Price <= Singleton<StatsManager>.Instance.Gems;
		dealButton3.interactable = Constants.deal3Price <= Singleton<StatsManager>.Instance.Gems;

		// Both balances are reconverted every frame, so changes from deals or purchases appear
		// without any callback.
		currentGoldLabel.text = Singleton<NumberValueConverter>.Instance.Convert(Singleton<StatsManager>.Instance.CurrentEarnings);
		currentGemLabel.text = Singleton<NumberValueConverter>.Instance.Convert(Singleton<StatsManager>.Instance.Gems);
	}

	/// <summary>
	/// Display text from Constants. The deal prices are the ones the deals charge; the pack prices
	/// and amounts are shown only.
	/// </summary>
	private void Setup()
	{
		dealLabel2.text = Constants.deal2Price.ToString();
		dealLabel3.text = Constants.deal3Price.ToString();
		dealValueLabel1.text = Constants.deal1Value.ToString();

		inAppPriceLabel1.text = "$ " + Constants.inAppPrice1;
		inAppPriceLabel2.text = "$ " + Constants.inAppPrice2;
		inAppPriceLabel3.text = "$ " + Constants.inAppPrice3;
		inAppPriceLabel4.text = "$ " + Constants.inAppPrice4;

		inAppValueLabel1.text = string.Format("{0} Gems {1} Relicks", Constants.inApp1Value1, Constants.inApp2Value1);
		inAppValueLabel2.text = string.Format("{0} Gems {1} Relicks", Constants.inApp1Value2, Constants.inApp2Value2);
		inAppValueLabel3.text = string.Format("{0} Gems {1} Relicks", Constants.inApp1Value3, Constants.inApp2Value3);
		inAppValueLabel4.text = string.Format("{0} Gems {1} Relicks", Constants.inApp1Value4, Constants.inApp2Value4);
	}		

	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public void OnClickDeal1()
	{
		// The free deal costs nothing. Taking it only restarts the cooldown set below, which
		// Update turns into a disabled button on the next frame.
		Singleton<MenuManager>.Instance.ShowPanel(standardDealPanel, true);

		ResetAtTime = DateTime.Now.AddMinutes(30);

		Singleton<SoundManager>.Instance.PlayClip(freeDeal);
		Singleton<TutorialManager>.Instance.SwitchState(TutorialManager.TutorialState.NONE);
		UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_IAP, Constants.GA_ACTION_TYPE_IAP, "Deal 1 Clicks", 0);
	}

	public void OnClickDeal2()
	{
		Singleton<MenuManager>.Instance.ShowPanel(giftPanel, true);
		// SetupPanel gets 2, the player's current damage-upgrade cost truncated to int, and false.
		// OnClickDeal3 passes 4, twice that cost, and true.
		giftPanel.GetComponent<GiftOpenningPanel>().SetupPanel(2, (int)(Singleton<StatsManager>.Instance.CostToUpgardePlayerDamage * 1f), false);
		// The negative amount withdraws the deal price. This handler does no balance check of its
		// own; the only check is the interactable flag that Update sets.
		Singleton<StatsManager>.Instance.AddGems(-Constants.deal2Price);

		Singleton<SoundManager>.Instance.PlayClip(rareDeal);
		UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_IAP, Constants.GA_ACTION_TYPE_IAP, "Deal 2 Clicks", 0);
	}

	public void OnClickDeal3()
	{
		Singleton<MenuManager>.Instance.ShowPanel(giftPanel, true);
		giftPanel.GetComponent<GiftOpenningPanel>().SetupPanel(4, (int)(Singleton<StatsManager>.Instance.CostToUpgardePlayerDamage * 2f), true);
		Singleton<StatsManager>.Instance.AddGems(-Constants.deal3Price);

		Singleton<SoundManager>.Instance.PlayClipOnTapSource(epicDeal);
		UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_IAP, Constants.GA_ACTION_TYPE_IAP, "Deal 3 Clicks", 0);
	}

	public void OnClickInApp1()
	{
		// A purchase is requested only once the payment helper reports it is initialised.
		// Otherwise the click starts initialisation, and nothing is bought on this click.
		if (GPaymnetManagerExample.isInited)
		{
			// A product still marked as purchased in the inventory is consumed before the new
			// purchase request, so the same pack can be requested again.
			if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.IsProductPurchased(Constants.inAppId1))
			{
				GPaymnetManagerExample.consume(Constants.inAppId1);
			}

			SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(Constants.inAppId1);
		}
		else
		{
			GPaymnetManagerExample.init();
			Debug.Log("Error : PaymnetManagerExample not yet inited");
		}
		// The click is logged whether or not the purchase flow started.
		UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_IAP, Constants.GA_ACTION_TYPE_IAP, "Pack 1 Clicks", 0);
	}

	/// <summary>
	/// Same flow as OnClickInApp1 for inAppId2. The four pack handlers differ only in product id
	/// and event label.
	/// </summary>
	public void OnClickInApp2()
	{
		if (GPaymnetManagerExample.isInited)
		{
			if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.IsProductPurchased(Constants.inAppId2))
			{
				GPaymnetManagerExample.consume(Constants.inAppId2);
			}

			SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(Constants.inAppId2);
		}
		else
		{
			GPaymnetManagerExample.init();
			Debug.Log("Error : PaymnetManagerExample not yet inited");
		}
		UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_IAP, Constants.GA_ACTION_TYPE_IAP, "Pack 2 Clicks", 0);
	}

	public void OnClickInApp3()
	{
		if (GPaymnetManagerExample.isInited)
		{
			if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.IsProductPurchased(Constants.inAppId3))
			{
				GPaymnetManagerExample.consume(Constants.inAppId3);
			}

			SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(Constants.inAppId3);
		}
		else
		{
			GPaymnetManagerExample.init();
			Debug.Log("Error : PaymnetManagerExample not yet inited");
		}
		UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_IAP, Constants.GA_ACTION_TYPE_IAP, "Pack 3 Clicks", 0);
	}

	public void OnClickInApp4()
	{
		if (GPaymnetManagerExample.isInited)
		{
			if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.IsProductPurchased(Constants.inAppId4))
			{
				GPaymnetManagerExample.consume(Constants.inAppId4);
			}

			SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(Constants.inAppId4);
		}
		else
		{
			GPaymnetManagerExample.init();
			Debug.Log("Error : PaymnetManagerExample not yet inited");
		}
		UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_IAP, Constants.GA_ACTION_TYPE_IAP, "Pack 4 Clicks", 0);
	}

	public void Close()
	{
		Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);

		// FindObjectOfType searches the scene on every call and uses the first PanelManager it
		// finds.
		FindObjectOfType<PanelManager>().ClosePanel(3);
	}
}
