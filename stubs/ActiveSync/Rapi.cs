// Stand-in for ActiveSync (the desktop program that links a Windows Mobile device to the PC) and its
// remote API (rapi.dll), with what WebReplay.Synchronizer asks of them. The desktop has ActiveSync when
// the host folder ($WR_HOST) holds the file "activesync"; a device is connected when it also holds the
// folder "device", which is the device's file system: the device path \X is <WR_HOST>/device/X.
using System;
using System.IO;

namespace ActiveSync
{
    public class Rapi
    {
        static string HostPath(string szName)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("WR_HOST"), szName);
        }

        public static bool Installed
        {
            get { return File.Exists(HostPath("activesync")); }
        }

        public bool DevicePresent
        {
            get { return Installed && Directory.Exists(HostPath("device")); }
        }

        public void Connect()
        {
            if (!DevicePresent)
                throw new IOException("No device is connected.");
        }

        public bool DeviceFileExists(string szRemote)
        {
            Connect();
            return File.Exists(DevicePath(szRemote));
        }

        public void CopyFileFromDevice(string szLocal, string szRemote)
        {
            Connect();
            File.Copy(DevicePath(szRemote), szLocal, true);
        }

        public void CopyFileToDevice(string szLocal, string szRemote)
        {
            Connect();
            File.Copy(szLocal, DevicePath(szRemote), true);
        }

        static string DevicePath(string szRemote)
        {
            return Path.Combine(HostPath("device"), szRemote.TrimStart('\\').Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
