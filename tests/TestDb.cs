using System;
using System.IO;

// The Studio's state is static (DBStaticMbr.dbinterface, DBStatus, the registry, the host's log):
// no two tests run at the same time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class TestDb
	{
		// A copy of the template bin/WR.sdf, with bin/Icons, in a new temp folder; returns its path.
		public static string FreshCopy()
		{
			string bin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..");
			string dir = Path.Combine(Path.GetTempPath(), "wrtest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "Icons"));
			foreach (string icon in Directory.GetFiles(Path.Combine(bin, "Icons")))
				File.Copy(icon, Path.Combine(dir, "Icons", Path.GetFileName(icon)));
			File.Copy(Path.Combine(bin, "WR.sdf"), Path.Combine(dir, "WR.sdf"));
			return Path.Combine(dir, "WR.sdf");
		}
	}
}
