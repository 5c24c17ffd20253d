/*
 * Stands in for the controller that VocalVoipSdk reports to. Each call and message callback
 * becomes one line of text in a shared list. Tests call WaitFor from their own thread to block
 * until a given line appears, then inspect the whole sequence through Events. The callbacks it
 * does not record do nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Telranor.eNet;
using Telranor.eNet.eBridge;

namespace Telranor.SipClient.Tests
{
    /// <summary>
    /// Test double of the Controller's side of VocalVoipSdk: records the call and message events as
    /// text, in order.
    /// </summary>
    internal class RecordingSdkController : ISdkController
    {
        /// <summary>
        /// Callbacks add to this list on other threads while the test thread reads it, so every
        /// access locks the list itself.
        /// </summary>
        private readonly List<string> _events = new List<string>();

        public List<string> Events
        {
            // Returns a copy taken under the lock, so callers can search or enumerate it while
            // callbacks keep adding.
            get { lock (_events) return new List<string>(_events); }
        }

        /// <summary>
        /// Waits up to five seconds for the event; true once it has been recorded.
        /// </summary>
        public bool WaitFor(string expectedEvent)
        {
            // Polls a fresh copy until the exact string is present or 5000 ms pass. On timeout it
            // returns false instead of throwing, so the test has to assert on the result.
            return SpinWait.SpinUntil(() => Events.Contains(expectedEvent), 5000);
        }

        private void Record(string recordedEvent)
        {
            lock (_events) _events.Add(recordedEvent);
        }

        public void OnDialingEvent(string remoteSipAddress) { Record("Dialing " + remoteSipAddress); }
        /// <summary>
        /// Each line is the callback's name without "On" and "Event", followed by its arguments
        /// separated by spaces. For example, OnCallAnsweredEvent("sip:a@b", true) records
        /// "CallAnswered sip:a@b True".
        /// </summary>
        public void OnCallAnsweredEvent(string remoteSipAddress, bool answered) { Record("CallAnswered " + remoteSipAddress + " " + answered); }
        public void OnHungUpEvent(string remoteSipAddress) { Record("HungUp " + remoteSipAddress); }
        public void OnIncomingCallEvent(Contact contact) { Record("IncomingCall " + contact.DisplayName + " " + contact.SipAddress); }
        public void OnOutgoingCallAnsweredEvent(string remoteSipAddress) { Record("OutgoingCallAnswered " + remoteSipAddress); }
        public void OnOutgoingCallFailedEvent(SipCallErrorReason reason) { Record("OutgoingCallFailed " + reason); }
        public void ReceivedSipMessage(string text, string fromP2pSipAddress) { Record("Received " + text + " from " + fromP2pSipAddress); }

        /// <summary>
        /// The interface requires these members, but they play no part in the call and message flow
        /// being checked, so they do nothing.
        /// </summary>
        public void OnSdkInitializedEvent(bool success) { }
        public void OnInitializedAccountEvent(bool success) { }
        public void OnConnectedToSipServerEvent(bool success) { }
        public void OnDevicesLoadedEvent() { }
        public void OnAudioModeChangedEvent(AudioSettings.Mode mode) { }
        public void OnMicLevelChangedEvent(int level) { }
        public void OnSpeakerVolumeChangedEvent(int volume) { }
        public void OnMicMuteEvent(bool muted) { }
        public void OnSpeakerMuteEvent(bool muted) { }
        public void OnHoldChangedEvent(bool isOnLocalHold, bool isOnRemoteHold) { }
        public void OnAddStatusEvent(Status.Ids statusId) { }
        public void OnAddStatusEvent(Status.Ids statusId, string statusText) { }
        public void UpdateDeviceIpBasedOnSipAddress(string sipAddress) { }
        /// <summary>
        /// No window is provided to draw video into.
        /// </summary>
        public IntPtr GetVideoWindowHandle(VideoLayout.Locations location) { return IntPtr.Zero; }
        public void OnReceivedLogMessage(string logMessage) { }
    }
}
