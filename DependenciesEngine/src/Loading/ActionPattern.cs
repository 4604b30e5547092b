/*
 * Template for an action: given a name-to-attribute map, it builds the operation tree from its
 * pattern and wraps that single tree in a runtime Action.
 */
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;
using System.Collections.Generic;
namespace DependenciesEngine.Loading
{
	internal class ActionPattern
	{
		private readonly OperationPattern internalOperation;

		public ActionPattern(OperationPattern operation)
		{
			this.internalOperation = operation;
		}

		public Runtime.Action BuildNew(Dictionary<string, IAttribute> attributesArgs)
		{
			return new Action(internalOperation.BuildNew(attributesArgs));
		}
	}
}
