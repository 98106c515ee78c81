/*
 * The intro and win scenes are run to fixed clock times, checking which texts or objects are
 * active, the fader's alpha and which scene is loaded; owned DLC makes the intro end in MenuDLC.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CreditsTests : Game
{
    /// <summary>
    /// Leaving out the last entry, ACH_JUMP_CLIFFS, must withhold ACH_ALL_DUMBASS.
    /// </summary>
    static readonly string[] Others = "01HUNTS 02MILLENIUM 03MADDEN 04ASHWORTH 06GRIMS 07DINKY 08ACNE 09SIDEWINDER 11INFINITY 12PACIFIC 13KINGS 14LAKE 16GOODWIN 17WESTERN 18ASTRID 19SPOON"
        .Split(' ').Select(r => "ACH_RACE_1ST_" + r)
        .Concat(new[] { "ACH_MISSION_1_MEDICAL", "ACH_MISSION_2_TORNADO", "ACH_MISSION_3_LANDING", "ACH_MISSION_4_BLUECUP", "ACH_JUMP_GORGE", "ACH_JUMP_BRIDGE", "ACH_JUMP_CLIFFS" }).ToArray();

    /// <summary>
    /// Runs up to an absolute clock time, so calls must come in rising order: At(5) at 1 s runs 4
    /// s.
    /// </summary>
    static void At(float seconds) { Run(seconds - Time.time); }

    [Theory]
    [InlineData(false, "Menu")]
    [InlineData(true, "MenuDLC")]
    public void G1_IntroTimeline(bool dlc, string menu)
    {
        if (dlc) BuyDlc();
        Load("Intro");
        GameObject[] texts = { Find("TextC1"), Find("TextC2"), Find("TextC3"), Find("TextC4") };
        // A text of −1 means none of the four is active and an alpha of −1 skips the fader check;
        // the fader goes from 0 at 30.9 s to 1 at 34.8 s.
        var shown = new (float at, int text, float alpha)[] { (1, -1, -1), (5, 0, 0), (8.5f, -1, 0), (12, 1, 0), (17, -1, 0), (22, 2, 0), (26.5f, -1, 0), (30.9f, 3, 0), (32.5f, 3, 0.5f), (34.8f, 3, 1) };
        foreach (var s in shown)
        {
            At(s.at);
            for (int i = 0; i < 4; i++) Assert.Equal(i == s.text, texts[i].active);
            if (s.alpha >= 0) Assert.Equal(s.alpha, Fader.Instance.alpha, 0.02f);
        }
        Assert.Equal("Intro", Application.loadedLevelName);
        At(35.1f);
        Assert.Equal(menu, Application.loadedLevelName);
    }

    [Theory]
    [InlineData("Escape", false, "Menu")]
    [InlineData("Fire5", true, "MenuDLC")]
    public void G2_SkipIntro(string key, bool dlc, string menu)
    {
        if (dlc) BuyDlc();
        Load("Intro");
        Run(1);
        Frame(key);
        Assert.Equal(menu, Application.loadedLevelName);
    }

    [Theory]
    [InlineData(null, true)]
    [InlineData(null, false)]
    [InlineData("Escape", true)]
    [InlineData("Fire5", false)]
    public void G3_WinScene(string key, bool all)
    {
        foreach (string a in all ? Others : Others.SkipLast(1)) Steamworks.SteamUserStats.SetAchievement(a);
        PlayerPrefs.SetInt("Currency", 5000);
        PlayerPrefs.SetInt("HasPlayed01", 1);
        Load("WinScene");
        GameObject explosion = Find("Explosion");
        if (key == null)
        {
            // Left alone, the scene plays retirement1, shows the explosion between 23.9 and 24.1 s
            // and moves to Menu between 35.9 and 36.1 s.
            At(23.9f);
            Assert.True(Played("retirement1"));
            Assert.False(explosion.active);
            At(24.1f);
            Assert.True(explosion.active);
            At(35.9f);
            Assert.Equal("WinScene", Application.loadedLevelName);
            At(36.1f);
        }
        else
        {
            Run(1);
            Frame(key);
        }
        Assert.Equal("Menu", Application.loadedLevelName);
        Frame();
        // Either way, the next menu frame has reset the 5000 balance to StartingCurrency.
        Assert.Equal(PlayerData.StartingCurrency, PlayerPrefs.GetInt("Currency"));
        Assert.Equal(all, Achieved("ACH_ALL_DUMBASS"));
    }
}
