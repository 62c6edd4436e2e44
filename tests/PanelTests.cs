// Panels: continue, game over, pause, settings, store, rating and the panel stack.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : GameTest
{
    /// <summary>
    /// The countdown and the game-over figures are both written into the "No" text of the
    /// UniversalPanel sub-panel.
    /// </summary>
    static string Label(string panel) => Sub(panel + "/No").GetComponent<Text>().text;
    static float Alpha(string name) => Find(name).GetComponent<CanvasGroup>().alpha;
    static bool Interactable(string button) => Find(button).GetComponent<Button>().interactable;

    [Fact]
    public void ContinueScreen_CountsDown_YesShowsRewardAd_ResumesWithReturnBlastAndAmmo()
    {
        // Going through the title screen arms the reward ad. With a plain Game() no ad is ready,
        // as ContinueScreen_NoAdReady_PopsUp_CountdownEnd_EndsGame shows.
        Game(viaCover: true);
        // The readings come 0.5, 1.2 and 3.2 seconds after the hit and give 10, 9 and 8; the test
        // pins only these values, not a rate.
        Run("trigger Zombie_* MainPlayer", "wait 0.5");
        Assert.Equal("10", Label("ContinuePanel"));
        Run("wait 0.7");
        Assert.Equal("9", Label("ContinuePanel"));
        Run("wait 2");
        Assert.Equal("8", Label("ContinuePanel"));

        // Accepting shows the reward ad and restarts time. The UniversalPanel is hidden and
        // MainPanel is back on top. A return blast is spawned, and the runner's collider is off,
        // so it cannot be hit again yet.
        Run("click YesButton", "wait 0.5");
        Assert.Contains("[ad] reward", Out);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, Alpha("UniversalPanel"));
        Assert.IsType<MainPanel>(UIManager.Instance.getCurPanel());
        Assert.NotNull(Find("EX_PlayerReturn(Clone)"));
        Assert.False(Find("MainPlayer").GetComponent<CapsuleCollider2D>().enabled);
        // Two seconds later shooting is allowed again with a full load of three bullets.
        Run("wait 2");
        Assert.True(GameManager.get.canShoot);
        Assert.Equal(3, BuletManager.get.curBulet);

        // The blast's InvincibleOff message turns the collider back on. The game stays on
        // MainPanel through the nine seconds that follow.
        Run("send EX_PlayerReturn(Clone) SendMessage_InvincibleOff", "wait 9");
        Assert.True(Find("MainPlayer").GetComponent<CapsuleCollider2D>().enabled);
        Assert.IsType<MainPanel>(UIManager.Instance.getCurPanel());
        NoErrors();
    }

    [Fact]
    public void ContinueScreen_NoAdReady_PopsUp_CountdownEnd_EndsGame()
    {
        Game();
        // Without the title screen no reward ad is ready. Yes only raises the connection popup and
        // the continue panel stays.
        Run("trigger Zombie_* MainPlayer", "wait 1.5", "click YesButton");
        Assert.Contains("[popup] Please check your internet connection", Out);
        Assert.True(Sub("ContinuePanel").activeSelf);

        // Letting the countdown run out reaches 0 and opens the over panel, and resetTime is
        // recorded as 1.
        Run("wait 10");
        Assert.Equal("0", Label("ContinuePanel"));
        Assert.True(Sub("OverPanel").activeSelf);
        Assert.Equal(1, GameDataManager.gameParam.resetTime);
        NoErrors();
    }

    [Fact]
    public void GameOver_ShowsAndSavesBests_PlaysOverMusic_RankShowsBoards_RestartReloads()
    {
        Game();
        // Running up for two seconds gives a distance above zero. No on the continue panel
        // declines it, which leads to the over panel.
        Run("joy 0 1", "wait 2", "joy off", "trigger Zombie_* MainPlayer", "wait 1.5", "click NoButton", "wait 1.5");
        // Computed the same way the panel is expected to show them: distance rounded, and LiveTime
        // divided by 60 and rounded to seconds.
        int dis = Mathf.RoundToInt(PlayerManager.get.PlayerDistance), time = Mathf.RoundToInt(GameManager.get.LiveTime / 60f);
        Assert.True(dis > 0 && time > 0);
        Assert.Equal($"0\n0\n{dis}m\n{time}s", Label("OverPanel"));
        Assert.Equal(dis, PlayerPrefs.GetInt("max_dis"));
        Assert.Equal(time, PlayerPrefs.GetInt("max_time"));
        Assert.Equal(0, PlayerPrefs.GetInt("isFirst"));
        Assert.Equal("over1", Playing("BGM").clip.name);

        // No on the over panel reports both bests to the boards, distance first and then time.
        Run("click NoButton");
        Assert.Contains($"[board] disR {dis}\n[board] timeR {time}", Out);
        var old = GameManager.get;
        // Yes restarts the game: a new GameManager replaces the old one, and play resumes on
        // MainPanel.
        Run("click YesButton", "wait 0.5");
        Assert.NotSame(old, GameManager.get);
        Assert.Equal(1f, Time.timeScale);
        Assert.IsType<MainPanel>(UIManager.Instance.getCurPanel());
        NoErrors();
    }

    [Fact]
    public void GameOver_RaisesBestsOnlyWhenExceeded()
    {
        // Stored bests that this short run can't beat for zombies and time, while the stored
        // distance is still 0.
        PlayerPrefs.SetInt("max_zombie", 5);
        PlayerPrefs.SetInt("max_time", 999);
        Game();
        var z = All<Zombie>().First();
        // Game() has run 3 seconds, long enough to fire. The bullet is handed straight to the
        // first zombie's trigger.
        Run("touch 640 600");
        Engine.DeliverTrigger(Find("Bulet(Clone)"), z.Trigger);
        Frames(40);
        Assert.Equal(1, ZombieManager.get.zombieKill);
        // With one life left, the next hit goes straight to the over panel instead of the continue
        // panel.
        GameManager.get.LIFE = 1;
        Run("trigger Zombie_* MainPlayer", "wait 1");
        // The zombie best stays 5 because this run killed only 1, and time stays 999s. The
        // distance best is raised from 0, so only exceeded bests change.
        Assert.Matches("^5\n0\n[1-9][0-9]*m\n999s$", Label("OverPanel"));
        Assert.Equal(5, PlayerPrefs.GetInt("max_zombie"));
        Assert.True(PlayerPrefs.GetInt("max_dis") > 0);
    }

    [Fact]
    public void PauseAndResume_FreezesGame_AndResumesIt()
    {
        Game();
        // Pausing stops time, turns the camera blur up to 1 and swaps the joystick for the Play
        // button. The runner's height is checked to stay unchanged over 30 frames.
        Run("click Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, Camera.main.GetComponent<Colorful.GaussianBlur>().Amount);
        Assert.False(Find("Joystick").activeSelf);
        Assert.True(Find("Play").activeSelf);
        var y = PlayerManager.get.PlayerPos.y;
        Frames(30);
        Assert.Equal(y, PlayerManager.get.PlayerPos.y);

        // Resuming restores time and a blur of 0.2, and the runner starts climbing again.
        Run("click Play");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.2f, Camera.main.GetComponent<Colorful.GaussianBlur>().Amount);
        Assert.True(Find("Joystick").activeSelf);
        Assert.True(Find("Pause").activeSelf);
        Frames(30);
        Assert.True(PlayerManager.get.PlayerPos.y > y);
    }

    [Fact]
    public void Settings_TogglesShowAndMuteAtOnce_SaveStores_CancelPutsBack()
    {
        Game();
        // Read before Settings opens; its sprite name ("ON" or "OFF") shows the music setting.
        var music = Find("MButton").GetComponent<Button>().image;
        Run("click Setup", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, Alpha("SetupPanel"));
        Assert.Equal("ON", music.sprite.name);
        // The toggles act at once: the sprites flip and the music volume drops to 0 before
        // anything is saved.
        Run("click MButton", "click SButton");
        Assert.Equal("OFF", music.sprite.name);
        Assert.Equal("OFF", Find("SButton").GetComponent<Button>().image.sprite.name);
        Assert.Equal(0f, Playing("BGM").volume);
        // Yes saves both settings as 0 and returns to MainPanel with time running.
        Run("click YesButton", "wait 0.5");
        Assert.Equal(0, PlayerPrefs.GetInt("isMusic"));
        Assert.Equal(0, PlayerPrefs.GetInt("isSound"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, Alpha("MainPanel"));

        // Turning music back on raises the volume to 1 right away. No then puts back the saved
        // "off": the flag is false and no music plays.
        Run("wait 1", "click Setup", "wait 1", "click MButton");
        Assert.Equal(1f, Playing("BGM").volume);
        Run("click NoButton", "wait 0.5");
        Assert.False(GameDataManager.gameParam.isMusic);
        Assert.Null(Playing("BGM"));
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void RemoveAds_StoreDownPopsUp_UnpaidAnswerCancels_RestoreFindsNothing()
    {
        Game();
        // Game() skips the title screen, which is where the store service is started, so the first
        // click only raises the connection popup.
        Run("click Setup", "wait 1", "click Button_AD");
        Assert.Contains("[popup] Please check your internet connection", Out);
        Assert.True(Interactable("Button_AD"));

        // Starting the store by hand lets the purchase go ahead. Nothing is owned, so it ends as
        // canceled, ads stay on and both buttons stay usable.
        BillingServerManager.Instance.init(null);
        Run("click Button_AD");
        Assert.Contains("[popup] Please wait...\n[popup] Purchase canceled.", Out);
        Assert.True(GameDataManager.gameParam.isShowAds);
        Assert.True(Interactable("Button_AD") && Interactable("Button_RAD"));
        Run("click Button_RAD");
        Assert.Contains("[popup] You have not purchased any products", Out);
        Assert.True(Interactable("Button_AD") && Interactable("Button_RAD"));
    }

    [Theory]
    [InlineData("Button_AD", "Thanks! All ads have been removed.")]
    [InlineData("Button_RAD", "The purchases has been successfully restored and all ads have been removed for you.")]
    public void RemoveAds_OwnedProduct_RemovesAdsAndSaves(string button, string popup)
    {
        Game(viaCover: true);
        // Only a test marks the product bought: the store stand-in itself never sells.
        var owned = (System.Collections.Generic.List<string>)typeof(BillingServerManager)
            .GetField("_owned", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .GetValue(BillingServerManager.Instance);
        owned.Add("removeads");
        Run("click Setup", "wait 1", "click " + button);
        Assert.Contains("[popup] " + popup, Out);
        Assert.False(GameDataManager.gameParam.isShowAds);
        Assert.Equal(0, PlayerPrefs.GetInt("isShowAds"));
        // Once ads are removed, both the buy button and the restore button are disabled.
        Assert.False(Interactable("Button_AD") || Interactable("Button_RAD"));
    }

    [Theory]
    [InlineData(GP_PlayServicesStatus.SUCCESS, "http://play.google.com/store/apps/details?id=com.example.ZombieRoad")]
    [InlineData(GP_PlayServicesStatus.SERVICE_INVALID, "https://obsavel.example/")]
    public void RateGame_OpensStorePage(GP_PlayServicesStatus status, string url)
    {
        // SUCCESS opens the Google Play page for the app's identifier; any other status tested
        // opens the other URL. The trailing newline makes the whole URL have to match.
        GooglePlayManager.Status = status;
        Game();
        Run("click Setup", "wait 1", "click Star");
        Assert.Contains("[open url] " + url + "\n", Out);
    }

    [Fact]
    public void PanelStack_PushCoversAndPop_Resumes_PlainPanelsContinueEndRankRestart()
    {
        Game();
        var main = Find("MainPanel").GetComponent<CanvasGroup>();
        var cont = All<ContinuePanel>().Single().GetComponent<CanvasGroup>();
        // The panel is pushed by hand after pausing. Pushing it fades MainPanel out and stops it
        // from blocking raycasts.
        GameManager.get.gamePause();
        UIManager.Instance.pushPanel(UIPanelType.ContinuePanel);
        Assert.Equal(0f, main.alpha);
        Assert.False(main.blocksRaycasts);
        Assert.Equal(1f, cont.alpha);
        // A hit while the continue panel is on top leaves that panel on top.
        Run("trigger Zombie_* MainPlayer");
        Assert.IsType<ContinuePanel>(UIManager.Instance.getCurPanel());

        // ContinueOk pops back to MainPanel, restarts time and spawns the return blast, as the Yes
        // button does.
        Run("click ContinueOk");
        Assert.Equal(1f, main.alpha);
        Assert.Equal(0f, cont.alpha);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(Find("EX_PlayerReturn(Clone)"));

        // ContinueCancel on a second push leads to the over sub-panel under UniversalPanel.
        UIManager.Instance.pushPanel(UIPanelType.ContinuePanel);
        Run("click ContinueCancel", "wait 1");
        Assert.IsType<UniversalPanel>(UIManager.Instance.getCurPanel());
        Assert.True(Sub("OverPanel").activeSelf);

        // Pushing OverPanel on top stops the UniversalPanel underneath from blocking raycasts.
        // OverRestart then builds a new GameManager.
        UIManager.Instance.pushPanel(UIPanelType.OverPanel);
        Assert.False(Find("UniversalPanel").GetComponent<CanvasGroup>().blocksRaycasts);
        Run("click OverRank");
        Assert.Contains("Show rank.", Out);
        var old = GameManager.get;
        Run("click OverRestart");
        Assert.NotSame(old, GameManager.get);
        NoErrors();
    }
}
