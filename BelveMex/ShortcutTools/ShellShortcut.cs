using System;
using System.IO;
using System.Text;

namespace ShortcutTools
{
    /// <summary>
    /// Writes a Windows shell link (.lnk) file in the MS-SHLLINK layout: the header, a LinkInfo
    /// holding the target as a local base path, and the icon location as Unicode string data.
    /// </summary>
    public class ShellShortcut
    {
        const int HAS_LINK_INFO = 0x02, HAS_ICON_LOCATION = 0x40, IS_UNICODE = 0x80;
        private string m_szLinkPath;
        private string m_szPath = string.Empty;
        private string m_szIconPath = string.Empty;

        public ShellShortcut(string linkPath)
        {
            m_szLinkPath = linkPath;
        }

        /// <summary>The file the shortcut opens.</summary>
        public string Path
        {
            set { m_szPath = value ?? string.Empty; }
        }

        /// <summary>The file whose first icon the shortcut shows; none when empty.</summary>
        public string IconPath
        {
            set { m_szIconPath = value ?? string.Empty; }
        }

        public void Save()
        {
            bool fIcon = m_szIconPath.Length > 0;
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // ShellLinkHeader: size, the shell link CLSID, flags, attributes (normal file), three
            // zero FILETIMEs, file size, icon index, SW_SHOWNORMAL, no hotkey, three reserved.
            w.Write(0x4C);
            w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
            w.Write(HAS_LINK_INFO | IS_UNICODE | (fIcon ? HAS_ICON_LOCATION : 0));
            w.Write(0x80);
            w.Write(0L); w.Write(0L); w.Write(0L);
            w.Write(0); w.Write(0); w.Write(1);
            w.Write((short)0); w.Write((short)0); w.Write(0); w.Write(0);
            // LinkInfo: a 0x1C byte header, a VolumeID (fixed drive, empty label), the local base
            // path in the system code page, and an empty common path suffix.
            byte[] path = Encoding.Default.GetBytes(m_szPath + "\0");
            int nPathOffset = 0x1C + 0x11;
            w.Write(nPathOffset + path.Length + 1);
            w.Write(0x1C);
            w.Write(1);
            w.Write(0x1C);
            w.Write(nPathOffset);
            w.Write(0);
            w.Write(nPathOffset + path.Length);
            w.Write(0x11); w.Write(3); w.Write(0); w.Write(0x10); w.Write((byte)0);
            w.Write(path);
            w.Write((byte)0);
            // StringData ICON_LOCATION: a character count, then UTF-16 without a terminator.
            if (fIcon)
            {
                w.Write((short)m_szIconPath.Length);
                w.Write(Encoding.Unicode.GetBytes(m_szIconPath));
            }
            // TerminalBlock
            w.Write(0);
            File.WriteAllBytes(m_szLinkPath, ms.ToArray());
        }
    }
}
