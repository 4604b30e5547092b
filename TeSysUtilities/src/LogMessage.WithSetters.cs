/*
 * Carries one log entry, made of sender, text and time stamp, as a single object so Logger can
 * pass it as the state of a thread-pool work item and unpack it in the callback.
 */
using System;

namespace TeSysUUtilities
{
    public class LogMessage
    {

        #region Attributs
        //Attributs
        private Object sender = null;
        /// <summary>
        /// Starts empty, but the constructor replaces it with whatever is passed, including null.
        /// </summary>
        private String message = String.Empty;
        private DateTime timeStamp;
        #endregion

        #region Properties
        //Getter
        public Object Sender
        {
            get { return sender; }
            set { sender = value; }
        }

        public String Message
        {
            get { return message; }
            set{ message = value; }
        }

        public DateTime TimeStamp
        {
            get { return timeStamp; }
            set { timeStamp = value; }
        }
        #endregion

        #region Members
        public LogMessage(Object sender, string message, DateTime timeStamp)
        {
            this.sender     = sender;
            this.message    = message;
            this.timeStamp  = timeStamp;
        }
        #endregion
    }
}
