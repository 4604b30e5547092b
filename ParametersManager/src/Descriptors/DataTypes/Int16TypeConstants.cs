using System;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Class containing constants used relative to <see cref="Int16Type"/> and <see cref="Int16TypeFactory"/>.
	/// </summary>
	public class Int16TypeConstants
	{
		/// <summary>
		/// Name of int16 type.
		/// </summary>
		public const string _Name = "Int16";

		/// <summary>
		/// Range representing int16 values.
		/// </summary>
		public static readonly string _Range = "+[" + System.Int16.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + System.Int16.MaxValue.ToString(CultureInfo.InvariantCulture) + "]";


		/// <summary>
		/// Default range for the data type.
		/// </summary>
		public static readonly Range _DefaultRange = new Range(new Int16Type());
	}
}
