using System;

namespace WebReplay.Synchronizer
{
	/// <summary>
	/// The device's Web Replay database (Constants.WR_MOBILE_DB_PATH), copied to and from the desktop.
	/// </summary>
	public class WRRapiManager : RapiManager
	{
		/// <summary>
		/// False when the device can't be reached.
		/// </summary>
		public bool CheckActiveSyncConectivity()
		{
			try
			{
				m_rapi.Connect();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Copies the device's database to szLocalDb; does nothing when the device has none yet.
		/// </summary>
		public void CopyDBFromDevice(string szLocalDb)
		{
			if (m_rapi.DeviceFileExists(Constants.WR_MOBILE_DB_PATH))
				m_rapi.CopyFileFromDevice(szLocalDb, Constants.WR_MOBILE_DB_PATH);
		}

		public void CopyDBToDevice(string szLocalDb)
		{
			m_rapi.CopyFileToDevice(szLocalDb, Constants.WR_MOBILE_DB_PATH);
		}
	}
}
