using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Loading
{
	/// <summary>
	/// A part of a rule definition that builds its operation node once the rule's arguments are
	/// bound to attributes.
	/// </summary>
	internal interface IOperationDefinition
	{
		Runtime.IOperationNode BuildNew(Dictionary<string, IAttribute> attributesArgs);
	}
}
