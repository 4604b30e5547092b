using System;
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// Abstract base class of the data component that gather infos (data and tool) of a typed value
    /// (like string or integer). Inherits of the DataComponentBase abstract class.
    /// </summary>
    /// <typeparam name="DataType">Type of the value.</typeparam>
    public abstract class ValueDataComponentBase<DataType> : DataComponentBase<DataType>
    {
        #region Constructors-Destructor

        /// <summary>
        /// Constructor of ValueDataComponentBase.
        /// </summary>
        public ValueDataComponentBase(IKernel kernel)
            :base(kernel)
        {
            
        }

        #endregion Constructors-Destructor

        #region Methods

        #region Conversions Methods

        /// <summary>
        /// Make a copy of a value.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>A copy of the value.</returns>
        protected override DataType ExternalCopyValue(DataType value)
        {
            // The value is returned as is. For reference types both sides then share one instance,
            // which is acceptable for immutable types such as String.
            return (value);
        }

        /// <summary>
        /// Make a copy of a value.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="internalValue">Internal value.</param>
        /// <returns>A copy of the value in this object pattern.</returns>
        protected override DataType InternalCopyValue(DataType value, DataType internalValue)
        {
            // internalValue is ignored. The incoming value replaces it without any merge.
            return (value);
        }

        #endregion Conversions Methods

        #endregion Methods
    }
}
