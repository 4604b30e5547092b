/*
 * Provides the common execution path for device requests. Each subclass supplies a socket id for
 * the action, a payload built from the caller's arguments, and a parser for the reply payload.
 * Execute assembles six values (service id, service code, address, mode, socket id, payload), runs
 * them through the IOCTransactionWrapper, and converts the outcome into a two-element {bool,
 * value} array. Native encoding and decoding are sealed to throw, so all traffic goes through the
 * wrapper.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System.Diagnostics;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    internal abstract class MessagingRequest : Request
    {
        protected readonly byte deviceServiceCode;
        protected readonly byte deviceServiceId;
        protected readonly IOCTransactionWrapper messagingWrapper;
        protected readonly SystemProtocol systemProtocol;

        protected MessagingRequest(IKernel kernel, string requestId, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper,
                                   byte deviceServiceId, byte deviceServiceCode)
           : base(requestId, ownerProtocol, kernel)
        {
            this.messagingWrapper = messagingWrapper;
            this.deviceServiceId = deviceServiceId;
            this.deviceServiceCode = deviceServiceCode;
            // The cast throws if the owner is not a SystemProtocol. Subclasses rely on this field
            // to reach socketIdManagement.
            systemProtocol = (SystemProtocol) ownerProtocol;
        }

        /// <summary>
        /// Package les appels à l'IocMessaging.
        /// </summary>
        /// <returns></returns>
        public override object[] Execute(params object[] arguments)
        {
            object[] returnedArguments = null;

            // Every caller must pass the IOC address, the conversation mode and the action id as
            // arguments 0 to 2. Subclass-specific arguments start at index 3.
            byte iocAddress = (byte) arguments[0];
            byte conversationMode = (byte) arguments[1];
            string actionId = (string) arguments[2];

            Debug.Assert(!String.IsNullOrEmpty(actionId));

            object[] iocArguments = new object[6];
            iocArguments[0] = deviceServiceId;
            iocArguments[1] = deviceServiceCode;
            iocArguments[2] = iocAddress;
            iocArguments[3] = conversationMode;
            // GetSocketId runs before the payload is validated. A socket may therefore be opened
            // or looked up even when GetApplicationDatas then rejects the arguments.
            iocArguments[4] = GetSocketId(actionId);

            // The whole argument array is handed over, so subclasses index their own values from 3
            // upwards.
            ApplicationDatas appDatas = GetApplicationDatas(arguments);
            if (appDatas.Success)
            {
                iocArguments[5] = appDatas.Datas;
                object[] messagingResult = messagingWrapper.Execute(iocArguments);
                // The wrapper must return {bool, byte[]}. A null result, or one with a single
                // element such as {false}, becomes "Messaging failed."
                if (messagingResult != null && messagingResult.Length > 1)
                {
                    bool success = (bool)messagingResult[0];
                    if (success)
                    {
                        byte[] data = (byte[])messagingResult[1];
                        ApplicationDatas returnedValues = GetApplicationObjects(data);

                        // There are three result shapes: {true, Objects}; {false, ErrorMessage}
                        // when ErrorCode is -1; and {false, ErrorCode} otherwise.
                        if (returnedValues.Success)
                        {
                            returnedArguments = new object[] { true, returnedValues.Objects };
                        }
                        else
                        {
                            if (returnedValues.ErrorCode == -1)
                            {
                                returnedArguments = new object[] { false, returnedValues.ErrorMessage };
                            }
                            else
                            {
                                returnedArguments = new object[] { false, returnedValues.ErrorCode };
                            }
                        }
                    }
                    else
                    {
                        returnedArguments = new object[] { false, "Messaging failed." };
                    }
                }
                else
                {
                    returnedArguments = new object[] { false, "Messaging failed." };
                }
            }
            else
            {
                returnedArguments = new object[] { false, appDatas.ErrorMessage };
            }

            return returnedArguments;
        }

        /// <summary>
        /// Sealed so that subclasses cannot encode frames themselves; any direct call throws
        /// NotSupportedException.
        /// </summary>
        public sealed override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            throw new NotSupportedException();
        }

        public sealed override object[] DecodeFromNativeFormat(byte[] response)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// These are the three hooks every request overrides: the socket choice, the reply parser,
        /// and the payload builder that Execute calls in that order.
        /// </summary>
        protected abstract byte GetSocketId(string actionId);
        protected abstract ApplicationDatas GetApplicationObjects(byte[] messagingBytes);
        protected abstract ApplicationDatas GetApplicationDatas(object[] arguments);
    }
}
