using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimator : MonoBehaviour
{
	public Image image;
	public Sprite[] sprites;
	public float animationSpeed;
	public bool isLoop;
	// Use this for initialization
	void OnEnable ()
	{
		StartCoroutine (Animate ());
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Shows each sprite for animationSpeed seconds, then restarts if looping.
	/// </summary>
	public System.Collections.IEnumerator Animate ()
	{
		for (int i = 0; i < sprites.Length; i++) {
			image.sprite = sprites [i];
			yield return new WaitForSeconds (animationSpeed);
		}

		if (isLoop) {
			// Restarts as a new coroutine; the coroutine stops when the object is disabled.
			StartCoroutine (Animate ());
		}
	}

	void OnDisable ()
	{
		// Resets to the first frame so the next enable starts clean; sprites must not be empty.
		image.sprite = sprites [0];
	}
}
