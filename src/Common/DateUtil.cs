/*
 * Returns the current UTC time as seconds or milliseconds elapsed since the Unix epoch.
 */
using System;

namespace Common {
    public class DateUtil {
        public static long GetTimeStamp(bool inSeconds = true) {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long ret;
            if (inSeconds) {
                // Convert.ToInt64 rounds rather than truncates, so 1.6 seconds yields 2.
                ret = Convert.ToInt64(ts.TotalSeconds);
            }
            else {
                ret = Convert.ToInt64(ts.TotalMilliseconds);
            }
            return ret;
        }
    }
}
