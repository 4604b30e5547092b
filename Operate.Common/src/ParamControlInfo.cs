using System;

namespace Operate.Common
{
    /// <summary>
    /// parameter  information transfer structure class.
    /// </summary>
    [Serializable]
    public class ParamControlInfo
    {
        /// <summary>
        /// Gets or sets Control(parameter) Id
        /// </summary>
        /// <returns>Id </returns>
        public string Id { get; set; }

        /// <summary>
        ///  Gets or sets control(parameter) code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets  the LongLabel
        /// </summary>
        public string LongLabel { get; set; }

        /// <summary>
        /// Gets or sets the Value
        /// </summary>
        public string Value { get; set; }
    }
   
}
