/*
 * Checks the seconds the scheduler counts from 01:30 until a restart at a given hour, across its
 * same-day and next-day cases.
 */
using System;
using Telranor.SipClient.Restart;
using Xunit;

namespace Telranor.SipClient.Tests
{
    public class SchedulerTests
    {
        [Fact]
        public void NextRestartIsTheHourTodayTomorrowOrADayLaterWhenLessThanSixHoursAway()
        {
            var now = new DateTime(2026, 3, 10, 1, 30, 0);

            Assert.Equal((int)TimeSpan.FromHours(7.5).TotalSeconds, Scheduler.GetSecondsTillNextRestart(now, 9));
            Assert.Equal((int)TimeSpan.FromHours(23.5).TotalSeconds, Scheduler.GetSecondsTillNextRestart(now, 1));
            // Hour 3 is only 1.5 hours away, under six, so the restart moves a further day: 24 +
            // 1.5 = 25.5 hours.
            Assert.Equal((int)TimeSpan.FromHours(24 + 1.5).TotalSeconds, Scheduler.GetSecondsTillNextRestart(now, 3));
        }
    }
}
