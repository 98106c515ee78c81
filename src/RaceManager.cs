/*
 * Runs one race scene. Start either plays an intro camera sequence in a fixed set of scenes or
 * goes straight to setup; setup measures the path and spawns and names the cars, and the Countdown
 * coroutine calls StartRace when it reaches zero. Every frame, Update polls menu buttons, pays
 * currency while the player drives fast in a cockpit camera, charges repairs, starts perk
 * coroutines and handles the wreck and out-of-money endings. Other components call EndRace,
 * KnockoutRacer and RespawnRacer. The flags raceKO, racePaused, raceCompleted and gomode decide
 * which inputs Update accepts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class RaceManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it points at the most recently awakened RaceManager; RaceUI,
	/// RankManager and other scripts are expected to reach the manager through it.
	/// </summary>
	public static RaceManager instance;
	public RaceType _raceType;
	public PlayerSpawnPosition _playerSpawnPosition;
	public AISpawnType _aiSpawnType;
	/// <summary>
	/// InitializeRace overwrites this for LapKnockout (racers minus one) and Checkpoints (one lap).
	/// </summary>
	public int totalLaps = 3;
	public int totalRacers = 4;
	/// <summary>
	/// One-based index into spawnpoints; SpawnRacers clamps it to totalRacers, or replaces it with
	/// a random rank when the spawn position is Randomized.
	/// </summary>
	public int playerStartRank = 4;
	/// <summary>
	/// Countdown displays every value from this down to 1, but plays a sound only for 3, 2 and 1.
	/// </summary>
	public int countdownFrom = 3;
	private int currentCountdownTime;
	public float countdownDelay = 3f;
	/// <summary>
	/// Counts down one second per displayed number; it is reset to 1 after each tick, so every
	/// countdown starts with a full second.
	/// </summary>
	private float countdownTimer = 1f;
	public float initialCheckpointTime = 10f;
	/// <summary>
	/// Built up in ConfigureNodes and never reset, so a second call would add the path length
	/// again.
	/// </summary>
	public float raceDistance;
	public Transform pathContainer;
	public Transform spawnpointContainer;
	public Transform checkpointContainer;
	public Transform startPoint;
	public GameObject playerCar;
	public GameObject playerPointer;
	public GameObject opponentPointer;
	public GameObject racerName;
	public GameObject activeGhostCar;
	/// <summary>
	/// Prefabs are removed from this list as they are spawned, unless duplicates are allowed, so
	/// after spawning it may be shorter or empty.
	/// </summary>
	public List<GameObject> opponentCars = new List<GameObject>();
	public List<Transform> spawnpoints = new List<Transform>();
	public List<RaceRewards> raceRewards = new List<RaceRewards>();
	/// <summary>
	/// SetRacerPreferences removes each name when it assigns it; if the list is empty, it is
	/// refilled from the RacerNames text resource.
	/// </summary>
	public List<string> opponentNamesList = new List<string>();
	public string playerName = "You";
	public bool continueAfterFinish = true;
	public bool showRacerNames = true;
	public bool showRacerPointers = true;
	public bool showRaceInfoMessages = true;
	public bool enableGhostVehicle = true;
	private bool startCountdown;
	public bool forceWrongwayRespawn;
	public bool raceStarted;
	public bool raceCompleted;
	public bool racePaused;
	public bool raceKO;
	public bool loadRacePreferences;
	public bool allowDuplicateRacers;
	public bool enableReplay;
	public bool viewingReplay;
	public TextAsset opponentNames;
	public StringReader nameReader;
	public enum RaceType {Circuit, LapKnockout, TimeTrial, SpeedTrap, Checkpoints}
	public enum PlayerSpawnPosition {Randomized, Selected}
	public enum AISpawnType {Randomized, Order}
	public float nitroRegenerationRate = 0.1f;
	public float nitroCapacity = 1f;
	[Header("Menu UI")]
	public Text currency;
	public Text damagefees;
	public GameObject playerCamera;
	public GameObject failCamera;
	public GameObject introCamera3;
	public GameObject introCamera2;
	public GameObject perky_phone_mast;
	public GameObject perky_wrench_mast;
	public GameObject perky_watch_mast;
	public GameObject perky_cash_mast;
	public GameObject perky_nitro_mast;
	public Slider checknitro;
	public GameObject fpv_mode;
	public GameObject overl;
	public GameObject minimap;
	/// <summary>
	/// Latch that makes the out-of-money sequence start only once; NoMoneyPause clears it again.
	/// </summary>
	public int moneycomment;
	/// <summary>
	/// Seconds left until the next driving payout; Update subtracts frame time every frame and
	/// resets it to 2 after paying.
	/// </summary>
	public float tTimer = 2f;
	/// <summary>
	/// Set to 1 at "go" and to 0 in EndRace; repairs and perks only respond while it is 1.
	/// </summary>
	private int gomode;
	/// <summary>
	/// Damage value read from the "Damage" UI slider: above 195 wrecks the car, repairs lower it,
	/// and EndRace charges it as a fee.
	/// </summary>
	private Slider GetDamageSlider;
	private const uint DlcAppId = 619950u; // Steam DLC app id
	/// <summary>
	/// Runs before Start, so whatever LoadRacePreferences applies is already in place when Start
	/// calls InitializeRace.
	/// </summary>
	void Awake () {
		instance = this;
		if (loadRacePreferences == true && FindObjectOfType(typeof(DataLoader)) as DataLoader) {
			DataLoader dataLoader =  FindObjectOfType(typeof(DataLoader)) as DataLoader;
			dataLoader.LoadRacePreferences();
		}
	}

	void Start () {
		PlayerData.LoadCurrency();
		// Wrecks, pauses and perks change Time.timeScale. The value is global and survives scene
		// reloads, so it is set back to normal speed here.
		Time.timeScale = 1;
		GameObject damageObject = GameObject.Find("Damage");
		if(damageObject != null){
		GetDamageSlider = damageObject.GetComponent<Slider>();
		}
		Cursor.visible = false;
		playerCamera = GameObject.Find("PlayerCamera");
		failCamera = GameObject.Find("FailCam");
		introCamera3 = GameObject.Find("IntroCam3");
		introCamera2 = GameObject.Find("IntroCam2");
		perky_phone_mast = GameObject.Find("PerkPhone");
		perky_wrench_mast = GameObject.Find("PerkWrench");
		perky_watch_mast = GameObject.Find("PerkWatch");
		perky_cash_mast = GameObject.Find("PerkCash");
		perky_nitro_mast = GameObject.Find("PerkNitro");
		checknitro = GameObject.Find("NitroSwitch").GetComponent<Slider>();
		overl = GameObject.Find("Canvas");
		minimap = GameObject.Find("Minimap_Camera");
		// These scenes show intro cameras first and call InitializeRace from IntroCammer2. Every
		// other scene initializes at once and starts the countdown after countdownDelay.
		if(Application.loadedLevelName == "Race5" || Application.loadedLevelName == "Race10" || Application.loadedLevelName == "Race15" || Application.loadedLevelName == "Race20" || Application.loadedLevelName == "Race30" || Application.loadedLevelName == "Race31" || Application.loadedLevelName == "Race32"){
		overl.active = false;
		playerCamera.active = false;
		failCamera.active = false;
		introCamera3.active = true;
		introCamera2.active = false;
		StartCoroutine(IntroCammer2());
		} else {
		InitializeRace();
		StartCoroutine(Countdown(countdownDelay));
		}
		}

	/// <summary>
	/// Second intro stage. It waits 5 scaled seconds in Race30 to Race32 and 17 in the other intro
	/// scenes, then restores the overlay and player camera and starts the countdown. With
	/// IntroCammer2's wait, an ordinary intro scene runs 15 + 17 = 32 seconds before countdownDelay
	/// begins.
	/// </summary>
	IEnumerator IntroCammer1 () {
		if(Application.loadedLevelName == "Race30" || Application.loadedLevelName == "Race31" || Application.loadedLevelName == "Race32"){
		print(Time.time);
		yield return new WaitForSeconds (5);
		print(Time.time);
		}else{
		print(Time.time);
		yield return new WaitForSeconds (17);
		print(Time.time);
		}
		overl.active = true;
		playerCamera.active = true;
		failCamera.active = false;
		introCamera3.active = false;
		introCamera2.active = false;
		StartCoroutine(Countdown(countdownDelay));
	}

	/// <summary>
	/// First intro stage. It waits, switches to intro camera 2, spawns the racers through
	/// InitializeRace while that camera shows, and then hands over to IntroCammer1.
	/// </summary>
	IEnumerator IntroCammer2 () {
		if(Application.loadedLevelName == "Race30" || Application.loadedLevelName == "Race31" || Application.loadedLevelName == "Race32"){
		print(Time.time);
		yield return new WaitForSeconds (5);
		print(Time.time);
		}else{
		print(Time.time);
		yield return new WaitForSeconds (15);
		print(Time.time);
		}
		playerCamera.active = false;
		failCamera.active = false;
		introCamera3.active = false;
		introCamera2.active = true;
		InitializeRace();
		StartCoroutine(IntroCammer1());
	}
	/// <summary>
	/// Adjusts race settings for the race type before the path and spawns are built. In
	/// LapKnockout, 4 racers give 3 laps. SpawnRacers may later lower totalRacers to the number of
	/// spawnpoints but does not recompute laps: 6 racers with 4 spawnpoints keep 5 laps.
	/// </summary>
	void InitializeRace(){
		switch (_raceType){
		case RaceType.LapKnockout:
			if(totalRacers < 2){
				totalRacers = 2;
			}
			totalLaps = totalRacers - 1;
			break;
		case RaceType.TimeTrial:
			totalRacers = 1;
			enableReplay = false;
			break;
		case RaceType.Checkpoints:
			totalLaps = 1;
			break;
		}

		// ConfigureNodes runs first, so path nodes face along the route before any car exists.
		ConfigureNodes ();
		SpawnRacers ();
	}

	/// <summary>
	/// Carries out the configuration of the racer components using racer preferences.
	/// </summary>	
	void SpawnRacers () {
		// Without a player prefab nothing is spawned, and the racer count and names are never set.
		if (!playerCar) {
			Debug.LogError ("Please add a player vehicle!");
			return;
		}

		// Cleared so that repeated calls do not add the same spawnpoints twice.
		spawnpoints.Clear ();

		// GetComponentsInChildren returns the container itself plus all descendants in hierarchy
		// order. The container is skipped, so list index i is grid slot i + 1.
		Transform[] tempSpawns = spawnpointContainer.GetComponentsInChildren<Transform>();
		foreach (Transform spawn in tempSpawns) {
			if (spawn != spawnpointContainer) {
				spawnpoints.Add (spawn);
			}
		}

		// SetValue caps each value at its limit and turns 0 into 1. For example, 6 racers with 4
		// spawnpoints become 4, and a start rank of 5 then becomes 4.
		totalRacers = SetValue (totalRacers, spawnpoints.Count);
		playerStartRank = SetValue (playerStartRank, totalRacers);

		if (_playerSpawnPosition == PlayerSpawnPosition.Randomized) {
			// Random.Range with ints excludes the upper bound, so with 4 racers the player starts
			// at rank 1, 2, 3 or 4.
			playerStartRank = Random.Range (1, totalRacers + 1);
		}
		// When there are fewer opponent prefabs than opponent slots (4 racers need 3, but only 2
		// prefabs exist), picking without repeats would run the list dry. Random picks with
		// duplicates are forced instead.
		if (totalRacers - 1 > opponentCars.Count) {
			_aiSpawnType = AISpawnType.Randomized;
			allowDuplicateRacers = true;
		}
		for (int i = 0; i < totalRacers; i++) {
			// Spawnpoints are compared by Transform, so only slot playerStartRank - 1 gets the
			// player. Once opponentCars is empty, the remaining slots get no car.
			if (spawnpoints [i] != spawnpoints [playerStartRank - 1] && opponentCars.Count > 0) {
				// Instantiate AI cars.
				if (_aiSpawnType == AISpawnType.Randomized) {
					if (allowDuplicateRacers == true) {
						Instantiate (opponentCars [Random.Range (0, opponentCars.Count)], spawnpoints [i].position, spawnpoints [i].rotation);
					} else {
						// Random.Range with ints excludes the upper bound, so the index is always
						// valid. Removing the prefab afterwards means each prefab spawns at most
						// once.
						int carIndex = Random.Range (0, opponentCars.Count);
						if (carIndex > opponentCars.Count) {
							carIndex = opponentCars.Count - 1;
						}
						Instantiate (opponentCars [carIndex], spawnpoints [i].position, spawnpoints [i].rotation);
						opponentCars.RemoveAt (carIndex);
					}
				} else if (_aiSpawnType == AISpawnType.Order) {
					// Order mode always takes the head of the list and removes it, so opponents
					// appear in list order across the grid.
					int carIndex = 0;
					if (carIndex > opponentCars.Count) {
						carIndex = opponentCars.Count - 1;
					}
					Instantiate (opponentCars [carIndex], spawnpoints [i].position, spawnpoints [i].rotation);
					opponentCars.RemoveAt (carIndex);
				}
			} else if (spawnpoints [i] == spawnpoints [playerStartRank - 1] && playerCar) {
				// A time trial ignores the grid slot and places the single car at startPoint with
				// a TimeTrialConfig added.
				if (_raceType != RaceType.TimeTrial) {
					Instantiate (playerCar, spawnpoints [i].position, spawnpoints [i].rotation);
				} else {
					GameObject car = Instantiate (playerCar, startPoint.position, startPoint.rotation) as GameObject;
					car.AddComponent <TimeTrialConfig>();
				}
			}			
		}
		// Called after all Instantiate calls so the new cars are counted. SetRacerPreferences
		// finds racers through their Statistics components, so it must also come after spawning.
		RankManager.instance.RefreshRacerCount ();
		SetRacerPreferences ();
		playerCamera.active = true;
	}

	/// <summary>
	/// Sets the racer preferences(names, pointers etc.) 
	/// </summary>
	void SetRacerPreferences (){
		// Load racer names from file if list empty.
		if (opponentNamesList.Count <= 0) {
			// Names are read from the resource only when the list is empty, so names set in the
			// inspector take priority.
			LoadRacerNames ();
		}
			
		// Set player name.
		if (PlayerPrefs.HasKey ("PlayerName")) {
			// A saved "PlayerName" preference replaces the inspector default.
			playerName = PlayerPrefs.GetString ("PlayerName");
		}
			
		// Every object with Statistics is treated as a racer. The one tagged "Player" gets the
		// player name and pointer; every other one gets a random opponent name, a name label and a
		// pointer.
		Statistics[] racers = FindObjectsOfType (typeof(Statistics)) as Statistics[];
		for (int i=0; i<racers.Length; i++) {
			// Set racer properties.
			if (racers[i].gameObject.tag == "Player") {
				racers [i].gameObject.name = playerName;
				if (showRacerPointers && playerPointer) {
					GameObject tempPointer = Instantiate (playerPointer) as GameObject;
					tempPointer.GetComponent <RacerPointer> ().target = racers [i].transform;
				}
			} else {
				// The picked name is removed below, so no two opponents share a name while the
				// list lasts.
				int nameListIndex = Random.Range (0, opponentNamesList.Count);
				if (nameListIndex > opponentNamesList.Count) {
					nameListIndex = opponentNamesList.Count - 1;
				}
				racers [i].gameObject.name = opponentNamesList [nameListIndex];
				opponentNamesList.RemoveAt (nameListIndex);
				if (showRacerNames && racerName) {
					GameObject tempName = Instantiate (racerName) as GameObject;
					tempName.GetComponent <RacerName> ().target = racers [i].transform;
				}
				if (showRacerPointers && opponentPointer) {
					GameObject tempPointer = Instantiate (opponentPointer) as GameObject;
					tempPointer.GetComponent <RacerPointer> ().target = racers [i].transform;
				}
			}
		}
	}

	/// <summary>
	/// A time trial leaves here at once, so control is never enabled from this coroutine in that
	/// mode. Trace with countdownFrom = 3: the value starts at 4 and drops once per second to show
	/// 3, 2, 1. It then reaches 0, which is not shown; on the next frame the else branch shows the
	/// go text and calls StartRace, about four seconds after the delay. Time.deltaTime is scaled,
	/// so a pause freezes the countdown.
	/// </summary>
	public IEnumerator Countdown(float delay){
		if (_raceType == RaceType.TimeTrial) {
			yield break;
		}
		yield return new WaitForSeconds (delay);
		currentCountdownTime = countdownFrom + 1;
		startCountdown = true;
		while (startCountdown) {
			countdownTimer -= Time.deltaTime;
			if (currentCountdownTime >= 1) {
				if (countdownTimer < 0.01f) {
					currentCountdownTime--;
					countdownTimer = 1; 	
					if (currentCountdownTime > 0) {
							RaceUI.instance.countdown.text = currentCountdownTime + "";
							if (currentCountdownTime == 3){
							SoundManager.instance.PlaySound ("countdown2", true);
							}
							if (currentCountdownTime == 2){
							SoundManager.instance.PlaySound ("countdown", true);
							}
							if (currentCountdownTime == 1){
							SoundManager.instance.PlaySound ("countdown1", true);
							}
					}
				}
			}
			else {
				startCountdown = false;
				RaceUI.instance.countdown.text = "G0!";
				SoundManager.instance.PlaySound ("start", true);
				// Opens the window in which Update accepts repairs and perks.
				gomode = 1;
				StartRace ();
				// The go text stays for one scaled second. startCountdown is already false, so the
				// loop ends after clearing it.
				yield return new WaitForSeconds (1);
				RaceUI.instance.countdown.text = string.Empty;
			}

			yield return null;
		}
	}
void Update()
{
// The timer keeps running even when no payout condition holds, so it can go below zero and pay at
// once when the player next qualifies.
tTimer -= Time.deltaTime;
GameObject racerCameraDash = GameObject.Find("DashCamera");
GameObject racerCameraHeadlamp = GameObject.Find("HeadlampCam");
GameObject player = GameObject.FindWithTag("Player");
	// && binds tighter than ||: the player earns money in either the dash or the headlamp camera,
	// but only above speed 30 and while not going the wrong way.
	if (
	racerCameraDash.GetComponent<Camera>().isActiveAndEnabled && player.GetComponent<Car_Controller>().currentSpeed > 30 && !player.GetComponent<Statistics>().goingWrongway || racerCameraHeadlamp.GetComponent<Camera>().isActiveAndEnabled && player.GetComponent<Car_Controller>().currentSpeed > 30 && !player.GetComponent<Statistics>().goingWrongway
	){
        if (tTimer <= 0) {

			// playerCar is the prefab reference, not the spawned instance renamed to playerName,
			// so these checks use the prefab's name. A car paying 5 earns 5 every 2 seconds, which
			// is 150 a minute.
			if(playerCar.name == "DinkyDeux"){
				PlayerData.AddCurrency(1);
			}
			if(playerCar.name == "Hellablue2"){
				PlayerData.AddCurrency(2);
			}
			if(playerCar.name == "DodgsonVaper2"){
				PlayerData.AddCurrency(4);
			}
			if(playerCar.name == "Blackbird Blue"){
				PlayerData.AddCurrency(5);
			}
			if(playerCar.name == "DeWolf Roadstag"){
				PlayerData.AddCurrency(3);
			}
			if(playerCar.name == "Powasaki Swift"){
				PlayerData.AddCurrency(7);
			}	

		tTimer = 2; //reset the timer by 2 seconds	
		
        }
	}
//Give me money for playing the game.

if (PlayerData.currency > 50000){
// Checked every frame, so the achievement is set and stored again on each frame while the balance
// stays above 50000.
Steamworks.SteamUserStats.SetAchievement("ACH_ALL_500");
Steamworks.SteamUserStats.StoreStats();
}

// After a wreck or knockout, Fire7 reloads the current scene and Fire5 returns to a menu. The menu
// depends on whether the DLC is installed.
if (raceKO == true && Input.GetButtonDown ("Fire7")){
		Application.LoadLevel(Application.loadedLevel);
		}
if (raceKO == true && Input.GetButtonDown ("Fire5")){
if (Steamworks.SteamApps.BIsDlcInstalled(new Steamworks.AppId_t(DlcAppId))) {
Application.LoadLevel("MenuDLC");//Get the DLC Level Up
}else{
Application.LoadLevel("Menu");//Get the Standrad Level Up
}
}

// While paused, Fire6 unpauses through the PauseRace toggle; Fire7 and Fire5 behave as they do
// after a knockout.
if (racePaused == true && Input.GetButtonDown ("Fire6")){
PauseRace ();
}
if (racePaused == true && Input.GetButtonDown ("Fire7")){
		Application.LoadLevel(Application.loadedLevel);
		}
if (racePaused == true && Input.GetButtonDown ("Fire5")){
if (Steamworks.SteamApps.BIsDlcInstalled(new Steamworks.AppId_t(DlcAppId))) {
Application.LoadLevel("MenuDLC");//Get the DLC Level Up
}else{
Application.LoadLevel("Menu");//Get the Standrad Level Up
}
}
if (raceCompleted == true && Input.GetButtonDown ("Fire5")){
if (Steamworks.SteamApps.BIsDlcInstalled(new Steamworks.AppId_t(DlcAppId))) {
Application.LoadLevel("MenuDLC");//Get the DLC Level Up
}else{
Application.LoadLevel("Menu");//Get the Standrad Level Up
}
}
// Rebuilt every frame. The N0 format adds group separators and no decimals, so 12345 shows as
// "12,345" in cultures that use commas.
currency = GameObject.Find("Currency").GetComponent<Text>();
currency.text = "£ "+ PlayerData.currency.ToString("N0");

//Load the tow truck when leveling up the broken car.
GameObject damageObject = GameObject.Find("Damage");
	// Damage above 195 wrecks the car once: time slows to a tenth, raceKO is set and a tow fee
	// that depends on the car is charged.
	if (damageObject != null && GetDamageSlider.value > 195 && raceKO == false) {
	// The raceKO check makes this block run once. Time stays at a tenth of normal speed until the
	// scene reloads, because Start restores it.
	Steamworks.SteamUserStats.SetAchievement("ACH_ALL_WRECKED");
	Steamworks.SteamUserStats.StoreStats();
	SoundManager.instance.PlaySound ("wrecked01", true);
	Time.timeScale = 0.1f; //Slows down time
	raceKO = true;
	minimap.active = false;
	Cursor.visible = true;
	RaceUI.instance.HandlePanelActivation();
	Cursor.visible = true;
		// The tow fee depends on the prefab name; any prefab not listed here is not charged.
		if(playerCar.name == "DinkyDeux"){
		PlayerData.DeductCurrency(150);
		}
		if(playerCar.name == "Hellablue2"){
		PlayerData.DeductCurrency(250);
		}
		if(playerCar.name == "DodgsonVaper2"){
		PlayerData.DeductCurrency(400);
		}
		if(playerCar.name == "Blackbird Blue"){
		PlayerData.DeductCurrency(750);
		}
		if(playerCar.name == "DeWolf Roadstag"){
		PlayerData.DeductCurrency(500);
		}
		if(playerCar.name == "Powasaki Swift"){
		PlayerData.DeductCurrency(1000);
		}		
	}


//Load the level up if you spend all your money.
if (PlayerData.currency < 1 && moneycomment == 0 && raceKO == false)
{
// Not triggered after a wreck, because the wreck has already set raceKO. NoMoneyPause wipes saved
// data and leaves the scene 5 scaled seconds later.
moneycomment = 1;
Steamworks.SteamUserStats.SetAchievement("ACH_ALL_MONEY");
Steamworks.SteamUserStats.StoreStats();
SoundManager.instance.PlaySound ("outofmoney1", true);
Fader.Instance.FadeIn (1);
StartCoroutine(NoMoneyPause ());
}
//Perky Phone powerup 
if((Input.GetKeyDown(KeyCode.X) || Input.GetButtonDown ("Fire7")) && gomode ==1 && GetDamageSlider.value > 0){
//Called on a chance during the race
if(perky_phone_mast.active == true){
// Only the first active perk, in the order phone, wrench, watch, cash, nitro, fires on each press.
// Each coroutine hides its own mast, so the next press uses the next perk. Fire7 is the same
// button that reloads the scene when paused or knocked out.
StartCoroutine(PhoneCall ());
}else if (perky_wrench_mast.active == true){
StartCoroutine(WrenchCall ()); 
}else if (perky_watch_mast.active == true){
StartCoroutine(WatchCall ());
}else if (perky_cash_mast.active == true){
StartCoroutine(CashCall ()); 
}else if (perky_nitro_mast.active == true) {
StartCoroutine(NitroCall ());
}
}

// rand is 1 to 5 and selects the repair sound below.
int rand = Random.Range(1,6);

// Each press removes 2 damage and charges a per-car price. At a price of 10, clearing 50 damage
// takes 25 presses and costs 250. The gamepad branch below does the same thing; because of the
// else-if, at most one repair happens per frame.
if (Input.GetKeyDown(KeyCode.F) && gomode ==1 && GetDamageSlider.value > 0){
if(playerCar.name == "DinkyDeux"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(2);
}
if(playerCar.name == "Hellablue2"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(3);
}
if(playerCar.name == "DodgsonVaper2"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(5);
}
if(playerCar.name == "Blackbird Blue"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(6);
}
if(playerCar.name == "DeWolf Roadstag"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(3);
}
if(playerCar.name == "Powasaki Swift"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(10);
}
	if (rand == 1){
	SoundManager.instance.PlaySound ("fix1", true);
	}else if (rand == 2){
	SoundManager.instance.PlaySound ("fix2", true);
	}else if ( rand == 3){
	SoundManager.instance.PlaySound ("fix3", true);
	}else if ( rand == 4){
	SoundManager.instance.PlaySound ("fix4", true);
	}else if ( rand == 5){
	SoundManager.instance.PlaySound ("fix5", true);
	}
}else if (Input.GetButtonDown ("Fire4") && gomode ==1 && GetDamageSlider.value > 0){
if(playerCar.name == "DinkyDeux"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(2);
}
if(playerCar.name == "Hellablue2"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(3);
}
if(playerCar.name == "DodgsonVaper2"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(5);
}
if(playerCar.name == "Blackbird Blue"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(6);
}
if(playerCar.name == "DeWolf Roadstag"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(3);
}
if(playerCar.name == "Powasaki Swift"){
GetDamageSlider.value -= 2; PlayerData.DeductCurrency(10);
}
	if (rand == 1){
	SoundManager.instance.PlaySound ("fix1", true);
	}else if (rand == 2){
	SoundManager.instance.PlaySound ("fix2", true);
	}else if ( rand == 3){
	SoundManager.instance.PlaySound ("fix3", true);
	}else if ( rand == 4){
	SoundManager.instance.PlaySound ("fix4", true);
	}else if ( rand == 5){
	SoundManager.instance.PlaySound ("fix5", true);
	}
}

//Check for intro cutting.
if(Application.loadedLevelName == "Race5" || Application.loadedLevelName == "Race10" || Application.loadedLevelName == "Race15" || Application.loadedLevelName == "Race20" || Application.loadedLevelName == "Race30" || Application.loadedLevelName == "Race31" || Application.loadedLevelName == "Race32"){
}else if (raceCompleted == false && Input.GetKeyDown(KeyCode.Escape) || raceCompleted == false && Input.GetKeyDown("joystick button 7")){
// The intro scenes are excluded from pausing by the empty branch above. Elsewhere, Escape or
// joystick button 7 toggles the pause while the race is not completed.
Cursor.visible = true;
PauseRace ();
}
// Cursor visibility is set again every frame from the current state, so these lines take effect
// after the pause and wreck code above.
if(racePaused == false && raceKO == false){
Cursor.visible = false;
}
if(raceCompleted == true){
Cursor.visible = true;
}
}

		/// <summary>
		/// Gives the out-of-money sound and fade 5 scaled seconds to play, then clears player data,
		/// saves the "HasPlayed01" flag and loads a menu.
		/// </summary>
		IEnumerator NoMoneyPause () {
		print(Time.time);
		yield return new WaitForSeconds (5);
		print(Time.time);
		PlayerData.ClearData();
		Fader.Instance.FadeOut (5);
		moneycomment = 0;
		PlayerPrefs.SetInt("HasPlayed01", 1);
		PlayerPrefs.Save();
if (Steamworks.SteamApps.BIsDlcInstalled(new Steamworks.AppId_t(DlcAppId))) {
Application.LoadLevel("MenuDLC");//Get the DLC Level Up
}else{
Application.LoadLevel("Menu");//Get the Standrad Level Up
}
	}

	
/// <summary>
/// Time runs 1.5 times faster, so the 3 scaled seconds of waiting last about 2 real seconds before
/// the 250 reward.
/// </summary>
IEnumerator WatchCall () {
perky_watch_mast.active = false;
Time.timeScale = 1.5f; //Speeds up time
print(Time.time);
yield return new WaitForSeconds (3);
print(Time.time);
Time.timeScale = 1f; //Resets time
SoundManager.instance.PlaySound ("perkcash1", true);
PlayerData.AddCurrency(250);
RaceUI.instance.ShowRaceInfo ("+£250", 2.0f);

}



/// <summary>
/// Random.Range(1,5) yields 1 to 4, giving 75, 150, 250 or 50; the average payout is 525 / 4 =
/// 131.25.
/// </summary>
IEnumerator CashCall () {
perky_cash_mast.active = false;
SoundManager.instance.PlaySound ("perkcash1", true);
int givesomefreecash = Random.Range(1,5);
if(givesomefreecash == 1){
PlayerData.AddCurrency(75);
RaceUI.instance.ShowRaceInfo ("+£75", 2.0f);
}else if (givesomefreecash == 2){
PlayerData.AddCurrency(150);
RaceUI.instance.ShowRaceInfo ("+£150", 2.0f);
}else if (givesomefreecash == 3){
PlayerData.AddCurrency(250);
RaceUI.instance.ShowRaceInfo ("+£250", 2.0f);
}else if (givesomefreecash == 4){
PlayerData.AddCurrency(50);
RaceUI.instance.ShowRaceInfo ("+£50", 2.0f);
}
yield return new WaitForSeconds(0.5f);
}	


/// <summary>
/// Three repairs of 25 each, half a scaled second apart, remove 75 damage in total. The Slider
/// clamps its value at its minimum, so damage does not go below it.
/// </summary>
IEnumerator WrenchCall () {
perky_wrench_mast.active = false;
print(Time.time);
yield return new WaitForSeconds (0.5f);
print(Time.time);
SoundManager.instance.PlaySound ("fix1", true);
GetDamageSlider.value -= 25;
print(Time.time);
yield return new WaitForSeconds (0.5f);
print(Time.time);
SoundManager.instance.PlaySound ("fix2", true);
GetDamageSlider.value -= 25;
print(Time.time);
yield return new WaitForSeconds (0.5f);
print(Time.time);
SoundManager.instance.PlaySound ("perkwrench1", true);
GetDamageSlider.value -= 25;
print(Time.time);
yield return new WaitForSeconds (0.5f);
print(Time.time);
}

/// <summary>
/// At a time scale of 0.1, each scaled wait lasts ten times longer in real time. The 0.4 to 1.8
/// second waits below therefore last 4 to 18 real seconds, and the final 0.1 lasts about 1 real
/// second. Random.Range(1,31) picks one of 30 voice clips, each with a fixed reward between 150 and
/// 400.
/// </summary>
IEnumerator PhoneCall () {
perky_phone_mast.active = false;
Time.timeScale = 0.1f; //Slows down time
SoundManager.instance.musicVolume = 0.1f;
int doaphonecall = Random.Range(1,31);

if(doaphonecall == 1){
	SoundManager.instance.PlaySound ("rowena01", true);
	yield return new WaitForSeconds (1);
	PlayerData.AddCurrency(150);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£150", 2.0f);
}else if(doaphonecall == 2){
	SoundManager.instance.PlaySound ("rowena02", true);
	yield return new WaitForSeconds (1.3f);
	PlayerData.AddCurrency(150);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£150", 2.0f);
}else if(doaphonecall == 3){
	SoundManager.instance.PlaySound ("rowena03", true);
	yield return new WaitForSeconds (1.2f);
	PlayerData.AddCurrency(150);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£150", 2.0f);
}else if(doaphonecall == 4){
	SoundManager.instance.PlaySound ("rowena04", true);
	yield return new WaitForSeconds (1.5f);
	PlayerData.AddCurrency(150);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£150", 2.0f);
}else if(doaphonecall == 5){
	SoundManager.instance.PlaySound ("rowena05", true);
	yield return new WaitForSeconds (1.6f);
	PlayerData.AddCurrency(150);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£150", 2.0f);
}else if(doaphonecall == 6){
	SoundManager.instance.PlaySound ("rowena06", true);
	yield return new WaitForSeconds (1.1f);
	PlayerData.AddCurrency(150);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£150", 2.0f);
}else if(doaphonecall == 7){
	SoundManager.instance.PlaySound ("rowena07", true);
	yield return new WaitForSeconds (1.6f);
	PlayerData.AddCurrency(200);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}else if(doaphonecall == 8){
	SoundManager.instance.PlaySound ("rowena08", true);
	yield return new WaitForSeconds (1.1f);
	PlayerData.AddCurrency(200);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}else if(doaphonecall == 9){
	SoundManager.instance.PlaySound ("rowena09", true);
	yield return new WaitForSeconds (1.1f);
	PlayerData.AddCurrency(200);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}else if(doaphonecall == 10){
	SoundManager.instance.PlaySound ("rowena10", true);
	yield return new WaitForSeconds (1.8f);
	PlayerData.AddCurrency(150);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£150", 2.0f);
}else if(doaphonecall == 11){
	SoundManager.instance.PlaySound ("rowena11", true);
	yield return new WaitForSeconds (0.4f);
	PlayerData.AddCurrency(250);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£250", 2.0f);
}else if(doaphonecall == 12){
	SoundManager.instance.PlaySound ("rowena12", true);
	yield return new WaitForSeconds (1.1f);
	PlayerData.AddCurrency(300);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£300", 2.0f);
}else if(doaphonecall == 13){
	SoundManager.instance.PlaySound ("rowena13", true);
	yield return new WaitForSeconds (0.8f);
	PlayerData.AddCurrency(250);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£250", 2.0f);
}else if(doaphonecall == 14){
	SoundManager.instance.PlaySound ("rowena14", true);
	yield return new WaitForSeconds (1.1f);
	PlayerData.AddCurrency(250);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£250", 2.0f);
}else if(doaphonecall == 15){
	SoundManager.instance.PlaySound ("rowena15", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(300);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£300", 2.0f);
}else if(doaphonecall == 16){
	SoundManager.instance.PlaySound ("rowena16", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(200);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}else if(doaphonecall == 17){
	SoundManager.instance.PlaySound ("rowena17", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(200);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}else if(doaphonecall == 18){
	SoundManager.instance.PlaySound ("rowena18", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(250);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£250", 2.0f);
}else if(doaphonecall == 19){
	SoundManager.instance.PlaySound ("rowena19", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(250);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£250", 2.0f);
}else if(doaphonecall == 20){
	SoundManager.instance.PlaySound ("rowena20", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(250);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£250", 2.0f);
}else if(doaphonecall == 21){
	SoundManager.instance.PlaySound ("rowena21", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(150);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£150", 2.0f);
}else if(doaphonecall == 22){
	SoundManager.instance.PlaySound ("rowena22", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(200);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}else if(doaphonecall == 23){
	SoundManager.instance.PlaySound ("rowena23", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(200);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}else if(doaphonecall == 24){
	SoundManager.instance.PlaySound ("rowena24", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(200);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}else if(doaphonecall == 25){
	SoundManager.instance.PlaySound ("rowena25", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(200);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}else if(doaphonecall == 26){
	SoundManager.instance.PlaySound ("rowena26", true);
	yield return new WaitForSeconds (1.3f);
	PlayerData.AddCurrency(400);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£400", 2.0f);
}else if(doaphonecall == 27){
	SoundManager.instance.PlaySound ("rowena27", true);
	yield return new WaitForSeconds (1.5f);
	PlayerData.AddCurrency(400);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£400", 2.0f);
}else if(doaphonecall == 28){
	SoundManager.instance.PlaySound ("rowena28", true);
	yield return new WaitForSeconds (1.3f);
	PlayerData.AddCurrency(250);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£250", 2.0f);
}else if(doaphonecall == 29){
	SoundManager.instance.PlaySound ("rowena29", true);
	yield return new WaitForSeconds (1.4f);
	PlayerData.AddCurrency(350);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£350", 2.0f);
}else if(doaphonecall == 30){
	SoundManager.instance.PlaySound ("rowena30", true);
	yield return new WaitForSeconds (1.2f);
	PlayerData.AddCurrency(300);
	SoundManager.instance.PlaySound ("perkcash1", true);
	RaceUI.instance.ShowRaceInfo ("+£300", 2.0f);
}
	yield return new WaitForSeconds(0.1f);
	// Restores music volume and normal time at the end, whatever the time scale was when the call
	// began.
	SoundManager.instance.musicVolume = 0.25f;
	Time.timeScale = 1f; //Reset time scale
	}


IEnumerator NitroCall () {
perky_nitro_mast.active = false;
// Moves the NitroSwitch slider to 1 for 0.2 scaled seconds and back to 0, then pays 200 after
// another 0.8 seconds.
checknitro.value = 1;
SoundManager.instance.PlaySound ("perknitro", true);
print(Time.time);
yield return new WaitForSeconds (0.2f);
print(Time.time);
checknitro.value = 0;
print(Time.time);
yield return new WaitForSeconds (0.8f);
print(Time.time);
PlayerData.AddCurrency(200);
SoundManager.instance.PlaySound ("perkcash1", true);
RaceUI.instance.ShowRaceInfo ("+£200", 2.0f);
}	
	/// <summary>
	/// Starts the race.
	/// </summary>
	public void StartRace () {
		// Every Statistics object is unlocked, whether it has a car or a motorbike controller.
		// Recording starts only if replay is enabled and a ReplayManager sits on this GameObject.
		Statistics[] racers = FindObjectsOfType (typeof(Statistics)) as Statistics[];
		foreach (Statistics racer in racers) {
			if (racer.GetComponent <Car_Controller> ()) {
				racer.GetComponent <Car_Controller> ().controllable = true;
			}
			if (racer.GetComponent <Motorbike_Controller> ()) {
				racer.GetComponent <Motorbike_Controller> ().controllable = true;
			}
		}
		
		if (enableReplay && GetComponent <ReplayManager> ()) {
			GetComponent <ReplayManager> ().AddRacers (racers);
			GetComponent <ReplayManager> ().record = true;
		}
		
		raceStarted = true;
	}
	
	/// <summary>
	/// Ends the race. Displays the player's final rank.
	/// </summary>
	/// <param name="rank">The player's rank.</param>
	public void EndRace(int rank){
		// rank is one-based. Setting gomode to 0 stops the perk and repair input in Update.
		raceCompleted = true;
		gomode = 0; //stop perks staking!
		Debug.Log ("You finished " + rank + " in " + _raceType + " race");
		RaceUI.instance.HandlePanelActivation ();

		if (GetComponent <ReplayManager> ()) {
			GetComponent <ReplayManager> ().record = false;
		}

		if (GameObject.Find ("Minimap_Camera")) {
			GameObject.Find ("Minimap_Camera").SetActive (false);
		}
		RacerName[] racerNames = FindObjectsOfType (typeof(RacerName)) as RacerName[];
		foreach (RacerName dummy in racerNames){
			Destroy (dummy.gameObject);
		}

		// Rewards apply only when the list covers the rank. With 3 entries, a rank of 4 gets none,
		// and rank 2 reads entry 1. Empty unlock strings are skipped.
		if (raceRewards.Count >= rank) {
			Debug.Log ("Race Rewards - Currency : " + raceRewards [rank - 1].currency + 
			           " Car Unlock : " + raceRewards [rank - 1].carUnlock +
			           " Track Unlock : " + raceRewards [rank - 1].trackUnlock);
			PlayerData.AddCurrency(raceRewards [rank - 1].currency);
			if (raceRewards [rank - 1].carUnlock != string.Empty) {
				PlayerData.Unlock(raceRewards [rank - 1].carUnlock);
			}
			if (raceRewards [rank - 1].trackUnlock != string.Empty) {
				PlayerData.Unlock(raceRewards [rank - 1].trackUnlock);
			}
			RaceUI.instance.SetRewardText (raceRewards [rank - 1].currency.ToString("N0"),
			                               raceRewards [rank - 1].carUnlock,
			                               raceRewards [rank - 1].trackUnlock);
		}

		// Only a first place plays the winning sounds and sets the achievement tied to the current
		// scene name; other ranks play the finish sound.
		if (rank == 1) {
			SoundManager.instance.PlaySound ("first1", true);
			SoundManager.instance.PlaySound ("clapping1", true);
			if (Application.loadedLevelName == "Race") {
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_01HUNTS");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race3"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_02MILLENIUM");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race2"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_03MADDEN");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race4"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_04ASHWORTH");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race5"){
			Steamworks.SteamUserStats.SetAchievement("ACH_MISSION_1_MEDICAL");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race6"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_06GRIMS");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race7"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_07DINKY");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race8"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_08ACNE");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race9"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_09SIDEWINDER");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race10"){
			Steamworks.SteamUserStats.SetAchievement("ACH_MISSION_2_TORNADO");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race11"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_11INFINITY");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race12"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_12PACIFIC");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race13"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_13KINGS");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race14"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_14LAKE");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race15"){
			Steamworks.SteamUserStats.SetAchievement("ACH_MISSION_3_LANDING");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race16"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_16GOODWIN");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race17"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_17WESTERN");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race18"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_18ASTRID");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race19"){
			Steamworks.SteamUserStats.SetAchievement("ACH_RACE_1ST_19SPOON");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race20"){
			Steamworks.SteamUserStats.SetAchievement("ACH_MISSION_4_BLUECUP");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race30"){
			Steamworks.SteamUserStats.SetAchievement("ACH_JUMP_GORGE");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race31"){
			Steamworks.SteamUserStats.SetAchievement("ACH_JUMP_BRIDGE");
			Steamworks.SteamUserStats.StoreStats();
			}else if (Application.loadedLevelName == "Race32"){
			Steamworks.SteamUserStats.SetAchievement("ACH_JUMP_CLIFFS");
			Steamworks.SteamUserStats.StoreStats();
			}
		} else {
			SoundManager.instance.PlaySound ("finish1", true);
		}


		// The damage fee is truncated to an int when deducted, but the text shows the float. A
		// damage of 37.6 charges 37 and displays "Repair cost £37.6".
		float readDebt = GetDamageSlider.value; //Tow car fee
		PlayerData.DeductCurrency((int)readDebt);
		damagefees = GameObject.Find("DamageFee").GetComponent<Text>();
		if(readDebt > 0){
		damagefees.text = "Repair cost £" + readDebt;
		}else{
		damagefees.text = "No repair charges!";
		}
}

	/// <summary>
	/// Pauses the race.
	/// </summary>
	public void PauseRace () {
		// One method both pauses and resumes. Pausing hides the minimap and stops scaled time,
		// which also freezes the countdown, the payout timer and the perk coroutines.
		racePaused = !racePaused;
		RaceUI.instance.HandlePanelActivation ();
		if (racePaused) {
			#region EG_INSERT_MAP
			minimap.active = false;
			#endregion
			Time.timeScale = 0;
					SoundManager.instance.PlaySound ("dinkyhorn", true);
		} else {
			#region EG_INSERT_MAP
			minimap.active = true;
			#endregion
			Time.timeScale = 1;
			if (SoundManager.instance) {
				SoundManager.instance.SetVolume ();
			} else {
				AudioListener.volume = 1;
			}
		}	
	}

	/// <summary>
	/// Knockouts the racer.
	/// </summary>
	/// <param name="racer">Racer.</param>
	public void KnockoutRacer(GameObject racer){
		// The message below uses the name before "(K.O)" is appended, so this order matters. For
		// the player, control goes to AI mode and the view switches to the fail camera.
		racer.GetComponent <Statistics> ().knockedOut = true;
		if (racer.tag == "Player") {
			raceKO = true;
			racer.GetComponent <Statistics> ().AIMode ();
SoundManager.instance.PlaySound ("youdumbass1", true);
			playerCamera.active = false;
			failCamera.active = true;
			GetComponent<AudioSource>().Play();
			Cursor.visible = true;
			RaceUI.instance.HandlePanelActivation ();
			Cursor.visible = true;
		}
		if (showRaceInfoMessages == true) {
			RaceUI.instance.ShowRaceInfo (racer.name + " has been knocked out", 2.0f);
		}
		RankManager.instance.RefreshRacerCount ();
		// Moving the racer's children to IgnoreCollision lets the others drive through the
		// knocked-out car, which is also slowed to top speed 25 if it has a Car_Controller.
		ChangeLayer (racer.transform, "IgnoreCollision");
		racer.name += "(K.O)";
		if (racer.GetComponent <Car_Controller> ()) {
			racer.GetComponent <Car_Controller> ().topSpeed = 25;
		}
		racer.GetComponent <OpponentControl> ().cautionSpeed = 1;
	}

	/// <summary>
	/// Creates a ghost vehicle in the opponent race when player wins. Can be configured in the inspector.
	/// </summary>
	/// <param name="racer">Racer.</param>
	public void CreateGhostVehicle (GameObject racer){
		// Only one ghost exists at a time. The copy is untagged so that FindWithTag("Player")
		// never returns it, and DisableRacerComponents strips everything except GhostVehicle.
		if (activeGhostCar) {
			Destroy (activeGhostCar);
		}
		GameObject tempGhost = Instantiate (racer, Vector3.zero, Quaternion.identity) as GameObject;
		tempGhost.name = "Ghost";
		tempGhost.tag = "Untagged";

		//Component initialization.
		tempGhost.GetComponent <GhostVehicle> ().record = false;
		tempGhost.GetComponent <GhostVehicle> ().play = true;
		activeGhostCar = tempGhost;
		ChangeLayer (tempGhost.transform, "IgnoreCollision");
		ChangeMaterial (tempGhost.transform, "GhostMaterial");
		DisableRacerComponents (tempGhost);
	}

	/// <summary>
	/// Formats the time into a string (0-58:0-59:0-99)
	/// </summary>
	/// <returns>The time in string formatting.</returns>
	public string FormatTime(float time) {
		// Trace: 125.5 seconds gives 2 minutes, 125 % 60 = 5 seconds and 12550 % 100 = 50
		// hundredths, formatted as "02:05:50". Minutes are not capped, so 3600 gives "60:00:00".
		int minutes = (int)Mathf.Floor (time / 60f);
		int seconds	= (int)time % 60;
		int fraction = (int)(time * 100) % 100;
	
		return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, fraction);
	}

	/// <summary>
	/// Loads the racer names from file.
	/// </summary>
	public void LoadRacerNames () {
		// If the resource is missing, the method returns without loading any names.
		if (!Resources.Load("RacerNames", typeof(TextAsset))) {
			Debug.Log ("Names not found! Please add a .txt file named 'RacerNames' with a list of names to /Resources folder.");
			return;
		}
		int nameCount = 0;
		opponentNames = (TextAsset)Resources.Load ("RacerNames", typeof(TextAsset));
		nameReader = new StringReader (opponentNames.text);
		string nameLine = nameReader.ReadLine();
		while (nameLine != null) {
			nameCount++;
			// A line is added only when the list is shorter than the number of lines read so far.
			// If the list already holds n names, the first n lines are skipped, so an empty list
			// receives every line, blank ones included.
			if (opponentNamesList.Count < nameCount) {
				opponentNamesList.Add (nameLine);
			}
			nameLine = nameReader.ReadLine();
		}	
	}
	
	/// <summary>
	/// Sets up checkpoint nodes and calculates the total racedistance.
	/// </summary>
	void ConfigureNodes () {
		// Path nodes are the container's descendants in hierarchy order. Each node is turned
		// toward the next, and the last toward the first, closing the loop.
		Transform[] pathTransforms = pathContainer.GetComponentsInChildren<Transform>();
		List<Transform> pathNodes = new List<Transform>();

		for (int i = 0; i < pathTransforms.Length; i++) {
			if (pathTransforms [i] != pathContainer) {
				pathNodes.Add (pathTransforms [i]);
			}
		}

		for (int i = 0; i < pathNodes.Count; i++) {
			if (i < pathNodes.Count - 1) {
				pathNodes [i].transform.LookAt (pathNodes [i + 1].transform);
				// raceDistance counts only the open path. With nodes at x = 0, 10 and 30 it adds
				// 10 + 20 = 30, and the 30-unit closing segment back to the start is not counted.
				raceDistance += Vector3.Distance (pathNodes [i].position, pathNodes [i + 1].position);
			} else {
				pathNodes [i].transform.LookAt (pathNodes [0].transform);
			}
		}
	}


	
	/// <summary>
	/// Respawns the racer at a specified checkpoint.
	/// </summary>
	/// <param name="racer">The racer to be respawned.</param>
	/// <param name="node">The node to respawn the racer at.</param>
	/// <param name="ignoreCollisionTime">Denotes the time to disable physical collisions.</param>
	public void RespawnRacer (Transform racer, Transform node, float ignoreCollisionTime){
		// Runs as a coroutine so the collision-free window can end after ignoreCollisionTime
		// scaled seconds.
		StartCoroutine (Respawn (racer, node, ignoreCollisionTime));
	}
	
	/// <summary>
	/// Stops all motion and places the racer 2 units above the node, facing the node's direction.
	/// Its children go back to the Default layer when the wait ends, whatever layer they had
	/// before.
	/// </summary>
	IEnumerator Respawn (Transform racer, Transform node, float ignoreCollisionTime){
		racer.rotation = Quaternion.LookRotation (racer.forward);
		racer.GetComponent <Rigidbody> ().velocity = Vector3.zero;
		racer.GetComponent <Rigidbody> ().angularVelocity = Vector3.zero;
		racer.position = new Vector3 (node.position.x, node.position.y + 2f, node.position.z);
		racer.rotation = node.rotation;
		ChangeLayer (racer, "IgnoreCollision");
		yield return new WaitForSeconds (ignoreCollisionTime);
		ChangeLayer (racer, "Default");
	}
	
	/// <summary>
	/// Changes the layer of the object and its childs.
	/// </summary>
	/// <param name="racer">The racer to change the layer of.</param>
	/// <param name="LayerName">The layers name to change the object to.</param>
	public void ChangeLayer (Transform racer, string LayerName){
		// Recurses through all descendants but never changes the layer of the transform passed in.
		for (int i = 0; i < racer.childCount; i++) {
			racer.GetChild (i).gameObject.layer = LayerMask.NameToLayer (LayerName);
			ChangeLayer (racer.GetChild (i), LayerName);					
			
		}
	}
	
	/// <summary>
	/// The material is loaded from Resources under "Material/". Every material slot on every
	/// renderer, root included, gets that one material, so a three-slot renderer gets three copies.
	/// </summary>
	public void ChangeMaterial (Transform racer, string MaterialName) {
		Transform[] childs = racer.GetComponentsInChildren <Transform> ();
		foreach (Transform child in childs) {
			if (child.GetComponent <Renderer>()) {
				if (child.GetComponent <Renderer>().materials.Length == 1) {
					child.gameObject.GetComponent <Renderer>().material = (Material)(Resources.Load ("Material/" + MaterialName));
				} else {
					Material[] tempMaterials = new Material[child.GetComponent <Renderer>().materials.Length];
					for (int i = 0; i < tempMaterials.Length; i++) {
						tempMaterials [i] = (Material)(Resources.Load ("Material/" + MaterialName));
					}
					child.gameObject.GetComponent <Renderer>().materials = tempMaterials;
				}
			}
		}
	}
		
	/// <summary>
	/// Makes the rigidbody kinematic without gravity, so the ghost only moves where GhostVehicle
	/// places it. Destroy is deferred to the end of the frame, so the components are still found
	/// during these loops. Child wheel colliders are disabled, audio sources removed, and objects
	/// with particle emitters or cameras destroyed.
	/// </summary>
	public void DisableRacerComponents (GameObject racer) {
		racer.GetComponent <Rigidbody> ().useGravity = false;
		racer.GetComponent <Rigidbody> ().isKinematic = true;
		MonoBehaviour[] componentArray = racer.GetComponents <MonoBehaviour> ();
		for (int i = 0; i < componentArray.Length; i++) {
			if (componentArray [i] != racer.GetComponent <GhostVehicle>()) {
					Destroy (componentArray [i]);
			}
		}
		
		Transform[] childs = racer.GetComponentsInChildren <Transform> ();
		foreach (Transform child in childs) {
			if (child.GetComponent <MonoBehaviour> ()) {					
						Destroy (child.GetComponent <MonoBehaviour> ());

			}
			if (child.GetComponent <WheelCollider> ()) {						
						child.GetComponent <WheelCollider> ().enabled = false;
			}
			if (child.GetComponent <AudioSource> ()) {
					Destroy (child.GetComponent <AudioSource> ());
			}
			if (child.GetComponent <ParticleEmitter> ()) {
					Destroy (child.gameObject);
			}
			if (child.GetComponent <Camera> ()) {
					Destroy (child.gameObject);
			}
		}
	}

	/// <summary>
	/// Clamps val to at most otherVal and turns 0 into 1: SetValue(6,4) is 4, SetValue(0,4) is 1,
	/// SetValue(3,4) is 3. The cap is checked first, so SetValue(0,0) still returns 1.
	/// </summary>
	int SetValue (int val, int otherVal) {
		int newVal = val;
		if (val > otherVal) {
			newVal = otherVal;
		} else if (val == 0) {
			newVal = 1;
		}
		return newVal;
	}
}
