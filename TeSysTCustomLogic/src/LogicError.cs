/*
 * Holds one compiler finding: Index is the statement's zero-based position in the compiled list,
 * or 0 for header and empty-file errors; Description is the message and ErrorType its kind. The
 * three-argument constructor casts the int index to uint and leaves ErrorCode at 0.
 */
using System;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for LogicError.
	/// </summary>
	public class LogicError
	{
		private uint index;
		private string description;
		private uint errorCode;
		private LogicErrorType errorType;
		public LogicError()
		{
		}
		
		public LogicError(int index, string message, LogicErrorType errorType)
		{
			this.index = (uint)index;
			this.description = message;
			this.errorType = errorType;
		}
		
		public uint Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}
		public uint ErrorCode
		{
			get
			{
				return errorCode;
			}
			set
			{
				errorCode = value;
			}
		}
		public LogicErrorType ErrorType
		{
			get
			{
				return errorType;
			}
			set
			{
				errorType = value;
			}
		}
	}
}
