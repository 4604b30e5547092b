/*
 * A write-datagram request that reuses all of the WriteFamilyFunction encoding but chooses Family,
 * which puts 0x0003 in the identifier's low bits.
 */
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
	/// <summary>
	/// A request for WRITE Datagram family.
	/// </summary>
	internal class WriteFamily : WriteFamilyFunction
	{
		private const string	REQUEST_ID	= "WRITE_FAMILY";

		public WriteFamily(IKernel kernel, ModbusProtocol protocol) :
			base(REQUEST_ID, kernel, protocol)
		{
		}
		
		protected override FamilyFunction GetRequestType()
		{
			return FamilyFunction.Family;
		}
	}
}
