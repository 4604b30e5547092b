/*
 * Selects the Function variant of the shared read request, which the base class sends as type
 * value 2 beside the shifted identifier.
 */
namespace RENLAVO.ModbusProtocol.Requests
{
	using ArchitectureLayer.Architecture;

	internal class ReadFunction : ReadFamilyFunction
	{
		public const string ID = "READ_FUNCTION";

        public ReadFunction(IKernel kernel, ModbusProtocol protocol)
			:
			base(ID, kernel, protocol)
		{}
		#region ReadFamilyFunction Members

		protected override FamilyFunction GetRequestType()
		{
			return FamilyFunction.Function;
		}

		#endregion
	}
}
