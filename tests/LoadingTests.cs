/*
 * Loads StartScene and checks over several frames that the LoadingBar image is only partly filled
 * while loading, then that Scene1 becomes current within 30 frames and the bar is gone.
 */
using UnityEngine;
using Xunit;

public class LoadingTests : GameTest
{
    [Fact]
    public void LoadingBarFillsWhileScene1Loads()
    {
        Host.Reset();
        Scenes.Register();
        Host.LoadScene("StartScene");
        Host.Frame();
        Host.Frame();
        float fill = Get<UnityEngine.UI.Image>("LoadingBar").fillAmount;
        Assert.InRange(fill, 0.05f, 0.95f);
        for (int i = 0; i < 30 && Host.CurrentScene != "Scene1"; i++)
        {
            Host.Frame();
        }
        Assert.Equal("Scene1", Host.CurrentScene);
        Assert.Null(Host.Find("LoadingBar"));
    }
}
