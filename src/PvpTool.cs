/*
 * Formats coin counts for display: under 100000 as plain digits, then thousands with one decimal
 * and K, and from a million upward as millions with M; 123456 gives 123.5K.
 */
using UnityEngine;

public class PvpTool
{
	public static string CoinNumConvertedToString(int value)
	{
        if (value >= 100000 && value < 1000000)
        {
            var order = value / 1000.0f;
            return string.Format("{00:F1}K", order);
        }
        else if (value >= 1000000)
        {
            var order = value / 1000000.0f;
            return string.Format("{00:F1}M", order);
        }
        else
        {
            return value.ToString();
        }
	}
}
