namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.Collections.Generic;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;

    /// <summary>
    /// <para>Category:		Service</para>
    /// <para>Description:	Synchronous service -InputService- to be executed 
    /// by the third parties to notify timeout on communication to the DTM.</para>
    /// </summary>
    [DefaultService(true)]
    internal class NotifyCommunicationTimeoutService : SynchronousService
    {
        /// <summary>
        /// <para>Reference to the device brick.</para>
        /// </summary>
        private IDeviceBrick m_deviceBrick;

        /// <summary>
        /// <para>Creator of the service.</para>
        /// </summary>
        /// <param name="serviceOwner">
        /// <para>Owner of the service.</para>
        /// </param>
        public NotifyCommunicationTimeoutService(IDeviceBrick serviceOwner)
            : base("NotifyCommunicationTimeout", serviceOwner)
        {
            this.m_deviceBrick = serviceOwner;
        }

        /// <summary>
        /// <para>Does the executed of the service.</para>
        /// </summary>
        /// <param name="arguments">
        /// <para>Arguments.</para>
        /// </param>
        /// <returns>
        /// <para>An object array containing nothing.</para>
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // The flag is set only on the first timeout; repeated notifications leave it
            // unchanged.
            if (!m_deviceBrick.ProtocolsManager.IsInTimeout())
            {
                m_deviceBrick.ProtocolsManager.SetTimeoutFlag(true);
            }

            return new object[] { string.Empty };
        }
    }
}
