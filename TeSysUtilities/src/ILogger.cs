using System;
using System.Security.AccessControl;

namespace TeSysUUtilities
{
    /// <summary>
    /// Logger interface
    /// </summary>
    internal interface ILogger
    {
        /// <summary>
        /// Log message
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="message">The message which be recorded</param>
        /// <param name="timeStamp">The time when record message</param>
        void LogMessage(object sender, string message, DateTime timeStamp);
    }
}
