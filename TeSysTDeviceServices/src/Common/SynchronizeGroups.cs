/*
 * Reads a configured group of device parameters through the protocols manager and writes each
 * value read into the parameter's Value attribute. Construction gathers the parameters of the
 * group and its subgroups from every model, then decides from the service id, the active protocol
 * and the parameter count whether to read in address blocks. BeforeExecute must run first: it
 * connects, rebuilds the blocks and, for the configuration refresh, fetches the status-bar
 * attributes that DoExecute and NotifyProgress write. DoExecute then reads either whole blocks
 * plus single parameters, or a fixed-size chunk per call from an iterator that survives between
 * calls. EndExecute resets progress and disconnects when the refresh ends or the parent is no
 * longer ONLINE.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.SysDev.Architecture;
using TeSysTSystemServices.Common;
using System.Globalization;
using RENLAVO.DefaultServicesModbus.Common;

namespace TeSysTDeviceServices.Common
{
   
    /// <summary>
    /// The service id passed to the constructors drives behaviour: "RefreshConfigurationDevice"
    /// turns on logging, progress reporting and a forced disconnect at the end, and four ids make
    /// block reads possible on the single-link protocol.
    /// </summary>
    public abstract class SynchronizeGroups : CommonSyncMBService
    {
        private readonly IDeviceBrick deviceToSynchronize;
        
        /// <summary>
        /// Id of the group looked up in each model; the group's own parameters and all its
        /// subgroups' parameters are read.
        /// </summary>
        private readonly string TO_SYNCHRONIZE_GROUP;		
		/// <summary>
		/// Set from the first output of protocolsManager.Connect; null means no connection, and
		/// BeforeExecute then returns false. Every read passes it, and Disconnect clears it so a
		/// second disconnect is skipped.
		/// </summary>
		private string connectionId;
        /// <summary>
        /// When true, AddGroupForSynchronization sets mchunkSize to the full parameter count, so
        /// one non-block DoExecute call reads every parameter.
        /// </summary>
        private readonly bool allInOneCycle;
        private readonly RENLAVO.ProtMgr.Architecture.IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// Timeout argument for Connect and READ_PARAMETER; Disconnect passes this plus 40000, that
        /// is 70000.
        /// </summary>
        private const int TIME_OUT = 30000;

        // To check if current communication protocol is modbus single link.
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        /// <summary>
		/// To update all the device configuration
		/// </summary>
		private const string REFRESH_CONFIG_SERVICE_ID = "RefreshConfigurationDevice";

        // the following for connexion status attribut path
        private IAttribute connectionAtt;
        /// <summary>
        /// Looked up on the parent device's ExtraDataParametersManager; any value other than
        /// "ONLINE" makes EndExecute and the change handler disconnect.
        /// </summary>
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// <summary>
        /// Created once in the constructor and kept across DoExecute calls, so each chunked
        /// execution resumes where the previous one stopped; DoExecute resets it at the end of the
        /// list.
        /// </summary>
        private IEnumerator<IParameter> paramsIterator;
        /// <summary>
        /// Topmost ancestor of the device; its ExtraDataParametersManager holds the progress bar
        /// and operation label attributes.
        /// </summary>
        private readonly DeviceBrick rootDevice;

        /// <summary>
        /// Static, so every instance passes the same title to NotifyProgress.
        /// </summary>
        protected static string progressTitle = null;
        private Int16Attribute progressBarValueAttribute;
        private StringAttribute currentOperationLabelAttribute;
        private const string PROGRESSBARVALUE_PATH = "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";
        private const string CURRENTOPERATION_LABEL = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";

        /// <summary>
        /// Fixed at construction by NeedMultipleRegisterUpdate; selects the block path in
        /// BeforeExecute and DoExecute.
        /// </summary>
        private bool isOptimizedSynchronize;
        /// <summary>
        /// Number of blocks plus single parameters from OrganizeList(1), used as the progress total
        /// in the block path.
        /// </summary>
        private int progressUpdateCount;

        private const string SERVICE_READ_PARAMETER = "READ_PARAMETER";
        private const string SERVICE_WRITE_PARAMETER = "WRITE_PARAMETER";
        private const string SERVICE_WRITE_MULTIPLE_PARAMETERS = "WRITE_MULTIPLE_PARAMETERS";
        private const string ATTRIBUTE_MB_ADDRESS = "mbAddress";
        /// <summary>
        /// The block limit of 123 parameters that OrganizeList puts in one contiguous list.
        /// </summary>
        private const int MAX_PARAM_COUNT_INLIST = 123;

        /// <summary>
        /// Number of parameters read per non-block DoExecute call; AddGroupForSynchronization
        /// lowers it to the parameter count when fewer exist, so 7 parameters give 7.
        /// </summary>
        private int mchunkSize = 20;
        private IList<IParameter> paramsToSynchro = new List<IParameter>();
        /// <summary>
        /// Holds the service id; compared with the known ids to choose refresh behaviour and block
        /// reads.
        /// </summary>
        private string refreshString = string.Empty;
        /// <summary>
        /// Blocks of parameters with consecutive addresses; each block is read with one
        /// multi-register request.
        /// </summary>
        private List<List<IParameter>> collectionOfContinousList = new List<List<IParameter>>();
        /// <summary>
        /// Parameters read one at a time: addresses 900 to 998 plus any the organizing pass sets
        /// aside.
        /// </summary>
        private List<IParameter> nonContinousList = new List<IParameter>();

        #region Constructor
        /// <summary>
        /// Order matters here: the protocols manager and the collected parameters must exist before
        /// NeedMultipleRegisterUpdate, which checks the active protocol and the parameter count,
        /// and the iterator is taken over the filled list.
        /// </summary>
        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId) : base(serviceId, serviceOwner) {
            refreshString = serviceId;
            this.deviceToSynchronize = serviceOwner;
            protocolsManager = deviceToSynchronize.ProtocolsManager;
            this.TO_SYNCHRONIZE_GROUP = groupId;
            this.AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = this.paramsToSynchro.GetEnumerator();
            this.rootDevice = (DeviceBrick)this.GetRootDevice();
            isOptimizedSynchronize = NeedMultipleRegisterUpdate(serviceId);       
        }

        /// <summary>
        /// chunkSize is stored before the group is added so the cap to the parameter count applies
        /// to it; chunkSize 50 with 12 parameters ends as 12.
        /// </summary>
        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId,int chunkSize) : base(serviceId, serviceOwner) {
            refreshString = serviceId;
            this.deviceToSynchronize = serviceOwner;
            protocolsManager = deviceToSynchronize.ProtocolsManager;
            this.mchunkSize = chunkSize;
            this.TO_SYNCHRONIZE_GROUP = groupId;
            this.AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = this.paramsToSynchro.GetEnumerator();
            this.rootDevice = (DeviceBrick)this.GetRootDevice();
            isOptimizedSynchronize = NeedMultipleRegisterUpdate(serviceId);           
        }

        /// <summary>
        /// allInOneCycle is stored before the group is added so AddGroupForSynchronization can
        /// widen mchunkSize to the whole parameter count.
        /// </summary>
        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId, bool allInOneCycle) : base(serviceId, serviceOwner) {
            refreshString = serviceId;
            this.deviceToSynchronize = serviceOwner;
            protocolsManager = deviceToSynchronize.ProtocolsManager;
            this.allInOneCycle = allInOneCycle;
            this.TO_SYNCHRONIZE_GROUP = groupId;
            this.AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = this.paramsToSynchro.GetEnumerator();
            this.rootDevice = (DeviceBrick)this.GetRootDevice();
            isOptimizedSynchronize = NeedMultipleRegisterUpdate(serviceId);
        }

        /// <summary>
        /// Follows ParentDevice upward and stops at a device with no parent or one that is its own
        /// parent, which avoids looping forever on a self-reference.
        /// </summary>
        private IDeviceBrick GetRootDevice()
        {
            IDeviceBrick parentDevice = this.deviceToSynchronize;
            while (parentDevice.ParentDevice != null && parentDevice.ParentDevice != parentDevice)
                parentDevice = parentDevice.ParentDevice;
            return parentDevice;
        }

        /// <summary>
        /// Compares the refreshString field, which every constructor sets to the same service id.
        /// Returns true only for the four listed ids, when the active protocol is the single-link
        /// one and more than one parameter was collected; otherwise reads go through
        /// ReadOneParameter.
        /// </summary>
        private bool NeedMultipleRegisterUpdate(string serviceID)
        {
            bool needsMultipleRegisterUpdate = false;
            if (((refreshString.CompareTo("StatesSynchro") == 0) ||
                (refreshString.CompareTo("ParametersSynchro") == 0) ||
                (refreshString.CompareTo(REFRESH_CONFIG_SERVICE_ID) == 0) ||
                (refreshString.CompareTo("Monitoring") == 0)))
            {
                if (protocolsManager.GetActiveProtocol() == MODBUS_SL_ID && paramsToSynchro.Count > 1)
                {
                    needsMultipleRegisterUpdate = true;
                }
            }
            return needsMultipleRegisterUpdate;
        }

        /// <summary>
        /// Depth first: adds the group's own parameters, then recurses into each subgroup. Nothing
        /// is deduplicated, so a parameter reached twice is read twice. Each path here returns
        /// true.
        /// </summary>
        private bool AddGroupParams(IGroup rootGroup)
		{
			bool mresult = true;
			
			foreach(IParameter p in rootGroup.GetParameters())
			{
				this.paramsToSynchro.Add(p);
			}
			
			foreach(IGroup g in rootGroup.GetSubgroups())
			{
				mresult &= this.AddGroupParams(g);
			}
			
			return mresult;
		}
		/// <summary>
		/// Models that lack the group are skipped, so a group id found in no model leaves the list
		/// unchanged.
		/// </summary>
		protected bool AddGroupForSynchronization(string groupIdToSynchronize)
		{
			bool mresult = true;
			
			foreach(ParametersManager.Valorizations.Model.IModel m in deviceToSynchronize.ParametersManager.GetModels())
			{
				IGroup rootGroup = m.GetGroup(groupIdToSynchronize);
				if(rootGroup != null)
				{
					mresult &= this.AddGroupParams(rootGroup);
				}
			}

            // Example: 7 parameters with the default 20 give a chunk of 7; 45 parameters keep 20
            // unless allInOneCycle, which gives 45. Zero parameters give 0, and DoExecute then
            // reads nothing.
            if (paramsToSynchro.Count < mchunkSize || allInOneCycle)
                mchunkSize = paramsToSynchro.Count;
			
			return mresult;
		}

        /// <summary>
        /// Runs before DoExecute. It reads the transfer settings, connects, rebuilds the blocks,
        /// fetches the progress attributes for the refresh service and subscribes to connection
        /// status. Blocks are built even when the connection fails; only the return value reports
        /// the failure.
        /// </summary>
        public override bool BeforeExecute()
        {

            if (refreshString == REFRESH_CONFIG_SERVICE_ID)
            {
                TeSysTUtilities.Logger.Instance.LogMessage(this, "Start Refresh : ", DateTime.Now);
            }
            base.ReadTransferConfig(base.kernel);

            this.Connect();

            bool bresult = true;
            if (this.connectionId == null) { bresult = false; }

            // The blocks are rebuilt from empty collections on each execution.
            if(isOptimizedSynchronize)
            {
                collectionOfContinousList.Clear();
                nonContinousList.Clear();
                // The argument only selects this overload. The count returned becomes the progress
                // total.
                progressUpdateCount = OrganizeList(1);
            }

            if (refreshString == REFRESH_CONFIG_SERVICE_ID)
            {
                // The attributes are fetched only for the refresh service, and DoExecute and
                // NotifyProgress write them only on that same condition.
                this.progressBarValueAttribute = this.rootDevice.ExtraDataParametersManager.GetAttribute(PROGRESSBARVALUE_PATH) as Int16Attribute;
                this.currentOperationLabelAttribute = this.rootDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL) as StringAttribute;
            }
            this.SubscribeToConnexionStatus();

            return bresult;
        }

        /// <summary>
        /// Walks the address-sorted list and opens a new block on the first address, on a gap or
        /// after 123 members, and appends when the address is one past the block's last address.
        /// Example: addresses 10, 11, 12, 20, 905 give blocks [10,11,12] and [20] plus single
        /// [905], and the method returns 3. It reads element 0, so the list must not be empty;
        /// isOptimizedSynchronize is set only when the constructor saw more than one parameter.
        /// </summary>
        private int OrganizeList(int temp)  
        {
            IList<IParameter> paramsSortedListByAddress = GetListSortByMemAddress(paramsToSynchro);            
            List<IParameter> continousList = null;
            int iCount = 0;
            // The address is the attribute's bytes decoded as a UInt16 at offset 0 with the
            // machine's byte order; ReadOneParameter instead parses the attribute's string form.
            ushort tempAddress = System.BitConverter.ToUInt16(paramsSortedListByAddress[0].GetAttribute("mbAddress").AsBytes(), 0);

            foreach (IParameter param in paramsSortedListByAddress)
            {
                ushort mbAddress = System.BitConverter.ToUInt16(param.GetAttribute("mbAddress").AsBytes(), 0);

                if (900 <= mbAddress && mbAddress <= 998) // these addresses are outside the holding range in MODBUS ie 40001 
                    nonContinousList.Add(param);

                else if (mbAddress == tempAddress && iCount < MAX_PARAM_COUNT_INLIST)
                {
                    // Also reached for a repeated address equal to tempAddress, because sorting
                    // keeps equal addresses adjacent; each repeat then starts its own block.
                    continousList = new List<IParameter>();
                    collectionOfContinousList.Add(continousList);
                    continousList.Add(param);
                    iCount++;
                }
                else if (mbAddress == tempAddress + 1 && iCount < MAX_PARAM_COUNT_INLIST)
                {
                    continousList.Add(param);
                    iCount++;
                    tempAddress++;
                }
                else if (mbAddress > (tempAddress + 1) || iCount >= MAX_PARAM_COUNT_INLIST)
                {
                    // Example: 150 consecutive addresses from 100 fill [100..222] with 123
                    // members, then 223 starts a new block with iCount 1.
                    continousList = new List<IParameter>();
                    collectionOfContinousList.Add(continousList);
                    continousList.Add(param);
                    tempAddress = mbAddress;
                    iCount = 1;
                }
            }
            
            return collectionOfContinousList.Count + nonContinousList.Count;
        }

        /// <summary>
        /// Unlike OrganizeList(1), a repeated address closes the current block and sends the repeat
        /// to the single list, and 583 is also read singly. Blocks reach collectionOfContinousList
        /// only when a repeat, gap or size limit closes them. Example: 10, 10, 11 adds block [10],
        /// single [10] and leaves [11] open, returning 1 + 1 = 2.
        /// </summary>
        private int OrganizeList(int temp, int temp1)
        {
          
            IList<IParameter> paramsSortedListByAddress = GetListSortByMemAddress(paramsToSynchro);


            List<IParameter> continousList = new List<IParameter>();
            ushort tempAddress = System.BitConverter.ToUInt16(paramsSortedListByAddress[0].GetAttribute("mbAddress").AsBytes(), 0);
            ushort fixedAddress = 0;
            int iCount = 0;
            bool isUpdated = true;
            foreach (IParameter param in paramsSortedListByAddress)
            {
                ushort mbAddress = System.BitConverter.ToUInt16(param.GetAttribute("mbAddress").AsBytes(), 0);

                if(isUpdated)
                {
                    tempAddress = mbAddress;
                    isUpdated = false;
                }
                if (((900 <= mbAddress && mbAddress <= 998)) || ((mbAddress) == 583))
                {
                    
                        nonContinousList.Add(param);
                }

                else if (mbAddress == tempAddress && iCount < MAX_PARAM_COUNT_INLIST)
                {
                    if (mbAddress != fixedAddress)
                    {
                        continousList.Add(param);
                        fixedAddress = mbAddress;
                        iCount++;
                    }
                    else
                    {
                        collectionOfContinousList.Add(continousList);
                        continousList = new List<IParameter>();
                        nonContinousList.Add(param);
                        fixedAddress = mbAddress;
                        iCount = 0;
                        isUpdated = true;
                    }
                }
                else if (mbAddress == tempAddress + 1 && iCount < MAX_PARAM_COUNT_INLIST)
                {
                    if (mbAddress != fixedAddress)
                    {
                        continousList.Add(param);
                        fixedAddress = mbAddress;
                        iCount++;
                    }
                    tempAddress++;
                }
                else if (mbAddress > (tempAddress + 1) || iCount >= MAX_PARAM_COUNT_INLIST )
                {
                    collectionOfContinousList.Add(continousList);
                    continousList = new List<IParameter>();
                    continousList.Add(param);
                    fixedAddress = mbAddress;
                    iCount = 1;
                    isUpdated = true;
                }
            }
            return continousList.Count + nonContinousList.Count;
        }

        /// <summary>
        /// Collects the distinct addresses, sorts them ascending, then appends every parameter with
        /// each address in its original relative order. Example: addresses 12, 10, 12 give the
        /// second parameter, then the first and the third. Both passes decode every address, so
        /// cost grows with the square of the count.
        /// </summary>
        private IList<IParameter> GetListSortByMemAddress(IList<IParameter> paramsToSynchro)
        {
            List<ushort> addressList = new List<ushort>();
            IList<IParameter> paramsSortedListByAddress = new List<IParameter>();
           
            foreach (IParameter param in paramsToSynchro)
            {
                ushort mbAddress = System.BitConverter.ToUInt16(param.GetAttribute("mbAddress").AsBytes(), 0);
                if (!addressList.Contains(mbAddress))
                        addressList.Add(mbAddress);
            }
            addressList.Sort();

            foreach (ushort mbAddress in addressList)
            {
                
                foreach (IParameter param in paramsToSynchro)
                {
                    if (System.BitConverter.ToUInt16(param.GetAttribute("mbAddress").AsBytes(), 0) == mbAddress)
                    {
                        
                            paramsSortedListByAddress.Add(param);
                    }
                }
            }
            return paramsSortedListByAddress;
        }
	    #endregion
    	
	    #region Method DoExecute
        /// <summary>
        /// Groups by the integer before the first '_' in each Id, comparing each parameter with the
        /// next one's prefix. Needs at least two parameters, since it starts from index 1. Example:
        /// ids 5_a, 6_b, 7_c, 9_d give block [5,6,7] and single [9]; a prefix that fails to parse
        /// sends that parameter to the single list.
        /// </summary>
        private int OrganizeList()
        {
            string key = string.Empty;
            int prev = 0; int current = 0;
            int paramsCount = paramsToSynchro.Count;
            int keyCheck = 1;
            List<IParameter> continousList = new List<IParameter>();
            key = paramsToSynchro[1].Id;
            foreach (IParameter param in paramsToSynchro)
            {
                try
                {
                    prev = Convert.ToInt32(key.Split('_')[0], CultureInfo.InvariantCulture);
                    current = Convert.ToInt32(param.Id.Split('_')[0], CultureInfo.InvariantCulture);
                    // The parameter joins the open run when the next Id's number is one higher.
                    // Otherwise it closes a non-empty run as its last member or goes to the single
                    // list.
                    if (prev == current + 1)
                    {
                        continousList.Add(param);
                    }
                    else
                    {
                        if (continousList.Count != 0)
                        {
                            continousList.Add(param);
                            this.collectionOfContinousList.Add(continousList);
                            continousList = new List<IParameter>();
                        }
                        else
                        {
                            this.nonContinousList.Add(param);
                        }

                    }
                }
                catch (Exception)
                 {
                     this.nonContinousList.Add(param);
                }
                // For the last parameter the key keeps the last Id, so it is compared with itself
                // and never extends a run.
                keyCheck++;
                if (keyCheck < paramsCount)
                    key = paramsToSynchro[keyCheck].Id;
            }
            return continousList.Count + nonContinousList.Count;
        }

        /// <summary>
        /// Reads registers consecutive registers starting at param's address while holding the
        /// protocol lock, and fills values from the hex string returned as the second output.
        /// Returns false when the lock is refused, the output has the wrong shape, or any exception
        /// occurs, including a failed parse. The lock is released only if it was taken.
        /// </summary>
        private bool ReadMultipleParameter(IParameter param, ref List<ushort> values, ushort registers)
        {
            bool bresult = true;
            bool lockOk = false;
            try
            {
                lockOk = deviceToSynchronize.ProtocolsManager.LockProtocol();
                if (lockOk)
                {
                    if (param.Id == "00540")
                    {
                        IParameter test_group = (param.Parent as ParametersManager.Valorizations.Configurations.IConfiguration).GetParameter("00540");
                        ushort test_MaxTmp = (ushort)test_group.GetAttribute("Value").AsObject();
                        test_group.GetAttribute("Value").ChangeFrom(this, test_MaxTmp); //forcing MaxTmp recalculation
                    }
                    // One request covers the whole block, starting at the address of its first
                    // parameter.
                    object[] outArgs = deviceToSynchronize.ProtocolsManager.ExecuteCommunicationService("READ_PARAMETER", connectionId,
                        System.BitConverter.ToUInt16(param.GetAttribute("mbAddress").AsBytes(), 0),
                        registers, TIME_OUT);

                    if (outArgs != null && outArgs.Length > 1 && (outArgs[1] is string ))
                    {
                        values = GetListOfValues((string)outArgs[1]);
                        bresult = true;
                        
                    }
                    else
                    {
                        bresult = false;
                    }
                }
                else
                {
                    bresult = false;
                }

            }
            catch (Exception)
            {
                bresult = false;
            }
            finally
            {
                if (lockOk)
                {
                    deviceToSynchronize.ProtocolsManager.ReleaseProtocolLock();
                }
            }
            return bresult;
        }

        #endregion

        /// <summary>
        /// The loop advances four characters per step, so each 4-digit hex group becomes one
        /// register value. Example: "000A01F4" gives 10 and 500. An empty string gives an empty
        /// list; a length that isn't a multiple of four makes Substring throw.
        /// </summary>
        private List<ushort> GetListOfValues(string mbValues)
        {
            List<string> tempList = new List<string>();
            for (int i = 0; i < mbValues.Length; i += 3, i++)
            {
                tempList.Add(mbValues.Substring(i, 4));
            }
            List<ushort> results = new List<ushort>();
            foreach (string element in tempList)
            {
                results.Add(ushort.Parse(element, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
            return results;
        }

      /// <summary>
      /// Reads one block with a single request, then assigns values[i] to the i-th parameter, which
      /// relies on the block holding one parameter per consecutive register. On a failed read it
      /// calls EndExecute, which may disconnect, and returns false in outArgs[0].
      /// </summary>
      private object[] UpdateParameters(List<IParameter> parameterList)
        {
            object[] outArgs = new object[1];
            IParameter virtualParam = parameterList[0];
            List<ushort> values = new List<ushort>();
            if (!ReadMultipleParameter(virtualParam, ref values, Convert.ToUInt16(parameterList.Count)))
            {
                outArgs[0] = false;
                this.EndExecute();
                return outArgs;
            }

            for (int i = 0; i < parameterList.Count; i++)
            {
                IParameter param = parameterList[i];
                IAttribute attribute;
                ushort StringType = 0;

                attribute = param.GetAttribute("Value");

                // 32-bit values span two registers, so they are read on their own.
                if (null != attribute && (attribute.DataType.GetType() == typeof(ParametersManager.Descriptors.DataTypes.UInt32Type) || attribute.DataType.GetType() == typeof(ParametersManager.Descriptors.DataTypes.Int32Type)))
                {
                    this.ReadOneParameter(param);
                    continue;
                }

                // Example: a block at addresses 100, 101 and 102 reads 3 registers, and values[1]
                // goes to the parameter at 101.
                if (null != attribute  && values.Count > 0 && !(Equals(attribute.AsString(), StringType)))
                {
                    attribute.ChangeFrom(this,values[i]);
                }

            }

            outArgs[0] = true;
            return outArgs;
        }
       
        /// <summary>
        /// In block mode it reads each non-empty block, then each single parameter, and returns
        /// false as soon as the protocols manager reports a timeout. Otherwise it reads mchunkSize
        /// parameters and ANDs their results into the return value. Exceptions are logged, and the
        /// last outArgs is returned.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
           
            bool bresult = true;
            bool bcurrentStep = false;
            object[] outArgs = new object[1];
            uint totalnotification = 0;
            int currentVal = 0;
            try
            {
                if (refreshString == REFRESH_CONFIG_SERVICE_ID)
                {
                    // Needs the label attribute that BeforeExecute fetched for this same service
                    // id.
                    this.currentOperationLabelAttribute.ChangeFromString(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("PROGRESS_REFRESH", System.Threading.Thread.CurrentThread.CurrentUICulture));
                }

                if (isOptimizedSynchronize)
                {
                    foreach (List<IParameter> continousList in collectionOfContinousList)
                    {                        
                        if (this.deviceToSynchronize.ProtocolsManager.IsInTimeout())
                        {
                            outArgs[0] = false;
                            return outArgs;
                        }
                        if (continousList.Count == 0)
                        {
                            continue;
                        }

                        outArgs = UpdateParameters(continousList);

                        if (refreshString == REFRESH_CONFIG_SERVICE_ID)
                        {
                            // For the refresh service, a failed block read ends the whole
                            // execution at once with that result.
                            if (Convert.ToBoolean(outArgs[0], CultureInfo.InvariantCulture) == false)
                            {
                               
                                return outArgs;
                            }
                            // Post-increment makes the first report 0; with 3 blocks and 1 single
                            // the bar shows 0, 25, 50 and 75 percent.
                            this.NotifyProgress(progressTitle, (uint)progressUpdateCount, totalnotification++);
                        }
                    }

                    bool readStatus = false;
                    foreach (IParameter param in nonContinousList)
                    {       
                        if (this.deviceToSynchronize.ProtocolsManager.IsInTimeout())
                        {
                            outArgs[0] = false;
                            return outArgs;
                        }
                        readStatus = ReadOneParameter(param);
                        if (refreshString == REFRESH_CONFIG_SERVICE_ID)
                            this.NotifyProgress(progressTitle, (uint)progressUpdateCount, totalnotification++);
                    }
                }
                else
                {

                    // The loop counts successful MoveNext calls only, so a chunk can wrap: with 7
                    // parameters left and a chunk of 20, it reads 7, resets and reads 13 from the
                    // start. Progress reports currentVal before the increment, so it ends at 19 of
                    // 20 (95 percent).
                    while (currentVal < this.mchunkSize)
                    {
                        if (this.paramsIterator.MoveNext())
                        {
                            bcurrentStep = this.ReadOneParameter(this.paramsIterator.Current);
                            if (refreshString == REFRESH_CONFIG_SERVICE_ID)
                                this.NotifyProgress(progressTitle, (uint)this.mchunkSize, (uint)currentVal);
                            bresult &= bcurrentStep;
                            currentVal++;
                        }
                        else
                        {
                            this.paramsIterator.Reset();
                        }
                    }
                }
                
                return new object[]{
					bresult};
            }
			catch(Exception broadCastMsg)
			{
				TeSysTUtilities.Logger.Instance.LogMessage(this, broadCastMsg.Message, DateTime.Now);
				return outArgs;
			}
		}
		/// <summary>
		/// Integer percentage of current over total, fixed at 100 once current reaches total. A
		/// total of 0 takes that branch, so nothing divides by zero. Example: 3 of 8 gives 300 / 8
		/// = 37.
		/// </summary>
		protected void NotifyProgress(string title, uint total, uint current)
		{
			ushort advance = 0;
			if(current >= total)
			{
				advance = 100;
			}
			else
			{
				advance = (ushort)(((current)*100U) / (total)) ;
			}
			
			this.progressBarValueAttribute.ChangeFromString(this, advance.ToString(CultureInfo.InvariantCulture));
		}
		#region Method EndExecute
		/// <summary>
		/// For the refresh service it clears the label, zeroes the bar, empties the blocks, logs
		/// and disconnects. Separately it disconnects whenever the parent's status isn't ONLINE and
		/// a connection remains. Exceptions are logged, not thrown.
		/// </summary>
		public override void EndExecute()
		{
            try
            {
                if (refreshString == REFRESH_CONFIG_SERVICE_ID)
                {
                    this.currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
                    this.progressBarValueAttribute.ChangeFromString(this, "0");
                    this.collectionOfContinousList = new List<List<IParameter>>();
                    TeSysTUtilities.Logger.Instance.LogMessage(this, "End Refresh : ", DateTime.Now);
                    this.Disconnect();
                } if (this.connectionAtt.AsString() != "ONLINE" && connectionId != null) //ONLINE
                {
                    this.Disconnect();
                }
            }
            catch (Exception broadCastMsg)
            {
                TeSysTUtilities.Logger.Instance.LogMessage(this, broadCastMsg.Message, DateTime.Now);
            }
		}
		#endregion

        /// <summary>
        /// Connection
        /// </summary>
        private void Connect()
        {
            // On the single-link protocol the device address is the first user connection entry;
            // any other protocol uses 248. The first output becomes the connection id, and an
            // empty or null result clears it. An exception is logged and leaves the previous id in
            // place.
            try
            {
                object[] outArgs = null;
                if (this.protocolsManager.GetWorkingPhysicalProtocol() == MODBUS_SL_ID)
                {
                    object[] userConnectionInfoAsObjects = protocolsManager.GetUserConnectionInfoAsObjects();
                    outArgs = protocolsManager.Connect((byte)userConnectionInfoAsObjects[0], TIME_OUT);
                }
                else
                {
                    outArgs = this.protocolsManager.Connect(new object[] { (byte)248, TIME_OUT });
                }

                if (outArgs != null && outArgs.Length != 0)
                {
                    this.connectionId = (string)outArgs[0];
                }
                else { this.connectionId = null; }
            }
            catch (Exception broadCastMsg)
            {
                TeSysTUtilities.Logger.Instance.LogMessage(this, broadCastMsg.Message, DateTime.Now);
            }
        }

        /// <summary>
        /// Static, so disconnects from all instances run one at a time.
        /// </summary>
        private static Object syncRoot = new Object();
        /// <summary>
        /// Disconnec
        /// </summary>
        private void Disconnect()
        {
            // Skips the call while the manager reports a timeout, and keeps the id in that case.
            // Clearing the id afterwards makes a second call, for example from both EndExecute and
            // the status handler, do nothing.
            lock (syncRoot)
            {

                if ((this.protocolsManager != null)
                    && (this.connectionId != null)
                    && !string.IsNullOrEmpty(this.connectionId)
                    && !this.protocolsManager.IsInTimeout())
                {
                    this.protocolsManager.Disconnect(this.connectionId, TIME_OUT + 40000);
                    this.connectionId = null;
                }

            }
        }

        //This function Read single parameter from device
        private bool ReadOneParameter(IParameter param)
        {
            // Ids containing "VAL_DT" and address 0 count as success without any read. 32-bit
            // types read two registers. A refused lock or a thrown exception returns false, and
            // exceptions are logged.
            bool bresult = false;
            if (param.Id.Contains("VAL_DT"))
                return true;
            try
            {
                ushort mbAddress = ushort.Parse(param.GetAttribute("mbAddress").AsString(), System.Globalization.CultureInfo.InvariantCulture);
                if (mbAddress == 0)
                    return true;

                // Addresses 900–998 are read only when a holding parameter is non-zero. That
                // parameter's id is "00" plus the address minus 100, so 905 looks up "00805". If
                // its value is 0, the method returns true without a read.
                if (mbAddress >= 900 && mbAddress <= 998)
                {
                    // The params which has memory address between 900 - 998 means that 
                    // wee need check with some other parameters value. Because, those parameters are outside
                    // the range of the MODBUS holding. so that we need to get the value of the default address
                    //and we need to check with that value and if it is success the we need to proceed further

                    string holdingIdMemberAddress = "00" + (mbAddress - 100).ToString();
                    IAttribute attribute = (((param.Parent) as IConfiguration).GetParameter(holdingIdMemberAddress).GetAttribute("Value"));
                    int checkparamvalue = Int32.Parse(attribute.AsString(), System.Globalization.CultureInfo.InvariantCulture);

                    if (checkparamvalue == 0)
                    {
                        // if the value = 0 then we don't need to sysnc the param. so that
                        // we need to return true; So that it won't send the param
                        return true;
                    }
                }

                IAttribute valattr = param.GetAttribute("Value");
                var dataType = valattr.DataType;

                // Example: an Int32 or UInt32 value asks for 2 registers at its address; every
                // other type asks for 1.
                ushort blockSize = 1;
                if (dataType.GetType() == typeof(ParametersManager.Descriptors.DataTypes.UInt32Type) || dataType.GetType() == typeof(ParametersManager.Descriptors.DataTypes.Int32Type))
                {
                    blockSize = 2;
                }
                string val = null;
                // The read happens only while the protocol lock is held. If the lock is refused,
                // val stays null, so the parameter keeps its value and the read counts as failed.
                if (protocolsManager.LockProtocol())
                {
                    try
                    {
                        val = CommonSyncMBService.ReadAsHexString(protocolsManager, connectionId, mbAddress,
                                                                   blockSize, transferConfiguration.littleEndian, transferConfiguration.blockSize);
                    }
                    finally
                    {
                        protocolsManager.ReleaseProtocolLock();
                    }
                }

                if (null != val)
                {
                    bresult = true;
                    //Here, we need to remove the leading zeros.
                    // This is the parameter value. it should be a integer.
                    // if we didnt remove this leading zeros this generate error.
                    // because for the firmware even 001 and 1 are different values.
                    if ((val = val.TrimStart('0')) == "")
                        val = "0";
                    //this is to handle the feedback value we are getting from device, having some upper/lower case issue in few registers.
                    //so, converting it to lower case before updating the parameters.
                    //other retain the actual value showing in the app and it didn't set the device parameter again
                    val = val.ToLower(CultureInfo.InvariantCulture);

                    // The change is raised with the device as its source, while UpdateParameters
                    // passes the service itself.
                    valattr.ChangeFromHexString(deviceToSynchronize, val);
                }
            }
            catch (Exception broadCastMsg)
            {
                TeSysTUtilities.Logger.Instance.LogMessage(this, broadCastMsg.Message, DateTime.Now);
            }
            return bresult;
        }

        /// <summary>
        /// Without a parent device nothing is subscribed and connectionAtt keeps its previous
        /// value.
        /// </summary>
        private void SubscribeToConnexionStatus()
        {
            if (null == this.deviceToSynchronize.ParentDevice) { return; }



            this.connectionAtt = this.deviceToSynchronize.ParentDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            if (null != this.connectionAtt)
            {
                // Removing before adding keeps one handler attached even though BeforeExecute
                // subscribes on every execution.
                this.connectionAtt.ValueChanged -= this.OnConnectionStatusChanged;
                this.connectionAtt.ValueChanged += this.OnConnectionStatusChanged;
            }
        }

        /// <summary>
        /// Stays attached after EndExecute, so a later status change can still disconnect this
        /// service's connection.
        /// </summary>
        private void OnConnectionStatusChanged(Object sender,IAttribute attribute)
        {
            TeSysTParametersManagerServices.ChangeConfigMode_601Paramatervalue();
            
            if (this.connectionAtt.AsString() != "ONLINE" && connectionId != null) //ONLINE
            {
                this.Disconnect();
            }
       }
	}
}
