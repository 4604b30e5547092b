using System;

namespace Operate.Common
{
    /// <summary>
    /// parameter IO information transfer structure class : bit.
    /// </summary>
    [Serializable]
    public class IOBitParamControlInfo : IOParamControlInfo
    {
        /// <summary>
        /// Gets or sets a value indicating whether Must be welcome (Will be empty for monitoring parameter)
        /// </summary>
        public new bool Activated { get; set; }
    }
   
}
