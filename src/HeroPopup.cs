/*
 * Shows a hero detail popup: SetupPopup copies the given sprites, name, level and description into
 * the UI and enables the passive button only when the passive is unlocked. OnBack hides it through
 * MenuManager, which deactivates it only if it is the top panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPopup : MonoBehaviour
{
    public Image character;
    public Text name;
    public Text level;
    public Text description;
    public Image weapon;
    public Image ultimate;
    public Image passive;
    public Button passiveButton;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

// METHODS ---------------------------------------------------------------------------------------

    public void SetupPopup(Sprite character, string name, int level, string description, Sprite weapon, Sprite ultimate, Sprite passive, bool isPassiveUnlocked)
    {
        this.character.sprite = character;
        this.name.text = name;
        this.level.text = "Lvl" + level;
        this.description.text = description;
        this.weapon.sprite = weapon;
        this.ultimate.sprite = ultimate;
        this.passive.sprite = passive;
        passiveButton.interactable = isPassiveUnlocked;
    }

    public void OnBack()
    {
        Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);
    }
}
