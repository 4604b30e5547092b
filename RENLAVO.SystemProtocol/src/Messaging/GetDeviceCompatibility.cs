using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    /// Asks the module for its compatibility code and, when present, the projection parameters that
    /// go with it.
    /// </summary>
    internal class GetDeviceCompatibility : MessagingRequest
    {
        public const string REQUEST_ID = "GetDeviceCompatibility";
        public const int DEVICE_SERVICE_ID = 172;
        public const int DEVICE_SERVICE_CODE = 7;

        public GetDeviceCompatibility(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        /// <summary>
        /// Opens a continuous socket for the action id.
        /// </summary>
        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Bad result size"};

            // This initial value is never returned; the code is always overwritten before a
            // successful result.
            byte compatibilityCode = 1;

            // Two bytes or fewer give "Bad result size". The code is at index 1, the parameter
            // length at index 2, and the parameters start at index 3.
            if (messagingBytes.Length > 2)
            {
                // Si 0 : 2 octets => Bad result size
                // Le premier octet correspond au CompatibilityCode.
                // Le premier octet peut être égal à
                //      0 (COMPATIBLE)
                //      1 (DEVICE_TYPE_DIFFERENT)
                //          Hard ou Soft module différent de ce qui est demandé dans la projection.
                //          Il faut éditer la projection et incrémenter la révision jusqu'à ce que le module soit compatible.
                //      2 (VERSION_DIFFERENT)
                //          Le protocole envoi le firmware demandé dans les datas II avec ce code.
                //          Il signifie que l'on peut reprojeter le système pour utiliser ce device.
                //      3 (VERSION_INCOMPATIBLE)
                //          Le protocole envoi le firmware demandé dans les datas II avec ce code.
                //          Il signifie que l'on ne peut pas reprojeter le système pour utiliser ce device parce que qu'il n'y a pas de retro-compatibilité.
                //          Il faudra upgrader le module vers le firmware demandé.
                //          Il faut éditer la projection et incrémenter la révision jusqu'à ce que le module soit compatible.
                //      4 (FOLLOWER_VERSION_INCOMPATIBLE)
                //          Le suiveur demandé dans les datas II avec ce code.
                //          Il signifie qu'on peut reprojeter.
                //      5 (VERSION_LICENCE)
                //          Le protocole envoi la licence demandé dans les datas II avec ce code.
                //          Il signifie qu'on peut reprojeter pour utiliser le module.
                //      6 (VERSION_LICENCE_INCOMPATIBLE)
                //          Le protocole envoi la licence demandé dans les datas II avec ce code.
                //          Il signifie qu'on peut pas reprojeter pour utiliser le module.
                //
                // Le second octet correspond à la taille des autres données.
                // Il peut être égal à 0, ce qui signifie qu'il n'y a pas d'autres données (en théorie, ce cas ne devrait pas arriver).
                // S'il est différent de 0, il définit le nombre d'octets des données qui suivent
                // (en théorie pour tout les codes sauf le premier devraient avoir des données).
                compatibilityCode = messagingBytes[1];

                // Les datas II
                if (messagingBytes.Length > 3)
                {
                    // The byte at index 2 gives the copy length. For example, [x, 2, 3, a, b, c]
                    // returns the code 2 and the parameters {a, b, c}.
                    byte[] projectionParameters = new byte[messagingBytes[2]];
                    Array.Copy(messagingBytes, 3, projectionParameters, 0, projectionParameters.Length);

                    appDatas.Success = true;
                    appDatas.Objects = new object[] { compatibilityCode, projectionParameters };
                }
                else
                {
                    // Pas de datas II
                    appDatas.Success = true;
                    // With exactly three bytes there are no parameters, so the second result
                    // object is null.
                    appDatas.Objects = new object[] { compatibilityCode, null };
                }
            }
            
            return appDatas;
        }

        /// <summary>
        /// Joins two bytes big-endian, so 0x01 and 0x23 give 0x0123.
        /// </summary>
        public static UInt16 _GetWord(byte firstByte, byte secondByte)
        {
            return (UInt16) ((firstByte << 8) | secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Not enough arguments"};

            // Takes only the three base arguments and sends a single zero byte.
            if (arguments.Length == 3)
            {
                // On fabrique la trame complete
                appDatas.Success = true;
                appDatas.Datas = new byte[1];
            }
            return appDatas;
        }
    }
}
