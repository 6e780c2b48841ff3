/*
 * Starts loading the scene named Scene1 in the background and mirrors the operation's progress
 * into the loading bar's fill every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartScene : MonoBehaviour {
	public Image loadingProgressBar; 
	
	private AsyncOperation async; 
	
	private void Start () {
		StartCoroutine (LoadALevel());
	}
	
	private void Update () {
		if( async != null ){
			loadingProgressBar.fillAmount = async.progress;
		}
	}
	
	private IEnumerator LoadALevel () {
		async = Application.LoadLevelAsync ("Scene1");
		yield return async; 
	}
}
