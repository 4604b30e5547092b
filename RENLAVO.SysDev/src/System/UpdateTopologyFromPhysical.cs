using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Properties;
using RENLAVO.FM;

namespace RENLAVO.SysDev.System
{
    public abstract class UpdateTopologyFromPhysical : SynchronousService
    {
        #region Constants

        /// <summary>
        /// Service identifier.
        /// </summary>
        protected const string SERVICE_ID = "UpdateTopologyFromPhysical";

        #endregion

        #region Fields

        protected readonly SystemDeviceBrick systemDevice;
        protected readonly IParametersManagerPort parametersManager;
        protected readonly IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// This flag need to be true if the topologies are matching.
        /// default value is false
        /// </summary>
        private bool topologyMatch;

        #endregion

        #region Constructors

        /// <summary>
        /// Instanciate execution of service with the service owner.
        /// </summary>
        /// <param name="serviceId">Service identifier.</param>
        /// <param name="serviceOwner">Service owner.</param>
        protected UpdateTopologyFromPhysical(string serviceId, IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
            this.systemDevice = (SystemDeviceBrick)serviceOwner;

            this.protocolsManager = this.systemDevice.protocolsManager;
            this.parametersManager = this.systemDevice.ParametersManager;
        }

        #endregion

        #region Properties
        public bool IsTopologyMatch
        {
            get { return this.topologyMatch; }
        }
        #endregion

        #region Methods redefinition

        /// <summary>
        /// Updates the topology from the physical device
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            if ((arguments != null) && (arguments.Length >= 1))
            {
                object[] toporesult = (object[])arguments[0];
                if ((toporesult!=null) && (toporesult.Length >= 1))
                {
                    this.topologyMatch = (bool)toporesult[0];
            }
            }

            if (!this.topologyMatch)
            {
                PrepareBeforeUpdateTopology();
            }

            bool upoadedSuccess = UpdateTopologyData(arguments);

            object[] defaultResult;
            if (!this.topologyMatch)
            {
                if (!upoadedSuccess)
                {
                    this.systemDevice.functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Resources.MESSAGE_IDENTIFICATION_TITLE),
                                                                       new global::System.Collections.Generic.List<string> { Resources.MESSAGE_IDENTIFICATION_ERROR });

                    return new object[]{false};
                }
                else
                {

                    defaultResult = this.ApplyTopology();
                }
            }
            else
            {
                defaultResult = new object[]{true};
            }
            return defaultResult;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Prepare device for topology change.
        /// </summary>
        /// <returns></returns>
        protected virtual bool PrepareBeforeUpdateTopology()
        {
            if (!this.systemDevice.TopologyCreated)
            {
                // If topology is not created => means its the first Identification/upload.
                // want lock to force collapse of groupments => avoid hide subDevice.
                this.systemDevice.PrepareForEditTopology(true);
            }
            else
            {
                // Is not first Identification/upload ? => don't want lock.
                this.systemDevice.PrepareForEditTopology(false);
            }

            return true;
        }

        /// <summary>
        /// Calling ApplyTopology to Create all SubDevices according to the physical topology.
        /// </summary>
        /// <returns></returns>
        protected virtual object[] ApplyTopology()
        {
            // Apply Topology (Create all SubDevices) & Init SubDevices Connection and parameters System Values
            this.systemDevice.ApplyTopology(true);

            object[] defaultResult;
            if (this.systemDevice.SubDevices.Count == 0)
            {
                this.systemDevice.functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Resources.MESSAGE_IDENTIFICATION_TITLE),
                                                                           new global::System.Collections.Generic.List<string> { Resources.MESSAGE_TOPOLOGY_IS_NOT_CONSTISTENT });

                defaultResult = new object[] { false };
            }
            else
            {
                defaultResult = new object[] { true};
            }

            return defaultResult;
        }
        public abstract bool UpdateTopologyData(object[] updateTopoArguments);
    #endregion
    }
}
