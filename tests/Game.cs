// Test helpers: each test starts the engine stand-in from an empty save and builds its scene with
// the example host's scene builders; tests run one at a time, since engine state is global.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    readonly string save = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid() + ".prefs");

    protected Game()
    {
        Engine.Reset(save);
        Engine.sceneBuilder = Scenes.Build;
        UnityEngine.Random.InitState(7);
        Steamworks.SteamUserStats.Reset();
        Steamworks.SteamApps.Reset();
        PlayerData.currency = 0;
    }

    public void Dispose() { File.Delete(save); }

    protected static void Load(string scene) { Engine.LoadScene(scene); }
    protected static void Run(float seconds) { Engine.Run(seconds); }
    protected static void Frame(params string[] pressed) { Input.Press(pressed); Engine.Step(); }
    protected static GameObject Find(string name) { return GameObject.Find(name); }
    protected static string TextOf(string name) { return Find(name).GetComponent<Text>().text; }
    protected static Slider SliderOf(string name) { return Find(name).GetComponent<Slider>(); }
    protected static bool Played(string clip) { return AudioSource.played.Contains(clip); }
    protected static bool Logged(string start) { return Debug.logged.Any(l => l.StartsWith(start)); }
    protected static bool Achieved(string name) { Steamworks.SteamUserStats.GetAchievement(name, out bool got); return got; }
    protected static void BuyDlc() { Steamworks.SteamApps.MarkDlcInstalled(new Steamworks.AppId_t(619950)); }
}
