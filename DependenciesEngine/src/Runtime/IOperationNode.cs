using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Runtime
{
	/// <summary>
	/// A node of a rule's operation tree: an attribute, a constant or an operation on nodes.
	/// </summary>
	internal interface IOperationNode
	{
		IAttribute Execute();

		IDataType GetReturnType();

		void GetInputAttributes(List<IAttribute> inputAttributes);
	}
}
