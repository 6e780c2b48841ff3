/*
 * Plays game audio through four sources. Most event methods pick a clip, at random where an array
 * holds several, and hand it to PlayClip on the effects source. Taps, enemies and background music
 * have their own sources, so they don't cut off effects.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
	public AudioClip[] hit;
	public AudioClip levelUp;
	public AudioClip unlockHero;
	public AudioClip buttonTap;
	public AudioClip coins;
	public AudioClip[] allyThrow;
	public AudioClip[] allyImpact;
	public AudioClip[] enemyDead;
	public AudioClip[] enemyHit;
	public AudioClip fairyReward;
	public AudioSource effectsSource;
	public AudioSource tapSoundSource;
	public AudioSource enemySoundSource;
	public AudioSource bgSoundSource;
	int enemyHitCount;
	// Use this for initialization
	void Start ()
	{
		// When no effects source is assigned, the AudioSource on this object is used.
		if (effectsSource == null) {
			effectsSource = GetComponent<AudioSource> ();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void OnHit ()
	{
		// Each clip array indexed at random needs at least one entry.
		tapSoundSource.PlayOneShot (hit [Random.Range (0, hit.Length)]);
	}

	public void OnLevelUp ()
	{
		PlayClip (levelUp);
	}

	public void OnUnlockHero ()
	{
		PlayClip (unlockHero);
	}

	public void OnButtonTap ()
	{
		PlayClip (buttonTap);
	}

	public void OnCollectCoins ()
	{
		PlayClip (coins);
	}

	public void OnAllyThrow ()
	{
		PlayClip (allyThrow [Random.Range (0, allyThrow.Length)]);
	}

	public void OnAllyImpact ()
	{
		PlayClip (allyImpact [Random.Range (0, allyImpact.Length)]);
	}

	public void OnEnenmyDead ()
	{
		enemySoundSource.PlayOneShot (enemyDead [Random.Range (0, enemyDead.Length)]);
	}

	public void OnEnemyHit ()
	{
		enemyHitCount++;
		// The divisor is re-rolled between 3 and 5 on each hit, and the count resets after a
		// sound. For example, at count 4 a roll of 4 plays a sound but a roll of 3 doesn't.
		if (enemyHitCount % Random.Range (3, 6) == 0) {
			enemySoundSource.PlayOneShot (enemyHit [Random.Range (0, enemyHit.Length)]);
			enemyHitCount = 0;
		}
	}

	public void OnFairyReward ()
	{
		PlayClip (fairyReward);
	}

	public void PlayClip (AudioClip clip)
	{
		// Stopping first cuts off one-shots still playing on this source, so only the newest
		// effect is heard.
		effectsSource.Stop ();
		effectsSource.PlayOneShot (clip);
	}

	public void PlayClipOnTapSource (AudioClip clip)
	{
		tapSoundSource.Stop ();
		tapSoundSource.PlayOneShot (clip);
	}

	public void ChangeBGMusic (AudioClip clip)
	{
		bgSoundSource.Stop ();
		bgSoundSource.clip = clip;
		bgSoundSource.Play ();
	}
}
