/*
 * Represents a contact entry whose display name, SIP address and grid position raise
 * PropertyChanged when set, so a bound view can refresh. GetDisplayName picks the text to show.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Telranor.eNet.eBridge
{
    public class Contact : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain auto-property; unlike the properties below, setting it raises no
        /// PropertyChanged.
        /// </summary>
        public string IpAddress { get; set; }

        #region Notifiyable Properties

        private string _displayName;
        private string _sipAddress;
        private int _row;
        private int _column;

        public event PropertyChangedEventHandler PropertyChanged;

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                // The event fires on every assignment, even when the new value equals the old one.
                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        public string SipAddress
        {
            get { return _sipAddress; }
            set
            {
                _sipAddress = value;
                OnPropertyChanged("SipAddress");
            }
        }

        public int Row
        {
            get { return _row; }
            set
            {
                _row = value;
                OnPropertyChanged("Row");
            }
        }

        public int Column
        {
            get { return _column; }
            set
            {
                _column = value;
                OnPropertyChanged("Column");
            }
        }

        /// <summary>
        /// Copying the delegate to a local first means a subscriber removed between the null check
        /// and the call cannot cause a NullReferenceException.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Falls back to the SIP address when there is no display name. For incoming-call contacts
        /// that is the P2P SIP address.
        /// </summary>
        public string GetDisplayName()
        {
            return !string.IsNullOrEmpty(DisplayName) ? DisplayName : SipAddress;
        }
    }
}
