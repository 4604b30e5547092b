// Stand-in for the Syncfusion shared library: the attribute that marks event properties for tracing.
using System;

namespace Syncfusion.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TracePropertyAttribute : Attribute
    {
        public TracePropertyAttribute(bool traceProperty)
        {
            TraceProperty = traceProperty;
        }

        public bool TraceProperty { get; }
    }
}
