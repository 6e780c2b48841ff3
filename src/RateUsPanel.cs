/*
 * Rate-us dialog: picking a star moves the highlight there, and one second later the store page
 * opens, GameManager.IsRateUs is set and the panel hides.
 */
using UnityEngine;

public class RateUsPanel : MonoBehaviour
{
	public RectTransform selectedStar;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void OnClickRateButton ()
	{
		Singleton<GameManager>.Instance.IsRateUs = true;
		Application.OpenURL (Constants.ANDROID_RATE_US_URL);
		OnClickCancelButton ();
	}

	public void OnClickCancelButton ()
	{
		Singleton<MenuManager>.Instance.ShowPanel (gameObject, false);
	}

	public void SelectStar (RectTransform star)
	{
		selectedStar.position = star.position;
		// Invoke calls the method by name after 1 s of scaled time.
		Invoke ("OnClickRateButton", 1);
	}
}
