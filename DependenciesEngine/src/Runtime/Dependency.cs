/*
 * Rule that pairs a condition with actions and carries its group name. CheckAndExecute runs all
 * actions in list order only when the rule is enabled and its condition holds, while CheckOnly
 * tests the condition regardless of the flag. The engine subscribes to the attributes that
 * GetCheckedAttributes returns.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Runtime
{
	internal class Dependency
	{
		public readonly string groupName;
		private readonly Condition condition;
		private readonly List<Action> actionsList;
		public bool isActive;
		
		public Dependency(string groupName, Condition condition, List<Action> actionsList)
		{
			this.groupName = groupName;
			this.condition = condition;
			this.actionsList = actionsList;
			this.isActive = true;
		}
		
		public void CheckAndExecute()
		{
			if (isActive && this.condition.Check())
			{
				foreach(Action action in this.actionsList)
				{
					action.Execute();
				}
			}
		}

		public bool CheckOnly()
		{
			return this.condition.Check();
		}
		
		public IEnumerable<IAttribute> GetCheckedAttributes()
		{
			return this.condition.GetInputAttributes();
		}
	}
}
