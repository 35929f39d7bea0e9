using System;

namespace WebReplay.Synchronizer
{
	/// <summary>
	/// The desktop's link to a Windows Mobile device, through ActiveSync's remote API.
	/// </summary>
	public class RapiManager
	{
		protected ActiveSync.Rapi m_rapi = new ActiveSync.Rapi();

		public static bool IsActiveSyncInstalledOnDesktop()
		{
			return ActiveSync.Rapi.Installed;
		}

		public bool DevicePresent
		{
			get { return m_rapi.DevicePresent; }
		}
	}
}
