using System.Collections.Generic;

namespace ParametersManager.Valorizations.Attributes
{
	/// <summary>
	/// A field of a register attribute, with the attribute that holds its value.
	/// </summary>
	public class FieldAttribute
	{
		public string _id;
		public List<string> _bitsIdList;
		public Attribute _value;
	}
}
