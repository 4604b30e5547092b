using System;
using System.Diagnostics;
using System.Globalization;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Informations;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations.Attributes;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.RemoteAccess
{
    /// <summary>
    /// Implementation of external link.
    /// Manages the link between an attribute and an EL for input and output directions. It is a "remote" :
    /// it design a link with distant sub domains outside current domain.
    /// 
    /// In practice this class :
    /// - build a link between an attribute in input or output direction ( build is called from attribute factory creating iot attribute )
    /// - respond and follow distant sub domain apparition and disappearance and es informations appearance or disappearance.
    /// </summary>
    public sealed class ExternalLinkManagerRemote : IExternalLinkManager
    {
        #region Fields

        /// <summary>
        /// Supplies the informations manager used for subscribing and the domain change event
        /// watched while the link is built.
        /// </summary>
        readonly ILinkToolsProvider linkToolsProvider;
        readonly ExternalLinkDataRemote linkData;
        readonly LinkInformationSubscriber linkInformationSubscriber;
        /// <summary>
        /// True between Build and Release; keeps Build from subscribing to the domain change event
        /// twice.
        /// </summary>
        bool isBuild = false;
        /// <summary>
        /// True only while a subscription to the remote path is active. It can drop back to false
        /// while isBuild stays true when the information or domain disappears, and the next
        /// matching InformationsAdded event sets it again.
        /// </summary>
        bool isLinked = false;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Constructor performing link between element, external link descriptor and information manager.
        /// </summary>
        /// <param name="myLinkToolsProvider">Set the provider of component for linking.</param>
        /// <param name="myLinkData">Set the description of the information need by the link manager. Shall not be null.</param>
        public ExternalLinkManagerRemote(ILinkToolsProvider myLinkToolsProvider, ExternalLinkDataRemote myLinkData)
        {
            // all the class must be protected as slave attribute access
            // is thread concurrent.
            lock (this)
            {
                // Debug.Assert does nothing in release builds, so a null argument is not rejected
                // there and fails later on first use.
                Debug.Assert(myLinkToolsProvider!=null,
                    String.Format(CultureInfo.InvariantCulture, LinkToolsProviderBaseConstants._DebugErrorMsgNullArgumentNotAllowed, GetType().FullName,
                    LinkToolsProviderBaseConstants._FunctionNameExternalLinkManager, LinkToolsProviderBaseConstants._ParameterNameMyLinkToolsProvider));
                Debug.Assert(myLinkData != null,
                     String.Format(CultureInfo.InvariantCulture, LinkToolsProviderBaseConstants._DebugErrorMsgNullArgumentNotAllowed, GetType().FullName,
                     LinkToolsProviderBaseConstants._FunctionNameExternalLinkManager, LinkToolsProviderBaseConstants._ParameterNameMyLinkData));

                linkToolsProvider=myLinkToolsProvider;
                linkData = myLinkData;
                // One subscriber object is kept for the life of the manager, so the same instance
                // is passed to subscribe and to unsubscribe.
                linkInformationSubscriber = new LinkInformationSubscriber(linkToolsProvider.LinkOwner);
            }
        }

        #endregion Constructor

        #region Attributs

        /// <summary>
        /// Get the link type.
        /// </summary>
        public ExternalLinkData.LinkType LinkType
        {
            get
            {
                // all the class must be protected as slave attribute access
                // is thread concurrent.
                lock (this)
                {
                    // Unlike LinkData, this read takes the lock.
                    return linkData.Type;
                }
            }
        }

        /// <summary>
        /// Get the link data.
        /// </summary>
        public ExternalLinkData LinkData
        {
            get
            {
                return linkData;
            }
        }

        /// <summary>
        /// Build link function. Should be private but virtual method don't authorize
        /// overload with various modifiers. Don't use outside external link manager
        /// unless you know exactly what your doing.
        /// </summary>
        public void Build(Attribute myLinkedAttribute)
        {
            // all the class must be protected as slave attribute access
            // is thread concurrent.
            lock (this)
            {
                Debug.Assert(myLinkedAttribute!=null,
                    String.Format(CultureInfo.InvariantCulture, LinkToolsProviderBaseConstants._DebugErrorMsgNullArgumentNotAllowed, GetType().FullName,
                    LinkToolsProviderBaseConstants._FunctionNameBuildLink, LinkToolsProviderBaseConstants._ParameterNameMyLinkedAttribute));

                // A second Build call is ignored, including one made with a different attribute;
                // the first attribute stays linked until Release.
                if (!isBuild)
                {
                    // The handler is registered before the first link attempt, so a path that is
                    // missing now is picked up later by an InformationsAdded event.
                    linkToolsProvider.DomainChangedEvent += DomainChangeDelegate;
                    // adding datas.
                    linkInformationSubscriber.SlaveAttribute = myLinkedAttribute;

                    // The slave attribute must be set before this call, because BuildLink pushes
                    // the initial value into it.
                    BuildLink();

                    isBuild=true;
                }
            }
        }

        /// <summary>
        /// Release function. Release link with distant system, unsubscribe path, release
        /// links and delete the valorized code.
        /// </summary>
        public void Release()
        {
            // all the class must be protected as slave attribute access
            // is thread concurrent.
            lock (this)
            {
                // Removing a handler that was never added is harmless in C#, so Release is safe to
                // call before Build or more than once.
                linkToolsProvider.DomainChangedEvent -= DomainChangeDelegate;

                // Release everything.
                ReleaseLink();
                linkInformationSubscriber.SlaveAttribute = null;

                isBuild=false;
            }
        }

        /// <summary>
        /// Return the link status.
        /// True if the link is build, false otherwise.
        /// </summary>
        public bool IsLinked
        {
            get
            {
                // all the class must be protected as slave attribute access
                // is thread concurrent.
                lock (this)
                {
                    return isLinked;
                }
            }
        }

        /// <summary>
        /// Build the link. Subscribe the information in the specified domain id and path.
        /// </summary>
        void BuildLink()
        {
            // Callers rely on this guard so that repeated add events never subscribe twice to the
            // same path.
            if (!isLinked)
            {
                // subscribe slave attribute to the specified domain and path.
                bool result=linkToolsProvider.InformationsManager.SubscribeToDomainInformationChange(linkData.DomainId, linkData.RemotePath, linkInformationSubscriber);
                // When the subscription is refused, nothing is changed and the link stays down
                // until a later InformationsAdded event for this path.
                if (result)
                {
                    isLinked = true;

                    // initial set of value => not certain
                    string domainInfoValue=linkToolsProvider.InformationsManager.GetDomainInformation(linkData.DomainId, linkData.RemotePath);
                    // The current remote value is pushed once right after subscribing, so the
                    // attribute does not wait for the first change notification. The manager
                    // itself is passed as sender here, while later notifications pass the
                    // subscriber.
                    linkInformationSubscriber.SlaveAttribute.ChangeFromMasterString(this, domainInfoValue);
                }
            }
        }


        /// <summary>
        /// Release the link. Unsubscribe from the domain and path.
        /// </summary>
        void ReleaseLink()
        {
            if (isLinked)
            {
                linkToolsProvider.InformationsManager.UnsubscribeFromDomainInformationChange(
                    linkData.DomainId,
                    linkData.RemotePath,
                    linkInformationSubscriber
                );

                // The slave attribute is kept while still built, so a later relink through
                // BuildLink can push values into it again; Release clears it.

                // Clearing the flag lets a later InformationsAdded event for the same path rebuild
                // the link.
                isLinked=false;
            }
        }


        /// <summary>
        /// Callback function associated to the domain change event.
        /// </summary>
        /// <param name="sender">Event emetter.</param>
        /// <param name="eventArguments">Information more details about event.</param>
        void DomainChangeDelegate(object sender, DomainChangedBaseEventArgs eventArguments)
        {
            // This handler runs from the provider's event and takes the same lock as the other
            // members before touching isLinked and the subscriber.
            lock (this)
            {
                if (eventArguments != null)
                {
                    // Events for other domains are ignored; DomainId must not be null or Equals
                    // throws.
                    bool domainnChanged = eventArguments.DomainId.Equals(linkData.DomainId);

                    if (domainnChanged)
                    {
                        switch (eventArguments.Type)
                        {
                            case DomainChangedBaseEventArgs.ChangeType.InformationsAdded:
                                {
                                    if (!isLinked)
                                    {
                                        // Only a list that holds the exact remote path triggers a
                                        // relink; unrelated information added to the same domain is
                                        // ignored.
                                        bool linkChanged = eventArguments.Informations.Contains(linkData.RemotePath);
                                        if (linkChanged)
                                        {
                                            BuildLink();
                                        }
                                    }
                                }
                                break;
                                // Removal of any other information in the domain leaves the link in
                                // place.
                                case DomainChangedBaseEventArgs.ChangeType.InformationsRemoved:
                                {
                                    if (isLinked)
                                    {
                                        bool linkChanged = eventArguments.Informations.Contains(linkData.RemotePath);
                                        if (linkChanged)
                                        {
                                            ReleaseLink();
                                        }
                                    }
                                }
                                break;
                                // A removed domain drops the link without checking the information
                                // list. DomainAdded is not handled here; the link comes back only
                                // through InformationsAdded.
                                case DomainChangedBaseEventArgs.ChangeType.DomainRemoved:
                                {
                                    if (isLinked)
                                    {
                                        ReleaseLink();
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }

        #endregion Attributs

        #region Constants

        /// <summary>
        /// Constants for constructor's arguments control.
        /// </summary>
        public class LinkToolsProviderBaseConstants
        {
            /// <summary>
            /// Debug message for null parameter value.
            /// Used by string.format() to create message like
            /// "ClassName.FunctionName : parameter foo shall not be null."
            /// First token notify the class name where the error occurs.
            /// Second token notify the function name where the error occurs.
            /// Third token notify the argument name of the function which is null, causing the fatal error.
            /// </summary>
            public const string _DebugErrorMsgNullArgumentNotAllowed="{0}-{1} : argument \"{2}\" must not be null.";
            /// <summary>
            /// Name of this class.
            /// </summary>
            public const string _FunctionNameExternalLinkManager="ExternalLinkManagerRemote";
            /// <summary>
            /// Name of the BuildLink() function.
            /// </summary>
            public const string _FunctionNameBuildLink="BuildLink";
            /// <summary>
            /// Name of the myLinkToolsProvider parameter of constructor.
            /// </summary>
            public const string _ParameterNameMyLinkToolsProvider="myLinkToolsProvider";
            /// <summary>
            /// Name of the myLinkData parameter of constructor.
            /// </summary>
            public const string _ParameterNameMyLinkData = "myLinkData";
            /// <summary>
            /// Name of the myLinkedAttribute parameter of constructor.
            /// </summary>
            public const string _ParameterNameMyLinkedAttribute="myLinkedAttribute";
        }

        #endregion Constants

        #region Constants

        /// <summary>
        /// Mandantory interface impletementation for construction.
        /// It provides tools or component used by the link manager.
        /// </summary>
        public interface ILinkToolsProvider
        {
            /// <summary>
            /// Get the link owner.
            /// </summary>
            IArchitectureElement LinkOwner { get; }

            /// <summary>
            /// Get the informations manager reference for remote access.
            /// </summary>
            IInformationsManager InformationsManager { get; }

            /// <summary>
            /// Event provider for domain change.
            /// </summary>
            event DomainChangedHandler DomainChangedEvent;
        }

        /// <summary>
        /// The base class for link tools provider.
        /// </summary>
        public abstract class LinkToolsProviderBase : ILinkToolsProvider
        {
            /// <summary>
            /// Both values are stored as given, without a null check.
            /// </summary>
            readonly IArchitectureElement linkOwner;
            readonly IInformationsManager informationsManager;

            /// <summary>
            /// Constructor with bot fields.
            /// </summary>
            /// <param name="theOwner">Link owner.</param>
            /// <param name="theInformationManager">Information manager.</param>
            public LinkToolsProviderBase(IArchitectureElement theOwner, IInformationsManager theInformationManager)
            {
                linkOwner=theOwner;
                informationsManager=theInformationManager;
            }
            /// <summary>
            /// Link owner getter.
            /// </summary>
            public IArchitectureElement LinkOwner
            {
                get
                {
                    return linkOwner;
                }
            }
            /// <summary>
            /// Informations manager getter.
            /// </summary>
            public IInformationsManager InformationsManager
            {
                get
                {
                    return informationsManager;
                }
            }

            /// <summary>
            /// Event provider for domain change.
            /// </summary>
            public abstract event DomainChangedHandler DomainChangedEvent;
        }

        /// <summary>
        /// Event handler for domain changed.
        /// </summary>
        public delegate void DomainChangedHandler(object sender, DomainChangedBaseEventArgs eventArguments);

        /// <summary>
        /// Base class for domain changed events arguments.
        /// Subscribe to link tool provider and listen this type of events.
        /// </summary>
        public abstract class DomainChangedBaseEventArgs : EventArgs
        {
            /// <summary>
            /// Enum for changed type.
            /// </summary>
            public enum ChangeType
            {
                /// <summary>
                /// No defined change type.
                /// </summary>
                None,
                /// <summary>
                /// Add a new domain.
                /// </summary>
                DomainAdded,
                /// <summary>
                /// Remove a domain.
                /// </summary>
                DomainRemoved,
                /// <summary>
                /// Add informations in a domain.
                /// </summary>
                InformationsAdded,
                /// <summary>
                /// Remove informations from a domain.
                /// </summary>
                InformationsRemoved
            }

            /// <summary>
            /// Changed type.
            /// </summary>
            public abstract ChangeType Type { get; }
            /// <summary>
            /// Domain identifier where appends the changed.
            /// </summary>
            public abstract string DomainId {get; }
            /// <summary>
            /// New information or removed information.
            /// </summary>
            public abstract IList<string> Informations {get; }
        }

        /// <summary>
        /// Default implementation of DomainChangedBaseEventArgs.
        /// </summary>
        public class DomainChangedDefaultEventArgs : DomainChangedBaseEventArgs
        {
            readonly ChangeType changeType;
            readonly string domainId;
            readonly IList<string> addedInformations;

            /// <summary>
            /// The information list is kept by reference, so later changes made by the caller show
            /// through Informations.
            /// </summary>
            public DomainChangedDefaultEventArgs(ChangeType myChangeType, string myDomainId, IList<string> myInformations)
            {
                changeType = myChangeType;
                domainId = myDomainId;
                addedInformations = myInformations;
            }

            /// <summary>
            /// Changed type.
            /// </summary>
            public override ChangeType Type
            {
                get { return changeType; }
            }

            /// <summary>
            /// Domain identifier.
            /// </summary>
            public override string DomainId
            {
                get { return domainId; }
            }

            /// <summary>
            /// Informations added.
            /// </summary>
            public override IList<string> Informations
            {
                get { return addedInformations; }
            }
        }

        /// <summary>
        /// Dedicate information listener for event subscription.
        /// </summary>
        class LinkInformationSubscriber : IInformationSubscriber
        {
            readonly IArchitectureElement owner;
            Attribute slaveAttribute;
            /// <summary>
            /// Set informations.
            /// </summary>
            /// <param name="myOwner">owner of attributes.</param>
            public LinkInformationSubscriber(IArchitectureElement myOwner)
            {
                owner = myOwner;
            }

            /// <summary>
            /// Obtains the value of a domain information.
            /// </summary>
            /// <param name="domainId">The domain identifier containing the information.</param>
            /// <param name="infoId">The identifier of information, unique key in the domain.</param>
            /// <param name="newValue">Newly assigned value.</param>
            public void NotifyDomainInformationChanged(string domainId, string infoId, string newValue)
            {
                // This is called by the informations manager for each change on the subscribed
                // path. It dereferences slaveAttribute, so a notification that arrives after
                // ReleaseLink has cleared it throws.
                slaveAttribute.ChangeFromMasterString(this, newValue);
            }

            /// <summary>
            /// Which kind of element is the informations provider.
            /// </summary>
            public IArchitectureElement Owner
            {
                get
                {
                    return owner;
                }
            }

            /// <summary>
            /// The linked attribute.
            /// </summary>
            public Attribute SlaveAttribute
            {
                get
                {
                    return slaveAttribute;
                }
                set
                {
                    slaveAttribute=value;
                }
            }
        }
        #endregion Constants
    }
}
