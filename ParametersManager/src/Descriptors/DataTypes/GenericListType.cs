using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
		/// <summary>
		/// Base class for the list types.
		/// </summary>
		public abstract class GenericListType : DataType
		{
			/// <summary>
			/// This is a copy of the range, kept so that GetRange can return it. It stays null when
			/// the one-argument constructor is used.
			/// </summary>
			private string range;
			
			/// <summary>
			/// Constructor.
			/// </summary>
			protected GenericListType(string myId) : base(myId)
			{
			}
			
			/// <summary>
			/// Constructor.
			/// </summary>
			protected GenericListType(string myId, string myDefaultValue, string myRange) : base(myId, myDefaultValue, myRange)
			{
				// The range is stored here as well as in the base class, and GetRange reads this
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
					// Any list type supports any other list type, whatever its element type.
					return typeof(GenericListType).IsInstanceOfType(targetType);
				}
			}
		}
}
