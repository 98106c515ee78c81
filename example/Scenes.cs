// The example host's scenes: Unity scene files cannot be written here, so each scene the scripts
// load is built in code, with just the objects they look up by name or field.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build is the entry point: each builder makes new objects with Make, or with Prefab for the
/// templates RaceManager is handed, and scripts reach them through the fields set here or by name.
/// </summary>
public static class Scenes
{
    /// <summary>Every clip name the scripts play.</summary>
    static readonly string[] ClipNames = ("Button abouttoexplode awesome1 awesome2 bleet_sound1 clapping1 comeon1 countdown countdown1 countdown2 " +
        "dinkyhorn done1 done2 dumbass explo01 explo02 finish1 first1 fix1 fix2 fix3 fix4 fix5 ha hahaha1 hahaha2 no1 nope1 nuuh1 " +
        "ohh1 ohh2 ok1 outofmoney1 perkcash1 perknitro perkwrench1 retirement1 sparksflying1 sparksflying2 start watchyourdamage " +
        "whatajump1 whatajump2 whoa1 whoa2 wow wow2 wrecked01 wreckyourcar yeah1 yeah2 yip1 youdumbass1").Split(' ')
        .Concat(Enumerable.Range(1, 30).Select(i => "rowena" + i.ToString("00"))).ToArray();

    /// <summary>The menu's cars: display name, resource name of the car prefab, price.</summary>
    public static readonly (string name, string resource, int price)[] Cars =
    {
        ("Dinky - Deluxe Trotter", "DinkyDeux", 0), ("Hella TXT", "Hellablue2", 800), ("Dodgson Vaper", "DodgsonVaper2", 1500),
        ("Hanley Motors - Bluebird", "Blackbird Blue", 2500), ("DeWolf - Roadstag", "DeWolf Roadstag", 4000),
        ("Powasaki - Predator", "Powasaki Swift", 6000),
    };

    /// <summary>The menu's tracks: name, scene, laps, opponents.</summary>
    public static readonly (string name, string scene, int laps, int opponents)[] Tracks =
    {
        ("Hunt's Raceway", "Race", 9, 3), ("Millennial Forest", "Race3", 6, 4), ("Madden Valley ", "Race2", 3, 5),
        ("Medical Emergency", "Race5", 1, 0), ("The Gorge", "Race30", 1, 0),
    };

    public static void Build(string scene)
    {
        // Intro and WinScene share the credits layout, Menu and MenuDLC the menu, and any name
        // beginning with Race (Race, Race2, Race30 and so on) the race layout; any other name only
        // logs an error and builds nothing.
        if (scene == "Intro" || scene == "WinScene") Credits(scene);
        else if (scene == "Menu" || scene == "MenuDLC") Menu();
        else if (scene.StartsWith("Race")) Race(scene);
        else Debug.LogError("No scene named " + scene);
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false the child keeps its local coordinates, so it starts at its
        // parent's origin rather than the world's.
        if (parent != null) go.transform.SetParent(parent, false);
        // An object made inactive, like the loading panel and the race's pause, KO and results
        // panels, stays hidden until a script turns it on.
        go.SetActive(active);
        return go;
    }

    static T Make<T>(string name, Transform parent = null) where T : Component { return Make(name, parent).AddComponent<T>(); }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Slider Bar(string name, Transform parent, float min, float max, float value)
    {
        Slider slider = Make<Slider>(name, parent);
        // The range is set before the value because a Slider clamps its value to the range it has
        // at the time; BleetSlide's 100 needs its 0 to 500 range first.
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        return slider;
    }

    static void Sounds()
    {
        // Every scene gets its own SoundManager holding two sources, one for music and one for
        // effects.
        SoundManager sounds = Make<SoundManager>("SoundManager");
        sounds.musicSource = sounds.gameObject.AddComponent<AudioSource>();
        sounds.effectsSource = sounds.gameObject.AddComponent<AudioSource>();
        // One clip per name: the listed names plus rowena01 to rowena30, from the two-digit
        // format.
        sounds.sounds = ClipNames.Select(n => new AudioClip(n)).ToList();
    }

    static void Credits(string scene)
    {
        Sounds();
        GameObject canvas = Make("Canvas");
        Label("TextC1", canvas.transform, "The cast");
        Label("TextC2", canvas.transform, "Credits");
        Label("TextC3", canvas.transform, "Developer");
        Label("TextC4", canvas.transform, "Special thanks");
        // Only WinScene gets the Explosion particle system; both credit scenes get the four labels
        // and GoMenu.
        if (scene == "WinScene") Make<ParticleSystem>("Explosion");
        Make<GoMenu>("GoMenu");
    }

    static void Menu()
    {
        Sounds();
        Make<HasPlayedBefore>("HasPlayedBefore");
        Transform canvas = Make("Canvas").transform;
        // The manager is made before its panels, and every field it uses is set in this method
        // before any frame runs.
        MenuManager menu = Make<MenuManager>("MenuManager");
        menu.mainPanel = Make("MainPanel", canvas);
        menu.vehicleSelection = Make("VehicleSelection", canvas);
        menu.trackSelection = Make("TrackSelection", canvas);
        menu.settingsPanel = Make("SettingsPanel", canvas);
        menu.loadingPanel = Make("LoadingPanel", canvas, false);
        menu.currency = Label("Currency", canvas);
        Label("Currency2", canvas);
        Label("Bleeter", canvas);
        Make<Image>("bleet_icon", canvas);
        Bar("BleetSlide", canvas, 0, 500, 100);

        Transform cars = menu.vehicleSelection.transform;
        menu.vehicleName = Label("VehicleName", cars);
        menu.vehiclePrice = Label("VehiclePrice", cars);
        menu.vehicleLockedImage = Make<Image>("VehicleLocked", cars);
        menu.selectButton = Make<Button>("SelectButton", cars);
        menu.buyButton = Make<Button>("BuyButton", cars);
        menu.topSpeed_StatBar = Make<Image>("TopSpeedBar", cars);
        menu.acceleration_StatBar = Make<Image>("AccelerationBar", cars);
        menu.handling_StatBar = Make<Image>("HandlingBar", cars);
        menu.braking_StatBar = Make<Image>("BrakingBar", cars);
        // Stats change linearly with list position: the first car gets 40, 45, 70, 50 and the
        // sixth (i = 5) 90, 90, 45, 75 for top speed, acceleration, handling and braking. Only the
        // first car starts unlocked, and each vehicle is a plain object named after its resource.
        for (int i = 0; i < Cars.Length; i++)
            menu.menuVehicles.Add(new MenuManager.MenuVehicle
            {
                name = Cars[i].name, resourceName = Cars[i].resource, price = Cars[i].price, vehicle = Make(Cars[i].resource),
                topSpeed = 40 + 10 * i, acceleration = 45 + 9 * i, handling = 70 - 5 * i, braking = 50 + 5 * i, unlocked = i == 0,
            });

        Transform tracks = menu.trackSelection.transform;
        menu.trackpanelImage = Make<Image>("TrackImage", tracks);
        menu.trackLockedImage = Make<Image>("TrackLocked", tracks);
        menu.trackNameText = Label("TrackName", tracks);
        menu.trackRaceType = Label("TrackDescription", tracks);
        menu.trackLaps = Label("TrackLaps", tracks);
        menu.trackOpponents = Label("TrackOpponents", tracks);
        menu.trackBestTime = Label("TrackBestTime", tracks);
        menu.raceButton = Make<Button>("RaceButton", tracks);
        // Each track gets a Sprite named after the track as its image; only Hunt's Raceway starts
        // unlocked.
        for (int i = 0; i < Tracks.Length; i++)
            menu.raceTracks.Add(new MenuManager.RaceTracks
            {
                trackName = Tracks[i].name, sceneName = Tracks[i].scene, laps = Tracks[i].laps, opponents = Tracks[i].opponents,
                trackImage = new Sprite { name = Tracks[i].name }, unlocked = i == 0,
            });

        Transform settings = menu.settingsPanel.transform;
        menu.playerNameField = Make<InputField>("PlayerName", settings);
        menu.soundVolumeSlider = Bar("Volume", settings, 0, 1, 1);
        menu.touchToggle = Make<Toggle>("Touch", settings);
        menu.tiltToggle = Make<Toggle>("Tilt", settings);

        Transform loading = menu.loadingPanel.transform;
        Label("DasHint", loading);
        menu.loadPercentageBar = Make<Image>("LoadBar", loading);
        menu.loadPercentageText = Label("LoadPercentage", loading);
    }

    static void Race(string scene)
    {
        Sounds();
        Transform canvas = Make("Canvas").transform;
        RaceUI ui = Make<RaceUI>("RaceUI", canvas);
        ui.racePanel = Make("RacePanel", canvas);
        // Pause, KO and results panels start hidden, leaving the race panel showing.
        ui.pausePanel = Make("PausePanel", canvas, false);
        ui.koPanel = Make("KOPanel", canvas, false);
        ui.resultsPanel = Make("ResultsPanel", canvas, false);
        ui.countdown = Label("Countdown", ui.racePanel.transform);
        ui.raceInfo = Label("RaceInfo", canvas);
        Label("Paused", ui.pausePanel.transform, "Paused: Fire6 resume, Fire7 restart, Fire5 menu");
        Label("Wrecked", ui.koPanel.transform, "Knocked out: Fire7 restart, Fire5 menu");
        Transform results = ui.resultsPanel.transform;
        ui.rewardCurrency = Label("RewardCurrency", results);
        ui.rewardCar = Label("RewardCar", results);
        ui.rewardTrack = Label("RewardTrack", results);
        Label("DamageFee", results);
        // The perk icons are images on the canvas with no field pointing at them.
        foreach (string perk in new[] { "PerkPhone", "PerkWrench", "PerkWatch", "PerkCash", "PerkNitro" }) Make<Image>(perk, canvas);
        // The HUD bars sit outside the Canvas, which mission intros hide.
        Bar("Damage", null, 0, 200, 0);
        Bar("NitroSwitch", null, 0, 1, 0);
        Label("Currency", null);
        foreach (string cam in new[] { "PlayerCamera", "FailCam", "IntroCam2", "IntroCam3", "Minimap_Camera" }) Make<Camera>(cam);
        Make<RankManager>("RankManager");

        Transform path = Make("Path").transform;
        // Twelve nodes, 30 degrees apart, on an ellipse 240 m wide and 120 m deep that starts at
        // the origin: Node0 is at (0, 0, 0), Node1 at about (60, 0, 8), Node3 at (120, 0, 60) and
        // Node6 at (0, 0, 120).
        for (int i = 0; i < 12; i++)
        {
            float a = i * Mathf.PI * 2f / 12f;
            Make("Node" + i, path).transform.position = new Vector3(120f * (float)System.Math.Sin(a), 0f, 60f - 60f * (float)System.Math.Cos(a));
        }
        // Only the three jump-mission scenes get a ramp.
        if (scene == "Race30" || scene == "Race31" || scene == "Race32")
        {
            // The jump missions' ramp (12 m long, 4 m high, 20 m wide): on the path from Node0 to Node1,
            // facing along it, 44 m on, so a car gets past 50 mph before it.
            Vector3 from = path.GetChild(0).position, to = path.GetChild(1).position;
            Ramp ramp = Make<Ramp>("Ramp");
            ramp.transform.rotation = Quaternion.LookRotation(to - from);
            // Node1 lies about 60.5 m from Node0, so the ramp's forward is roughly (0.99, 0, 0.13)
            // and 44 m along it puts the ramp near (43.6, 0, 5.8).
            ramp.transform.position = from + ramp.transform.forward * 44f;
        }
        // The grid: two columns behind Node0, facing along the path as the StartPoint does.
        Transform grid = Make("SpawnPoints").transform;
        // Turning the grid 90 degrees about y makes its local forward world +x, the direction from
        // Node0 toward Node1, and its local -z world -x.
        grid.rotation = Quaternion.Euler(0f, 90f, 0f);
        // Even indexes take the left column and odd the right, and i / 2 picks rows 8 m apart:
        // Spawn1 and Spawn2 are 4 m back, Spawn5 and Spawn6 20 m back. After the turn Spawn1 sits
        // at world (-4, 0.5, 3).
        for (int i = 0; i < 6; i++)
            Make("Spawn" + (i + 1), grid).transform.localPosition = new Vector3(i % 2 == 0 ? -3f : 3f, 0.5f, -4f - 8f * (i / 2));
        Transform start = Make("StartPoint").transform;
        // The start point faces +x like the grid, 5 m to the left of Node0 along z.
        start.position = new Vector3(0f, 0.5f, 5f);
        start.rotation = Quaternion.Euler(0f, 90f, 0f);

        // Each menu car is built as a player car and registered under its resource name; the
        // player car is then loaded by the name DinkyDeux, and DataLoader may load another by the
        // saved PlayerVehicle name.
        foreach ((string name, string resource, int price) car in Cars) Resources.Register(car.resource, Car(car.resource, true));
        // The pointers and name tag are templates whose target stays unset here.
        GameObject pointer = Prefab("PlayerPointer");
        pointer.AddComponent<RacerPointer>();
        GameObject opponentPointer = Prefab("OpponentPointer");
        opponentPointer.AddComponent<RacerPointer>();
        GameObject nameTag = Prefab("RacerName");
        nameTag.AddComponent<Text>();
        nameTag.AddComponent<RacerName>();

        GameObject loader = Make("RaceManager");
        loader.AddComponent<DataLoader>();
        loader.AddComponent<ReplayManager>();
        // An AudioSource with a clip named fail sits on the RaceManager object beside DataLoader
        // and ReplayManager.
        AudioSource failSound = loader.AddComponent<AudioSource>();
        failSound.clip = new AudioClip("fail");
        RaceManager race = loader.AddComponent<RaceManager>();
        race.loadRacePreferences = true;
        race.enableReplay = true;
        race.forceWrongwayRespawn = true;
        race.pathContainer = path;
        race.spawnpointContainer = grid;
        race.startPoint = start;
        race.playerCar = (GameObject)Resources.Load("DinkyDeux");
        // The three opponents are built as non-player cars, so each has OpponentControl enabled
        // and no PlayerControl, tag or cockpit cameras.
        race.opponentCars = new List<GameObject> { Car("Opponent Red", false), Car("Opponent Green", false), Car("Opponent Yellow", false) };
        race.playerPointer = pointer;
        race.opponentPointer = opponentPointer;
        race.racerName = nameTag;
        // Three rewards from first place down; only a win unlocks anything, the second car and the
        // second track, which are the first locked entries of Cars and Tracks.
        race.raceRewards = new List<RaceRewards>
        {
            new RaceRewards { currency = 2000, carUnlock = "Hella TXT", trackUnlock = "Millennial Forest" },
            new RaceRewards { currency = 1000 }, new RaceRewards { currency = 500 },
        };
    }

    static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        // Templates go through Engine.MarkAsset, which scene objects from Make never do.
        Engine.MarkAsset(go);
        return go;
    }

    /// <summary>A car prefab: body collider, four wheels, engine and nitro sound, nitro flames,
    /// brake lights; the player's also has its controls, tag and cockpit cameras.</summary>
    public static GameObject Car(string name, bool player)
    {
        GameObject root = Prefab(name);
        Transform t = root.transform;
        Rigidbody body = root.AddComponent<Rigidbody>();
        body.mass = 1000f;
        Car_Controller car = root.AddComponent<Car_Controller>();
        root.AddComponent<Statistics>();
        // OpponentControl is on every car but enabled only on opponents, so enabling it on the
        // player's car hands that car to the AI.
        root.AddComponent<OpponentControl>().enabled = !player;
        if (player)
        {
            root.tag = "Player";
            root.AddComponent<PlayerControl>();
            Make<Camera>("DashCamera", t);
            Make<Camera>("HeadlampCam", t).enabled = false;
        }
        Make<SphereCollider>("Body", t).radius = 1.5f;
        Make<MeshRenderer>("Mesh", t);
        car.engineAudioSource = Make<AudioSource>("Engine", t);
        car.nitroAudioSource = Make<AudioSource>("NitroSound", t);
        car.engineSound = new AudioClip("engine");
        car.nitroSound = new AudioClip("nitro");
        car.crashSounds = new List<AudioClip> { new AudioClip("crash1"), new AudioClip("crash2") };
        car.nitroGroup = Make("NitroGroup", t);
        Make<ParticleSystem>("FlameLeft", car.nitroGroup.transform);
        Make<ParticleSystem>("FlameRight", car.nitroGroup.transform);
        car.brakelightGroup = Make("BrakeLights", t);
        // Nitro, slipstreaming and control are on for every car, opponents too.
        car.nitro = true;
        car.canSlipstream = true;
        car.controllable = true;
        // Makes a wheel's visual object, handed back through mesh into the controller's wheel
        // field, and a 0.35 m collider placed at (x, 0, z) in car space; only the collider is
        // moved.
        WheelCollider Wheel(string wheel, float x, float z, out Transform mesh)
        {
            mesh = Make(wheel + "_Wheel", t).transform;
            WheelCollider collider = Make<WheelCollider>(wheel + "_Collider", t);
            collider.transform.localPosition = new Vector3(x, 0f, z);
            collider.radius = 0.35f;
            return collider;
        }
        // Colliders 1.6 m apart across and 2.6 m front to back: fronts at z = 1.3, rears at z =
        // -1.3, left wheels at x = -0.8.
        car.FL_WheelCollider = Wheel("FL", -0.8f, 1.3f, out car.FL_Wheel);
        car.FR_WheelCollider = Wheel("FR", 0.8f, 1.3f, out car.FR_Wheel);
        car.RL_WheelCollider = Wheel("RL", -0.8f, -1.3f, out car.RL_Wheel);
        car.RR_WheelCollider = Wheel("RR", 0.8f, -1.3f, out car.RR_Wheel);
        return root;
    }
}
