using System;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for InvalidLogicFileException.
	/// </summary>
	public class InvalidLogicFileException:Exception
	{
		/// <summary>
		/// Exception type for a logic file whose content cannot be accepted.
		/// </summary>
		public InvalidLogicFileException()
		{
		}
		public InvalidLogicFileException(string message) : base(message)
		{
		}
	}
}
