/*
 * Hands out socket ids 0 to 4 for named actions and builds the id byte that goes into frames.
 * openedSockets maps each slot to the action holding it, and lastSocketUsage holds the time the
 * slot was taken. AddSocketId, CleanTimeOut, GetCloseSocket and ClearAll update both together, so
 * every occupied slot has a timestamp. OpenSocket frees any slot the same action already holds,
 * then takes the first free slot, and falls back to reclaiming a slot left idle for more than five
 * seconds.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace RENLAVO.SystemProtocol
{
    public class SocketIdsManagement
    {
        /// <summary>
        /// Milliseconds after which CleanTimeOut may reclaim an occupied slot.
        /// </summary>
        private const double SOCKET_INACTIVE_TIMEOUT = 5000.0;

        private const int MAX_OPENED_SOCKETS = 5;

        private readonly Dictionary<byte, DateTime> lastSocketUsage;
        /// <summary>
        /// The index is the socket id; null marks a free slot.
        /// </summary>
        private readonly string[] openedSockets = new string[MAX_OPENED_SOCKETS];
        

        public SocketIdsManagement()
        {
            this.lastSocketUsage = new Dictionary<byte, DateTime>(MAX_OPENED_SOCKETS);
        }

        public byte OpenSocket(string action, bool closeImmediatly)
        {
            // 255 means no slot was found, since valid ids are 0 to 4.
            byte currentSocket = 255;
            byte toRet;

            for (byte i = 0; i < MAX_OPENED_SOCKETS; i++)
            {
                if (openedSockets[i] == action)
                {
                    currentSocket = i;
                    break;
                }
            }
            if (currentSocket != 255)
            {
                // Both branches drop the old timestamp; a gap under five seconds only adds a debug
                // warning that a socket still in use was reopened.
                if( lastSocketUsage.ContainsKey(currentSocket) )
                {
                    DateTime oldDate = lastSocketUsage[currentSocket];

                    TimeSpan timeBetween = DateTime.Now.Subtract(oldDate);

                    if (timeBetween.TotalMilliseconds > SOCKET_INACTIVE_TIMEOUT)
                    {
                        lastSocketUsage.Remove(currentSocket);
                    }
                    else
                    {
                        lastSocketUsage.Remove(currentSocket);
                        Debug.WriteLine("Try to use an allready opened socket which is active, for action = " + action);
                    }
                }
                // The slot is freed before the search, so the search below can give it back to the
                // same action if no lower slot is free.
                openedSockets[currentSocket] = null;
                currentSocket = 255;
            }

            for (byte i = 0; i < MAX_OPENED_SOCKETS; i++)
            {
                if (openedSockets[i] == null)
                {
                    currentSocket = i;
                    // With closeImmediatly the slot is not recorded, so it stays free and the same
                    // id can go to the next caller.
                    AddSocketId(currentSocket, action, closeImmediatly);
                    break;
                }
            }
            if (currentSocket == 255)
            {
                currentSocket = CleanTimeOut();
                if (currentSocket == 255)
                {
                    Debug.Fail("All sockets are opened.");
                }
                else
                {
                    AddSocketId(currentSocket, action, closeImmediatly);
                }
            }
            // Open is passed as true, so bit 0x80 is never set here, and bit 0x40 is set only when
            // closeImmediatly is false. Slot 1 kept open yields 0x41; slot 1 closed immediately
            // yields 0x01.
            toRet = AddMask(currentSocket, true, closeImmediatly);
            return toRet;

        }

        private void AddSocketId(byte socketId, string action, bool closeImmediatly)
        {
            if (!closeImmediatly)
            {
                lastSocketUsage.Add(socketId, DateTime.Now);
                openedSockets[socketId] = action;
            }
        }

        /// <summary>
        /// Starts from the raw id, then sets 0x80 when open is false and 0x40 when close is false.
        /// </summary>
        private byte AddMask(byte socketId, bool open, bool close)
        {
            byte retVal = socketId;
            if( !open )
                retVal |= 0x80;
            if( !close )
                retVal |= 0x40;
            return retVal;
        }

        /// <summary>
        /// Frees the first occupied slot that timed out and returns it, or 255 when none did.
        /// </summary>
        private byte CleanTimeOut()
        {
            byte freeSocket = 255;

            for (byte i = 0; i < MAX_OPENED_SOCKETS; i++)
            {
                if (openedSockets[i] != null)
                {
                    // Relies on every occupied slot having a timestamp.
                    DateTime oldDate = lastSocketUsage[i];

                    TimeSpan timeBetween = DateTime.Now.Subtract(oldDate);

                    if (timeBetween.TotalMilliseconds > SOCKET_INACTIVE_TIMEOUT)
                    {
                        openedSockets[i] = null;
                        lastSocketUsage.Remove(i);
                        freeSocket = i;
                        break;
                    }
                }
            }
            return freeSocket;
        }

        public byte GetOpenedSocket(string actionId)
        {
            byte currentSocket = 255;
            byte toRet;

            for (byte i = 0; i < MAX_OPENED_SOCKETS; i++)
            {
                if (openedSockets[i] == actionId)
                {
                    currentSocket = i;
                    break;
                }
            }
            System.Diagnostics.Debug.Assert(currentSocket != 255);
            // Both flags are false, so both bits are set and slot 2 yields 0xC2; the assert
            // expects the action to hold a slot.
            toRet = AddMask(currentSocket, false, false);
            return toRet;
        }

        public byte GetCloseSocket(string actionId)
        {
            byte currentSocket = 255;
            byte toRet;

            for (byte i = 0; i < MAX_OPENED_SOCKETS; i++)
            {
                if (openedSockets[i] == actionId)
                {
                    currentSocket = i;
                    // Frees the slot here, and the timestamp is dropped below; slot 2 yields 0x82.
                    openedSockets[i] = null;
                    break;
                }
            }
            System.Diagnostics.Debug.Assert(currentSocket != 255);
            lastSocketUsage.Remove(currentSocket);
            toRet = AddMask(currentSocket, false, true);
            return toRet;
        }

        /// <summary>
        /// Empties both structures together; the protocol calls this on disconnection.
        /// </summary>
        public void ClearAll()
        {
            lastSocketUsage.Clear();
            for (int i = 0; i < MAX_OPENED_SOCKETS; i++)
            {
                openedSockets[i] = null;
            }
        }
    }
}
