using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    /// Opens a system upload; the reply lists the modules found.
    /// </summary>
    internal class OpenSystemUpload : MessagingRequest
    {
        public const string REQUEST_ID = "OpenSystemUpload";
        public const int DEVICE_SERVICE_ID = 172;
        public const int DEVICE_SERVICE_CODE = 2;

        public OpenSystemUpload(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas { Success = false, ErrorMessage = "Bad result size" };

            // The return code is at index 1. A nonzero code is returned as the ErrorCode.
            if (messagingBytes.Length > 1)
            {
                // Si 0  => Rien d'attendu
                // Si 1 => Code Erreur
                // Sinon => Il y a un code d'erreur
                byte returnCode = messagingBytes[1];

                if (returnCode == 0)
                {
                    // S'il y a au moins 3 octets
                    if (messagingBytes.Length > 2)
                    {
                        // S'il n'y a pas d'octet pour définir le nombre de modules trouvés => Bad result size
                        // Ce count description la longueur de la suite des descriptions de modules
                        byte numberOfModules = messagingBytes[2];
                        // The length must be exactly 3 + 5 × count, so one module needs 8 bytes.
                        // Any other length keeps the failure "Bad result size".
                        if (messagingBytes.Length == (3 + (numberOfModules * 0x05)))
                        {
                            object[] returnedValues = new object[1 + numberOfModules];
                            returnedValues[0] = returnCode;

                            // The offset starts at 3 and advances five bytes per module: a type
                            // byte, a number byte and a three-byte id.
                            for (int i = 0, offset = 3; i < numberOfModules; i++, offset += 5)
                            {
                                object[] curElem = new object[3];

                                // Retourne un tableau de 3 éléments
                                // 0 -> ObjectType (SocketMonitoring ou SocketMessaging)
                                // 1 -> Numéro du module
                                // 2 -> Tableau de 3 octets
                                curElem[0] = messagingBytes[offset];
                                curElem[1] = messagingBytes[offset + 1];

                                byte[] moduleId = new byte[3];
                                for (int j = 0; j < 3; j++)
                                {
                                    moduleId[j] = messagingBytes[offset + 2 + j];
                                }

                                curElem[2] = moduleId;
                                returnedValues[i + 1] = curElem;
                            }
                            appDatas.Objects = returnedValues;
                            appDatas.Success = true;
                        }
                    }
                }
                else
                {
                    // S'il existe un code d'erreur
                    appDatas.ErrorCode = returnCode;
                }
            }
            return appDatas;
        }

        public static UInt16 _GetWord(byte firstByte, byte secondByte)
        {
            return (UInt16) ((firstByte << 8) | secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Not enough arguments"};

            // Le premier argument est le numéro de périphérique
            // Le second argument est le mode de fonctionnement (0 => Standard, 1 => Relax, 2 => Soft)
            if (arguments.Length == 3)
            {
                byte deviceNumber = 0;

                // On fabrique la trame complete

                appDatas.Success = true;
                // L'octet d'entête signifie que l'on veut envoyer la projection pour le device spécifié
                appDatas.Datas = new byte[1] {deviceNumber};
            }

            return appDatas;
        }
    }
}
