/*
 * Runs the tap-to-crack minigame: holding the pointer fills a progress bar while the bar drains
 * each frame, the cookie sprite follows the fill, and a full bar closes the panel and asks
 * GameManager to unlock an artifact.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrackingCookiePanel : MonoBehaviour
{

    public Image progressBar;
    public Image tapImage;
    public Image cookieImage;

    public Sprite[] images;

    public GameObject cookieCrackedPopup;

    private bool isCookieCracked;



    void OnEnable ()
    {
        // Each opening resets the bar, so progress never carries over.
        Init();
	}

    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        if(isCookieCracked)
        {
            return;
        }

	    if(Input.GetMouseButton(0))
        {
            OnTap();
        }

        if(Input.GetMouseButtonUp(0))
        {
            tapImage.enabled = false;
        }

        if (progressBar.fillAmount > 0)
        {
            progressBar.fillAmount -= 0.01f;
            // Round(10 * fill) reaches 10 at a full bar, so images needs eleven sprites.
            cookieImage.sprite = images[Mathf.RoundToInt(10 * progressBar.fillAmount)];            
        }
           
	}

    private void OnTap()
    {
        // Each held frame adds 0.025 against a drain of 0.01, a net gain of 0.015, so about 67
        // frames of holding crack the cookie.
        progressBar.fillAmount = progressBar.fillAmount >= 1 ? 1 : progressBar.fillAmount += 0.025f;

        if(progressBar.fillAmount == 1)
        {
            OnCookieCracked();
        }

        tapImage.enabled = true;
    }

    private void Init()
    {
        isCookieCracked = false;
        progressBar.fillAmount = 0;
        tapImage.enabled = false;
        cookieImage.sprite = images[0];
    }

    private void OnCookieCracked()
    {
        isCookieCracked = true;
        Singleton<MenuManager>.Instance.ShowPanel(this.gameObject, false);
        Singleton<GameManager>.Instance.UnlockArtifectOnCookieCracked();
    }
}
