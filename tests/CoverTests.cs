// Title screen, back key, saved data and the cross-promotion.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoverTests : GameTest
{
    /// <summary>
    /// Counts non-overlapping occurrences: splitting on the part gives one more piece than there
    /// are matches. For example, "xAyA" split on "A" gives "x", "y" and "" (3 pieces), so the count
    /// is 2.
    /// </summary>
    static int Count(string text, string part) => text.Split(part).Length - 1;

    [Fact]
    public void TitleScreen_LoadsSavedData_PulsesLabel_PlaysMusic_ArmsBackKeyAndServices()
    {
        // Written before Cover so the title screen's load picks it up into gameParam.
        PlayerPrefs.SetInt("max_zombie", 7);
        Cover();
        var label = Find("Label").GetComponent<Text>();

        Assert.Equal(7, GameDataManager.gameParam.max_zombie);
        Assert.Equal("coverBG_1", Playing("BGM").clip.name);
        Assert.True(BillingServerManager.Instance.IsWorking);
        Assert.True(AdServerManager.Instance.isRewardAdReady());
        // The two samples bracket the label's pulse: after 24 frames in all its alpha is below
        // 0.3, and 30 frames later it is back above 0.9.
        Frames(23);
        Assert.True(label.color.a < 0.3f);
        Frames(30);
        Assert.True(label.color.a > 0.9f);
        // One press only raises the prompt; quitting needs a second press and is checked in
        // BackKey_SecondPressWithin120FramesQuits_LaterPressOnlyPromptsAgain.
        Run("key escape");
        Assert.Contains("[popup] Press again to EXIT", Out);
        NoErrors();
    }

    [Fact]
    public void TapToStart_FiresThreeShells_StopsMusic_LoadsGame_SecondTapIgnored()
    {
        Cover();
        var label = Find("Label").GetComponent<Text>();
        // The first tap shows one dot and the first shell. Each 0.3 second wait adds a dot and the
        // next shell, so after 0.6 seconds the label reads "Loading..." and Shell3 is active.
        Run("click Tap");
        Assert.Equal("Loading.", label.text);
        Assert.True(Find("Shell1").activeSelf);
        Assert.False(Find("Shell2").activeSelf);

        // This second tap comes while loading is under way. The label still advances from
        // "Loading." to "Loading.." instead of starting over.
        Run("wait 0.3", "click Tap");
        Assert.Equal("Loading..", label.text);
        Run("wait 0.3");
        Assert.Equal("Loading...", label.text);
        Assert.True(Find("Shell3").activeSelf);
        Assert.Equal("Cover", Engine.SceneName);
        Assert.NotNull(Playing("BGM"));

        while (Engine.SceneName == "Cover") Frames(1);
        Assert.Null(Playing("BGM")); // stopped before the Game scene starts its own music
        NoErrors();
    }

    [Fact]
    public void BackKey_SecondPressWithin120FramesQuits_LaterPressOnlyPromptsAgain()
    {
        Cover();
        // The wait lasts 150 frames at the 60 frames a second that Game counts with, so the second
        // press falls outside the window and only prompts again. The third press follows at once
        // and quits.
        Run("key escape", "wait 2.5", "key escape");
        Assert.Equal(2, Count(Out, "[popup] Press again to EXIT"));
        Assert.False(Application.quitRequested);

        Run("key escape");
        Assert.True(Application.quitRequested);
        Assert.Contains("[quit]", Out);
    }

    [Fact]
    public void SavedData_SettingsAndBestsSurviveRestart_LanguageFollowsSystem_ClearResets()
    {
        Cover();
        GameDataManager.gameParam.max_dis = 42;
        GameDataManager.gameParam.isMusic = false;
        // Saved before the reset. Nulling gameParam and registering the scenes again forces the
        // next Cover to read everything back from Dir.
        GameDataManager.Instance.writeData();

        Engine.Reset();
        GameDataManager.gameParam = null;
        Application.persistentDataPath = Dir;
        // Changed only for the reload; the stored language is then worked out again from the
        // environment, which gives "RU".
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        Scenes.Register();
        Cover();
        Assert.Equal(42, GameDataManager.gameParam.max_dis);
        Assert.False(GameDataManager.gameParam.isMusic);
        Assert.Equal("RU", GameDataManager.gameParam.language);
        Assert.Null(Playing("BGM"));

        // clearData followed by loadData must bring back the defaults (distance 0, music on) and
        // delete the saved key.
        GameDataManager.Instance.clearData();
        GameDataManager.Instance.loadData();
        Assert.Equal(0, GameDataManager.gameParam.max_dis);
        Assert.True(GameDataManager.gameParam.isMusic);
        Assert.False(PlayerPrefs.HasKey("max_dis"));
    }

    // A config with a ban list and one ad a package id, each with an image.
    string Config(string ban, params string[] ids)
    {
        Directory.CreateDirectory(Dir);
        File.WriteAllBytes(Path.Combine(Dir, "ad.png"), new byte[1]);
        var ads = string.Concat(ids.Select(id =>
            $"<ad_android><id>{id}</id><image>file://{Dir}/ad.png</image><link>https://{id}/</link></ad_android>"));
        // Ads go under type_action and type_puzzle stays empty; the ban list holds a single id.
        File.WriteAllText(Path.Combine(Dir, "fireads.xml"),
            $"<fireads><ban><id>{ban}</id></ban><type_action>{ads}</type_action><type_puzzle/></fireads>");
        return "file://" + Path.Combine(Dir, "fireads.xml");
    }

    [Fact]
    public void CrossPromotion_ShowsAnotherGame_CachesItsImage_OpensLink_Closes()
    {
        // isFirst 0 means this is not the first play; with 1 the promotion stays hidden (see the
        // third case below).
        PlayerPrefs.SetInt("isFirst", 0);
        // The list holds this app's own id (set in GameTest) and one other game. Only the other
        // game is shown, and its picture is cached under ImageCache/img_<id>.
        Scenes.FireAdsUrl = Config("com.banned.game", "com.example.ZombieRoad", "com.other.game");
        Cover();
        Frames(30);
        var group = Find("FireGG").GetComponent<CanvasGroup>();
        Assert.Equal(1f, group.alpha);
        Assert.True(File.Exists(Path.Combine(Dir, "ImageCache", "img_com.other.game")));

        Run("click FireGGImage");
        Assert.Contains("[open url] https://com.other.game/", Out);
        Run("click FireGGClose");
        Assert.Null(Find("FireGG"));
        NoErrors();
    }

    [Theory]
    [InlineData(false, "com.example.ZombieRoad", "com.other.game")]
    [InlineData(false, "com.banned.game", "com.example.ZombieRoad")]
    [InlineData(true, "com.banned.game", "com.other.game")]
    public void CrossPromotion_ShowsNothing_WhenBanned_OnlySelfListed_OrFirstPlay(bool firstPlay, string ban, string id)
    {
        // In the first case the ban list names this app itself. In the second, the only ad is this
        // app's own id. In the third, it is the first play.
        PlayerPrefs.SetInt("isFirst", firstPlay ? 1 : 0);
        Scenes.FireAdsUrl = Config(ban, id);
        Cover();
        Frames(30);
        var promo = Find("FireGG");
        // The promotion may never be created, or it may be created but left at alpha 0; either
        // counts as nothing shown. The click that follows must not open a link.
        Assert.True(promo == null || promo.GetComponent<CanvasGroup>().alpha == 0);
        Run("click FireGGImage");
        Assert.DoesNotContain("[open url]", Out);
    }
}
