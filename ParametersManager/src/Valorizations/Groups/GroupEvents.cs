/*
 * Handler signatures for a group's change events. Each receives the group that changed and, except
 * for clearing, the parameter or sub-group involved.
 */
namespace ParametersManager.Valorizations.Groups
{
	public delegate void ParameterAdded(IGroup group, Parameters.IParameter parameter);

	public delegate void ParameterRemoved(IGroup group, Parameters.IParameter parameter);

	public delegate void SubGroupAdded(IGroup group, IGroup subGroup);

	public delegate void SubGroupRemoved(IGroup group, IGroup subGroup);

	public delegate void GroupCleared(IGroup group);
}
