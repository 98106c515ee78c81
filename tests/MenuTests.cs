/*
 * MenuManager is driven with key presses and its public methods, and checked through its four
 * panels, the clips played, currency, saved preferences and level loading. Menu loads the menu
 * scene and steps one frame before returning the manager, so its start-up work has run. Several
 * tests save something, then call Menu again to see it read back from PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
    /// <summary>
    /// A refused action may play any one of these clips.
    /// </summary>
    static readonly string[] Refusals = { "nuuh1", "no1", "nope1" };

    static MenuManager Menu()
    {
        Load("Menu");
        Frame();
        return (MenuManager)Object.FindObjectOfType(typeof(MenuManager));
    }

    static GameObject[] Panels(MenuManager m) { return new[] { m.mainPanel, m.vehicleSelection, m.trackSelection, m.settingsPanel }; }

    /// <summary>
    /// Single fails the test if no panel or more than one is active.
    /// </summary>
    static GameObject Shown(MenuManager m) { return Panels(m).Single(p => p.active); }

    [Fact]
    public void M1_KeysAndButtonsSwitchPanels()
    {
        MenuManager m = Menu();
        void Press(string key, GameObject panel)
        {
            int sounds = AudioSource.played.Count;
            Frame(key);
            Assert.Same(panel, Shown(m));
            Assert.True(AudioSource.played.Count > sounds, key);
        }
        // From the main panel X or Fire7 opens vehicles, A or Fire5 tracks, B or Fire6 settings; B
        // leaves vehicles, Fire6 tracks and Fire9 settings, and Escape leaves any of them. Every
        // switch must add a sound.
        Press("X", m.vehicleSelection);
        Press("B", m.mainPanel);
        Press("A", m.trackSelection);
        Press("Fire6", m.mainPanel);
        Press("B", m.settingsPanel);
        Press("Fire9", m.mainPanel);
        Press("Fire7", m.vehicleSelection);
        Press("Escape", m.mainPanel);
        Press("Fire5", m.trackSelection);
        Press("Escape", m.mainPanel);
        Press("Fire6", m.settingsPanel);
        Press("Escape", m.mainPanel);

        m.ToVehicleSelection();
        Assert.Same(m.vehicleSelection, Shown(m));
        m.ToTrackSelection();
        Assert.Same(m.trackSelection, Shown(m));
        m.ToSettings();
        Assert.Same(m.settingsPanel, Shown(m));
        m.ToMainArea();
        Assert.Same(m.mainPanel, Shown(m));
        m.ToSettings();
        m.Back();
        Assert.Same(m.mainPanel, Shown(m));
        Assert.False(Engine.Quit);

        int before = AudioSource.played.Count;
        // Y on the main panel sets Engine.Quit, with a sound.
        Frame("Y");
        Assert.True(Engine.Quit);
        Assert.True(AudioSource.played.Count > before);
    }

    [Fact]
    public void M2_BrowseBuyAndSelectVehicles()
    {
        MenuManager m = Menu();
        Frame("X");
        Frame("RightArrow");
        // The extra frame lets the display catch up with the new index.
        Frame();
        MenuManager.MenuVehicle car = m.menuVehicles[1];
        Assert.Equal(car.name, TextOf("VehicleName"));
        Assert.Contains("TXT", TextOf("Currency2"));
        // Stat bars fill to the stat over 100, and the price is shown with group separators after
        // a pound sign.
        Assert.Equal(car.topSpeed / 100, Find("TopSpeedBar").GetComponent<Image>().fillAmount);
        Assert.Equal(car.braking / 100, Find("BrakingBar").GetComponent<Image>().fillAmount);
        Assert.Equal("£ " + car.price.ToString("N0"), TextOf("VehiclePrice"));
        Assert.True(m.vehicleLockedImage.enabled);

        int balance = PlayerData.currency;
        // Buying with A takes the price, saves the new balance and a 1 under the car's name and
        // plays comeon1; the next frame hides the lock and empties the price.
        Frame("A");
        Assert.Equal(balance - car.price, PlayerData.currency);
        Assert.Equal(balance - car.price, PlayerPrefs.GetInt("Currency"));
        Assert.Equal(1, PlayerPrefs.GetInt(car.name));
        Assert.True(car.unlocked);
        Assert.True(Played("comeon1"));
        Frame();
        Assert.Equal("£ " + (balance - car.price).ToString("N0"), TextOf("Currency"));
        Assert.False(m.vehicleLockedImage.enabled);
        Assert.Equal("", TextOf("VehiclePrice"));

        // DpadX held at 1 over two frames moves one step only, from index 1 to 2.
        Input.SetAxis("DpadX", 1);
        Frame();
        Frame();
        Input.SetAxis("DpadX", 0);
        Frame();
        Assert.Equal(m.menuVehicles[2].name, TextOf("VehicleName"));
        AudioSource.played.Clear();
        // With too little money nothing is charged, the car stays locked, a refusal clip plays and
        // a message is logged.
        Frame("A");
        Assert.Equal(balance - car.price, PlayerData.currency);
        Assert.False(m.menuVehicles[2].unlocked);
        Assert.Contains(AudioSource.played.Last(), Refusals);
        Assert.True(Logged("You don't have enough currency to buy this vehicle!"));

        Input.SetAxis("DpadX", -1);
        Frame();
        Input.SetAxis("DpadX", 0);
        Frame();
        // A on an owned car selects it: its index is saved, the main panel returns and nothing is
        // charged.
        Frame("A");
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerVehicleIndex"));
        Assert.Same(m.mainPanel, Shown(m));
        Assert.Equal(balance - car.price, PlayerData.currency);
    }

    [Fact]
    public void M2_FifthPurchaseUnlocksAllCarsAchievement()
    {
        MenuManager m = Menu();
        PlayerData.AddCurrency(20000);
        m.ToVehicleSelection();
        for (int i = 1; i <= 5; i++)
        {
            Assert.False(Achieved("ACH_ALL_CARS"));
            m.Next();
            Frame();
            m.BuyVehicle();
            Assert.Equal(1, PlayerPrefs.GetInt(m.menuVehicles[i].name));
        }
        Assert.True(Achieved("ACH_ALL_CARS"));
        // The achievement comes only with the fifth purchase; the expected balance subtracts every
        // entry's price, index 0 included, from 1000 plus the 20000 grant.
        Assert.Equal(1000 + 20000 - m.menuVehicles.Sum(v => v.price), PlayerData.currency);
    }

    [Fact]
    public void M3_BrowseTracksAndLoadOne()
    {
        MenuManager m = Menu();
        PlayerPrefs.SetString("BestTimeRace", "00:41:12");
        Frame("A");
        Frame();
        Assert.Equal("Hunt's Raceway", TextOf("TrackName"));
        Assert.StartsWith("A building site", TextOf("TrackDescription"));
        Assert.Equal("9", TextOf("TrackLaps"));
        Assert.Equal("3", TextOf("TrackOpponents"));
        Assert.Equal("00:41:12", TextOf("TrackBestTime"));

        Frame("RightArrow");
        Frame();
        Frame();
        Assert.Equal("Millennial Forest", TextOf("TrackName"));
        Assert.Equal("Unlock this track for the juicy details!", TextOf("TrackDescription"));
        AudioSource.played.Clear();
        // A locked track shows a placeholder description, and X refuses to start it, staying on
        // the panel.
        Frame("X");
        Assert.Contains(AudioSource.played.Last(), Refusals);
        Assert.Same(m.trackSelection, Shown(m));

        Frame("LeftArrow");
        Frame();
        // From 9 laps and 3 opponents these give 7 and 4, and the race type moves on to
        // LapKnockout.
        m.AddLaps(-2);
        m.AddOpponent(1);
        m.AddRaceType(1);
        Frame();
        Assert.Equal("7", TextOf("TrackLaps"));
        Assert.Equal("4", TextOf("TrackOpponents"));
        // Starting a race hides all four panels behind the loading panel, sets a hint and saves
        // vehicle, race type, opponents and laps; a further A is ignored.
        Frame("X");
        Assert.True(m.loadingPanel.active);
        Assert.DoesNotContain(Panels(m), p => p.active);
        Assert.NotEqual("", TextOf("DasHint"));
        Assert.Equal("DinkyDeux", PlayerPrefs.GetString("PlayerVehicle"));
        Assert.Equal("LapKnockout", PlayerPrefs.GetString("RaceType"));
        Assert.Equal(4, PlayerPrefs.GetInt("Opponents"));
        Assert.Equal(7, PlayerPrefs.GetInt("Laps"));
        Frame("A");
        Assert.DoesNotContain(Panels(m), p => p.active);

        Image bar = m.loadPercentageBar;
        Text percent = m.loadPercentageText;
        float progress = 0;
        while (Application.loadedLevelName == "Menu" && Time.frameCount < 100)
        {
            // During loading the text is the truncated fill percentage, e.g. 0.456 shows 45%;
            // within 100 frames the bar must have moved and Race loaded.
            Assert.Equal((int)(bar.fillAmount * 100) + "%", percent.text);
            progress = bar.fillAmount;
            Frame();
        }
        Assert.True(progress > 0);
        Assert.Equal("Race", Application.loadedLevelName);
    }

    [Fact]
    public void M3_AddersStayWithinBounds()
    {
        MenuManager m = Menu();
        m.ToTrackSelection();
        MenuManager.RaceTracks track = m.raceTracks[0];
        // Laps stay within 1..1000 and opponents within 0..5; race type stops at Circuit rather
        // than wrapping, and after +10 one step back lands on SpeedTrap.
        m.AddLaps(-50);
        m.AddOpponent(-50);
        m.AddRaceType(-1);
        Frame();
        Assert.Equal(1, track.laps);
        Assert.Equal(0, track.opponents);
        Assert.Equal(RaceManager.RaceType.Circuit, track.raceType);
        m.AddLaps(5000);
        m.AddOpponent(50);
        m.AddRaceType(10);
        Frame();
        Assert.Equal(1000, track.laps);
        Assert.Equal(5, track.opponents);
        m.AddRaceType(-1);
        Assert.Equal(RaceManager.RaceType.SpeedTrap, track.raceType);
    }

    [Fact]
    public void M4_SettingsAppliedSavedAndLoaded()
    {
        MenuManager m = Menu();
        Frame("B");
        m.soundVolumeSlider.value = 0.4f;
        m.playerNameField.text = "Rowena";
        Frame();
        Assert.Equal(0.4f, AudioListener.volume);
        m.touchToggle.isOn = true;
        m.tiltToggle.isOn = true;
        Frame();
        // Touch and tilt exclude each other: set together, touch stays on; ToggleTilt(true) turns
        // touch off.
        Assert.True(m.touchToggle.isOn);
        Assert.False(m.tiltToggle.isOn);
        m.ToggleTilt(true);
        Frame();
        Assert.True(m.tiltToggle.isOn);
        Assert.False(m.touchToggle.isOn);
        Frame("Escape");
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("Sound"));
        Assert.Equal("Rowena", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("Tilt", PlayerPrefs.GetString("MobileControlType"));

        // Reloading the menu with the listener reset to 1 must restore volume, name and tilt from
        // the save.
        AudioListener.volume = 1;
        m = Menu();
        Assert.Equal(0.4f, m.soundVolumeSlider.value);
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal("Rowena", m.playerNameField.text);
        Assert.True(m.tiltToggle.isOn);
        Assert.False(m.touchToggle.isOn);
    }

    [Fact]
    public void M5_BleeterPostsThenClears()
    {
        MenuManager m = Menu();
        // The post appears on the frame after 1.96 s and clears on the frame after 4.98 s more.
        Run(1.96f);
        Assert.False(Played("bleet_sound1"));
        Frame();
        Assert.True(Played("bleet_sound1"));
        Assert.StartsWith("@", TextOf("Bleeter"));
        Assert.True(m.bleetpic.active);
        Run(4.98f);
        Assert.StartsWith("@", TextOf("Bleeter"));
        Frame();
        Assert.Equal("", TextOf("Bleeter"));
        Assert.False(m.bleetpic.active);
    }

    [Fact]
    public void M6_OutOfMoneyResetsTheSave()
    {
        MenuManager m = Menu();
        PlayerData.Unlock("Millennial Forest");
        // An empty balance, seen on the next frame, plays outofmoney1 once, restores
        // StartingCurrency and drops unlocked tracks; the fader is fully dark at 4.8 s and clear
        // by 10.3 s.
        PlayerData.DeductCurrency(PlayerData.currency);
        Frame();
        Assert.True(Played("outofmoney1"));
        Assert.Equal(PlayerData.StartingCurrency, PlayerData.currency);
        Assert.False(PlayerPrefs.HasKey("Millennial Forest"));
        Run(4.8f);
        Assert.Equal(1f, Fader.Instance.alpha);
        Run(0.5f);
        Assert.InRange(Fader.Instance.alpha, 0.01f, 0.99f);
        Run(5);
        Assert.Equal(0f, Fader.Instance.alpha);
        Assert.Equal(PlayerData.StartingCurrency, PlayerPrefs.GetInt("Currency"));
        Assert.Equal(1, PlayerPrefs.GetInt("HasPlayed01"));
        Assert.Equal(0, m.moneycomment);
        Assert.Equal(1, AudioSource.played.Count(c => c == "outofmoney1"));
    }

    [Fact]
    public void M7_ClearDataLocksBoughtCarsAndWonTracks()
    {
        MenuManager m = Menu();
        m.ToVehicleSelection();
        m.Next();
        Frame();
        m.BuyVehicle();
        PlayerData.Unlock("Millennial Forest");
        m = Menu();
        Assert.True(m.menuVehicles[1].unlocked);
        Assert.True(m.raceTracks[1].unlocked);

        // ClearData deletes the unlock keys at once; two frames later the old manager is destroyed
        // and the reloaded menu shows both locked and the starting balance.
        m.ClearData();
        Assert.False(PlayerPrefs.HasKey(m.menuVehicles[1].name));
        Assert.False(PlayerPrefs.HasKey(m.raceTracks[1].trackName));
        Frame();
        Frame();
        MenuManager fresh = (MenuManager)Object.FindObjectOfType(typeof(MenuManager));
        Assert.False(m);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.False(fresh.menuVehicles[1].unlocked);
        Assert.False(fresh.raceTracks[1].unlocked);
        Assert.Equal(PlayerData.StartingCurrency, PlayerData.currency);
    }

    [Fact]
    public void M1_BackAndButtonSoundCanPlayDone2()
    {
        MenuManager m = Menu();
        // Random is reseeded before each call so both random button sounds come out as done2.
        Random.InitState(2);
        m.ToSettings();
        Assert.Equal("done2", AudioSource.played.Last());
        Random.InitState(2);
        m.Back();
        Assert.Equal("done2", AudioSource.played.Last());
    }
}
