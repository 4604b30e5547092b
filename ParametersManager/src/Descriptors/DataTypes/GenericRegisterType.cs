using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
		/// <summary>
		/// Base class for the register types.
		/// </summary>
		public abstract class GenericRegisterType : DataType
		{
			/// <summary>
			/// This is a copy of the range for GetRange, and it stays null with the one-argument
			/// constructor.
			/// </summary>
			private string range;
			
			/// <summary>
			/// Constructor.
			/// </summary>
			protected GenericRegisterType(string myId) : base(myId)
			{
			}
			
			/// <summary>
			/// Constructor.
			/// </summary>
			protected GenericRegisterType(string myId, string myDefaultValue, string myRange) : base(myId, myDefaultValue, myRange)
			{
				// The range is stored here as well as in the base class, and GetRange returns this
				// copy.
				this.range = myRange;
			}

			/// <summary>
			/// Gets the range.
			/// </summary>
			/// <returns>The range.</returns>
			public override string GetRange()
			{
				lock (this)
				{
					return range;
				}
			}
			
			/// <summary>
			/// Indicates if this type can replace (or carry on broadly) the given type name.
			/// </summary>
			/// <param name="targetType">Type name to test.</param>
			/// <returns>
			/// 	<c>true</c> if this type supports the target type name, <c>false</c> otherwise.
			/// </returns>
			public override bool SupportsType(IDataType targetType)
			{
				lock(this)
				{
					// Any register type counts as compatible with any other register type.
					return typeof(GenericRegisterType).IsInstanceOfType(targetType);
				}
			}
		}
}
