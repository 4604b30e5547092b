/*
 * Selects the Family variant of the shared read request, which the base class sends as type value
 * 1 in the type-and-identifier word.
 */
using RENLAVO.ProtMgr.Communication;

using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
    internal class ReadFamily : ReadFamilyFunction
    {
		private const string ID = "READ_FAMILY";

        public ReadFamily(IKernel kernel, ModbusProtocol protocolOwner)
			:
			base(ID, kernel, protocolOwner)
		{}

		protected override FamilyFunction GetRequestType()
		{
			return FamilyFunction.Family;
		}
	}
}
