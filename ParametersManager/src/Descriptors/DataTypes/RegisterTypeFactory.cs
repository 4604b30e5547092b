/*
 * Factory registered under "Register" that builds a new register data type on each call, choosing
 * the class from a base-type name.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace ParametersManager.Descriptors.DataTypes
{
	public class RegisterTypeFactoryConstants
	{
		public const string _RegisterType = "Register";

		public const string _DebugErrorMsgUnknownType = "Unknown type ({0}) for parameters manager data type factory instanciation.";
	}

	/// <summary>
	/// Factory that instanciates pre-defined register data types
	/// </summary>
	internal sealed class RegisterTypeFactory : DataTypeFactory
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RegisterTypeFactory() : base(RegisterTypeFactoryConstants._RegisterType)
		{
			lock (this)
			{
				Debug.Assert(true);
			}
		}

		/// <summary>
		/// Instantiate a new data type
		/// </summary>
		public IDataType InstantiateDataType(string dataTypeId, string dataTypeBase)
		{
			lock (this)
			{
				IDataType result;

				// Exact, case-sensitive match: ("Status", "UInt16") gives a RegisterUInt16Type
				// with id "Status", while "uint16" or any other base throws ArgumentException
				// naming it.
				switch (dataTypeBase)
				{
					case "UInt16":
						result = new RegisterUInt16Type(dataTypeId);
						break;
					case "UInt32":
						result = new RegisterUInt32Type(dataTypeId);
						break;
					default:
						throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, RegisterTypeFactoryConstants._DebugErrorMsgUnknownType, dataTypeBase));
				}

				return result;
			}
		}

		/// <summary>
		/// Instantiate a new data type
		/// </summary>
		public override IDataType InstantiateDataType(string dataTypeId)
		{
			// The one-argument form returns null, so this factory produces register types only
			// through the two-argument overload.
			lock (this)
			{
				return null;
			}
		}
	}
}
