/*
 * Shows the artifact won from cracking a cookie, with its name, ability text, a value formatted as
 * "+N%" and its image, and closes itself through MenuManager when claimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CookieCrackedPopup : MonoBehaviour
{
    public Text artifectNameLabel;
    public Text abibilityLabel;
    public Text valueLabel;
    public Image artifectImage;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Setup(string name, string ability, float value, Sprite image)
    {
        artifectNameLabel.text = name;
        abibilityLabel.text = ability;
        valueLabel.text = string.Format("+{0}%", Singleton<NumberValueConverter>.Instance.Convert(value));
        artifectImage.sprite = image;
    }

    public void Claim()
    {
        Singleton<MenuManager>.Instance.ShowPanel(gameObject, false);
    }

   
}
