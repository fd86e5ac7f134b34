/*
 * Truncates a decimal to a given number of fractional digits by cutting its string form instead of
 * rounding, and returns the current Unix time in seconds as a string.
 */
using System;
using UnityEngine;

/// <summary>
/// decimal类型的扩展
/// </summary>
public static class DecimalHelper
{
    /// <summary>
    /// 功能：截取小数后N位，同时不进行四舍五入
    /// </summary>
    /// <param name="d">需要进行截取的值</param>
    /// <param name="n">截取后的小数位数</param>
    /// <returns>截取后的值</returns>
    public static decimal CutDecimalWithN(decimal d, int n)
    {
        string f = d.ToString();
        int index = f.IndexOf(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        // With no point or too few digits, formatting only pads zeros, e.g. 3.1 with n = 2 becomes
        // "3.10".
        if (index == -1 || f.Length < index + n + 1)
        {
            f = string.Format("{0:F" + n + "}", d);
        }
        else
        {
            int lastIndex = index;
            if (n != 0)
            {
                // E.g. "3.14159" with n = 2: point at 1, cut at 4 gives "3.14"; with n = 0 the cut
                // also drops the point.
                lastIndex = index + n + 1;
            }
            f = f.Substring(0, lastIndex);
        }
        return decimal.Parse(f);
    }

	public static string GetTimeStamp()
	{
		return Convert.ToInt64(( DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0) ).TotalSeconds).ToString();
	}
}
