/*
 * Runs the tab panels so that at most one of them is open. ShowPanel closes the previously open
 * tab when a different one is chosen, flips the open state, slides or snaps the panel into place
 * and updates the tab visuals and the MenuManager stack through SetupPanel, then sets the tutorial
 * state for tabs 0 and 3. ClosePanel and GetPanelId let other panels and MenuManager's back
 * handling close a tab by index or by instance ID.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel manager.
/// </summary>
public class PanelManager : MonoBehaviour
{
    public UIPanel[] panels;
    private bool isPanelShown;
    public GameObject extraPanel;

    /// <summary>
    /// Index of the last tab passed to ShowPanel, or -1 before any; ClosePanel leaves it unchanged.
    /// </summary>
    private int previousPanel = -1;

    void Start()
    {
        
    }

    void Update()
    {

    }

    public void ShowPanel(int panelId)
    {
        Singleton<MenuManager>.Instance.ShowPanel(extraPanel, false);

        // Example: with tab 0 open, tapping tab 3 closes tab 0 and clears the flag, so the toggle
        // below opens tab 3; tapping tab 3 again skips this block and the toggle closes it.
        if (isPanelShown && previousPanel != -1 && previousPanel != panelId)
        {
            panels[previousPanel].SetupPanel(false);
            isPanelShown = false;
        }

        isPanelShown = !isPanelShown;
        // PlayerBehaviour.isGamePlayScreen is false while a tab is open and true once it closes.
        PlayerBehaviour.isGamePlayScreen = !isPanelShown;

        // A new TransitionMove is added on every call; opening slides the panel from y -456 to 456
        // over one second, and closing snaps it back to -456.
        TransitionMove transitionMove = panels[panelId].panel.AddComponent<TransitionMove>();

        if (isPanelShown)
        {
            transitionMove.from = new Vector2(0.0f, -456.0f);
            transitionMove.to = new Vector2(0.0f, 456.0f);
            transitionMove.duration = 1.0f;
            transitionMove.type = TweenType.Once;
            transitionMove.easing = EaseType.EaseOutQuad;
        }
        else
        {
            panels[panelId].panel.transform.position = new Vector2(0.0f, -456.0f);
        }

        panels[panelId].SetupPanel(isPanelShown);
        previousPanel = panelId;

        // on home screen ui tutorial
        if (panelId == 0)
        {
            // go to Prestige state if prestige screen is shown for the first time
            if (Singleton<TutorialManager>.Instance.IsPrestigeTutorialShown && !Singleton<TutorialManager>.Instance.IsPrestigeHomeTutorialShown)
            {
                Singleton<TutorialManager>.Instance.SwitchState(TutorialManager.TutorialState.PRESTIGE_HOME_SCREEN);
            }
            else
            {
                // raises the achielvement button after showing the panel
                Singleton<TutorialManager>.Instance.SwitchState(TutorialManager.TutorialState.ACHIEVEMENT);
            }
        }
        // on Stages screen ui tutorial
        else if (panelId == 3)
        {
            // shows the free gift tuotrial
            Singleton<TutorialManager>.Instance.SwitchState(TutorialManager.TutorialState.FREE_GIFT);
        }
    }

    public int GetPanelId(int id)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i].panel.GetInstanceID() == id)
            {
                return i;
            }
        }

        // -1 means the instance ID belongs to no tab, and MenuManager then skips ClosePanel.
        return -1;
    }

    public void ClosePanel(int id)
    {
        // When the caller has already hidden the panel, MenuManager.ShowPanel finds another panel
        // on top and pushes it back, so the stack stays unchanged.
        panels[id].panel.transform.position = new Vector2(0.0f, -456.0f);
        panels[id].SetupPanel(false);
        isPanelShown = false;
    }

    /// <summary>
    /// Starts the first tutorial not yet shown, the tap-damage upgrade before the ally unlock; when
    /// both have been shown it does nothing.
    /// </summary>
    public void ShowTutorial()
    {
        // go to UpgradeTapDamage state if the tutorial is not shown before
        if (!Singleton<TutorialManager>.Instance.IsUpgradeTapDamageTutorialShown)
        {
            Singleton<TutorialManager>.Instance.SwitchState(TutorialManager.TutorialState.UPGRADE_TAP_DAMAGE);
        }
        // go to UnlockAlly state if the tutorial is not shown before
        else if (!Singleton<TutorialManager>.Instance.IsAllyUnlockTutorialShown)
        {
            Singleton<TutorialManager>.Instance.SwitchState(TutorialManager.TutorialState.UNLOCK_ALLY);
        }
    }

// CLASSES ---------------------------------------------------------------------------------------

    [System.Serializable]
    public class UIPanel
    {
        public GameObject panel;
        public Button button;
        public Text text;
        public Sprite normal;
        public Sprite selected;
        public Color normalColor;
        public Color selectedColor;
        public Image activeButton;
        public Color normalOutline;
        public Color selectedOutline;

        public void SetupPanel(bool show)
        {
            Singleton<MenuManager>.Instance.ShowPanel(panel, show);
            text.color = show ? selectedColor : normalColor;
            text.GetComponent<Outline>().effectColor = show ? selectedOutline : normalOutline;
            activeButton.enabled = show;
        }
    }
    
}
