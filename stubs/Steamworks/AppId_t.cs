// Stand-in for Steam: an app id, as the Steam API passes it.
namespace Steamworks {

	public struct AppId_t {
		internal uint id;

		public AppId_t (uint value) {
			id = value;
		}
	}
}
