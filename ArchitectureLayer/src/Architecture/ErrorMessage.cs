/*
 * Carries one error or warning raised by an architecture element, as used by
 * CheckDataCompatibility: the source element, a result flag, a message type and a reason text, all
 * set by the constructor. Message returns the reason text.
 */
using System;
namespace ArchitectureLayer.Architecture
{
    public class ErrorMessage
    {
        public enum MessageType {ERRROR,WARNING};


        private readonly IArchitectureElement architectureElement;
        private readonly String messageReason;
        private readonly MessageType messageType;

        private String message;
        private bool result;

        public ErrorMessage(IArchitectureElement architectureElement , bool result ,MessageType messageType ,  string messageReason)
        {
            this.architectureElement = architectureElement;
            this.result = result;
            this.messageType = messageType;
            this.messageReason = messageReason;

           
        }

        public bool Result
        {
            get { return result; }
        }

        /// <summary>
        /// Copies the reason into the message field on each read and returns it; it is virtual, so
        /// a subclass can override it.
        /// </summary>
        public virtual String Message
        {
            get
            {
                     message = messageReason;
                return message;
            }
        }

        public IArchitectureElement ArchitectureElement
        {
            get
            {
                return architectureElement;
            }
        }

    }
}
