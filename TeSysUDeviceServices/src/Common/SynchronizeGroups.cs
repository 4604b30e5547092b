/*
 * Reads the parameters of one configuration group from a device and writes the values back into
 * the parameter model. The constructor collects every parameter of the group, from every model
 * that has it, into one list. BeforeExecute connects. For certain service ids, when the active
 * protocol is MODBUS_SL_ID, it also sorts that list by register address into blocks of consecutive
 * registers. DoExecute then either reads each block with one request and reads the remaining
 * parameters singly, or reads a fixed-size chunk of parameters per call, resuming where the last
 * call stopped. EndExecute clears the refresh progress display and disconnects when needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ArchitectureLayer.Services;
using RENLAVO.DefaultServicesModbus.Common;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using TeSysUResources.Properties;
using TeSysUUtilities;

namespace TeSysUDeviceServices.Common
{
    public abstract class SynchronizeGroups : CommonSyncMBService
    {

        #region Constantes

        private const int TIME_OUT = 30000;

        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        private const string REFRESH_CONFIG_SERVICE_ID = "RefreshConfigurationDevice";

        private const string CONNECTION_STATUS_ATTRIBUT_PATH = @"MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private const string VAR_VALUE = @"Value";

        private const string PROGRESSBARVALUE_PATH = @"MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";

        private const string CURRENTOPERATION_LABEL = @"MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";

        private const string SERVICE_READ_PARAMETER = @"READ_PARAMETER";
        private const string SERVICE_WRITE_PARAMETER = @"WRITE_PARAMETER";
        private const string SERVICE_WRITE_MULTIPLE_PARAMETERS = @"WRITE_MULTIPLE_PARAMETERS";

        private const string MODBUS_ADRESS = @"mbAddress";
        private const string STATUS_ONLINE = @"ONLINE";

        #endregion

        #region Variables

        private readonly IDeviceBrick deviceToSynchronize;

        /// <summary>
        /// Id of the group whose parameters are synchronized. It is fixed at construction, so the
        /// parameter list is built once and never refreshed.
        /// </summary>
        private readonly String TO_SYNCHRONIZE_GROUP;

        /// <summary>
        /// Set by Connect from the protocol manager's reply and cleared by Disconnect. A null value
        /// makes BeforeExecute report failure, and it keeps the status handler and EndExecute from
        /// disconnecting again.
        /// </summary>
        private string connectionId;

        /// <summary>
        /// When true, AddGroupForSynchronization widens the chunk to the whole list, so one
        /// non-optimized DoExecute call reads every parameter.
        /// </summary>
        private readonly bool allInOneCycle;

        private readonly IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// Flattened parameters of the group from all models. The same Modbus address can appear
        /// more than once when several models hold the group.
        /// </summary>
        private IList<IParameter> paramsToSynchro = new List<IParameter>();

        private IAttribute connectionAtt;

        /// <summary>
        /// Enumerator kept between DoExecute calls so each non-optimized run continues after the
        /// last parameter read by the previous run.
        /// </summary>
        private IEnumerator<IParameter> paramsIterator;

        private readonly DeviceBrick rootDevice;

        /// <summary>
        /// Static, so every instance of every subclass shares the same progress title.
        /// </summary>
        protected static string progressTitle;

        private Int16Attribute progressBarValueAttribute;

        private StringAttribute currentOperationLabelAttribute;

        /// <summary>
        /// Chosen once in the constructor. It selects block reads over chunked single reads in
        /// DoExecute.
        /// </summary>
        private bool isOptimizedSynchronize = false;

        /// <summary>
        /// Total number of progress steps for a block-read refresh: one per block plus one per
        /// parameter read singly.
        /// </summary>
        private int progressUpdateCount = 0;

        private const string STR_VAL_DT = "VAL_DT"; // We don't read Date and Time through DLL, they are already available through MDT.
        private const string STR_STATESSYNCHRO = "StatesSynchro";
        private const string STR_PARAMETERSSYNCHRO = "ParametersSynchro";
        private const string STR_REFRESHCONFIGURATIONDEVICE = "RefreshConfigurationDevice";
        private const string STR_MONITOTING = "Monitoring";
        /// <summary>
        /// Parameters read per non-optimized DoExecute call. It is clamped to the list size when
        /// the list is shorter or allInOneCycle is set; for example, 12 parameters with the default
        /// 20 gives 12.
        /// </summary>
        int mchunkSize = 20;

        /// <summary>
        /// Holds the service id. It is compared against the STR_ and REFRESH_CONFIG_SERVICE_ID
        /// constants to decide logging, progress reporting and block reading.
        /// </summary>
        private string refreshString = string.Empty;

        /// <summary>
        /// Blocks of parameters with consecutive Modbus addresses, each read with one
        /// multi-register request.
        /// </summary>
        private List<List<IParameter>> collectionOfContinousList = new List<List<IParameter>>();

        /// <summary>
        /// Parameters read one by one after the blocks, such as those with addresses 900 to 998.
        /// </summary>
        private List<IParameter> nonContinousList = new List<IParameter>();

        /// <summary>
        /// Upper bound on how many parameters OrganizeList puts in one block; the next address
        /// starts a new block.
        /// </summary>
        private const int MAX_PARAM_COUNT_INLIST = 123;


        #endregion

        #region Constructor

        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId)
            : base(serviceId, serviceOwner)
        {
            refreshString = serviceId;
            deviceToSynchronize = serviceOwner;
            protocolsManager = deviceToSynchronize.ProtocolsManager;
            TO_SYNCHRONIZE_GROUP = groupId;
            // The list must be filled before the enumerator is taken and before
            // NeedMultipleRegisterUpdate runs, because that check needs more than one parameter.
            AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = paramsToSynchro.GetEnumerator();
            rootDevice = (DeviceBrick)GetRootDevice();

            this.isOptimizedSynchronize = NeedMultipleRegisterUpdate(serviceId);

        }

        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId, int chunkSize)
            : base(serviceId, serviceOwner)
        {
            refreshString = serviceId;
            deviceToSynchronize = serviceOwner;
            protocolsManager = deviceToSynchronize.ProtocolsManager;
            // Set before AddGroupForSynchronization so that the clamp to the list size applies to
            // the caller's chunk size.
            mchunkSize = chunkSize;
            TO_SYNCHRONIZE_GROUP = groupId;
            AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = paramsToSynchro.GetEnumerator();

            rootDevice = (DeviceBrick)GetRootDevice();
            this.isOptimizedSynchronize = NeedMultipleRegisterUpdate(serviceId);
        }

        public SynchronizeGroups(string serviceId, IDeviceBrick serviceOwner, string groupId, bool allInOneCycle)
            : base(serviceId, serviceOwner)
        {
            refreshString = serviceId;
            deviceToSynchronize = serviceOwner;
            protocolsManager = deviceToSynchronize.ProtocolsManager;
            // Must be assigned before AddGroupForSynchronization, which reads it to size the
            // chunk.
            this.allInOneCycle = allInOneCycle;
            TO_SYNCHRONIZE_GROUP = groupId;
            AddGroupForSynchronization(TO_SYNCHRONIZE_GROUP);
            paramsIterator = paramsToSynchro.GetEnumerator();
            rootDevice = (DeviceBrick)GetRootDevice();
            this.isOptimizedSynchronize = NeedMultipleRegisterUpdate(serviceId);

        }

        #endregion

        #region Methodes

        /// <summary>
        /// Walks up the parent chain until it reaches a device with no parent or one that is its
        /// own parent, which ends the loop. The result is cast to DeviceBrick by the constructors
        /// and used for the status-bar attributes.
        /// </summary>
        private IDeviceBrick GetRootDevice()
        {
            IDeviceBrick device = deviceToSynchronize;
            while (device.ParentDevice != null && device.ParentDevice != device)
            {
                device = device.ParentDevice;
            }
            return device;
        }

        /// <summary>
        /// Block reads are chosen only for the states, parameters, configuration refresh and
        /// monitoring services, only when the active protocol id equals MODBUS_SL_ID, and only with
        /// at least two parameters. The count guard also keeps OrganizeList from indexing an empty
        /// list.
        /// </summary>
        private bool NeedMultipleRegisterUpdate(string serviceID)
        {
            bool multipleRegisterActiveFlag = false;

            if ((refreshString.CompareTo(STR_STATESSYNCHRO) == 0) ||
                 (refreshString.CompareTo(STR_PARAMETERSSYNCHRO) == 0) ||
                 (refreshString.CompareTo(REFRESH_CONFIG_SERVICE_ID) == 0) ||
                 (refreshString.CompareTo(STR_MONITOTING) == 0))
            {
                if (protocolsManager.GetActiveProtocol() == MODBUS_SL_ID &&
                    paramsToSynchro.Count > 1)
                {
                    multipleRegisterActiveFlag = true;
                }
            }
            return multipleRegisterActiveFlag;
        }

        private bool AddGroupParams(IGroup rootGroup)
        {
            bool b = true;
            // Depth first: a group's own parameters are added before those of its subgroups,
            // recursively.
            foreach (IParameter p in rootGroup.GetParameters())
            {
                paramsToSynchro.Add(p);
            }
            foreach (IGroup subG in rootGroup.GetSubgroups())
            {
                b &= AddGroupParams(subG);
            }
            return b;
        }

        /// <summary>Récupérer les paramètres du groupe à faire remonter/descendre.
        /// On utilise le 1er modèle avec le groupe car c'est ce modèle qui sera écrit par le DTM</summary>
        /// <param name="groupIdToSynchronize">le groupe à synchroniser</param>
        protected bool AddGroupForSynchronization(String groupIdToSynchronize)
        {
            bool success = true;
            IParametersManagerPort parametersManager = deviceToSynchronize.ParametersManager;
            IList<IModel> models = parametersManager.GetModels();
            // Every model that contains the group contributes its parameters, so a parameter
            // present in two models is added twice.
            foreach (ParametersManager.Valorizations.Model.IModel model in models)
            {
                IGroup group = model.GetGroup(groupIdToSynchronize);
                if (group != null)
                {
                    success &= AddGroupParams(group);
                }
            }
            // With 7 parameters and a chunk of 20, the chunk becomes 7, so a non-optimized run
            // never wraps past the end of the list within one call.
            if (this.paramsToSynchro.Count < mchunkSize || allInOneCycle)
            {
                mchunkSize = this.paramsToSynchro.Count;
            }
            return success;
        }

        public override bool BeforeExecute()
        {
            if (refreshString == REFRESH_CONFIG_SERVICE_ID)
            {
                //useful to know when synchronization occurs in console (warning : timestamp not precise)
                Logger.Instance.LogMessage(this, "Start Refresh : ", DateTime.Now);
            }


            // Loads transferConfiguration, whose littleEndian and blockSize settings
            // ReadOneParameter passes to every single read.
            ReadTransferConfig(kernel);

            Connect();
            bool success = true;
            if (connectionId == null)
            {
                success = false;
            }

            if (isOptimizedSynchronize)
            {
                // The blocks are rebuilt on every run. The returned count is the denominator for
                // block-mode progress.
                progressUpdateCount = OrganizeList(1);
            }

            if (refreshString == REFRESH_CONFIG_SERVICE_ID)
            {
                // The status-bar attributes are looked up only for the configuration refresh
                // service, and only that service calls NotifyProgress or touches the label.
                progressBarValueAttribute =
                    (Int16Attribute)
                    rootDevice.ExtraDataParametersManager.GetAttribute(PROGRESSBARVALUE_PATH);

                currentOperationLabelAttribute =
                        (StringAttribute)
                        rootDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL);
            }

            SubscribeToConnexionStatus();

            return success;
        }

        /// <summary>
        /// Walks the address-sorted list and groups parameters into blocks of consecutive
        /// addresses. Example: addresses 100, 101, 102, 105 and 950 give blocks [100, 101, 102] and
        /// [105], and 950 is read singly, so it returns 3.
        /// </summary>
        private int OrganizeList(int temp)
        {
            IList<IParameter> sortedParamsToSynchro = GetListSortByMemAddress(paramsToSynchro);
            List<IParameter> sortedContinousList = null;
            collectionOfContinousList.Clear();
            nonContinousList.Clear();
            int occurance = 0;
            // Seeding with the first address makes the first parameter fall into the equal-address
            // branch, which opens the first block.
            ushort previousParameterModbusAddress = BitConverter.ToUInt16(sortedParamsToSynchro[0].GetAttribute(MODBUS_ADRESS).AsBytes(), 0);
            ushort currentModbusAddress;
            foreach (IParameter parameter in sortedParamsToSynchro)
            {
                currentModbusAddress = BitConverter.ToUInt16(parameter.GetAttribute(MODBUS_ADRESS).AsBytes(), 0);
                if (currentModbusAddress >= 900 && currentModbusAddress <= 998) //remove logic and history_file from list as its not continuous
                {
                    nonContinousList.Add(parameter);
                }
                else if (currentModbusAddress == (previousParameterModbusAddress) && occurance < MAX_PARAM_COUNT_INLIST) // same parameters maybe available in more than one model, don't need to read multiple time
                {
                    sortedContinousList = new List<IParameter>();
                    collectionOfContinousList.Add(sortedContinousList);
                    sortedContinousList.Add(parameter);
                    occurance++;
                }
                else if (currentModbusAddress == previousParameterModbusAddress + 1 && occurance < MAX_PARAM_COUNT_INLIST) // continous address and less the MAX_REGISTERS
                {
                    sortedContinousList.Add(parameter);
                    occurance++;
                    // The expected next address advances only here, so each appended parameter
                    // must be exactly one above the last.
                    previousParameterModbusAddress++;
                }
                else if ((currentModbusAddress > previousParameterModbusAddress + 1) || occurance >= MAX_PARAM_COUNT_INLIST) // discontinuous address or more than MAX_REGISTERS//
                {
                    sortedContinousList = new List<IParameter>();
                    collectionOfContinousList.Add(sortedContinousList);
                    sortedContinousList.Add(parameter);
                    previousParameterModbusAddress = currentModbusAddress;
                    occurance = 1;
                }
            }
            return (collectionOfContinousList.Count + nonContinousList.Count);
        }

        private int OrganizeList(int temp, int temp1)
        {
            IList<IParameter> sortedParamsToSynchro = GetListSortByMemAddress(paramsToSynchro);
            List<IParameter> sortedContinousList = new List<IParameter>();
            ushort previousParameterModbusAddress = BitConverter.ToUInt16(sortedParamsToSynchro[0].GetAttribute(MODBUS_ADRESS).AsBytes(), 0);
            ushort previousModbusAddress = 0;
            int occurance = 0;
            bool firstAddress = true;
            ushort currentModbusAddress;

            foreach (IParameter parameter in sortedParamsToSynchro)
            {

                currentModbusAddress = BitConverter.ToUInt16(parameter.GetAttribute(MODBUS_ADRESS).AsBytes(), 0);
                if (firstAddress)
                {
                    previousParameterModbusAddress = currentModbusAddress;
                    firstAddress = false;
                }
                if ((currentModbusAddress >= 900 && currentModbusAddress <= 998) || (currentModbusAddress == 583)) // remove run, logic and history_file from list as its not continuous
                {
                    nonContinousList.Add(parameter);
                }
                else if (currentModbusAddress == (previousParameterModbusAddress) && occurance < MAX_PARAM_COUNT_INLIST) // same parameters maybe available in more than one model, don't need to read multiple time
                {
                    if (currentModbusAddress != previousModbusAddress)
                    {
                        sortedContinousList.Add(parameter);
                        previousModbusAddress = currentModbusAddress;
                        occurance++;
                    }
                    else
                    {
                        collectionOfContinousList.Add(sortedContinousList);
                        sortedContinousList = new List<IParameter>();
                        nonContinousList.Add(parameter);
                        previousModbusAddress = currentModbusAddress;
                        occurance = 0;
                        firstAddress = true;
                    }
                }
                else if (currentModbusAddress == previousParameterModbusAddress + 1 && occurance < MAX_PARAM_COUNT_INLIST) // continous address and less the MAX_REGISTERS
                {
                    if (currentModbusAddress != previousModbusAddress)
                    {
                        sortedContinousList.Add(parameter);
                        previousModbusAddress = currentModbusAddress;
                        occurance++;
                    }
                    previousParameterModbusAddress++;
                }
                else if ((currentModbusAddress > previousParameterModbusAddress + 1) || occurance >= MAX_PARAM_COUNT_INLIST) // discontinuous address or more than MAX_REGISTERS
                {
                    collectionOfContinousList.Add(sortedContinousList);
                    sortedContinousList = new List<IParameter>();
                    sortedContinousList.Add(parameter);
                    previousModbusAddress = currentModbusAddress;
                    occurance = 1;
                    firstAddress = true;
                }

            }
            return (sortedContinousList.Count + nonContinousList.Count);
        }

        /// <summary>
        /// Collects the distinct addresses, sorts them, then appends every parameter for each
        /// address in original order. Example: addresses 5, 3, 5 give the order p2, p1, p3.
        /// </summary>
        private IList<IParameter> GetListSortByMemAddress(IList<IParameter> paramsToSynchro)
        {
            List<ushort> modbusAddressList = new List<ushort>();
            IList<IParameter> sortedList = new List<IParameter>();
            ushort modbusAddress;
            foreach (IParameter param in paramsToSynchro)
            {
                modbusAddress = BitConverter.ToUInt16(param.GetAttribute(MODBUS_ADRESS).AsBytes(), 0);
                if (!modbusAddressList.Contains(modbusAddress))
                {
                    modbusAddressList.Add(modbusAddress);
                }
            }
            modbusAddressList.Sort();
            ushort ModbusAddress;
            foreach (ushort address in modbusAddressList)
            {
                foreach (IParameter param in paramsToSynchro)
                {
                    ModbusAddress = BitConverter.ToUInt16(param.GetAttribute(MODBUS_ADRESS).AsBytes(), 0);
                    if (ModbusAddress == address)
                    {
                        sortedList.Add(param);
                    }
                }
            }

            return sortedList;
        }

        private int OrganizeList()
        {
            string previousParameterId = string.Empty;
            int currentParameterId = 0;
            int i = 1;
            List<IParameter> sortedContinousList = new List<IParameter>();
            previousParameterId = paramsToSynchro[1].Id;
            foreach (IParameter parameter in paramsToSynchro)
            {
                try
                {
                    currentParameterId = Convert.ToInt32((previousParameterId.Split('_'))[0], CultureInfo.InvariantCulture);
                    int tempInt = Convert.ToInt32((parameter.Id.Split('_'))[0], CultureInfo.InvariantCulture);
                    if (currentParameterId == tempInt + 1)
                    {
                        sortedContinousList.Add(parameter);
                    }
                    else
                    {
                        if (sortedContinousList.Count != 0)
                        {
                            sortedContinousList.Add(parameter);
                            collectionOfContinousList.Add(sortedContinousList);
                            sortedContinousList = new List<IParameter>();
                        }
                        else
                        {
                            nonContinousList.Add(parameter);
                        }
                    }
                }
                catch (Exception)
                {
                    nonContinousList.Add(parameter);
                }
                i++;
                if (i < paramsToSynchro.Count)
                {
                    previousParameterId = paramsToSynchro[i].Id;
                }
            }
            return sortedContinousList.Count + nonContinousList.Count;
        }

        /// <summary>
        /// Reads `registers` consecutive registers starting at the first parameter's address. The
        /// protocol lock is released in finally only if it was taken. A missing or short reply, a
        /// failed lock or any exception all give false.
        /// </summary>
        private bool ReadMultipleParameter(IParameter param, ref List<ushort> values, ushort registers)
        {
            bool success = true;
            bool isLocked = false;
            try
            {
                IAttribute attribut = param.GetAttribute(VAR_VALUE);
                IDataType dataType = attribut.DataType;
                isLocked = deviceToSynchronize.ProtocolsManager.LockProtocol();
                if (isLocked)
                {
                    object[] result = deviceToSynchronize.ProtocolsManager.ExecuteCommunicationService(SERVICE_READ_PARAMETER,
                                              connectionId, BitConverter.ToUInt16(param.GetAttribute(MODBUS_ADRESS).AsBytes(), 0), registers, TIME_OUT);
                    // The reply carries the register values as one hex string in its second
                    // element.
                    if (result != null && result.Length > 1 && result[1] is string)
                    {
                        values = GetListOfValues(result[1] as string);
                        success = true;
                    }
                    else
                    {
                        success = false;
                    }
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                if (isLocked)
                {
                    deviceToSynchronize.ProtocolsManager.ReleaseProtocolLock();
                }
            }
            return success;
        }

        /// <summary>
        /// Splits the reply into four-hex-digit words, one per register. Example: "000A00FF" gives
        /// 10 and 255.
        /// </summary>
        private List<ushort> GetListOfValues(string mbValues)
        {
            List<string> stringList = new List<string>();
            for (int i = 0; i < mbValues.Length; i = i + 4)
            {
                stringList.Add(mbValues.Substring(i, 4));
            }
            List<ushort> valuesList = new List<ushort>();
            foreach (string s in stringList)
            {
                valuesList.Add(ushort.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
            return valuesList;
        }

        private object[] UpdateParameters(List<IParameter> parameterList)
        {
            object[] returnValues = new object[1];
            bool readSuccess = true;
            IParameter firstParameter = parameterList[0];
            List<ushort> values = new List<ushort>();

            // One request covers the whole block, since its parameters have consecutive addresses
            // starting at the first one.
            readSuccess = ReadMultipleParameter(firstParameter, ref values, Convert.ToUInt16(parameterList.Count));
            if (!readSuccess)
            {
                returnValues[0] = false;
                // A failed block read ends the run through EndExecute. For the refresh service
                // this clears the progress display and disconnects before the caller sees false.
                EndExecute();
                return returnValues;
            }
            for (int i = 0; i < parameterList.Count; i++)
            {
                IParameter param = parameterList[i];
                IAttribute att, attModbus = null;
                ushort mbAddress = 0;
                att = param.GetAttribute(VAR_VALUE);

                attModbus = param.GetAttribute(MODBUS_ADRESS);
                int parsedAddress = 0;
                int.TryParse(attModbus.AsString(), out parsedAddress);

                if (att != null && values.Count > 0 && !(Equals(att.AsString(), mbAddress)))
                {
                    // Register i goes to the i-th parameter, which relies on the block order built
                    // by OrganizeList.
                    att.ChangeFrom(this, values[i]);
                }
            }
            returnValues[0] = true;
            return returnValues; ;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            bool success = true;
            bool readSuccess = false;
            object[] returnValues = new object[1];
            uint current = 0;
            int j = 0;

            if (refreshString == REFRESH_CONFIG_SERVICE_ID)
            {
                currentOperationLabelAttribute.ChangeFromString(this, Resources.ResourceManager.GetString("PROGRESS_REFRESH", Thread.CurrentThread.CurrentUICulture));
            }

            if (isOptimizedSynchronize)
            {
                // Blocks are read first and then the single parameters, and a protocol timeout
                // stops either loop at once with false.
                foreach (List<IParameter> parameterList in collectionOfContinousList)
                {
                    if (!deviceToSynchronize.ProtocolsManager.IsInTimeout())
                    {
                        if (parameterList.Count > 0)
                        {
                            returnValues = UpdateParameters(parameterList);

                            if (refreshString == REFRESH_CONFIG_SERVICE_ID)
                            {
                                // Only the refresh service stops on a failed block; other services
                                // go on to the next block.
                                bool blockUpdated = Convert.ToBoolean(returnValues[0], CultureInfo.InvariantCulture);
                                if (!blockUpdated)
                                {
                                    return returnValues;
                                }

                                // Progress counts blocks and single reads together against
                                // progressUpdateCount.
                                NotifyProgress(progressTitle, (uint)progressUpdateCount, (current++));
                            }
                        }
                    }
                    else
                    {
                        returnValues[0] = false;
                        return returnValues;
                    }
                }
                bool combineRead = false;
                foreach (IParameter param in nonContinousList)
                {
                    if (!deviceToSynchronize.ProtocolsManager.IsInTimeout())
                    {
                        combineRead = ReadOneParameter(param);

                        if (refreshString == REFRESH_CONFIG_SERVICE_ID)
                        {
                            NotifyProgress(progressTitle, (uint)progressUpdateCount, (current++));
                        }

                    }
                    else
                    {
                        returnValues[0] = false;
                        return returnValues;
                    }
                }
            }
            else
            {
                // Exactly mchunkSize reads are made per call. When the enumerator runs out it is
                // reset and reading wraps to the start. Example: 50 parameters and a chunk of 20
                // read 1 to 20, then 21 to 40, then 41 to 50 and 1 to 10.
                while (j < mchunkSize)
                {

                    // move next returns true if there exist an element after the current one, false otherwise
                    if (paramsIterator.MoveNext())
                    {
                        readSuccess = ReadOneParameter((paramsIterator.Current));

                        if (refreshString == REFRESH_CONFIG_SERVICE_ID)
                        {
                            NotifyProgress(progressTitle, (uint)mchunkSize, (uint)j);
                        }

                        // A failed single read does not stop the chunk but makes the whole call
                        // report false.
                        success &= readSuccess;
                        j++;
                    }
                    else
                    {
                        paramsIterator.Reset();
                    }
                }
            }

            return new object[] { success };
        }

        /// <summary>
        /// Converts a step count to a percentage with integer division, capped at 100. Example:
        /// total 8 and current 3 give 37. A zero total falls into the cap, so no division by zero
        /// occurs.
        /// </summary>
        protected void NotifyProgress(string title, uint total, uint current)
        {

            ushort value = 0;
            if (current >= total)
            {
                value = 100;
            }
            else
            {
                value = (ushort)((current * 100) / total);
            }
            progressBarValueAttribute.ChangeFromString(this, value.ToString(CultureInfo.InvariantCulture));
        }

        public override void EndExecute()
        {
            if (refreshString == REFRESH_CONFIG_SERVICE_ID)
            {
                currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
                progressBarValueAttribute.ChangeFromString(this, "0");
                // Reinitialize List
                collectionOfContinousList = new List<List<IParameter>>();
                //useful to know when synchronization occurs in console (warning : timestamp not precise)
                Logger.Instance.LogMessage(this, "End Refresh : ", DateTime.Now);

                Disconnect();
            }
            // A device without a parent, or without the status attribute, leaves connectionAtt
            // null; then only the refresh service disconnects.
            if (connectionAtt != null && connectionAtt.AsString() != STATUS_ONLINE && connectionId != null)
            {
                Disconnect();
            }
        }


        /// <summary>
        /// When the working physical protocol is MODBUS_SL_ID, the first element of the user
        /// connection info is used as the slave address; otherwise 248 is used. A reply whose first
        /// element is the connection id sets connectionId, and anything else leaves it null.
        /// </summary>
        private void Connect()
        {
            object[] result = null;
            string workingPhysicalProtocol = protocolsManager.GetWorkingPhysicalProtocol();
            if (workingPhysicalProtocol == MODBUS_SL_ID)
            {
                object[] userConnInfo = protocolsManager.GetUserConnectionInfoAsObjects();
                result = protocolsManager.Connect((byte)userConnInfo[0], TIME_OUT);
            }
            else
            {
                result = protocolsManager.Connect((byte)248, TIME_OUT);
            }
            if (result != null && result.Length > 0)
            {
                connectionId = (string)result[0];
            }
            else
            {
                connectionId = null;
            }
        }

        private void Disconnect()
        {
            // The lock object is static, so disconnects from all instances are serialized. When
            // the protocol is in timeout, connectionId is kept and no disconnect is sent.
            lock (syncRoot)
            {
                if (protocolsManager != null && !string.IsNullOrEmpty(connectionId) && !protocolsManager.IsInTimeout())
                {
                    protocolsManager.Disconnect(connectionId, 70000);
                    connectionId = null;
                }
            }
        }

        private bool ReadOneParameter(IParameter param)
        {
            bool success = false;
            // Parameters whose Id contains VAL_DT are never read here and are reported as
            // synchronized.
            if (param.Id.Contains(STR_VAL_DT))
            {
                return true;
            }
            /// Adress Modbus
            IAttribute attMB = param.GetAttribute(MODBUS_ADRESS);
            // Here the address is parsed from the attribute's text, while the block path decodes
            // the same attribute from its bytes.
            string attString = attMB.AsString();
            ushort modbusAddress = ushort.Parse(attString, CultureInfo.InvariantCulture);

            IAttribute att = param.GetAttribute(VAR_VALUE);
            IDataType type = att.DataType;



            // One register per value, two for 32-bit signed or unsigned types.
            ushort size = 1;

            if (type.GetType() == typeof(ParametersManager.Descriptors.DataTypes.UInt32Type) ||
                    type.GetType() == typeof(ParametersManager.Descriptors.DataTypes.Int32Type))
            {
                size = 2;
            }

            /// Lit la valeur du paramètre dans l'appareil
            string value = null;

            // If the protocol lock cannot be taken, value stays null and the read reports false.
            if (protocolsManager.LockProtocol())
            {
                value = CommonSyncMBService.ReadAsHexString(protocolsManager, connectionId, modbusAddress, size, transferConfiguration.littleEndian, transferConfiguration.blockSize);
                protocolsManager.ReleaseProtocolLock();
            }

            if (value != null)
            {
                success = true;
                // Leading zeros are stripped, and an all-zero result becomes "0". Example: "000A"
                // becomes "a" and "0000" becomes "0".
                value = value.TrimStart('0');
                if (value == "")
                {
                    value = "0";
                }
                value = value.ToLower(CultureInfo.InvariantCulture);
                ParametersManager.Valorizations.Attributes.IAttribute att1;
                att1 = param.GetAttribute(VAR_VALUE);
                // The device, not this service, is passed as the source of the change.
                att1.ChangeFromHexString(deviceToSynchronize, value);
            }

            return success;
        }

        /// <summary>
        /// Looks up the parent's connection status attribute and subscribes to its changes. The old
        /// handler is removed first, so repeated BeforeExecute calls do not stack subscriptions.
        /// </summary>
        private void SubscribeToConnexionStatus()
        {
            if (deviceToSynchronize.ParentDevice == null)
            {
                return;
            }
            if (connectionAtt != null)
            {
                connectionAtt.ValueChanged -= OnConnectionStatusChanged;
            }
            connectionAtt = deviceToSynchronize.ParentDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            if (connectionAtt != null)
            {
                connectionAtt.ValueChanged += OnConnectionStatusChanged;
            }
        }

        /// <summary>
        /// Reacts to any status change by disconnecting as soon as the status is no longer ONLINE
        /// and a connection is still open.
        /// </summary>
        private void OnConnectionStatusChanged(object sender, IAttribute attribute)
        {
            if (connectionAtt.AsString() != STATUS_ONLINE && connectionId != null)
            {
                Disconnect();
            }
        }

        private static readonly object syncRoot = new object();

        #endregion

    }
}
