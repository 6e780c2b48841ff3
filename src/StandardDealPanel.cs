/*
 * Shows a gift worth half the current damage-upgrade cost. Update counts mouse presses: the first
 * moves the gift down, and when that tween completes GiftOpenAnimation grants the gold and reveals
 * the item. Presses before the item is active are counted but ignored, and Close resets the count
 * so the panel can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward gift panel: the first tap opens the gift and grants gold, a tap once it is open closes it.
/// </summary>
public class StandardDealPanel : MonoBehaviour {
	public GameObject gift;
	public GameObject effect;
	public GameObject item;

	public Text goldLabel;

	public AudioClip rareCelebrationSFX;

	private int tapCount = 0;

	private void OnEnable(){
		// The label shows the base amount; AddEarnings later adds the artifact percentage and the
		// double-coin bonus, so the gold granted can exceed it.
		goldLabel.text = NumberValueConverter.Instance.Convert (StatsManager.Instance.CostToUpgardePlayerDamage * 0.5f);
	}
	private void Start () {
	}

	private void Update () {
		if(Input.GetMouseButtonDown(0)){
			tapCount++;
			if(tapCount == 1)
				OpenGift();
			else if(item.activeSelf)
				Close();
		}
	}

	// Opens the gift as an event
	private void OpenGift(){
		iTween.MoveTo (gift, iTween.Hash ("y", -310, "time", 1, "islocal", true, "oncomplete", "GiftOpenAnimation", "oncompletetarget", gameObject));
		SoundManager.Instance.PlayClip (rareCelebrationSFX);
	}
	
	// Animates the gift
	private void GiftOpenAnimation(){
		gift.GetComponent<SpriteAnimator> ().enabled = true;
		effect.SetActive (true);

		StatsManager.Instance.AddEarnings (StatsManager.Instance.CostToUpgardePlayerDamage * 0.5f);

		ShowItem ();
	}
	
	private void ShowItem(){
		item.SetActive (true);
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		iTween.MoveFrom (item, iTween.Hash ("y", -310, "time", 1, "islocal", true));
		iTween.ScaleFrom (item, iTween.Hash ("x", 0.2f, "y", 0.2f, "time", 1));
	}
	
	private void Close(){
		item.SetActive (false);
		effect.SetActive (false);
		iTween.MoveTo (gift, iTween.Hash ("y", 100, "time", 0, "islocal", true));
		gift.GetComponent<SpriteAnimator> ().enabled = false;
		MenuManager.Instance.ShowPanel (gameObject, false);
		tapCount = 0;
	}
}
