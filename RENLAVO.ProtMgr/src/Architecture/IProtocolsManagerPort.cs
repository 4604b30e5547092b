using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ProtMgr.Architecture
{
    /// <summary>
    /// Interface of the FunctionalPort service "ProtocolsManager"
    /// </summary>
    /// <remarks>
    /// Classes that inherit from <see cref="ArchitectureLayer.Architecture.FunctionalPort" /> use an interface to expose the services powered
    /// by the port.
    /// <para />
    /// This interface is used by the consuming bricks to communicate with the port:
    /// <list type="bullet">
    /// <item>Through a reference <paramref name="obtained from the IDranodorKernel" />.</item>
    /// <item>Or through the attribute of the <paramref name="bricks' ConsumedPorts collection" /> (use the bricks builders to
    ///     initialize this collection).</item></list>
    /// <para />
    /// You can communicate with a <see cref="ArchitectureLayer.Architecture.FunctionalPort" />'s service in two ways : 
    /// <list type="bullet">
    /// <item>Call the interface methods  <paramref name="IFunctionalPort" /> is sent to the consumer in the
    ///     <see cref="IBrickFactory.InitializeConsumedPorts">consumed ports initialization process</see></item>
    /// <item>Send directly a message to a port for a given target (IP address for example) with the 
    ///     <paramref name="SendMessage" />  method on the interface <paramref name="IArchitectureKernel" />.</item></list>
    /// </remarks>
    public interface IProtocolsManagerPort : IFunctionalPort
    {
        /// <summary>
        /// Executes a communication service.
        /// </summary>
        /// <param name="serviceId">The identifier.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns></returns>
        object[] ExecuteCommunicationService(string serviceId, params object[] arguments);
        /// <summary>
        /// Sends the request straight to the working physical protocol, outside the lock counted by
        /// LockProtocol.
        /// </summary>
        object[] ExecutePhysicalRequest(string serviceId, params object[] arguments);

        /// <summary>
        /// Brigde using the  real Connect implementation of the Protocol Definition.
        /// </summary>
        /// <returns>null if OK, else the list of unconnected protocol.</returns>
        object[] Connect( params object[] arguments);
        /// <param name="isPhysicalRequest"> if true, only the link of the stack  will be connected</param>
        object[] Connect(bool isPhysicalRequest,params object[] arguments);
        /// <summary>
        /// Brigde using the  real Disconnect implementation of the Protocol Definition.
        /// </summary>
        /// <returns>null if OK, else the list of unconnected protocol.</returns>
        object[] Disconnect( params object[] arguments);
        /// <summary>
        /// With isPhysicalRequest true, only the bottom link of the active chain is disconnected.
        /// </summary>
        object[] Disconnect(bool isPhysicalRequest,params object[] arguments);

        /// <summary>
        /// Requires an active protocol; passes the arguments to that protocol's Abort.
        /// </summary>
        void Abort(params object[] arguments);


        /// <summary>
        /// Ids of the physical protocols that currently have a chain, lower-cased.
        /// </summary>
        ICollection<string> GetPhysicalProtocolsList();

        /// <summary>
        /// Gets the working protocol id.
        /// </summary>
        /// <returns></returns>
        string GetWorkingPhysicalProtocol();

        /// <summary>
        /// Sets the working physical protocol.
        /// </summary>
        /// <param name="protocolId">The protocol id.</param>
        /// <returns>true if OK, false if the protocol id is invalid.</returns>
        bool SetWorkingPhysicalProtocol(string protocolId);

        /// <summary>
        /// Adds the protocols chains.
        /// </summary>
        /// <param name="xmlProtocolsChains">xml protocols chains.</param>
        void AddProtocolChains(string xmlProtocolsChains);

        /// <summary>
        /// Removes the protocols chains.
        /// </summary>
        /// <param name="xmlProtocolsChains">xml protocols chain.</param>
        void RemoveProtocolChains(string xmlProtocolsChains);

        /// <summary>
        /// Gets the active protocol.
        /// </summary>
        /// <returns></returns>
        string GetActiveProtocol();

        /// <summary>
        /// Locks the protocol
        /// </summary>
        /// <returns></returns>
        bool LockProtocol();

        /// <summary>
        /// Releases the protocols lock.
        /// </summary>
        void ReleaseProtocolLock();

        /// <summary>
        /// Requests to release protocol.
        /// </summary>
        /// <returns></returns>
        bool RequestToReleaseProtocol();

        /// <summary>
        /// Gets the last error code.
        /// </summary>
        /// <returns></returns>
        string GetLastErrorCode();

        /// <summary>
        /// Gets the last error description.
        /// </summary>
        /// <returns></returns>
        string GetLastErrorDescription();


        /// <summary>
        /// The buffer's root element must carry a protocolId attribute naming a physical protocol
        /// that has a chain.
        /// </summary>
        void SetUserConnectionInfo(string connectionInfoBuffer);
        /// <summary>
        /// One Protocol element per chained physical protocol, wrapped in UserConnectionInfo.
        /// </summary>
        string GetUserConnectionInfoAsString();
        object[] GetUserConnectionInfoAsObjects();
        /// <summary>
        /// While true, Connect calls return null without reaching the protocols.
        /// </summary>
        bool IsInTimeout();
        void SetTimeoutFlag(bool timeOutState);
    }
}
