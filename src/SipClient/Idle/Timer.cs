/*
 * Implements ITimer on a WPF DispatcherTimer. The timer is created on the first start, reused
 * afterwards, and its ticks are forwarded as Tick.
 */
using System;
using System.Windows.Threading;

namespace Telranor.SipClient.Idle
{
    public class Timer : ITimer
    {
        public event TickHandler Tick;
        private DispatcherTimer _dispatcherTimer;

        /// <summary>
        /// Each call restarts the count from zero with the new interval. The handler is attached
        /// only when the timer is created, so ticks are never forwarded twice.
        /// </summary>
        public void StartTimer(int seconds)
        {
            if (_dispatcherTimer == null)
            {

                _dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer.Tick += DispatcherTimerOnTick;
            }
            else
            {
                _dispatcherTimer.Stop();
            }

            _dispatcherTimer.Interval = TimeSpan.FromSeconds(seconds);
            _dispatcherTimer.Start();
        }

        public void StopTimer()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Stop();
            }
        }

        /// <summary>
        /// DispatcherTimer keeps firing every interval until stopped. It runs on the dispatcher of
        /// the thread that created it.
        /// </summary>
        private void DispatcherTimerOnTick(object sender, EventArgs eventArgs)
        {
            Tick?.Invoke();
        }

        public DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }
    }
}
