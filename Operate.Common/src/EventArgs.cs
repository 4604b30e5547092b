/*
 * Wraps one typed value as event data, set once in the constructor and read through Value.
 */
using System;

namespace Operate.Common
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
