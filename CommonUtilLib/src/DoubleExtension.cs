/*
 * Rounds to the given digits and prints invariantly without trailing zeros: 2.5004 at 3 digits
 * gives "2.5".
 */
using System;
using System.Globalization;

namespace PRIRALIA.CommonUtilLib
{
    public static class DoubleExtension
    {
        /// <summary>
        /// 按小数位数截取, 去掉末尾的0
        /// </summary>
        public static string TrimValue(this double value, int digits)
        {
            return Math.Round(value, digits).ToString("0.##########", CultureInfo.InvariantCulture);
        }
    }
}
