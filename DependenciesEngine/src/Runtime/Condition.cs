/*
 * Boolean test over an operation tree. Check runs the tree and converts the resulting attribute
 * with AsBoolean, and GetInputAttributes collects into a fresh list the attributes the tree reads.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Runtime
{
	internal class Condition
	{
		private readonly IOperationNode internalOperation;
		
		public Condition(IOperationNode operationNode)
		{
			this.internalOperation = operationNode;
		}
		
		public bool Check()
		{
			IAttribute result = this.internalOperation.Execute();
			return result.AsBoolean();
		}
		
		public IEnumerable<IAttribute> GetInputAttributes()
		{
			List<IAttribute> inputAttributes = new List<IAttribute>();
			this.internalOperation.GetInputAttributes(inputAttributes);
			return inputAttributes;
		}
	}
}
