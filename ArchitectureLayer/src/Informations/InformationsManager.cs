/*
 * Keeps the kernel's registry of informations and routes their value changes and list changes to
 * local subscribers, to the modules manager and, for public informations, to remote kernels
 * through the remote information provider. Registered and public informations, public subscription
 * counts and local subscribers live in a working InformationsData. AllowNotifications(false)
 * snapshots that set into a backup, which the readers then use, while changes keep going to the
 * working set and local notifications are held back. When the last block is lifted, the two sets
 * are diffed and only the net changes are notified. Remote domains' information lists are stored
 * per domain and diffed the same way when a remote kernel reports a new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;
using System.Xml;
using KernelInterfaces.Techno;
using KernelInterfaces.Architecture;
using Tools;
using System.Diagnostics;

namespace ArchitectureLayer.Informations
{
    /// <summary>
    /// The Informations Manager manages all informations of a given kernel.
    /// <br></br>
    /// Each Information is stored in a dictionary which is indexed by the Information's Identifier.
    /// </summary>
    class InformationsManager:IInformationsManager,IInformationsProvider, IAccessible
    {
        /// <summary>
        /// A Reference to the Kernel of the DTM.
        /// <br></br>
        /// This Reference is set by the constructor of this class.
        /// </summary>
        private IKernel kernel = null;

        /// <summary>
        /// A Reference to the Remote Kernel. 
        /// <br></br>
        /// This Reference is set by the constructor of this class.
        /// </summary>
        private IRemoteInformationProvider remoteInformationProvider = null;

        /// <summary>
        /// A Dictionary to manage the momentaneous list of informations of each remote Kernel.
        /// <br></br>
        /// It is indexed by the Domains Name.
        /// </summary>
        private readonly Dictionary<string, List<string>> remoteInformationsList = new Dictionary<string, List<string>>();

        /// <summary>
        /// An object containing all informations sets for a basic use of the informations manager in a kernel.
        /// </summary>
        private InformationsData currentTKData = null;
        /// <summary>
        /// Holds the live state: every registration, unregistration and local subscriber change is
        /// applied here, even while notifications are blocked.
        /// </summary>
        private readonly InformationsData workingData = new InformationsData(); 
        /// <summary>
        /// Holds the snapshot taken when the outermost notification block starts. Readers use it
        /// during the block, and AllowNotifications(true) compares workingData against it.
        /// </summary>
        private readonly InformationsData backupData = new InformationsData();

        /// <summary>
        /// The name of the XML element containing all Information. <em>This element should be balanced by an "/InformationList" close element.</em>
        /// </summary>
        private const String _INFORMATIONLIST_ELEMENT_NAME = "InformationList";

        /// <summary>
        /// The name of the XML element containing Information identifier. <em>This element could be balanced by an "/Information" close element, however, using "" is strongly recommended</em>
        /// </summary>
        private const String _INFORMATION_ELEMENT_NAME = "Information";

        /// <summary>
        /// The name of the attribute for "id" in the Information tag (see <see cref="_INFORMATION_ELEMENT_NAME"/>).
        /// </summary>
        private const String _INFORMATION_INFORMATIONID_ATTRIBUTE_NAME = "id";

        /// <summary>
        /// A boolean which value defines if the notification of any change of internal value should be sent for each information.
        /// <br></br>
        /// This property is manipulated by the <see cref="AllowNotifications(bool)"/> method.
        /// </summary>
        private volatile bool notificationsAreBlocked = true;

        /// <summary>
        /// Counts nested AllowNotifications(false) calls and never goes below zero. Because
        /// notificationsAreBlocked starts true while this count is zero, local notifications stay
        /// off until the first AllowNotifications(true).
        /// </summary>
        private volatile int notificationBlocksCount = 0;


        /// <summary>
        /// Only stores the two references. Initialize must run before the readers are used, because
        /// most of them dereference currentTKData.
        /// </summary>
        public InformationsManager(IKernel kernelInstance, IRemoteInformationProvider externalInformationProvider)
        {
            kernel = kernelInstance;
            remoteInformationProvider = externalInformationProvider;
        }

        #region IInformationsManager Membres
        /// <summary>
        /// Points the readers at the working set; a later AllowNotifications(false) redirects them
        /// to the backup.
        /// </summary>
        public void Initialize()
        {
            currentTKData = workingData;
        }
        /// <summary>
        /// Empties both data sets and drops the kernel, provider and current-set references, so
        /// members that dereference them fail after this call.
        /// </summary>
        public void Release()
        {
            kernel = null;
            workingData.Clear();
            backupData.Clear();
            currentTKData = null;
            remoteInformationProvider = null;
        }
        /// <summary>
        /// Fills the three output collections with the difference between the two sets. For
        /// example, backup {A:"1", B:"2"} and current {B:"3", C:"4"} give removed [A], changed
        /// {B:"3"} and added [C].
        /// </summary>
        private void CompareCurrentListToBackupList(IDictionary<string, Information> currentList, IDictionary<string, Information> backupList, ICollection<string> addedInformations, ICollection<string> removedInformations, IDictionary<string, string> changedValues)
        {
            string infoId;

            // Search for removed Information (possibly with new value)
            foreach (Information backupInformation in backupList.Values)
            {
                infoId = backupInformation.Id;
                if (!currentList.ContainsKey(infoId))
                {
                    removedInformations.Add(infoId);
                }
                else
                {
                    String backupValue = backupInformation.Value;
                    String currentValue = currentList[infoId].Value;
                    // Values are compared as strings, and a changed entry carries the current
                    // value, not the backup one.
                    if (!backupValue.Equals(currentValue))
                    {
                        changedValues.Add(infoId, currentValue);
                    }
                }
            }

            // Search for newly added informations
            foreach (Information info in currentList.Values)
            {
                infoId = info.Id;
                if (!backupList.ContainsKey(infoId))
                {
                    addedInformations.Add(infoId);
                }
            }
        }
        /// <summary>
        /// Rebuilds the backup from scratch so that it mirrors workingData at the moment the
        /// outermost block begins.
        /// </summary>
        private void BackupData()
        {
            backupData.Clear();

            foreach (Information publicInformation in workingData.publicInformations.Values)
            {
                // Each working information is wrapped in a BackupInformation, and later
                // comparisons read the Value of that wrapper.
                BackupInformation backinfo = new BackupInformation(publicInformation);
                backupData.publicInformations.Add(backinfo.Id, backinfo);
            }

            foreach (Information registeredInformation in workingData.registeredInformations.Values)
            {
                BackupInformation backinfo = new BackupInformation(registeredInformation);
                backupData.registeredInformations.Add(backinfo.Id, backinfo);
            }

            // Subscription counts are copied because subscribe and unsubscribe calls made during
            // the block go to currentTKData, which is the backup; RestoreData carries these counts
            // back.
            foreach (KeyValuePair<string, long> subscription in workingData.publicSubscriptions)
            {
                backupData.publicSubscriptions.Add(subscription.Key, subscription.Value);
            }

            foreach (KeyValuePair<string, Dictionary<string,List<IInformationSubscriber>>> myData in workingData.localSubscribers)
            {
                string domainKeyName = myData.Key;
                // New dictionaries and new lists are built for each domain and each information,
                // so later subscriber edits in one set do not appear in the other.
                Dictionary<string, List<IInformationSubscriber>> localSubscribersForDomain = new Dictionary<string, List<IInformationSubscriber>>();
                backupData.localSubscribers.Add(domainKeyName, localSubscribersForDomain);

                foreach (KeyValuePair<string, List<IInformationSubscriber>> data in myData.Value)
                {
                    string informationKeyName = data.Key;
                    List<IInformationSubscriber> subscribers = new List<IInformationSubscriber>(data.Value);
                    localSubscribersForDomain.Add(informationKeyName, subscribers);
                }
            }
        }
        /// <summary>
        /// Copies the public subscription counts gathered during the block back into workingData.
        /// This is done only for ids that still exist there, so an information unregistered during
        /// the block stays gone.
        /// </summary>
        private void RestoreData()
        {
            foreach (KeyValuePair<string, long> subscription in backupData.publicSubscriptions)
            {
                if (workingData.publicSubscriptions.ContainsKey(subscription.Key))
                {
                    workingData.publicSubscriptions[subscription.Key] = subscription.Value;
                }
            }
        }
        /// <summary>
        /// Delivers a value change to the subscribers registered for that domain and information in
        /// workingData. Only local-domain changes are dropped while blocked; changes from remote
        /// domains are still delivered.
        /// </summary>
        private void NotifyDomainInformationChanged(string domainId, string information, string newValue)
        {
            if (notificationsAreBlocked && domainId.Equals(kernel.DomainId)) return;  
            if (workingData.localSubscribers.ContainsKey(domainId))
            {
                Dictionary<string, List<IInformationSubscriber>> list = workingData.localSubscribers[domainId];
                if (list.ContainsKey(information))
                {
                    List<IInformationSubscriber> subscibers = list[information];
                    foreach (IInformationSubscriber subscriber in subscibers)
                    {
                        subscriber.NotifyDomainInformationChanged(domainId, information, newValue);
                    }
                }
            }
        }
        /// <summary>
        /// Forwards a public value change to remote kernels only when notifications are open and at
        /// least one remote subscription is counted for the id.
        /// </summary>
        private void NotifyPublicInformationChanged(string information, string newValue)
        {
            if (notificationsAreBlocked) return;
            if (workingData.publicSubscriptions.ContainsKey(information))
            {
                long subscriptionsCount = workingData.publicSubscriptions[information];
                if (subscriptionsCount < 1) return;
                remoteInformationProvider.NotifyInformationChanged(information, newValue);
            }
        }
        /// <summary>
        /// Before informing the modules manager, prunes the removed ids from the subscribers of
        /// both data sets, so that no subscriber keeps waiting on an id that no longer exists.
        /// </summary>
        private void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
            if (notificationsAreBlocked && domainId.Equals(kernel.DomainId)) return;  
            workingData.RemoveInformationsFromSubscribers(domainId, removedInformations);
            backupData.RemoveInformationsFromSubscribers(domainId, removedInformations);
            kernel.ModulesManager.NotifyDomainInformationsListChanged(domainId, addedInformations, removedInformations);
        }
        /// <summary>
        /// Sends the whole current public list rather than a delta, so one call covers any number
        /// of additions and removals.
        /// </summary>
        private void NotifyPublicInformationsListChanged()
        {
            if (notificationsAreBlocked) return;
            XmlDocument list = BuildInformationListDocument(workingData.publicInformations.Keys);
            remoteInformationProvider.NotifyInformationListChanged(list.InnerXml);
        }
        /// <summary>
        /// Parses an XML list such as &lt;InformationList&gt;&lt;Information
        /// id="A"/&gt;&lt;Information id="B"/&gt;&lt;/InformationList&gt; into ids, here A then B,
        /// and appends them to the collection passed in.
        /// </summary>
        private void BuildInformationList(String newInfoList, ICollection<string> informations)
        {
            XmlDocument document = new XmlDocument();
            // Clearing the resolver keeps the parser from fetching any external entity or DTD
            // referenced by the received text.
            document.XmlResolver = null;
            try
            {
                document.InnerXml = newInfoList; // May raise an error !
            }
            catch(Exception)
            {
                // Malformed XML is swallowed, and the collection is left unchanged, so the caller
                // sees an empty list.
                document = null;
            }
            if (document != null)
            {
                // Only the first InformationList element is read. Every Information element below
                // it adds its id, and an element without an id attribute adds an empty string.
                XmlNodeList nodes = document.GetElementsByTagName(_INFORMATIONLIST_ELEMENT_NAME);
                if (nodes.Count > 0)
                {
                    XmlElement root = nodes[0] as XmlElement;
                    XmlNodeList elements = root.GetElementsByTagName(_INFORMATION_ELEMENT_NAME);
                    foreach (XmlElement element in elements)
                    {
                        String infoId = element.GetAttribute(_INFORMATION_INFORMATIONID_ATTRIBUTE_NAME);
                        informations.Add(infoId);
                    }
                }
            }
        }
        /// <summary>
        /// Produces the XML format that BuildInformationList reads: an InformationList root with
        /// one Information element carrying an id attribute per entry, in enumeration order.
        /// </summary>
        private XmlDocument BuildInformationListDocument(IEnumerable<String> informationsToList)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement(_INFORMATIONLIST_ELEMENT_NAME);
            document.AppendChild(root);
            foreach (String infoId in informationsToList)
            {
                XmlElement node = document.CreateElement(_INFORMATION_ELEMENT_NAME);
                node.SetAttribute(_INFORMATION_INFORMATIONID_ATTRIBUTE_NAME, infoId);
                root.AppendChild(node);
            }
            return document;
        }
        #endregion

        #region DomainInformation Event Handlers
        /// <summary>
        /// Runs on the InformationChangedEvent of each registered information. It notifies local
        /// subscribers and, when remote subscriptions exist, remote kernels.
        /// </summary>
        protected void DomainInformation_InformationChanged(String infoId, string newValue)
        {
            lock (this)
            {
                NotifyDomainInformationChanged(kernel.DomainId, infoId, newValue);
                NotifyPublicInformationChanged(infoId, newValue);
            }
        }
        #endregion

        #region IInformationsProvider Members
        /// <summary>
        /// This method search for the requested Information (with its name) in the list of published informations, and returns its value.
        /// </summary>
        /// <param name="infoId">The identifier of the Information</param>
        /// <returns>The value of the information, or an empty string.</returns>
        /// <seealso cref=" KernelInterfaces.Architecture.IInformationsProvider.GetInformation"/>
        public string GetInformation(String infoId)
        {
            // An unknown id yields an empty string. During a block, the value comes from the
            // snapshot.
            String result = "";
            lock (this)
            {
                if (currentTKData.publicInformations.ContainsKey(infoId))
                {
                    result = currentTKData.publicInformations[infoId].Value;
                }
            }
            return result;
        }
        /// <summary>
        /// This method builds the list of registered informations and encode it into an XMl string.<p><b>Warning</b> This method is time-consuming.</p>
        /// </summary>
        /// <returns>A string containing an XMl description of the registered informations.</returns>
        /// <seealso cref="KernelInterfaces.Architecture.IInformationsProvider.GetInformationList"/>
        public string GetInformationList()
        {
            string descriptor = null;
            // This method locks this, like the other members, so it excludes them.
            lock (this)
            {
                // Returns null when Initialize has not run or Release has cleared the current set.
                if (currentTKData != null)
                {
                    descriptor = BuildInformationListDocument(currentTKData.publicInformations.Keys).InnerXml;
                }
            }
            return descriptor;
        }
        /// <summary>
        /// Relays a value change from a remote kernel to local subscribers; this is not suppressed
        /// by a block.
        /// </summary>
        public void NotifyARemoteInformationChanged(string infoId, string newValue, string domainId)
        {
            lock (this)
            {
                NotifyDomainInformationChanged(domainId, infoId, newValue);
            }
        }
        public void NotifyRemoteInformationListChanged(string domainId, string newInfoList)
        {
            lock (this)
            {
                List<string> newInformations = new List<string>();
                BuildInformationList(newInfoList, newInformations);
                // The domain must already be known through NotifyDomainAdded, otherwise the
                // dictionary indexer throws.
                List<string> oldInformations = remoteInformationsList[domainId];
                List<string> addedInformations = new List<string>(newInformations);
                List<string> removedInformations = new List<string>(oldInformations);
                // Computes the two set differences. For example, old [A, B] and new [B, C] give
                // removed [A] and added [C]. List.Remove drops only the first match, so duplicated
                // ids are counted per occurrence.
                foreach (string info in newInformations)
                {
                    removedInformations.Remove(info);
                }
                foreach (string info in oldInformations)
                {
                    addedInformations.Remove(info);
                }
                // The new list replaces the old one before notification, so the next report is
                // diffed against it.
                remoteInformationsList[domainId] = newInformations;
                // An unchanged list produces no notification.
                if ((addedInformations.Count > 0) || removedInformations.Count > 0)
                {
                    NotifyDomainInformationsListChanged(domainId, addedInformations, removedInformations);
                }
            }
        }
        /// <summary>
        /// Fetches and parses the new domain's list from the provider and stores it. A domain that
        /// is added again overwrites its earlier list.
        /// </summary>
        public void NotifyDomainAdded(string remoteDomainId)
        {
            lock (this)
            {
                String infoList = remoteInformationProvider.GetRemoteInformationList(remoteDomainId);
                List<string> informations = new List<string>();
                BuildInformationList(infoList, informations);
                remoteInformationsList[remoteDomainId] = informations;
                kernel.ModulesManager.NotifyDomainAdded(remoteDomainId, informations);
            }
        }
        /// <summary>
        /// Prunes the domain's subscriptions from both data sets before forgetting its list and
        /// informing the modules manager.
        /// </summary>
        public void NotifyDomainRemoved(string remoteDomainId)
        {
            lock (this)
            {
                workingData.RemoveInformationsBelongingToDomainFromSubscribers(remoteDomainId);
                backupData.RemoveInformationsBelongingToDomainFromSubscribers(remoteDomainId);
                if (remoteInformationsList.ContainsKey(remoteDomainId))
                {
                    remoteInformationsList.Remove(remoteDomainId);
                }
                kernel.ModulesManager.NotifyDomainRemoved(remoteDomainId);
            }
        }
        /// <summary>
        /// Counts one more remote subscription to a public id; it returns false when the id is not
        /// public in the current set. During a block, the count lands in the backup.
        /// </summary>
        public bool SubscribeToInformationChange(string infoId)
        {
            lock (this)
            {
                if (currentTKData.publicSubscriptions.ContainsKey(infoId))
                {
                    currentTKData.publicSubscriptions[infoId]++;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool UnsubscribeToInformationChange(string infoId)
        {
            bool result = false;
            lock (this)
            {
                if (currentTKData.publicSubscriptions.ContainsKey(infoId))
                {
                    // A count that is already zero is left as is, and the method returns false, so
                    // counts never go negative.
                    if (currentTKData.publicSubscriptions[infoId] < 1) return result;
                    currentTKData.publicSubscriptions[infoId]--;
                    result = true;
                }
            }
            return result;
        }
        #endregion        
  
        #region IInformationsManager Membres
        /// <summary>
        /// Opens or closes one nesting level of notification blocking; both directions need
        /// matching calls to balance.
        /// </summary>
        public void AllowNotifications(bool allow)
        {
            lock (this)
            {
                if (allow)
                {
                    // Extra allow calls at zero do not drive the count negative, and each of them
                    // repeats the diff below.
                    if (notificationBlocksCount >= 1)
                    {
                        notificationBlocksCount--;
                    }

                    if (notificationBlocksCount == 0)
                    {
                        // The flag is cleared first because every Notify helper called below
                        // returns early while it is set.
                        notificationsAreBlocked = false;

                        // Send notifications for all registered information
                        List<string> addedRegisteredInformations = new List<string>();
                        List<string> removedRegisteredInformations = new List<string>();
                        Dictionary<string, string> changedRegisteredValues = new Dictionary<string, string>();
                        // The diff runs before RestoreData and before the switch back to
                        // workingData, while backupData still holds the pre-block snapshot.
                        CompareCurrentListToBackupList(workingData.registeredInformations, backupData.registeredInformations, addedRegisteredInformations, removedRegisteredInformations, changedRegisteredValues);


                        // Send notifications for all public information
                        List<string> addedPublicInformations = new List<string>();
                        List<string> removedPublicInformations = new List<string>();
                        Dictionary<string, string> changedPublicValues = new Dictionary<string, string>();
                        CompareCurrentListToBackupList(workingData.publicInformations, backupData.publicInformations, addedPublicInformations, removedPublicInformations, changedPublicValues);

                        RestoreData();
                        // From here on, readers see the live set again.
                        currentTKData = workingData;

                        //Display the events
                        foreach (KeyValuePair<string, string> changedValue in changedRegisteredValues)
                        {
                            NotifyDomainInformationChanged(kernel.DomainId, changedValue.Key, changedValue.Value);
                        }
                        // All registered additions and removals made during the block reach the
                        // modules manager as a single list change.
                        if ((addedRegisteredInformations.Count > 0) || removedRegisteredInformations.Count > 0)
                        {
                            NotifyDomainInformationsListChanged(kernel.DomainId, addedRegisteredInformations, removedRegisteredInformations);
                        }

                        // Public value changes are forwarded only for ids that remote kernels
                        // subscribe to.
                        foreach (KeyValuePair<string, string> changedValue in changedPublicValues)
                        {
                            NotifyPublicInformationChanged(changedValue.Key, changedValue.Value);
                        }
                        // A single full-list message covers every public addition and removal made
                        // during the block.
                        if ((addedPublicInformations.Count > 0) || removedPublicInformations.Count > 0)
                        {
                            NotifyPublicInformationsListChanged();
                        }
                    }
                }
                else
                {
                    notificationBlocksCount++;
                    // Only the outermost block takes a snapshot of workingData, so changes made
                    // in nested levels are still reported when the last block ends.
                    if (notificationBlocksCount == 1)
                    {
                        notificationsAreBlocked = true;
                        BackupData();
                        currentTKData = backupData;
                    }
                }
            }
        }
        /// <summary>
        /// The local domain is answered from the current set, with an empty string for an unknown
        /// id; any other domain is asked through the remote provider.
        /// </summary>
        public string GetDomainInformation(string domainId, string infoId)
        {
            String result = "";
            lock (this)
            {
                if (domainId.Equals(kernel.DomainId))
                {
                    if (currentTKData.registeredInformations.ContainsKey(infoId))
                    {
                        result = currentTKData.registeredInformations[infoId].Value;
                    }
                }
                else
                {
                    result = remoteInformationProvider.GetRemoteInformation(domainId, infoId);
                }
            }
            return result;
        }
        /// <summary>
        /// The local domain's list is built from the current set; other domains get the provider's
        /// XML unchanged.
        /// </summary>
        public string GetDomainInformationList(string domainId)
        {
            string result;
            lock (this)
            {
                if (domainId.Equals(kernel.DomainId))
                {
                    result = BuildInformationListDocument(currentTKData.registeredInformations.Keys).InnerXml;
                }
                else
                {
                    result = remoteInformationProvider.GetRemoteInformationList(domainId);
                }
            }
            return result;
        }
        /// <summary>
        /// A second registration of the same id is ignored, so its handler is not attached twice.
        /// </summary>
        public void RegisterInformation(Information informationToRegister)
        {
            lock (this)
            {
                string informationName = informationToRegister.Id;
                if (!workingData.registeredInformations.ContainsKey(informationName))
                {
                    workingData.registeredInformations.Add(informationName, informationToRegister);
                    // From here on, every change to this information reaches
                    // DomainInformation_InformationChanged.
                    informationToRegister.InformationChangedEvent += new InformationChangedEventHandler(DomainInformation_InformationChanged);
                    List<string> addedInformations = new List<string>(new string[] { informationName });
                    List<string> removedInformations = new List<string>();
                    // While blocked, this notification is dropped, and the addition is reported
                    // later by the diff in AllowNotifications(true), since the snapshot lacks the
                    // id.
                    NotifyDomainInformationsListChanged(kernel.DomainId, addedInformations, removedInformations);
                    // Public informations also get an entry in the public list and a subscription
                    // count starting at zero; SubscribeToInformationChange needs that entry.
                    if (informationToRegister.Visibility == InformationVisibility.Public)
                    {
                        workingData.publicInformations.Add(informationName, informationToRegister);
                        workingData.publicSubscriptions.Add(informationName, 0);
                        NotifyPublicInformationsListChanged();
                    }
                }
            }
        }
        /// <summary>
        /// While blocked, the subscriber is added to both sets so that they stay in step. The
        /// method returns false for the local domain; for a remote domain, it returns the
        /// provider's result.
        /// </summary>
        public bool SubscribeToDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber)
        {
            bool result = false;
            lock (this)
            {
                workingData.SubscribeToDomainInformationChange(domainId, infoId, subscriber);
                if (notificationsAreBlocked)
                {
                    backupData.SubscribeToDomainInformationChange(domainId, infoId, subscriber);
                }
                if (!domainId.Equals(kernel.DomainId))
                {
                    result = remoteInformationProvider.SubscribeToRemoteInformationChange(domainId, infoId);
                }
            }
            return result;
        }
        /// <summary>
        /// Removes every trace of the id from workingData: local subscribers, its subscription
        /// count, its public entry and its registered entry. Each part that existed triggers its
        /// own list notification; an unknown id changes nothing.
        /// </summary>
        public void UnregisterInformation(string infoId)
        {
            lock (this)
            {
                if (workingData.localSubscribers.ContainsKey(kernel.DomainId))
                {
                    Dictionary<string, List<IInformationSubscriber>> list = workingData.localSubscribers[kernel.DomainId];
                    if (list.ContainsKey(infoId))
                    {
                        list.Remove(infoId);
                    }
                }

                if (workingData.publicSubscriptions.ContainsKey(infoId))
                {
                    workingData.publicSubscriptions.Remove(infoId);
                }

                if (workingData.publicInformations.ContainsKey(infoId))
                {
                    workingData.publicInformations.Remove(infoId);
                    NotifyPublicInformationsListChanged();
                }

                if (workingData.registeredInformations.ContainsKey(infoId))
                {
                    workingData.registeredInformations.Remove(infoId);
                    List<string> addedInformations = new List<string>();
                    List<string> removedInformations = new List<string>(new string[] { infoId });
                    NotifyDomainInformationsListChanged(kernel.DomainId, addedInformations, removedInformations);
                }
            }
        }
        /// <summary>
        /// Unregisters all informations whose Owner is the same reference as the given element.
        /// </summary>
        public void UnregisterInformations(IArchitectureElement owner)
        {
            lock (this)
            {
                // Wrapping the loop in a block collects all the removals into one diff, so
                // subscribers get one list change instead of one per id. The lock is re-entrant,
                // so the nested AllowNotifications call can take it again.
                AllowNotifications(false);
                // The ids are gathered first, because removing from registeredInformations while
                // enumerating its values would invalidate the enumerator.
                List<string> infosToUnregister = new List<string>();
                foreach (Information info in workingData.registeredInformations.Values)
                {
                    if (info.Owner == owner)
                    {
                        infosToUnregister.Add(info.Id);
                    }
                }
                foreach (string infoId in infosToUnregister)
                {
                    UnregisterInformation(infoId);
                }
                AllowNotifications(true);
            }
        }
        public bool UnsubscribeFromDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber)
        {
            // For the local domain, the result stays true; for remote domains, the provider's
            // answer is returned.
            bool result = true;
            lock (this)
            {
                workingData.UnsubscribeFromDomainInformationChange(domainId, infoId, subscriber);
                if (notificationsAreBlocked)
                {
                    backupData.UnsubscribeFromDomainInformationChange(domainId, infoId, subscriber);
                }
                if (!domainId.Equals(kernel.DomainId))
                {
                    result = remoteInformationProvider.UnsubscribeToRemoteInformationChange(domainId, infoId);
                }
            }
            return result;
        }
        /// <summary>
        /// Drops every subscription held by the owner, in the backup too while a block is active.
        /// </summary>
        public void UnsubscribeInformationChanges(IArchitectureElement owner)
        {
            lock (this)
            {
                workingData.UnsubscribeInformationChanges(owner);
                if (notificationsAreBlocked)
                {
                    backupData.UnsubscribeInformationChanges(owner);
                }
            }
        }
        public string GetDtmId()
        {
            // The assertion only checks in debug builds that the provider has not been cleared by
            // Release.
            Debug.Assert(remoteInformationProvider != null);

            return remoteInformationProvider.GetDtmID();
        }
        #endregion
    }
}
