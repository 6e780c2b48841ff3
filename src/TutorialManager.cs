/*
 * Runs the first-run tutorial as a small state machine. Callers ask SwitchState for a step, and
 * the step starts only when the current state is the one it must follow and the saved flags show
 * that earlier tutorials are done and this one is not. Each flag is kept in PlayerPrefs as 0 or 1,
 * and every write also goes to CloudDataManager, so a finished step is skipped on later runs.
 * Starting a step switches on the panel, its text, arrows and dark layers, and reorders buttons
 * among their siblings; NONE switches the overlays off again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : Singleton<TutorialManager>
{
    /// <summary>
    /// Most steps come in pairs. The first step of a pair is entered from NONE and points at a menu
    /// button; the second is entered only from that first step and points at a control inside the
    /// menu. TAP is the only single step. TAP is also the first member, so it is the default value
    /// of a TutorialState field.
    /// </summary>
    public enum TutorialState
    {
        TAP,
        TAP_ON_HEREOS_TAP_DAMAGE,
        UPGRADE_TAP_DAMAGE,
        UNLOCK_ALLY,
        TAP_ON_HEREOS_UNLOCK_ALLY,
        NONE,
        HOME,
        ACHIEVEMENT,
        GIFT,
        FREE_GIFT,
        PRESTIGE,
        PRESTIGE_HOME_SCREEN
    }

    /// <summary>
    /// Scene objects the steps switch on and off or reorder. Each one is used by at least one step
    /// without a null check, so all must be assigned before SwitchState runs.
    /// </summary>
    public GameObject tutorialPanel;
    public Text tutorialText;
    public GameObject heroButtonArrow;
    public GameObject heroButtonBlackLayer;
    public GameObject upgradeTapDamageButtonArrow;
    public GameObject unlockAllyButtonArrow;
    public GameObject homeButtonArrow;
    public Transform heroButton;
    public Transform homeButton;

    public GameObject achiementButtonArrow;
    public GameObject achiementButtonBlackLayer;
    public Transform giftButton;
    public GameObject giftButtonArrow;
    public GameObject freeGiftBlackLayer;

    /// <summary>
    /// Shown by Text3 near the end of the tap step, and hidden when that step's timer returns the
    /// tutorial to NONE.
    /// </summary>
    public GameObject hand;

    public Transform prestigeButton;
    public Transform achievementButton;
    public GameObject prestigeButtonArrow;

    /// <summary>
    /// Cached copies of the saved flags. Each getter overwrites its field from PlayerPrefs, so the
    /// steps always check the stored value, not the field.
    /// </summary>
    private bool isTapTutorialShown = false;
    private bool isUpgradeTapDamageTutorialShown = false;
    private bool isAllyUnlockTutorialShown = false;
    private bool isAchievementTutorialShown = false;
    private bool isGiftTutorialShown = false;
    private bool isPrestigeTutorialShown = false;
    private bool isPrestigeHomeTutorialShown = false;
    /// <summary>
    /// The getter writes 0 for a missing key before reading it, so a fresh install reads false and
    /// the key exists afterwards. Any stored value other than 1 also reads as false.
    /// </summary>
    public bool IsTapTutorialShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_tap_tutorial"))
                PlayerPrefs.SetInt("is_tap_tutorial", 0);
            isTapTutorialShown = PlayerPrefs.GetInt("is_tap_tutorial") == 1;
            return isTapTutorialShown;
        }
        // Stores the flag locally as 1 or 0 and passes the bool to CloudDataManager under the same
        // key. The other flag properties below follow this pattern, each with its own key.
        set
        {
            isTapTutorialShown = value;
            PlayerPrefs.SetInt("is_tap_tutorial", isTapTutorialShown ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_tap_tutorial", isTapTutorialShown);
        }
    }

    public bool IsUpgradeTapDamageTutorialShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_upgrade_tap_tutorial"))
                PlayerPrefs.SetInt("is_upgrade_tap_tutorial", 0);
            isUpgradeTapDamageTutorialShown = PlayerPrefs.GetInt("is_upgrade_tap_tutorial") == 1;
            return isUpgradeTapDamageTutorialShown;
        }
        set
        {
            isUpgradeTapDamageTutorialShown = value;
            PlayerPrefs.SetInt("is_upgrade_tap_tutorial", isUpgradeTapDamageTutorialShown ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_upgrade_tap_tutorial", isUpgradeTapDamageTutorialShown);
        }
    }

    public bool IsAllyUnlockTutorialShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_unlock_ally"))
                PlayerPrefs.SetInt("is_unlock_ally", 0);
            isAllyUnlockTutorialShown = PlayerPrefs.GetInt("is_unlock_ally") == 1;
            return isAllyUnlockTutorialShown;
        }
        set
        {
            isAllyUnlockTutorialShown = value;
            PlayerPrefs.SetInt("is_unlock_ally", isAllyUnlockTutorialShown ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_unlock_ally", isAllyUnlockTutorialShown);
        }
    }

    public bool IsAchievementTutorialShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_achievement_unlocked"))
                PlayerPrefs.SetInt("is_achievement_unlocked", 0);
            isAchievementTutorialShown = PlayerPrefs.GetInt("is_achievement_unlocked") == 1;
            return isAchievementTutorialShown;
        }
        set
        {
            isAchievementTutorialShown = value;
            PlayerPrefs.SetInt("is_achievement_unlocked", isAchievementTutorialShown ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_achievement_unlocked", isAchievementTutorialShown);
        }
    }

    public bool IsGiftTutorialShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_gift_tutorial"))
                PlayerPrefs.SetInt("is_gift_tutorial", 0);
            isGiftTutorialShown = PlayerPrefs.GetInt("is_gift_tutorial") == 1;
            return isGiftTutorialShown;
        }
        set
        {
            isGiftTutorialShown = value;
            PlayerPrefs.SetInt("is_gift_tutorial", isGiftTutorialShown ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_gift_tutorial", isGiftTutorialShown);
        }
    }

    public bool IsPrestigeTutorialShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_prestige_tutorial"))
                PlayerPrefs.SetInt("is_prestige_tutorial", 0);
            isPrestigeTutorialShown = PlayerPrefs.GetInt("is_prestige_tutorial") == 1;
            return isPrestigeTutorialShown;
        }
        set
        {
            isPrestigeTutorialShown = value;
            PlayerPrefs.SetInt("is_prestige_tutorial", isPrestigeTutorialShown ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_prestige_tutorial", isPrestigeTutorialShown);
        }
    }

    public bool IsPrestigeHomeTutorialShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_prestige_home_tutorial"))
                PlayerPrefs.SetInt("is_prestige_home_tutorial", 0);
            isPrestigeHomeTutorialShown = PlayerPrefs.GetInt("is_prestige_home_tutorial") == 1;
            return isPrestigeHomeTutorialShown;
        }
        set
        {
            isPrestigeHomeTutorialShown = value;
            PlayerPrefs.SetInt("is_prestige_home_tutorial", isPrestigeHomeTutorialShown ? 1 : 0);
            CloudDataManager.Instance.SaveData("is_prestige_home_tutorial", isPrestigeHomeTutorialShown);
        }
    }


    /// <summary>
    /// The step now on screen. SwitchState checks it against each step's required predecessor, so a
    /// request made out of order is silently ignored.
    /// </summary>
    private TutorialState currentState;

    #region Mono Methods

    /// <summary>
    /// An enum field starts at its first member, TAP, and every first step requires NONE. Without
    /// this line no tutorial step could begin until NONE had been requested.
    /// </summary>
    void Awake()
    {
        currentState = TutorialState.NONE;
    }

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    #endregion

    /// <summary>
    /// A request whose conditions fail does nothing, and that includes repeating the current step;
    /// only NONE always applies. For example, UPGRADE_TAP_DAMAGE is dropped while the state is
    /// NONE, because it must follow TAP_ON_HEREOS_TAP_DAMAGE.
    /// </summary>
    public void SwitchState(TutorialState state)
    {
        switch (state)
        {
            // Hides the panel and every arrow and dark layer that any step can show. It leaves
            // sibling order and the hand as they are; the tap step's coroutine hides the hand
            // itself.
            case TutorialState.NONE:
                {
                    currentState = state;
                    tutorialPanel.SetActive(false);
                    heroButtonArrow.SetActive(false);
                    heroButtonBlackLayer.SetActive(false);
                    unlockAllyButtonArrow.SetActive(false);
                    upgradeTapDamageButtonArrow.SetActive(false);
                    homeButtonArrow.SetActive(false);

                    achiementButtonArrow.SetActive(false);
                    achiementButtonBlackLayer.SetActive(false);
                    freeGiftBlackLayer.SetActive(false);
                    giftButtonArrow.SetActive(false);

                    

                    prestigeButtonArrow.SetActive(false);
                }
                break;

            case TutorialState.TAP:
                {
                    // The flag is saved as soon as the step starts, so the tap tutorial plays only
                    // once even if the app closes partway through. The text changes at 1.7 s
                    // (Text2) and at 3.5 s (Text3, 1.8 s after Text2), and the coroutine returns
                    // to NONE at 7 s.
                    if (currentState == TutorialState.NONE && !IsTapTutorialShown)
                    {
                        currentState = state;
                        IsTapTutorialShown = true;
                        tutorialPanel.SetActive(true);
                        tutorialText.text = "We are bieng attached by food monsters";
                        // Invoke finds Text2 by its name string, so renaming that method silently
                        // breaks the sequence with no compile error.
                        Invoke("Text2", 1.7f);
                        StartCoroutine(DisableAnyStateWithDelay(7));
                    }
                }
                break;

            case TutorialState.TAP_ON_HEREOS_TAP_DAMAGE:
                {
                    // First half of the upgrade pair. Its flag is not saved here, so if the
                    // tutorial returns to NONE before the second half, this step can be offered
                    // again.
                    if (currentState == TutorialState.NONE && !IsUpgradeTapDamageTutorialShown)
                    {
                        currentState = state;
                        tutorialPanel.SetActive(true);
                        tutorialText.text = "Upgrade tap damage";
                        heroButtonArrow.SetActive(true);
                        heroButtonBlackLayer.SetActive(true);
                    }
                }
                break;

            case TutorialState.UPGRADE_TAP_DAMAGE:
                {
                    // Reachable only from the step above. The upgrade flag is saved here, and the
                    // hero-button pointer is swapped for the arrow on the upgrade button.
                    if (currentState == TutorialState.TAP_ON_HEREOS_TAP_DAMAGE && !IsUpgradeTapDamageTutorialShown)
                    {
                        currentState = state;
                        IsUpgradeTapDamageTutorialShown = true;
                        heroButtonArrow.SetActive(false);
                        heroButtonBlackLayer.SetActive(false);
                        upgradeTapDamageButtonArrow.SetActive(true);
                    }
                }
                break;

            case TutorialState.TAP_ON_HEREOS_UNLOCK_ALLY:
                {
                    if (currentState == TutorialState.NONE && !IsAllyUnlockTutorialShown)
                    {
                        currentState = state;
                        tutorialPanel.SetActive(true);
                        tutorialText.text = "Unlock your hero";
                        heroButtonArrow.SetActive(true);
                        heroButtonBlackLayer.SetActive(true);
                    }
                }
                break;

            case TutorialState.UNLOCK_ALLY:
                {
                    // Same pattern as the upgrade pair: the ally flag is saved only in this second
                    // half.
                    if (currentState == TutorialState.TAP_ON_HEREOS_UNLOCK_ALLY && !IsAllyUnlockTutorialShown)
                    {
                        currentState = state;
                        IsAllyUnlockTutorialShown = true;
                        heroButtonArrow.SetActive(false);
                        heroButtonBlackLayer.SetActive(false);
                        unlockAllyButtonArrow.SetActive(true);
                    }
                }
                break;

            case TutorialState.HOME:
                {
                    // Requires the ally tutorial to be done and the achievement tutorial not yet
                    // done. Making the home button the last sibling means Unity UI draws it over
                    // its earlier siblings; the hero button is placed at index 2.
                    if (currentState == TutorialState.NONE && IsAllyUnlockTutorialShown && !IsAchievementTutorialShown)
                    {
                        currentState = state;
                        heroButton.SetSiblingIndex(2);
                        homeButton.SetAsLastSibling();
                        heroButtonBlackLayer.SetActive(true);
                        homeButtonArrow.SetActive(true);
                        tutorialPanel.SetActive(true);
                        tutorialText.text = "Collect achievement reward";
                    }
                }
                break;
            case TutorialState.ACHIEVEMENT:
                {
                    // The achievement flag is saved here, and the hero layer and home arrow are
                    // swapped for the achievement button's arrow and layer.
                    if (currentState == TutorialState.HOME && IsAllyUnlockTutorialShown && !IsAchievementTutorialShown)
                    {
                        currentState = state;
                        IsAchievementTutorialShown = true;
                        heroButtonBlackLayer.SetActive(false);
                        homeButtonArrow.SetActive(false);

                        achiementButtonArrow.SetActive(true);
                        achiementButtonBlackLayer.SetActive(true);
                    }
                }
                break;

            case TutorialState.GIFT:
                {
                    // Requires the achievement tutorial to be finished. The home button goes to
                    // index 3 so the gift button can take the last, topmost slot.
                    if (currentState == TutorialState.NONE && IsAchievementTutorialShown && !IsGiftTutorialShown)
                    {
                        currentState = state;
                        homeButton.SetSiblingIndex(3);
                        giftButton.SetAsLastSibling();
                        heroButtonBlackLayer.SetActive(true);
                        giftButtonArrow.SetActive(true);
                       
                        tutorialPanel.SetActive(true);
                        tutorialText.text = "Open free gift";
                    }
                }
                break;

            case TutorialState.FREE_GIFT:
                {
                    if (currentState == TutorialState.GIFT && IsAchievementTutorialShown && !IsGiftTutorialShown)
                    {
                        currentState = state;
                        IsGiftTutorialShown = true;
                        heroButtonBlackLayer.SetActive(false);
                        giftButtonArrow.SetActive(false);
                       
                        freeGiftBlackLayer.SetActive(true);
                    }
                }
                break;

            case TutorialState.PRESTIGE:
                {
                    // Unlike the other pairs, the prestige flag is saved on this first step. The
                    // home button is moved to the top and the gift button back to index 3, which
                    // reverses the order set by GIFT.
                    if (currentState == TutorialState.NONE && IsGiftTutorialShown && !IsPrestigeTutorialShown)
                    {
                        currentState = state;
                        IsPrestigeTutorialShown = true;
                        homeButton.SetAsLastSibling();
                        giftButton.SetSiblingIndex(3);
                        heroButtonBlackLayer.SetActive(true);
                        homeButtonArrow.SetActive(true);

                        tutorialPanel.SetActive(true);
                        tutorialText.text = "Prestige unlocked";
                    }
                }
                break;

            case TutorialState.PRESTIGE_HOME_SCREEN:
                {
                    // Puts the prestige button on top and the achievement button at index 2;
                    // ResetAchiementButton moves the achievement button back to the last slot.
                    if (currentState == TutorialState.PRESTIGE && IsPrestigeTutorialShown && !IsPrestigeHomeTutorialShown)
                    {
                        currentState = state;
                        IsPrestigeHomeTutorialShown = true;
                        prestigeButton.SetAsLastSibling();
                        achievementButton.SetSiblingIndex(2);
                        
                        achiementButtonBlackLayer.SetActive(true);
                        prestigeButtonArrow.SetActive(true);
                        heroButtonBlackLayer.SetActive(false);
                        homeButtonArrow.SetActive(false);
                    }
                }
                break;
        }  
    }

    /// <summary>
    /// Only the tap step starts this coroutine. After the delay it forces NONE, whatever step is
    /// current by then, and hides the hand.
    /// </summary>
    IEnumerator DisableAnyStateWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        SwitchState(TutorialState.NONE);
        hand.SetActive(false);
    }

    /// <summary>
    /// Second message of the tap step; it schedules Text3 by name 1.8 s later.
    /// </summary>
    void Text2()
    {
        tutorialText.text = "No time to explain now... ATTAAACK";
        Invoke("Text3", 1.8f);
    }

    /// <summary>
    /// Makes the achievement button the last sibling again, after PRESTIGE_HOME_SCREEN moved it to
    /// index 2.
    /// </summary>
    public void ResetAchiementButton()
    {
        achievementButton.SetAsLastSibling();
    }

    /// <summary>
    /// Final tap-step message. It also shows the hand, which stays visible until the tap step's
    /// coroutine hides it.
    /// </summary>
    void Text3()
    {
        tutorialText.text = "Tap to kill monsters";
        hand.SetActive(true);
    }

    
}
