using System;
using System.Runtime.Serialization;

namespace ExtGUILibrary.Common
{
	/// <summary>
	/// Exception from ExtGUILibrary library.
	/// </summary>
	[Serializable]
    public sealed class ExtGUILibraryException : Exception
	{
        //================================================================
        // Constants

        /// <summary>
        /// Constant for separate the parameters.
        /// </summary>
        private const string _SEP = ": ";

        /// <summary>
        /// Constant for format the first message (%1).
        /// </summary>
        private const string _MESSAGE_ARG1 = "%1";

        /// <summary>
        /// Constant for format the second message (%2).
        /// </summary>
        private const string _MESSAGE_ARG2 = "%2";
        
        //================================================================
        /// <summary>
        /// Exception constructor.
        /// </summary>
        public ExtGUILibraryException()
        {
        }

        //================================================================
        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="message">Message exception.</param>
        public ExtGUILibraryException(string message) : base(message)
        {
        }

        //================================================================
        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="message">Message exception.</param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception.
        /// </param>
        public ExtGUILibraryException(
            string message, 
            Exception innerException)
            : base(message, innerException)
        {
        }

        //================================================================
        /// <summary>
        /// Constructor para deserializar el objeto.
        /// </summary>
        /// <param name="info">Serialization info object.</param>
        /// <param name="context">Serialization context object.</param>
        private ExtGUILibraryException(
            SerializationInfo info, 
            StreamingContext context)
            : base(info, context)
		{
		}

        //================================================================
        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="method">Method name which produce the exception.</param>
        /// <param name="message">Message exception.</param>
        public ExtGUILibraryException(
            string method,
            string message)
            : base(method + _SEP + message)
        {
        }

        //================================================================
        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="method">Method name which produce the exception.</param>
        /// <param name="message">Message exception.</param>
        /// <param name="arg1">First message argument.</param>
        public ExtGUILibraryException(
            string method,
            string message,
            string arg1)
            : base(method + _SEP + 
            (message != null ? 
            message.Replace(_MESSAGE_ARG1, arg1) : string.Empty))
        {
        }

        //================================================================
        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="method">Method name which produce the exception.</param>
        /// <param name="message">Message exception.</param>
        /// <param name="arg1">First message argument.</param>
        /// <param name="arg2">Second message argument.</param>
        public ExtGUILibraryException(
            string method,
            string message,
            string arg1,
            string arg2)
            : base(method + _SEP + 
            (message != null ? 
            message.Replace(_MESSAGE_ARG1, arg1).
            Replace(_MESSAGE_ARG2, arg2) : 
            string.Empty))
        {
        }
	}
}
