using System.Drawing;

namespace Telranor.eNet
{
    /// <summary>
    /// Class to manage an eNetworker status.
    /// </summary>
    public class Status
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Id of the status.
        /// </summary>
        public Ids Id { get; set; }

        /// <summary>
        /// Gets or sets the type of the status.
        /// </summary>
        public Types Type { get; set; }

        /// <summary>
        /// Gets or sets the text of the status.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the color of the status text.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets the timeout of the status.
        /// </summary>
        public int Timeout { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a default instance of the Status class.
        /// </summary>
        public Status()
        {
            // The defaults are an undefined general status with empty red text, shown once.
            Id = Ids.Undefined;
            Type = Types.General;
            Text = "";
            Color = Color.Red;
            Timeout = ONLY_SHOW_ONCE;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Timeout uses 0 for a status shown only once and -1 for one that never times out.
        /// </summary>
        public const int ONLY_SHOW_ONCE = 0;
        public const int NEVER_TIMES_OUT = -1;

        #endregion

        #region Enums

        /// <summary>
        /// Enumerated list of status ids.
        /// </summary>
        public enum Ids
        {
            /// <summary>
            /// Members take implicit values from 0 in order, so inserting or reordering them
            /// changes the number of every later member. Undefined is 0, which makes it
            /// default(Ids).
            /// </summary>
            Undefined,

            ClearStatus,

            InitializingVideoSdk,
            VideoSdkInitialized,
            ErrorInitializingVideoSdk,
            ErrorInitializingVideoSdkCore,
            ErrorInitializingSipAccount,
            ConnectingToSipServer,
            ConnectedToSipServer,
            ErrorConnectingToSipServer,
            SdkCoreNotInitialized,
            AccountNotLoggedIntoSipServer,
            NoDestinationAddressSpecified,
            AnotherCallInProgress,
            Dialing,
            ErrorDialing,
            Ringing,
            OutgoingCallAnswered,
            OutgoingCallRejected,

            CallHungUpLocally,
            CallHungUpRemotely,

            OffHold,
            LocalHold,
            RemoteHold,
            LocalAndRemoteHold,

            IncomingCall,
            AnsweredCall,
            ErrorAnsweringCall,

            PressTwiceToHangUp,

            ConnectingToGdServer,
            ErrorConnectingToGdServer,
            ConnectedToGdServer,

            CheckingForMessages,

            ReceivedMessage,

            SendingMessage,
            ErrorSendingMessage,
            MessageSent,

            CloseButtonDisabled,

            DiscoveringMonitors,
            NoMonitorsDiscovered,
            DiscoveredMonitors,

            Getting12LeadList,
            ErrorGetting12LeadList,
            No12LeadsFound,
            Got12LeadList,
            Downloading12Lead,
            ErrorDownloading12Lead,
            Downloaded12Lead,
            Converting12LeadToPdf,
            Converted12LeadToPdf,
            ErrorConverting12LeadToPdf,
            Converting12LeadToTlm,
            ErrorConverting12LeadToTlm,
            Converted12LeadToTlm,
            Sending12Lead,
            ErrorSending12Lead,
            Sent12Lead,

            GettingCaseList,
            ErrorGettingCaseList,
            NoCasesFound,
            GotCaseList,
            DownloadingCase,
            ErrorDownloadingCase,
            DownloadedCase,
            ConvertingCaseToPdf,
            ConvertedCaseToPdf,
            ErrorConvertingCaseToPdf,

            CheckingForUpdates,
            NoNewUpdatesFound,
            ErrorCheckingForUpdates,
            NewUpdateFound
        }

        /// <summary>
        /// Enumerated list of status types.
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// General is 0, so default(Types) is General.
            /// </summary>
            General,
            Specific
        }

        #endregion
    }
}
