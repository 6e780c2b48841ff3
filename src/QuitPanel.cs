using UnityEngine;

public class QuitPanel : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Confirms leaving the game; No only hides the panel.
	/// </summary>
	public void OnClickYes ()
	{
		Application.Quit ();
	}

	public void OnClickNo ()
	{
		Singleton<MenuManager>.Instance.ShowPanel (gameObject, false);
	}
}
