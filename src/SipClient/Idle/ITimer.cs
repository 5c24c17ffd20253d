/*
 * Defines a restartable timer counted in seconds that raises Tick, plus a clock query; IdleService
 * depends on it.
 */
using System;

namespace Telranor.SipClient.Idle
{
    public delegate void TickHandler();

    public interface ITimer
    {
        void StartTimer(int seconds);
        void StopTimer();
        event TickHandler Tick;
        DateTime GetCurrentTime();
    }
}
