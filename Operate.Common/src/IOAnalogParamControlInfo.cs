using System;

namespace Operate.Common
{
    /// <summary>
    /// parameter IO information transfer structure class : analog.
    /// </summary>
    [Serializable]
    public class IOAnalogParamControlInfo : IOParamControlInfo
    {
        /// <summary>
        ///  Gets or sets the Analog value.
        /// </summary>
        public string AnalogValue { get; set; }
    }
   
}
