using System.Collections.Generic;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Loading
{
    class ConditionPattern
    {
        /// <summary>
        /// A single definition tree, either an operation pattern or a bare argument pattern,
        /// rebuilt for each application.
        /// </summary>
        private IOperationDefinition internalOperation;

        /// <param name="operationDefinition">A kind of recursive definition of the operation contained in the Condition node of the .xml file.</param>
        public ConditionPattern(IOperationDefinition operationDefinition) 
        {
            this.internalOperation = operationDefinition;
        }

        /// <summary>
        /// Condition can return implicit convertible types to bool like integers and stuffs like that
        /// </summary>
        public Condition BuildNew (Dictionary<string, IAttribute> attributesArgs)
        {
            // Each call builds a new operation tree bound to the given argument values, so one
            // pattern can back many dependencies.
            IOperationNode operation  = this.internalOperation.BuildNew(attributesArgs);

            return new Condition(operation);
        }
    }
}
