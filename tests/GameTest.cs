// Base of the tests: a fresh engine, saved data and seed for each test, captured output, and a few helpers.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly TextWriter _out = Console.Out, _err = Console.Error;
    readonly StringWriter _log = new StringWriter(), _errLog = new StringWriter();
    readonly string _lang = Environment.GetEnvironmentVariable("LANG");
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "zr-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Console.SetOut(_log);
        Console.SetError(_errLog);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        MUtilsox.Instance.KillAllDoBeforeTime();
        Engine.Reset();
        Application.persistentDataPath = Dir;
        Application.identifier = "com.example.ZombieRoad";
        UnityEngine.Random.InitState(42);
        GameDataManager.gameParam = null;
        UIManager.Instance.ClearAllPanel();
        GooglePlayManager.Status = GP_PlayServicesStatus.SUCCESS;
        Scenes.FireAdsUrl = "";
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        Console.SetOut(_out);
        Console.SetError(_err);
        Environment.SetEnvironmentVariable("LANG", _lang);
        if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
    }

    protected string Out => _log.ToString();
    protected string Err => _errLog.ToString();

    protected void Run(params string[] commands)
    {
        foreach (var c in commands) Commands.Run(c);
    }

    protected void Frames(int n) => Engine.RunFrames(n);

    protected static GameObject Find(string name) => Engine.LiveObjects.FirstOrDefault(g => g.name == name);

    // A sub-panel of UniversalPanel, active or not.
    protected static GameObject Sub(string path) => Find("UniversalPanel").transform.Find(path).gameObject;

    protected static T[] All<T>() where T : Component =>
        Engine.LiveObjects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    // The playing source of a sound ("Sound_<name>") or of the music ("BGM"), null if none.
    protected static AudioSource Playing(string source) =>
        All<AudioSource>().FirstOrDefault(a => a.name == source && a.isPlaying);

    protected void Cover()
    {
        Engine.LoadScene("Cover");
        Frames(1);
    }

    // The Game scene (through the title screen's tap when asked), then `seconds` of play.
    protected void Game(float seconds = 3, bool viaCover = false)
    {
        if (viaCover) { Cover(); Run("click Tap", "wait 1.3"); }
        else { Engine.LoadScene("Game"); Frames(1); }
        Frames((int)(seconds * 60));
    }

    protected void NoErrors()
    {
        Assert.DoesNotContain("Exception", Err);
        Assert.DoesNotContain("tween killed", Out);
    }
}
