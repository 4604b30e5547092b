using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    /// Opens a system download. The caller passes the module descriptors to project, and the reply
    /// returns the module list.
    /// </summary>
    internal class OpenSystemDownload : MessagingRequest
    {
        public const string REQUEST_ID = "OpenSystemDownload";
        public const int DEVICE_SERVICE_ID = 172;
        public const int DEVICE_SERVICE_CODE = 1;

        public OpenSystemDownload(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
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

            // The return code is at index 1. A zero code needs the module count at index 2 and
            // exactly 3 + 5 × count bytes.
            if (messagingBytes.Length > 1)
            {
                // Si 0  => Rien d'attendu
                // Si 1 => Code Erreur
                // Sinon => Il y a un code d'erreur
                byte returnCode = messagingBytes[1];

                // A zero code followed by nothing else keeps the failure "Bad result size".
                if (returnCode == 0)
                {
                    if (messagingBytes.Length > 2)
                    {
                        byte numberOfModules = messagingBytes[2];
                        if (messagingBytes.Length == (numberOfModules*5) + 3)
                        {
                            object[] returnedValues = new object[1 + numberOfModules];
                            returnedValues[0] = returnCode;

                            for (int i = 0; i < numberOfModules; i++)
                            {
                                // Module i starts at offset 3 + 5i: a type byte, a number byte and
                                // a three-byte id.
                                int curOffset = (i*5) + 3; // 3 pour les deux premiers octets d'entête + le count
                                object[] curElem = new object[3];

                                // Retourne un tableau de 3 éléments
                                // 0 -> ObjectType (SocketMonitoring ou SocketMessaging)
                                // 1 -> Numéro du module
                                // 2 -> Tableau de 3 octets

                                byte[] moduleId = new byte[3];
                                curElem[0] = messagingBytes[curOffset];
                                curElem[1] = messagingBytes[curOffset + 1];
                                for (int j = 0; j < 3; j++)
                                {
                                    moduleId[j] = messagingBytes[curOffset + 2 + j];
                                }
                                curElem[2] = moduleId;
                                returnedValues[i + 1] = curElem;
                            }

                            appDatas.Objects = returnedValues;
                            appDatas.Success = true;
                        }
                        // Si ce n'est pas vrai bad result size
                    }
                    // Il n'est pas possible d'avoir que deux octets ?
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
            return (UInt16)((firstByte << 8) | secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas appDatas = new ApplicationDatas { Success = false, ErrorMessage = "Not enough arguments" };

            // Le premier argument est le numéro de périphérique
            // Le second argument est le count du nombre de modules à téléchargés
            // S'il y a plus de 3 arguments, alors il est possible de projeter

            // Si la projection doit être faite les trois derniers octet doivent être à null
            // Les 3 premiers octets définissent les trois derniers bytes de la présentation
            if (arguments.Length > 3)
            {
                // récupération de les données de projection
                object[] projection = (object[])arguments[arguments.Length - 1];

                byte numberOfModules = (byte)projection[1];
                // Each module takes five bytes, so the payload is 2 + 5 × count bytes: a zero
                // byte, the count, then the descriptors.
                UInt16 len = (UInt16)(numberOfModules * 0x05);
                byte[] datas = new byte[2 + len];

                datas[0] = 0x00;
                datas[1] = numberOfModules;

                int dataIndex = 2;
                bool ko = false;
                for (int i = 0; i < numberOfModules; i++)
                {
                    // Descriptors are read from index 3 onward, one per module, each as {type
                    // byte, number byte, byte[3]}. Because the last argument is also read as the
                    // projection, the count it gives should match the descriptors in front of it.
                    object[] arg = (object[])arguments[i + 3];

                    // A descriptor that does not have three parts, or whose id is not three bytes,
                    // stops the loop. The result then stays "Not enough arguments".
                    if (arg.Length != 3)
                    {
                        ko = true;
                        break;
                    }

                    byte[] tab = (byte[])arg[2];
                    if (tab.Length != 3)
                    {
                        ko = true;
                        break;
                    }

                    datas[dataIndex] = (byte)arg[0];
                    datas[dataIndex + 1] = (byte)arg[1];

                    // byte[3]
                    tab.CopyTo(datas, dataIndex + 2);
                    dataIndex += 5;
                }

                if (!ko)
                {
                    appDatas.Success = true;
                    appDatas.Datas = datas;
                }
            }

            return appDatas;
        }

        /// <summary>
        /// Extraie les octets de poids faible d'un code.
        /// Exemple 0x0123 => 0x23
        /// </summary>
        /// <param name="code">Le code.</param>
        /// <returns></returns>
        public static byte GetLeastSignificantByte(UInt16 code)
        {
            return (byte) (code & 0xFF);
        }

        /// <summary>
        /// Extraie les octets de poids fort d'un code.
        /// Exemple 0x0123 => 0x01
        /// </summary>
        /// <param name="code">Le code.</param>
        /// <returns></returns>
        public static byte GetMostSignificantByte(UInt16 code)
        {
            // The shift already leaves only the high byte, so the mask changes nothing.
            byte t = (byte) (code >> 8);
            return (byte) (t & 0xFF);
        }
    }
}
