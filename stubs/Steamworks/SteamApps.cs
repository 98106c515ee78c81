// Stand-in for Steam: no DLC is bought unless a test marks it installed.
using System.Collections.Generic;

namespace Steamworks {

	public static class SteamApps {
		static HashSet<uint> installedDlc = new HashSet<uint>();

		public static bool BIsDlcInstalled (AppId_t appId) {
			return installedDlc.Contains(appId.id);
		}

		// For tests only (internal, seen through InternalsVisibleTo).
		internal static void MarkDlcInstalled (AppId_t appId) {
			installedDlc.Add(appId.id);
		}

		// For tests: no DLC installed again.
		internal static void Reset () {
			installedDlc.Clear();
		}
	}
}
