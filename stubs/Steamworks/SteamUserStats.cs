// Stand-in for Steam: achievements are kept in memory, nothing is sent anywhere.
using System.Collections.Generic;

namespace Steamworks {

	public static class SteamUserStats {
		static HashSet<string> achievements = new HashSet<string>();

		public static bool SetAchievement (string name) {
			achievements.Add(name);
			return true;
		}

		// Only names set here are known: for any other name the lookup fails and achieved is false.
		public static bool GetAchievement (string name, out bool achieved) {
			achieved = achievements.Contains(name);
			return achieved;
		}

		// Nothing to upload here.
		public static bool StoreStats () {
			return true;
		}

		// For tests: forget every achievement.
		internal static void Reset () {
			achievements.Clear();
		}
	}
}
