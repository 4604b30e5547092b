/*
 * Defines the bit flags that Range combines in its state field, so one Range can be both a shared
 * default and range-checked at once.
 */
using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    internal class RangeConstants
    {
        [Flags]
        public enum RangeState
        {
            None = 0,
            DefaultStaticRange = 1,
            CheckRangeEnabled = 2,
        }
    }
}
