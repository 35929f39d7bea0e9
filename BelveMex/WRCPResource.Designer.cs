namespace BelveMex
{
	/// <summary>
	/// Strongly typed access to WRCPResource.resx (resource BelveMex.WRCPResource). Images
	/// missing from it read as null.
	/// </summary>
	internal class WRCPResource
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
					resourceMan = new global::System.Resources.ResourceManager("BelveMex.WRCPResource", typeof(WRCPResource).Assembly);
				return resourceMan;
			}
		}

		internal static System.Drawing.Bitmap _400x50
		{
			get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_400x50"))); }
		}
	}
}
