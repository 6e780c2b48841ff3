/*
 * Confirms demolishing an artifact: it pays the relic reward, charges the gem cost, and sets the
 * matching artifact back to level 0 before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemolishPopup : MonoBehaviour
{
    public Image logo;
    public Text rewardLabel;
    public Text costLabel;

    public Button demolishButton;

    private int reward;
    private int cost;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Cost is the value passed to SetPopup, so the button tracks the gem balance against the
        // artifact last shown.
        demolishButton.interactable = Singleton<StatsManager>.Instance.Gems >= cost;
	}

    public void SetPopup(Sprite logo, int reward, int cost)
    {
        this.logo.sprite = logo;
        this.reward = reward;
        this.cost = cost;
        rewardLabel.text = Singleton<NumberValueConverter>.Instance.Convert(reward);
        costLabel.text = Singleton<NumberValueConverter>.Instance.Convert(cost);
    }

    public void DemolishButtonCallBack()
    {
        Singleton<StatsManager>.Instance.AddRelicks(reward);
        Singleton<StatsManager>.Instance.AddGems( -1 * cost);

        foreach(ArtifectsBehaviour behavior in GameObject.FindObjectsOfType<ArtifectsBehaviour>())
        {
            // The artifact is found by its icon sprite, so each artifact needs a distinct sprite;
            // only the first match is reset.
            if(behavior.artifectIcon == logo.sprite)
            {
                behavior.CurrentLevel = 0;
                behavior.SetUpArtifect();
                break;
            }
        }
        CancelButtonCallBack();
    }

    public void CancelButtonCallBack()
    {
        Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);
    }

}
