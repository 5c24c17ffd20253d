/*
 * Raises DeviceIsIdle for the connected paired device after its IdleTimeout seconds, then again
 * every IdleRepeatTimeout seconds. Outside calls drive the single shared timer. Connecting a
 * device starts it, and disconnecting stops it. Starting a call stops it, and ending a call
 * restarts the full IdleTimeout.
 */
using System;


namespace Telranor.SipClient.Idle
{
    public delegate void DeviceIsIdleHandler(IPairedDevice idleDevice);

    public class IdleService
    {
        private readonly ITimer _idleTimer;

        private IPairedDevice _connectedDevice;

        /// <summary>
        /// While this is true, DeviceConnected only stores the device and does not start the timer.
        /// </summary>
        private bool _carepointIsOnCall;

        public event DeviceIsIdleHandler DeviceIsIdle;

        public IdleService(ITimer idleTimer)
        {
            _idleTimer = idleTimer;
            if (_idleTimer == null)
            {
                throw new ArgumentNullException("idleTimer");
            }
            _idleTimer.Tick += IdleTimerOnTick;
        }

        /// <summary>
        /// Stopping first matters because the Timer implementation repeats. With a repeat timeout
        /// of 0, StartTimer does nothing, and only this stop prevents further ticks. Example:
        /// IdleTimeout 60 and IdleRepeatTimeout 30 fire at 60 s, 90 s, 120 s and so on.
        /// </summary>
        private void IdleTimerOnTick()
        {
            _idleTimer.StopTimer();
            StartRepeatIdleTimer();

            // The event is raised after rearming. A handler that calls CarepointIsOnCall(true) or
            // DeviceDisconnected therefore stops the repeat.
            DeviceIsIdle?.Invoke(_connectedDevice);
        }

        public void DeviceConnected(IPairedDevice device)
        {
            _connectedDevice = device;

            if (!_carepointIsOnCall)
            {
                StartIdleTimer();
            }
        }

        public void DeviceDisconnected()
        {
            _connectedDevice = null;
            _idleTimer.StopTimer();
        }

        /// <summary>
        /// Ending a call restarts the first-stage IdleTimeout, not the repeat interval. If no
        /// device is connected, nothing starts.
        /// </summary>
        public void CarepointIsOnCall(bool isOnCall)
        {
            _carepointIsOnCall = isOnCall;

            if (_carepointIsOnCall)
            {
                _idleTimer.StopTimer();
            }
            else
            {
                StartIdleTimer();
            }

        }

        private void StartIdleTimer()
        {
            if (_connectedDevice != null)
            {
                StartTimer(_connectedDevice.IdleTimeout);
            }
        }

        private void StartRepeatIdleTimer()
        {
            if (_connectedDevice != null)
            {
                StartTimer(_connectedDevice.IdleRepeatTimeout);
            }
        }

        /// <summary>
        /// A timeout of zero or less leaves the timer untouched, which disables that stage.
        /// </summary>
        private void StartTimer(int timeout)
        {
            if (timeout > 0)
            {
                _idleTimer.StartTimer(timeout);
            }
        }
    }
}
