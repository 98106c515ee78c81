// Stand-in for Steam: an app id, as the Steam API passes it.
namespace Steamworks {

	public struct AppId_t {
		public uint m_AppId;

		public AppId_t (uint value) {
			m_AppId = value;
		}
	}
}
