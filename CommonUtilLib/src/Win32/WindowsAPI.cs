/*
 * Scans win.ini in the WINDIR folder for a key in a section. GetProfileString fills a buffer from
 * that value or the default; GetFabriWinFolder tries three sections through it.
 */
using System;
using System.IO;
using System.Text;

namespace PRIRALIA.CommonUtilLib.Win32
{
    public static class WindowsAPI
    {
        /// <summary>
        /// 读取WIN.INI中的设置(WINDIR目录下的win.ini), 与kernel32的GetProfileString相同: 
        /// 返回复制到returnedString的字符数, 找不到时复制defaultValue
        /// </summary>
        public static int GetProfileString(string appName, string keyName, string defaultValue, StringBuilder returnedString, int size)
        {
            string value = ReadProfileValue(appName, keyName) ?? defaultValue ?? "";
            // At most size - 1 characters are kept: "abcdefg" with size 5 copies "abcd" and
            // returns 4; size 0 or less copies nothing.
            if (value.Length > size - 1)
                value = value.Substring(0, Math.Max(size - 1, 0));
            returnedString.Length = 0;
            returnedString.Append(value);
            return value.Length;
        }

        /// <summary>
        /// FabriWIN设置的目录, 依次查FabriCAM64bit、FabriCAM、AP100USCAD节, 以路径分隔符结尾; 未设置时返回空串
        /// </summary>
        public static string GetFabriWinFolder(string key)
        {
            StringBuilder sPath = new StringBuilder(255);
            foreach (string section in new string[] { "FabriCAM64bit", "FabriCAM", "AP100USCAD" })
            {
                GetProfileString(section, key, "", sPath, 255);
                // The first section with a non-empty value wins.
                if (sPath.Length > 0)
                    break;
            }
            string folder = sPath.ToString();
            // A found value such as Data gains a trailing backslash unless it already ends in
            // either separator.
            if (folder != "" && !folder.EndsWith("\\") && !folder.EndsWith("/"))
                folder += "\\";
            return folder;
        }

        private static string ReadProfileValue(string appName, string keyName)
        {
            string windir = Environment.GetEnvironmentVariable("WINDIR");
            // Null means not found, so GetProfileString uses the default.
            if (string.IsNullOrEmpty(windir))
                return null;
            string iniFile = Path.Combine(windir, "win.ini");
            if (!File.Exists(iniFile))
                return null;
            bool inSection = false;
            foreach (string raw in File.ReadAllLines(iniFile))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Each header resets the flag; section and key names compare
                    // case-insensitively, and a repeated section is searched again.
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), appName, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int eq = line.IndexOf('=');
                // eq > 0 skips lines with an empty key and lines starting with ';' are comments;
                // the first match returns its trimmed value.
                if (inSection && eq > 0 && !line.StartsWith(";")
                    && string.Equals(line.Substring(0, eq).Trim(), keyName, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(eq + 1).Trim();
            }
            return null;
        }
    }
}
