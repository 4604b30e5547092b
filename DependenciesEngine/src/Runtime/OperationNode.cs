/*
 * Inner node of an operation tree: it holds an operation and its child nodes. Execute evaluates
 * the children left to right and passes their resulting attributes, in that order, as the
 * operation's argument array. GetInputAttributes walks the whole subtree, so a condition learns
 * every attribute it reads.
 */
using System.Collections.Generic;
using ParametersManager.Operations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace DependenciesEngine.Runtime
{
	internal class OperationNode : IOperationNode
	{
		private readonly IOperation operation;
		private readonly List<IOperationNode> arguments;
		private IList<IAttribute> directAttributes;

		public OperationNode(IOperation internalOperation, params IOperationNode[] operationArguments)
		{
			this.operation = internalOperation;
			this.arguments = new List<IOperationNode>();
			this.directAttributes = new List<IAttribute>();
			this.AddArguments(operationArguments);
		}

		#region IOperationNode membres

		public void AddArguments(params IOperationNode[] operationArguments)
		{
			foreach (IOperationNode argument in operationArguments)
			{
				this.arguments.Add(argument);
			}
		}

		public IAttribute Execute()
		{
			List<IAttribute> arguments = new List<IAttribute>();
			
			foreach (IOperationNode argumentNode in this.arguments)
			{
				arguments.Add(argumentNode.Execute());
			}
			
			return operation.Execute(arguments.ToArray());
		}

		public IDataType GetReturnType()
		{
			return operation.ReturnType;
		}

		/// <summary>
		/// Adds directAttributes without a duplicate check, then recurses into each child; leaf
		/// AttributeOperation children add their attribute only if it is not already listed.
		/// </summary>
		public void GetInputAttributes(List<IAttribute> inputAttributes)
		{
			inputAttributes.AddRange(this.directAttributes);
			
			foreach (IOperationNode argument in this.arguments)
			{
				argument.GetInputAttributes(inputAttributes);
			}
		}

		#endregion
	}
}
