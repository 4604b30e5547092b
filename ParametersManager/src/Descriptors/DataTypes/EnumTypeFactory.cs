using System;
using System.Diagnostics;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes.Enums;


namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Class containing constants related to <see cref="EnumTypeFactory"/>.
	/// </summary>
	public class EnumTypeFactoryConstants
	{
		/// <summary>
		/// Enum data type.
		/// </summary>
		public const string _EnumType = "Enum";
		
		/// <summary>
		/// Debug error message when trying to instantiate an unknown type.
		/// </summary>
		public static readonly string _DebugErrorMsgUnknownType = "Unknown type ({0}) for parameters manager data type factory instanciation.";
	}
	
	/// <summary>
	/// Data type factory, specialized in enum types.
	/// </summary>
	internal sealed class EnumTypeFactory : DataTypeFactory
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public EnumTypeFactory(): base(EnumTypeFactoryConstants._EnumType)
		{
			lock(this)
			{
        		Debug.Assert(true);
			}
		}

		/// <summary>
		/// Instantiates an enum data type of type <paramref name="dataTypeId"/> extending the <paramref name="dataTypeBase"/>.
		/// </summary>
		/// <param name="dataTypeId">Name of the enum type.</param>
		/// <param name="dataTypeBase">Base of the enum type.</param>
		/// <returns>The instantiated data type instance.</returns>
		public IDataType InstantiateDataType(string dataTypeId, string dataTypeBase)
		{
			// The base type names are matched exactly and are case-sensitive, for example "Int32"
			// and not "int".
			IDataType instantiatedType = null;
			lock (this)
			{
				switch (dataTypeBase)
				{ 
					case "UInt16":
						// Each call creates a new enum type, unlike the shared queue instances,
						// because every enum carries its own id.
						instantiatedType = new UInt16EnumType(dataTypeId);
						break;

					case "Int16":
						instantiatedType = new Int16EnumType(dataTypeId);
						break;

					case "Int32":
						instantiatedType = new Int32EnumType(dataTypeId);
						break;

					case "UInt32":
						instantiatedType = new UInt32EnumType(dataTypeId);
						break;

					default:			
						// Any other base, including null, throws an ArgumentException whose
						// message names that base.
						throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, EnumTypeFactoryConstants._DebugErrorMsgUnknownType, dataTypeBase));
				}
			}
			return instantiatedType;
		}

		/// <summary>
		/// To instantiates an enum data type of type <paramref name="dataTypeId"/>
		/// </summary>
		/// <remarks>Always returns <c>null</c>.</remarks>
		/// <param name="dataTypeId">Name of the enum type.</param>
		/// <returns>The instantiated data type instance.</returns>
		public override IDataType InstantiateDataType(string dataTypeId)
		{
			lock (this)
			{
				// Enum types can only be built with the two-argument overload, because without a
				// base type the integer width is unknown.
				IDataType instantiatedType = null;					
				
				return instantiatedType;
			}
		}
	}
}
