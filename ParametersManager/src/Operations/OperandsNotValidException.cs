using System;
using System.Runtime.Serialization;

namespace ParametersManager.Operations {
	/// <summary>
	/// An exception that was unexpected to happen, since
	/// "code" should be robust enough to ensure it can never happen.
	/// </summary>
	public class OperandsNotValidException : Exception{
		/// <summary>
		/// Used by the parameterless constructor, the one thrown by SetOperation.
		/// </summary>
		private const string _OPERAND_NOT_VALID_MESSAGE = "Operands are not valid";

		public OperandsNotValidException() : base(_OPERAND_NOT_VALID_MESSAGE) {}
		public OperandsNotValidException(SerializationInfo info, StreamingContext context) : base(info, context) {}
		public OperandsNotValidException(string message, Exception innerException) : base(message, innerException) {}
        public OperandsNotValidException(string message) : base(message) { }
	}
}
