/*
 * Leaf of an operation tree that stands for one attribute. Executing it returns the attribute
 * itself, its return type is the attribute's data type, and it adds itself to an input list only
 * if it is not already there.
 */
using System.Diagnostics;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace DependenciesEngine.Runtime
{
	internal class AttributeOperation : IOperationNode
	{
		private readonly IAttribute internalAttribute;

		public AttributeOperation(IAttribute attribute)
		{
			Debug.Assert(attribute != null);
			this.internalAttribute = attribute;
		}

		#region IOperationNode membres

		public IAttribute Execute()
		{
			return this.internalAttribute;
		}

		public IDataType GetReturnType()
		{
			return this.internalAttribute.DataType;
		}

		public void GetInputAttributes(List<IAttribute> inputAttributes)
		{
			if (!inputAttributes.Contains(this.internalAttribute))
			{
				inputAttributes.Add(this.internalAttribute);
			}
		}

		#endregion
	}
}
