/*
 * Maps the five list type ids to data type instances held in static fields, so every request for
 * the same id returns the same shared object; any other id is rejected with an ArgumentException.
 */
namespace ParametersManager.Descriptors.DataTypes
{
	#region Using

	using System;
	using System.Diagnostics;
	using System.Globalization;

	#endregion

	public class ListTypeFactoryConstants
	{
		public const string _DebugErrorMsgUnknownType =
			"Unknown type ({0}) for parameters manager data type factory instanciation.";

		/// <summary>
		/// Id of the "List" data type factory.
		/// </summary>
		public const string _ListType = "List";
	}

	/// <summary>
	/// List data types instantiator.
	/// </summary>
	public sealed class ListTypeFactory : DataTypeFactory
	{
		/// <summary>
		/// Created once at type initialization and shared by all factory instances and callers.
		/// </summary>
		internal static ListOfInt16Type _ListOfInt16Type = new ListOfInt16Type();
		internal static ListOfInt32Type _ListOfInt32Type = new ListOfInt32Type();
		internal static ListOfStringsType _ListOfStringsType = new ListOfStringsType();
		internal static ListOfUInt16Type _ListOfUInt16Type = new ListOfUInt16Type();
		internal static ListOfUInt32Type _ListOfUInt32Type = new ListOfUInt32Type();

		public ListTypeFactory() :
			base(ListTypeFactoryConstants._ListType)
		{
			lock (this)
			{
				Debug.Assert(true);
			}
		}

		public override IDataType InstantiateDataType(string dataTypeId)
		{
			lock (this)
			{
				IDataType retVal;

				// Ids are matched as exact, case-sensitive strings: 'List<Int32>' matches, while
				// 'list<int32>' or 'List<Int64>' falls to the default branch and throws with the
				// id in the message.
				switch (dataTypeId)
				{
					case "List<String>":
						retVal = _ListOfStringsType;
						break;

					case "List<Int16>":
						retVal = _ListOfInt16Type;
						break;

					case "List<Int32>":
						retVal = _ListOfInt32Type;
						break;

					case "List<UInt32>":
						retVal = _ListOfUInt32Type;
						break;

					case "List<UInt16>":
						retVal = _ListOfUInt16Type;
						break;

					default:
						throw new ArgumentException(
							string.Format(CultureInfo.InvariantCulture,
								ListTypeFactoryConstants._DebugErrorMsgUnknownType, dataTypeId));
				}
				return retVal;
			}
		}
	}
}
