namespace RENLAVO.ModbusProtocol.Requests
{
	/// <summary>
	/// Type of the private 0x45 family/function reads and writes.
	/// </summary>
	internal enum FamilyFunction
	{
		Family,
		Function
	}
}
