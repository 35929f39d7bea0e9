namespace EldaFen
{
	/// <summary>
	/// Values of the LoginSites.LoginType column; BelveMex.LoginType names the same values.
	/// </summary>
	public enum LOGIN_TYPES
	{
		LOGIN_TYPE_INCOMPLETE, LOGIN_TYPE_SITE, LOGIN_TYPE_TASK
	}

	/// <summary>
	/// Bits of the Tasks.Flags column (bit 1 is the quick-search flag, FormTaskProperties).
	/// </summary>
	[System.Flags]
	public enum TASK_FLAG_BITS
	{
		BOOKMARK = 4
	}
}
