// Stand-in for Unity's UI system (UnityEngine.UI): text, images with a clamped fill, buttons with
// their click event, input fields and outlines. Nothing is drawn; Host.Show prints them.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        Image imageValue;

        public Image image
        {
            get { return imageValue != null ? imageValue : GetComponent<Image>(); }
            set { imageValue = value; }
        }
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Outline : Behaviour
    {
        public Color effectColor;
    }
}
