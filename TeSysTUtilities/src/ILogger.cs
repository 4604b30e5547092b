/*
 * Contract for logging a message with its sender and caller-supplied timestamp.
 */
using System;

namespace TeSysTUtilities
{
    interface ILogger
    {
        void LogMessage(object sender, string message, DateTime timeStamp);
    }
}
