/*
 * Fortune-cookie panel. It shows relic and gem counts and enables the crack button only when
 * relics cover the current cost. Cracking spends that cost, opens the cracking panel and
 * multiplies the persisted cost by five.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearPanelManager : MonoBehaviour {

    public Text currentArtifectsLabel;
    public Text currentGemsLabel;

    public Button crackCookieButton;
    public Text crackCookieCostLabel;

    public Sprite normalSprite;
    public Sprite inactiveSprite;

    public GameObject crackingCookiePanel;

    int crackCookieCost = 10;

    public int CrackCookieCost
    {
        get
        {
            if(!PlayerPrefs.HasKey("crack_cookie_cost"))
            {
                PlayerPrefs.SetInt("crack_cookie_cost", 10);
            }

            crackCookieCost = PlayerPrefs.GetInt("crack_cookie_cost");
            return crackCookieCost;
        }
        set
        {
            crackCookieCost = value;
            PlayerPrefs.SetInt("crack_cookie_cost", crackCookieCost);
        }
    }


    void Start ()
	{
        UniversalAnalytics.LogScreenView("Gear");
        SetPanelStatus ();
        crackCookieButton.onClick.AddListener (OnCrackCookie);
    }

    void Update ()
	{
        // Compares against the cached field, which the CrackCookieCost getter refreshes from
        // PlayerPrefs on each SetPanelStatus call.
        bool canCrackCookie = crackCookieCost <= StatsManager.Instance.Relicks;
        crackCookieButton.interactable = canCrackCookie;
        crackCookieButton.image.sprite = canCrackCookie ? normalSprite : inactiveSprite;
        SetPanelStatus ();
    }

    void SetPanelStatus ()
	{
        crackCookieCostLabel.text = NumberValueConverter.Instance.Convert(CrackCookieCost);
        currentArtifectsLabel.text = NumberValueConverter.Instance.Convert(StatsManager.Instance.Relicks);
        currentGemsLabel.text = NumberValueConverter.Instance.Convert(StatsManager.Instance.Gems);
    }

    public void OnCrackCookie ()
	{
        StatsManager.Instance.AddRelicks(-1 * crackCookieCost);
        MenuManager.Instance.ShowPanel(crackingCookiePanel, true);
        // The cost grows fivefold per crack: 10, 50, 250, 1250. The amount deducted above is the
        // cost before the increase.
        CrackCookieCost = crackCookieCost * 5;

        //Analytics
        UniversalAnalytics.LogEvent(Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_GEAR, "Fortune Cookie Clicks", 0);
    }
    
    public void Close ()
	{
        MenuManager.Instance.ShowPanel(gameObject, false);
        // Also tells the PanelManager to close panel index 2.
        FindObjectOfType<PanelManager>().ClosePanel(2);
    }
	
}
