using System;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for EmptyLogicFileException.
	/// </summary>
	public class EmptyLogicFileException:Exception
	{
		/// <summary>
		/// Exception type for a logic file with no content.
		/// </summary>
		public EmptyLogicFileException()
		{
		}
		public EmptyLogicFileException(string message) : base(message)
		{
		}
	}
}
