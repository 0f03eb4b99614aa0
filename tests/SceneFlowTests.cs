/*
 * Drives scene loading with a fade, the tutorial video gate, pause with banner ads, and the
 * back-button popup through the TestBase harness. Go registers four scene names that are all built
 * by Menu, so every loaded scene gets a new fade and loader. Because of that, the loader and fade
 * fields always point at the objects of the scene that is active now. Run advances simulated time,
 * and NoScriptErrors ends the tests that check the log.
 */
using AdNetworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel.Common;
using Xunit;

public class SceneFlowTests : TestBase
{
    /// <summary>
    /// Menu reassigns these fields each time a scene is built, so after a scene change they hold
    /// the new scene's objects.
    /// </summary>
    LoadScene loader;
    Image fade;

    // Every scene has the fade and a button with LoadScene.
    void Menu()
    {
        GameObject f = Make("Fade", typeof(FadeManager));
        // The chained assignment gives FadeManager and this test the same Image, which starts
        // inactive so the fade's activation can be seen.
        fade = f.GetComponent<FadeManager>().fadeImage = Add<Image>(Child(f, "Image"));
        fade.gameObject.SetActive(false);
        loader = Add<LoadScene>(Make("Button"));
    }

    void Go(string scene)
    {
        // Scenes must be registered before SceneManager.LoadScene; each name is rebuilt by Menu.
        foreach (string s in new[] { "Menu", "Garage", "Chicago", "Level2" })
            Engine.RegisterScene(s, Menu);
        SceneManager.LoadScene(scene);
    }

    static string Scene() { return SceneManager.GetActiveScene().name; }

    [Fact]
    public void U6_SceneLoading_FadesIntoTheSceneAndTheGarageReturnsToTheSceneBefore()
    {
        Go("Menu");
        loader.sceneToLoad = "Garage";
        loader.LoadNewScene();
        // Halfway through the load the old scene is still active and the fade is partly opaque; by
        // 0.6s in total the Garage has loaded.
        Run(0.3f);
        Assert.True(Scene() == "Menu" && fade.gameObject.activeSelf);
        Assert.InRange(fade.color.a, 0.5f, 0.7f);
        Run(0.3f);
        Assert.Equal("Garage", Scene());
        // loader now belongs to the Garage scene; the test expects it to go back to Menu, the
        // scene before the Garage, instead of Chicago.
        loader.sceneToLoad = "Chicago";
        // With timeScale at 0, the load must still finish within 0.6s of run time.
        Time.timeScale = 0; // pressed from a pause panel
        loader.LoadNewScene();
        Run(0.6f);
        Assert.Equal("Menu", Scene());
        NoScriptErrors();
    }

    [Theory]
    [InlineData("Level2", "Level2")]
    [InlineData(null, "Chicago")]
    public void U6_SceneLoading_WithNoSceneSetFallsBackToSavedLevelThenChicago(string saved, string expected)
    {
        // With saved null no preference exists, so the expected fallback is Chicago.
        if (saved != null)
            PlayerPrefs.SetString("LevelToLoad", saved);
        Go("Menu");
        loader.LoadNewScene();
        Run(0.6f);
        Assert.Equal(expected, Scene());
    }

    [Theory]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, "http://tutorial", true)]
    [InlineData(NetworkReachability.ReachableViaCarrierDataNetwork, "http://tutorial", false)]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, "", false)]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, "http://offline", false)]
    public void U7_TutorialVideo_PlaysOnlyOnALocalNetworkWithAnAddress(NetworkReachability net, string url, bool plays)
    {
        // Every case is expected to end in this empty Tutorial scene, whether or not the video
        // plays.
        Engine.RegisterScene("Tutorial", () => { });
        Application.internetReachability = net;
        WWW.Answer("http://tutorial");
        VideoHandler v = Add<VideoHandler>(Make("Video"));
        v.Url = url;
        v.tutorialLevelname = "Tutorial";
        v.blackPanel = Make("Black");
        Run(0.1f);
        Assert.Equal(plays ? url : null, Handheld.lastMoviePlayed);
        Assert.Equal(plays ? 1 : 0, PlayerPrefs.GetInt("HasPlayedTutorial"));
        Assert.Equal("Tutorial", Scene());
        NoScriptErrors();
    }

    /// <summary>
    /// The time scale and the banner visibility are checked together, because pausing changes both.
    /// </summary>
    static void Playing(bool playing)
    {
        Assert.Equal(playing ? 1f : 0f, Time.timeScale);
        Assert.Equal(playing, AdNetwork.BannerVisible);
    }

    [Fact]
    public void U8_PauseAndBanners_PauseStopsTimeAndHidesTheBannerResumeUndoesIt()
    {
        Add<AdsMaster>(Make("Ads"));
        BannerAds banner = Add<BannerAds>(Make("Banner"));
        PauseScript pause = Add<PauseScript>(Make("Pause"));
        GameObject panel = Make("PausePanel");
        panel.SetActive(false);
        // The test expects this panel to pause the game when it is shown and to resume it when it
        // is hidden.
        Add<UnpauseOnInactive>(panel);
        Run();
        Playing(true);
        pause.PauseGame();
        Playing(false);
        pause.UnPauseGame();
        Playing(true);
        panel.SetActive(true);
        Playing(false);
        panel.SetActive(false);
        Playing(true);
        // Disabling the banner hides it, and a later BannerAds with hideBanner set keeps it hidden
        // even through an unpause and a frame.
        banner.gameObject.SetActive(false);
        Assert.False(AdNetwork.BannerVisible);
        Add<BannerAds>(Make("NoBanner")).hideBanner = true;
        pause.UnPauseGame();
        Run();
        Assert.False(AdNetwork.BannerVisible);
        NoScriptErrors();
    }

    [Fact]
    public void U9_BackButton_OpensPopupMoreGamesShowsThePromotionCloseHidesQuitQuits()
    {
        GameObject popup = Make("Popup");
        popup.SetActive(false);
        MoreGamesQuitGame m = Add<MoreGamesQuitGame>(Make("Menu"));
        m.moregamesPopup = popup;
        Run();
        Assert.False(popup.activeSelf);
        Input.SetKeyDown(KeyCode.Escape);
        Run();
        Assert.True(popup.activeSelf);
        // MoreGames counts one promotion on the MoreGamesManager singleton and closes the popup.
        m.MoreGames();
        Assert.Equal(1, Singleton<MoreGamesManager>.Instance.shownCount);
        Assert.False(popup.activeSelf);
        Input.SetKeyDown(KeyCode.Escape);
        Run();
        m.CloseMenu();
        Assert.False(popup.activeSelf);
        m.QuitGame();
        Assert.True(Application.hasQuit);
        NoScriptErrors();
    }
}
