/*
 * Builds mixed data types from an id and a base integer type name; each call creates a new
 * instance, unlike the shared list types.
 */
namespace ParametersManager.Descriptors.DataTypes.Mixed
{
	#region Using

	using System;
	using System.Diagnostics;
	using System.Globalization;

	#endregion

	internal class MixedTypeFactoryConstants
	{
		public const string _DebugErrorMsgUnknownType =
			"Unknown type ({0}) for parameters manager data type factory instanciation.";

		/// <summary>
		/// Id of the "Mixed" data type factory.
		/// </summary>
		public const string _MixedType = "Mixed";
	}

	/// <summary>
	/// Mixed data types instantiator.
	/// </summary>
	internal sealed class MixedTypeFactory : DataTypeFactory
	{
		public MixedTypeFactory()
			: base(MixedTypeFactoryConstants._MixedType)
		{
			lock (this)
			{
				Debug.Assert(true);
			}
		}

		public IDataType InstantiateDataType(string dataTypeId, string dataTypeBase)
		{
			lock (this)
			{
				IDataType retVal = null;

				// The base name selects the integer width: 'UInt16', 'Int16', 'Int32' or 'UInt32';
				// any other name throws an ArgumentException naming it.
				switch (dataTypeBase)
				{
					case "UInt16":
						retVal = new UInt16MixedType(dataTypeId);
						break;
					case "Int16":
						retVal = new Int16MixedType(dataTypeId);
						break;
					case "Int32":
						retVal = new Int32MixedType(dataTypeId);
						break;
					case "UInt32":
						retVal = new UInt32MixedType(dataTypeId);
						break;
					default:
						throw new ArgumentException(
							string.Format(CultureInfo.InvariantCulture,
								MixedTypeFactoryConstants._DebugErrorMsgUnknownType, dataTypeBase));
				}
				return retVal;
			}
		}

		/// <summary>
		/// The single-argument form returns null for every id, so mixed types are obtained only
		/// through the overload that also takes the base name.
		/// </summary>
		public override IDataType InstantiateDataType(string dataTypeId)
		{
			lock (this)
			{
				IDataType retVal = null;
				return retVal;
			}
		}
	}
}
