using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the timed credits for both the Intro and WinScene scenes, branching on the loaded scene
/// name.
/// </summary>
public class GoMenu : MonoBehaviour {

	public bool Check_It;
	public GameObject cred1; //For "The cast of Dumb Ass WRC" text
	public GameObject cred2; //For credits text
	public GameObject cred3; //For Developer text
	public GameObject cred4; //For Special Thanks text
	public GameObject explo;

	void Start() {

		Cursor.visible = false;

		// GameObject.Find only returns active objects, so the texts must be found before they are
		// hidden below.
		cred1 = GameObject.Find("TextC1"); //Find the cast text
		cred2 = GameObject.Find("TextC2"); //Find the credits text
		cred3 = GameObject.Find("TextC3"); //Find the Developer text
		cred4 = GameObject.Find("TextC4"); //Find the Special Thanks text

		// explo is only looked up in WinScene, so every use of it must stay behind the same scene
		// check.
		if (Application.loadedLevelName == "WinScene") {

			explo = GameObject.Find("Explosion"); //find the explosion object

		}

		cred1.active = false; //the cast text starts hidden
		cred2.active = false; //the credits text starts hidden
		cred3.active = false; //the Developer text starts hidden
		cred4.active = false; //the Special Thanks text starts hidden

		if (Application.loadedLevelName == "WinScene") {

			explo.active = false; //the explosion starts hidden

		}

		StartCoroutine (IntroIng1 ());

	}

	void Update()
	{

		if (Application.loadedLevelName == "WinScene") {

			if (Input.GetKeyDown (KeyCode.Escape) || Input.GetButtonDown ("Fire5")) {

				// Runs up to its first yield at once, so PlayerPrefs are erased before the menu
				// load below.
				StartCoroutine (TotalWin1 ());

				// Check that we have all the achievements
				string[] achievements = {
				"ACH_RACE_1ST_01HUNTS",
				"ACH_RACE_1ST_02MILLENIUM",
				"ACH_RACE_1ST_03MADDEN",
				"ACH_RACE_1ST_04ASHWORTH",
				"ACH_RACE_1ST_06GRIMS",
				"ACH_RACE_1ST_07DINKY",
				"ACH_RACE_1ST_08ACNE",
				"ACH_RACE_1ST_09SIDEWINDER",
				"ACH_RACE_1ST_11INFINITY",
				"ACH_RACE_1ST_12PACIFIC",
				"ACH_RACE_1ST_13KINGS",
				"ACH_RACE_1ST_14LAKE",
				"ACH_RACE_1ST_16GOODWIN",
				"ACH_RACE_1ST_17WESTERN",
				"ACH_RACE_1ST_18ASTRID",
				"ACH_RACE_1ST_19SPOON",
				"ACH_MISSION_1_MEDICAL",
				"ACH_MISSION_2_TORNADO",
				"ACH_MISSION_3_LANDING",
				"ACH_MISSION_4_BLUECUP",
				"ACH_JUMP_GORGE",
				"ACH_JUMP_BRIDGE",
				"ACH_JUMP_CLIFFS"
				};
				bool all_achievements = true;
				bool achieved;

				foreach (string achievement in achievements) {

					// A failed lookup counts the same as an unearned achievement, and the loop
					// stops at the first miss.
					if (!Steamworks.SteamUserStats.GetAchievement (achievement, out achieved) || !achieved) {
						all_achievements = false;
						break;
					}

				}

				if (all_achievements) {

					// SetAchievement only changes local state, and StoreStats is what sends it to
					// Steam.
					Steamworks.SteamUserStats.SetAchievement ("ACH_ALL_DUMBASS");
					Steamworks.SteamUserStats.StoreStats ();

				}

				Application.LoadLevel ("Menu"); //if any bottom is pressed, go to mainmenu (desktop)
			
			}
		}

		if (Application.loadedLevelName == "Intro") {

			if (Input.GetKeyDown (KeyCode.Escape) || Input.GetButtonDown ("Fire5")) {
				
				// With app 619950 installed the expansion menu opens instead of the base one.
				if (Steamworks.SteamApps.BIsDlcInstalled (new Steamworks.AppId_t (619950u))) {
					
					Application.LoadLevel ("MenuDLC");
					
				} else if (!Steamworks.SteamApps.BIsDlcInstalled (new Steamworks.AppId_t (619950u))) {
					
					Application.LoadLevel ("Menu");
					
				}
				
			}
		}
			
	}

	/// <summary>
	/// Deleting everything also removes HasPlayed01, so HasPlayedBefore clears the save data on the
	/// next start.
	/// </summary>
	IEnumerator TotalWin1(){

		PlayerPrefs.DeleteAll(); //erase all playerprefs data
	
		print (Time.time);
		yield return new WaitForSeconds (1);
		print (Time.time);
	}

	/// <summary>
	/// Timeline: texts show at 3 to 7 s, 10 to 14 s, 20 to 24 s and from 29 s. Fading starts at 31
	/// s, the Intro menu loads at 35 s and WinScene's at 36 s.
	/// </summary>
	IEnumerator IntroIng1(){

		Fader.Instance.FadeOut (1.0f); 

		print (Time.time);
		yield return new WaitForSeconds (3); //time after level load to start playing text

		print (Time.time);
		cred1.active = true; //show text after waiting three seconds

		if (Application.loadedLevelName == "WinScene") {

			SoundManager.instance.PlaySound ("retirement1", true); //play sound
								
		}

		print (Time.time);
		yield return new WaitForSeconds (4); //time after text to fade out

		print (Time.time);
		cred1.active = false; //hide the text
		print (Time.time);
		yield return new WaitForSeconds (3); //wait another three seconds before the next text

		print (Time.time);
		cred2.active = true; //show the next text
		print (Time.time);
		yield return new WaitForSeconds (4); //time after text to fade out or change to the next text

		print (Time.time);
		cred2.active = false; //hide the text
		print (Time.time);
		yield return new WaitForSeconds (6); //wait before the next text

		print (Time.time);
		cred3.active = true; //show the next text
		print (Time.time);
		yield return new WaitForSeconds (4); //time after text to fade out or change to the next text

		print (Time.time);
		cred3.active = false; //hide the text

		if (Application.loadedLevelName == "WinScene") {
		
			SoundManager.instance.PlaySound ("explo01", true); //play sound
			SoundManager.instance.PlaySound ("explo02", true); //play sound
			explo.active = true; //show the explosion
		}


		print (Time.time);
		yield return new WaitForSeconds (5); //wait before the next text

		print (Time.time);
		SoundManager.instance.PlaySound ("dinkyhorn", true); //play sound
		cred4.active = true; //show the last text

		print (Time.time);
		yield return new WaitForSeconds (2); //time after text to start fading

		print (Time.time);
		Fader.Instance.FadeIn (3.0f);

		print (Time.time);
		yield return new WaitForSeconds (4); //wait for the fade to finish
		
		print (Time.time);

		if (Application.loadedLevelName == "Intro") {
		
			if (Steamworks.SteamApps.BIsDlcInstalled (new Steamworks.AppId_t (619950u))) {
			
				Application.LoadLevel ("MenuDLC");
			
			} else if (!Steamworks.SteamApps.BIsDlcInstalled (new Steamworks.AppId_t (619950u))) {
			
				Application.LoadLevel ("Menu");
			
			}

		} else if (Application.loadedLevelName == "WinScene") {

			// The timed path reaches the menu without Update's key press, so the wipe is repeated
			// here.
			PlayerPrefs.DeleteAll(); //erase all playerprefs data

			print (Time.time);
			yield return new WaitForSeconds (1);

			print (Time.time);
			Fader.Instance.FadeOut (1.0f);

			// Check that we have all the achievements
			string[] achievements = {
			"ACH_RACE_1ST_01HUNTS",
			"ACH_RACE_1ST_02MILLENIUM",
			"ACH_RACE_1ST_03MADDEN",
			"ACH_RACE_1ST_04ASHWORTH",
			"ACH_RACE_1ST_06GRIMS",
			"ACH_RACE_1ST_07DINKY",
			"ACH_RACE_1ST_08ACNE",
			"ACH_RACE_1ST_09SIDEWINDER",
			"ACH_RACE_1ST_11INFINITY",
			"ACH_RACE_1ST_12PACIFIC",
			"ACH_RACE_1ST_13KINGS",
			"ACH_RACE_1ST_14LAKE",
			"ACH_RACE_1ST_16GOODWIN",
			"ACH_RACE_1ST_17WESTERN",
			"ACH_RACE_1ST_18ASTRID",
			"ACH_RACE_1ST_19SPOON",
			"ACH_MISSION_1_MEDICAL",
			"ACH_MISSION_2_TORNADO",
			"ACH_MISSION_3_LANDING",
			"ACH_MISSION_4_BLUECUP",
			"ACH_JUMP_GORGE",
			"ACH_JUMP_BRIDGE",
			"ACH_JUMP_CLIFFS"
			};
			bool all_achievements = true;
			bool achieved;

			foreach (string achievement in achievements) {
				
				if (!Steamworks.SteamUserStats.GetAchievement (achievement, out achieved) || !achieved) {
					all_achievements = false;
					break;
				}
				
			}

			if (all_achievements) {
				
				Steamworks.SteamUserStats.SetAchievement ("ACH_ALL_DUMBASS");
				Steamworks.SteamUserStats.StoreStats ();
				
			}
			
			if (Steamworks.SteamApps.BIsDlcInstalled (new Steamworks.AppId_t (619950u))) {
				
				Application.LoadLevel ("MenuDLC");
				
			} else if (!Steamworks.SteamApps.BIsDlcInstalled (new Steamworks.AppId_t (619950u))) {
				
				Application.LoadLevel ("Menu");
				
			}

		}

	}

}
