/*
 * Drives a full UMAS download of one byte buffer. A BeginDownload request yields a download
 * reference. DownloadPacket requests then send the buffer in slices of at most maxBufferSize
 * bytes, and an EndDownload request closes with the last packet number. Execute stores the buffer,
 * slice size and last-packet flag in fields that GetSubBuffer reads and updates, so GetSubBuffer
 * only works after Execute has set them. Any sub-request that returns null makes Execute return
 * null. Otherwise the result is {true} or {false, error code}.
 */
using System;
using System.Diagnostics;
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests.UMAS
{
	internal class UmasDownload : Request
	{
		
		#region Constructor
		private const string REQUEST_ID = "UmasDownload";

		public UmasDownload(IKernel kernel, Protocol protocol)
			: base(REQUEST_ID, protocol, kernel)
		{
			// Init local attributes.
			this.lastPacketReached		= false;
		}
		#endregion Constructor

		#region Attribtes
		private byte[]					dataToDownload;
		private ushort					maxBufferSize;
		private bool					lastPacketReached;
		#endregion Attribtes

		#region Method Download
		public override object[] Execute(params object[] arguments)
		{
			// The arguments are: connection id, reservation id, identity1, identity2, type,
			// subtype, version, subversion, maximum slice size (ushort), data (byte[]) and timeout
			// (int).
			Debug.Assert(arguments.Length == 11);
			object[] toReturn;
			
			string connectionId = (string)arguments[0];
			ushort reservationId = (ushort)arguments[1];
			byte identity1 = (byte)arguments[2];
			byte identity2 = (byte)arguments[3];
			byte typeInfo = (byte)arguments[4];
			byte subTypeInfo = (byte)arguments[5];
			byte version = (byte)arguments[6];
			byte subVersion = (byte)arguments[7];
			maxBufferSize			= (ushort)arguments[8];
			dataToDownload = (byte[])arguments[9];
			int timeout = (int)arguments[10];
			
			// This is reset on every call, so a reused instance does not start with the flag left
			// over from a previous download.
			lastPacketReached = false;

			/// 1- Beginling of dowload
			BeginDownload beginDLRequest = new BeginDownload(kernel, (ModbusProtocol)requestOwner);
			beginDLRequest.Intialize(connectionId, reservationId, identity1, identity2, typeInfo, subTypeInfo, 
				version, subVersion, timeout);
			object[] beginDLResult = beginDLRequest.Execute();
			if (beginDLResult == null)
			{
				return null;
			}

			Debug.Assert(beginDLResult.Length != 0);
			bool success = (bool)beginDLResult[0];
			if (success)
			{
				Debug.Assert(beginDLResult.Length == 2);
				// This reference is passed to every DownloadPacket request and to the EndDownload
				// request.
				ushort download_ref = (ushort)beginDLResult[1];

				// 2- Beginning of Loop on sending downloadPacket request
				DownloadPacket dlPacketRequest = new DownloadPacket(kernel, (ModbusProtocol)requestOwner);
				// Packets always use a timeout of 30000. Only the begin and end requests use the
				// caller's timeout.
				dlPacketRequest.Initialize(connectionId, reservationId, download_ref, 30000);

				#region Loop on sending downloadPacket
				bool badCheckSum; // Indicates that the last packet was accepted by the device.
				bool loopStop = false;
				object[] dlPacketResult;
				ushort packetIndex = 1;
				int sourceIndex = 0;
				ushort errorCode = 0;
				byte[] curSubBuffer = null;
				// do not send again the remanent of the file if the sending of the previous sub buffer failed.
				do
				{
					// A new slice is read only when the previous packet was not flagged for
					// repeat. A repeat resends the same slice under the same packetIndex and
					// leaves lastPacketReached unchanged.
					if (!loopStop)
					{
						curSubBuffer = GetSubBuffer(sourceIndex);
					}
					dlPacketResult = dlPacketRequest.Execute(packetIndex, curSubBuffer);
					if (dlPacketResult == null)
					{
						return null;
					}

					Debug.Assert(dlPacketResult.Length > 1);
					badCheckSum = (bool)dlPacketResult[0];

					// The loop continues while the packet was accepted and either slices remain or
					// a repeat was requested. An error result sets errorCode and ends the loop.
					if (badCheckSum)
					{
						Debug.Assert(dlPacketResult.Length == 2);
						loopStop = (bool) dlPacketResult[1];
						if (!loopStop)
						{
							sourceIndex += curSubBuffer.Length;
							packetIndex++;
						}
					}
					else
					{
						errorCode = (ushort)dlPacketResult[1];
					}
				} while((!lastPacketReached | loopStop) & badCheckSum);
				#endregion

				// 3- Send the DownloadEndRequestRequest to end the dowloading
				packetIndex --;
				// packetIndex has already moved past the last accepted packet, so the decrement
				// yields its number. For example, 1000 bytes with a maximum of 400 are sent as
				// packets 1-3 (400, 400, 200), and EndDownload receives 3.
				EndDownload endDLRequest = new EndDownload(kernel, (ModbusProtocol)requestOwner);
				endDLRequest.Initialize(connectionId, reservationId, download_ref, packetIndex, timeout);

				object[] dlEndResult = endDLRequest.Execute();
				if (dlEndResult == null)
				{
					return null;
				}

				Debug.Assert(dlEndResult.Length != 0);
				bool downloadStatus = (bool)dlEndResult[0];
				// Success needs both the last packet and the end request to succeed. If only
				// EndDownload fails, errorCode is still 0.
				if (badCheckSum & downloadStatus)
				{
					toReturn = new object[]{true};
				}
				else
				{
					toReturn = new object[] { false, errorCode };
				}
			}
			else
			{
				Debug.Assert(beginDLResult.Length == 2);
				// The error code from BeginDownload is passed through as is.
				toReturn = new object[] { false, beginDLResult[1] };
			}
			return toReturn;
		}
		#endregion

		#region method GetSubBuffer
		/// <summary>
		/// With 1000 bytes and a maximum of 400, index 800 leaves 200 bytes, so the slice is 200
		/// and the flag is set. When the length is an exact multiple, the final slice is empty: for
		/// 800 bytes, index 800 yields 0 bytes.
		/// </summary>
		private byte[] GetSubBuffer(int sourceIndex)
		{
			int bufSize = maxBufferSize;
			// Check if this will allow to transmit the last octets of the sourceBuffer
			if (this.dataToDownload.Length - sourceIndex < this.maxBufferSize)
			{
				bufSize = this.dataToDownload.Length - sourceIndex;
				this.lastPacketReached = true;
			}
			byte[] toReturn = new byte[bufSize];
			System.Array.Copy(dataToDownload, sourceIndex, toReturn, 0, bufSize);
			return toReturn;
		}
		#endregion GetSubBuffer

		/// <summary>
		/// Execute runs the begin, packet and end requests, each encoding its own frame.
		/// </summary>
		public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
			throw new NotSupportedException();
		}

		public override object[] DecodeFromNativeFormat(byte[] response)
		{
			throw new NotSupportedException();
		}
	}
}
