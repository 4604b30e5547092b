/*
 * The same write-datagram request as WriteFamily, except that it chooses Function, so the message
 * identifier carries type bits 0x0004 instead of 0x0003.
 */
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
	/// <summary>
	/// A request for WRITE Datagram function.
	/// </summary>
	internal class WriteFunction : WriteFamilyFunction
	{
		private const string REQUEST_ID = "WRITE_FUNCTION";

		public WriteFunction(IKernel kernel, ModbusProtocol protocol) :
			base(REQUEST_ID, kernel, protocol)
		{
		}
		
		protected override FamilyFunction GetRequestType()
		{
			return FamilyFunction.Function;
		}
	}
}
