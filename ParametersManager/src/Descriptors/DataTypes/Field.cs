using System.Collections.Generic;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// A named field of a register type, made of the listed bits, least significant first.
	/// </summary>
	public class Field
	{
		public string _id;
		public List<string> _bitsIdList;
	}
}
