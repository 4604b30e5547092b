using System;

namespace TeSysUUtilities
{
    /// <summary>
    /// The LogMessage class is an internal class used to prepare messages inside a LogMessageCollection 
    /// to pass to the ILogManager to display messages 
    /// </summary>
    internal class LogMessage
    {
        #region Private Members

        #region Variables
        /// <summary>
        /// All fields are readonly, so an instance never changes after it is built.
        /// </summary>
        private readonly object sender;
        private readonly string message;
        private readonly DateTime timeStamp;
        #endregion

        #endregion

        #region Public Members

        #region Constructors

        /// <summary>
        /// <para>Constructor that creates and empty LogMessage instance</para>
        /// </summary>
        public LogMessage()
        {
            sender = null;
            message = string.Empty;
            // The parameterless constructor stamps local time; the other constructor keeps
            // whatever time the caller passes.
            timeStamp = DateTime.Now;
        }

        /// <summary>
        /// <para>Constructor that creates a LogMessage instance and initializes it</para>
        /// </summary>
        /// <param name="sender">The sender object <seealso cref="Object">Object</seealso></param>
        /// <param name="message">The message described in the log</param>
        /// <param name="timeStamp">The time the instance was logged at</param>
        public LogMessage(object sender, string message, DateTime timeStamp)
        {
            this.sender = sender;
            this.message = message;
            this.timeStamp = timeStamp;
        }
        #endregion

        #region Properties

        /// <summary>
        /// <para>The sender of the log</para>
        /// </summary>
        public object Sender
        {
            get
            {
                return this.sender;
            }
        }

        /// <summary>
        /// <para>The message described inside the log</para>
        /// </summary>
        public string Message
        {
            get
            {
                return this.message;
            }
        }

        /// <summary>
        /// <para>The time the LogMessage instance was created at</para>
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                return this.timeStamp;
            }
        }

        #endregion

        #endregion
    }
}
