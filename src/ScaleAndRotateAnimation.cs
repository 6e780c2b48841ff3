using UnityEngine;

/// <summary>
/// Pop-in effect: on every enable, tweens from the given rotation and scale back to the current
/// ones.
/// </summary>
public class ScaleAndRotateAnimation : MonoBehaviour
{
	public float scaleFactor;
	public float rotationZFactor;

	void OnEnable ()
	{
		Animate ();
	}
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	private void Animate ()
	{
		// Rotation takes 0.6 s and scale 0.4 s, so the scale settles first.
		iTween.RotateFrom (gameObject, iTween.Hash ("z", rotationZFactor, "time", 0.6f, "islocal", true));
		iTween.ScaleFrom (gameObject, iTween.Hash ("x", scaleFactor, "y", scaleFactor, "time", 0.4f, "islocal", true));
	}
}
