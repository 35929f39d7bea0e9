using System;

namespace WebReplay.Synchronizer
{
	public static class Constants
	{
		/// <summary>
		/// The mobile edition's product id; passed by ref to the licence library, hence a static field.
		/// </summary>
		public static Guid WR_MOBILE_PRODUCT_ID = new Guid(0x5B0E2C71, 0x8A4D, 0x4F3E, 0x9C, 0x21, 0x6D, 0x7A, 0x13, 0xE8, 0x40, 0xB5);
		public const uint WR_MOBILE_VERSION_NUMBER = 0x01000000; // 1.00
		/// <summary>
		/// The database on the device.
		/// </summary>
		public const string WR_MOBILE_DB_PATH = @"\WR.sdf";
	}
}
