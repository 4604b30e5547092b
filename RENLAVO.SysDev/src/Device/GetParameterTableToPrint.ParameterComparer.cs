using System.Collections.Generic;
using ParametersManager.Valorizations.Parameters;

namespace RENLAVO.SysDev.Device
{
    public abstract partial class GetParameterTableToPrint
    {
        /// <summary>
        /// Sorts the rows after the table's sorted columns; their display values are read through the device's services.
        /// </summary>
        protected virtual Comparer<IParameter> ParameterComparer
        {
            get
            {
                return new IParameterComparer(m_tableSetting, delegate(string serviceId, object[] arguments)
                    { return kernel.ServicesManager.ExecuteInternalService(serviceId, m_deviceBrick, arguments); });
            }
        }
    }
}
