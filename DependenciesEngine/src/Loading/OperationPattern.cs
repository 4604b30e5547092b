/*
 * Describes one OperationDef node as an operation name plus an ordered list of argument
 * definitions, which may be argument references or nested patterns. BuildNew builds the arguments
 * first, depth-first, then uses their return types to ask DataProvider for a matching operation,
 * so the concrete operation is chosen only once the attributes bound to the arguments are known.
 */
using System;
using System.Collections.Generic;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations;

namespace DependenciesEngine.Loading
{
    /// <summary>
    /// This class can build IOperationNode and represents a definition of an Operation.
    /// </summary>
    class OperationPattern : IOperationDefinition
    {
        #region Private members

        private string name;
        private DataProvider provider;
        private List<IOperationDefinition> patternArgs;

        #endregion

        #region Ctors

        public OperationPattern(DataProvider provider, string operationName) 
        {
            this.provider = provider;
            this.name = operationName;
            this.patternArgs = new List<IOperationDefinition>();
        }

        #endregion


        /// <summary>
        /// Arguments are kept in the order added; that order fixes both the argument types sent to
        /// DataProvider and the node order in the built OperationNode.
        /// </summary>
        public void AddArgument(IOperationDefinition patternArg)
        {
            this.patternArgs.Add(patternArg);
        }

        #region IOperationDefinition implementation

        public IOperationNode BuildNew(Dictionary<string, IAttribute> attributesArgs)
        {
            IOperationNode resultOperation = null;

            // Building Operations arguments for the OperationNode
            IOperationNode argumentNode = null;
            List<IDataType> retTypes = new List<IDataType>();
            List<IOperationNode> argumentsNodes = new List<IOperationNode>();

            IOperation operation = null;

            foreach (IOperationDefinition pArgument in patternArgs) 
            {
                argumentNode = pArgument.BuildNew(attributesArgs);

                argumentsNodes.Add(argumentNode);
                // Types are collected in the same order as the nodes; for a pattern named Add
                // whose two arguments return int, the lookup is GetOperation("Add", int, int).
                retTypes.Add(argumentNode.GetReturnType());
            }

            // find the operation with the provider
            operation = provider.GetOperation(name, retTypes.ToArray());
            if (operation == null ) 
            {
                throw new Exception("Cannot get the operation with name '" + name + "' with the given arguments.");
            }

            
            // Build the OperationsNode
            resultOperation = new OperationNode(operation, argumentsNodes.ToArray());

            return resultOperation;
        }

        #endregion
    }
}
