using System;
using System.Runtime.Serialization;


namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Exception thrown when exception occurs while handling types data bases.
	/// </summary>
	public class FactoryException : Exception
	{
		/// <summary>
		/// The placeholders are replaced as text, not with string.Format. For example, "A", "a.dll"
		/// and "x" give "...assembly 'A' from file 'a.dll' (x)".
		/// </summary>
		private const string ExceptionInAssemblyGetTypes = "Exception while trying to get types from assembly '%1' from file '%2' (%3)";

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="assemblyName">Name of assembly.</param>
		/// <param name="assemblyPath">Path to the assembly.</param>
		/// <param name="innerException">Origin exception leading to this exception throw.</param>
		public FactoryException(string assemblyName, string assemblyPath, Exception innerException) : this(ExceptionInAssemblyGetTypes.Replace("%1", assemblyName).Replace("%2", assemblyPath).Replace("%3", innerException.Message), innerException)
		{ }

		/// <summary>
		/// Constructor overload needed sometimes for serialization.
		/// </summary>
		/// <param name="info">Serialization information for Unhandled Exception Notification.</param>
		/// <param name="context">Instance of a class implementing IFormatter and containing information about the source of the notification.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="info"/> is <c>null</c>.</exception>
		/// <exception cref="SerializationException">If info contains no data.</exception>
		public FactoryException(SerializationInfo info, StreamingContext context) : base(info, context)
		{ }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message">Constructed message.</param>
		/// <param name="innerException">Exception to encapsulate.</param>
		public FactoryException(string message, Exception innerException) : base(message, innerException)
		{ }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message">Constructed message.</param>
		public FactoryException(string message) : base(message)
		{ }

		/// <summary>
		/// Constructor.
		/// </summary>
		public FactoryException()
		{ }
	}
}
