using System;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for LogicCompilerException.
	/// </summary>
	public class LogicCompilerException:Exception
	{
		public LogicCompilerException()
		{
		}
		public LogicCompilerException(string message) : base(message)
		{
		}
	}
}
