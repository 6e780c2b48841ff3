using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built in code as the Unity editor would have saved them.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("StartScene", BuildStartScene);
        Host.RegisterScene("Scene1", BuildScene1);
    }

    static void BuildStartScene()
    {
        GameObject screen = new GameObject("LoadingScreen");
        GameObject bar = new GameObject("LoadingBar");
        bar.transform.parent = screen.transform;
        Image image = bar.AddComponent<Image>();
        image.fillAmount = 0;
        screen.AddComponent<StartScene>().loadingProgressBar = image;
    }
}
