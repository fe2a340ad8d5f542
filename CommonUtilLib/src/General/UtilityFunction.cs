/*
 * Parses numbers and angles from text, compares doubles within a tolerance, maps world points into
 * a Y-down view, splits CSV lines, turns full-width characters into ASCII, checks a registry key
 * and appends to a log. The methods share no state. Parse failures do not throw: numbers fall back
 * to 0, angles to -1, and ToPositiveAngleList drops such entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace PRIRALIA.CommonUtilLib.General
{
    /// <summary>
    /// 路径加工类型
    /// </summary>
    public enum PathWorkType
    {
        Normal = 0,
        Nesting = 1,
        Slot3 = 2
    }

    public static class UtilityFunction
    {
        /// <summary>
        /// 字符串转为double, 空串或无法转换时返回0
        /// </summary>
        public static double ToDouble(string value)
        {
            double result;
            if (string.IsNullOrEmpty(value))
                return 0;
            // Invariant culture first, then the current one: "1,5" fails the invariant Float parse
            // and reads as 1.5 under a decimal-comma culture. Blank or unparseable text gives 0,
            // the same as "0".
            if (double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            if (double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                return result;
            return 0;
        }

        /// <summary>
        /// 比较两个double: 差在容差内返回0, a较小返回-1, 否则返回1
        /// </summary>
        public static int DoubleCompare(double a, double b, double tolerance)
        {
            // Inclusive: 1.0 and 1.05 with tolerance 0.1 give 0.
            if (Math.Abs(a - b) <= tolerance)
                return 0;
            return a < b ? -1 : 1;
        }

        /// <summary>
        /// 角度转为[0, 360), 无法转换时返回-1
        /// </summary>
        public static double ToPositiveAngle(string value)
        {
            double angle;
            // Accepts the invariant format only; -1 signals failure.
            if (string.IsNullOrEmpty(value)
                || !double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out angle))
                return -1;
            return ToPositiveAngle(angle);
        }

        private static double ToPositiveAngle(double angle)
        {
            // The % operator keeps the dividend's sign: -90 stays -90 and is lifted to 270, while
            // 720 gives 0.
            angle = angle % 360;
            if (angle < 0)
                angle += 360;
            return angle;
        }

        /// <summary>
        /// 角度列表转为[0, 360), 去掉无效和重复的角度
        /// </summary>
        public static ArrayList ToPositiveAngleList(ArrayList angles)
        {
            ArrayList result = new ArrayList();
            if (angles == null)
                return result;
            foreach (object item in angles)
            {
                // Items are formatted invariantly and parsed again; a null item becomes empty text
                // and is dropped.
                double angle = ToPositiveAngle(Convert.ToString(item, CultureInfo.InvariantCulture));
                // Dedup uses exact equality after normalising and keeps first-seen order: {-90,
                // "270", "abc", 450} gives {270, 90}.
                if (angle != -1 && !result.Contains(angle))
                    result.Add(angle);
            }
            return result;
        }

        /// <summary>
        /// 世界坐标转为视图坐标(Y轴向下)
        /// </summary>
        public static PointF WordToView(double x, double y, double scalar, double viewHeight)
        {
            // Scalar 2, height 100: (10, 5) maps to (20, 90).
            return new PointF((float)(x * scalar), (float)(viewHeight - y * scalar));
        }

        /// <summary>
        /// 分割CSV行: delimiters分隔, sep为引号字符, 引号内的分隔符保留
        /// </summary>
        public static List<string> SplitCSV(string line, char[] delimiters, char sep)
        {
            List<string> cells = new List<string>();
            if (line == null)
                return cells;
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                // The quote character toggles quoted mode and is not kept; inside quotes a doubled
                // one adds a single literal quote.
                if (c == sep)
                {
                    if (quoted && i + 1 < line.Length && line[i + 1] == sep)
                    {
                        cell.Append(c);
                        i++;
                    }
                    else
                    {
                        quoted = !quoted;
                    }
                }
                else if (!quoted && Array.IndexOf(delimiters, c) >= 0)
                {
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                }
                else
                {
                    cell.Append(c);
                }
            }
            // The last cell is always added: "" gives one empty cell, "a," gives "a" and "", and
            // with ',' and '"' the line "x,y",z gives x,y and z.
            cells.Add(cell.ToString());
            return cells;
        }

        /// <summary>
        /// 全角字符转为半角
        /// </summary>
        public static void CheckStringHasHalfCode(ref string str)
        {
            if (str == null)
                return;
            char[] chars = str.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // U+3000 becomes a space; U+FF01 to U+FF5E shift down by 0xFEE0 to ASCII, so
                // full-width A (U+FF21) becomes 'A'.
                if (chars[i] == '\u3000')
                    chars[i] = ' ';
                else if (chars[i] > '\uFF00' && chars[i] < '\uFF5F')
                    chars[i] = (char)(chars[i] - 0xFEE0);
            }
            str = new string(chars);
        }

        /// <summary>
        /// 本机是否装有FENVILIN加工软件(PCL注册项)
        /// </summary>
        public static bool CheckIsFenvilinMachine()
        {
            // True once either HKLM path exists, the WOW6432Node one first; no value under it is
            // read.
            foreach (string key in new string[] { @"SOFTWARE\wow6432node\FENVILIN\PCL", @"SOFTWARE\FENVILIN\PCL" })
            {
                using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(key))
                {
                    if (rKey != null)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 写日志到临时目录
        /// </summary>
        public static void WriteLog(string message)
        {
            try
            {
                // Appends one timestamped line per call; only IOException is swallowed.
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "PRIRALIA.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }

    }
}
