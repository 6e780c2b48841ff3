/*
 * Turns a screen tap into a player attack. Update passes a tap on, or each held frame when
 * isTapAndHold is set, only during gameplay and only off UI elements. TapAction then plays sound,
 * notifies achievements and logs analytics, and HitEffect flies a particle from the tap to the
 * nearest hit point, where DoDamage applies the stored damage through GameManager. Damage and
 * CurrentHealth live in PlayerPrefs, are seeded on first read and are pushed to CloudDataManager
 * on every set. UpgradePlayer and Prestige change those stored values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerBehaviour : Singleton<PlayerBehaviour>
{
	public static bool isGamePlayScreen = true;
	private float currentHealth;
	public float totalHealth = 100f;
	private float damage = 1f;
	public SkeletonAnimation animator;
	private Spine.TrackEntry animationTrackEntry;
	public GameObject particleEffect;
	public Transform[] hitPoints;
	public GameObject hitEffect;
	public static bool isTapAndHold;

	/// <summary>
	/// Each read reloads PlayerPrefs and seeds 1 if the key is missing, so the damage field is only
	/// a cache of the stored value.
	/// </summary>
	public float Damage {
		get {
			if (!PlayerPrefs.HasKey ("player_damage")) {
				PlayerPrefs.SetFloat ("player_damage", 1f);
			}

			this.damage = PlayerPrefs.GetFloat ("player_damage");

			return this.damage;
		}

		set {
			this.damage = value;

			PlayerPrefs.SetFloat ("player_damage", this.damage);
			Singleton<CloudDataManager>.Instance.SaveData ("player_damage", this.damage);
		}
	}

	/// <summary>
	/// Same pattern as Damage, but the first read seeds the stored value from totalHealth.
	/// </summary>
	public float CurrentHealth {
		get {
			if (!PlayerPrefs.HasKey ("player_current_health")) {
				PlayerPrefs.SetFloat ("player_current_health", this.totalHealth);
			}

			this.currentHealth = PlayerPrefs.GetFloat ("player_current_health");

			return this.currentHealth;
		}

		set {
			this.currentHealth = value;

			PlayerPrefs.SetFloat ("player_current_health", this.currentHealth);
			Singleton<CloudDataManager>.Instance.SaveData ("player_current_health", this.currentHealth);
		}
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// GetMouseButtonDown is true for one frame per press, while GetMouseButton is true every
		// held frame, so tap-and-hold attacks once per frame.
		if (Input.GetMouseButtonDown (0) || (isTapAndHold && Input.GetMouseButton (0))) {

			if (isGamePlayScreen && !GameManager.isTitleScreenShown) {
				// A tap over a UI element cancels the attack unless the topmost element is tagged
				// BG.
				if (IsPointerOverUIObject ()) {
					return;
				}

				this.TapAction ();
			}
		}
	}

	private void TapAction ()
	{
		this.HitEffect (Camera.main.ScreenToWorldPoint (Input.mousePosition));
		Singleton<AchievementsManager>.Instance.OnTap ();

		Singleton<SoundManager>.Instance.OnHit ();
		UniversalAnalytics.LogEvent (Constants.GA_CATEGORY_TYPE_GAMEPLAY, Constants.GA_ACTION_TYPE_CLICK, string.Format ("Tap Clicks Stage {0} Wave {1}", Singleton<StageManager>.Instance.CurrentLevel, Singleton<StageManager>.Instance.CurrentWave).ToString ());
	}

	public void UpgradePlayer (float valueToAdd)
	{
		// The saved damage and health are read, so an upgrade early in a session builds on them.
		// Example: damage 3, add 2 gives 5, and health rises by 20.
		this.Damage = this.Damage + valueToAdd;
		this.totalHealth += valueToAdd * 10;
		this.currentHealth = this.CurrentHealth + valueToAdd * 10;
		// Current health is clamped to the raised total; for example, total 100 and current 115
		// with 2 added become 120 and 135, which is stored as 120.
		this.CurrentHealth = this.currentHealth > this.totalHealth ? this.totalHealth : this.currentHealth;
	}

	public void DecreaseHealth (float valueToDecrease)
	{
		this.CurrentHealth -= valueToDecrease;

		// The setter has just refreshed the field, so the check sees the reduced value.
		if (this.currentHealth <= 0) {
			this.OnDied ();
		}
	}

	private void OnDied ()
	{
	}

	public void Prestige ()
	{
		// Both go through the setters, so the reset values reach PlayerPrefs and the cloud.
		Damage = 1f;
		CurrentHealth = 100f;
	}

	private void HitEffect (Vector3 tapPoint)
	{
		// The large starting distance makes the first hit point win. hitPoints[0] is read before
		// the loop, so the array needs at least one entry.
		float distance = 10000f;
		Vector3 point = hitPoints [0].position;
		foreach (Transform hitPoint in hitPoints) {
			float hitPointDistance = Vector3.Distance (tapPoint, hitPoint.position);
			if (hitPointDistance < distance) {
				distance = hitPointDistance;
				point = hitPoint.position;
			}
		}

		// The effect spawns at a fixed z of 5 rather than the depth from ScreenToWorldPoint.
		tapPoint = new Vector3 (tapPoint.x, tapPoint.y, 5);
		GameObject effect = Instantiate (particleEffect, tapPoint, Quaternion.identity)as GameObject;
		Vector3 diff = tapPoint - point;
		diff.Normalize ();
		// This is the angle of the direction from the nearest hit point to the tap, and the effect
		// is rotated by that angle plus 90 degrees.
		float rot_z = Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;
		effect.transform.rotation = Quaternion.Euler (0f, 0f, rot_z - 90 + 180);
		// The delay equals the 0.2 s tween time, so the impact effect appears as the projectile
		// arrives.
		StartCoroutine (HitEffectWithDelay (point, effect.transform.rotation, 0.2f));
		// When the move ends, iTween calls DoDamage on this object and passes the projectile as
		// its parameter.
		iTween.MoveTo (effect, iTween.Hash ("position", point, "time", 0.2f, "easetype", iTween.EaseType.linear, "oncomplete", "DoDamage", "oncompletetarget", this.gameObject, "oncompleteparams", effect));
	}

	private void DoDamage (GameObject effect)
	{
		// Damage is read at impact, so an upgrade made during the flight already counts.
		Singleton<GameManager>.Instance.DoDamage (this.Damage, true);
		Destroy (effect);
	}

	private IEnumerator HitEffectWithDelay (Vector3 point, Quaternion rotation, float delay)
	{
		yield return new WaitForSeconds (delay);
		point = new Vector3 (point.x, point.y, 5);
		GameObject effect = Instantiate (hitEffect, point, rotation) as GameObject;
		StartCoroutine (DestroyEffectWithDelay (effect));
	}

	IEnumerator DestroyEffectWithDelay (GameObject effect)
	{
		yield return new WaitForSeconds (1f);
		Destroy (effect);
	}

	bool IsPointerOverUIObject ()
	{
		PointerEventData eventDataCurrentPosition = new PointerEventData (EventSystem.current);
		eventDataCurrentPosition.position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult> ();
		EventSystem.current.RaycastAll (eventDataCurrentPosition, results);
		// Only the topmost raycast hit is checked.
		return results.Count > 0 && !results [0].gameObject.CompareTag ("BG");
	}
}
