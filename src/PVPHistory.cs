/*
 * Keeps the outcome and AI level of the latest PVP match in PlayerPrefs under two fixed keys. Each
 * mark call overwrites both values, and the readers return false and 0 when nothing has been
 * saved.
 */
using UnityEngine;
using Newtonsoft.Json;

public class PVPHistory {
    private static readonly string LAST_RESULT = "pvp_last_result";
    private static readonly string LAST_AI_LEVEL = "pvp_last_ai_level";

    public static void markSucc(int aiLevel)
    {
        PlayerPrefs.SetInt(LAST_RESULT, 1);
        PlayerPrefs.SetInt(LAST_AI_LEVEL, aiLevel);
    }

    public static void markFail(int aiLevel)
    {
        PlayerPrefs.SetInt(LAST_RESULT, 0);
        PlayerPrefs.SetInt(LAST_AI_LEVEL, aiLevel);
    }

    public static bool lastResult()
    {
        // Any nonzero stored value counts as a win.
        if (PlayerPrefs.GetInt(LAST_RESULT, 0) != 0)
        {
            return true;
        }
        return false;
    }

    public static int lastAILevel()
    {
        return PlayerPrefs.GetInt(LAST_AI_LEVEL, 0);
    }
}
