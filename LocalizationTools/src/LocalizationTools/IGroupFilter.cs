/*
 * Filter deciding, with caller-supplied custom data, whether a group is accepted.
 */
using ParametersManager.Valorizations.Groups;

namespace LocalizationTools
{
    public interface IGroupFilter
    {
        bool accepts(IGroup group_p, object customData_p);
    }
}
