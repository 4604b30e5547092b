using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Parameters
{
	/// <summary>
	/// A parameter of a configuration: a set of attributes.
	/// </summary>
	public interface IParameter : IElement
	{
		string TemplateId { get; }

		bool Persisted { get; set; }

		bool IsModifiedFromDefault { get; set; }

		Dictionary<string, IExtendedAttribute> GetAttributes();

		IExtendedAttribute GetAttribute(string attributeId);
	}
}
