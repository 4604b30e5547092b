/*
 * Base for the Modbus requests. It holds the owning protocol as a ModbusProtocol so subclasses can
 * look up addresses and record connections. It screens every reply before a subclass sees it. XML
 * replies that the protocol marks as a Modbus exception stop there and give null. Native replies
 * of two bytes or fewer, or with the exception bit set, are recorded as errors and also give null.
 */
using System;

using RENLAVO.ProtMgr.Communication;

using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
	abstract class SimpleRequestFoMB : SimpleRequestForPhysical
	{
		protected ModbusProtocol mbProtocol;

        protected SimpleRequestFoMB(string id, IKernel kernel, ModbusProtocol protocolOwner)
			:
			base(id, kernel, protocolOwner)
		{
			mbProtocol = protocolOwner;
		}

		public sealed override System.Object[] DecodePS3Format(string response)
		{
            Object[] ret = null;
            // For an exception reply the subclass decoder is never called, and the result is null.
            if (!this.mbProtocol.IsModbusException(response))
			{
				ret = DecodeFromPS3Format(response);
            }
            return ret;
		}

		public abstract System.Object[] DecodeFromPS3Format(string response);

		public override object[] DecodeFromNativeFormat(byte[] response)
		{
			object[] result = null;

			if ((response != null) && (response.Length > 2))
			{
				// The high bit of the function byte marks an exception reply, for example 0x83 for
				// function 3. Byte 2 holds the code that gets recorded.
				if((response[1] & 0x80) == 0x80)
				{
					this.mbProtocol.SetCurrentError(response[2]);
				}
				else
				{
					result = this.DecodeNativeFormat(response);
				}
			}
			else
			{
				// A null reply, or one of two bytes or fewer, records error -1.
				this.mbProtocol.SetCurrentError(-1);
			}

			return result;
		}

		public abstract object[] DecodeNativeFormat(byte[] response);
	}
}
