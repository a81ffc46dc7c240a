/*
 * Date helpers that compare calendar days, build today's time from an hour, offset a date by days,
 * and read the current Unix timestamp.
 */
using System;

namespace NetEarnSDK{
    public class DateUtil{

        public static bool IsSameDay(DateTime d1, DateTime d2){
            if (d1.Year == d2.Year && d1.Month == d2.Month && d1.Day == d2.Day){
                return true;
            }
            return false;
        }

        /// <summary>
        /// A negative hour gives today at midnight, and 24 or more gives tomorrow at midnight. For
        /// example, 9 gives today at 09:00 and 30 gives tomorrow at 00:00.
        /// </summary>
        public DateTime parseDateTimeByHour(int hour){
            DateTime time = DateTime.Today;
            if (hour < 0){
                return time;
            }
            else if (hour >= 24){
                return time.AddDays(1);
            }
            time = time.AddHours(hour);
            return time;
        }

        public DateTime parseDateTimeByDay(DateTime d, int day){
            return d.AddDays(day);
        }

        public static long GetTimeStamp(bool inSeconds = true)
        {
            // Convert.ToInt64 rounds the fractional seconds or milliseconds to the nearest whole
            // number instead of truncating them.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long ret;
            if (inSeconds)
                ret = Convert.ToInt64(ts.TotalSeconds);
            else
                ret = Convert.ToInt64(ts.TotalMilliseconds);
            return ret;
        }
    }
}
