/*
 * Filters that decide, using caller-supplied custom data, whether an extended attribute or a
 * parameter is accepted.
 */
using ParametersManager.Valorizations.Attributes;

using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

namespace Localization.Tools.Filter
{
    public interface IAttributeFilter
    {
        bool accepts(IExtendedAttribute filter_p, object customData_p);
    }
    public interface IParameterFilter
    {
        bool accepts(IParameter param_p, object customData_p);
    }
}
