/*
 * Drives the race scene through the Game base class and checks what the player would see and keep.
 * Each test writes its choices to PlayerPrefs, loads a scene, and steps time with Frame or Run. It
 * then checks RaceManager, the racers' Statistics, UI texts, played audio clips, currency, saved
 * keys and achievements. The helpers at the top build the shared setups: Race starts a default
 * race and runs past the countdown, FromMenu loads a race from menu choices, Autopilot hands the
 * player's car to its AI driver, and RunUntil steps frames until a condition holds. Choices are
 * written to PlayerPrefs before Load so the freshly loaded scene sees them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : Game
{
    /// <summary>
    /// Random seed that R5_RepairCanPlayFix5 sets just before a repair; with it, that test expects
    /// the fix5 clip to play.
    /// </summary>
    const int Fix5Seed = 4;
    /// <summary>
    /// Index of the IgnoreCollision layer. Tests compare a car's collider layer to it to see that a
    /// knocked-out, ghost or respawned car has been taken out of collisions.
    /// </summary>
    static readonly int Ignore = LayerMask.NameToLayer("IgnoreCollision");
    /// <summary>
    /// Looked up by tag on every access, so after each Load it returns the player object of the
    /// current scene.
    /// </summary>
    static GameObject Player { get { return GameObject.FindWithTag("Player"); } }
    /// <summary>
    /// Tests write this slider's value directly to set the player's damage without any crash.
    /// </summary>
    static Slider Damage { get { return SliderOf("Damage"); } }
    /// <summary>
    /// Reads the layer of the first SphereCollider in the car's hierarchy, not the root object's
    /// layer. It throws IndexOutOfRangeException if the car has no such collider.
    /// </summary>
    static int Layer(GameObject car) { return car.GetComponentsInChildren<SphereCollider>()[0].gameObject.layer; }
    /// <summary>
    /// True only when the marker sits exactly straight above the racer: x and z must match by exact
    /// float equality and the y gap must be positive, so any sideways offset fails.
    /// </summary>
    static bool Above(Component marker, Transform racer)
    {
        Vector3 gap = marker.transform.position - racer.position;
        return gap.x == 0 && gap.z == 0 && gap.y > 0;
    }
    /// <summary>
    /// All racers in the scene, the player included, found through their Statistics component.
    /// </summary>
    static Statistics[] Racers() { return Object.FindObjectsOfType<Statistics>(); }

    /// <summary>
    /// Starts a default race with the given car and opponent count. It runs the given seconds (8 by
    /// default), which the perk and repair tests treat as past the start, and returns the singleton
    /// manager.
    /// </summary>
    static RaceManager Race(string car = "DinkyDeux", int opponents = 0, float seconds = 8)
    {
        PlayerPrefs.SetString("PlayerVehicle", car);
        PlayerPrefs.SetInt("Opponents", opponents);
        Load("Race");
        Run(seconds);
        return RaceManager.instance;
    }

    // The player's car driven round by its own AI driver.
    static Statistics Autopilot()
    {
        Statistics player = Player.GetComponent<Statistics>();
        // R20 takes control back from this mode by disabling OpponentControl and enabling
        // PlayerControl.
        player.AIMode();
        return player;
    }

    /// <summary>
    /// Parses "mm:ss:cc" into seconds, with the third part as hundredths: "02:05:50" gives 2*60 + 5
    /// + 0.5 = 125.5, and "59:00:00" gives 3540. It throws if a part is not a number or if there
    /// are fewer than three parts.
    /// </summary>
    static float Seconds(string time)
    {
        string[] parts = time.Split(':');
        return int.Parse(parts[0]) * 60 + int.Parse(parts[1]) + int.Parse(parts[2]) / 100f;
    }

    /// <summary>
    /// Steps at most 10000 frames and stops as soon as done holds. It then asserts done once more,
    /// so running out of frames fails the test. done is evaluated again after the loop, so it must
    /// not change state.
    /// </summary>
    static void RunUntil(System.Func<bool> done)
    {
        for (int i = 0; i < 10000 && !done(); i++) Frame();
        Assert.True(done());
    }

    /// <summary>
    /// Loads a race from menu choices and waits two frames before returning. It does not set
    /// PlayerVehicle, so the car is whatever PlayerPrefs already hold; R1 sets it before calling.
    /// </summary>
    static RaceManager FromMenu(string type, int opponents, int laps)
    {
        PlayerPrefs.SetString("RaceType", type);
        PlayerPrefs.SetInt("Opponents", opponents);
        PlayerPrefs.SetInt("Laps", laps);
        Load("Race");
        Frame();
        Frame();
        return RaceManager.instance;
    }

    /// <summary>
    /// LapKnockout with 3 opponents and 9 requested laps: the test expects 4 racers (3 plus the
    /// player) and 3 laps, not the 9 asked for.
    /// </summary>
    [Fact]
    public void R1_SetUpFromTheMenusChoices()
    {
        PlayerPrefs.SetString("PlayerVehicle", "Hellablue2");
        RaceManager race = FromMenu("LapKnockout", 3, 9);
        Assert.Same(Resources.Load("Hellablue2"), race.playerCar);
        Assert.Equal(4, race.totalRacers);
        Assert.Equal(3, race.totalLaps);

        // Each path node must face its successor within 0.1 degrees, and the modulo wraps the last
        // node to the first. raceDistance must equal the sum of all segments except that closing
        // one, so 4 nodes give 3 segments.
        Transform[] nodes = race.pathContainer.Cast<Transform>().ToArray();
        float distance = 0;
        for (int i = 0; i < nodes.Length; i++)
        {
            Vector3 toNext = nodes[(i + 1) % nodes.Length].position - nodes[i].position;
            Assert.True(Vector3.Angle(nodes[i].forward, toNext) < 0.1f);
            if (i < nodes.Length - 1) distance += toNext.magnitude;
        }
        Assert.Equal(distance, race.raceDistance, 2);

        Statistics[] racers = Racers();
        Assert.Equal(4, racers.Length);
        Assert.Equal("You", Player.name);
        // Racer names are one per line in the RacerNames asset. Trimming strips carriage returns,
        // so the three opponents' names must be distinct entries from that list.
        string[] names = ((TextAsset)Resources.Load("RacerNames")).text.Split('\n').Select(n => n.Trim()).ToArray();
        string[] opponents = racers.Where(r => r.tag != "Player").Select(r => r.name).ToArray();
        Assert.Equal(3, opponents.Distinct().Count());
        Assert.All(opponents, n => Assert.Contains(n, names));

        // One pointer per racer, matched by sorting both sides by name, and each pointer must sit
        // directly above its target. Name tags exist only for the opponents, not for the player.
        RacerPointer[] pointers = Object.FindObjectsOfType<RacerPointer>();
        Assert.Equal(racers.Select(r => r.transform).OrderBy(t => t.name), pointers.Select(p => p.target).OrderBy(t => t.name));
        Assert.All(pointers, p => Assert.True(Above(p, p.target)));
        RacerName[] tags = Object.FindObjectsOfType<RacerName>();
        Assert.Equal(opponents.OrderBy(n => n), tags.Select(t => t.GetComponent<Text>().text).OrderBy(n => n));
        Assert.All(tags, t => Assert.True(Above(t, t.target)));
    }

    /// <summary>
    /// With 3 opponents and 9 laps chosen: TimeTrial drops the opponents and keeps 9 laps,
    /// Checkpoints keeps the racers but forces one lap, and Circuit keeps both. Only the time trial
    /// adds TimeTrialConfig and places the player on startPoint.
    /// </summary>
    [Theory]
    [InlineData("TimeTrial", 1, 9)]
    [InlineData("Checkpoints", 4, 1)]
    [InlineData("Circuit", 4, 9)]
    public void R1_RaceTypeSetsRacersAndLaps(string type, int racers, int laps)
    {
        RaceManager race = FromMenu(type, 3, 9);
        Assert.Equal(racers, Racers().Length);
        Assert.Equal(laps, race.totalLaps);
        bool trial = type == "TimeTrial";
        Assert.Equal(trial, Player.GetComponent<TimeTrialConfig>() != null);
        Assert.Equal(trial, Vector3.Distance(race.startPoint.position, Player.transform.position) < 1);
    }

    /// <summary>
    /// Over seeds 1 to 20 the player's grid slot must reach each of slots 0 to 3. FindIndex gives
    /// -1 when the player is not within 1 unit of any spawn point, and a -1 in the set fails the
    /// final equality.
    /// </summary>
    [Fact]
    public void R1_RandomGridSlotReachesTheLast()
    {
        HashSet<int> slots = new HashSet<int>();
        for (int seed = 1; seed <= 20; seed++)
        {
            Random.InitState(seed);
            Load("Race");
            Frame();
            slots.Add(RaceManager.instance.spawnpoints.FindIndex(s => Vector3.Distance(s.position, Player.transform.position) < 1));
        }
        Assert.Equal(new[] { 0, 1, 2, 3 }, slots.OrderBy(s => s));
    }

    /// <summary>
    /// After 3.5 seconds the racers are still held. The loop records each change of the countdown
    /// text for up to 300 frames and asserts that no car is controllable until raceStarted.
    /// </summary>
    [Fact]
    public void R2_CountdownReleasesTheRacers()
    {
        Load("Race");
        Run(3.5f);
        Car_Controller[] cars = Object.FindObjectsOfType<Car_Controller>();
        List<string> shown = new List<string> { TextOf("Countdown") };
        for (int i = 0; i < 300 && !RaceManager.instance.raceStarted; i++)
        {
            Assert.DoesNotContain(cars, c => c.controllable);
            Frame();
            if (shown.Last() != TextOf("Countdown")) shown.Add(TextOf("Countdown"));
        }
        Assert.Equal(new[] { "", "3", "2", "1", "G0!" }, shown);
        // The countdown clips must play in exactly this order, followed by start.
        Assert.Equal(new[] { "countdown2", "countdown", "countdown1", "start" }, AudioSource.played.Where(c => c.StartsWith("countdown") || c == "start"));
        Assert.All(cars, c => Assert.True(c.controllable));
        ReplayManager replay = Object.FindObjectsOfType<ReplayManager>()[0];
        Assert.True(replay.record);
        // A replay is recording for each of the 4 racers. After 1.1 seconds of throttle, each
        // replay must hold at least 55 positions, end within 0.5 of its racer and begin more than
        // 1 away from it.
        Assert.Equal(4, replay.replays.Count);
        Input.SetAxis("Vertical", 1);
        Run(1.1f);
        Assert.Equal("", TextOf("Countdown"));
        Assert.All(replay.replays, r => Assert.True(r.positions.Count >= 55 && Vector3.Distance(r.positions.Last(), r.racer.position) < 0.5f
            && Vector3.Distance(r.positions[0], r.racer.position) > 1));
    }

    /// <summary>
    /// Mission scenes play intro cameras before the race. Race5 switches from IntroCam3 to
    /// IntroCam2 at 15 seconds, spawning the 4 racers then, and shows the Canvas and PlayerCamera
    /// 17 seconds later. Race30 does both at 5 and 5. Each step runs to 0.1 seconds before a switch
    /// and then 0.2 past it. The race then starts between 3 and 7.5 seconds after the Canvas
    /// appears.
    /// </summary>
    [Theory]
    [InlineData("Race5", 15, 17)]
    [InlineData("Race30", 5, 5)]
    public void R3_MissionIntroThenRace(string scene, int first, int second)
    {
        Load(scene);
        Run(first - 0.1f);
        Assert.NotNull(Find("IntroCam3"));
        Assert.Null(Find("Canvas"));
        Assert.Empty(Racers());
        Run(0.2f);
        Assert.NotNull(Find("IntroCam2"));
        Assert.Null(Find("IntroCam3"));
        Assert.Equal(4, Racers().Length);
        Run(second - 0.2f);
        Assert.Null(Find("Canvas"));
        Run(0.2f);
        Assert.NotNull(Find("Canvas"));
        Assert.NotNull(Find("PlayerCamera"));
        Assert.Null(Find("IntroCam2"));
        Run(3);
        Assert.False(RaceManager.instance.raceStarted);
        Run(4.5f);
        Assert.True(RaceManager.instance.raceStarted);
    }

    [Fact]
    public void R4_DrivingPaysEveryTwoSeconds()
    {
        // Currency stays 1000 on every frame while speed is at most 30. It is already 1001 on the
        // first frame above 30, and the next payment comes between 1.9 and 2.1 seconds later.
        Race();
        Car_Controller car = Player.GetComponent<Car_Controller>();
        Input.SetAxis("Vertical", 1);
        for (int i = 0; i < 500 && car.currentSpeed <= 30; i++)
        {
            Assert.Equal(1000, PlayerData.currency);
            Frame();
        }
        Assert.Equal(1001, PlayerData.currency);
        Input.SetAxis("Vertical", 0.3f);
        Run(1.9f);
        Assert.Equal(1001, PlayerData.currency);
        Run(0.2f);
        Assert.Equal(1002, PlayerData.currency);
        // The Currency label shows a pound sign, a space and a thousands separator.
        Assert.Equal("£ 1,002", TextOf("Currency"));
        // Turned round at speed: the wrong way pays nothing.
        Rigidbody body = Player.GetComponent<Rigidbody>();
        // Reversing the velocity and facing along it keeps the car fast but heading backwards. It
        // is flagged wrong way within 1 second and earns nothing over the next 1.5 seconds, which
        // is longer than the two-second pay interval.
        body.velocity = -body.velocity;
        Player.transform.rotation = Quaternion.LookRotation(body.velocity);
        Run(1);
        Assert.True(Player.GetComponent<Statistics>().goingWrongway);
        Run(1.5f);
        Assert.True(car.currentSpeed > 30);
        Assert.Equal(1002, PlayerData.currency);
    }

    [Fact]
    public void R5_RepairCostsTheCarsFee()
    {
        // One second in, the race has not started, so F repairs nothing. After 7 more seconds,
        // each press of F or Fire4 takes 2 damage for 3 currency: 20→18 at 997, then 16 at 994. A
        // car with no damage is not charged.
        Race("Hellablue2", seconds: 1);
        Damage.value = 20;
        Frame("F");
        Assert.Equal(20, Damage.value);
        Run(7);
        Frame("F");
        Assert.Equal(18, Damage.value);
        Assert.Equal(997, PlayerData.currency);
        Assert.Contains(AudioSource.played, c => c.StartsWith("fix"));
        Frame("Fire4");
        Assert.Equal(16, Damage.value);
        Assert.Equal(994, PlayerData.currency);
        Damage.value = 0;
        Frame("F");
        Assert.Equal(994, PlayerData.currency);
    }

    [Fact]
    public void R5_RepairCanPlayFix5()
    {
        Race();
        Damage.value = 50;
        Random.InitState(Fix5Seed);
        Frame("F");
        Assert.True(Played("fix5"));
    }

    [Fact]
    public void R6_PerksAreUsedInOrder()
    {
        // With damage at 100, each press of X uses the next perk in a fixed order, Phone, Wrench,
        // Watch, Cash, Nitro, and removes that perk's object. The Phone slows time to 0.1 and
        // plays a rowena clip. Once time is back to 1, it has paid one of 150 to 400 in steps of
        // 50, shown as "+£" and the amount.
        Race();
        Damage.value = 100;
        Frame("X");
        Assert.Null(Find("PerkPhone"));
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Contains(AudioSource.played, c => c.StartsWith("rowena"));
        for (int i = 0; i < 2000 && Time.timeScale < 1; i++) Frame();
        int gain = PlayerData.currency - 1000;
        Assert.Contains(gain, new[] { 150, 200, 250, 300, 350, 400 });
        Assert.Equal("+£" + gain, TextOf("RaceInfo"));

        // The Wrench repairs 100 damage down to 25 within 1.6 seconds, playing fix1, fix2 and then
        // perkwrench1.
        Frame("X");
        Assert.Null(Find("PerkWrench"));
        Run(1.6f);
        Assert.Equal(25, Damage.value);
        Assert.Equal(new[] { "fix1", "fix2", "perkwrench1" }, AudioSource.played.Where(c => c.StartsWith("fix") || c == "perkwrench1"));

        // The Watch speeds time to 1.5 for about 2 seconds. By the end, currency stands 250 above
        // its value after the Phone.
        Frame("X");
        Assert.Null(Find("PerkWatch"));
        Assert.Equal(1.5f, Time.timeScale);
        Run(2.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1250 + gain, PlayerData.currency);

        // The Cash perk pays one of 50, 75, 150 or 250.
        Frame("X");
        Assert.Null(Find("PerkCash"));
        int cash = PlayerData.currency - 1250 - gain;
        Assert.Contains(cash, new[] { 50, 75, 150, 250 });

        // The Nitro switch turns on and is off again 0.3 seconds later. After 0.8 more seconds,
        // currency is 200 above its value after Cash.
        Frame("X");
        Assert.Null(Find("PerkNitro"));
        Assert.Equal(1, SliderOf("NitroSwitch").value);
        Run(0.3f);
        Assert.Equal(0, SliderOf("NitroSwitch").value);
        Run(0.8f);
        Assert.Equal(1450 + gain + cash, PlayerData.currency);
    }

    [Fact]
    public void R6_NoPerkBeforeTheStartWithoutDamageOrAfterTheFinish()
    {
        // X is pressed three times: before the start with damage, after the start with no damage,
        // and after EndRace with damage. None of the three uses the Phone: it stays in the scene,
        // time runs at 1 and no rowena clip plays.
        RaceManager race = Race(seconds: 1);
        Damage.value = 50;
        Frame("X");
        Run(7);
        Damage.value = 0;
        Frame("X");
        Damage.value = 50;
        race.EndRace(1);
        Frame("X");
        Assert.NotNull(Find("PerkPhone"));
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(AudioSource.played, c => c.StartsWith("rowena"));
    }

    [Fact]
    public void R7_WreckChargesTheTowFeeOnce()
    {
        // Damage of 196 wrecks the car within one frame. It unlocks the achievement, sets raceKO,
        // slows time to 0.1 and shows the KO panel. Two seconds later exactly 150 has been charged
        // (1000→850), and wrecked01 has played once.
        RaceManager race = Race();
        Damage.value = 196;
        Frame();
        Assert.True(Achieved("ACH_ALL_WRECKED"));
        Assert.True(race.raceKO);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.NotNull(Find("KOPanel"));
        Run(2);
        Assert.Equal(850, PlayerData.currency);
        Assert.Single(AudioSource.played, c => c == "wrecked01");
    }

    [Fact]
    public void R8_PauseStopsTimeUntilResumed()
    {
        Race();
        Input.SetAxis("Vertical", 1);
        Run(1);
        // Escape pauses the race: time scale 0, the car stays exactly where it was, the pause
        // panel is shown and the minimap camera is removed. Fire6 resumes, and the car moves again
        // within half a second.
        Frame("Escape");
        Vector3 at = Player.transform.position;
        Run(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(at, Player.transform.position);
        Assert.NotNull(Find("PausePanel"));
        Assert.Null(Find("Minimap_Camera"));
        Frame("Fire6");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("PausePanel"));
        Assert.NotNull(Find("Minimap_Camera"));
        Run(0.5f);
        Assert.NotEqual(at, Player.transform.position);
    }

    [Theory]
    [InlineData("Fire7", "Race")]
    [InlineData("Fire5", "Menu")]
    public void R8_PauseMenuRestartsOrQuits(string button, string scene)
    {
        RaceManager race = Race();
        // Joystick button 7 also pauses. Fire7 then reloads Race and Fire5 loads Menu. NotSame
        // checks that a fresh RaceManager replaced the old one.
        Frame("joystick button 7");
        Assert.True(race.racePaused);
        Frame(button);
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.NotSame(race, Object.FindObjectOfType(typeof(RaceManager)));
    }

    [Fact]
    public void R8_NoPauseInMissionScenes()
    {
        // At 5.5 seconds Race30 is past its intro switch, yet Escape leaves the race unpaused,
        // time at 1 and currency unchanged.
        Load("Race30");
        Run(5.5f);
        Frame("Escape");
        Assert.Equal("£ 1,000", TextOf("Currency"));
        Assert.False(RaceManager.instance.racePaused);
        Assert.Equal(1, Time.timeScale);
    }

    [Theory]
    [InlineData("Fire7", false, "Race")]
    [InlineData("Fire5", false, "Menu")]
    [InlineData("Fire5", true, "MenuDLC")]
    public void R9_AfterAKnockOut(string button, bool dlc, string scene)
    {
        // Damage of 199 knocks the player out in one frame, and the button then leaves the KO
        // panel. With DLC bought, Fire5 goes to MenuDLC instead of Menu. One frame after the load,
        // no InvalidOperationException may have been logged.
        if (dlc) BuyDlc();
        RaceManager race = Race(opponents: 1);
        Damage.value = 199;
        Frame();
        Frame(button);
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.NotSame(race, Object.FindObjectOfType(typeof(RaceManager)));
        Frame();
        Assert.False(Logged("InvalidOperationException"));
    }

    [Fact]
    public void R10_KnockoutRacer()
    {
        // Knocking out an opponent leaves raceKO false, renames it with "(K.O)", moves its
        // collider to IgnoreCollision and drops racerCount from 4 to 3.
        RaceManager race = Race(opponents: 3);
        GameObject opponent = Racers().First(r => r.tag != "Player").gameObject;
        string name = opponent.name;
        race.KnockoutRacer(opponent);
        Assert.False(race.raceKO);
        Assert.Equal(name + " has been knocked out", TextOf("RaceInfo"));
        Assert.Equal(name + "(K.O)", opponent.name);
        Assert.Equal(Ignore, Layer(opponent));
        Assert.Equal(3, RankManager.instance.racerCount);

        GameObject player = Player;
        Vector3 at = player.transform.position;
        // Knocking out the player ends the race as KO and drops racerCount to 2. It caps top speed
        // at 25, plays youdumbass1 and fail, swaps PlayerCamera for FailCam and shows the KO
        // panel. After a second the car is still steering and moving.
        race.KnockoutRacer(player);
        Assert.True(race.raceKO);
        Assert.True(player.GetComponent<Statistics>().knockedOut);
        Assert.Equal(2, RankManager.instance.racerCount);
        Assert.Equal("You has been knocked out", RaceUI.instance.raceInfo.text);
        Assert.Equal("You(K.O)", player.name);
        Assert.Equal(Ignore, Layer(player));
        Assert.Equal(25, player.GetComponent<Car_Controller>().topSpeed);
        Assert.True(Played("youdumbass1") && Played("fail"));
        Assert.NotNull(Find("FailCam"));
        Assert.Null(Find("PlayerCamera"));
        Assert.NotNull(Find("KOPanel"));
        Run(1);
        Assert.NotEqual(0, player.GetComponent<Car_Controller>().steerInput);
        Assert.NotEqual(at, player.transform.position);
    }

    [Fact]
    public void R11_FirstPlaceRewardsAndRepairCharge()
    {
        RaceManager race = Race(opponents: 3);
        // Damage 37.8 is shown as "Repair cost £37.8", but only 37 is charged: 1000 + 2000 reward
        // - 37 = 2963. The car and track rewards are saved as PlayerPrefs keys set to 1, and the
        // name tags are removed.
        Damage.value = 37.8f;
        race.EndRace(1);
        Frame();
        Assert.NotNull(Find("ResultsPanel"));
        Assert.Equal("£ 2,000", TextOf("RewardCurrency"));
        Assert.Equal("Hella TXT", TextOf("RewardCar"));
        Assert.Equal("Millennial Forest", TextOf("RewardTrack"));
        Assert.Equal(1, PlayerPrefs.GetInt("Hella TXT"));
        Assert.Equal(1, PlayerPrefs.GetInt("Millennial Forest"));
        Assert.Equal("Repair cost £37.8", TextOf("DamageFee"));
        Assert.Equal(1000 + 2000 - 37, PlayerData.currency);
        Assert.True(Played("first1") && Played("clapping1"));
        Assert.True(Achieved("ACH_RACE_1ST_01HUNTS"));
        Assert.Empty(Object.FindObjectsOfType<RacerName>());
        Frame("Fire5");
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Theory]
    [InlineData(3, 500)]
    [InlineData(4, 0)]
    public void R11_LowerPlacesWithoutDamage(int rank, int reward)
    {
        RaceManager race = Race();
        // No Frame follows EndRace, so the reward and the fee text are set during the call itself.
        // Third place pays 500 and fourth pays nothing. The test also expects the finish clip, not
        // first1, and no first-place achievement.
        race.EndRace(rank);
        Assert.Equal(1000 + reward, PlayerData.currency);
        Assert.Equal("No repair charges!", TextOf("DamageFee"));
        Assert.True(Played("finish1"));
        Assert.False(Played("first1"));
        Assert.False(Achieved("ACH_RACE_1ST_01HUNTS"));
    }

    [Fact]
    public void R12_OutOfMoneyClearsTheSave()
    {
        // Starting from a currency of 2, a repair runs the player out of money. The screen fades
        // fully by 1.1 seconds, and the Menu loads between 4.9 and 5.1 seconds. The save is reset
        // to currency 1000 with HasPlayed01 set to 1.
        PlayerPrefs.SetInt("Currency", 2);
        Race();
        Damage.value = 10;
        Frame("F");
        Frame();
        Assert.True(Achieved("ACH_ALL_MONEY"));
        Assert.True(Played("outofmoney1"));
        Run(1.1f);
        Assert.Equal(1, Fader.Instance.alpha);
        Run(3.8f);
        Assert.Equal("Race", Application.loadedLevelName);
        Run(0.2f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(1000, PlayerPrefs.GetInt("Currency"));
        Assert.Equal(1, PlayerPrefs.GetInt("HasPlayed01"));
    }

    [Fact]
    public void R13_GhostReplaysTheRecordedPath()
    {
        // After the AI driver completes one time-trial lap, the ghost is an untagged object named
        // Ghost whose only behaviour is GhostVehicle. It is kinematic, on IgnoreCollision and
        // drawn with GhostMaterial. It starts at the first recorded position and reaches
        // positions[50] after one second.
        RaceManager race = FromMenu("TimeTrial", 0, 9);
        Statistics player = Autopilot();
        RunUntil(() => player.lap == 1);
        GameObject ghost = race.activeGhostCar;
        Frame();
        Assert.Equal("Ghost", ghost.name);
        Assert.Equal("Untagged", ghost.tag);
        GhostVehicle replay = ghost.GetComponent<GhostVehicle>();
        Assert.Equal(new MonoBehaviour[] { replay }, ghost.GetComponentsInChildren<MonoBehaviour>());
        Assert.True(ghost.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(Ignore, Layer(ghost));
        Assert.Equal("GhostMaterial", ghost.GetComponentsInChildren<MeshRenderer>()[0].material.name);
        Assert.Equal(replay.positions[0], ghost.transform.position);
        Run(1);
        Assert.Equal(replay.positions[50], ghost.transform.position);
    }

    [Fact]
    public void R14_RespawnAtTheNodeWithoutCollisionsForAWhile()
    {
        RaceManager race = Race();
        // RespawnRacer with height 2 places the car 2 units above path node 3, with that node's
        // rotation and zero velocity. It keeps the car on IgnoreCollision for about 2 seconds:
        // still there at 1.9, back to layer 0 by 2.1.
        Transform car = Player.transform, node = race.pathContainer.GetChild(3);
        Input.SetAxis("Vertical", 1);
        Run(2);
        race.RespawnRacer(car, node, 2);
        Assert.Equal(node.position + Vector3.up * 2, car.position);
        Assert.Equal(node.rotation, car.rotation);
        Assert.Equal(Vector3.zero, car.GetComponent<Rigidbody>().velocity);
        Assert.Equal(Ignore, Layer(car.gameObject));
        Run(1.9f);
        Assert.Equal(Ignore, Layer(car.gameObject));
        Run(0.2f);
        Assert.Equal(0, Layer(car.gameObject));
    }

    [Fact]
    public void R15_FormatTime()
    {
        Load("Race");
        Frame();
        // 125.5 seconds gives 2 minutes, 5 seconds and 50 hundredths, the same format Seconds
        // parses.
        Assert.Equal("02:05:50", RaceManager.instance.FormatTime(125.5f));
    }

    [Theory]
    [InlineData(90, false)]
    [InlineData(-90, true)]
    public void R16_WrongWay(float heading, bool wrong)
    {
        // From the start, heading 90 degrees is the right way and -90 the wrong way, and the flag
        // is set within 1.5 seconds of throttle.
        Race();
        Player.transform.rotation = Quaternion.Euler(0, heading, 0);
        Input.SetAxis("Vertical", 1);
        Run(1.5f);
        Assert.Equal(wrong, Player.GetComponent<Statistics>().goingWrongway);
    }

    [Fact]
    public void R17_TheLastLapEndsTheRaceWithThePlayersRank()
    {
        // In a one-lap circuit the race completes as the AI-driven player finishes lap 1. The
        // player's rank is 1 plus the number of opponents already on lap 1. The reward text is the
        // formatted currency for that rank, or empty when the rank is past the reward list. "You
        // finished" is logged exactly once.
        RaceManager race = FromMenu("Circuit", 3, 1);
        Statistics player = Autopilot();
        RunUntil(() => player.lap == 1);
        Assert.True(race.raceCompleted);
        Assert.Equal(player.rank - 1, Racers().Count(r => r != player && r.lap == 1));
        Assert.NotNull(Find("ResultsPanel"));
        string reward = player.rank <= race.raceRewards.Count ? "£ " + race.raceRewards[player.rank - 1].currency.ToString("N0") : "";
        Assert.Equal(reward, TextOf("RewardCurrency"));
        Assert.Single(Debug.logged, l => l.StartsWith("You finished " + player.rank));
    }

    [Fact]
    public void R17_RanksByLapsNodesThenDistance()
    {
        // After 20 seconds, racer 0 is forced to lap 1 with 0 nodes and the other two to lap 0
        // with 50 nodes each. A higher lap outranks more nodes. Between the two tied racers, the
        // one nearer its next node gets rank 2.
        FromMenu("Circuit", 2, 9);
        Run(20);
        Statistics[] racers = Racers();
        racers[0].lap = 1;
        racers[0].nodesPassed = 0;
        for (int i = 1; i < 3; i++)
        {
            racers[i].lap = 0;
            racers[i].nodesPassed = 50;
        }
        Frame();
        Assert.Equal(1, racers[0].rank);
        Statistics nearer = racers[1].NextNodeDistance() < racers[2].NextNodeDistance() ? racers[1] : racers[2];
        Assert.Equal(2, nearer.rank);
    }

    [Fact]
    public void R18_LapKnockoutPutsOutTheLastRacerYetToCompleteTheLap()
    {
        // The player gets no throttle, so the opponent finishes lap 1 first. That knocks out the
        // player, the last racer yet to finish the lap, with raceKO set and the race not
        // completed.
        RaceManager race = FromMenu("LapKnockout", 1, 9);
        Statistics player = Player.GetComponent<Statistics>();
        Statistics opponent = Racers().Single(r => r != player);
        RunUntil(() => opponent.lap == 1);
        Assert.Equal(0, player.lap);
        Assert.True(player.knockedOut);
        Assert.False(opponent.knockedOut);
        Assert.True(race.raceKO);
        Assert.False(race.raceCompleted);
        Assert.NotNull(Find("KOPanel"));
        Assert.Equal("You has been knocked out", TextOf("RaceInfo"));
    }

    [Fact]
    public void R19_TimeTrialStartsAtOnceAndEachLapLeavesAGhost()
    {
        // The preset best of 59:00:00 (3540 seconds) is beaten by the first lap. That lap's time
        // is saved within 0.1 seconds, and a ghost of it starts at startPoint.
        PlayerPrefs.SetString("BestTimeRace", "59:00:00");
        RaceManager race = FromMenu("TimeTrial", 0, 2);
        Assert.True(race.raceStarted);
        Assert.True(Player.GetComponent<Car_Controller>().controllable);
        Statistics player = Autopilot();
        float start = Time.time;
        RunUntil(() => player.lap == 1);
        float first = Time.time - start;
        Assert.Equal(first, Seconds(PlayerPrefs.GetString("BestTimeRace")), 0.1);
        GameObject ghost = race.activeGhostCar;
        Frame();
        Assert.True(Vector3.Distance(race.startPoint.position, ghost.transform.position) < 1);
        Vector3 lapStart = Player.transform.position;
        // The player's recording is cleared at the lap line, so fewer than 5 positions have been
        // taken since.
        Assert.True(Player.GetComponent<GhostVehicle>().positions.Count < 5);
        RunUntil(() => player.lap == 2);
        float second = Time.time - start - first;
        // Unity's equality makes a destroyed object compare equal to null, so this checks that the
        // previous lap's ghost was destroyed. Its replacement starts within 2 units of where lap 2
        // began, and the saved best is the faster lap.
        Assert.True(ghost == null);
        Frame();
        Assert.True(Vector3.Distance(lapStart, race.activeGhostCar.transform.position) < 2);
        Assert.True(race.raceCompleted);
        Assert.Equal(System.Math.Min(first, second), Seconds(PlayerPrefs.GetString("BestTimeRace")), 0.1);

        // The menu's track screen, opened with A, shows the saved best time.
        Load("Menu");
        Frame("A");
        Frame();
        Assert.Equal(PlayerPrefs.GetString("BestTimeRace"), TextOf("TrackBestTime"));
    }

    [Fact]
    public void R20_AWrongWayRacerIsPutBackOnTheLastNodeItReached()
    {
        RaceManager race = Race();
        Statistics player = Autopilot();
        // The AI driver passes node 2 and gets within 20 units of node 3, at which point
        // nodesPassed counts 3.
        Transform passed = race.pathContainer.GetChild(2), next = race.pathContainer.GetChild(3);
        RunUntil(() => Vector3.Distance(next.position, Player.transform.position) < 20);
        Assert.Equal(3, player.nodesPassed);
        // Turns back short of the next node, across the infield and the lines through the nodes after it.
        Player.GetComponent<OpponentControl>().enabled = false;
        Player.GetComponent<PlayerControl>().enabled = true;
        Player.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
        Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Input.SetAxis("Vertical", 1);
        // Once wrong way, the car is put back on child 2, the last node it reached, without losing
        // progress. It sits 2 units up with that node's rotation and zero velocity, on
        // IgnoreCollision. Exact zero velocity marks the frame of the respawn.
        RunUntil(() => player.goingWrongway);
        RunUntil(() => Player.GetComponent<Rigidbody>().velocity == Vector3.zero);
        Assert.Equal(3, player.nodesPassed);
        Assert.Equal(passed.position + Vector3.up * 2, Player.transform.position);
        Assert.Equal(passed.rotation, Player.transform.rotation);
        Assert.Equal(Ignore, Layer(Player));
    }
}
