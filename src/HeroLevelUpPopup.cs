/*
 * Fills the level-up popup with one choosable reward per UI slot; each slot's button applies its
 * reward and then hides the popup through the MenuManager panel stack.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Hero level up popup.
/// </summary>
public class HeroLevelUpPopup : MonoBehaviour
{
    public Text level;
    public RewardUI[] rewardUI;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

// METHODS ---------------------------------------------------------------------------------------

    public void Setup(int level, AllyLevelUpRewardsManager.Reward[] rewards, AlliesBehaviour ally)
    {
        this.level.text = level.ToString();

        // Rewards are indexed by the slot index, so rewards must hold at least as many entries as
        // rewardUI.
        for (int i = 0; i < rewardUI.Length; i++)
        {
            rewardUI[i].icon.sprite = rewards[i].icon;
            rewardUI[i].description.text = rewards[i].Description;
            // Clearing first stops listeners from earlier Setup calls firing again; SetupReward is
            // added before Close, so the reward is applied before the popup hides.
            rewardUI[i].chooseButton.onClick.RemoveAllListeners();
            rewardUI[i].chooseButton.onClick.AddListener(rewards[i].SetupReward);
            rewardUI[i].chooseButton.onClick.AddListener(Close);
            rewards[i].ally = ally;
        }
    }

    private void Close()
    {
        Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);
    }

// CLASSES ---------------------------------------------------------------------------------------

    [System.Serializable]
    public class RewardUI
    {
        public Image icon;
        public Text description;
        public Button chooseButton;
    }
}
