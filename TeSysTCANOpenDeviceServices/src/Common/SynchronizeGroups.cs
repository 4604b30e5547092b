using System.Collections.Generic;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenDeviceServices.Common
{
    // service whose goal is to synchronize the parameters of one group with the device,
    // reading them from the device one chunk at each execution.
    // - its return is true when synchronization is succeed
    public abstract class SynchronizeGroups : SynchronousService
    {
        /// <summary>
        /// Each instance reads its group back from the device a chunk at a time, cycling through
        /// the flattened parameter list.
        /// </summary>
        private readonly IDeviceBrick deviceToSynchronize;
        private readonly bool allInOneCycle;
        private readonly string TO_SYNCHRONIZE_GROUP;
        protected readonly ServicesTools communicationTools;

        //iterator on parameters that will be synchronized
        private IEnumerator<IParameter> paramsIterator;

        //Chunck of the parameters list to synchronize at one time
        private int mchunckSize = 20;

        // list of parameters that whill be synchronized
        private IList<IParameter> paramsToSynchro = new List<IParameter>();

        // Constructor
        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId)
            : base(serviceId, serviceOwner)
        {
            deviceToSynchronize = serviceOwner;
            communicationTools = new ServicesTools(serviceOwner);
            TO_SYNCHRONIZE_GROUP=groupId;
            allInOneCycle = false;
            AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = paramsToSynchro.GetEnumerator();
        }
        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId, int chunkSize)
            : base(serviceId, serviceOwner)
        {
            deviceToSynchronize = serviceOwner;
            communicationTools = new ServicesTools(serviceOwner);
            mchunckSize = chunkSize;
            allInOneCycle = false;
            TO_SYNCHRONIZE_GROUP = groupId;
            AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = paramsToSynchro.GetEnumerator();
        }
        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId, bool allInOneCycle)
            : base(serviceId, serviceOwner)
        {
            deviceToSynchronize = serviceOwner;
            communicationTools = new ServicesTools(serviceOwner);
            this.allInOneCycle = allInOneCycle;
            TO_SYNCHRONIZE_GROUP = groupId;
            AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = paramsToSynchro.GetEnumerator();
        }

        /// <summary>
        /// Flattens the group depth-first: its own parameters first, then each subgroup
        /// recursively, so order follows the model tree.
        /// </summary>
        private bool AddGroupParams(ParametersManager.Valorizations.Groups.IGroup rootGroup)
        {
            bool success = true;
            foreach (IParameter param in rootGroup.GetParameters())
            {
                paramsToSynchro.Add(param);
            }
            foreach (ParametersManager.Valorizations.Groups.IGroup subGroup in rootGroup.GetSubgroups())
            {
                success &= AddGroupParams(subGroup);
            }
            return success;
        }

        protected bool AddGroupForSynchronization(string groupIdToSynchronize)
        {
            bool success = true;
            ParametersManager.Valorizations.Groups.IGroup groupToSynchro;
            foreach (IModel model in deviceToSynchronize.ParametersManager.GetModels())
            {
                groupToSynchro = model.GetGroup(groupIdToSynchronize);
                if (groupToSynchro != null)
                    success &= AddGroupParams(groupToSynchro);
            }
            // Caps the chunk at the list size, or uses the whole list for all-in-one mode; for
            // example 12 parameters with the default 20 gives a chunk of 12.
            if (paramsToSynchro.Count < mchunckSize || allInOneCycle)
                mchunckSize = paramsToSynchro.Count;
            return success;
        }

        public override bool BeforeExecute()
        {
            return communicationTools.Connect();
        }
        /// <summary>
        /// Perform synchronization of the next chunk of parameters.
        /// </summary>
        /// <param name="arguments">
        /// Not used
        /// </param>
        /// <returns>
        /// True when the synchronization succeed for all element of the chunk.
        /// False  else
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool success = true;
            int i = 0;
            // we read the parameter values from device
            while (i < mchunckSize)
            {
                // On reaching the end the enumerator is reset and the loop continues, so a chunk
                // can wrap from the last parameter to the first. An empty list gives a chunk size
                // of zero, which skips the loop.
                if (paramsIterator.MoveNext())
                {
                    success &= communicationTools.UploadOneParameter(paramsIterator.Current);
                    i++;
                }
                else
                    paramsIterator.Reset();
            }
            return new object[] { success };
        }

        public override void EndExecute()
        {
            communicationTools.Disconnect();
        }
    }
}
