/*
 * Contract for a control bound to a parameters manager port: it takes configuration and
 * data-source models from the port and selects the displayed data set, optionally with a label
 * attribute.
 */
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Interfaces
{
    public interface ICtrlParameterModels
    {
        bool SetConfigurationPM(IParametersManagerPort paramManagerPort);

        bool SetConfigurationPM(IParametersManagerPort paramManagerPort, string modelId);

        bool SetDataSourcePM(IParametersManagerPort paramManagerPort, string modelId);

        bool SelectDisplayedData(string dataSetId);

        bool SelectDisplayedData(string dataSetId, IExtendedAttribute attribLabel);
    }
}
