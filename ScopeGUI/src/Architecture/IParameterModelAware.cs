using ParametersManager.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// A part of a device's scope description that reads itself from the device's parameters model.
    /// </summary>
    public interface IParameterModelAware
    {
        bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager servicesManager);
    }
}
