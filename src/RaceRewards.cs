/// <summary>
/// The reward for one finishing rank. An empty unlock string unlocks nothing.
/// </summary>
[System.Serializable]
public class RaceRewards {

	public int currency;
	public string carUnlock = "";
	public string trackUnlock = "";
}
