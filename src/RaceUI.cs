using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The race HUD: countdown, info messages, panels and reward texts.
/// </summary>
public class RaceUI : MonoBehaviour {

	public static RaceUI instance;
	public Text countdown;
	public Text raceInfo;
	public GameObject racePanel, pausePanel, koPanel, resultsPanel;
	public Text rewardCurrency, rewardCar, rewardTrack;
	private int infoCount; // counts messages, so only the latest one clears the text

	void Awake () {
		instance = this;
	}

	public void ShowRaceInfo (string info, float seconds) {
		raceInfo.text = info;
		infoCount++;
		StartCoroutine(ClearRaceInfo(infoCount, seconds));
	}

	IEnumerator ClearRaceInfo (int count, float seconds) {
		yield return new WaitForSeconds(seconds);
		// A newer message restarted the timer.
		if (count == infoCount)
			raceInfo.text = string.Empty;
	}

	// One panel at a time: results, then KO, then pause, else the race HUD.
	public void HandlePanelActivation () {
		RaceManager race = RaceManager.instance;
		resultsPanel.SetActive(race.raceCompleted);
		koPanel.SetActive(race.raceKO && !race.raceCompleted);
		pausePanel.SetActive(race.racePaused && !race.raceKO && !race.raceCompleted);
		racePanel.SetActive(!race.racePaused && !race.raceKO && !race.raceCompleted);
	}

	public void SetRewardText (string currency, string car, string track) {
		rewardCurrency.text = "£ " + currency;
		rewardCar.text = car;
		rewardTrack.text = track;
	}
}
