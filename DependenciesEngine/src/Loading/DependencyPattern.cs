/*
 * Holds one parsed Definition (its name, a condition pattern, action patterns and the ordered
 * argument names) and turns it into a runtime Dependency for a given set of argument attributes.
 * Parser.ParseDefinition creates it and adds argument names in declaration order;
 * ParseDependencyRef later fills a dictionary keyed by those names and calls BuildNew once per
 * AppRef, so one pattern can yield many dependencies.
 */
using System;
using System.Collections.Generic;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Loading
{
    /// <summary>
    /// This class represent a generic dependency 
    /// </summary>
    class DependencyPattern
    {
        private string id;
        private ConditionPattern condition;
        private List<ActionPattern> actionsList;
        private IList<string> argumentsName;

        public DependencyPattern(string patternId, ConditionPattern condition, List<ActionPattern> actionsList) 
        {
            this.id = patternId;
            this.condition = condition;
            this.actionsList = actionsList;
            this.argumentsName = new List<string>();
        }

        public void AddArgumentName(string name)
        {
            this.argumentsName.Add(name);
        }

        /// <summary>
        /// Order is important !
        /// </summary>
        public IList<string> Arguments 
        {
            get { return argumentsName; }
        }

        /// <summary>
        /// This is the absolute path from root i.e "DependencyId".
        /// </summary>
        public string Id 
        {
            get { return id; }
        }

        public Dependency BuildNew(Dictionary<string, IAttribute> attributesArgs, string groupName) 
        {
            // Only the number of entries is compared with the declared argument names; the keys
            // themselves are not checked here.
            if (attributesArgs.Count != argumentsName.Count)
            {
                throw new ArgumentException("attributesArgs should be consistent with the Arguments property.");
            }

            Condition builtCondition;
            List<Runtime.Action> builtActions = new List<Runtime.Action>();

            Dependency result;

            try
            {
                builtCondition = condition.BuildNew(attributesArgs);
            }
            catch (Exception e)
            {
                // The condition is built before any action; only the message of the caught
                // exception is kept, and the original is not attached as inner exception.
                throw new Exception("Unable to build the condition of the dependency : " + e.Message);
            }

            try
            {
                foreach (ActionPattern pattern in actionsList)
                {
                    builtActions.Add(pattern.BuildNew(attributesArgs));
                }
            }
            catch (Exception e)
            {
                // A failure in any one action pattern aborts the whole dependency; actions already
                // built are discarded.
                throw new Exception("Unable to build the action of the dependency : " + e.Message);
            }

            result = new Dependency(groupName, builtCondition, builtActions);

            return result;
        }
    }
}
