/*
 * Orders converter information by FromVersion, ascending;
 * SerializationConverterInformationsList.Load sorts with it before GetConverters scans the list.
 */
using System;
using System.Collections.Generic;

namespace ArchitectureLayer.Architecture.Serialization
{
    class SerializationConverterInformationComparer : IComparer<SerializationConverterInformation>
    {
        public int Compare(SerializationConverterInformation x, SerializationConverterInformation y)
        {
            // A null x or y throws NullReferenceException.
            return x.FromVersion.CompareTo(y.FromVersion);
        }
    }
}
