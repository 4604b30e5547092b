/*
 * Connects an FDT container to the kernel's internal services for one DTM, identified by
 * systemTag. Frame calls such as init, config, information, import/export, language and comparison
 * are turned into XML arguments, often through the data convertor. These are sent through
 * servicesProvider, and the XML replies are either parsed for a boolean attribute or reshaped for
 * the frame. Kernel events arrive through OnEvent and go either to the container's IDtmEvents
 * callbacks or to the DtmWrapper's storage state. Device data is fetched lazily by
 * SetDtmDeviceType and cached in fields that GetInformation and the parameter builders reuse.
 * Comparison must run in the order InitCompare, Compare, ReleaseCompare.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Runtime.InteropServices;

using CommonTools.IO;
using Jigfdt.Fdt100;
using TechnologicalKernel.DtmCore;

using TechnologicalKernel.Shared;
using ArchitectureLayer.Services;

namespace TechnologicalKernel
{
    /// <summary>
    /// This class is reconnected on IFdt100 and IDtm100.
    /// </summary>
    class CoreManager : FdtDtmInterfaceManager
    {
        /// <summary>
        /// The convertor created here is always a CoreDtmDataConvertor, which
        /// AppendParametersBuffer relies on when it casts it back. SaveBeforeRelease starts false
        /// and becomes true only through a SaveRequest event whose saveNow attribute is false.
        /// </summary>
        public CoreManager(IFdtContainer fdt, string systemTag, FdtDtmVersion fdtVersion, FilesManager filesManagerToUse, TechnologicalKernel.DtmCore.DtmWrapper dtmWrapper)
            : base(fdt, systemTag, fdtVersion, filesManagerToUse)
        {
            this.fdtDtmDataConvertor =
                new CoreDtmDataConvertor(filesManagerToUse, systemTag);
            this.SaveBeforeRelease = false;
            this.wrapper = dtmWrapper;
        }

        /// <summary>
        /// Set to true by OnEvent when the kernel asks for a save without saveNow.
        /// </summary>
        public bool SaveBeforeRelease
        {
            get { return this.saveBeforeRelease; }
            set { this.saveBeforeRelease = value; }
        }
        #region IFdtDtm100 Implementation

        /// <summary>
        /// Returns false when no services provider has been injected. Otherwise the device type is
        /// converted into a DeviceInfo PS3 buffer and sent as SetDeviceInfo, and the "accepted"
        /// attribute of SetDeviceInfoRet is read from the reply. Any exception along the way is
        /// logged at critical level and gives false; this includes a conversion failure, a service
        /// error, a schema problem, or bool.Parse on a missing or non-boolean attribute.
        /// </summary>
        public bool InitNew(string deviceType)
        {
            if (this.servicesProvider != null)
            {
                List<string> arg = new List<string>();
                arg.Add(deviceType);
                try
                {
                    string xmlStringArg = this.fdtDtmDataConvertor.FromFdtDtmToPS3(arg, (System.Enum)CoreFormatId.DeviceInfo);
                    if (!string.IsNullOrEmpty(xmlStringArg))
                    {
                        string xmlStringRes = SendInternalService("SetDeviceInfo", xmlStringArg);
                        // The schema path is built under the data folder and is used while reading
                        // the reply. The attribute must hold "true" or "false", otherwise
                        // bool.Parse throws and the catch below returns false.
                        string xmlbool = TechnologicalKernel.Shared.CommonTools.GetAttributeValueOfFollowing(this.filesManager, xmlStringRes, Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/SetDeviceInfoRet.xsd"), "SetDeviceInfoRet", "accepted");
                        return bool.Parse(xmlbool);
                    }
                    else
                    {
                        // FromFdtDtmToPS3 returns null when no convertor is registered or the
                        // convertor throws, so an empty buffer here means the conversion failed.
                        CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, "Cannot parse the return value of the 'SetDeviceInfo'");
                        return false;
                    }
                }
                catch (Exception)
                {
                    CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, "Cannot parse the return value of the 'SetDeviceInfo'");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same steps as InitNew, using the UserInfo format, the SetUserInfo service
        /// and the "successed" attribute of SetUserInfoRet. Here an empty conversion result or an
        /// empty reply simply leaves the result false, with nothing logged.
        /// </summary>
        public bool Config(string userInfo)
        {
            bool retVal = false;
            if (this.servicesProvider != null)
            {
                string xmlStringArg;
                List<string> arg = new List<string>();
                arg.Add(userInfo);
                try
                {
                    xmlStringArg = this.fdtDtmDataConvertor.FromFdtDtmToPS3(arg, (System.Enum)CoreFormatId.UserInfo);
                    if (!string.IsNullOrEmpty(xmlStringArg))
                    {
                        string xmlStringRes = SendInternalService("SetUserInfo", xmlStringArg);
                        if (!string.IsNullOrEmpty(xmlStringRes))
                        {
                            string xmlbool = TechnologicalKernel.Shared.CommonTools.GetAttributeValueOfFollowing(this.filesManager, xmlStringRes, Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/SetUserInfoRet.xsd"), "SetUserInfoRet", "successed");
                            retVal = bool.Parse(xmlbool);
                        }
                    }
                }
                catch (Exception)
                {
                    CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, "Cannot parse the return value of the 'SetDeviceInfo'");
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// The container must implement IDtmEvents, because the cast is outside the try and would
        /// throw. Exceptions raised by the container's callback are only written to debug output.
        /// </summary>
        public void PrepareToRelease ()
        {
            IDtmEvents dtmEvents = (IDtmEvents)((object)fdt);
            try
            {
                dtmEvents.OnPreparedToRelease(systemTag);
            }
            catch (System.ExecutionEngineException exc)
            {
                Debug.WriteLine(@"TK:CoreManager:PrepareToRelease " + TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(exc));
            }
            catch (System.Exception exc)
            {
                Debug.WriteLine(@"TK:CoreManager:PrepareToRelease " + TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(exc));
            }
        }

        /// <summary>
        /// Deletion is accepted unconditionally.
        /// </summary>
        public bool PrepareToDelete()
        {
            return true;
        }

        /// <summary>
        /// Builds a single element, for example &lt;ErrorOccuredArgs level="2" message="..."/&gt;
        /// for an error level whose integer value is 2. It then routes this through OnEvent as
        /// KI_ErrorOccured, where GetErrorMessage reads the message back and hands it to the
        /// container's OnErrorMessage.
        /// </summary>
        public void NotifyError(ErrorLevel errorLevel, string errorMessage)
        {
            Debug.WriteLine("NotifyError TK : " + errorMessage);
            XmlDocument outputErrorDoc = new XmlDocument();
            XmlElement e = outputErrorDoc.CreateElement(@"ErrorOccuredArgs");
            outputErrorDoc.AppendChild(e);
            e.SetAttribute(@"level", ((int)errorLevel).ToString());
            e.SetAttribute(@"message", errorMessage);
            this.OnEvent(@"KI_ErrorOccured", outputErrorDoc.InnerXml);
        }

        #region Help
        /// <returns>Information buffer.</returns>
        public string GetInformation()
        {
            // SetDtmDeviceType fills the cached fields first, and then eight values are handed to
            // the DtmInfo convertor in a fixed positional order that the convertor must expect.
            // softwareVersion and supportedFdtVersion stay null unless their setters were called.
            // Only service and XML exceptions are caught here, in which case the result stays
            // empty; a convertor failure gives null.
            string retBuffer = string.Empty;
            try
            {
                SetDtmDeviceType();
                List<string> args = new List<string>();
                args.AddRange(new string[]{
                    softwareVersion,  
                    currentDeviceInfo,
                    currentHelpInfo,
                    currentSupportedDataVersion,
                    currentSupportedLanguages,
                    currentSupportedProtocols,
                    supportedFdtVersion,
                    currentEDSFile});
                retBuffer = this.fdtDtmDataConvertor.FromPS3ToFdtDtm(args, CoreFormatId.DtmInfo);
            }
            catch (TechnologicalKernel.DtmCore.ServiceExecutionException exc)
            {
                CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, exc.Message);
            }
            catch (System.Xml.XmlException exc)
            {
                CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, exc.Message);
            }
            return retBuffer;
        }

        #region IFdtDevice Members

        /// <summary>
        /// Uses the params overload of the convertor with the cached device values in positional
        /// order. Any exception is logged and the method returns an empty string.
        /// </summary>
        public string GetParameters()
        {
            string retVal = string.Empty;
            try
            {
                SetDtmDeviceType();

                retVal = this.fdtDtmDataConvertor.FromPS3ToFdtDtm(CoreFormatId.Parameters, new string[]{   this.currentDeviceInfo
                                                                                                , this.currentSupportedLanguages
                                                                                                , this.currentSupportedProtocols
                                                                                                , this.currentDeviceInfo });
            }
            catch (Exception exc)
            {
                CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, exc.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Writes straight into the caller's writer rather than returning a new buffer. Exceptions
        /// from SetDtmDeviceType or the convertor are not caught here and reach the caller.
        /// </summary>
        public string AppendParametersBuffer(XmlWriter outputWriter)
        {
            CoreDtmDataConvertor converter = (CoreDtmDataConvertor)this.fdtDtmDataConvertor;
            SetDtmDeviceType();
            return converter.AppendFdtDtmParameters(outputWriter, currentDeviceInfo, currentSupportedLanguages, currentSupportedProtocols, currentHelpInfo, currentDeviceInfo, currentEDSFile);
        }
        #endregion

        #region Externals

        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region EventsFromTheKernel

        /// <summary>
        /// Dispatches kernel events by id, and any id without a case throws
        /// NotImplementedException, so every event the kernel raises must be listed here. The
        /// container must implement IDtmEvents for the cast on the next line.
        /// </summary>
        public override void OnEvent(string eventId, string eventArgs)
        {
            IDtmEvents dtmEvents = (IDtmEvents)((object)fdt);
            switch (eventId)
            {
                case @"OnProgress":
                        // The reader is positioned on the OnProgress element. A missing percent
                        // leaves the value at 0, while a non-numeric percent or one above 32767
                        // makes short.Parse throw, and that throw is outside the try.
                        XmlReader reader = Tools.Xml.Reading.CreateXmlReader(eventArgs, true, true, true);
                        reader.ReadToFollowing("OnProgress");
                        string percent = reader.GetAttribute("percent");
                        short value = 0;
                        bool cancel = false;

                        if (!string.IsNullOrEmpty(percent))
                        {
                            value = short.Parse(percent);
                            if (value != 100)
                                cancel = true;
                        }

                        string title =  reader.GetAttribute("title");

                        try
                        {
                            dtmEvents.OnProgress(this.systemTag, title, value, cancel);
                        }
                        catch (System.ExecutionEngineException exc)
                        {
                            Debug.WriteLine(@"TK:CoreManager:OnProgress " + TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(exc));
                        }
                        catch (System.Exception exc)
                        {
                            Debug.WriteLine(@"TK:CoreManager:OnProgress " + TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(exc));
                        }
                    break;

                case "SaveRequest":
                    #region SaveRequest
                    XmlReader tmpReader = Tools.Xml.Reading.CreateXmlReader(eventArgs, true, true, true);
                    tmpReader.ReadToFollowing("SaveRequest");
                    // saveNow is mandatory: bool.Parse throws when the attribute is missing.
                    bool saveNow = bool.Parse(tmpReader.GetAttribute("saveNow"));
                    if (saveNow)
                    {
                        // An immediate save proceeds only when the wrapper is neither uploading
                        // nor translating and its storage is Persistent. In that case the state is
                        // flipped to Transient and OnParameterChanged is raised; otherwise the
                        // request is recorded in saveRequestNeeded.
                        bool saved = (!wrapper.uploading && !wrapper.translating && wrapper.CurrentStorageState == DtmCore.StorageState.Persistent);
                        if (saved)
                        {
                            Debug.WriteLine("fdt.SaveRequest ...");
                            wrapper.CurrentStorageState = DtmCore.StorageState.Transient;
                            wrapper.CallOnParameterChanged();
                        }
                        else
                            wrapper.saveRequestNeeded = true;
                    }
                    else
                        this.SaveBeforeRelease = true;
                    #endregion
                    break;

                case "OnParameterChanged":
                    // Parameter-change notices are suppressed while the wrapper is in its
                    // prepare-to-release communication. Otherwise the storage becomes Transient
                    // before the frame is notified.
                    if (!this.wrapper.IsInPrepareToReleaseCommunication)
                    {
                        this.wrapper.CurrentStorageState = StorageState.Transient;
                        this.wrapper.CallOnParameterChanged();
                    }
                    else
                        System.Diagnostics.Debug.WriteLine("fdt.OnParameterChanged canceled!");
                    break;

                case "KI_ErrorOccured":
                    #region KI_ErrorOccured

                    // Extracted before logging; the message may be null if the buffer lacks
                    // ErrorOccuredArgs or its message attribute.
                    string errorMessage = GetErrorMessage(eventArgs);

                    if (!string.IsNullOrEmpty(eventArgs))
                    {
                        System.Diagnostics.Debug.WriteLine(eventArgs);
                        Debug.Flush();
                    }
                    try
                    {
                        dtmEvents.OnErrorMessage(this.systemTag, errorMessage);
                    }
                    catch (System.ExecutionEngineException exc)
                    {
                        Debug.WriteLine("TK:CoreManager:OnEvent OnErrorMessage" + TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(exc));
                    }
                    catch (System.Exception exc)
                    {
                        Debug.WriteLine("TK:CoreManager:OnEvent OnErrorMessage" + TechnologicalKernel.Shared.CommonTools.GetExceptionMessage(exc));
                    }
                    #endregion
                    break;
                default:
                    throw new System.NotImplementedException("The '" + eventId + "' is not managed.");
            }
        }

        #endregion

        #endregion

        #endregion


        #region Methods used by the wrapper
        /// <summary>
        /// Returns the message attribute of the first ErrorOccuredArgs element, or null when either
        /// is absent. The asserts act only in debug builds and do not stop a null from being
        /// returned.
        /// </summary>
        private string GetErrorMessage(string xmlError)
        {
            string message = null;
            Debug.Assert(xmlError != null, "NotifyError called with an emtpy error message ...");
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(xmlError, true, true, true);
            bool cont = reader.ReadToFollowing("ErrorOccuredArgs");
            if (cont)
            {
                message = reader.GetAttribute("message");
            }
            Debug.Assert(message != null);
            return message;
        }

        /// <summary>
        /// Despite its name this only writes the level and message to debug output and returns
        /// normally, so each caller sets its own failure value afterwards.
        /// </summary>
        public static void _ThrowError(int errorLevel, string message)
        {
            Debug.WriteLine(@"Error level : " + errorLevel + ". " + message);
        }

        public void SetSupportedFdtDtmVersion(string fdtVersion)
        {
            this.supportedFdtVersion = fdtVersion;
        }

        public void SetSoftwareVersion(string versionInformation)
        {
            this.softwareVersion = versionInformation;
        }

        /// <summary>
        /// Combines the title, softwareVersion and the raw reply of the GetDocumentation service
        /// into the DtmDocumentation format. A service that replies with an Error element raises
        /// ServiceExecutionException; that exception and malformed XML are logged, and the method
        /// then returns an empty string.
        /// </summary>
        public string GetDocumentation(string documentationTitle)
        {
            string retBuffer = string.Empty;
            try
            {
                List<string> args = new List<string>();
                args.AddRange(new string[]{
                        documentationTitle,  
                        softwareVersion, 
                        ExecuteInternalServiceInThreadOfFDT("GetDocumentation", string.Empty, false)});

                retBuffer = this.fdtDtmDataConvertor.FromPS3ToFdtDtm(args,CoreFormatId.DtmDocumentation);
            }
            catch (TechnologicalKernel.DtmCore.ServiceExecutionException exc)
            {
                CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, exc.Message);
            }
            catch (System.Xml.XmlException exc)
            {
                CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, exc.Message);
            }
            return retBuffer;
        }
        #endregion

        #region Internal services management

        /// <summary>
        /// Sends the request through SendInternalService and then scans the reply for an Error
        /// element. If one is found, a ServiceExecutionException carrying its type attribute is
        /// thrown; it is not caught by the XmlException handler, so it reaches the caller.
        /// Malformed reply XML is rethrown as an XmlException naming the service. A null or empty
        /// reply skips the check and is returned unchanged, and canReturnNull only controls a debug
        /// assert.
        /// </summary>
        private string ExecuteInternalService(string serviceId, string arguments, bool canReturnNull)
        {
            string outputBuffer = SendInternalService(serviceId, arguments);
            try
            {
                if (!string.IsNullOrEmpty(outputBuffer))
                {
                    XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(this.filesManager, outputBuffer, true, true, true);
                    bool cont = reader.ReadToFollowing("Error");
                    if (cont)
                    {
                        string errorType = reader.GetAttribute("type");
                        throw new TechnologicalKernel.DtmCore.ServiceExecutionException(@"Error type = "
                            + errorType + "' while executing the service '" + serviceId + "'.");
                    }
                }
            }
            catch (XmlException exc)
            {
                throw new XmlException(@"The service '" + serviceId + "' returned value is not consistent."
                    + " Details : \"" + exc.Message + "\".");
            }
            if (!canReturnNull)
                Debug.Assert(outputBuffer != null);
            return outputBuffer;
        }


        /// <summary>
        /// Applies the same Error-element and XML checks as ExecuteInternalService, but calls
        /// servicesProvider.ExecuteInternalService directly instead of going through
        /// SendInternalService.
        /// </summary>
        private string ExecuteInternalServiceInThreadOfFDT(string serviceId, string arguments, bool canReturnNull)
        {
            string outputBuffer = this.servicesProvider.ExecuteInternalService(serviceId, arguments);
            try
            {
                if (!string.IsNullOrEmpty(outputBuffer))
                {
                    XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(this.filesManager, outputBuffer, true, true, true);
                    bool cont = reader.ReadToFollowing("Error");
                    if (cont)
                    {
                        string errorType = reader.GetAttribute("type");
                        throw new TechnologicalKernel.DtmCore.ServiceExecutionException(@"Error type = "
                            + errorType + "' while executing the service '" + serviceId + "'.");
                    }
                }
            }
            catch (XmlException exc)
            {
                throw new XmlException(@"The service '" + serviceId + "' returned value is not consistent."
                    + " Details : \"" + exc.Message + "\".");
            }
            if (!canReturnNull)
                Debug.Assert(outputBuffer != null);
            return outputBuffer;
        }
        #endregion

        #region Dtm device type
        /// <summary>
        /// Each field is fetched only while it is null, so a service is asked again only if it
        /// previously returned null; an empty string stays cached. Exceptions from
        /// ExecuteInternalService propagate to the caller.
        /// </summary>
        private void SetDtmDeviceType()
        {
            if (this.currentDeviceInfo == null)
                this.currentDeviceInfo = ExecuteInternalService("GetDeviceInfo", null, false);

            if (this.currentHelpInfo == null)
                this.currentHelpInfo = ExecuteInternalService("GetHelpInfo", null, false);

            if (this.currentSupportedDataVersion == null)
                this.currentSupportedDataVersion = ExecuteInternalService("GetSupportedDataVersion", null, false);

            if (this.currentSupportedLanguages == null)
                this.currentSupportedLanguages = ExecuteInternalService("GetSupportedLanguages", null, false);

            if (this.currentSupportedProtocols == null)
            {
                this.currentSupportedProtocols = ExecuteInternalService("GetSupportedProtocols", null, false);
                Trace.WriteLine("IDtmSingleInstanceDataAccess : currentSupportedProtocols " + this.currentSupportedProtocols);
            }
        }

        #endregion

        /// <summary>
        /// The data must be well-formed XML, since LoadXml throws otherwise; with XmlResolver set
        /// to null, no external resources are resolved while loading. A root that is not ImportArg
        /// is wrapped, so "&lt;Data/&gt;" with format "X" becomes an ImportArg element with
        /// formatId="X" containing &lt;Data/&gt;. Data that is already wrapped is sent as-is and
        /// importFormat is ignored. The reply's "success" attribute on ImportRet must parse as a
        /// boolean.
        /// </summary>
        public bool Import(string dataToImport, string importFormat)
        {
            string dataToImportSave = dataToImport;
            StringBuilder wrappedData = new StringBuilder();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(dataToImport);

            if (doc.DocumentElement != null)
            {
                
                // if it's not already wrapped
                if (doc.DocumentElement.Name != "ImportArg")
                {
                    XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, wrappedData);
                    Tools.Xml.Writing.StartBuffer(writer, "ImportArg", null);
                    writer.WriteAttributeString(IMPORT_EXPORT_FORMATID_ARGS, importFormat);
                    writer.WriteRaw(doc.DocumentElement.OuterXml);
                    Tools.Xml.Writing.CloseBuffer(writer);
                }
                else
                    wrappedData = new StringBuilder(dataToImport);
            }


            // The bool argument false only adds a debug assert that the reply is not null.
            string xmlResult = ExecuteInternalServiceInThreadOfFDT("Import", wrappedData.ToString(), false);

            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(xmlResult, true, true, true);
            reader.ReadToFollowing("ImportRet");
            string success = reader.GetAttribute("success");
            reader.Close();
            return bool.Parse(success);
        }

        /// <summary>
        /// Reads the whole stream as UTF-8 and wraps it exactly as Import does. It then asks the
        /// GetImportExportFormat service, stores the answer in importFormat through the ref
        /// parameter, and returns the raw text, neither wrapped nor decompressed.
        /// </summary>
        public string GetImportFormat(UCOMIStream stream, ref string importFormat)
        {
            string dataToImport = GetDataToImport(stream, importFormat);
            StringBuilder wrappedData = new StringBuilder();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(dataToImport);

            if (doc.DocumentElement != null)
            {
                // if it's not already wrapped
                if (doc.DocumentElement.Name != "ImportArg")
                {
                    XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, wrappedData);
                    Tools.Xml.Writing.StartBuffer(writer, "ImportArg", null);
                    writer.WriteAttributeString(IMPORT_EXPORT_FORMATID_ARGS, importFormat);
                    writer.WriteRaw(doc.DocumentElement.OuterXml);
                    Tools.Xml.Writing.CloseBuffer(writer);
                }
                else
                    wrappedData = new StringBuilder(dataToImport);

                // It is there to manage FDT release bug obsolete if fixed
                if (doc.DocumentElement.FirstChild.Name == "ZippedSavedData")
                {
                    // The whole wrapped buffer string, not just the child element, is passed to
                    // FilesManager.Decompress before the service call.
                    wrappedData = new StringBuilder(CommonTools.IO.FilesManager.Decompress(wrappedData.ToString()));
                }
            }

            string xmlResult = ExecuteInternalServiceInThreadOfFDT("GetImportExportFormat", wrappedData.ToString(), false);

            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(xmlResult, true, true, true);
            reader.ReadToFollowing("ImportFormat");
            importFormat = reader.GetAttribute("success");
            reader.Close();
            return dataToImport;
        }

        /// <summary>
        /// Sizes a byte array from the stream's Stat result and reads the stream in one call from
        /// its current position, then decodes the bytes as UTF-8.
        /// </summary>
        public static string GetDataToImport(UCOMIStream stream, string importFormat)
        {
            System.Runtime.InteropServices.STATSTG stats;
            // Flag 1 is STATFLAG_NONAME, so Stat returns no name string that would need freeing.
            stream.Stat(out stats, 1);
            long longNbOfBytes = stats.cbSize;
            byte[] bytes = new byte[longNbOfBytes];
            unsafe
            {
                ulong tmpRead = 0;
                // The bytes-read out-pointer points at a stack local, which stays valid for the
                // Read call inside this unsafe block.
                ulong* pRead = &tmpRead;
                IntPtr intRead = new IntPtr(pRead);

                // Copy data into a byte array.
                stream.Read(bytes, (int)longNbOfBytes, intRead);
            }

            // Interprets the bytes in the array.
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Returns true once the kernel reports success and the data is written to the stream.
        /// A failure while writing to the stream is logged and gives false.
        /// </summary>
        public bool Export(UCOMIStream stream, string fileFormat)
        {
            StringBuilder args = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, args);
            Tools.Xml.Writing.StartBuffer(writer, "ExportArg", null);
            writer.WriteAttributeString(IMPORT_EXPORT_FORMATID_ARGS, fileFormat);
            Tools.Xml.Writing.CloseBuffer(writer);

            // Builds an empty ExportArg element carrying only the formatId attribute, for example
            // <ExportArg formatId="X"/>. A reply whose ExportRet lacks "success" makes bool.Parse
            // throw before the try is reached.
            string xmlResult = ExecuteInternalService("Export", args.ToString(), false);

            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(xmlResult, true, true, true);
            reader.ReadToFollowing("ExportRet");
            string success = reader.GetAttribute("success");
            if (bool.Parse(success))
            {
                // ReadInnerXml returns the markup inside ExportRet, so the stream receives the
                // exported content without the ExportRet wrapper.
                string exportData = reader.ReadInnerXml();
                try
                {
                    byte[] bytesToSave = System.Text.Encoding.UTF8.GetBytes(exportData);
                    stream.Write(bytesToSave, bytesToSave.Length, IntPtr.Zero);
                }
                catch (System.Exception exc) { Debug.WriteLine(exc.Message + " / " + exc.StackTrace); return false; }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Sends the language id as decimal text, for example 1033 becomes languageId="1033". An
        /// empty reply gives false, and otherwise the "accepted" attribute of SetCurrentLanguageRet
        /// must parse as a boolean.
        /// </summary>
        public bool SetLanguage(int languageId)
        {
            bool success = false;
            StringBuilder args = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, args);
            Tools.Xml.Writing.StartBuffer(writer, "SetCurrentLanguageArgs", null);
            writer.WriteAttributeString("languageId", languageId.ToString());
            Tools.Xml.Writing.CloseBuffer(writer);
            string xmlResult = this.ExecuteInternalService("SetCurrentLanguage", args.ToString(), false);
            if (!string.IsNullOrEmpty(xmlResult))
            {
                XmlReader reader = Tools.Xml.Reading.CreateXmlReader(xmlResult, true, true, true);
                Tools.Xml.Reading.ReadToMandatoryElement(reader, "SetCurrentLanguageRet");
                string retVal = reader.GetAttribute("accepted");
                success = bool.Parse(retVal);
            }
            return success;
        }

        /// <summary>
        /// Looks up the other DTM by its system tag through the container's topology and stores it
        /// with its tag for Compare and ReleaseCompare. Returns false when there is no container,
        /// the container is not an IFdtTopology, or no DTM is found for the tag.
        /// </summary>
        public bool InitCompare(string toCompareSystemTag)
        {
            bool success = false;
            if (this.fdt != null)
            {
                IFdtTopology topo = this.FdtTopology;
                if (topo != null)
                {
                    this.dtmToCompare = topo.GetDtmForSystemTag(toCompareSystemTag);
                    if (this.dtmToCompare != null)
                    {
                        this.dtmToCompareSystemTag = toCompareSystemTag;
                        success = true;
                    }
                }
            }
            return success;
        }

        private IDtm dtmToCompare = null;
        private string dtmToCompareSystemTag = null;
        /// <summary>
        /// The container is cast with "as", so a container that is not a topology yields null. A
        /// null result is not kept, and the cast is retried on each access.
        /// </summary>
        private IFdtTopology FdtTopology
        {
            get
            {
                if (this.fdtTopology == null)
                    this.fdtTopology = this.fdt as IFdtTopology;
                return fdtTopology;}
        }
        private IFdtTopology fdtTopology = null;

        /// <summary>
        /// Requires a prior successful InitCompare and a compared DTM that implements
        /// IComparableDtm; otherwise the result is false. Its data is sent to CompareInstanceData,
        /// and because TryParse is used, only a "true" reply, in any letter case, gives true.
        /// </summary>
        public bool Compare()
        {
            bool success = false;
            if (this.dtmToCompare != null)
            {
                IComparableDtm iComparable = dtmToCompare as IComparableDtm;
                if(iComparable != null)
                {
                    string data = iComparable.GetDataToCompare(); 
                    string retVal = this.servicesProvider.ExecuteInternalService("CompareInstanceData", data);
                    bool.TryParse(retVal, out success);
                }
            }
            return success;
        }

        /// <summary>
        /// Releases the compared DTM through the topology and clears the reference, so a later
        /// Compare returns false until InitCompare runs again. dtmToCompareSystemTag keeps its
        /// value.
        /// </summary>
        public bool ReleaseCompare()
        {
            bool success = false;
            if(dtmToCompare != null)
            {
                IFdtTopology topo = this.FdtTopology;
                if (topo != null)
                {
                    success = true;
                    topo.ReleaseDtmForSystemTag(this.dtmToCompareSystemTag);
                    dtmToCompare = null;
                }
            }
            return success;
        }

        /// <summary>
        /// Attribute name shared by the ImportArg and ExportArg wrappers.
        /// </summary>
        private const string IMPORT_EXPORT_FORMATID_ARGS = "formatId";
        private bool saveBeforeRelease;
        private TechnologicalKernel.DtmCore.DtmWrapper wrapper;
        private string supportedFdtVersion;
        private string softwareVersion;

        /// <summary>
        /// Cache filled lazily by SetDtmDeviceType and reused by the information and parameter
        /// builders.
        /// </summary>
        private string currentDeviceInfo;
        private string currentHelpInfo;
        private string currentSupportedDataVersion;
        private string currentSupportedLanguages;
        private string currentSupportedProtocols;
        private string currentEDSFile;


        /// <summary>
        /// Asks IsProcessDataModified and parses the reply with TryParse, so a missing provider or
        /// an unparseable reply counts as not modified. In the notification, the two process-image
        /// flags follow that answer, InternalParameterChange is always true and the other flags are
        /// always false. For example, a reply of "True" sets ProcessImagesizeChange and
        /// ProcessImageLayoutChange to "true".
        /// </summary>
        public string GetLastModification()
        {
            bool isModificationOfProcessData = false;
            if (this.servicesProvider != null)
            {
                string outputBuffer;
                outputBuffer = this.servicesProvider.ExecuteInternalService("IsProcessDataModified", "");
                bool.TryParse(outputBuffer, out isModificationOfProcessData);
            }

            StringBuilder outBuffer = new StringBuilder();

            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, outBuffer);
            Tools.Xml.Writing.StartBuffer(writer, "CetControlModificationNotification", null);
            writer.WriteStartElement("Modificationtype");
            writer.WriteAttributeString("dtmId", this.systemTag);
                writer.WriteStartElement("IoVariableTagRename");
                writer.WriteAttributeString("value", "false");
                writer.WriteEndElement();
                writer.WriteStartElement("IoVariableLayoutChange");
                writer.WriteAttributeString("value", "false");
                writer.WriteEndElement();
                writer.WriteStartElement("ProcessImagesizeChange");
                writer.WriteAttributeString("value", isModificationOfProcessData?"true":"false");
                writer.WriteEndElement();
                writer.WriteStartElement("ProcessImageLayoutChange");
                writer.WriteAttributeString("value", isModificationOfProcessData?"true":"false");
                writer.WriteEndElement();
                writer.WriteStartElement("ConfigurationParameterChange");
                writer.WriteAttributeString("value", "false");
                writer.WriteEndElement();
                writer.WriteStartElement("InternalParameterChange");
                writer.WriteAttributeString("value", "true");
                writer.WriteEndElement();
            writer.WriteEndElement();
            Tools.Xml.Writing.CloseBuffer(writer);

            return outBuffer.ToString();
        }
    }
}
