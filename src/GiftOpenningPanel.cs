/*
 * Plays a gift-opening sequence. SetupPanel picks the normal or epic box and the item count. The
 * first tap slides the box down, and when the tween ends GiftOpenAnimation shows the first item.
 * Each later tap reveals the next item until all are shown, and the tap after that runs Close,
 * which resets positions, listeners and counters for reuse. The first item is always gold added to
 * earnings; each further item unlocks the passive ability of a randomly chosen ally.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GiftOpenningPanel : MonoBehaviour {

    public AllyGift[] allyGifts;

    public GameObject item;
    public GameObject effect;
    public GameObject gift;
    public GameObject giftEpic;

    public Image allyImage;
    public Image allyAbilityImage;
    public Image goldImage;
    public Text giftName;
    public Text giftDescription;
    /// <summary>
    /// Items revealed so far in this opening; 0 means the next item is the gold.
    /// </summary>
    int noOfItemsShown;
    int gold;


    public AudioClip rareCelebrationSFX;
    public AudioClip epicCelebrationSFX;

    int noOfItemsInGift = 1;
    bool isEpic;
    bool isOpened;



    void Start ()
    {
        gift.GetComponent<Button>().onClick.AddListener(OpenGift);
        giftEpic.GetComponent<Button>().onClick.AddListener(OpenGift);
    }

    /// <summary>
    /// Any click also triggers OpenGift, so tapping anywhere opens the box; OpenGift ignores
    /// repeated calls.
    /// </summary>
    void Update ()
    {
	    if(Input.GetMouseButtonDown(0))
        {
            OpenGift();
        }
    }

    /// <summary>
    /// Call before showing the panel. With noOfItems 3 the player gets gold and then two ally
    /// passives, and the same ally may be picked twice.
    /// </summary>
    public void SetupPanel(int noOfItems, int gold, bool isEpic = false)
    {
        this.gold = gold;
        noOfItemsInGift = noOfItems;
        gift.SetActive(!isEpic);
        giftEpic.SetActive(isEpic);
        this.isEpic = isEpic;
    }

    void Close ()
    {
        item.SetActive(false);

        // Rebound to OpenGift because GiftOpenAnimation switched these listeners to SelectItem.
        gift.GetComponent<Button>().onClick.RemoveAllListeners();
        gift.GetComponent<Button>().onClick.AddListener(OpenGift);

        giftEpic.GetComponent<Button>().onClick.RemoveAllListeners();
        giftEpic.GetComponent<Button>().onClick.AddListener(OpenGift);

        effect.SetActive(false);

        // A time of 0 snaps both boxes back to local y 100 at once.
        iTween.MoveTo(gift, iTween.Hash("y", 100, "time", 0, "islocal", true));
        gift.GetComponent<SpriteAnimator>().enabled = false;
        iTween.MoveTo(giftEpic, iTween.Hash("y", 100, "time", 0, "islocal", true));
        giftEpic.GetComponent<SpriteAnimator>().enabled = false;
        noOfItemsShown = 0;
        isOpened = false;

        MenuManager.Instance.ShowPanel(this.gameObject, false);
    }

    void OpenGift()
    {        
        // The gift opens once; after that a tap on it shows the next item.
        if (isOpened)
        {
            return;
        }
        isOpened = true;
        // Both boxes are tweened because SetupPanel leaves only one of them active; iTween calls
        // GiftOpenAnimation on this object by name when the tween finishes.
        iTween.MoveTo(gift, iTween.Hash("y", -310, "time", 1, "islocal", true, "oncomplete", "GiftOpenAnimation", "oncompletetarget", gameObject));
        iTween.MoveTo(giftEpic, iTween.Hash("y", -310, "time", 1, "islocal", true, "oncomplete", "GiftOpenAnimation", "oncompletetarget", gameObject));
        SoundManager.Instance.PlayClip(isEpic ? epicCelebrationSFX : rareCelebrationSFX);
    }

    void GiftOpenAnimation()
    {
        gift.GetComponent<SpriteAnimator>().enabled = true;
        giftEpic.GetComponent<SpriteAnimator>().enabled = true;
        effect.SetActive(true);
        SelectItem();
        // From here on a tap on the box reveals the next item instead of reopening it.
        gift.GetComponent<Button>().onClick.RemoveAllListeners();
        gift.GetComponent<Button>().onClick.AddListener(SelectItem);
        giftEpic.GetComponent<Button>().onClick.RemoveAllListeners();
        giftEpic.GetComponent<Button>().onClick.AddListener(SelectItem);
    }

    void SelectItem()
    {
        // After the last item, one more tap closes the panel.
        if (noOfItemsShown < noOfItemsInGift)
        {
            if (noOfItemsShown == 0)
            {
                SetupItem(false, null, gold);
                StatsManager.Instance.AddEarnings(gold);
            }
            else
            {
                int randomAlly = UnityEngine.Random.Range(0, allyGifts.Length);
                SetupItem(true, allyGifts[randomAlly]);
                allyGifts[randomAlly].SetupAlly();
            }
            
            noOfItemsShown++;

            ShowItem();
        }
        else
        {
            Close();
        }
    }

    void ShowItem()
    {
        item.SetActive(true);
        // The transform is reset before MoveFrom and ScaleFrom, so each item animates up from y
        // -310 and scale 0.2 into its rest pose.
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;

        iTween.MoveFrom(item, iTween.Hash("y", -310, "time", 1, "islocal", true));
        iTween.ScaleFrom(item, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 1));        
    }

    void SetupItem(bool isAlly, AllyGift ally = null, int gold = 0)
    {
        if (!isAlly)
        {
            allyImage.gameObject.SetActive(false);
            allyAbilityImage.gameObject.SetActive(false);
            goldImage.gameObject.SetActive(true);
            giftName.text = "Gold";
            giftDescription.text = gold.ToString();
        }
        else
        {
            allyImage.gameObject.SetActive(true);
            allyAbilityImage.gameObject.SetActive(true);
            goldImage.gameObject.SetActive(false);
            // Dots in the ally name are shown as spaces.
            giftName.text = ally.ally.allyName.Replace('.', ' ');
            giftDescription.text = "Passive";
            allyAbilityImage.sprite = ally.ablilityIcon;
            allyImage.sprite = ally.ally.descriptionImage;
        }
    }

    [Serializable]
    public class  AllyGift
    {
        public AlliesBehaviour ally;
        public Sprite ablilityIcon;

        /// <summary>
        /// Unlocks the passive ability of the gifted ally.
        /// </summary>
        public void SetupAlly()
        {
            ally.UnlockPassiveAbility();
        }
    }
}
