/*
 * Controls which main-menu buttons are visible, storing each as a 0/1 PlayerPrefs flag so unlocks
 * survive restarts. The OnShow methods set a flag and call Setup, which reapplies all four flags
 * to the button objects. GetPowerUpButtonPosition hands out successive positions from an inspector
 * list and persists the next index.
 */
using UnityEngine;

public class GameUiProgressManager : Singleton<GameUiProgressManager>
{
    public GameObject heroesButton;
    public GameObject homeButton;
    public GameObject giftButton;
    public GameObject relicsButton;

    public Vector2[] powerUpButtonsPositions;

    bool isHeroesButtonShown;
    bool isHomeButtonShown;
    bool isGiftButtonShown;
    bool isRelicsButtonShown;
    int currentPowerUpPosition;

    /// <summary>
    /// The getter stores 0 when the key is missing, so a fresh install starts with the button
    /// hidden; the value is re-read from PlayerPrefs on every access.
    /// </summary>
    public bool IsHeroesButtonShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_heroes_button"))
            {
                PlayerPrefs.SetInt("is_heroes_button", 0);
            }

            isHeroesButtonShown = PlayerPrefs.GetInt("is_heroes_button") == 1 ? true : false;

            return isHeroesButtonShown;
        }
        set
        {
            isHeroesButtonShown = value;
            PlayerPrefs.SetInt("is_heroes_button", isHeroesButtonShown ? 1 : 0);
        }
    }

    public bool IsHomeButtonShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_home_button"))
            {
                PlayerPrefs.SetInt("is_home_button", 0);
            }

            isHomeButtonShown = PlayerPrefs.GetInt("is_home_button") == 1 ? true : false;

            return isHomeButtonShown;
        }
        set
        {
            isHomeButtonShown = value;
            PlayerPrefs.SetInt("is_home_button", isHomeButtonShown ? 1 : 0);
        }
    }

    public bool IsGiftButtonShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_gift_button"))
            {
                PlayerPrefs.SetInt("is_gift_button", 0);
            }

            isGiftButtonShown = PlayerPrefs.GetInt("is_gift_button") == 1 ? true : false;

            return isGiftButtonShown;
        }
        set
        {
            isGiftButtonShown = value;
            PlayerPrefs.SetInt("is_gift_button", isGiftButtonShown ? 1 : 0);
        }
    }

    public bool IsRelicsButtonShown
    {
        get
        {
            if (!PlayerPrefs.HasKey("is_relics_button"))
            {
                PlayerPrefs.SetInt("is_relics_button", 0);
            }

            isRelicsButtonShown = PlayerPrefs.GetInt("is_relics_button") == 1 ? true : false;

            return isRelicsButtonShown;
        }
        set
        {
            isRelicsButtonShown = value;
            PlayerPrefs.SetInt("is_relics_button", isRelicsButtonShown ? 1 : 0);
        }
    }

    public int CurrentPowerUpPosition
    {
        get
        {
            if (!PlayerPrefs.HasKey("powerup_position"))
            {
                PlayerPrefs.SetInt("powerup_position", 0);
            }

            currentPowerUpPosition = PlayerPrefs.GetInt("powerup_position");

            return currentPowerUpPosition;
        }
        set
        {
            currentPowerUpPosition = value;
            PlayerPrefs.SetInt("powerup_position", currentPowerUpPosition);
        }
    }


    void Start ()
    {
        Setup();
	}
	

	void Update ()
    {
	
	}

    /// <summary>
    /// Reapplies all four persisted flags, so any OnShow call also refreshes the other buttons.
    /// </summary>
    void Setup()
    {
        homeButton.SetActive(IsHomeButtonShown);
        heroesButton.SetActive(IsHeroesButtonShown);
        giftButton.SetActive(IsGiftButtonShown);
        relicsButton.SetActive(IsRelicsButtonShown);
    }

    /// <summary>
    /// Does nothing until the ally-unlock tutorial has been shown; otherwise moves the tutorial to
    /// HOME before revealing the button.
    /// </summary>
    public void OnShowHomeButton()
    {
        if (!TutorialManager.Instance.IsAllyUnlockTutorialShown)
        {
            return;
        }

        TutorialManager.Instance.SwitchState(TutorialManager.TutorialState.HOME);
        IsHomeButtonShown = true;
        Setup();
    }

    public void OnShowHeroesButton()
    {
        IsHeroesButtonShown = true;
        Setup();
    }

    public void OnShowGiftButton()
    {
        TutorialManager.Instance.SwitchState(TutorialManager.TutorialState.GIFT);
        IsGiftButtonShown = true;
        Setup();
    }

    public void OnShowRelicsButton()
    {
        IsRelicsButtonShown = true;
        Setup();
    }

    /// <summary>
    /// Returns the slot at the saved index, then advances it, so the first call gives entry 0 and
    /// stores 1. Slots are not reused across sessions, and the index must stay below the array
    /// length or the lookup throws.
    /// </summary>
    public Vector2 GetPowerUpButtonPosition()
    {
        Vector2 position = powerUpButtonsPositions[CurrentPowerUpPosition];
        CurrentPowerUpPosition++;

        return position;
    }
}
