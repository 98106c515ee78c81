using UnityEngine;

/// <summary>
/// The player's money and unlocks, kept in PlayerPrefs.
/// </summary>
public static class PlayerData {

	public static int currency;
	public const int StartingCurrency = 1000; // balance of a new or cleared save

	public static void LoadCurrency () {
		// A save without the key starts with the starting balance.
		currency = PlayerPrefs.GetInt("Currency", StartingCurrency);
	}

	public static void AddCurrency (int amount) {
		currency += amount;
		SaveCurrency();
	}

	public static void DeductCurrency (int amount) {
		currency -= amount;
		SaveCurrency();
	}

	// The key is the car or track name, as MenuManager.CheckUnlockState reads it.
	public static void Unlock (string name) {
		PlayerPrefs.SetInt(name, 1);
		PlayerPrefs.Save();
	}

	// Wipes the whole save and puts the starting balance back.
	public static void ClearData () {
		PlayerPrefs.DeleteAll();
		currency = StartingCurrency;
		SaveCurrency();
	}

	static void SaveCurrency () {
		PlayerPrefs.SetInt("Currency", currency);
		PlayerPrefs.Save();
	}
}
