/*
 * Checks IdleService against a timer that the test drives by hand. Each test connects a
 * PairedDevice, changes the call state or fires Tick, then compares the recorded start and stop
 * calls and the devices reported through DeviceIsIdle. xUnit builds a new instance for each test,
 * so every test begins with an empty timer log and an empty idle list.
 */
using System;
using System.Collections.Generic;
using Telranor.SipClient.Idle;
using Xunit;

namespace Telranor.SipClient.Tests
{
    public class IdleServiceTests
    {
        /// <summary>
        /// Records each start and stop; Fire raises Tick as the countdown's end would.
        /// </summary>
        private class TestTimer : ITimer
        {
            /// <summary>
            /// Entries are "start N" or "stop", so a whole sequence can be compared as one string
            /// array.
            /// </summary>
            public List<string> Calls { get; } = new List<string>();

            public event TickHandler Tick;

            public void StartTimer(int seconds)
            {
                Calls.Add("start " + seconds);
            }

            public void StopTimer()
            {
                Calls.Add("stop");
            }

            public DateTime GetCurrentTime()
            {
                return DateTime.Now;
            }

            /// <summary>
            /// Tick is raised synchronously on the test thread, so the service has finished
            /// reacting when Fire returns.
            /// </summary>
            public void Fire()
            {
                Tick?.Invoke();
            }
        }

        private readonly TestTimer _timer = new TestTimer();
        private readonly IdleService _idleService;
        private readonly List<IPairedDevice> _idleDevices = new List<IPairedDevice>();

        public IdleServiceTests()
        {
            _idleService = new IdleService(_timer);
            _idleService.DeviceIsIdle += device => _idleDevices.Add(device);
        }

        [Fact]
        public void ConnectedDeviceIsReportedIdleThenAgainAfterEachRepeatTimeout()
        {
            var device = new PairedDevice { IdleTimeout = 60, IdleRepeatTimeout = 30 };

            _idleService.DeviceConnected(device);
            _timer.Fire();

            // Expected trace: connecting starts the 60-second countdown, and the tick stops it,
            // reports the device once and starts the 30-second repeat.
            Assert.Equal(new[] { "start 60", "stop", "start 30" }, _timer.Calls);
            Assert.Equal(new IPairedDevice[] { device }, _idleDevices);
        }

        [Fact]
        public void CallStopsTheCountdownAndItsEndRestartsIt()
        {
            _idleService.DeviceConnected(new PairedDevice { IdleTimeout = 60, IdleRepeatTimeout = 30 });
            // Drops the "start 60" from connecting, so the assertions below see only what the call
            // changes cause.
            _timer.Calls.Clear();

            _idleService.CarepointIsOnCall(true);
            Assert.Equal(new[] { "stop" }, _timer.Calls);

            _idleService.CarepointIsOnCall(false);
            // Ending the call restarts the countdown with the full IdleTimeout of 60, not the
            // repeat timeout of 30.
            Assert.Equal(new[] { "stop", "start 60" }, _timer.Calls);
        }

        [Fact]
        public void TimeoutOfZeroOrLessStartsNothing()
        {
            _idleService.DeviceConnected(new PairedDevice { IdleTimeout = 0, IdleRepeatTimeout = -5 });
            _timer.Fire();

            // Connecting with 0 records nothing, and the tick records its stop but no start for
            // the repeat timeout of -5.
            Assert.Equal(new[] { "stop" }, _timer.Calls);
        }
    }
}
