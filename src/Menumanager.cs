/*
 * Runs a Unity main menu with panel switching, vehicle browsing and buying, track browsing,
 * settings, and async loading of the chosen race scene. menuState is the shared state: the
 * navigation methods set it and call UpdateUIPanels to swap panels, while Update polls keyboard
 * and gamepad every frame, clamps the indices and calls UpdateUIElements to refresh the open
 * panel. Unlock flags live both in the serialized lists and in PlayerPrefs, keyed by vehicle or
 * track name, and CheckUnlockState merges the two. Purchases go through PlayerData, and LoadTrack
 * passes the selection to the next scene through PlayerPrefs. A slider counting down each frame
 * times a ticker of random messages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// Must sit on a scene object with the panel and UI references assigned in the Inspector. Start
/// also finds objects named Currency2, Bleeter, bleet_icon, Canvas and BleetSlide, and each of
/// these must exist and be active when the scene starts.
/// </summary>
public class MenuManager : MonoBehaviour {

	#region Serialized Fields
	/*
		Global Menu Settings
	*/
	[System.Serializable]
		public class MenuVehicle
		{
			/// <summary>
			/// Display name of a vehicle. It is also the PlayerPrefs key for that vehicle's unlock
			/// flag and the argument to PlayerData.Unlock, and UpdateUIElements matches it exactly
			/// to pick a description. Renaming an entry therefore changes which saved unlock
			/// applies to it.
			/// </summary>
			public string name;
			/// <summary>
			/// Scene object used as the preview. Update shows only the selected one and rotates it.
			/// </summary>
			public GameObject vehicle;
			/// <summary>
			/// Written to the PlayerVehicle pref by LoadTrack; the menu itself only passes it on.
			/// </summary>
			public string resourceName;
			/// <summary>
			/// Compared with PlayerData.currency when buying and shown with N0 grouping while the
			/// vehicle is locked.
			/// </summary>
			public int price;
			/// <summary>
			/// Each stat is divided by 100 to fill its bar, so this range keeps fillAmount within
			/// 0..1; for example, 75 gives 0.75.
			/// </summary>
			[Range(0f,100f)]
			public float topSpeed;
			[Range(0f,100f)]
			public float acceleration;
			[Range(0f,100f)]
			public float handling;
			[Range(0f,100f)]
			public float braking;
			/// <summary>
			/// A true value set in the Inspector is written to PlayerPrefs by CheckUnlockState, so
			/// the vehicle starts out owned.
			/// </summary>
			public bool unlocked;
		}
		/// <summary>
		/// Track entry edited in the Inspector. The menu buttons change laps, opponents and
		/// raceType in place on these entries for the rest of the session.
		/// </summary>
		[System.Serializable]
		public class RaceTracks
		{
			/// <summary>
			/// Used as the PlayerPrefs key for the track's unlock flag and matched exactly against
			/// the hard-coded descriptions. Two of those comparisons include a trailing space.
			/// </summary>
			public string trackName;
			/// <summary>
			/// Changed by AddRaceType, saved as its enum name by LoadTrack, and shown as the
			/// fallback text when no description matches the track name.
			/// </summary>
			public RaceManager.RaceType raceType;
			public Sprite trackImage;
			/// <summary>
			/// Scene loaded by LoadLevelWithBar. It also forms part of the BestTime key read for
			/// display.
			/// </summary>
			public string sceneName;
			/// <summary>
			/// Clamped to 1..1000 each frame, but only for the selected track.
			/// </summary>
			public int laps = 3;
			/// <summary>
			/// Clamped to 0..5 each frame, but only for the selected track.
			/// </summary>
			public int opponents = 4;
			public bool unlocked;
		}
		/// <summary>
		/// Selects which panel UpdateUIPanels shows and which branch Next, Prev, Back and
		/// UpdateUIElements take. Loading is left only through the scene change.
		/// </summary>
		public enum MenuState { Main, VehicleSelection, TrackSelection, _Settings, Loading }
		/// <summary>
		/// Its Inspector value decides the first panel shown, because Start calls UpdateUIPanels
		/// with it.
		/// </summary>
		public MenuState menuState;

	[Header("Panels")]
		public GameObject mainPanel;
		public GameObject vehicleSelection;
		public GameObject trackSelection;
		public GameObject settingsPanel;
		public GameObject loadingPanel;
		/// <summary>
		/// Overwritten in Start by the object named Canvas.
		/// </summary>
		public GameObject YahCanvas;
		[Header("Menu UI")]
		public Text currency;
	[Header("Vehicle Settings")]
		public List<MenuVehicle> menuVehicles = new List<MenuVehicle> ();
	[Header("Vehicle Panel UI")]
		public Text vehicleName;
		public Text vehiclePrice;
		public Image vehicleLockedImage;
		public Button selectButton;
		public Button buyButton;
		public Image topSpeed_StatBar;
		public Image acceleration_StatBar;
		public Image handling_StatBar;
		public Image braking_StatBar;
	[Header("Track Settings")]
		public List<RaceTracks> raceTracks = new List<RaceTracks> ();
	[Header("Track Panel UI")]
		public Image trackpanelImage;
		public Image trackLockedImage;
		public Text trackNameText;
		public Text trackRaceType;
		public Text trackLaps;
		public Text trackOpponents;
		/// <summary>
		/// Filled from PlayerPrefs each frame while the track panel is open.
		/// </summary>
		public Text trackBestTime;
		public Button raceButton;
	[Header("Settings Panel UI")]
		public InputField playerNameField;
		public Slider soundVolumeSlider;
		public Toggle touchToggle;
		public Toggle tiltToggle;
	[Header("Loading Panel UI")]
		public Image loadPercentageBar;
		public Text loadPercentageText;
	[Header("Misc")]
		public bool shouldRotateVehicle = true;
		/// <summary>
		/// Degrees per second around the vertical axis, applied with Time.deltaTime; a value of 2
		/// turns the preview 2 degrees each second.
		/// </summary>
		public float rotateSpeed = 2f;
	#endregion
	#region Local Fields
		/// <summary>
		/// Index into menuVehicles of the previewed vehicle. While browsing it can differ from the
		/// confirmed choice in PlayerPrefs, which Back restores.
		/// </summary>
		private int playerVehicleIndex;
		/// <summary>
		/// Index into raceTracks of the shown track. Next and Prev change it without bounds, and
		/// Update clamps it.
		/// </summary>
		private int trackIndex;
		/// <summary>
		/// One-based position that AddRaceType maps to a RaceType. It is shared by all tracks and
		/// clamped to 1..5 each frame.
		/// </summary>
		private int raceIndex = 1;
		/// <summary>
		/// Holds a single rotation: the euler angles of the last vehicle in the list when
		/// InitializeVehicles ran. Every hidden vehicle is reset to it.
		/// </summary>
		private Vector3 initialRotation;
		private AsyncOperation async;
		private bool touch;
		private bool tilt;

		/// <summary>
		/// Latch for the out-of-money sequence: 0 lets it start, Update sets it to 1, and
		/// NoMoneyPause returns it to 0 when it ends.
		/// </summary>
		public int moneycomment;

	#endregion


		//for X-pad controll in menu
	public Text vehicleDescription;
	/// <summary>
	/// Looked up by name each time the Loading state is entered.
	/// </summary>
	public Text loadhint;

	public Text bleet;
	public GameObject bleetpic;
	/// <summary>
	/// Used as a frame counter, not as a control. Update subtracts 1 each frame, hides the message
	/// at 250 and shows a new one at 0. The Slider clamps its value to its own range, so that range
	/// must include both 0 and 500 for this cycle to run.
	/// </summary>
	private Slider BleetSlider;

	public int countX;
	public int countY;
	/// <summary>
	/// Edge detection for the D-pad. It is set on the first frame the axis is non-zero and cleared
	/// when the axis reads 0, so holding the pad steps only once.
	/// </summary>
	private bool X_isAxisInUse;
	private bool Y_isAxisInUse;



	/*
		Setup menu settings, initialize vehicles, prefs etc.
	*/
	void Start () 
	{

		Fader.Instance.FadeOut(1f);

		// Replaces any Inspector reference. Update writes to this text every frame, so the lookup
		// must succeed.
		vehicleDescription = GameObject.Find ("Currency2").GetComponent<Text> ();

		//bleet's text and pic
		bleet = GameObject.Find ("Bleeter").GetComponent<Text> ();
		bleetpic = GameObject.Find ("bleet_icon");
		// Hidden until the first ticker message is shown.
		bleetpic.active = false;
		YahCanvas = GameObject.Find ("Canvas");

		// Restores normal time in case the previous scene left it paused; the WaitForSeconds
		// delays in the coroutines below run on scaled time.
		Time.timeScale = 1f;
		// Currency must be loaded before the first Update, which displays it and checks it for the
		// out-of-money sequence.
		PlayerData.LoadCurrency ();

		// Shows the panel that matches the Inspector-set menuState.
		UpdateUIPanels ();
		// Merges the Inspector unlock flags with the saved ones before any panel content is drawn.
		CheckUnlockState ();

		InitializeVehicles ();
		// Loads volume, name and control type into the settings widgets before the settings panel
		// can be opened.
		LoadPreferenceValues ();

		Cursor.visible = true;
		//setup Bleeter slider
		// This must be assigned before the first Update, which reads it every frame.
		BleetSlider = GameObject.Find ("BleetSlide").GetComponent<Slider>();
	}

	/*
		Deactivates all menu vehicles not selected
	*/
	void InitializeVehicles()
	{
		// PlayerPrefs returns 0 for a missing key, so on first run the first vehicle is selected.
		playerVehicleIndex = LoadVehicleIndex ();
			for (int i = 0; i < menuVehicles.Count; i++) 
				{
					// Overwritten on every pass, so only the last vehicle's rotation is kept.
					initialRotation = menuVehicles[i].vehicle.transform.eulerAngles;
					// Hides every vehicle except the selected one. Update enforces the same rule
					// every frame afterwards.
					if(i != playerVehicleIndex)
						menuVehicles[i].vehicle.SetActive(false);
				}
	}

	/*
		Sets menu speficic settings and allows for keyboard in menu
	*/
	void Update () 
	{
			// Counts one step per frame, so the display time depends on frame rate. Starting from
			// 500, the message shows for 250 frames and the ticker stays blank for the next 250.
			BleetSlider.value = BleetSlider.value - 1;
			// Exact comparison works because whole steps from 500 land on 250 and 0 precisely.
			if(BleetSlider.value == 250)
			{
				//delete hint and picture
				bleetpic.active = false;
				bleet.text = string.Empty;
			}


			if(BleetSlider.value == 0)
			{
				// Integer Random.Range excludes its upper bound, so myCounter is 1..60. Every
				// value has a branch, so a message is shown on each roll.
				int myCounter = Random.Range(1, 61);
				if (myCounter == 1)
				{
					// Each branch plays the same sound, shows the icon, sets its message and
					// restarts the countdown at 500.
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@merkl42 \nThink you can just drive out of the #EU? Not on my watch!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 2)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@_bunny_ears \nHeard a rumour about a game called #Lorelai. Is it true?";
					BleetSlider.value = 500;
				}

				else if (myCounter == 3)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@bleeter_1999 \nI love to #Bleet!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 4)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@cartman93 \nScrew you guys, I'm going #home!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 5)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@d_drumpf \nBleeter is very fake news! #draintheswamp";
					BleetSlider.value = 500;
				}

				else if (myCounter == 6)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@4ngryb4ck3r \nWhere is #KinkyIsland ???";
					BleetSlider.value = 500;
				}

				else if (myCounter == 7)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@mike_hunt \nCome down to #HuntsRaceway. My track is a nice little earner! #cash";
					BleetSlider.value = 500;
				}

				else if (myCounter == 8)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@greenlight_guy_26 \nY r they relesing this game dumbsass drivors? load of #crap";
					BleetSlider.value = 500;
				}

				else if (myCounter == 9)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@t_cup \nCan you re-home a #kittycat? Please re-bleet and let me know!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 10)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@melberixuk \nVisit our website at www.Melberix.example for more #videogames!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 11)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@taurus \nWe and a handful of others are the closest thing to the #law around here.";
					BleetSlider.value = 500;
				}

				else if (myCounter == 12)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@da_real_sam_jackson \nReports of slithery creatures on an airplane bound for NYC!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 13)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@ovni_hunter_esp \nSomeone keeps calling me about unidentified flying eeb-jects! #aliens";
					BleetSlider.value = 500;
				}

				else if (myCounter == 14)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@rachel_baxter \nLearn to drive with Rachel Baxter, 83.7% pass rate! #drivingschool";
					BleetSlider.value = 500;
				}

				else if (myCounter == 15)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@larry1337 \nMore #roadworks in the city! It's becomming impossible to get around!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 16)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@r_branson \nLost my #wallet. Can you guys in the bleeter-verse keep an eye out please??";
					BleetSlider.value = 500;
				}

				else if (myCounter == 17)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@burt_rozinski_76 \nOne day, I will win The Blue Cup Challenge! Just you #waitandsee!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 18)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@beta_tester_77 \nJust saw that I got a tester credit, awesome! I love that game! #happy";
					BleetSlider.value = 500;
				}

				else if (myCounter == 19)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@printers4u \nWant the chance to win one cartridge of printer ink? Re-bleet to enter!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 20)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@irish_lotto \nThis weeks rollover jackpot is turty-tree-trillion! #lotto #playtoday";
					BleetSlider.value = 500;
				}

				else if (myCounter == 21)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@grumplex \nwhat are a bleeter an how do i yuse it? some1 pls help? #hastag";
					BleetSlider.value = 500;
				}

				else if (myCounter == 22)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@arnie \nCome with me if you want to #live! #bodybuilding #fitness #wellbeing";
					BleetSlider.value = 500;
				}

				else if (myCounter == 23)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@t1000 \nHave you seen this boy? #johnconnor";
					BleetSlider.value = 500;
				}

				else if (myCounter == 24)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@amy_has_a_namey \nLove love love the new shopping centre, we have a great #mayor!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 25)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@bet \nMe and my kids had a great day out at #silverspoon!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 26)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@jonty_mcdonald11 \nLove the new White Widow roller-coaster at #silverspoon!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 27)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@RacingLive \nBreaking: Plans to refurbish Infinity Stadium have stalled. Follow us for #updates!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 28)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@goodwin_john \nWe are #crowdfunding for urgent repairs to Goodwin Park on #quickstarter !!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 29)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@chris_jonez \nThe Blue Cup Challenge is in town!!! #epic";
					BleetSlider.value = 500;
				}

				else if (myCounter == 30)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@wallard66 \nEll-bloody-o Bleeter! Lovely day for a #walk with me dog, Gromoid! #upnorth #sunbloodyshine";
					BleetSlider.value = 500;
				}

				else if (myCounter == 31)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@leftymcbollock \nWho has the #balls to race at Sidewinder Gulch? It's barely constructed!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 32)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@din_viesel \nCheck out my new movie, The Car And The Curious. At movie theatres nation-wide!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 33)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@jelly_belly900 \nNoooo!! Pie production stopped at #AcneLabs. Now what am I going to eat??";
					BleetSlider.value = 500;
				}

				else if (myCounter == 34)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@lyns_e \nGoing to try and beat the #bluecupchallenge #ultimaterace wish me luck!!!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 35)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@jsterling \nDumbass Drivers, from the creators of The Slaughtering Grounds, available now!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 36)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@hot4u11 \nhi my name is brittany i got some hot photos if u want?? mail me hot_photos@mail.example";
					BleetSlider.value = 500;
				}

				else if (myCounter == 37)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@RidgeCountyPD \nKeep cars locked and valuables out of sight. Crime happens! #bevigilant";
					BleetSlider.value = 500;
				}

				else if (myCounter == 38)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@qwerty_mcqwertface \nGreat to see players get a bonus when they race in first person mode! #FPV #racing";
					BleetSlider.value = 500;
				}

				else if (myCounter == 39)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@driver_dave2000 \nReally impressed with the new improved track at Millenial Forest. Smooth and wide! #gold";
					BleetSlider.value = 500;
				}

				else if (myCounter == 40)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@doc_apocalypse \nWon a race at #AstridAcres with my experimental car! It runs on human-waste.. #poop #energy";
					BleetSlider.value = 500;
				}

				else if (myCounter == 41)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@c_spence \nI'm tempted, REAL tempted, to buy a Deluxe Trotter! #dinky #smelly";
					BleetSlider.value = 500;
				}

				else if (myCounter == 42)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@prof_douchebag \nChildren and gentlemen, ladies and cats! See with your eyes my new TV show this night on #Fex!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 43)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@giselle333 \nMy boyfriend bought a Powasaki! Nearly got himself killed! #fixmycar";
					BleetSlider.value = 500;
				}

				else if (myCounter == 44)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@Powasaki_Japan \nWe have begin #recall on new model (by steering fault). Please give contact of your dealer.";
					BleetSlider.value = 500;
				}

				else if (myCounter == 45)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@HanleyMotors \nHanley fans! Re-bleet this for your chance to #win a Hanley Motors t-shirt! #competition";
					BleetSlider.value = 500;
				}

				else if (myCounter == 46)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@captain_fisheye \nSail the Pacific coast in style, with me, Captain Fisheye! 24/7 captain 4 hire #luxuryboat";
					BleetSlider.value = 500;
				}

				else if (myCounter == 47)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@widget_ear_games \n93% off The Crackwell Legacy all this week! #discount #crack #well #legacy";
					BleetSlider.value = 500;
				}

				else if (myCounter == 48)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@francisco_manperson \nNew #podcast! This week I interview Jason Boggs about his #movie 'American Pewdie Pie'.";
					BleetSlider.value = 500;
				}

				else if (myCounter == 49)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@emily_blunt \nI find the term 'dumbass' offensive! #naturally #stupid #drivers #pc";
					BleetSlider.value = 500;
				}

				else if (myCounter == 50)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@metacritic424 \nLatest #reviews! Mud Rally [8/10], Need For Mild Acceleration [6/10], Dumbass Drivers [2/10]";
					BleetSlider.value = 500;
				}

				else if (myCounter == 51)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@doc_brown \nNow YOU can reach 88mph with Dr. E. Brown Enterprises new formula 'Nitrous Oxide'! #N2O";
					BleetSlider.value = 500;
				}

				else if (myCounter == 52)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@lorde_99 \nFeelin' good on a Wednesday! Sparklin' dots, gimme the hope to go ohh-n! Ja ja ja. #hungergames";
					BleetSlider.value = 500;
				}

				else if (myCounter == 53)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@bort_simpson \nI'm looking for a Huw. G. Rection, has anyone seen a Huw G. Rection? #aycaramba";
					BleetSlider.value = 500;
				}

				else if (myCounter == 54)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@coolguy735 \nJust did a few laps at Sidewinder Gulch...nearly destroyed my car, drivers beware! #rough";
					BleetSlider.value = 500;
				}

				else if (myCounter == 55)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@j_button \nKitted my car out with Doc Brown's #N20... that stuff is some kind of rocket fuel!! #wow";
					BleetSlider.value = 500;
				}

				else if (myCounter == 56)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@piper555 \nCan't believe I'm roaming around with my own pre-war #relic! Full story in Publick Occurrences!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 57)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@b_gummer \nDoing what I can with what I got. So can you, by joining my Survival School today! #prepared";
					BleetSlider.value = 500;
				}

				else if (myCounter == 58)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@p_t_danver \nI am outraged about something, so I will share it on #Bleeter, rather than take any action!";
					BleetSlider.value = 500;
				}

				else if (myCounter == 59)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@floyd3223 \nbig game 2day! come on ashworth #antelopes! we can't afford to lose :) #city #stadium #days";
					BleetSlider.value = 500;
				}

				else if (myCounter == 60)
				{
					SoundManager.instance.PlaySound ("bleet_sound1");
					bleetpic.active = true;
					bleet.text = "@filmstop_dotcom \nLatest #movies! 2 Slow 2 Spurious [5/10], Cardigans Of The Galaxy [7/10], Trans-farmers [6/10]";
					BleetSlider.value = 500;
				}

			}



				//MENU KEYS
				if (!vehicleSelection.active && !trackSelection.active && !settingsPanel.active && menuState != MenuState.Loading) {
					// Main panel only: no sub-panel open and not loading. Y or Fire9 calls Back,
					// which quits the application from Main.
					if (Input.GetButtonDown ("Fire9") || Input.GetKeyDown(KeyCode.Y))
						Back();
				}
				if (!vehicleSelection.active && !trackSelection.active && !settingsPanel.active && menuState != MenuState.Loading) {
					// X or Fire7 opens vehicle selection. The vehicle panel checks below use other
					// keys, so this same press cannot also act on the panel it opens.
					if (Input.GetButtonDown ("Fire7") || Input.GetKeyDown(KeyCode.X))
						ToVehicleSelection();
				}
				if (!vehicleSelection.active && !trackSelection.active && !settingsPanel.active && menuState != MenuState.Loading) {
					// A or Fire5 opens track selection. The track panel checks use B and X, not A.
					if (Input.GetButtonDown ("Fire5") || Input.GetKeyDown(KeyCode.A))
						ToTrackSelection();
				}
				if (!vehicleSelection.active && !trackSelection.active && !settingsPanel.active && menuState != MenuState.Loading) {
					// B or Fire6 opens settings. The settings check only listens for Fire9.
					if (Input.GetButtonDown ("Fire6") || Input.GetKeyDown(KeyCode.B))
						ToSettings();
				}
				//VEHICLE SELECTION
				if (vehicleSelection.active && !trackSelection.active && !settingsPanel.active) {
					// On the vehicle panel, A buys the vehicle if it is locked and affordable,
					// refuses with a sound if it is locked and too expensive, and otherwise
					// confirms the selection.
					if (Input.GetButtonDown ("Fire5") || Input.GetKeyDown(KeyCode.A)) {
					// vehicleLockedImage.enabled mirrors the current vehicle's locked state, as
					// set by the previous UpdateUIElements call. A balance equal to the price is
					// enough to buy.
					if (PlayerData.currency >= menuVehicles [playerVehicleIndex].price && vehicleLockedImage.enabled) {
						PlayerData.DeductCurrency (menuVehicles [playerVehicleIndex].price);
						PlayerData.Unlock (menuVehicles [playerVehicleIndex].name);
						SoundManager.instance.PlaySound ("comeon1");

						// Purchases are counted in PlayerPrefs, and the achievement is set only
						// when the count becomes exactly 5; the fifth purchase moves it from 4 to
						// 5. BuyVehicle repeats the same steps.
						PlayerPrefs.SetInt ("Ach_Cars", PlayerPrefs.GetInt ("Ach_Cars") + 1);
												if (PlayerPrefs.GetInt ("Ach_Cars") == 5) {
							SteamUserStats.SetAchievement ("ACH_ALL_CARS");
							SteamUserStats.StoreStats ();
						}

						// Re-reads the saved flags into menuVehicles so the next UpdateUIElements
						// shows the select button instead of the buy button.
						CheckUnlockState ();
					}
					else if (PlayerData.currency <= menuVehicles [playerVehicleIndex].price && vehicleLockedImage.enabled)
					{
						// Range(1,4) gives 1..3, picking one of three refusal sounds.
						int myNum = Random.Range(1,4);
										if (myNum == 1)
										{
							SoundManager.instance.PlaySound ("nuuh1");
										}
										else if (myNum == 2)
										{
							SoundManager.instance.PlaySound ("no1");
										}
										else if (myNum == 3)
										{
							SoundManager.instance.PlaySound ("nope1");
										}


						Debug.Log("You don't have enough currency to buy this vehicle!");
					}
					else
						SelectVehicle();
				}
				}
				// B leaves the vehicle panel through Back, which reloads the saved index and
				// discards any vehicle browsed but not confirmed.
				if (vehicleSelection.active && !trackSelection.active && !settingsPanel.active) {
					if (Input.GetButtonDown ("Fire6") || Input.GetKeyDown(KeyCode.B))
						Back();
				}
				// Fire9 leaves settings through Back, which is where the settings are saved.
				if (!vehicleSelection.active && !trackSelection.active && settingsPanel.active) {
					if (Input.GetButtonDown ("Fire9"))
						Back();
				}
				//TRACKS SELECTION
				if (!vehicleSelection.active && trackSelection.active && !settingsPanel.active) {
					if (Input.GetButtonDown ("Fire6") || Input.GetKeyDown(KeyCode.B))
						Back();
				}
				if (!vehicleSelection.active && trackSelection.active && !settingsPanel.active) {
					// X on the track panel starts the race unless the lock image is showing.
					if (Input.GetButtonDown ("Fire7") || Input.GetKeyDown(KeyCode.X)) {
					// Checks the lock image rather than the track's unlocked flag.
					// UpdateUIElements keeps the two in step every frame.
					if (trackLockedImage.enabled)
					{
						int myNum = Random.Range(1,4);
										if (myNum == 1)
										{
							SoundManager.instance.PlaySound ("nuuh1");
										}
										else if (myNum == 2)
										{
							SoundManager.instance.PlaySound ("no1");
										}
										else if (myNum == 3)
										{
							SoundManager.instance.PlaySound ("nope1");
										}
					}
					else
						LoadTrack();
				}
				}
				
				// Runs in any state once the balance is below 1. The latch stops the sequence from
				// restarting each frame while NoMoneyPause runs.
				if (PlayerData.currency < 1 && moneycomment ==0)
				{
					moneycomment ++;
					SoundManager.instance.PlaySound ("outofmoney1");
					Fader.Instance.FadeIn(1f);
					StartCoroutine (NoMoneyPause());
					
				}




				// The vehicle description is cleared whenever the vehicle panel is hidden, so it does
				// not linger on other panels.
				if (vehicleSelection.active == false)
									vehicleDescription.text = string.Empty;


				// Next and Prev change the indices without bounds, and these clamps bring them
				// back before UpdateUIElements indexes the lists. With 10 vehicles, Next on the
				// last gives 10, which clamps to 9. An empty list would give an upper bound of -1,
				// so both lists need entries.
				playerVehicleIndex = Mathf.Clamp (playerVehicleIndex, 0, menuVehicles.Count - 1);
				trackIndex = Mathf.Clamp (trackIndex, 0, raceTracks.Count - 1);
				// Catches raceIndex after AddRaceType steps past an end; 6 becomes 5 on the next
				// frame.
				raceIndex = Mathf.Clamp (raceIndex, 1, 5);
				raceTracks [trackIndex].opponents = Mathf.Clamp (raceTracks [trackIndex].opponents, 0, 5);
				raceTracks [trackIndex].laps = Mathf.Clamp (raceTracks [trackIndex].laps, 1, 1000);
				// N0 adds thousands separators and drops decimals; in an English culture 12500
				// shows as "12,500".
				currency.text = "£ " + PlayerData.currency.ToString ("N0");

				
				// Refreshes the open panel's content every frame, after the clamps above.
				UpdateUIElements ();

			//keyboard previews
			if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			// The left arrow steps back in whichever list the current state browses. In other
			// states Prev only plays a sound.
			Prev ();
		}

					// Steps once per press of the D-pad. An index changed here is clamped on the
					// next frame.
					if (Input.GetAxisRaw ("DpadX") != 0 && X_isAxisInUse == false)
				{
					// Only exact values of 1 and -1 step the list; any other non-zero reading
					// still sets the latch.
					if(Input.GetAxisRaw ("DpadX") == 1)
					{
						countX ++;
						Next();
					}
					else if(Input.GetAxisRaw ("DpadX") == -1)
					{
						countX --;
						Prev();
					}
					
					X_isAxisInUse = true;
				}
				
				// Re-arms the D-pad once the axis returns to rest.
				if(Input.GetAxisRaw("DpadX") == 0)
				{
					X_isAxisInUse = false;
				}

					if (Input.GetKeyDown (KeyCode.RightArrow)) {
			Next ();
		}
					// Escape works in every state, including Loading, where Back has no case and
					// only re-applies the panels.
					if (Input.GetKeyDown (KeyCode.Escape)) {
			Back();
		}
		


				//Vehicle Preview Panel
		for (int i = 0; i < menuVehicles.Count; i++) {
			// Applied every frame so the preview follows playerVehicleIndex. Hidden vehicles
			// return to initialRotation, so a vehicle shown again starts from that angle.
			if (i != playerVehicleIndex) {
				menuVehicles [i].vehicle.SetActive (false);
				//set initial rotation of menu vehicle
				menuVehicles [i].vehicle.transform.eulerAngles = initialRotation;
			} else {
						menuVehicles [i].vehicle.SetActive (true);
						// Rotation accumulates only on the visible vehicle, in degrees scaled by
						// frame time.
						if (shouldRotateVehicle)
							menuVehicles [i].vehicle.transform.Rotate (Vector3.up * rotateSpeed * Time.deltaTime);
			}
		}
	}




		/// <summary>
		/// Deletes every PlayerPrefs key, then logs the time before and after a one-second wait on
		/// scaled time.
		/// </summary>
		IEnumerator TotalWin2 ()
		{
			PlayerPrefs.DeleteAll ();
			print(Time.time);
			yield return new WaitForSeconds(1);
			print(Time.time);
	
		}
	
		/// <summary>
		/// Started by Update when the balance falls below 1. It clears player data at once and
		/// again after 5 seconds of scaled time, then restores unlock flags, fades back and
		/// re-opens the latch.
		/// </summary>
		IEnumerator NoMoneyPause ()
		{
		PlayerData.ClearData();
		
		print(Time.time);
		yield return new WaitForSeconds(5);
		print(Time.time);
		PlayerData.ClearData();
		// Any flag still true in memory is written back to PlayerPrefs here, so unlocks from this
		// session survive the reset.
		CheckUnlockState();
		
		Fader.Instance.FadeOut(5f);
		// Re-arms the out-of-money check. If the balance is still below 1, the sequence starts
		// again on the next frame.
		moneycomment = 0;

		
		PlayerPrefs.SetInt ("HasPlayed01", 1);
		// Writes the prefs to disk at once, so the cleared data and the flag persist even if the
		// game closes next.
		PlayerPrefs.Save ();
		}

	/*
		Handles UI panel states in the menu
	*/
	void UpdateUIPanels()
	{
		// For every state except Loading, exactly one of the four panels is active. Loading hides
		// all four and shows loadingPanel if it is assigned. Only visibility changes here;
		// UpdateUIElements fills in the content.
		switch (menuState) 
		{
		case MenuState.Main:
			mainPanel.SetActive (true);
			vehicleSelection.SetActive (false);
			trackSelection.SetActive (false);
			settingsPanel.SetActive (false);

			break;
		case MenuState.VehicleSelection:
			mainPanel.SetActive (false);
			vehicleSelection.SetActive (true);
			trackSelection.SetActive (false);
			settingsPanel.SetActive (false);

			break;
		case MenuState.TrackSelection:
			mainPanel.SetActive (false);
			vehicleSelection.SetActive (false);
			trackSelection.SetActive (true);
			settingsPanel.SetActive (false);
			break;
		case MenuState._Settings:
			mainPanel.SetActive (false);
			vehicleSelection.SetActive (false);
			trackSelection.SetActive (false);
			settingsPanel.SetActive (true);
			break;
		case MenuState.Loading:
			mainPanel.SetActive (false);
			vehicleSelection.SetActive (false);
			trackSelection.SetActive (false);
			settingsPanel.SetActive (false);
			// The loading panel is activated before the hint lookup below because GameObject.Find
			// returns only active objects.
			if(loadingPanel)
				loadingPanel.SetActive (true);

			
			//HINT generator v0.2
			loadhint = GameObject.Find ("DasHint").GetComponent<Text> ();
					// Range(1, 28) gives 1..27, and each value has a hint. Re-entering Loading,
					// for example through Back, rolls a new hint.
					int hintNumber = Random.Range (1, 28);
					if (hintNumber == 1) {
				loadhint.text = "Tap F (or Y button) to repair some damage for a small fee!";
					}
					else if (hintNumber == 2) {
				loadhint.text = "Any remaining damage will incur a repair cost at the end of a race!";
					}
					else if (hintNumber == 3) {
				loadhint.text = "Some vehicles can drift by tapping the brake before a corner!";
					}
					else if (hintNumber == 4) {
				loadhint.text = "Some cars will fly - some will drop like a brick!";
					}
					else if (hintNumber == 5) {
				loadhint.text = "Collisions with other racers causes only damage and delays!";
					}
					else if (hintNumber == 6) {
				loadhint.text = "A Deathclaw is a deadly wasteland creature that isn't in this game.";
					}
					else if (hintNumber == 7) {
				loadhint.text = "Some tracks are old & rough - keep an eye on your damage!";
					}
					else if (hintNumber == 8) {
				loadhint.text = "Some drivers may try to avoid you, others will go through you...";
					}
					else if (hintNumber == 9) {
				loadhint.text = "You might need to choose the right car for the right track!";
					}
					else if (hintNumber == 10) {
				loadhint.text = "Looking for perks and mods? Well tough shit, there aren't any.";
					}
					else if (hintNumber == 11) {
				loadhint.text = "Junkie Brush hesitantly provided the music for this AAA game.";
					}
					else if (hintNumber == 12) {
				loadhint.text = "Watch your cashflow - lose all your money and yoouu'rree ooutta heere!!";
					}
					else if (hintNumber == 13) {
				loadhint.text = "Plug in an Xbox controller for an authentic 2001 console experience!";
					}
					else if (hintNumber == 14) {
				loadhint.text = "The sequel is already planned...Uh-oh!";
					}
					else if (hintNumber == 15) {
				loadhint.text = "Some racers encounter weak spots - use this to your advantage!";
					}
					else if (hintNumber == 16) {
				loadhint.text = "Positions can fluctuate, so it's worth racing through to the end!";
					}
					else if (hintNumber == 17) {
				loadhint.text = "Be careful, there's a repair fee to pay when you wreck your car!";
					}
					else if (hintNumber == 18) {
				loadhint.text = "Can you beat The Blue Cup Challenge?";
					}
					else if (hintNumber == 19) {
				loadhint.text = "Have you made it across The Cliffs?";
					}
					else if (hintNumber == 20) {
				loadhint.text = "Most winning positions have a cash prize!";
					}
					else if (hintNumber == 21) {
				loadhint.text = "Missions mean you'll need to keep an eye on the clock!";
					}
					else if (hintNumber == 22) {
				loadhint.text = "Visit our website at www.Melberix.example!";
					}
					else if (hintNumber == 23) {
				loadhint.text = "Thanks for playing Dumbass Drivers!";
					}
					else if (hintNumber == 24) {
				loadhint.text = "See the Steam Community Guide for additional hints & tips!";
					}
					else if (hintNumber == 25) {
				loadhint.text = "Watch out for uneven terrain, jumps and other obstacles!";
					}
					else if (hintNumber == 26) {
				loadhint.text = "When a level loads, you'll see a silly text on the... oh. It's this.";
					}
					else if (hintNumber == 27) {
				loadhint.text = "Use nitro to take the lead or boost yourself back into the race!";
					}


			break;
		}
	}
	IEnumerator LittleWait ()
	{
		// Logs the time, waits 13 seconds of scaled time and logs again; nothing else changes.
		print(Time.time);
		yield return new WaitForSeconds(13);
		print(Time.time);
	}

	/*
		Handles display of menu vehicles and race tracks
	*/
	void UpdateUIElements()
	{
		// Called every frame. Only VehicleSelection, TrackSelection and _Settings have cases, so
		// Main and Loading get no content updates here.
		switch (menuState) 
		{
		case MenuState.VehicleSelection:
					vehicleName.text = menuVehicles[playerVehicleIndex].name;
							// Descriptions are picked by exact match on the display name. Any name
							// not listed, including one with different spacing, gets an empty
							// description.
							if(vehicleName.text == "Dennis Hopper")
									vehicleDescription.text = "Designed for suburbia, The Hopper lacks any real speed but has good grip & excellent steering. It's your first car!";
							else if(vehicleName.text == "Dinky - Deluxe Trotter")
									vehicleDescription.text = "Quite a nippy little urban car with good steering. Dinky finally built a car almost worth racing. Almost.";
							else if(vehicleName.text == "Chemtrail 2000")
									vehicleDescription.text = "An entry level race car, the Chemtrail 2000 has a good reputation for speed, handling and winning. A popular choice!";
							else if(vehicleName.text == "Hella TXT")
									vehicleDescription.text = "A fine blue car with good speed and handling and not even that expensive makes the TXT a valuable car for any racer!";
							else if(vehicleName.text == "Gribble - RTT")
									vehicleDescription.text = "Despite some traction issues, a strong top speed makes it a reliable racing car! Gribble's reputation earned some XP.";
							else if(vehicleName.text == "Dodgson Vaper")
									vehicleDescription.text = "The original Dodgson is a nice car with good acceleration and torque. But its traction is somewhat left to be desired!";
							else if(vehicleName.text == "Dodgson - Turboid")
									vehicleDescription.text = "A powerful engine, light weight and firm grip make the Dodgson name a racer's favourite. We got a Dodgson here!";
							else if(vehicleName.text == "Hanley Motors - Bluebird")
									vehicleDescription.text = "Quick off the mark & impressive top speed! Some steering limitations make it popular only with seasoned veterans.";
							else if(vehicleName.text == "DeWolf - Roadstag")
									vehicleDescription.text = "It's loud and it's mean, a real champion machine. But all that power and performance comes at the cost of weight.";
							else if(vehicleName.text == "Powasaki - Predator")
									vehicleDescription.text = "The elite exploit the extremes of the Powasaki range. Super speed & light-weight - the Predator does not stick around!";
							else
									vehicleDescription.text = string.Empty;




					// Each bar fills to the stat over 100; a braking value of 60 fills the bar to
					// 0.6.
					topSpeed_StatBar.fillAmount = menuVehicles [playerVehicleIndex].topSpeed / 100;
					acceleration_StatBar.fillAmount = menuVehicles [playerVehicleIndex].acceleration/ 100;
					handling_StatBar.fillAmount = menuVehicles [playerVehicleIndex].handling/ 100;
					braking_StatBar.fillAmount = menuVehicles [playerVehicleIndex].braking/ 100;
					// Sets vehicleLockedImage.enabled, which Update's A-key branch reads to choose
					// between buying and selecting.
					if(menuVehicles [playerVehicleIndex].unlocked == true)
					{
							selectButton.gameObject.SetActive (true);
							buyButton.gameObject.SetActive (false);
							vehicleLockedImage.enabled = false;
							vehiclePrice.text = string.Empty;
					}
					else
					{
							selectButton.gameObject.SetActive (false);
							buyButton.gameObject.SetActive (true);
							vehicleLockedImage.enabled = true;
							// Shows the price only while the vehicle is locked; owned vehicles
							// show an empty price.
							vehiclePrice.text ="£ "+menuVehicles [playerVehicleIndex].price.ToString("N0");
					}
			break;
		case MenuState.TrackSelection:
			// The panel states are re-applied every frame while browsing tracks; the settings
			// panel is not touched here.
			mainPanel.SetActive (false);
			vehicleSelection.SetActive (false);
			trackSelection.SetActive (true);
			//Track
					trackpanelImage.sprite = raceTracks [trackIndex].trackImage;
					trackNameText.text = raceTracks [trackIndex].trackName;

					// Each known track name has one text for unlocked and one for locked, chosen
					// by exact name match and the lock image. Names not listed fall back to the
					// race type's enum name.
					if (trackNameText.text == "Hunt's Raceway" && trackLockedImage.enabled == false)
						trackRaceType.text = "A building site has become a temporary raceway and you are invited! Can you beat the builders on this sandy and uneven oval course? \n \nLaps: 9 (Avg. 15 seconds per lap) \nDistance: 0.9km \nDifficulty: Easy (Racers: 6) \n1st: £1000 + New track";
					else if (trackNameText.text == "Hunt's Raceway" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Millennial Forest" && trackLockedImage.enabled == false)
						trackRaceType.text = "A scenic outdoor area with a ruddy great figure of 8 racetrack in the middle of it! But forget the scenery and keep your eyes on the prize!  \n \nLaps: 6 (Avg. 35 seconds per lap) \nDistance: 2.8km \nDifficulty: Easy (Racers: 6) \n1st: £2000 + New track";
					else if (trackNameText.text == "Millennial Forest" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Madden Valley " && trackLockedImage.enabled == false)
						trackRaceType.text = "A bendy road twists and turns through the mountains, perfect for racing on! Stick to the road if you can and fight for 1st place!  \n \nLaps: 3 (Avg. 50 seconds per lap) \nDistance: 6.7km \nDifficulty: Easy (Racers: 6) \n1st: £1500 + New track";
					else if (trackNameText.text == "Madden Valley " && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Ashworth City" && trackLockedImage.enabled == false)
						trackRaceType.text = "Tight corners and long straights can be found in the city but it will take discipline with the brake to weave your way to victory!  \n \nLaps: 3 (Avg. 75 seconds per lap) \nDistance: 5.1km \nDifficulty: Easy (Racers: 6) \n1st: £2500 + New mission";
					else if (trackNameText.text == "Ashworth City" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Medical Emergency" && trackLockedImage.enabled == false)
						trackRaceType.text = "A mountain climber needs immediate medical attention! Get them off the mountain and to the hospital as quick & safely as you can!  \n \nLaps: N/A (Beat the clock) \nDistance: 5.4km \nDifficulty: Easy (Racers: N/A) \n1st: £1500 + New track";
					else if (trackNameText.text == "Medical Emergency" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Grim's Ditch " && trackLockedImage.enabled == false)
						trackRaceType.text = "This long and thin causeway cut into the hills is known for its dangerous rocks, pile-ups and problems - so be wary as you race!  \n \nLaps: 9  (Avg. 25 seconds per lap) \nDistance: 2.3km \nDifficulty: Medium (Racers: 6) \n1st: £2000 + New track";
					else if (trackNameText.text == "Grim's Ditch " && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Dinky Island" && trackLockedImage.enabled == false)
						trackRaceType.text = "A sandy tropical paradise, this ocean drive around Dinky Island isn't as chillaxed as it may appear, watch out for those crazy chicanes!  \n \nLaps: 3  (Avg. 90 seconds per lap) \nDistance: 7.8km \nDifficulty: Medium (Racers: 8) \n1st: £2500 + New track";
					else if (trackNameText.text == "Dinky Island" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Acne Labs" && trackLockedImage.enabled == false)
						trackRaceType.text = "This abandoned warehouse has been turned into a temporary race...bowl. It will drive you round the bend, quite literally!  \n \nLaps: 12  (Avg. 10 seconds per lap) \nDistance: 0.3km \nDifficulty: Medium (Racers: 6) \n1st: £1000 + New track";
					else if (trackNameText.text == "Acne Labs" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Sidewinder Gulch" && trackLockedImage.enabled == false)
						trackRaceType.text = "A forgotten canyon is having a racetrack constructed... Most of it is complete, but they haven't finished removing all the rocks yet...  \n \nLaps: 3  (Avg. 180 seconds per lap) \nDistance: 12.6km \nDifficulty: Hard (Racers: 6) \n1st: £5000 + New mission";
					else if (trackNameText.text == "Sidewinder Gulch" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Tornado Chasers" && trackLockedImage.enabled == false)
						trackRaceType.text = "Your car is kitted out with meteorological tech. But only the most competent drivers can keep up with the eye of the storm and get the data!   \n \nLaps: N/A  (Beat the clock) \nDistance: 6.6km \nDifficulty: Medium (Racers: N/A) \n1st: £1500 + New track";
					else if (trackNameText.text == "Tornado Chasers" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Infinity Stadium" && trackLockedImage.enabled == false)
						trackRaceType.text = "The stadium was the making of many legends in its heyday but has fallen into dis-repair. Some speed demons still meet up & make the most of it!   \n \nLaps: 6  (Avg. 50 seconds per lap) \nDistance: 7.0km \nDifficulty: Medium (Racers: 8) \n1st: £2500 + New track";
					else if (trackNameText.text == "Infinity Stadium" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Pacific Rim" && trackLockedImage.enabled == false)
						trackRaceType.text = "A smooth route that winds its way down from high cliffs to the Pacific ocean below and then back up again, a great drive with great views!  \n \nLaps: 3  (Avg. 90 seconds per lap) \nDistance: 8.4km \nDifficulty: Hard (Racers: 8) \n1st: £3000 + New track";
					else if (trackNameText.text == "Pacific Rim" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "King's Quarry" && trackLockedImage.enabled == false)
						trackRaceType.text = "A short track built on an old gravel pit that harkens back to Hunt's Raceway but with more speed, inclines & miserable weather. Hold on tight!  \n \nLaps: 12  (Avg. 10 seconds per lap) \nDistance: 1.1km \nDifficulty: Medium (Racers: 8) \n1st: £2000 + New track";
					else if (trackNameText.text == "King's Quarry" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Ljungqvist Lake" && trackLockedImage.enabled == false)
						trackRaceType.text = "Somewhere in the icy tundra sits this flat track laid out on a frozen lake. Good conditions mean this should be a speedy course for any driver!  \n \nLaps: 6  (Avg. 30 seconds per lap) \nDistance: 4.8km \nDifficulty: Medium (Racers: 8) \n1st: £1500 + New mission";
					else if (trackNameText.text == "Ljungqvist Lake" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Emergency Landing" && trackLockedImage.enabled == false)
						trackRaceType.text = "An engine fire causes an emergency descent to a small airstrip where 127 souls depend on you to reach them with the fire extinguishing equipment!  \n \nLaps: N/A  (Beat the clock) \nDistance: 3.9km \nDifficulty: Medium (Racers: N/A) \n1st: £2000 + New track";
					else if (trackNameText.text == "Emergency Landing" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Goodwin Park" && trackLockedImage.enabled == false)
						trackRaceType.text = "A popular but aging raceway now owned and run by enthusiasts - who have made a few of their own 'high-flying' additions to the original design!  \n \nLaps: 6  (Avg. 40 seconds per lap) \nDistance: 4.8km \nDifficulty: Medium (Racers: 8) \n1st: £2500 + New track";
					else if (trackNameText.text == "Goodwin Park" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "The Western Run" && trackLockedImage.enabled == false)
						trackRaceType.text = "A large oval on the outskirts of the city has become known as The Western Run. It's all about the fastest cars, speeding & staying in 1st place!  \n \nLaps: 9  (Avg. 30 seconds per lap) \nDistance: 4.5km \nDifficulty: Medium (Racers: 8) \n1st: £2000 + New track";
					else if (trackNameText.text == "The Western Run" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Astrid Acres" && trackLockedImage.enabled == false)
						trackRaceType.text = "Hidden deep within a forest sits a grassy track with plenty of adventure along the way! Speed and handling will be essential to winning this race!  \n \nLaps: 3  (Avg. 30 seconds per lap) \nDistance: 5.2km \nDifficulty: Hard (Racers: 8) \n1st: £4000 + New track";
					else if (trackNameText.text == "Astrid Acres" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Silverspoon" && trackLockedImage.enabled == false)
						trackRaceType.text = "The Silvermines raceway is affecionately known as Silverspoon. It's perculiar shape takes drivers on a strong left turn but allows for speed. \n \nLaps: 6  (Avg. 60 seconds per lap) \nDistance: 5.8km \nDifficulty: Hard (Racers: 8) \n1st: £2500 + New mission";
					else if (trackNameText.text == "Silverspoon" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "Blue Cup Challenge" && trackLockedImage.enabled == false)
						trackRaceType.text = "The Blue Cup Challenge is in town! Only the best of the best will make it through this haphazard course and claim the ultimate cash prize! \n \nLaps: N/A (Beat the clock) \nDistance: 20km \nDifficulty: Hard (Racers: N/A) \n1st: £10000 + Retirement";
					else if (trackNameText.text == "Blue Cup Challenge" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "The Gorge" && trackLockedImage.enabled == false)
						trackRaceType.text = "Many have tried to jump the gorge. One man tried to do it on a skateboard, d'oh! But it's not only speed that will get you safely across... \n \nDistance: 1.8km (Beat the clock) \nAir Scare: 200ft max \nReward: £750 + New challenge";
					else if (trackNameText.text == "The Gorge" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "The Bridge" && trackLockedImage.enabled == false)
						trackRaceType.text = "Hurry, the bridge is opening! Many years ago two brother's made it across, but will you have the control and style to do it for yourself? \n \nDistance: 2.1km (Beat the clock) \nAir Scare: 50ft max \nReward: £500 + New challenge";
					else if (trackNameText.text == "The Bridge" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;

					else if (trackNameText.text == "The Cliffs" && trackLockedImage.enabled == false)
						trackRaceType.text = "There's no going back now. Two women once drove their car over the cliffs, but was their liberating leap really the end of it all? \n \nDistance: 4.2km (Beat the clock) \nAir Scare: 150ft max \nReward: £2500";
					else if (trackNameText.text == "The Cliffs" && trackLockedImage.enabled == true)
						trackRaceType.text = "Unlock this track for the juicy details!" ;



					else
						trackRaceType.text = raceTracks [trackIndex].raceType.ToString ();


					// These values are already clamped by Update, so they show what LoadTrack will
					// save.
					trackLaps.text = raceTracks [trackIndex].laps.ToString ();
					trackOpponents.text = raceTracks [trackIndex].opponents.ToString ();
					// The key is BestTime followed by the scene name. GetString returns an empty
					// string when nothing is saved, so the field stays blank until a time is
					// recorded.
					trackBestTime.text = PlayerPrefs.GetString("BestTime"+raceTracks[trackIndex].sceneName);
					// The race button is clickable only for unlocked tracks; the X-key path checks
					// the lock image instead.
					if(raceTracks [trackIndex].unlocked == true)
					{
								trackLockedImage.enabled = false;
								raceButton.interactable = true;
					}
					else
					{
								trackLockedImage.enabled = true;
								raceButton.interactable = false;
					}
			break;
		// Applies the slider to AudioListener.volume every frame for live feedback; the value is
		// saved only when leaving through Back.
		case MenuState._Settings:
			if(soundVolumeSlider)
				AudioListener.volume = soundVolumeSlider.value;
			// Keeps the two toggles exclusive. If both are on, touch wins because it is checked
			// first and turns tilt off.
			if(touchToggle.isOn)
				tiltToggle.isOn = false;
			if(tiltToggle.isOn)
				touchToggle.isOn = false;
			break;

		}
			
	}

	/*
		MENU SCENE NAVIGATION CALLS
	*/
	public void ToMainArea()
	{
		// Each navigation call plays its sound first, so PlayButtonSFX still sees the panel that
		// was open, then sets the state and re-applies the panels.
		PlayButtonSFX ();
		menuState = MenuState.Main;
		UpdateUIPanels ();
	}

	public void ToVehicleSelection()
	{
		PlayButtonSFX ();
		menuState = MenuState.VehicleSelection;
		UpdateUIPanels ();
	}
	public void ToTrackSelection()
	{
		PlayButtonSFX ();
		menuState = MenuState.TrackSelection;
		UpdateUIPanels ();
	}
	public void ToSettings()
	{
		PlayButtonSFX ();
		menuState = MenuState._Settings;
		UpdateUIPanels ();
	}

	/// <summary>
	/// Button version of Update's A-key purchase. It has no lock check; UpdateUIElements shows the
	/// buy button only for locked vehicles.
	/// </summary>
	public void BuyVehicle()
	{
		// A balance equal to the price is enough, since the check is greater-or-equal.
		if (PlayerData.currency >= menuVehicles [playerVehicleIndex].price) 
		{
			PlayerData.DeductCurrency (menuVehicles [playerVehicleIndex].price);
			PlayerData.Unlock (menuVehicles [playerVehicleIndex].name);
			SoundManager.instance.PlaySound ("comeon1");

			PlayerPrefs.SetInt ("Ach_Cars", PlayerPrefs.GetInt ("Ach_Cars") + 1);
					if (PlayerPrefs.GetInt ("Ach_Cars") == 5) {
				SteamUserStats.SetAchievement ("ACH_ALL_CARS");
			SteamUserStats.StoreStats ();
			}
			CheckUnlockState ();
		}
		else
		{
			// Range(1,4) picks one of three refusal sounds.
			int myNum = Random.Range(1,4);
			if (myNum == 1)
			{
				SoundManager.instance.PlaySound ("nuuh1");
			}
			else if (myNum == 2)
			{
				SoundManager.instance.PlaySound ("no1");
			}
			else if (myNum == 3)
			{
				SoundManager.instance.PlaySound ("nope1");
			}


			Debug.Log("You don't have enough currency to buy this vehicle!");
		}
	}
	public void SelectVehicle()
	{
		// Saves before Back so that Back's LoadVehicleIndex returns the new choice. In the other
		// order, the old vehicle would be restored.
		SaveVehicleIndex (playerVehicleIndex);
		Back ();
	}
	/// <summary>
	/// Has no bounds check; Update clamps the index on its next pass, so stepping past the last
	/// item stays on it.
	/// </summary>
	public void Next()
	{
		PlayButtonSFX ();
		switch(menuState)
		{
		case MenuState.VehicleSelection:
			playerVehicleIndex++;
			break;
		case MenuState.TrackSelection:
			trackIndex++;
			break;
		}
	}
	/// <summary>
	/// Stepping below the first item gives -1, which Update clamps back to 0.
	/// </summary>
	public void Prev()
	{
		PlayButtonSFX ();
		switch(menuState)
		{
		case MenuState.VehicleSelection:
			playerVehicleIndex--;
			break;
		case MenuState.TrackSelection:
			trackIndex--;
			break;
		}
	}
	/// <summary>
	/// index is a signed step such as 1 or -1 from a UI button. Update clamps the selected track's
	/// laps to 1..1000.
	/// </summary>
	public void AddLaps(int index)
	{
		PlayButtonSFX ();
		raceTracks[trackIndex].laps += index;
	}
	/// <summary>
	/// Signed step; Update clamps the selected track's opponents to 0..5.
	/// </summary>
	public void AddOpponent(int index)
	{
		PlayButtonSFX ();
		raceTracks[trackIndex].opponents += index;
	}
	public void AddRaceType(int index)
	{
		PlayButtonSFX ();
		raceIndex += index;
		// raceIndex is shared across tracks, so stepping on a new track continues from the last
		// position. A value outside 1..5 matches no case and leaves raceType unchanged until
		// Update clamps it; for example, 5 plus 1 gives 6.
		switch (raceIndex) 
		{
		case 1:
			raceTracks [trackIndex].raceType = RaceManager.RaceType.Circuit;
			break;
		case 2:
			raceTracks [trackIndex].raceType = RaceManager.RaceType.LapKnockout;
			break;
		case 3:
			raceTracks [trackIndex].raceType = RaceManager.RaceType.TimeTrial;
			break;
		case 4:
			raceTracks [trackIndex].raceType = RaceManager.RaceType.SpeedTrap;
			break;
		case 5:
			raceTracks [trackIndex].raceType = RaceManager.RaceType.Checkpoints;
			break;

		}
	}
	public void LoadTrack()
	{
				
		// The state and panels change first, so the loading panel and hint are visible before the
		// prefs are written and the load starts.
		menuState = MenuState.Loading;
		UpdateUIPanels ();
		// Passes the selection to the next scene through PlayerPrefs: vehicle resource name, race
		// type name, opponents and laps.
		PlayerPrefs.SetString ("PlayerVehicle", menuVehicles[playerVehicleIndex].resourceName);
		PlayerPrefs.SetString ("RaceType", raceTracks[trackIndex].raceType.ToString());
		PlayerPrefs.SetInt ("Opponents", raceTracks[trackIndex].opponents);
		PlayerPrefs.SetInt ("Laps", raceTracks[trackIndex].laps);

		StartCoroutine (LoadLevelWithBar ());
	}
	IEnumerator LoadLevelWithBar()
	{
		// Uses the clamped trackIndex, so it always names a scene from the list.
		async = SceneManager.LoadSceneAsync(raceTracks[trackIndex].sceneName);
		SoundManager.instance.PlaySound ("comeon1");

						// Polls once per frame. Unity reports progress in 0..1 and holds near 0.9
						// until the scene activates, so 0.45 shows as 45% and the bar may stop
						// short of full before the switch.
						while (!async.isDone) {
								if (loadPercentageBar)
										loadPercentageBar.fillAmount = async.progress;
								if (loadPercentageText)
										loadPercentageText.text = (int)(async.progress * 100) + "%";
								yield return null;
						}
	}
	/// <summary>
	/// Whatever the argument, it turns touch on and tilt off.
	/// </summary>
	public void ToggleTouch(bool b)
	{
		touchToggle.isOn = true;
		tiltToggle.isOn = false;
	}
	/// <summary>
	/// Whatever the argument, it turns tilt on and touch off.
	/// </summary>
	public void ToggleTilt(bool b)
	{
		tiltToggle.isOn = true;
		touchToggle.isOn = false;
	}
	public void Back()
	{
				// Range(1, 5) gives 1..4, one value for each of the four sounds.
				var h = Random.Range (1, 5);
				if (h == 1) {
						SoundManager.instance.PlaySound ("ok1");
				} else if (h == 2) {
						SoundManager.instance.PlaySound ("yip1");
				} else if (h == 3) {
						SoundManager.instance.PlaySound ("done1");
				} else if (h == 4) {
						SoundManager.instance.PlaySound ("done2");
				}
						
		// Steps one level back from the current state. Loading has no case, so only the sound
		// plays and the panels are re-applied.
		switch (menuState) 
		{

		case MenuState.Main:
			// Quits the built application; the call has no effect in the editor.
			Application.Quit ();
			break;
		case MenuState.VehicleSelection:
			// Drops any vehicle browsed but not confirmed by reloading the saved index.
			playerVehicleIndex = LoadVehicleIndex ();
			menuState = MenuState.Main;
			break;
		case MenuState.TrackSelection:
			menuState = MenuState.Main;
			break;
		case MenuState._Settings:
			// Settings are saved only on this path, so closing the menu any other way keeps the
			// previous saved values.
			if (playerNameField)
				PlayerPrefs.SetString ("PlayerName", playerNameField.text);
			if (soundVolumeSlider)
				PlayerPrefs.SetFloat ("Sound", soundVolumeSlider.value);
			// UpdateUIElements keeps the toggles exclusive, so only one of these two writes
			// normally happens.
			if (touchToggle.isOn)
					PlayerPrefs.SetString ("MobileControlType", "Touch");
			if (tiltToggle.isOn)
					PlayerPrefs.SetString ("MobileControlType", "Tilt");
			menuState = MenuState.Main;
			break;
		}
			
		// Shows the panel for the new state; from Main the state is unchanged while the
		// application quits.
		UpdateUIPanels ();


	}


	/*
		OTHER UTILITY CALLS
	*/
	public void ClearData()
	{
		// Clears PlayerData and every PlayerPrefs key, then reloads a menu scene.
		// SteamApps.BIsDlcInstalled with the given AppId_t chooses between MenuDLC and Menu.
		PlayerData.ClearData ();
		PlayerPrefs.DeleteAll ();
		// The scene reload that follows is what returns the in-memory unlocked flags to their
		// serialized values. CheckUnlockState is not called here: it would write them back into the
		// emptied PlayerPrefs.
				//MenuDLC level to reset car & track selections
				if (SteamApps.BIsDlcInstalled(new AppId_t(619950)))
			Application.LoadLevel ("MenuDLC");
				else
						Application.LoadLevel ("Menu");

	}
	public void PlayButtonSFX()
	{
	 	// Range(1, 5) gives 1..4, one value for each voice clip.
	 	var g = Random.Range (1, 5);

		// Plays nothing when no SoundManager instance exists. On the main panel it picks one of
		// four clips; on any other panel it plays the generic Button sound.
		if(SoundManager.instance) {
			if (mainPanel.active == true) {
				if (g == 1) {
			SoundManager.instance.PlaySound ("ok1");
				} else if (g == 2) {
			SoundManager.instance.PlaySound ("yip1");
				} else if (g == 3) {
			SoundManager.instance.PlaySound ("done1");
				} else if (g == 4) {
			SoundManager.instance.PlaySound ("done2");
				}
		
			} else {
			SoundManager.instance.PlaySound ("Button");
			}
 		}
	}
	void SaveVehicleIndex(int index)
	{
		// Only SelectVehicle calls this, so the key holds the last confirmed vehicle, not the one
		// being browsed.
		PlayerPrefs.SetInt ("PlayerVehicleIndex", index);
	}
	int LoadVehicleIndex()
	{
		// A missing key reads as 0, the first vehicle.
		return PlayerPrefs.GetInt ("PlayerVehicleIndex");
	}

	/*
		Loads player setting prefs during game session
	*/
	void LoadPreferenceValues ()
	{
		// With a saved value the slider is set from it. Otherwise it is set to full volume, so the
		// first settings visit does not lower the volume to the slider's scene value.
		if (PlayerPrefs.HasKey ("Sound")) {
							//Sound
							if (soundVolumeSlider)
									soundVolumeSlider.value = PlayerPrefs.GetFloat ("Sound");
		}
					else
							//Stop the sudden volume drop
							soundVolumeSlider.value = 1;
				//Name
				if (PlayerPrefs.HasKey ("PlayerName"))
						if (playerNameField)
								playerNameField.text = PlayerPrefs.GetString ("PlayerName");
		// On first run Touch is stored as the default, so later reads always find a value.
		if (!PlayerPrefs.HasKey ("MobileControlType")) {
						PlayerPrefs.SetString ("MobileControlType", "Touch");
						touchToggle.isOn = true;
						tiltToggle.isOn = false;
				} else {
						// Any saved value other than Touch or Tilt leaves the toggles as they are
						// in the scene.
						if (PlayerPrefs.GetString ("MobileControlType") == "Touch") {
								touchToggle.isOn = true;
								tiltToggle.isOn = false;
						}
						if (PlayerPrefs.GetString ("MobileControlType") == "Tilt") {
								touchToggle.isOn = false;
								tiltToggle.isOn = true;
						}
				}
		}

	/*
		Checks if vehicles or tracks are unlocked (from pervious game sessions)
	*/
	void CheckUnlockState()
	{
		// Merges flags in both directions: a flag already true in memory is written to PlayerPrefs
		// as 1, then each flag is read back, with 0 or a missing key meaning locked. A flag true
		// in memory is never cleared here.
		for (int i = 0; i < menuVehicles.Count; i++) 
		{
			if (menuVehicles [i].unlocked == true)
				PlayerPrefs.SetInt (menuVehicles [i].name, 1);
			if (PlayerPrefs.GetInt (menuVehicles [i].name) == 0)
				menuVehicles [i].unlocked = false;
			else
				menuVehicles [i].unlocked = true;
		}
		// Tracks use the same scheme with their track names as keys. Vehicle and track keys share
		// one namespace, so a vehicle and a track with the same name share one flag.
		for (int i = 0; i < raceTracks.Count; i++) 
		{
			if (raceTracks [i].unlocked == true)
				PlayerPrefs.SetInt (raceTracks [i].trackName, 1);
			if (PlayerPrefs.GetInt (raceTracks [i].trackName) == 0)
				raceTracks [i].unlocked = false;
			else
				raceTracks [i].unlocked = true;
		}
	}
}
