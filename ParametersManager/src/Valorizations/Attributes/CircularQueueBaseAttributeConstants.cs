using ParametersManager.Valorizations.RemoteAccess;
using ArchitectureLayer.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Configurations;
using Tools;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Constants used for CircularQueueBaseAttribute.
    /// </summary>
    public class CircularQueueBaseAttributeConstants
    {
        /// <summary>
        /// Default string of circular queue append format.
        /// </summary>
        internal const string _CircularQueueAppendFormatDefault = "+";

        /// <summary>
        /// Default string of circular queue full format end character.
        /// </summary>
        internal const string _CircularQueueEndFormatDefault = "}";


        /// <summary>
        /// Default string of circular queue items separator.
        /// </summary>
        internal const string _CircularQueueItemSeparatorDefault = "§";


        /// <summary>
        /// Default string of full format start character.
        /// </summary>
        internal const string _CircularQueueStartFormatDefault =  "{";


        /// <summary>
        /// Default allocation parameters start character.
        /// </summary>
        internal const string _CircularQueueAllocationParametersStartDefault = "[";

        /// <summary>
        /// Default allocation parameters end character.
        /// </summary>
        internal const string _CircularQueueAllocationParametersEndDefault = "]";

        /// <summary>
        /// Default items separator of allocation parameters elements.
        /// </summary>
        internal const string _CircularQueueAllocationParametersItemsSeparatorDefault = ";";
    }
}
