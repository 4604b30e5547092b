/*
 * Factory that always returns one shared StringType instance, created once at type initialization
 * and passed to the static factory base.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
	internal sealed class StringTypeFactory : StaticDataTypeFactory
	{
		public StringTypeFactory(): base(_StringType)
		{
		}

		#region Variables related to Parameters Management

		internal static readonly StringType _StringType = new StringType();

		#endregion
	}
}
