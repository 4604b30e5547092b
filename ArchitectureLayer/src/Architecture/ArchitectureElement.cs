/*
 * Defines the lifecycle that every architecture element follows, with each public step handing off
 * to an abstract or virtual On* hook in a subclass. Load runs first: it stores the id, owner,
 * kernel and data folder, reads the two versions from the configuration root, builds the converter
 * list keyed on the data compatibility version, and then calls OnLoad. LoadContext must come
 * before Initialize, which throws if no context is set and runs OnInitialize at most once. Saved
 * data goes through LoadData and PostLoadData, and CheckDataCompatibility reports data newer than
 * the configured version to the owner. PrepareToRelease calls its hook and then drops the context,
 * the converters, the owner and the kernel.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Architecture.Shared;
using ArchitectureLayer.Services;
using ArchitectureLayer.Properties;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Defines the basic element of the architecture. It can either be a
    /// Brick or a Group
    /// </summary>
    public abstract class ArchitectureElement : IArchitectureElement, IServiceOwner, IAccessible
    {
        /// <summary>
        /// Created by LoadConverterInformations during Load; PrepareToRelease calls Clean on it, so
        /// Load must have run before release.
        /// </summary>
        protected SerializationConverterInformationsList converterInformations = null;

        /// <summary>
        /// Version of the element
        /// </summary>
        protected System.Version elementVersion = new System.Version("1.0.0.0");

        /// <summary>
        /// Version of the element read on the disk
        /// </summary>
        protected System.Version savedElementVersion = new System.Version("1.0.0.0");

        /// <summary>
        /// Version of the data (compatbility with old versions)
        /// </summary>
        protected System.Version dataCompatibilityVersion = new System.Version("1.0.0.0");

        protected System.Version savedCompatibilityVersion = new System.Version("1.0.0.0");

        /// <summary>
        /// Brick.Save writes this attribute and CheckDataCompatibility reads it back, so the two
        /// names must stay in step.
        /// </summary>
        public const string _ELEMENT_VERSION_ATTRIBUTE_NAME = "version";

        public const string _COMPATIBILITY_VERSION_ATTRIBUTE_NAME = "compatibilityVersion";

        /// <summary>
        /// Nothing in this class clears the flag, so a second Initialize call does nothing.
        /// </summary>
        protected bool isAlreadyInitialized = false;

        /// <summary>
        /// Element id
        /// </summary>
        protected string id;

        /// <summary>
        /// Parent element
        /// </summary>
        protected IArchitectureElementOwner elementOwner;

        /// <summary>
        /// Set in Load and set to null in PrepareToRelease; members that reach the kernel only work
        /// between those two calls.
        /// </summary>
        protected IKernel kernel;

        protected string name;

        /// <summary>
        /// Set by LoadContext; Initialize refuses to run while this is null, and PrepareToRelease
        /// clears it.
        /// </summary>
        protected XmlElement context = null;

        protected bool isContextLoaded = false;

        /// <summary>
        /// Stays "." until Load replaces it with the caller's path.
        /// </summary>
        private string dataFolderRelativePath = ".";

        #region _EXCEPTION_MESSAGES_
        private const string _EXCEPTION_DATA_VERSION_GREATER = "version (%1) is greater than the  supported version(%2)";
        #endregion


        #region _ATTRIBUTES_NAMES_
        internal const string _ELEMENT_NAME_ATTRIBUTE_NAME = "name";

        /// <summary>
        /// Represents the version for all data (not element)
        /// </summary>
        internal const string _ELEMENT_COMPAT_VERSION_ATTRIBUTE_NAME = "savedFormatVersion";

        /// <summary>
        /// Represents the version for the element(not data)
        /// </summary>
        internal const string _ELEMENT_ELEMENT_VERSION_ATTRIBUTE_NAME = "savedElementVersion";
        #endregion


        /// <summary>
        /// Gets the element's id
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        
        /// <summary>
        /// Gets the element's full id
        /// </summary>
        public string FullId
        {
            get
            {
                // Built by joining the owner's FullId and this id with '#': owner "root" and id
                // "b1" give "root#b1". It needs elementOwner, so it throws once PrepareToRelease
                // has cleared the owner.
                return elementOwner.FullId + "#" + id;
            }
        }

        /// <summary>
        /// Gets the element's version
        /// </summary>
        public System.Version ElementVersion
        {
            get
            {
                return elementVersion;
            }
        }

        /// <summary>
        /// Gets the version read on disk
        /// </summary>
        public System.Version SavedElementVersion
        {
            get
            {
                return savedElementVersion;
            }
        }

        /// <summary>
        /// Gets data's version
        /// </summary>
        public System.Version DataCompatibilityVersion
        {
            get
            {
                return dataCompatibilityVersion;
            }
        }

        /// <summary>
        /// Brick.OnLoadData passes this to the converter list to pick which conversions to run on
        /// the saved data.
        /// </summary>
        public System.Version SavedCompatibilityVersion
        {
            get
            {
                return savedCompatibilityVersion;
            }
        }

        public IArchitectureElementOwner ArchitectureOwner
        {
            get
            {
                return elementOwner;
            }
        }

        #region _EXCEPTION_MESSAGES_

        private const string _EXCEPTION_CONTEXT_NOT_SET = "Element (%1) context not set";
        #endregion

        public string DataFolderRelativePath
        {
            get { return dataFolderRelativePath; }
        }

        public IKernel Kernel
        {
            get
            {
                return kernel;
            }
        }

        /// <summary>
        /// Sets identity, owner and kernel first because the steps that follow and OnLoad depend on
        /// them. The element versions must be read before the converter information so that it keys
        /// on the configured data compatibility version.
        /// </summary>
        public void Load(IArchitectureElementOwner architectureElementOwner, IKernel kernelInstance, string architectureElementId, 
                         XmlDocument architectureElementConfiguration, string dtFolderRelativePath)
        {
            id = architectureElementId;
            elementOwner = architectureElementOwner;
            kernel = kernelInstance;
            dataFolderRelativePath = dtFolderRelativePath;

            LoadElementInformations(architectureElementConfiguration.DocumentElement);
            LoadConverterInformations(architectureElementConfiguration.DocumentElement);

            // OnLoad receives the whole XmlDocument, not only its root, after the versions and
            // converters are already in place.
            OnLoad(architectureElementConfiguration);
        }

        /// <summary>
        /// Declared for subclasses; nothing in this class calls it.
        /// </summary>
        public abstract void BeforeRelease();

        public virtual bool CheckDataCompatibility(XmlElement dataToCheck)
        {
            bool result = true;
            string dataVersion = XmlUtils.GetSafeAttribute(dataToCheck, _ELEMENT_VERSION_ATTRIBUTE_NAME);
            // The Version constructor throws if the attribute text is not a valid version string,
            // so a saved element must carry a well-formed version.
            savedElementVersion = new Version(dataVersion);

            string compatVersion = dataToCheck.GetAttribute(_COMPATIBILITY_VERSION_ATTRIBUTE_NAME);
            // XmlElement.GetAttribute returns an empty string for a missing attribute, so older
            // data without the attribute counts as 1.0.0.0.
            compatVersion = String.IsNullOrEmpty(compatVersion) ? "1.0.0.0" : compatVersion;
            savedCompatibilityVersion = new Version(compatVersion);

            if (savedCompatibilityVersion.CompareTo(DataCompatibilityVersion) > 0)
            {
                result = false;

                ErrorMessage message = null;
                // The first message names the element by FullId and gives both versions. The
                // second message repeats the version clash and adds text built from the kernel's
                // DomainId. Both carry result false.
                message = new ErrorMessage(this, false, ErrorMessage.MessageType.ERRROR, Resources.ERROR_DURING_LOADING_OF_DATA_FULLID.Replace("%1", FullId) + " " + Resources.EXCEPTION_DATA_VERSION_GREATER.Replace("%1", savedCompatibilityVersion.ToString()).Replace("%2", DataCompatibilityVersion.ToString()));
                elementOwner.NotifyErrorMessage(message);
                message = new ErrorMessage(this, false, ErrorMessage.MessageType.ERRROR, "ERROR:" + Resources.ERROR_DURING_LOADING_OF_DATA + "\n" + Resources.EXCEPTION_DATA_VERSION_GREATER.Replace("%1", savedCompatibilityVersion.ToString()).Replace("%2", DataCompatibilityVersion.ToString()) + "\n" + Resources.PLEASE_DOWNLOAD_DTM_MESSAGE.Replace("%1", kernel.DomainId));
                elementOwner.NotifyErrorMessage(message);
            }
            return result;
        }

        /// <summary>
        /// Brick implements this by handing its initialization dependencies to the kernel's modules
        /// manager.
        /// </summary>
        public abstract void PrepareToInitialize();

        /// <summary>
        /// The flag is set before OnInitialize runs, so if OnInitialize throws, a later call will
        /// not try again.
        /// </summary>
        public void Initialize()
        {
            if (!isAlreadyInitialized)
            {
                if (context == null)
                {
                    throw new Exception(_EXCEPTION_CONTEXT_NOT_SET.Replace("%1", FullId));
                }
                isAlreadyInitialized = true;
                OnInitialize();
            }
        }

        public void PostInitialize()
        {
            OnPostInitialize();
        }

        public void LoadData(XmlElement elementData)
        {
            OnLoadData(elementData);
        }

        public void PostLoadData()
        {
            OnPostLoadData();
        }

        /// <summary>
        /// The hook runs first, while the owner, kernel and context are still set; Brick's release
        /// steps need the kernel and FullId. Afterwards FullId and Kernel can no longer be used.
        /// </summary>
        public void PrepareToRelease()
        {
            OnPrepareToRelease();
            context = null;
            converterInformations.Clean();

            elementOwner = null;
            kernel = null;
        }


        public void LoadContext(XmlElement elementContext)
        {
            // The context is stored before the hook runs, so both the hook and a later Initialize
            // see it.
            context = elementContext;
            OnLoadContext(elementContext);
        }

        /// <summary>
        /// Collects the id attribute of each child of the first child node named "Families" and
        /// registers this element under FullId with those ids. The loop stops at the first Families
        /// node. Each child of that node must have an id attribute, or the lookup of Value throws.
        /// If there are no Families children, the element is registered with an empty list.
        /// </summary>
        public void RegisterElement(XmlNode contextElement)
        {
            List<string> interfaces = new List<string>();
            foreach (XmlNode node in contextElement.ChildNodes)
            {
                if (node.Name == "Families")
                {
                    foreach (XmlNode familynode in node.ChildNodes)
                    {
                        string familyId = familynode.Attributes["id"].Value;
                        interfaces.Add(familyId);
                    }
                    break;
                }
            }
            // Uses the kernel and FullId, so it must run after Load and before PrepareToRelease.
            kernel.ElementsProvider.RegisterElement(FullId, (IAccessible)this, interfaces);
        }

        public abstract void Save(XmlElement parentData);


        /// <summary>
        /// Brick binds the port to its matching field and tracks its events.
        /// </summary>
        public abstract void SetConsumedPort(string consumedPortId, IFunctionalPort functionalPort);

        /// <summary>
        /// Called as the last step of Load.
        /// </summary>
        protected abstract void OnLoad(XmlDocument architectureElementConfiguration);

        /// <summary>
        /// Called once, from the first successful Initialize.
        /// </summary>
        protected abstract void OnInitialize();

        protected abstract void OnLoadData(XmlElement elementSavedData);

        /// <summary>
        /// Empty by default; PostInitialize always calls it.
        /// </summary>
        protected virtual void OnPostInitialize()
        {
        }
        /// <summary>
        /// Empty by default; PostLoadData always calls it.
        /// </summary>
        protected virtual void OnPostLoadData()
        {
        }

        public abstract void Start();

        public abstract void Stop();

        protected abstract void OnLoadContext(XmlElement elementContext);

        protected abstract void OnPrepareToRelease();

        /// <summary>
        /// Maps the root's savedFormatVersion attribute to dataCompatibilityVersion and its
        /// savedElementVersion attribute to elementVersion. Both are parsed with the Version
        /// constructor, which throws on text that is not a version.
        /// </summary>
        private void LoadElementInformations(XmlElement architectureElementConfiguration)
        {
            string dataCompatibilityVersionAttribute = XmlUtils.GetSafeAttribute(architectureElementConfiguration,
                                                                                 _ELEMENT_COMPAT_VERSION_ATTRIBUTE_NAME);
            dataCompatibilityVersion = new Version(dataCompatibilityVersionAttribute);

            string elementVersionAttribute = XmlUtils.GetSafeAttribute(architectureElementConfiguration,
                                                                _ELEMENT_ELEMENT_VERSION_ATTRIBUTE_NAME);
            elementVersion = new Version(elementVersionAttribute);
        }

        /// <summary>
        /// Needs kernel to be set already, because it passes the kernel's full absolute bin path
        /// for an empty relative path, along with the data compatibility version.
        /// </summary>
        private void LoadConverterInformations(XmlElement topology)
        {
            converterInformations = new SerializationConverterInformationsList();

            converterInformations.Load(topology, this.DataCompatibilityVersion, kernel.GetFullAbsoluteBinPath(""));
        }

        /// <summary>
        /// Brick forwards these domain notifications to its own abstract hooks.
        /// </summary>
        public abstract void NotifyDomainInformationsListChanged(String domainId, List<String> addedInformations, List<String> removedInformations);

        public abstract void NotifyDomainAdded(String addedRemoteDomainId, List<String> addedRemoteDomainInformationsList);

        public abstract void NotifyDomainRemoved(String removedRemoteDomainId);
    }
}
