/*
 * Computes the seconds from a given time until the next restartHour:00, adding one more day when
 * that moment is six hours away or less.
 */
using System;

namespace Telranor.SipClient.Restart
{
    public class Scheduler
    {
        public static int GetSecondsTillNextRestart(DateTime currentTime, int restartHour)
        {
            var nextRestart = currentTime;

            if (currentTime.Hour >= restartHour)
            {
                nextRestart = currentTime.AddDays(1d);
            }

            // The DateTime constructor throws for a restartHour outside 0 to 23.
            nextRestart = new DateTime(nextRestart.Year, nextRestart.Month, nextRestart.Day, restartHour, 0, 0);

            var totalSeconds = (int)(nextRestart - currentTime).TotalSeconds;

            // Example: at 22:00 with restartHour 4 the next 04:00 is 21600 s away, which is not
            // more than six hours, so 86400 is added for a result of 108000.
            if (totalSeconds <= TimeSpan.FromHours(6d).TotalSeconds)
            {
                totalSeconds += (int)TimeSpan.FromDays(1d).TotalSeconds;
            }

            return totalSeconds;
        }
    }
}
