/*
 * Sends a byte buffer to a device as a file in three stages, driving the BeginDownload,
 * DownloadPacket and EndDownload transactions through wrappers that TransfertFile creates once and
 * caches. The begin step yields a session number. The buffer is then cut into chunks of at most 49
 * bytes, sent with sequence numbers counting from 1, and a chunk is resent until the device's
 * reply lets the loop move on. The end step sends the last sequence number used, and the device
 * must echo it back. Execute returns [true] or [false, error].
 */
using System;
using ArchitectureLayer.Architecture;
using System.Diagnostics;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class DownloadFile : TransfertFile
    {
        private const string REQUEST_ID = "DownloadFile";
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="ownerProtocol"></param>
        /// <param name="pollingLoop"></param>
        public DownloadFile(IKernel kernel, SystemProtocol ownerProtocol, SendPolling pollingLoop)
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
            // Nine arguments: destination, port, actionId, data format, reference mode, directory,
            // file, maximum chunk size as ushort, and the byte array to send. The assert is only
            // compiled into debug builds.
            System.Diagnostics.Debug.Assert(arguments.Length == 9);

            object[] returnsArray;

            bool success = true;
            // Reported when a stage fails without supplying its own error object, for example when
            // its result array is null or empty.
            object errorObject = UNKNOWN_ERROR;
            bool lastPacketReached = false;
            // retrieve Request parameters
            byte destinationAddress = (byte)arguments[0];
            byte portId = (byte)arguments[1];
            string actionId = (string)arguments[2];
            byte dataFormat = (byte)arguments[3];
            byte referenceMode = (byte)arguments[4];
            byte directoryNumber = (byte)arguments[5];
            byte fileNumber = (byte)arguments[6];

            ushort maxBufferSize = (ushort)arguments[7];
            // Chunks never exceed 49 bytes: a requested size of 100 is lowered to 49, while 20
            // stays 20.
            if (maxBufferSize > 49)
            {
                maxBufferSize = 49;
            }
            byte[] dataToDownload = (byte[])arguments[8];
            IOCTransactionWrapper downloadBeginWrapper = GetBeginTransfertIOCWrapper();
            IOCTransactionWrapper downloadPacketWrapper = GetTransfertPacketIOCWrapper();
            IOCTransactionWrapper downloadEndWrapper = GetEndTransfertIOCWrapper();
            object[] beginResults = null;
            // download begin if needed
            beginResults = downloadBeginWrapper.Execute(destinationAddress, actionId, portId,
                                dataFormat, referenceMode, directoryNumber, fileNumber);

            // The begin step succeeds only with [true, session]. A result of [false, error] keeps
            // that error, and any shorter array fails with UNKNOWN_ERROR.
            ushort sessionNumber = 0;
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
                    if (beginResults.Length > 1)
                    {
                        sessionNumber = (ushort)beginResults[1];
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            // Stays 0 unless the end step succeeds and returns the sequence number it saw.
            ushort endResult = 0;
            // Set from the end reply's success flag. It is false when the end step was skipped or
            // its reply was null, empty or short, and in that case the final result carries
            // errorObject.
            bool hasFailCode = true;
            // Holds the last sequence number sent, which is passed to the end step and compared
            // with its echo.
            ushort i = 0;
            if (success)
            {
                // download all packets
                bool lastPacket = true;
                object[] packetResults;
                // Sequence numbers start at 1 and grow only when the device accepts a chunk, so a
                // resent chunk keeps its number.
                ushort sequenceNumber = 1;
                int dataFilled = 0;
                byte[] packetData = null;

                do
                {
                    {
                        // A fresh chunk is cut at offset dataFilled only after the previous one
                        // was accepted; otherwise the same packetData is sent again.
                        if (lastPacket)
                        {
                            DownloadPacketData packD = GetSubBuffer(dataToDownload, dataFilled, maxBufferSize);
                            packetData = packD.Buffer;
                            lastPacketReached = packD.LastPacketReached;
                        }

                        packetResults = downloadPacketWrapper.Execute(destinationAddress, actionId, portId,
                                    sessionNumber, sequenceNumber, packetData);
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
                                if (packetResults.Length > 1)
                                {
                                    // This is the second result element, which DownloadPacket sets
                                    // when reply byte 10 is zero. True moves the offset and
                                    // sequence forward; false keeps them, so the next pass resends
                                    // the chunk.
                                    lastPacket = (bool)packetResults[1];
                                    if (lastPacket)
                                    {
                                        dataFilled += packetData.Length;
                                        sequenceNumber++;
                                    }
                                }
                                else
                                {
                                    success = false;
                                }
                            }
                        }
                    }
                }
                while ((!lastPacketReached || !lastPacket) && success);
                object[] endResults = null;
                // The end step runs only when every chunk was accepted; otherwise endResults stays
                // null and the earlier error is reported.
                if (success)
                {
                    endResults = downloadEndWrapper.Execute(destinationAddress, actionId, portId,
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
                    // Expects [true, echoed sequence]. A result of [false, error] replaces
                    // errorObject with the end step's error.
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
                // The device must echo the last sequence sent: with i at 3, an echo of 3 succeeds,
                // while an echo of 2 gives the end-failed message.
                if (endResult == i)
                {
                    returnsArray = new object[1] { true };
                }
                else
                {
                    returnsArray = new object[2] { false, "DownloadFile : end failed" };
                }
            }
            else
            {
                returnsArray = new object[2] { false, errorObject };
            }
            return returnsArray;
        }
        /// <summary>
        /// Copies at most maxBufferSize bytes starting at sourceIndex, and flags the copy as last
        /// when fewer than maxBufferSize bytes remain.
        /// </summary>
        private static DownloadPacketData GetSubBuffer(byte[] dataToDownload, int sourceIndex, int maxBufferSize)
        {
            bool lastPacket = false;
            int nbBytesToDownload = maxBufferSize;
            // With exactly maxBufferSize bytes left, the chunk is not flagged last. For example,
            // 98 bytes at 49 give chunks of 49 and 49, then an empty final chunk. An empty buffer
            // gives one empty chunk.
            if ((dataToDownload.Length - sourceIndex) < maxBufferSize)
            {
                nbBytesToDownload = dataToDownload.Length - sourceIndex;
                lastPacket = true;
            }
            byte[] subBuffer = new byte[nbBytesToDownload];

            Array.Copy(dataToDownload, sourceIndex, subBuffer, 0, nbBytesToDownload);
            return new DownloadPacketData(lastPacket, subBuffer);
        }
        /// <summary>
        /// return download begin request transaction
        /// </summary>
        /// <returns></returns>
        protected override IOCTransaction InstantiateBeginTranfertTransaction()
        {
            return new BeginDownload(kernel, systemProtocol);
        }
        /// <summary>
        /// return download packet request transaction
        /// </summary>
        /// <returns></returns>
        protected override IOCTransaction InstantiateTranfertPacketTransaction()
        {
            return new DownloadPacket(kernel, systemProtocol);
        }
        /// <summary>
        /// return download end request transaction
        /// </summary>
        /// <returns></returns>
        protected override IOCTransaction InstantiateEndTranfertTransaction()
        {
            return new EndDownload(kernel, systemProtocol);
        }
    }
}
