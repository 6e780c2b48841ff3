/*
 * Drives the cooldown button for one ally's ability. ResetAtTime, stored per ally name as
 * DateTime.ToBinary text, marks when the ability is usable again. SetButtonStatus, run at Start
 * and every Update, compares it with DateTime.Now to set overlays, the countdown and the button
 * position. A press stores a new reset time, halves the time scale and shows the effect. One
 * second later PowerEffectAndDamage deals the damage, and a further second later DisableEffect
 * restores the scene.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpsBehaviour : MonoBehaviour
{
	public AlliesBehaviour ally;
	public AudioClip soundEffect;
	public Button powerupButton;
	public Image activeImage;
	public Image lockedImage;
	public Image blackedLayer;
	public Text timerText;
	public GameObject particleEffect;
	public GameObject effect;
	public GameObject bg;
	private bool isPowerUpUsed;
	private DateTime resetAtTime;
	private Vector2 buttonPosition;

	public DateTime ResetAtTime {
		get {
			// When unset, this stores the field's default DateTime, which lies in the past, so a
			// fresh ally's ability starts usable.
			if (!PlayerPrefs.HasKey (this.ally.allyName + "_reset_at_time")) {
				PlayerPrefs.SetString (this.ally.allyName + "_reset_at_time", this.resetAtTime.ToBinary ().ToString ());
			}

			this.resetAtTime = DateTime.FromBinary (System.Convert.ToInt64 (PlayerPrefs.GetString (this.ally.allyName + "_reset_at_time")));
			return this.resetAtTime;
		}

		set {
			this.resetAtTime = value;

			PlayerPrefs.SetString (this.ally.allyName + "_reset_at_time", this.resetAtTime.ToBinary ().ToString ());
			Singleton<CloudDataManager>.Instance.SaveData (this.ally.allyName + "_reset_at_time", this.resetAtTime.ToBinary ().ToString ());
		}
	}

	public Vector2 ButtonPosition {
		get {
			// The first read stores the position from GameUiProgressManager as "x,y" with the
			// invariant culture, so a comma decimal separator can't break the Split below.
			if (!PlayerPrefs.HasKey (this.ally.allyName + "_button_pos")) {
				Vector2 pos = Singleton<GameUiProgressManager>.Instance.GetPowerUpButtonPosition ();
				PlayerPrefs.SetString (this.ally.allyName + "_button_pos", pos.x.ToString (CultureInfo.InvariantCulture) + "," + pos.y.ToString (CultureInfo.InvariantCulture));
			}

			string[] val = PlayerPrefs.GetString (this.ally.allyName + "_button_pos").Split (',');
			buttonPosition.x = float.Parse (val [0], CultureInfo.InvariantCulture);
			buttonPosition.y = float.Parse (val [1], CultureInfo.InvariantCulture);

			return buttonPosition;
		}

		set {
			buttonPosition = value;
			PlayerPrefs.SetString (this.ally.allyName + "_button_pos", buttonPosition.x.ToString (CultureInfo.InvariantCulture) + "," + buttonPosition.y.ToString (CultureInfo.InvariantCulture));
		}

	}

	public float damageValue = 50f;
	public float timeToResetInSeconds = 1000f;
	// Use this for initialization
	void Start ()
	{
		SetButtonStatus ();	
		powerupButton.onClick.AddListener (OnClickPowerButton);
	}

	// Update is called once per frame
	void Update ()
	{
		powerupButton.gameObject.SetActive (ally.IsUnlocked);
		powerupButton.interactable = ally.IsUnlocked && (!isPowerUpUsed);
		SetButtonStatus ();
	}

	void SetButtonStatus ()
	{
		TimeSpan timeDiff = ResetAtTime - DateTime.Now;
		bool canUse = timeDiff.TotalSeconds <= 0;
		// The flag is recomputed from the stored time on every call, so it follows the clock
		// rather than the presses.
		isPowerUpUsed = !canUse;

		blackedLayer.gameObject.SetActive (!canUse || !ally.IsUnlocked);
		lockedImage.gameObject.SetActive (!ally.IsUnlocked);
		activeImage.gameObject.SetActive (false);
		timerText.gameObject.SetActive (!canUse && ally.IsUnlocked);

		if (!canUse) {
			// Only the minutes and seconds components are shown; the default 1000 s cooldown
			// starts at 16:40.
			timerText.text = string.Format ("{0:00}:{1:00}", timeDiff.Minutes, timeDiff.Seconds);
		}

		if (this.ally.IsUnlocked) {
			this.powerupButton.transform.localPosition = this.ButtonPosition;
		}
	}

	private void OnClickPowerButton ()
	{
		// The cooldown is stored at the press, so Update disables the button before a second press.
		ResetAtTime = DateTime.Now.AddSeconds (timeToResetInSeconds);
		// WaitForSeconds uses scaled time, so at 0.5 each following 1 s wait lasts 2 real seconds.
		Time.timeScale = 0.5f;
		bg.SetActive (true);
		effect.transform.localPosition = new Vector3 (ally.animator.transform.localPosition.x, ally.animator.transform.localPosition.y + 50f, 1f);
		// Order 11 lifts the ally above the bg overlay, and DisableEffect sets it back to 1.
		ally.animator.GetComponent<MeshRenderer> ().sortingOrder = 11;
		effect.SetActive (true);
		StartCoroutine (PowerEffectAndDamage ());
	}

	IEnumerator PowerEffectAndDamage ()
	{
		yield return new WaitForSeconds (1f);
		isPowerUpUsed = true;
		GameObject effect = Instantiate (particleEffect);
		// The ally's damage is multiplied by damageValue; for example, 4 × 50 deals 200.
		Singleton<GameManager>.Instance.DoDamage (ally.damage * damageValue, false);
		SetButtonStatus ();
		Singleton<SoundManager>.Instance.PlayClipOnTapSource (soundEffect);
		UniversalAnalytics.LogEvent (Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_ABILITY, ally.allyName + " Clicks");
		StartCoroutine (DisableEffect (effect));
	}

	IEnumerator DisableEffect (GameObject effect)
	{
		yield return new WaitForSeconds (1f);
		Destroy (effect);
		bg.SetActive (false);
		this.effect.SetActive (false);
		ally.animator.GetComponent<MeshRenderer> ().sortingOrder = 1;
		// Normal speed comes back only here, after both waits.
		Time.timeScale = 1f;
	}
}
