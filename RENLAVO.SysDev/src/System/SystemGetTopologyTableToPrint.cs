namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.IO;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Properties;

    /// <summary>
    /// <para>Category:		Service</para>
    /// <para>Description:	Service to get the topology of the device as a table.</para>
    /// <para>This is the implementation for the system dtm.</para>
    /// </summary>
    [DefaultService(true)]
    class SystemGetTopologyTableToPrint : GetTopologyTableToPrint
    {
        /// <summary>
        /// Initializes a new instance of the SystemGetTopologyTableToPrint class.
        /// </summary>
        /// <param name="serviceOwner">
        /// Device brick.
        /// </param>
        public SystemGetTopologyTableToPrint(IDeviceBrick serviceOwner) 
            : base(serviceOwner)
        {
        }
    }
}
