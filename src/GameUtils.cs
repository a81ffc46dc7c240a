/*
 * Static helpers with no shared state beyond two fixed lookup tables. They reset a transform,
 * convert between plain numbers and short strings with a power-of-ten suffix, format millisecond
 * and second counts as clock strings, build dates relative to the local clock, load JSON text
 * assets and wrap indices into a range. The suffix converters all read the two tables.
 * GetTimeUnixDate builds on GetTimeSpan, and the other methods stand alone.
 */
using LitJson;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class GameUtils
{
    public static void InitTranLocal(Transform tran) 
    {
        tran.localPosition = Vector2.zero;
        tran.localScale = Vector3.one;
        tran.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Maps each suffix to its power of ten, and _numberDic is its exact inverse, so any new suffix
    /// must be added to both tables or the two directions stop matching.
    /// </summary>
    private static Dictionary<string, int> _unitDic = new Dictionary<string, int>()
    {
        {"", 0},
        {"K", 3},
        {"M", 6},
        {"B", 9},
        {"T", 12},
        {"P", 15},
        {"E", 18},
        {"Z", 21},
        {"Y", 24},
        {"S", 27}
    };
    private static Dictionary<int, string> _numberDic = new Dictionary<int, string>() 
    {
        {0, ""},
        {3, "K"},
        {6, "M"},
        {9, "B"},
        {12, "T"},
        {15, "P"},
        {18, "E"},
        {21, "Z"},
        {24, "Y"},
        {27, "S"},
    };

    public static float UnitToFloat(string valueStr)
    {
        // The last character is taken as the suffix, so an empty string throws here. For example,
        // "2.5K" splits into "2.5" and "K" and gives 2.5 * 10^3 = 2500.
        int index = valueStr.Length - 1;
        var key = valueStr.Substring(index, 1);
        string value;
        // With no known suffix, the whole string is parsed and scaled by 10^0. "12" gives 12. The
        // "" table entry is reached only through this fallback, because a one-character Substring
        // is never empty.
        if (!_unitDic.ContainsKey(key))
        {
            key = "";
            value = valueStr;
        } else
        {
            value = valueStr.Substring(0, index);
        }
        var unitNum = _unitDic[key];
        return float.Parse(value) * Mathf.Pow(10, unitNum);
    }

    /// <summary>
    /// 注意!!!注意!!注意!!注意!!上界是1000S
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string FloatToUnit(float value)
    {
        string valueStr = value.ToString();
        // 防止浮点数 6937152E+19 解析 index 为 -1
        int index;
        // In exponent form the last two characters are the exponent digits, rounded down to a
        // multiple of three. For example, 1.5E+10 gives 10, then 9, then "B".
        if (valueStr.Contains("E")) {
            index = int.Parse(value.ToString().Substring(value.ToString().Length - 2, 2)) / 3 * 3;
        } else {
            value = Mathf.Floor(value);
            // Without an exponent, the value is floored and its digit count minus one is rounded
            // down to a multiple of three. For example, 12345 gives 4/3*3 = 3, then "K".
            index = (value.ToString().Length - 1) / 3 * 3;
        }
        // Only indices 0 to 27 exist in _numberDic, which is where the 1000S upper bound comes
        // from.
        var unitStr = _numberDic[index];
        var num = value / Mathf.Pow(10, index);
        if (num % 1 == 0)
            valueStr = num + unitStr;
        else
        {
            // The fraction is truncated, not rounded, to one decimal. For example, 12.345 gives
            // Floor(123.45)/10 = 12.3, which prints as "12.3K".
            valueStr = (Mathf.Floor(num * 10) / 10).ToString("F1") + unitStr;
        }
        return valueStr;
    }

    /// <summary>
    /// Picks the suffix in the same way as FloatToUnit but keeps more precision. Whole scaled
    /// values print bare, values of 100 or more keep two truncated decimals, and the rest keep
    /// three. For example, 1234567 has index 6 and 1.234567 prints as "1.234M".
    /// </summary>
    public static string FloatToUnit3(float value)
    {
        string valueStr = value.ToString();

        int index;
        if (valueStr.Contains("E"))
        {
            index = int.Parse(value.ToString().Substring(value.ToString().Length - 2, 2)) / 3 * 3;
        }
        else
        {
            value = Mathf.Floor(value);
            index = (value.ToString().Length - 1) / 3 * 3;
        }
        var unitStr = _numberDic[index];
        var num = value / Mathf.Pow(10, index);
        var isWhole = num % 1 == 0;
        var isHundredsOrMore = num >= 100;
        if (isWhole)
            valueStr = num + unitStr;
        else if(isHundredsOrMore)
        {
            var f = Mathf.Floor(num * 100) / 100;
            valueStr = f.ToString("F2") + unitStr;
        } else
        {
            valueStr = (Mathf.Floor(num * 1000) / 1000).ToString("F3") + unitStr;
        }
        return valueStr;
    }

    /// <summary>
    /// This is the double version of FloatToUnit3, with the same index and truncation rules, using
    /// System.Math for flooring.
    /// </summary>
    public static string DoubleToUnit3(double value)
    {
        string valueStr = value.ToString();

        int index;
        if (valueStr.Contains("E"))
        {
            index = int.Parse(value.ToString().Substring(value.ToString().Length - 2, 2)) / 3 * 3;
        }
        else
        {
            value = System.Math.Floor(value);
            index = (value.ToString().Length - 1) / 3 * 3;
        }
        var unitStr = _numberDic[index];
        var num = value / Mathf.Pow(10, index);
        var isWhole = num % 1 == 0;
        var isHundredsOrMore = num >= 100;
        if (isWhole)
            valueStr = num + unitStr;
        else if (isHundredsOrMore)
        {
            var f = System.Math.Floor(num * 100) / 100;
            valueStr = f.ToString("F2") + unitStr;
        }
        else
        {
            valueStr = (System.Math.Floor(num * 1000) / 1000).ToString("F3") + unitStr;
        }
        return valueStr;
    }

    // index: 0 -> 1; 1 -> -1;
    public static int GetDir(int index)
    {
        return -2 * index + 1;
    }

    public static float GetDir(float index) {
        // Applies the same mapping to floats, so 0.5 gives 0.
        return -2f * index + 1f;
    }

    // ParseMillisecond(10071);
    // output: 10:07
    public static string ParseMillisecond(int millisecond)
    {
        var s = millisecond / 1000;
        // The part after the colon is hundredths of a second, and the seconds are not wrapped at
        // 60. For example, 75000 gives "75:00".
        var ms = millisecond % 1000 / 10;
        var sStr = "";
        if (s < 10) sStr += "0";
        sStr = sStr + s + ":";
        if (ms < 10) sStr += "0";
        sStr = sStr + ms;
        return sStr;
    }

    public static string ParseSecondToHHMM(int seconds)
    {
        var h = seconds / 3600;
        // Minutes are the remainder after whole hours, and hours are not capped at 24. For
        // example, 3725 gives h=1 and m=62-60=2, which prints as "01:02". Negative input is
        // clamped to "00:00".
        var m = (seconds / 60) - (h * 60);
        if (h < 0) h = 0;
        if (m < 0) m = 0;
        return string.Format("{0}:{1}", string.Format("{0:d2}", h), string.Format("{0:d2}", m));
    }
	public static string ParseSecondToMMSS(int seconds)
	{
		// Minutes are not capped at 60, so 3725 gives "62:05".
		var m = seconds / 60;
		var s = seconds - m * 60;
        if (m < 0) m = 0;
        if (s < 0) s = 0;
		return string.Format("{0}:{1}", string.Format("{0:d2}", m), string.Format("{0:d2}", s));
	}
	public static string ParseSecondToHHMMSS(int seconds)
    {
        var h = seconds / 3600;
        var m = (seconds / 60) - (h * 60);
		// Seconds are what remains after hours and minutes, so 3725 gives "01:02:05".
		var s = seconds - m * 60 - h * 3600;
        if (h < 0) h = 0;
        if (m < 0) m = 0;
        if (s < 0) s = 0;
		return string.Format("{0}:{1}:{2}", string.Format("{0:d2}", h), string.Format("{0:d2}", m), string.Format("{0:d2}", s));
    }

	/// <summary>
	/// 打印数组
	/// </summary>
	/// <param name="arr"></param>
	public static void DebugLogArr(int[] arr,string separator=" | ")
	{
		if (arr == null) {
			return;
		}
		StringBuilder str = new StringBuilder();
		for (int i = 0; i < arr.Length; i++)
		{
			// A separator follows every element, including the last one.
			str.Append(arr[i]);
			str.Append(separator);
		}
		Debug.Log(str);
	}
    /// <summary>
    /// 获取目标时间
    /// </summary>
    /// <param name="day">距离今天</param>
    /// <param name="hour">时间小时</param>
    public static System.DateTime GetTargetTime(int day,int hour) {
        
        var dateTime = System.DateTime.Now.AddDays(day);
        // Keeps the date that lies the given number of days from now, sets the hour and zeroes
        // minutes and seconds. An hour outside 0 to 23 makes the DateTime constructor throw.
        var date = new System.DateTime(dateTime.Year, dateTime.Month,dateTime.Day, hour,0,0);
        return date;

    }

    public  static System.DateTime GetTargetTimeTick(int day) {
        var nwTime = System.DateTime.Now.AddDays(day);
        // Rebuilding from its fields drops the sub-second part of the current time.
        var dateTime = new System.DateTime(nwTime.Year, nwTime.Month, nwTime.Day, nwTime.Hour, nwTime.Minute, nwTime.Second);
        return dateTime;
    }
    /// <summary>
    /// 获取时间差
    /// </summary>
    /// <param name="ticks"></param>
    public  static System.TimeSpan GetTimeSpan(long ticks) {
        // The argument is DateTime ticks, not Unix seconds.
        var targetTime = new System.DateTime(ticks);
        // The span is positive while the target lies in the future.
        var span = targetTime - System.DateTime.Now;
        return span;
    }
    public  static string GetTimeUnixDate(long ticks) {
        var span = GetTimeSpan(ticks);
        string value = "";
        // Days <= 0 covers both spans under a day and targets in the past. These show hours and
        // minutes, and longer spans show days and hours.
        if(span.Days <= 0)
        {
            value = span.Hours + "h " + span.Minutes + "m ";
        }else 
        {
            value = span.Days + "d " + span.Hours + "h";
        }
        return value; 
    }
    public static T GetJson<T>(string key)
    {
        // The key is a Resources path. If no asset exists there, Load returns null and the next
        // line throws.
        var txt = Resources.Load<TextAsset>(string.Format(@"{0}", key));
        var txtString = txt.text;
        var jsonData = JsonMapper.ToObject<T>(txtString);
        return jsonData;
    }

    /// <summary>
    /// 返回循环数组
    /// </summary>
    /// <param name="val"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static int RepeatIndex(int val, int max)
    {
        
        // A max below 1 returns 0 at once. Otherwise the loops below would never end.
        if (max < 1) 
            return 0;
        while (val < 0)
        {
            val += max;
        }

        // Brings val into [0, max). For example, (-1, 5) gives 4 and (12, 5) gives 2.
        for (; val >= max; val -= max) { }
      
        return val;
    }

}
