/*
 * Holds the attributes of one trigger condition: device name and parameter path, selection, type,
 * link to the next condition, five string values and a triggered flag.
 */
using System;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    public class TriggerConditionAttributes
    {
        public StringAttribute ParameterDeviceName { get; set; }
        public StringAttribute ParameterPath { get; set; }
        /// <summary>
        /// The true argument makes any use of this property a compile error; the filter is read
        /// from ScopeTriggerAttributes instead.
        /// </summary>
        [Obsolete("Filter is now global, please use ScopeTriggerAttributes.SelectedFilterAttr",true)]
        public DoubleAttribute SelectedFilterAttr { get; set; }
        public BooleanAttribute SelectedAttr { get; set; }
        public StringAttribute TypeAttr { get; set; }
        public StringAttribute LinkWithNextConditionAttr { get; set; }
        public StringAttribute Value1Attr { get; set; }
        public StringAttribute Value2Attr { get; set; }
        public StringAttribute Value3Attr { get; set; }
        public StringAttribute Value4Attr { get; set; }
        public StringAttribute Value5Attr { get; set; }
        public BooleanAttribute TriggeredAttr { get; set; }
    }
}
