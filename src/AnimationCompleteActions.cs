/*
 * Exposes a public method that destroys the GameObject this component sits on.
 */
using UnityEngine;

public class AnimationCompleteActions : MonoBehaviour
{
	void Start ()
    {
	    
	}
	
	void Update ()
    {
	    
	}

    public void DestoryOnComplete()
    {
        Destroy(gameObject);
    }
}
