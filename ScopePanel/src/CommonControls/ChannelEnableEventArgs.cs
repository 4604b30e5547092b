 /*
  * Carries an immutable event payload reporting that a channel, identified by a path and a device
  * name, was switched on or off. Its values are fixed at construction and exposed as read-only
  * properties.
  */
 namespace ScopePanel.CommonControls
{
    using System;

    public class ChannelEnableEventArgs : EventArgs
    {
        #region Members

        private readonly bool enabled;
        private readonly string path;
        private readonly string deviceName;

        #endregion Members

        #region Constructors

        /// <summary>
        /// The model argument is stored and exposed as DeviceName. No argument is checked, so null
        /// strings are stored as given.
        /// </summary>
        public ChannelEnableEventArgs(string path, string model, bool enabled)
        {
            this.path = path;
            this.enabled = enabled;
            this.deviceName = model;
        }

        #endregion Constructors

        #region Public Properties

        public string Path
        {
            get { return this.path; }
        }

        public bool Enabled
        {
            get { return this.enabled; }
        }
        public string DeviceName
        {
            get { return deviceName; }
        }
        #endregion Public Properties
    }
}
