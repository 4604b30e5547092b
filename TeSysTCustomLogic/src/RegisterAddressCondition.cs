namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for RegisterAddressCondition.
	/// </summary>
	public sealed class RegisterAddressCondition
	{
		/// <summary>
		/// IsValidRegister honours only "&gt;", so any other operator string has no effect.
		/// </summary>
		public string Operator = "";
		public ushort Operand;

		public RegisterAddressCondition()
		{
			
		}
	}
}
