using System;

namespace Operate.Common
{
    /// <summary>
    /// parameter IO information transfer structure class :base parent class.
    /// </summary>
    [Serializable]
    public class IOParamControlInfo : ParamControlInfo
    {
        /// <summary>
        /// Gets or sets a value indicating whether the parameter is available (not greyed credentialy).
        /// </summary>
        public bool Available { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Must be welcome (Will be empty for monitoring parameter)
        /// </summary>
        public bool Activated { get; set; }
    }
   
}
