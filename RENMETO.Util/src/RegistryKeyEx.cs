using System;
using Microsoft.Win32;

namespace RENMETO.Util
{
    /// <summary>
    /// Opens registry keys in the 32-bit or the 64-bit view, whatever the bitness of the process.
    /// </summary>
    public static class RegistryKeyEx
    {
        /// <summary>
        /// The registry access flags that pick a view.
        /// </summary>
        public enum eRegWow64Options
        {
            KEY_WOW64_64KEY = 0x0100,
            KEY_WOW64_32KEY = 0x0200
        }

        /// <summary>
        /// Opens subKeyName below parentKey in the view that option names; returns null when the
        /// key does not exist there.
        /// </summary>
        public static RegistryKey OpenSubKey(RegistryKey parentKey, string subKeyName, bool writable, eRegWow64Options option)
        {
            RegistryView view = option == eRegWow64Options.KEY_WOW64_32KEY ? RegistryView.Registry32 : RegistryView.Registry64;
            // "HKEY_LOCAL_MACHINE\SOFTWARE" gives the hive LocalMachine and the path "SOFTWARE".
            string[] parts = parentKey.Name.Split(new char[] { '\\' }, 2);
            RegistryHive hive = (RegistryHive)Enum.Parse(typeof(RegistryHive), parts[0].Replace("HKEY_", "").Replace("_", ""), true);
            string path = parts.Length > 1 ? parts[1] + "\\" + subKeyName : subKeyName;
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
            {
                return baseKey.OpenSubKey(path, writable);
            }
        }
    }
}
