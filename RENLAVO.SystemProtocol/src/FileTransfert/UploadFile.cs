/*
 * Receives a file from a device into a byte array in three stages, driving BeginUpload,
 * UploadPacket and EndUpload through the wrappers that TransfertFile caches. The begin step
 * returns a session number and the file's byte count, which sizes the receive buffer. Packets are
 * then requested by sequence number from 1 and copied in order until the device marks one as last.
 * The end step sends the last sequence number requested, and the device must echo it. The received
 * bytes must total exactly the announced count, and the result is [true, data] or [false, error,
 * data].
 */
using ArchitectureLayer.Architecture;
using System.Diagnostics;
using RENLAVO.ProtMgr.Communication;
using System;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class UploadFile : TransfertFile
    {
        private const string REQUEST_ID = "UploadFile";
        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="ownerProtocol"></param>
        /// <param name="pollingLoop"></param>
        public UploadFile(IKernel kernel, SystemProtocol ownerProtocol, SendPolling pollingLoop)
            : base(REQUEST_ID, ownerProtocol, kernel, pollingLoop)
        {
        }
        /// <summary>
        /// exécution de la requête
        /// </summary>
        /// <param name="arguments">paramètres de la requêtes</param>
        /// <returns>resultats de la la requêtes</returns>
        public override object[] Execute(params object[] arguments)
        {
            // Eight arguments, in the same order as DownloadFile's first eight; the assert is only
            // compiled into debug builds.
            System.Diagnostics.Debug.Assert(arguments.Length == 8);

            object[] returnsArray;

            bool success = true;
            object errorObject = UNKNOWN_ERROR;
            // retrieve Request parameters
            byte destinationAddress = (byte)arguments[0];
            byte portId = (byte)arguments[1];
            string actionId = (string)arguments[2];
            byte dataFormat = (byte)arguments[3];
            byte referenceMode = (byte)arguments[4];
            byte directoryNumber = (byte)arguments[5];
            byte fileNumber = (byte)arguments[6];

            ushort maxBufferSize = (ushort)arguments[7];
            // Capped at 49 as in DownloadFile, then sent to the begin step in the slot that
            // BeginUpload encodes as its filter mode.
            if (maxBufferSize > 49)
            {
                maxBufferSize = 49;
            }

            IOCTransactionWrapper uploadBeginWrapper = GetBeginTransfertIOCWrapper();
            IOCTransactionWrapper uploadPacketWrapper = GetTransfertPacketIOCWrapper();
            IOCTransactionWrapper uploadEndWrapper = GetEndTransfertIOCWrapper();
            object[] beginResults = null;
            // Upload begin if needed
            beginResults = uploadBeginWrapper.Execute(destinationAddress, actionId, portId,
                                dataFormat, referenceMode, directoryNumber, fileNumber, maxBufferSize);
            // These trace lines only reach output in debug builds.
            System.Diagnostics.Debug.WriteLine("Test com : ");
            System.Diagnostics.Debug.WriteLineIf(beginResults == null, "begin upload res == null");
            System.Diagnostics.Debug.WriteLineIf(beginResults != null, "begin upload");
            ushort sessionNumber = 0;
            ushort fileSize = 0;
            // check head request succeed
            if (beginResults == null)
            {
                success = false;
            }
            else if (beginResults.Length == 0)
            {
                success = false;
            }
            else
            {
                success = (bool)beginResults[0];
                if (!success)
                {
                    if (beginResults.Length > 1)
                    {
                        errorObject = beginResults[1];
                    }
                }
                else
                {
                    // The begin step succeeds only with [true, session, count]; a two-element
                    // success array is treated as a failure with UNKNOWN_ERROR.
                    if (beginResults.Length > 2)
                    {
                        sessionNumber = (ushort)beginResults[1];
                        fileSize = (ushort)beginResults[2];
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            ushort endResult = 0;
            bool hasFailCode = true;
            ushort i = 0;
            // Stays empty unless the begin step succeeds, so failures still return a byte array.
            byte[] dataWritten = new byte[0];
            if (success)
            {
                // A count of 0 gives an empty buffer, and then any non-empty packet fails the room
                // check below.
                dataWritten = new byte[fileSize];
                // upload all packets
                bool lastPacket = true;
                object[] packetResults;
                ushort sequenceNumber = 1;
                int dataWriteIndex = 0;
                byte[] packetData = new byte[0];
                do
                {
                    // Each request names only the session and the sequence number, and the reply
                    // is read as [true, last flag, bytes].
                    packetResults = uploadPacketWrapper.Execute(destinationAddress, actionId, portId,
                                sessionNumber, sequenceNumber);
                    // Records the sequence just requested, so i ends as the last one sent to the
                    // device.
                    i = sequenceNumber;
                    if (packetResults == null)
                    {
                        success = false;
                    }
                    else if (packetResults.Length == 0)
                    {
                        success = false;
                    }
                    else
                    {
                        success = (bool)packetResults[0];
                        if (!success)
                        {
                            if (packetResults.Length > 1)
                            {
                                errorObject = packetResults[1];
                            }
                        }
                        else
                        {
                            if (packetResults.Length > 2)
                            {
                                lastPacket = (bool)packetResults[1];
                                packetData = (byte[])packetResults[2];
                            }
                            else
                            {
                                success = false;
                            }
                        }
                    }
                    if (success)
                    {
                        int packetDataLength = packetData.Length;
                        // An empty packet moves neither the write index nor the sequence number,
                        // so an empty packet that is not marked last leads to the same sequence
                        // being requested again.
                        if (packetDataLength != 0)
                        {
                            int nbRemainingBytes = dataWritten.Length - dataWriteIndex;
                            // Data beyond the announced count fails the transfer instead of
                            // overrunning the buffer. For example, with 90 of 100 bytes written
                            // there is room for 10, so a 49-byte packet fails.
                            if (packetDataLength <= nbRemainingBytes)
                            {
                                packetData.CopyTo(dataWritten, dataWriteIndex);
                            }
                            else
                            {
                                success = false;
                                System.Diagnostics.Debug.WriteLine("====> upload Packet failed (too much data)");
                            }
                            sequenceNumber++;
                            dataWriteIndex += packetData.Length;
                        }
                    }
                    // Sleep(0) gives up the rest of the time slice to other ready threads between
                    // requests.
                    System.Threading.Thread.Sleep(0);
                }
                while (!lastPacket && success);
                // The loop stops after the packet marked last or on any failure, and the total
                // must then equal the announced count. Packets of 49, 49 and 2 bytes against a
                // count of 100 pass, leaving i at 3.
                if (dataWriteIndex != fileSize)
                {
                    success = false;
                    System.Diagnostics.Debug.WriteLine("====> upload Packet failed (bad size)");
                }
                object[] endResults = null;
                if (success)
                {
                    // Runs only when every packet was received and the size matched; otherwise
                    // endResults stays null and the earlier error stays in place.
                    endResults = uploadEndWrapper.Execute(destinationAddress, actionId, portId,
                                          sessionNumber, i);

                }
                // check end response
                if (endResults == null)
                {
                    hasFailCode = false;
                }
                else if (endResults.Length == 0)
                {
                    hasFailCode = false;
                }
                else
                {
                    // Expects [true, echoed sequence]; a result of [false, error] replaces
                    // errorObject.
                    hasFailCode = (bool)endResults[0];
                    if (!hasFailCode)
                    {
                        if (endResults.Length > 1)
                        {
                            errorObject = endResults[1];
                        }
                    }
                    else
                    {
                        if (endResults.Length > 1)
                        {
                            endResult = (ushort)endResults[1];
                        }
                        else
                        {
                            hasFailCode = false;
                        }
                    }
                }
            }
            if (success && hasFailCode)
            {
                // The echo must equal i. A mismatch still returns the received bytes alongside the
                // end-failed message.
                if (endResult == i)
                {
                    returnsArray = new object[2] { true, dataWritten };
                }
                else
                {
                    returnsArray = new object[3] { false, "UploadFile : end failed", dataWritten };
                }
            }
            else
            {
                // A size or overflow failure has no error of its own, so it reports UNKNOWN_ERROR
                // unless an earlier stage set one.
                returnsArray = new object[3] { false, errorObject, dataWritten };
            }
            return returnsArray;
        }
        /// <summary>
        /// return upload begin request transaction
        /// </summary>
        /// <returns></returns>
        protected override IOCTransaction InstantiateBeginTranfertTransaction()
        {
            return new BeginUpload(kernel, systemProtocol);
        }
        /// <summary>
        /// return upload packet request transaction
        /// </summary>
        /// <returns></returns>
        protected override IOCTransaction InstantiateTranfertPacketTransaction()
        {
            return new UploadPacket(kernel, systemProtocol);
        }
        /// <summary>
        /// return upload end request transaction
        /// </summary>
        /// <returns></returns>
        protected override IOCTransaction InstantiateEndTranfertTransaction()
        {
            return new EndUpload(kernel, systemProtocol);
        }
    }
}
