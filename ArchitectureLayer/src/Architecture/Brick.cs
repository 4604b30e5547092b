/*
 * Implements the element hooks for a concrete building block by scanning its own fields with
 * reflection. On load, public fields marked ProvidedPort are published to the owner, public fields
 * marked ConsumedPort are recorded and announced, and non-public instance fields marked
 * ProvidedInformation or ProvidedService are registered with the kernel managers. SetConsumedPort
 * later writes a bound port into its field, subscribes to that port's Initialized and Releasing
 * events, and collects the port owners that must be initialized first. Saved data is checked,
 * passed through any version converters, and then handed to LoadingData. Release undoes every
 * registration in a fixed order. CheckAndUpdateModuleId builds an XmlReader over a file with its
 * {moduleId} placeholder replaced, using an isolated-storage copy or an in-memory string.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Architecture.Shared;
using System.Xml.Schema;
using Tools.Xml;
using System.IO.IsolatedStorage;
using System.IO;
using System.Diagnostics;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Brick classes are the base element of an architecture. 
    /// </summary>
    public abstract class Brick : ArchitectureElement
    {
        /// <summary>
        /// Keyed by published port id; Dictionary.Add throws if two fields publish the same id.
        /// </summary>
        protected Dictionary<string, IFunctionalPort> providedPorts = new Dictionary<string, IFunctionalPort>();

        /// <summary>
        /// Keyed by consumed port id and filled during RegisterFunctionalPorts; SetConsumedPort
        /// accepts only ids found here.
        /// </summary>
        protected Dictionary<string, ConsumedPortInformation> consumedPortInformations = new Dictionary<string, ConsumedPortInformation> ();

        /// <summary>
        /// Owners of bound consumed ports whose attribute requires initialization, with each owner
        /// listed once; PrepareToInitialize passes this list to the modules manager.
        /// </summary>
        private readonly List<IArchitectureElement> architectureElementsToInitializeBefore = new List<IArchitectureElement>();


        #region _WRONG_BEHAVIORS_

        #region _EXCEPTION_MESSAGES_
        private const string _EXCEPTION_BRICKDATA_CORRUPTED = "BrickData corrupted (%1)";
        private const string _EXCEPTION_WRONG_BRICKDATA = "Wrong BrickData name (%1 instead of %2)";

        private const string _EXCEPTION_BRICKDATA_VERSION_TOO_BIG = "BrickData version (%1) is greater than the  supported version(%2)";
        private const string _EXCEPTION_CONVERSION_CANCELED = "BrickData : canceled conversion from version %1 to version %2 (%3)";
        private const string _EXCEPTION_UNKNOWN_CONSUMED_PORT = "Brick (%1) does not require port %2";
        private const string _EXCEPTION_FATAL_LINK_ERROR = "Brick (%1) fatal link set on %2 (%3)";
        #endregion
        #endregion

        #region _ATTRIBUTES_NAMES_
        public const string _BRICKDATA_ELEMENT_NAME = "BrickData";

        public const string _BRICKDATA_BRICKID_ATTRIBUTE_NAME = "brickId";

        public const string _BRICKDATA_VERSION_ATTRIBUTE_NAME = "version";
        #endregion


        #region _DYNAMIC_TAGS_

        /// <summary>
        /// Replaced as plain text in every line of the file, wherever it appears.
        /// </summary>
        private const string _ModuleIdDynamicTag = "{moduleId}";

        #endregion

        #region _ATTRIBUTES_NAMES_

        /// <summary>
        /// Read from the first start element that has attributes; it decides whether the
        /// placeholder gets replaced.
        /// </summary>
        private const string _ReplaceModuleId = "replaceModuleId";

        #endregion



        /// <summary>
        /// Runs first in OnLoad. It must assign every ProvidedPort field, because
        /// RegisterFunctionalPorts then throws on any such field that is still null.
        /// </summary>
        protected abstract void Loading(XmlDocument architectureElementConfiguration);
        protected abstract void Initializing();
        protected abstract void LoadingData(XmlElement dataElement);
        protected abstract void Releasing();
        protected abstract void Saving(XmlElement savedDataElement);
        /// <summary>
        /// Called from FunctionalPort_Releasing before the field bound to that port is cleared.
        /// </summary>
        protected abstract void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort);
        /// <summary>
        /// Called for each consumed id bound to a port when that port reports it is initialized,
        /// which can happen at the moment of subscribing.
        /// </summary>
        protected abstract void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort);

        protected abstract void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations);
        protected abstract void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList);
        protected abstract void RemoteDomainRemoved(string removedRemoteDomainId);


        /// <summary>
        /// Loading must come first because each registration step reads field values that Loading
        /// assigns.
        /// </summary>
        protected override void OnLoad(XmlDocument architectureElementConfiguration)
        {
            Loading(architectureElementConfiguration);
            RegisterFunctionalPorts();
            RegisterInformations();
            RegisterServices();
        }

        /// <summary>
        /// Type.GetFields() with no flags returns public fields only, so port attributes on
        /// non-public fields are ignored. A field with both attributes is treated only as a
        /// provided port.
        /// </summary>
        private void RegisterFunctionalPorts()
        {
            FieldInfo[] infos = this.GetType().GetFields();

            foreach (FieldInfo currentInfo in infos)
            {
                object[] providedArchitectureElementAttibutes = currentInfo.GetCustomAttributes(typeof(ProvidedPort), true);
                object[] requiredArchitectureElementAttibutes = currentInfo.GetCustomAttributes(typeof(ConsumedPort), true);
                if (providedArchitectureElementAttibutes.Length > 0)
                {
                    // Extract the functionnal port
                    IFunctionalPort functionalPort;
                    ProvidedPort providedPortAttribute;
                    try
                    {
                        providedPortAttribute = (ProvidedPort)providedArchitectureElementAttibutes[0];
                        // Reads the field's value by name; a value that does not implement
                        // IFunctionalPort fails the cast and is rethrown with the field name.
                        functionalPort = (IFunctionalPort)GetType().InvokeMember(currentInfo.Name, BindingFlags.GetField, null, this, new object[] { });
                    }
                    catch (InvalidCastException)
                    {
                        throw new InvalidCastException("Provided port of field '" + currentInfo.Name +
                                                        "' does not implement :" + typeof(IFunctionalPort));
                    }

                    if (functionalPort == null)
                    {
                        throw new NullReferenceException("Provided port of attribute'" + currentInfo.Name +
                                                            "' has not been instanciated in the Loading method.");
                    }

                    // The port's Id is overwritten with the id published in the attribute before
                    // the port is stored and registered with the owner under this brick's id.
                    functionalPort.Id = providedPortAttribute.PublishedPortId;
                    providedPorts.Add(providedPortAttribute.PublishedPortId, functionalPort);

                    elementOwner.RegisterProvidedPort(id, providedPortAttribute.PublishedPortId, functionalPort);
                }
                else if (requiredArchitectureElementAttibutes.Length > 0)
                {
                    ConsumedPort consumedPortAttribute = (ConsumedPort)requiredArchitectureElementAttibutes[0];
                    ConsumedPortInformation consumedPortInformation = new ConsumedPortInformation (consumedPortAttribute, currentInfo);

                    consumedPortInformations.Add (consumedPortInformation.PortId, consumedPortInformation);

                    // The owner receives the field's declared type, which is the same type
                    // ConsumedPortInformation stores as PortType.
                    elementOwner.RegisterConsumedPort(id, consumedPortInformation.PortId, currentInfo.FieldType );
                }
            }
        }

        /// <summary>
        /// Initializing runs before the provided ports are initialized, so handlers on those ports
        /// fire only after the brick's own setup.
        /// </summary>
        protected override void OnInitialize()
        {
            Initializing();
            foreach (IFunctionalPort currentFonctionalPort in this.providedPorts.Values)
            {
                currentFonctionalPort.Initialize();
            }
        }

        protected override void OnPostInitialize()
        {
            PostInitializing();
        }

        protected override void OnPostLoadData()
        {
            PostLoading();
        }

        protected virtual void PostInitializing()
        {
        }
        protected virtual void PostLoading()
        {
        }

        /// <summary>
        /// Only non-public instance fields are scanned here, unlike the public scan used for ports.
        /// The value is checked against three service kinds; a null value or any other type matches
        /// none of the checks and is skipped.
        /// </summary>
        private void RegisterServices()
        {
            FieldInfo[] infos = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (FieldInfo currentInfo in infos)
            {
                object[] providedArchitectureElementAttibutes = currentInfo.GetCustomAttributes(typeof(ProvidedService), true);
                if (providedArchitectureElementAttibutes.Length > 0)
                {
                    Services.Service service = currentInfo.GetValue(this) as Services.Service;
                    if (typeof(Services.SynchronousService).IsInstanceOfType(service))
                    {
                        kernel.ServicesManager.RegisterSynchronousService((Services.SynchronousService)service);
                    }
                    else if (typeof(Services.AsynchronousService).IsInstanceOfType(service))
                    {
                        kernel.ServicesManager.RegisterAsynchronousService((Services.AsynchronousService)service);
                    }
                    else if (typeof(Services.GraphicalService).IsInstanceOfType(service))
                    {
                        kernel.ServicesManager.RegisterGraphicalService((Services.GraphicalService)service);
                    }
                }
            }
        }

        /// <summary>
        /// Notifications stay off while the fields are registered one after another, and are turned
        /// back on once the scan ends.
        /// </summary>
        private void RegisterInformations()
        {
            // Register informations
            kernel.InformationsManager.AllowNotifications(false);

            FieldInfo[] infos = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (FieldInfo currentInfo in infos)
            {
                object[] providedArchitectureElementAttibutes = currentInfo.GetCustomAttributes(typeof(ProvidedInformation), true);

                if (providedArchitectureElementAttibutes.Length > 0)
                {
                    Informations.Information info = currentInfo.GetValue(this) as Informations.Information;
                    kernel.InformationsManager.RegisterInformation(info);
                }
            }
            kernel.InformationsManager.AllowNotifications(true);
        }


        private void UnregisterServices()
        {
            kernel.ServicesManager.UnregisterServices(this);
        }

        private void UnregisterInformations()
        {
            kernel.InformationsManager.UnregisterInformations(this);
        }

        /// <summary>
        /// The saved element must be named BrickData and carry a brickId equal to this id, or an
        /// exception is thrown. If the compatibility check fails, nothing is thrown and LoadingData
        /// is never called; the errors go only to the owner. Otherwise the converters are applied
        /// in the order GetConverters returns them, and LoadingData receives the last element
        /// produced, or the original element when there are no converters.
        /// </summary>
        override protected void OnLoadData(XmlElement brickSavedData)
        {
            if (brickSavedData == null)
            {
                throw new XmlSchemaValidationException(_EXCEPTION_BRICKDATA_CORRUPTED.Replace("%1", "null"));
            }

            if (!brickSavedData.Name.Equals(_BRICKDATA_ELEMENT_NAME))
            {
                throw new XmlSchemaValidationException(_EXCEPTION_BRICKDATA_CORRUPTED.Replace("%1", brickSavedData.OuterXml));
            }

            string currentId = XmlUtils.GetSafeAttribute(brickSavedData, _BRICKDATA_BRICKID_ATTRIBUTE_NAME);
            if (!currentId.Equals(id))
            {
                throw new Exception(_EXCEPTION_WRONG_BRICKDATA.Replace("%1", currentId).Replace("%2", id));
            }

            bool compatible = CheckDataCompatibility(brickSavedData);

            if (compatible)
            {
                // Chosen by the saved compatibility version. For example, with converters 1.0→1.1
                // and 1.1→2.0 from saved 1.0, two new elements are made and LoadingData gets the
                // one stamped 2.0.
                List<SerializationConverterInformation> converters = converterInformations.GetConverters(SavedCompatibilityVersion);

                XmlElement referenceXmlElement = brickSavedData;

                foreach (SerializationConverterInformation convInfo in converters)
                {
                    // Create a new Xml element in case we need to convert it into another version
                    XmlElement newXmlElement = referenceXmlElement;
                    // Each conversion step writes into a fresh BrickData element appended to the
                    // parent of the previous one, so the earlier elements stay in the document.
                    // The saved element therefore needs a parent node.
                    referenceXmlElement = brickSavedData.OwnerDocument.CreateElement(_BRICKDATA_ELEMENT_NAME);
                    newXmlElement.ParentNode.AppendChild(referenceXmlElement);
                    referenceXmlElement.SetAttribute(_BRICKDATA_VERSION_ATTRIBUTE_NAME, convInfo.ToVersion.ToString());
                    referenceXmlElement.SetAttribute(_BRICKDATA_BRICKID_ATTRIBUTE_NAME, id);

                    ISerializationConverter conv = convInfo.LoadConverter();
                    try
                    {
                        // Any converter exception is replaced by one naming the from and to
                        // versions and the message; the original exception is not attached as the
                        // inner exception.
                        conv.Convert(newXmlElement, referenceXmlElement, kernel);
                    }
                    catch (Exception e)
                    {
                        // Unable to convert
                        throw new Exception(_EXCEPTION_CONVERSION_CANCELED.Replace("%1", convInfo.FromVersion.ToString()).Replace("%2", convInfo.ToVersion.ToString()).Replace("%3", e.Message));
                    }
                }

                LoadingData(referenceXmlElement);
            }
        }

        /// <summary>
        /// The list holds only ports bound so far, so SetConsumedPort calls must come before this
        /// for the dependencies to be complete.
        /// </summary>
        public override void PrepareToInitialize()
        {
            kernel.ModulesManager.RegisterInitializationDependencies(this, architectureElementsToInitializeBefore);
        }

        /// <summary>
        /// Releasing runs first, while ports and registrations are still live. Then the port events
        /// are unsubscribed, the dependencies, informations, information subscriptions, services
        /// and element registration are removed, and the local collections are cleared. This runs
        /// inside PrepareToRelease, before the kernel and owner are dropped, and these calls depend
        /// on both.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            Releasing();

            UnsubscribeOnFunctionalPorts();

            kernel.ModulesManager.UnregisterInitializationDependencies(this);

            UnregisterInformations();
            UnsubscribeInformationChanges();
            UnregisterServices();

            kernel.ElementsProvider.UnregisterElement(FullId);

            providedPorts.Clear();
            consumedPortInformations.Clear();

            architectureElementsToInitializeBefore.Clear();
        }

        private void UnsubscribeOnFunctionalPorts()
        {
            // Only consumed ports that are currently bound have handlers to remove.
            foreach (ConsumedPortInformation current in this.consumedPortInformations.Values)
            {
                IFunctionalPort functionalPort = current.ConsumedPort;
                if (functionalPort != null)
                {
                    current.ConsumedPort.Initialized -= FunctionalPort_Initialized;
                    current.ConsumedPort.Releasing -= FunctionalPort_Releasing;
                }
            }
        }

        private void UnsubscribeInformationChanges()
        {
            kernel.InformationsManager.UnsubscribeInformationChanges(this);
        }


        /// <summary>
        /// Writes a BrickData child with brickId, version and compatibilityVersion, which are the
        /// attributes OnLoadData and CheckDataCompatibility later read. It is appended before
        /// Saving runs, so the hook writes into an element that is already in the document.
        /// </summary>
        public override void Save(XmlElement parentData)
        {
            XmlElement element = parentData.OwnerDocument.CreateElement(_BRICKDATA_ELEMENT_NAME);
            element.SetAttribute(_BRICKDATA_BRICKID_ATTRIBUTE_NAME, id);
            element.SetAttribute(_ELEMENT_VERSION_ATTRIBUTE_NAME, elementVersion.ToString());
            element.SetAttribute(_COMPATIBILITY_VERSION_ATTRIBUTE_NAME, dataCompatibilityVersion.ToString());

            parentData.AppendChild(element);

            Saving(element);

        }


        /// <summary>
        /// An unknown id throws. The field is written through reflection, and any failure there is
        /// rethrown with the brick id, the port id and the cause attached. Passing null clears the
        /// field and the record without subscribing to anything.
        /// </summary>
        public override void SetConsumedPort(string consumedPortId, IFunctionalPort functionalPort)
        {
            if (!consumedPortInformations.ContainsKey(consumedPortId))
            {
                throw new Exception(_EXCEPTION_UNKNOWN_CONSUMED_PORT.Replace("%1", id)
                                                                 .Replace("%2", consumedPortId));
            }
            ConsumedPortInformation portInformation = this.consumedPortInformations [consumedPortId];
            try
            {
                GetType().InvokeMember(portInformation.FieldInfo.Name,
                    BindingFlags.SetField, null, this, new object[] { functionalPort }
                );
            }
            catch (Exception ex)
            {
                throw new Exception(_EXCEPTION_FATAL_LINK_ERROR.Replace("%1", id)
                                                               .Replace("%2", consumedPortId)
                                                               .Replace("%3", ex.Message), ex);
            }
            portInformation.ConsumedPort = functionalPort;

            if (functionalPort != null)
            {
                functionalPort.Releasing += FunctionalPort_Releasing;
                // If the port is already initialized, FunctionalPort's add accessor calls the
                // handler straight away, so PortInitialized can run during this call.
                functionalPort.Initialized += FunctionalPort_Initialized;
                
                if (this.consumedPortInformations [consumedPortId].InitializationRequired)
                {
                    // A port owner is added once, even when several consumed ports point to it.
                    if(!architectureElementsToInitializeBefore.Contains(functionalPort.Owner))
                    {
                        architectureElementsToInitializeBefore.Add(functionalPort.Owner);
                    }
                }
            }
        }

        /// <summary>
        /// One port can be bound to several consumed ids, and PortInitialized is called once for
        /// each matching id.
        /// </summary>
        void FunctionalPort_Initialized(IFunctionalPort initializedFunctionalPort)
        {
            foreach(KeyValuePair<string,ConsumedPortInformation> current in this.consumedPortInformations)
            {
                if(current.Value.ConsumedPort == initializedFunctionalPort)
                {
                    string consumedPortId = current.Key;
                    PortInitialized (consumedPortId, initializedFunctionalPort);
                }
            }
        }

        /// <summary>
        /// For each matching id it calls the hook, then clears the binding through SetConsumedPort,
        /// then detaches both handlers. The loop only changes the values inside the entries, not
        /// the dictionary, so the enumeration is not disturbed.
        /// </summary>
        void FunctionalPort_Releasing(IFunctionalPort releasingFunctionalPort)
        {
            foreach (KeyValuePair<string, ConsumedPortInformation> current in this.consumedPortInformations)
            {
                if (current.Value.ConsumedPort == releasingFunctionalPort)
                {
                    string consumedPortId = current.Key;
                    PortReleasing (consumedPortId, releasingFunctionalPort);
                    SetConsumedPort (consumedPortId, null);
                    releasingFunctionalPort.Releasing -= FunctionalPort_Releasing;
                    releasingFunctionalPort.Initialized -= FunctionalPort_Initialized;
                }
            }
        }

        /// <summary>
        /// Each of these notify methods passes its arguments unchanged to the matching abstract
        /// hook.
        /// </summary>
        public override void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
            DomainInformationsListChanged(domainId, addedInformations, removedInformations);
        }

        public override void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
            RemoteDomainAdded(addedRemoteDomainId, addedRemoteDomainInformationsList);
        }

        public override void NotifyDomainRemoved(string removedRemoteDomainId)
        {
            RemoteDomainRemoved(removedRemoteDomainId);
        }

        /// <summary>
        /// Add this method in every Brick to update the {moduleId}
        /// with the proper module id
        /// </summary>
        /// <param name="moduleId">module id</param>
        /// <param name="fileToBeChecked">full path of the file to be checked</param>
        /// <param name="schema">proper schema for checking schema validity</param>
        /// <param name="errorMessgae">error message want to be display</param>
        /// <returns>valid xml reader file </returns>
        public XmlReader CheckAndUpdateModuleId(string moduleId, string fileToBeChecked, string schema, string errorMessgae, out string isoltaedStorageFileName)
        {
            // Builds the reader with the schema settings and the caller's message for validation.
            // Unless the kernel's ModuleIdUpdateRequired is false, it scans to the first start
            // element that has attributes and reads replaceModuleId there. When that is false, it
            // returns a fresh, unread reader. Otherwise it returns a reader over a copy of the
            // file with every {moduleId} replaced; for example, with moduleId "M7",
            // id="{moduleId}.Ctrl" becomes id="M7.Ctrl".
            Debug.Assert(fileToBeChecked != null, "fileToBeChecked path is invalid");

            bool replaceModuleId = true;

            string fileName = fileToBeChecked;

            ValidationEventHandlerState validationEventHandlerState = new ValidationEventHandlerState();
            validationEventHandlerState.UserMessage = errorMessgae;

            System.Xml.XmlReaderSettings settings = null;

            System.Xml.XmlReader reader = null;
            //create a unique file name
            string temperoryIsolatedFileName = Guid.NewGuid().ToString();

            //initialistation 
            isoltaedStorageFileName = null;

            if (this.kernel != null)
            {
                // create a xml reader from file path
                settings = kernel.FilesManager.BuildXmlReaderSettings(schema, validationEventHandlerState.ValidationEventHandler);

                reader = this.kernel.FilesManager.BuildXmlReader(fileToBeChecked, settings);
            }

            // When this is false, the reader built above is returned without being read and the
            // out name stays null.
            if (kernel.ModuleIdUpdateRequired != false)
            {

                System.IO.StreamWriter streamOut = null;

                System.IO.StreamReader streamReader = null;

                IsolatedStorageFile isoStore = null;

                IsolatedStorageFileStream isoStream = null;

                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.AttributeCount > 0)
                        {

                            string attributeValue = reader.GetAttribute(_ReplaceModuleId);

                            if (kernel.ModuleIdUpdateRequired == true)
                            {
                                Debug.Assert(attributeValue != null, string.Format("replaceModuleId is missing in {0},\n so the value of replaceModuleId will be considered as true by default \n and try to replace the {{moduleId}} tag with actual module id \n add the attribute replaceModuleId if you are aware of the {{moduleId}} value", fileName));
                            }
                            // A missing or empty attribute leaves the default true.
                            // Boolean.TryParse sets the value to false on text it cannot parse,
                            // which turns the replacement off.
                            if (!String.IsNullOrEmpty(attributeValue))
                            {
                                Boolean.TryParse(attributeValue, out replaceModuleId);
                            }

                            //close the reader so that you can read from the begining
                            reader.Close();

                            if (replaceModuleId == false)
                            {
                                if (this.kernel != null)
                                {
                                    reader = this.kernel.FilesManager.BuildXmlReader(fileToBeChecked, settings);
                                }
                            }

                            // If no start element has attributes, the scan runs to the end of the
                            // file and replaceModuleId keeps its default true, so the replacement
                            // path still runs.
                            break;


                        }
                    }
                }

                if (replaceModuleId)
                {

                    bool needCreateStringReader = false;

                    try
                    {
                        //Get the user store 
                        isoStore = IsolatedStorageFile.GetUserStoreForAssembly();

                        // create new file stream
                        isoStream = new IsolatedStorageFileStream(temperoryIsolatedFileName, System.IO.FileMode.Create, isoStore);

                        //update the out parameter 
                        isoltaedStorageFileName = temperoryIsolatedFileName;

                        // Create new streamwriter in the IsolatedStorage obtained above.
                        streamOut = new StreamWriter(isoStream);

                        // Copies the file line by line into the isolated file, replacing the
                        // placeholder on each line.
                        streamReader = kernel.FilesManager.BuildStreamReader(fileToBeChecked);

                        //readline untill null
                        while ((fileName = streamReader.ReadLine()) != null)
                        {
                            //now replace the {moduleId} tag to proper module id
                            fileName = fileName.Replace(_ModuleIdDynamicTag, moduleId);
                            // Write line
                            streamOut.WriteLine(fileName);
                        }

                        //falsh all 
                        streamOut.Flush();

                        isoStream.Flush();

                        //close the stream reader
                        streamReader.Close();

                        // The writer leaves the stream at its end, so it is rewound before the new
                        // reader wraps it.
                        isoStream.Seek(0, SeekOrigin.Begin);

                        //create a new reader to do the operation
                        reader = XmlReader.Create(isoStream, settings);

                        // Only the store is closed; the stream stays open because the returned
                        // reader reads from it.
                        isoStore.Close();
                    }
                    catch (Exception)
                    {
                        // Any failure while making the isolated copy sends the method to the
                        // in-memory path below.
                        needCreateStringReader = true;
                    }
                    finally
                    {
                        if (needCreateStringReader)
                        {
                            if (streamReader != null) streamReader.Close();
                            if (streamOut != null) streamOut.Close();
                            if (isoStream != null) isoStream.Close();
                            if (isoStore != null) isoStore.Close();

                            reader.Close();
                        }
                    }

                    //xml reader may not be created if there is no permission to write module has permission to write
                    if (needCreateStringReader)
                    {
                        // now read everything in one go
                        string inputString = kernel.FilesManager.BuildStringReader(fileToBeChecked);

                        //Try to replace tag to actual module id
                        inputString = inputString.Replace(_ModuleIdDynamicTag, moduleId);

                        //now created a reader
                        reader = XmlReader.Create(new StringReader(inputString), settings);
                    }
                }
            }

            return reader;
        }

        /// <summary>
        /// Does nothing for a null or empty name. GetFileNames is given the name as a search
        /// pattern, and only an exact match is deleted. An IsolatedStorageException during the
        /// delete is ignored, so the call does not throw when the file is already gone.
        /// </summary>
        public void DeleteIsolatedStorageFile(string filename)
        {
            if (!String.IsNullOrEmpty(filename))
            {

                // Logic for determining those portions of memory 
                // that the current assembly can read and write. 
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly();
                string[] files = isoStore.GetFileNames(filename);

                for (int fileNo = 0; fileNo < files.Length; fileNo++)
                {
                    if (files[fileNo] == filename)
                    {
                        try
                        {
                            isoStore.DeleteFile(filename);
                        }
                        catch (IsolatedStorageException)
                        {

                        }
                    }
                }
            }

        }
    }
}
