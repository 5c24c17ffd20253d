/*
 * Declares the SIP call error reasons and the eBridge call model. The model covers dial outcomes,
 * call states, an SDK event-receiving controller interface and an internal VoIP SDK command
 * interface.
 */
using System;
using Telranor.SipClient;

namespace Telranor.SipClient
{
    /// <summary>
    /// Undefined is member 0, so default(SipCallErrorReason) is Undefined.
    /// </summary>
    public enum SipCallErrorReason { Undefined, AnotherCallInProgress, CallFailed, DialTimeout, CallRejected, CallTimedOut, CallBusy, DeviceDoesNotExist, DeviceIsDisabled }
}

namespace Telranor.eNet.eBridge
{
    /// <summary>
    /// UndefinedError is member 0 and so the default value. Success is 1, so a zero-initialized
    /// result never reads as success.
    /// </summary>
    public enum DialResult { UndefinedError, Success, SdkCoreNotInitialized, AccountNotLoggedIntoSipServer, NoDestinationAddressSpecified, AnotherCallInProgress, ErrorDialing, AlreadyOnCallWithSpecifiedDestination, AlreadyDialingSpecifiedDestination, OnCallWithTheSameUsernameButDifferentIp, DialingTheSameUsernameButDifferentIp }

    /// <summary>
    /// Idle is member 0 and therefore the default state.
    /// </summary>
    public enum CallState { Idle, DialingOut, Connected, RingingIn }

    /// <summary>
    /// Most members are On…Event notifications. GetVideoWindowHandle is the one query, returning a
    /// native window handle for the given video location.
    /// </summary>
    public interface ISdkController
    {
        void OnSdkInitializedEvent(bool success);
        void OnInitializedAccountEvent(bool success);
        void OnConnectedToSipServerEvent(bool success);
        void OnDevicesLoadedEvent();
        void OnAudioModeChangedEvent(AudioSettings.Mode mode);
        void OnMicLevelChangedEvent(int level);
        void OnSpeakerVolumeChangedEvent(int volume);
        void OnMicMuteEvent(bool muted);
        void OnSpeakerMuteEvent(bool muted);
        void OnDialingEvent(string remoteSipAddress);
        void OnCallAnsweredEvent(string remoteSipAddress, bool answered);
        void OnHoldChangedEvent(bool isOnLocalHold, bool isOnRemoteHold);
        void OnHungUpEvent(string remoteSipAddress);
        void OnIncomingCallEvent(Contact contact);
        void OnOutgoingCallAnsweredEvent(string remoteSipAddress);
        void OnOutgoingCallFailedEvent(SipCallErrorReason reason);
        void ReceivedSipMessage(string text, string fromP2pSipAddress);
        /// <summary>
        /// Two overloads: one takes a status id alone, the other adds status text.
        /// </summary>
        void OnAddStatusEvent(Status.Ids statusId);
        void OnAddStatusEvent(Status.Ids statusId, string statusText);
        void UpdateDeviceIpBasedOnSipAddress(string sipAddress);
        IntPtr GetVideoWindowHandle(VideoLayout.Locations location);
        void OnReceivedLogMessage(string logMessage);
    }

    /// <summary>
    /// The interface has no access modifier, so it is internal to its assembly. Dial returns a
    /// detailed DialResult, whereas the other operations report only true or false, or nothing.
    /// </summary>
    interface IVoipSdk
    {
        void BeginInitializing();
        void Uninitialize();
        bool BeginLoadingDevices();
        void SetAudioCodecs();
        bool SetAudioEffects();
        void SetSrtpPolicy();
        bool SetAudioDevices();
        bool SetMicLevel(int level);
        bool SetSpeakerVolume(int level);
        CallInfo GetCallInfo();
        DialResult Dial(PairedDevice pairedDevice);
        bool Answer();
        bool HangUp();
        void SendOutOfSessionMessage(string message, string sipAddress);
    }
}
