using System;
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests.UMAS
{
	/// <summary>
	/// Upload: opens the upload session with BeginUpload (0x5A, sub-code 0x33), the only upload
	/// step this protocol holds; takes BeginUpload's ten arguments and returns its result.
	/// </summary>
	internal class UmasUpload : Request
	{
		private const string REQUEST_ID = "UmasUpload";

		public UmasUpload(IKernel kernel, Protocol protocol)
			: base(REQUEST_ID, protocol, kernel)
		{
		}

		public override object[] Execute(params object[] arguments)
		{
			return new BeginUpload(kernel, (ModbusProtocol)requestOwner).Execute(arguments);
		}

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
