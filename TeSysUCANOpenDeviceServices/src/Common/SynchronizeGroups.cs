using System.Collections.Generic;

using ArchitectureLayer.Services;
using System;

using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;

using TeSysUCANOpenDeviceServices.Properties;

using TeSysUUtilities;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;

using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

namespace TeSysUCANOpenDeviceServices.Common
{
    /// <summary>
    /// This service synchronizes selected parameters of target with current logic values 
    /// in g_controller default device.
    /// </summary>
    public abstract class SynchronizeGroups : SynchronousService
    {
        /// <summary>
        /// Shared tool that opens and closes the link and reads each parameter from the device.
        /// </summary>
        protected readonly ServicesTools communicationTools;
        private readonly IDeviceBrick deviceToSynchronize;
        private readonly string TO_SYNCHRONIZE_GROUP;
        /// <summary>
        /// Number of parameters read per execution. AddGroupForSynchronization lowers it to the
        /// list size when the list is smaller, or when allInOneCycle is set.
        /// </summary>
        private int mchunkSize = 20;
        private readonly bool allInOneCycle;
        /// <summary>
        /// The enumerator of paramsToSynchro
        /// </summary>
        private IEnumerator<IParameter> paramsIterator;
        /// <summary>
        /// parameter that we can upload
        /// </summary>
        private IList<IParameter> paramsToSynchro = new List<IParameter>();
        /// <summary>
        /// Initializes a new instance of the SynchronizeGoups. 
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="serviceOwner">Device brick that owns the default communication device</param>
        /// <param name="groupId">Local group to synchronize</param>
        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId)
            : base(serviceId, serviceOwner)
        {
            deviceToSynchronize = serviceOwner;
            TO_SYNCHRONIZE_GROUP = groupId;

            communicationTools = new ServicesTools(deviceToSynchronize);
            // The list must be complete before the enumerator is taken. Adding to a List<T> after
            // GetEnumerator makes the next MoveNext throw.
            AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = paramsToSynchro.GetEnumerator();
        }

        /// <summary>
        /// Same as the first constructor, but with a caller-chosen chunk size. It is assigned
        /// before AddGroupForSynchronization so the clamp there applies to it.
        /// </summary>
        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId, int chunkSize)
            : base(serviceId, serviceOwner)
        {
            deviceToSynchronize = serviceOwner;
            mchunkSize = chunkSize;
            TO_SYNCHRONIZE_GROUP = groupId;

            communicationTools = new ServicesTools(deviceToSynchronize);
            AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = paramsToSynchro.GetEnumerator();
        }

        /// <summary>
        /// With allInOneCycle true, every execution reads the whole group once.
        /// </summary>
        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId, bool allInOneCycle)
            : base(serviceId, serviceOwner)
        {
            deviceToSynchronize = serviceOwner;
            communicationTools = new ServicesTools(serviceOwner);
            // Must be set before AddGroupForSynchronization, which reads it to size the chunk.
            this.allInOneCycle = allInOneCycle;
            TO_SYNCHRONIZE_GROUP = groupId;
            AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = paramsToSynchro.GetEnumerator();
        }

        /// <summary>
        /// Get the list of the parameters contained in the TO_SYNCHRONIZE_GROUP.
        /// </summary>
        /// <param name="rootGroup">the root group from where we get parameters </param>
        /// <returns>true if succeeded</returns>
        private bool AddGroupParams(IGroup rootGroup)
        {
            bool res = true;

            // Parameters of this group come before those of its subgroups, depth first. This order
            // is the order of the reads.
            foreach (IParameter param in rootGroup.GetParameters())
            {
                paramsToSynchro.Add(param);
            }
            foreach (IGroup subgroup in rootGroup.GetSubgroups())
            {
                res &= AddGroupParams(subgroup);
            }
            return res;
        }

        /// <summary>
        /// Get the list of the parameters contained in the TO_SYNCHRONIZE_GROUP.
        /// </summary>
        /// <param name="groupIdToSynchronize">the id of the group from where we get parameters </param>
        /// <returns>true if succeeded</returns>
        protected bool AddGroupForSynchronization(string groupIdToSynchronize)
        {
            bool bRes = true;
            IParametersManagerPort pm = deviceToSynchronize.ParametersManager;
            IList<IModel> models = pm.GetModels();
            // search for the custom group to synchonize
            IGroup rootGroup;
            // Every model holding a group with this id adds its parameters. The same id in two
            // models therefore adds both sets.
            foreach(IModel model in models)
            {
               rootGroup = model.GetGroup(groupIdToSynchronize);
               if(rootGroup != null)
               {
                   bRes &= AddGroupParams(rootGroup);
               }
            }

            // Example: 50 parameters with the default size of 20 read 20 per call. 7 parameters
            // read 7 per call. An empty group gives a size of 0, so DoExecute reads nothing
            // instead of looping forever on Reset.
            if (paramsToSynchro.Count < mchunkSize || allInOneCycle == true)
            {
                mchunkSize = paramsToSynchro.Count;
            }
            return bRes;
        }

        /// <summary>
        /// Check if the default device is connected.
        /// If not, connect it.
        /// </summary>
        /// <returns>true if the device is connected</returns>
        public override bool BeforeExecute()
        {
            return communicationTools.Connect();
        }

        /// <summary>
        /// Synchronize the parameters of the groups by uploading them
        /// </summary>
        /// <param name="arguments">Not used</param>
        /// <returns>a boolean, true if evrythings is ok</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool bRes = true;
            bool bError = false;

            int i = 0;
            // The loop stops only after mchunkSize successful MoveNext calls. When the end of the
            // list is reached, it wraps to the start. Example: 5 parameters and a chunk of 3 read
            // 1-3, then 4, 5, 1, then 2-4.
            while (i < mchunkSize)
            {
                if (paramsIterator.MoveNext())
                {
                    // A failed read does not stop the loop. The failure is only folded into bRes.
                    bError = communicationTools.UploadOneParameter(paramsIterator.Current);
                    bRes &= bError;
                    ++i;
                }
                else
                {
                    paramsIterator.Reset();
                }
            }

            return new object[1] { bRes };
        }

        /// <summary>
        /// Disconnect the tool from the device
        /// </summary>
        public override void EndExecute()
        {
            communicationTools.Disconnect();
        }
    }
}
