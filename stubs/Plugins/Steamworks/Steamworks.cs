// Stand-in for the Steamworks.NET bindings: the app id type.
namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public static explicit operator AppId_t(uint value)
		{
			return new AppId_t(value);
		}
	}
}
