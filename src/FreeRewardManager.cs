/*
 * Shows a free-reward button once a rewarded ad is ready and a minute has passed; clicking the
 * button opens the reward panel and hides the button again.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class FreeRewardManager : MonoBehaviour {

    public Button freeRewardButton;
    bool isButtonShown;
    public GameObject freeRewardPanel;
    DateTime startTime;


    void Start ()
	{
        startTime = DateTime.Now.AddMinutes(1);
        freeRewardButton.onClick.AddListener (OnClickRewardButton);
        freeRewardButton.gameObject.SetActive(false);
	}

    void Update()
    {
        if (!isButtonShown && Advertisement.IsReady(Constants.UNITY_ADS_REWARDED_AD_ZONE))
        {
            // startTime is reset only when the button appears. After a click the button can come
            // back one minute after it was last shown, or right away if that minute has already
            // passed.
            if ((startTime - DateTime.Now).TotalSeconds <= 0)
            {
                isButtonShown = true;
                startTime = DateTime.Now.AddMinutes(1);
                freeRewardButton.gameObject.SetActive(true);
            }
        }
    }

    void OnClickRewardButton ()
	{
        MenuManager.Instance.ShowPanel(freeRewardPanel, true);
        freeRewardButton.gameObject.SetActive(false);
        isButtonShown = false;
    }
    

	
}
