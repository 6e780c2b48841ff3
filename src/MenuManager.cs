using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Menu manager.
/// </summary>
public class MenuManager : Singleton<MenuManager>
{
    public GameObject startingPanel;
    public GameObject quitPanel;
    public PanelManager panelManager;
    public Camera uiCamera;

    private Stack<GameObject> panels;

    void Start()
    {
        SetupStack();
    }

    void Update()
    {
        // back button pressed
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButtonHandling();
        }

        // hides panel with clicked outside
        HideIfClickedOutside(panels.Peek());
    }

    private void HideIfClickedOutside(GameObject panel)
    {
        // A click outside the top panel acts like Back, but never on the starting panel alone.
        if (Input.GetMouseButtonDown(0) && panel.activeSelf && panels.Count > 1 && !RectTransformUtility.RectangleContainsScreenPoint(panel.GetComponent<RectTransform>(), Input.mousePosition, uiCamera))
        {
            BackButtonHandling();
        }
    }

    /// <summary>
    /// Setups the stack.
    /// </summary>
    private void SetupStack()
    {
        panels = new Stack<GameObject>();
        panels.Push(startingPanel);
    }

    /// <summary>
    /// Shows the panel.
    /// </summary>
    /// <param name="panel">Panel.</param>
    /// <param name="show">If set to <c>true</c> show.</param>
    public void ShowPanel(GameObject panel, bool show = true)
    {
        if (show)
        {
            // show panel
            panels.Push(panel);
            panel.SetActive(show);
        }
        else
        {
            // hide panel if id is same
            GameObject topPanel = panels.Pop();
            // Only the panel on top can be hidden; any other request puts the popped panel back
            // and leaves the stack unchanged.
            if (topPanel.GetInstanceID() == panel.GetInstanceID())
            {
                panel.SetActive(show);
            }
            else
            {
                panels.Push(topPanel);
            }

            // if hiding last panel
            if (panels.Count == 1)
            {
                // When only the starting panel remains, control returns to gameplay.
                PlayerBehaviour.isGamePlayScreen = true;
            }
        }
    }

    /// <summary>
    /// Disables the panel with delay.
    /// </summary>
    /// <param name="panel">Panel.</param>
    /// <param name="delay">Delay.</param>
    public void DisablePanelWithDelay(GameObject panel, float delay)
    {
        StartCoroutine(DisablePanel(panel, delay));
    }

    private IEnumerator DisablePanel(GameObject panel, float delay)
    {
        yield return new WaitForSeconds(delay);
        panel.SetActive(false);
    }

    /// <summary>
    /// Backs the button handling.
    /// </summary>
    private void BackButtonHandling()
    {
        if (panels.Count > 1)
        {
            GameObject topPanel = panels.Pop();
            topPanel.SetActive(false);
            // Panels that belong to a tab also reset that tab's button state; other panels return
            // -1 and skip this.
            int id = panelManager.GetPanelId(topPanel.GetInstanceID());
            if (id != -1)
            {
                panelManager.ClosePanel(id);
            }

            // if hiding last panel
            if (panels.Count == 1)
            {
                PlayerBehaviour.isGamePlayScreen = true;
            }
        }
        else if (panels.Count == 1)
        {
            // Back on the starting panel asks to quit instead of popping it.
            ShowPanel(quitPanel, true);
        }
    }
}
