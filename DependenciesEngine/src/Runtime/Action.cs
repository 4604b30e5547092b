/*
 * Ordered list of operation trees that Execute runs one by one; each tree's returned attribute is
 * discarded, so only side effects matter.
 */
using System.Collections.Generic;

namespace DependenciesEngine.Runtime
{
	internal class Action
	{
		private readonly List<IOperationNode> actionsToExecute;

		public Action(params IOperationNode[] actions)
		{
			this.actionsToExecute = new List<IOperationNode>(actions);
		}

        public void Execute()
        {
			foreach (IOperationNode operation in this.actionsToExecute)
            {
                operation.Execute();
            }
        }
	}
}
