/*
 * Connects an FDT container to the kernel's internal services for device communication. The
 * constructor registers Modbus serial, CANopen and Modbus TCP protocol objects by their ids and
 * gives each one's convertor to a single CommunicationDataConvertor. SetCommunication picks the
 * active protocol from the bus category that a communication object advertises.
 * ExecuteExternalService forwards requests to that protocol, and ReleaseCommunication clears it,
 * so a protocol must be set before external services run. Upload and download requests become
 * internal-service calls whose XML replies are checked for a start flag; the matching finish
 * events update dtmWrapper's data-set state and are then reported to the container.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Jigfdt.Fdt100;
using TechnologicalKernel.Communication.Protocols;
using TechnologicalKernel.DtmCore;
using TechnologicalKernel.Shared;
using ArchitectureLayer.Services;
using Tools.Xml;

namespace TechnologicalKernel.Communication
{
    /// <summary>
    /// Members such as fdt, systemTag, filesManager, servicesProvider, akMessenger and
    /// fdtDtmDataConvertor come from the base class and are shared by every method here.
    /// </summary>
    internal class CommunicationManager : FdtDtmInterfaceManager
    {
        private delegate string ServiceExecutor(string argument);

        /// <summary>
        /// Null until SetCommunication succeeds, and null again after ReleaseCommunication
        /// succeeds; release and prepare-to-release do nothing while it is null.
        /// </summary>
        private Protocol activeProtocol;
        /// <summary>
        /// Keyed by each protocol's GetProtocolId(). Incoming bus categories are lower-cased before
        /// lookup, so an id with upper-case letters can never match.
        /// </summary>
        private Dictionary<string, Protocol> protocols;
        private DtmWrapper dtmWrapper;
        /// <summary>
        /// Set with an "as" cast, so it is null when the container does not implement IDtmEvents2.
        /// </summary>
        private IDtmEvents2 dtmEvents;

        public CommunicationManager(IFdtContainer fdt, string systemTag, FdtDtmVersion fdtVersion, CommonTools.IO.FilesManager filesManagerToUse, DtmWrapper dtmWrapper)
            : base(fdt, systemTag, fdtVersion, filesManagerToUse)
        {
            // The same convertor is stored in the base field. Later methods cast
            // fdtDtmDataConvertor back to CommunicationDataConvertor, and that cast depends on
            // this assignment.
            CommunicationDataConvertor dataConvertor = new CommunicationDataConvertor(filesManagerToUse, systemTag);
            fdtDtmDataConvertor = dataConvertor;

            protocols = new Dictionary<string, Protocol>();
            ModbusSerialProtocol modbusSerial = new ModbusSerialProtocol(dataConvertor, akMessenger, systemTag, this);
            CANopenProtocol canOpen = new CANopenProtocol(dataConvertor, akMessenger, systemTag, this);
            ModbusTCPProtocol modbusTCPIP = new ModbusTCPProtocol(dataConvertor, akMessenger, systemTag, this);

            // Dictionary.Add throws ArgumentException if two protocols report the same id, so
            // construction fails on a duplicate.
            protocols.Add(modbusSerial.GetProtocolId(), modbusSerial);
            protocols.Add(canOpen.GetProtocolId(), canOpen);
            protocols.Add(modbusTCPIP.GetProtocolId(), modbusTCPIP);

            // Every protocol's own convertor is registered here, so SetCurrentProtocol can later
            // switch between them by protocol id.
            dataConvertor.AddProtocolConvertor(modbusSerial.GetConvertor());
            dataConvertor.AddProtocolConvertor(canOpen.GetConvertor());
            dataConvertor.AddProtocolConvertor(modbusTCPIP.GetConvertor());

            this.dtmWrapper = dtmWrapper;
            dtmEvents = fdt as IDtmEvents2;
        }

        /// <summary>
        /// SERVICE : Services recieved from a Dtm
        /// </summary>
        /// <param name="serviceId">Service's name </param>
        /// <param name="serviceArgs">Services argument depending on serviceId</param>
        /// <returns>Response to the participant</returns>
        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            // Precondition: SetCommunication has succeeded. The assert runs only in debug builds;
            // in other builds, a null activeProtocol makes the next line throw.
            Debug.Assert(activeProtocol !=null);
            return activeProtocol.ExecuteComRequest(serviceArgs);
        }

        public override void OnEvent(string eventId, string eventArgs)
        {            
            IDtmEvents fdtContainerEvents;
            // This direct cast sits outside the try block. If the container does not implement
            // IDtmEvents, the InvalidCastException reaches the caller instead of being logged.
            fdtContainerEvents = (IDtmEvents)fdt;
            try
            {
                // Unknown event ids only trigger Debug.Fail and are otherwise ignored.
                switch (eventId)
                {
                    case "OnReadyToReleaseProtocol":
                        fdtContainerEvents.OnPreparedToReleaseCommunication(systemTag);
                        break;

                    case "OnUploadFinished":
                        OnUploadFinished(eventArgs);
                        // A save request raised during the upload is sent now. The flag is cleared
                        // before CallOnParameterChanged, so the request is sent once.
                        if (dtmWrapper.saveRequestNeeded)
                        {
                            Debug.WriteLine("SaveRequest was asked during upload : sending SaveRequest.");
                            dtmWrapper.saveRequestNeeded = false;
                            dtmWrapper.CallOnParameterChanged();
                        }
                        break;

                    case "OnDownloadFinished":
                        OnDownloadFinished(eventArgs);
                        break;

                    case "OnTopologyChanged":
                        OnTopologyChanged(eventArgs);
                        break;

                    default:
                        Debug.Fail("Wrong event");
                        break;
                }
            }
            #region catch
            catch (ExecutionEngineException ex)
            {
                String s = TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(ex);
                Debug.WriteLine("TK:CommunicationManager:OnEvent " + s);
            }
            catch (Exception ex)
            {
                String s = TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(ex);
                Debug.WriteLine("TK:CommunicationManager:OnEvent " + s);
            }
            #endregion
        }

        private void OnUploadFinished(string eventArgs)
        {
            // Expects an UploadFinished element with invokeId and success attributes. bool.Parse
            // throws if success is missing or not "true"/"false". That happens before the local
            // try, so OnEvent logs it and the container is not notified.
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(eventArgs, true, true, true);
            reader.ReadToFollowing("UploadFinished");
            string invokeId = reader.GetAttribute("invokeId");
            string success = reader.GetAttribute("success");
            bool Isuccess = bool.Parse(success);
            IDtmEvents fdtContainerEvents;
            fdtContainerEvents = (IDtmEvents)fdt;
            // Only a successful upload applies the UploadRequest data-set state and marks storage
            // as Transient.
            if (Isuccess)
            {
                dtmWrapper.ApplyNewDataSetStateFromFunction((Enum)DtmFunctions.UploadRequest);
                dtmWrapper.CurrentStorageState = StorageState.Transient;
            }	
            #region catch
            // The container call is guarded on its own. A failure there still lets the code below
            // reset the uploading flag and flush pending parameter changes.
            try
            {
                fdtContainerEvents.OnUploadFinished(invokeId, Isuccess);
            }
            catch (ExecutionEngineException ex)
            {
                String s = TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(ex);
                Debug.WriteLine("TK:CommunicationManager:OnUploadFinished " + s);
            }
            catch (Exception ex)
            {
                String s = TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(ex);
                Debug.WriteLine("TK:CommunicationManager:OnUploadFinished " + s);
            }
            #endregion
            // Order matters here: the uploading flag is cleared first, and then deferred
            // parameter-change notifications are flushed.
            dtmWrapper.uploading = false;
            dtmWrapper.FlushOnParameterChanged();
            // Prints the seconds elapsed since dtmWrapper.StartingDTMTime; for example, a start
            // 12.5 s earlier prints 12.5.
            Debug.WriteLine("MEASURING_PERFORMANCE - UPLOAD :   " + (DateTime.Now - dtmWrapper.StartingDTMTime).TotalSeconds);
        }

        private void OnDownloadFinished(string eventArgs)
        {
            IDtmEvents fdtContainerEvents;
            fdtContainerEvents = (IDtmEvents)fdt;

            // Parses the reply the same way as the upload handler. Unlike it, this handler changes
            // neither the storage state nor an uploading flag.
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(eventArgs, true, true, true);
            reader.ReadToFollowing("DownloadFinished");
            string invokeId = reader.GetAttribute("invokeId");
            string success = reader.GetAttribute("success");
            bool Isuccess = bool.Parse(success);
            if (Isuccess)
            {
                dtmWrapper.ApplyNewDataSetStateFromFunction((Enum)DtmFunctions.DownloadRequest);
            }
            #region catch
            // Guarded separately so that a failing container callback is only logged.
            try
            {
                fdtContainerEvents.OnDownloadFinished(invokeId, Isuccess);
            }

            catch (ExecutionEngineException ex)
            {
                String s = TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(ex);
                Debug.WriteLine("TK:CommunicationManager:OnDownloadFinished " + s);
            }
            catch (Exception ex)
            {
                String s = TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(ex);
                Debug.WriteLine("TK:CommunicationManager:OnDownloadFinished " + s);
            }
            #endregion
            Debug.WriteLine("MEASURING_PERFORMANCE - DOWNLOAD :   " + (DateTime.Now - dtmWrapper.StartingDTMTime).TotalSeconds);
        }

        public bool SetCommunication(IFdtCommunication communication)
        {
            bool status = false;
            //Get the protocol supported by the IfdtCommunication object
            string supportedProtocols = communication.GetSupportedProtocols();

            string protocolId = null;

            // The supported-protocols XML is read with validation against DTMProtocolsSchema.xsd
            // under the data folder.
            XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(true, supportedProtocols, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, @"./Schemas/Interface_FDT_DTM/FdtDtmSpecification/DTMProtocolsSchema.xsd"));

            // Only the first BusCategory counts; the loop stops there. Its busCategory attribute
            // is lower-cased, so for example "ABC" is looked up as "abc". A missing attribute
            // makes ToLower throw.
            while (reader.Read())
            {
                if (reader.LocalName == "BusCategory")
                {
                    protocolId = reader.GetAttribute("busCategory");
                    protocolId = protocolId.ToLower();
                    break;
                }
            }

            // Returns false for three cases: no BusCategory, an id that is not registered, or a
            // protocol the internal service refuses.
            if (protocolId == null)
            {
                status = false;
            }
            else if (!protocols.ContainsKey(protocolId))
            {
                status = false;
            }
            else
            {
                // The internal service is asked first. The local active protocol switches only
                // when the service accepts, so a refusal leaves any previous activeProtocol in
                // place.
                bool isProtocolSet = SetActiveProtocol(protocolId);
                status = isProtocolSet;

                if (isProtocolSet)
                {
                    activeProtocol = protocols[protocolId];
                    // Gives the communication object to the protocol; ReleaseCommunication later
                    // passes null to detach it.
                    activeProtocol.SetComDtm(communication);

                    CommunicationDataConvertor dataConvertor = (CommunicationDataConvertor)fdtDtmDataConvertor;
                    // Keeps the convertor's current protocol in step with activeProtocol.
                    dataConvertor.SetCurrentProtocol(protocolId);
                }
            }

            return status;
        }
        #region send request or ask external function

        /// <summary>
        /// A fdtcommunication object is providing a protocol type to the Kernel. An answer
        /// is needed to tell if the protocol is supported or not
        /// </summary>
        private bool SetActiveProtocol(string protocolId)
        {
            string argsBuffer = fdtDtmDataConvertor.FromFdtDtmToPS3((Enum)CommunicationFormatId.SetSupportedProtocolsArgs, protocolId);
            string retBuffer = SendInternalService("SetCurrentProtocol", argsBuffer);
            XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(filesManager, retBuffer);
            reader.ReadToFollowing("SetCurrentProtocolRet");
            string protocolSupported = reader.GetAttribute("accepted");
            Trace.Write("IDtmSingleInstanceDataAccess:: Communication Manager protocolSupported : " + protocolSupported);
            bool result;
            // TryParse leaves result false when the "accepted" attribute is missing or not a
            // boolean. Anything but "true" (in any case) therefore counts as a refusal.
            bool.TryParse(protocolSupported,out result);
            return result;
        }

        public bool PrepareToReleaseCommunication()
        {
            bool result = false;
            // With no active protocol, returns false without contacting the service. This call
            // only asks for readiness and leaves activeProtocol unchanged.
            if (activeProtocol != null)
            {
                string argsBuffer = fdtDtmDataConvertor.FromFdtDtmToPS3((Enum)CommunicationFormatId.PrepareToReleaseCurrentProtocolArgs);
                string retBuffer = servicesProvider.ExecuteInternalService("PrepareToReleaseCurrentProtocol", argsBuffer);
                XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(filesManager, retBuffer);
                Reading.ReadToMandatoryElement(reader, "PrepareToReleaseCurrentProtocolRet");
                string sReady = reader.GetAttribute("ready");
                // Same parsing rule: only a "ready" value of "true" yields true.
                bool.TryParse(sReady, out result);
            }
            return result;
        }

        public bool ReleaseCommunication()
        {
            bool result = false;
            if (activeProtocol != null)
            {
                string argsBuffer = fdtDtmDataConvertor.FromFdtDtmToPS3((Enum)CommunicationFormatId.ReleaseCurrentProtocolArgs);
                string retBuffer = SendInternalService("ReleaseCurrentProtocol", argsBuffer);

                XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(filesManager, retBuffer);
                // Scans for the first ReleaseCurrentProtocolRet element. If it is absent, result
                // stays false.
                while (reader.Read())
                {
                    if (reader.Name == "ReleaseCurrentProtocolRet")
                    {
                        string released = reader.GetAttribute("released");
                        bool.TryParse(released, out result);
                        break;
                    }
                }

                // The protocol is detached and forgotten only when the service confirms the
                // release. Otherwise it stays active, and the release can be asked for again.
                if (result == true)
                {
                    activeProtocol.SetComDtm(null);
                    activeProtocol = null;
                }
            }
            return result;
        }

        public string GetDeviceIdentificationInformation(string typeRequest, string protocolId)
        {
            IList<string> args = new List<string>();
           
            // Lower-cased to match how protocol ids are looked up elsewhere. A null protocolId
            // throws here.
            protocolId = protocolId.ToLower();

            args.Add(protocolId);
            string argsBuffer = fdtDtmDataConvertor.FromFdtDtmToPS3(args, (Enum)CommunicationFormatId.GetSupportedDevicesArgs);
            string retBuffer = SendInternalService("GetSupporteddevices", argsBuffer);
            // The second conversion expects two entries in this order: the protocol id, then the
            // raw service reply.
            args = new List<string>();
            args.Add(protocolId);
            args.Add(retBuffer);
            return fdtDtmDataConvertor.FromPS3ToFdtDtm(args, (Enum)CommunicationFormatId.SupportedDevices);
        }

        public bool UploadRequest(string invokeId, string parameterPath)
        {
            bool started = false;

            // The data set is locked before anything else. If the lock is refused, a FatalError is
            // reported and the Upload service is never called.
            bool locked = fdt.LockDataSet(systemTag);
            Debug.WriteLine("Lock accepted : "+locked.ToString());
            if (!locked)
            {
                started = false;
                dtmWrapper.NotifyError(ErrorLevel.FatalError, "UploadRequest, LockDataSet refused! => Upload Finished");
            }
            else
            {
                // Set before the Upload call, so the flag is already true while the service runs
                // and until OnUploadFinished clears it.
                dtmWrapper.uploading = true;

                #region Create Arguments for PS3 and call Upload service

                IList<string> ParameterList = new List<string>();
                ParameterList.Add(invokeId);
                string argsBuffer = fdtDtmDataConvertor.FromFdtDtmToPS3(ParameterList, (Enum)CommunicationFormatId.UploadRequest);
                string retBuffer = servicesProvider.ExecuteInternalService("Upload", argsBuffer);
                #endregion
                
                started = CheckIfUploadOrDownloadRequestNoError(retBuffer, "UploadRet");
                // If the upload did not start, this undoes the setup: the flag is cleared, the
                // data set is unlocked and pending notifications are flushed.
                if (!started)
                {
                    dtmWrapper.uploading = false;
                    fdt.UnlockDataSet(systemTag);
                    dtmWrapper.FlushOnParameterChanged();
                }

            }
            return started;
        }

        /// <summary>
        /// Unlike UploadRequest, this neither locks the data set nor sets a transfer flag. It only
        /// forwards the request and reports whether the download started.
        /// </summary>
        public bool DownloadRequest(string invokeId, string parameterPath)
        {
            bool started = false;

            #region Create Arguments for PS3 and call Download service

            IList<string> ParameterList = new List<string>();
            ParameterList.Add(invokeId);
            string argsBuffer = fdtDtmDataConvertor.FromFdtDtmToPS3(ParameterList, (Enum)CommunicationFormatId.DownloadRequest);
            string retBuffer = servicesProvider.ExecuteInternalService("Download", argsBuffer);

            #endregion

            started = CheckIfUploadOrDownloadRequestNoError(retBuffer, "DownloadRet");
            
            return started;
        }

        private bool CheckIfUploadOrDownloadRequestNoError(string response, string rootElement)
        {
            bool started = false;

            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(response, true, true, true);
            // An Error element takes precedence. For example, <Error type="cancelled"/> counts as
            // started (true), and any other error type gives false.
            bool readResult = reader.ReadToFollowing("Error");
            if (readResult)
            {
                string type = reader.GetAttribute("type");
                if (type == "cancelled")
                {
                    started = true;
                }
            }
            else
            {
                // A second reader starts again from the beginning, because the first one has read
                // to the end while looking for Error.
                XmlReader readerStart = Tools.Xml.Reading.CreateXmlReader(response, true, true, true);
                if (readerStart.ReadToFollowing(rootElement))
                {
                    string success = readerStart.GetAttribute("started");
                    // For example, <UploadRet started="true"/> gives true. A missing started
                    // attribute makes bool.Parse throw, and a missing root element leaves the
                    // result false.
                    started = bool.Parse(success);
                }
            }
            return started;
        }

        #endregion

        public void AppendNeededConnectionInfo(XmlWriter writer, string dtmName)
        {
            string userConnectionInfo = SendInternalService("GetUserConnectionInfo", null);

            CommunicationDataConvertor dataConvertor = (CommunicationDataConvertor)fdtDtmDataConvertor;
            // A non-empty tag from GetDtmTag replaces the name passed in. For example, for "Dtm1"
            // with an empty reply, "Dtm1" is kept.
            string newName = servicesProvider.ExecuteInternalService("GetDtmTag", "");
            if (!String.IsNullOrEmpty(newName))
            {
                dtmName = newName;
            }
            dataConvertor.AppendNeededConnectionInfo(writer, dtmName, userConnectionInfo);
        }

        public bool SetParameters(string fdtBuffer)
        {
            bool found = false;
            // Parameters are applied only when the FDT does not already hold the data set and a
            // new lock is granted; otherwise the method returns false straight away.
            if (!dtmWrapper.DataSetLockedByFdt)
            {
                bool success = fdt.LockDataSet(systemTag);
                if (success)
                {
                    XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(filesManager, fdtBuffer);
                    bool readRes = reader.ReadToFollowing("FDT");
                    // The FDT root element is checked only by this debug-build assert.
                    Debug.Assert(readRes);
                    string busCategory = null;
                    bool readDeviceRes = reader.ReadToFollowing("DtmDevice");
                    if (readDeviceRes)
                    {
                        string newTag = reader.GetAttribute("fdt:tag");
                        bool tagChange = false;
                        if (newTag != null)
                        {
                            // The new tag goes to the internal service first. SetNewTag then
                            // reports whether the convertor's tag actually changed, and that
                            // decides the notification below.
                            servicesProvider.ExecuteInternalService("SetDtmTag", newTag);

                            tagChange = ((CommunicationDataConvertor)fdtDtmDataConvertor).SetNewTag(newTag);
                        }
                        // Reads to the end of the document. Every BusInformation whose lower-cased
                        // category is registered gets its subtree, so more than one protocol can
                        // receive parameters.
                        while (reader.Read())
                        {
                            if (reader.IsStartElement())
                            {
                                if (reader.Name == "BusInformation")
                                {
                                    busCategory = reader.GetAttribute("fdt:busCategory");
                                    busCategory = busCategory.ToLower();
                                    if (protocols.ContainsKey(busCategory))
                                    {
                                        // Returns the reader from the attribute to its element, so
                                        // ReadSubtree starts at BusInformation itself.
                                        reader.MoveToElement();
                                        protocols[busCategory].SetParameters(reader.ReadSubtree());
                                        // The method returns true if at least one BusInformation
                                        // matched a registered protocol.
                                        found = true;
                                    }
                                }
                            }
                        }
                        if (tagChange)
                        {
                            Trace.WriteLine("TK:DtmWrapper:OnParameterChanged  Comm Manager");
                            dtmWrapper.CallOnParameterChanged();
                        }
                    }
                    reader.Close();
                    // The lock taken above is released only after the reader is closed.
                    fdt.UnlockDataSet(systemTag);
                }
            }
            return found;
        }

        #region OnConnect Events

        public void OnConnecting()
        {
            Debug.WriteLine("CommunicationManager.OnConnecting");
            // Each connect callback forwards a DtmFunctions value to NotifyOnlineStateChanged,
            // with the error message where there is one and null otherwise.
            dtmWrapper.NotifyOnlineStateChanged((Enum)DtmFunctions.Connecting, null);
        }

        public void OnConnectSucceed()
        {
            Debug.WriteLine("CommunicationManager.OnConnectSucceed");
            dtmWrapper.NotifyOnlineStateChanged((Enum)DtmFunctions.ConnectSucceeded, null);
        }

        public void OnConnectFailed(String errorMessage)
        {
            Debug.WriteLine("CommunicationManager.OnConnectFailed");
            dtmWrapper.NotifyOnlineStateChanged((Enum)DtmFunctions.ConnectFailed, errorMessage);
        }

        #endregion

        #region OnDisconnect Events

        public void OnDisconnecting()
        {
            Debug.WriteLine("CommunicationManager.OnDisconnecting");
            // The disconnect callbacks mirror the connect ones.
            dtmWrapper.NotifyOnlineStateChanged((Enum)DtmFunctions.Disconnecting, null);
        }

        public void OnDisconnectSucceed()
        {
            Debug.WriteLine("CommunicationManager.OnDisconnectSucceed");
            dtmWrapper.NotifyOnlineStateChanged((Enum)DtmFunctions.DisconnectSucceeded, null);
        }

        public void OnDisconnectFailed(String errorMessage)
        {
            Debug.WriteLine("CommunicationManager.OnDisconnectFailed");
            // Unlike the other callbacks, this one applies the state through
            // ApplyNewStateFromDtmFunction instead of NotifyOnlineStateChanged.
            bool success = dtmWrapper.ApplyNewStateFromDtmFunction((Enum)DtmFunctions.DisconnectFailed);
        }
        #endregion

        public void OnAbortCalled()
        {
            // An abort is handled as a state transition on dtmWrapper.
            dtmWrapper.ApplyNewStateFromDtmFunction((Enum)DtmFunctions.OnAbort);
        }

        private void OnTopologyChanged(string eventArgs)
        {
            IDtmEvents fdtContainerEvents;
            // The change goes to every registered protocol, not only the active one, together with
            // the data folder path.
            foreach (Protocol prot in protocols.Values)
            {
                prot.OnTopologyChanged(eventArgs, filesManager.DataFolderAbsolutePath);
            }
            fdtContainerEvents = (IDtmEvents)dtmEvents;
            // A single parameter-change notification follows after all protocols have been
            // updated.
            dtmWrapper.CallOnParameterChanged();
        }

        public CommonTools.IO.FilesManager FilesManager
        {
            get
            {
                // Exposes the inherited filesManager.
                return filesManager;
            }
        }
        #region IdtmCommunication methods
        /// <summary>
        /// Provides a collection of existing channels first to all existing protocols, in most cases, only one protocol is used.
        /// </summary>
        /// <returns>Collection of channels</returns>
        public IFdtChannelCollection GetChannels()
        {
            // Merges the channels of all registered protocols and skips any protocol that returns
            // null.
            ChannelCollection allChannels = new ChannelCollection();
            foreach (Protocol prot in protocols.Values)
            {
                IDictionary<string, IFdtChannel> currentChannels = prot.GetChannels();
                if (currentChannels != null)
                {
                    allChannels.AddRange(currentChannels);
                }
            }
            return allChannels;
        }
        #endregion

        public string OnlineCompare()
        {
            string retBuffer = servicesProvider.ExecuteInternalService("OnlineCompare", "");
            IList<String> parameterList = new List<String>();
            // The raw reply is wrapped in a one-element list, the shape that the CompareOnline
            // conversion takes.
            parameterList.Add(retBuffer);
            return fdtDtmDataConvertor.FromPS3ToFdtDtm(parameterList, (Enum)CommunicationFormatId.CompareOnline);
        }
    }
}
