/*
 * Implements device service 0xBF, sub code 0xD5, as a MessagingRequest. It sends a one-byte
 * priority taken from the fourth caller argument on a newly opened socket. The reply is parsed as
 * a count byte followed by exactly that many one-byte object ids, and those ids are returned as
 * the result objects.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System.Diagnostics;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Identification
{
    internal class GetIdenticationObjectIds : MessagingRequest
    {
        private const byte DEVICE_SERVICE_ID = 0xBF;
        private const byte DEVICE_SUB_CODE = 0xD5;
        private const string REQUEST_ID = "GetIdenticationObjectIds";

        public GetIdenticationObjectIds(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SUB_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas returnValues = new ApplicationDatas();
            returnValues.Success = false;

            // A null or empty reply leaves Success false without setting any error code or message
            // here.
            if (messagingBytes != null && messagingBytes.Length > 0)
            {
                // La liste des ude tous les objets d'identiticaiton
                byte numberOfObjects = messagingBytes[0];
                // The length must be the count plus one. For example, {3, a, b, c} passes with
                // three ids, and a lone {0} gives an empty id list.
                if (numberOfObjects + 1 == messagingBytes.Length)
                {
                    returnValues.Success = true;

                    // La liste des identifiants d'objet
                    object[] returnedObjects = new object[numberOfObjects];
                    // Array.Copy from a byte array into an object array boxes each byte, so
                    // Objects holds boxed bytes.
                    Array.Copy(messagingBytes, 1, returnedObjects, 0, numberOfObjects);

                    returnValues.Objects = returnedObjects;
                }
            }
            return returnValues;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            // These asserts only run in debug builds. In release builds, fewer than four arguments
            // throws at arguments[3], and a non-byte value there fails the unboxing cast.
            Debug.Assert(arguments != null);
            Debug.Assert(arguments.Length == 4);
            ApplicationDatas returnedDatas = new ApplicationDatas();
            returnedDatas.Success = true;

            // 0 -> priorité (toujours à 1 apparemment)
            byte priority = (byte) arguments[3];
            // The payload is one byte holding the priority, and Success is always true.
            byte[] messagingBytes = new byte[1] {priority};
            returnedDatas.Datas = messagingBytes;
            return returnedDatas;
        }
    }
}
