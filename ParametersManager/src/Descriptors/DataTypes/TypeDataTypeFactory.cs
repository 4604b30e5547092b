/*
 * Factory registered under "Type" that gives each caller a fresh TypeType bound to the factories
 * manager passed at construction.
 */
using System;

namespace ParametersManager.Descriptors.DataTypes
{
	public class TypeDataTypeFactoryConstants
	{
		public const string _TypeType = "Type";
	}
	/// <summary>
	/// Type factory
	/// </summary>
	internal sealed class TypeDataTypeFactory : DataTypeFactory
	{
		private readonly DataTypeFactoriesManager dataTypeFactoriesManager;

		public TypeDataTypeFactory(DataTypeFactoriesManager dataTypeFactoriesManager)
			: base("Type")
		{
			lock (this)
			{
				this.dataTypeFactoriesManager = dataTypeFactoriesManager;
			}
		}

		/// <summary>
		/// Instantiate a new data type
		/// </summary>
		public override IDataType InstantiateDataType(string dataTypeId)
		{
			lock (this)
			{
				// dataTypeId is ignored; each call returns a new instance with id "Type" and a
				// null range.
				TypeType typeType = new TypeType("Type");
				typeType.DataTypeFactoriesManager = dataTypeFactoriesManager;
				return typeType;
			}
		}

		internal static TypeType _TypeDataType = new TypeType("Type");
	}
}
