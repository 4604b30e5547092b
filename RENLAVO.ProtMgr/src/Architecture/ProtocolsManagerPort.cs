/*
 * Exposes the ProtocolsManagerBrick through the IProtocolsManagerPort interface by forwarding each
 * call unchanged to the brick that owns the port. The port holds no state of its own: protocol
 * selection, the lock counter, the timeout flag and error values all live in the brick. The brick
 * creates it during its Loading step.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;


namespace RENLAVO.ProtMgr.Architecture
{
    public class ProtocolsManagerPort : FunctionalPort, IProtocolsManagerPort
    {
        /// <summary>
        /// Every method below delegates to this brick; its lock and state rules apply unchanged.
        /// </summary>
        private readonly ProtocolsManagerBrick protocolsManagerBrickOwner;

        public ProtocolsManagerPort(ProtocolsManagerBrick portOwner) : base(portOwner)
        {
            protocolsManagerBrickOwner = portOwner;
        }

       

        #region Virtual methods implementation
        /// <summary>
        /// Nothing to release, as the port owns no resources.
        /// </summary>
        protected override void DoRelease()
        {
            // nothing to do
        }

      

        #endregion

        #region IProtocolDefinitionManager Members

        public object[] ExecuteCommunicationService(string serviceId, params object[] arguments)
        {
            return protocolsManagerBrickOwner.ExecuteCommunicationService(serviceId,arguments);
        }
        public object[] ExecutePhysicalRequest(string serviceId, params object[] arguments)
        {
            return protocolsManagerBrickOwner.ExecutePhysicalRequest(serviceId, arguments);
        }
        public string GetActiveProtocol()
        {
            return protocolsManagerBrickOwner.GetActiveProtocol();
        }

        public string GetWorkingPhysicalProtocol()
        {
            return protocolsManagerBrickOwner.GetWorkingPhysicalProtocol();
        }

        public void AddProtocolChains( string xmlProtocolsChains  )
        {
            protocolsManagerBrickOwner.AddProtocolChains(xmlProtocolsChains);
        }

        public void RemoveProtocolChains(string xmlProtocolsChains)
        {
            protocolsManagerBrickOwner.RemoveProtocolChains( xmlProtocolsChains);
        }

        /// <summary>
        /// Sets the working protocol.
        /// </summary>
        /// <param name="protocolId">The protocol id.</param>
        /// <returns>true if OK, false otherwise.</returns>
        public bool SetWorkingPhysicalProtocol(string protocolId)
        {
            return protocolsManagerBrickOwner.SetWorkingPhysicalProtocol(protocolId);
        }

        /// <summary>
        /// A true result obliges the caller to call ReleaseProtocolLock later; otherwise
        /// RequestToReleaseProtocol keeps returning false.
        /// </summary>
        public bool LockProtocol()
        {
            return protocolsManagerBrickOwner.LockProtocol();
        }

        public void ReleaseProtocolLock()
        {
            protocolsManagerBrickOwner.ReleaseProtocolLock();
        }

        public bool RequestToReleaseProtocol()
        {
            return protocolsManagerBrickOwner.RequestToReleaseProtocol();
        }

        public string GetLastErrorCode()
        {
            return protocolsManagerBrickOwner.GetLastErrorCode();
        }

        /// <summary>
        /// Not part of IProtocolsManagerPort, so consumers holding only the interface cannot call
        /// it.
        /// </summary>
        public string GetLastError()
        {
            return protocolsManagerBrickOwner.GetLastError();
        }

        public string GetLastErrorDescription()
        {
            return protocolsManagerBrickOwner.GetLastErrorDescription();
        }
        #region Connect/Disconnect

        /// <summary>
        /// Connects protocol according to given arguments.
        /// </summary>
        /// <param name="arguments">Protocol connection parameters.</param>
        /// <returns>null if OK, else the list of unconnected protocol.</returns>
        public object[] Connect( params object[] arguments)
        {
            return protocolsManagerBrickOwner.Connect(arguments);
        }

        public object[] Connect(bool isPhysicalRequest, params object[] arguments)
        {
            return protocolsManagerBrickOwner.Connect(isPhysicalRequest,arguments);
        }

        /// <summary>
        /// Disconnects protocol according to given arguments.
        /// </summary>
        /// <param name="arguments">Protocol disconnection parameters.</param>
        /// <returns>null if OK, else the list of unconnected protocol.</returns>
        public object[] Disconnect( params object[] arguments)
        {
            return protocolsManagerBrickOwner.Disconnect(arguments);
        }

        public object[] Disconnect( bool isPhysicalRequest,params object[] arguments)
        {
            return protocolsManagerBrickOwner.Disconnect( isPhysicalRequest,arguments);
        }

        public void Abort(params object[] arguments)
        {
            protocolsManagerBrickOwner.Abort(arguments);
        }
        #endregion



        public ICollection<string> GetPhysicalProtocolsList()
        {
            return protocolsManagerBrickOwner.GetPhysicalProtocolsList();
        }

        public void SetUserConnectionInfo(string connectionInfoBuffer)
        {
            protocolsManagerBrickOwner.SetUserConnectionInfo(connectionInfoBuffer);
        }

        public string GetUserConnectionInfoAsString()
        {
            return protocolsManagerBrickOwner.GetUserConnectionInfoAsString();
        }

        public object[] GetUserConnectionInfoAsObjects()
        {
            return protocolsManagerBrickOwner.GetUserConnectionInfoAsObjects();
        }

        /// <summary>
        /// The interface's method pair maps onto the brick's IsInTimeout property; while it is
        /// true, the brick's Connect returns null without contacting any protocol.
        /// </summary>
        public bool IsInTimeout()
        {
            return protocolsManagerBrickOwner.IsInTimeout;
        }

        public void SetTimeoutFlag(bool timeOutState)
        {
            protocolsManagerBrickOwner.IsInTimeout = timeOutState;
        }
        #endregion

    }

}
