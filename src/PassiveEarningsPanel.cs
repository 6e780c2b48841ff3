using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Passive earnings panel.
/// </summary>
public class PassiveEarningsPanel : MonoBehaviour
{
    public Text earningsLabel;
    private PassiveGoldEarnings passiveGoldEarnings;
    private bool isCollected;

    void Start()
    {
        // search for the passive gold earnings
        passiveGoldEarnings = FindObjectOfType<PassiveGoldEarnings>();
        SetLabel();
    }

    void Update()
    {
        
    }

// METHODS ---------------------------------------------------------------------------------------

    private void SetLabel()
    {
        earningsLabel.text = Singleton<NumberValueConverter>.Instance.Convert(passiveGoldEarnings.PassiveEarnings);
    }

    /// <summary>
    /// Raises the collect button event.
    /// </summary>
    public void CollectButtonCallBack()
    {
        // to prevent collection again if colletion happened when panel is not closed.
        if (isCollected)
        {
            return;
        }

        isCollected = true;

        // make the gold animation
        Singleton<GoldDropManager>.Instance.DropGold(passiveGoldEarnings.PassiveEarnings);
        // Hiding the panel triggers OnDisable, which returns early because of the flag.
        Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);
    }

    /// <summary>
    /// Closing the panel any other way still pays out the earnings.
    /// </summary>
    private void OnDisable()
    {
        CollectButtonCallBack();
    }
}
