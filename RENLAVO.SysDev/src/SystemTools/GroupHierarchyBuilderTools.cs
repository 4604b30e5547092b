/*
 * Builds an indented XML fragment describing a device's group tree and manages change
 * notifications for device labels. GroupHierarchyBuilderTools opens a DeviceGroupHierarchy
 * element, asks a data provider for the root groups and writes each labelled group recursively,
 * appends the finished fragments that the provider returns for sub-devices, then closes the
 * element. It returns null when no group and no sub-device contributed anything.
 * GroupHierarchyDeviceDataProvidersDefault resolves a label id to an attribute: the first path
 * node of the id selects a registered port, and the rest of the path is looked up in that port.
 * Its nested manager keeps one bridge object per label id, and each bridge is attached to the
 * attribute's ValueChanged event only while it holds at least one delegate.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Collections.Generic;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;

using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.SystemTools
{
    public class GroupHierarchyBuilderTools
    {
        #region Constant(s)

        /// <summary>
        /// Method names that go only into the diagnostic messages below. Their values are used as
        /// they stand, even where they differ from the constant's name.
        /// </summary>
        private const string _FunctionNameBuildDeviceSelectableGroupHierarchy = "BuildDeviceGroupHierarchy";
        private const string _FunctionNameWriteDeviceSelectedGroupHierarchyRootNodeStart = "WriteDeviceGroupHierarchyRootNodeStart";
        private const string _FunctionNameBuildSelectableGroupHierarchy = "BuildGroupHierarchy";

        private const string _ParameterNameSelectableGroupHierarchyDataProvider = "selectableGroupHierarchyDataProvider";

        /// <summary>
        /// Message formats: {0} is the full type name, {1} the method name and {2} the parameter
        /// name or id. They are always formatted with CultureInfo.InvariantCulture.
        /// </summary>
        private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
        private const string _ErrorMsgCanNotRetrieveLabelForGroup = "{0}-{1} : can not retrieve the label for the group \"{2}\".";
        private const string _ErrorMsgCanNotRetrieveLabelForDevice = "{0}-{1} : can not retrieve the label for the device \"{2}\".";
        private const string _ErrorMsgCanBuildGroupHierarchyForGroup = "{0}-{1} : can not build the group hierarchy for the group \"{2}\".";

        /// <summary>
        /// Initial capacity of the StringBuilder. A longer hierarchy still fits, because the
        /// builder grows as needed.
        /// </summary>
        private const int _GroupHierarchyStringDefaultLength = 8192;

        /// <summary>
        /// XML attribute and element names shared by the writer below. They are public so that code
        /// reading the fragment can use the same names.
        /// </summary>
        public const string _GroupHierarchyVersionXmlAttributeName = "version";

        public const string _GroupHierarchyDeviceIdXmlAttributeName = "deviceId";
        public const string _GroupHierarchyLabelXmlAttributeName = "label";
        public const string _GroupHierarchySelectedXmlAttributeName = "selected";

        public const string _GroupHierarchyGroupXmlNodeName = "Group";
        public const string _GroupHierarchyGroupIdXmlAttributeName = "groupId";

        public const string _GroupHierarchyDeviceXmlNodeName = "DeviceGroupHierarchy";

        /// <summary>
        /// Version string written on every device root element.
        /// </summary>
        public const string _GroupHierarchyCurrentVersion = "1.0.0.0";

        #endregion Constant(s)

        #region Nested type(s)

        /// <summary>
        /// Keys for device-level data. Count comes after the real ids, so its value (2) equals
        /// their number.
        /// </summary>
        public enum GroupHierarchyDeviceDataId
        {
            Label,
            SelectionState,

            Count
        }

        public enum GroupHierarchyGroupDataId
        {
            Label,
            SelectionState,

            Count
        }

        /// <summary>
        /// Data source for the builder. GetGroups(null) yields the root groups. GetData returns
        /// null when a value is absent. GetGroupHierarchy returns a sub-device's finished fragment,
        /// or null or empty when it has none.
        /// </summary>
        public interface IGroupHierarchyBuilderDataProvider
        {
            string GetGroupHierarchy(IDeviceBrick device);
            IList<IGroup> GetGroups(IGroup parentGroup);

            string GetData(GroupHierarchyDeviceDataId dataId);
            string GetData(IGroup group, GroupHierarchyGroupDataId groupDataId);
        }

        /// <summary>
        /// Partial provider that stores device-level data and the root groups. Subclasses must
        /// supply the per-group data and the sub-device fragments.
        /// </summary>
        public abstract class GroupHierarchyBuilderDataProviderBase : IGroupHierarchyBuilderDataProvider
        {
            #region Member(s)

            /// <summary>
            /// Device given at construction. The base only exposes it to subclasses through Device.
            /// </summary>
            private readonly IDeviceBrick device = null;

            /// <summary>
            /// Root groups returned by GetGroups(null). Callers fill this list through RootGroups,
            /// which hands out the list itself rather than a copy.
            /// </summary>
            private readonly List<IGroup> rootGroups = new List<IGroup>();

            /// <summary>
            /// Device data keyed by id. A missing key means GetData returns null.
            /// </summary>
            private readonly Dictionary<GroupHierarchyDeviceDataId, string> deviceData = new Dictionary<GroupHierarchyDeviceDataId, string>();

            #endregion Member(s)

            #region Constructor(s) and destructor

            protected GroupHierarchyBuilderDataProviderBase(IDeviceBrick theDevice)
            {
                device = theDevice;
            }

            #endregion Constructor(s) and destructor

            #region Method(s)

            #region Properties

            protected IDeviceBrick Device
            {
                get { return device; }
            }

            public IList<IGroup> RootGroups
            {
                get { return rootGroups; }
            }

            #endregion Properties

            #region Public method(s)

            /// <summary>
            /// Clears only the device data. The root groups stay registered.
            /// </summary>
            public virtual void ClearData()
            {
                deviceData.Clear();
            }

            /// <summary>
            /// Upserts a non-null value. A null value removes the entry, so a later GetData returns
            /// null; for SelectionState, the builder then omits the selected attribute.
            /// </summary>
            public void SetData(GroupHierarchyDeviceDataId dataId, string data)
            {
                bool deviceDataContainsDataId = deviceData.ContainsKey(dataId);

                if (data != null)
                {
                    if (deviceDataContainsDataId)
                        deviceData[dataId] = data;
                    else
                        deviceData.Add(dataId, data);
                }
                else
                {
                    if (deviceDataContainsDataId)
                        deviceData.Remove(dataId);
                }
            }

            /// <summary>
            /// Returns a new list on each call, so callers can modify it without touching
            /// rootGroups. A null parent gives the root groups; any other parent gives that group's
            /// subgroups.
            /// </summary>
            public virtual IList<IGroup> GetGroups(IGroup parentGroup)
            {
                List<IGroup> groups = new List<IGroup>();

                if (parentGroup != null)
                    groups.AddRange(parentGroup.GetSubgroups());
                else
                    groups.AddRange(rootGroups);

                return groups;
            }

            /// <summary>
            /// Returns null for an id that has never been set or was cleared.
            /// </summary>
            public string GetData(GroupHierarchyDeviceDataId dataId)
            {
                string data = null;

                bool deviceDataContainsDataId = deviceData.ContainsKey(dataId);

                if (deviceDataContainsDataId)
                    data = deviceData[dataId];

                return data;
            }

            public abstract string GetGroupHierarchy(IDeviceBrick device);

            public abstract string GetData(IGroup group, GroupHierarchyGroupDataId groupDataId);

            #endregion Public method(s)

            #endregion Method(s)
        }

        #endregion Nested type(s)

        #region Member(s)

        /// <summary>
        /// Device whose FullId is written on the root element and whose SubDevices supply nested
        /// fragments.
        /// </summary>
        private readonly IDeviceBrick deviceBrick = null;

        #endregion Member(s)

        #region Constructor(s) and destructor

        public GroupHierarchyBuilderTools(IDeviceBrick myDeviceBrick)
        {
            deviceBrick = myDeviceBrick;
        }

        #endregion Constructor(s) and destructor

        #region Method(s)

        #region Public method(s)

        public IDeviceBrick MyDeviceBrick
        {
            get { return deviceBrick; }
        }

        /// <summary>
        /// Writes the device element, the groups and the sub-device fragments into one
        /// StringBuilder. The result is kept only if something real was added. For example, if
        /// there are no labelled root groups and both sub-devices return null, the method returns
        /// null, even though an empty root element was written. If one sub-device returns a
        /// fragment, the whole string is returned with that fragment nested inside.
        /// </summary>
        public string BuildDeviceGroupHierarchy(IGroupHierarchyBuilderDataProvider groupHierarchyBuilderDataProvider)
        {
            // Checked only in debug builds. In a release build, a null provider instead throws
            // NullReferenceException at its first use.
            Debug.Assert(groupHierarchyBuilderDataProvider != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameBuildDeviceSelectableGroupHierarchy, _ParameterNameSelectableGroupHierarchyDataProvider));

            StringBuilder stringBuilder = new StringBuilder(_GroupHierarchyStringDefaultLength);

            bool hasGroupHierarchy = false;

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = Encoding.UTF8;
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.OmitXmlDeclaration = true;
            // Fragment conformance and no declaration produce a string that a parent device's
            // builder can insert verbatim with WriteRaw, as done below for sub-devices.
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
            
            XmlWriter xmlWriter = XmlWriter.Create(stringBuilder, xmlWriterSettings);

            // The root start tag must be written before the groups so that they nest inside it.
            WriteDeviceGroupHierarchyRootNodeStart(groupHierarchyBuilderDataProvider, xmlWriter);

            IList<IGroup> groups = groupHierarchyBuilderDataProvider.GetGroups(null);
            int groupsCount = groups.Count;

            // The compound |= evaluates its right side every time, so every root group is written,
            // even after one has already set the flag.
            for (int groupIndex = 0; groupIndex < groupsCount; groupIndex++)
                hasGroupHierarchy |= BuildGroupHierarchy(groupHierarchyBuilderDataProvider, groups[groupIndex], xmlWriter);

            // Each sub-device's fragment goes after this device's groups. WriteRaw inserts it
            // without escaping or checking, so it must already be well-formed XML, as produced by
            // this same method for that sub-device.
            foreach (KeyValuePair<string, IDeviceBrick> subDeviceEntry in deviceBrick.SubDevices)
            {
                string subGroupHierarchy = groupHierarchyBuilderDataProvider.GetGroupHierarchy(subDeviceEntry.Value);
                bool hasSubGroupHierarchy = !String.IsNullOrEmpty(subGroupHierarchy);

                hasGroupHierarchy |= hasSubGroupHierarchy;

                if (hasSubGroupHierarchy)
                    xmlWriter.WriteRaw(subGroupHierarchy);
            }

            // Closes the element opened by WriteDeviceGroupHierarchyRootNodeStart. The two calls
            // must stay paired on the same writer.
            WriteDeviceGroupHierarchyRootNodeEnd(groupHierarchyBuilderDataProvider, xmlWriter);

            // Flush and Close must come before the StringBuilder is read; otherwise, buffered
            // output could be missing from the string.
            xmlWriter.Flush();
            xmlWriter.Close();

            string groupHierarchy = null;

            if (hasGroupHierarchy)
                groupHierarchy = stringBuilder.ToString();

            return groupHierarchy;
        }

        /// <summary>
        /// Writes the attributes in a fixed order: label, the optional selected, deviceId, version.
        /// The selection state is lowercased, so "True" becomes "true".
        /// </summary>
        public void WriteDeviceGroupHierarchyRootNodeStart(IGroupHierarchyBuilderDataProvider groupHierarchyBuilderDataProvider, XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(_GroupHierarchyDeviceXmlNodeName);

            string deviceLabel = groupHierarchyBuilderDataProvider.GetData(GroupHierarchyDeviceDataId.Label);
            Debug.Assert(deviceLabel != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveLabelForDevice, GetType().FullName, _FunctionNameWriteDeviceSelectedGroupHierarchyRootNodeStart, deviceBrick.DeviceId));
            xmlWriter.WriteAttributeString(_GroupHierarchyLabelXmlAttributeName, deviceLabel);

            string selectionState = groupHierarchyBuilderDataProvider.GetData(GroupHierarchyDeviceDataId.SelectionState);
            // The selected attribute is left out entirely when the provider has no selection
            // state.
            if (selectionState != null)
                xmlWriter.WriteAttributeString(_GroupHierarchySelectedXmlAttributeName, selectionState.ToLower());

            // The root element carries FullId, while the label assertion message above reports
            // DeviceId.
            xmlWriter.WriteAttributeString(_GroupHierarchyDeviceIdXmlAttributeName, deviceBrick.FullId);
            xmlWriter.WriteAttributeString(_GroupHierarchyVersionXmlAttributeName, _GroupHierarchyCurrentVersion);
        }

        /// <summary>
        /// Writes only the end tag. The provider parameter is not read.
        /// </summary>
        public void WriteDeviceGroupHierarchyRootNodeEnd(IGroupHierarchyBuilderDataProvider groupHierarchyBuilderDataProvider, XmlWriter xmlWriter)
        {
            xmlWriter.WriteEndElement();
        }

        #endregion Public method(s)

        #region Private method(s)

        /// <summary>
        /// Recursive writer for one group and its descendants. A labelled group becomes a Group
        /// element with label, the optional selected, and groupId, with its subgroups nested
        /// inside. A group without a label is skipped together with its whole subtree. The return
        /// value is true only when this group itself was written; child results are ignored. For
        /// example, labelled A with unlabelled child B yields an empty Group element for A and
        /// returns true.
        /// </summary>
        private bool BuildGroupHierarchy(IGroupHierarchyBuilderDataProvider groupHierarchyBuilderDataProvider, IGroup group, XmlWriter xmlWriter)
        {
            bool hasGroupHierarchy = false;

            // A null entry in a group list writes nothing and returns false.
            if (group != null)
            {
                string label = groupHierarchyBuilderDataProvider.GetData(group, GroupHierarchyGroupDataId.Label);
                // Both values are fetched before the label check, so the provider is asked for the
                // selection state even for groups that get skipped.
                string selectionState = groupHierarchyBuilderDataProvider.GetData(group, GroupHierarchyGroupDataId.SelectionState);

                if (label != null)
                {
                    xmlWriter.WriteStartElement(_GroupHierarchyGroupXmlNodeName);

                    xmlWriter.WriteAttributeString(_GroupHierarchyLabelXmlAttributeName, label);

                    if (selectionState != null)
                        xmlWriter.WriteAttributeString(_GroupHierarchySelectedXmlAttributeName, selectionState.ToLower());

                    xmlWriter.WriteAttributeString(_GroupHierarchyGroupIdXmlAttributeName, group.Id);

                    // Subgroups come straight from the group, not from the provider's GetGroups.
                    // An override of GetGroups therefore affects only the root level.
                    IList<IGroup> subGroups = group.GetSubgroups();
                    int subGroupsCount = subGroups.Count;

                    for (int subGroupIndex = 0; subGroupIndex < subGroupsCount; subGroupIndex++)
                        BuildGroupHierarchy(groupHierarchyBuilderDataProvider, subGroups[subGroupIndex], xmlWriter);
                    
                    xmlWriter.WriteEndElement();

                    hasGroupHierarchy = true;
                }
                else
                {
                    // In this branch the label is null, so in debug builds both the assertion and
                    // Debug.Fail report. In a release build the group is skipped silently.
                    Debug.Assert(label != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveLabelForGroup, GetType().FullName, _FunctionNameBuildSelectableGroupHierarchy, group.Id));
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanBuildGroupHierarchyForGroup, GetType().FullName, _FunctionNameBuildSelectableGroupHierarchy, group.Id));
                }
            }

            return hasGroupHierarchy;
        }

        #endregion Private method(s)

        #endregion Method(s)
    }

    /// <summary>
    /// Device data provider that serves labels from registered parameter ports and manages
    /// subscriptions to label changes. A label id is a path whose first node names a registered
    /// port; the remaining path names the attribute inside that port.
    /// </summary>
    public class GroupHierarchyDeviceDataProvidersDefault : GroupHierarchyTools.Tools.IHierarchyDeviceDataProvider
    {
        #region Constant(s)

        #region Method(s) name(s)

        protected const string _FunctionNameSubscribeToLabelValueChanged = "SubscribeToLabelValueChanged";
        protected const string _FunctionNameUnSubscribeToLabelValueChanged = "UnSubscribeToLabelValueChanged";

        #endregion Method(s) name(s)

        #region Parameter(s) name(s)

        protected const string _ParameterNameLabelId = "labelId";
        protected const string _ParameterNameLabelValueChangedDelegate = "labelValueChangedDelegate";

        #endregion Parameter(s) name(s)

        #region Error(s) message(s)

        protected const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
        protected const string _ErrorMsgParameterCanNotBeNullOrEmpty = "{0}-{1} : parameter \"{2}\" can not be null or empty.";

        #endregion Error(s) message(s)

        #endregion Constant(s)

        #region Member(s)

        /// <summary>
        /// Id of the device. The tools adapter passes it on so that diagnostics and change
        /// callbacks can report it.
        /// </summary>
        private readonly string deviceId = String.Empty;

        /// <summary>
        /// Ports keyed by provider id, matched against the first node of each label id.
        /// </summary>
        private readonly Dictionary<string, IParametersManagerPort> labelProviders = new Dictionary<string, IParametersManagerPort>();

        /// <summary>
        /// Adapter that passes this provider to the manager, giving the manager access to the
        /// protected GetLabelAttribute.
        /// </summary>
        private readonly DeviceLabelValueChangedDelegatesManagerTools deviceLabelValueChangedDelegatesManagerTools = null;
        private readonly DeviceLabelValueChangedDelegatesManager deviceLabelValueChangedDelegatesManager = null;

        #endregion Member(s)
        
        #region Constructor(s) and destructor

        /// <summary>
        /// The adapter is built from this object first, because the manager's constructor needs it.
        /// </summary>
        public GroupHierarchyDeviceDataProvidersDefault(string myDeviceId)
        {
            deviceId = myDeviceId;

            deviceLabelValueChangedDelegatesManagerTools = new DeviceLabelValueChangedDelegatesManagerTools(this);
            deviceLabelValueChangedDelegatesManager = new DeviceLabelValueChangedDelegatesManager(deviceLabelValueChangedDelegatesManagerTools);
        }

        #endregion Constructor(s) and destructor

        #region Method(s)

        #region Properties

        protected DeviceLabelValueChangedDelegatesManagerTools MyDeviceLabelValueChangedDelegatesManagerTools
        {
            get { return deviceLabelValueChangedDelegatesManagerTools; }
        }
        protected DeviceLabelValueChangedDelegatesManager MyDeviceLabelValueChangedDelegatesManager
        {
            get { return deviceLabelValueChangedDelegatesManager; }
        }

        protected IDictionary<string, IParametersManagerPort> LabelProviders
        {
            get { return labelProviders; }
        }

        public virtual string DeviceId
        {
            get { return deviceId; }
        }

        #endregion Properties

        #region Public method(s)

        /// <summary>
        /// Adds or replaces a port. Replacing a port does not move existing subscriptions: they
        /// stay attached to the attributes that were resolved when they were made.
        /// </summary>
        public void AddLabelProvider(string providerId, IParametersManagerPort labelProvider)
        {
            bool labelProviderContainsProviderId = labelProviders.ContainsKey(providerId);

            if (labelProviderContainsProviderId)
                labelProviders[providerId] = labelProvider;
            else
                labelProviders.Add(providerId, labelProvider);
        }

        /// <summary>
        /// In a release build, an empty label id or a null delegate is ignored without any report.
        /// Otherwise the manager resolves the attribute; an unknown label registers nothing and is
        /// reported only in debug builds.
        /// </summary>
        public virtual void SubscribeToLabelValueChanged(string labelId, GroupHierarchyTools.Tools.HierarchyLabelValueChangedDelegate labelValueChangedDelegate)
        {
            Debug.Assert(!String.IsNullOrEmpty(labelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, GetType().FullName, _FunctionNameSubscribeToLabelValueChanged, _ParameterNameLabelId));
            Debug.Assert(labelValueChangedDelegate != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameSubscribeToLabelValueChanged, _ParameterNameLabelValueChangedDelegate));

            bool labelIdIsValid = !String.IsNullOrEmpty(labelId);

            if (labelValueChangedDelegate != null && labelIdIsValid)
                deviceLabelValueChangedDelegatesManager.AddDelegate(labelId, labelValueChangedDelegate);
        }

        /// <summary>
        /// Uses the same argument guard as subscribing. The delegate must be the same instance that
        /// was subscribed for it to be found.
        /// </summary>
        public virtual void UnSubscribeToLabelValueChanged(string labelId, GroupHierarchyTools.Tools.HierarchyLabelValueChangedDelegate labelValueChangedDelegate)
        {
            Debug.Assert(!String.IsNullOrEmpty(labelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, GetType().FullName, _FunctionNameUnSubscribeToLabelValueChanged, _ParameterNameLabelId));
            Debug.Assert(labelValueChangedDelegate != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameUnSubscribeToLabelValueChanged, _ParameterNameLabelValueChangedDelegate));

            bool labelIdIsValid = !String.IsNullOrEmpty(labelId);

            if (labelValueChangedDelegate != null && labelIdIsValid)
                deviceLabelValueChangedDelegatesManager.RemoveDelegate(labelId, labelValueChangedDelegate);
        }

        /// <summary>
        /// Returns null when the port or the attribute cannot be found. Otherwise it returns the
        /// attribute's AsString text.
        /// </summary>
        public virtual string GetLabel(string labelId)
        {
            string label = null;

            IAttribute labelAttribute = GetLabelAttribute(labelId);

            if (labelAttribute != null)
                label = labelAttribute.AsString();

            return label;
        }

        /// <summary>
        /// Detaches every bridge from its attribute and forgets all label entries. Delegates that
        /// were subscribed are no longer called afterwards.
        /// </summary>
        public virtual void Release()
        {
            deviceLabelValueChangedDelegatesManager.Release();
        }

        #endregion Public method(s)

        #region Protected method(s)

        /// <summary>
        /// Splits the label id with ElementPath. The first node selects the port, and the remainder
        /// is passed to that port's GetAttribute. If no port is registered under the first node,
        /// the result is null and no port is asked.
        /// </summary>
        protected virtual IAttribute GetLabelAttribute(string labelId)
        {
            IAttribute labelAttribute = null;

            string providerId = ElementPath._GetFirstNode(labelId);

            bool labelProvidersContainsProviderId = labelProviders.ContainsKey(providerId);

            if (labelProvidersContainsProviderId)
            {
                IParametersManagerPort labelProvider = labelProviders[providerId];
                string attributePath = ElementPath._RemoveFirstNode(labelId);

                labelAttribute = labelProvider.GetAttribute(attributePath);
            }

            return labelAttribute;
        }

        #endregion Protected method(s)

        #endregion Method(s)

        #region Nested type(s)

        /// <summary>
        /// Forwards both tools interfaces to the owning provider, so the manager and the bridges
        /// read the device id and resolve attributes through it.
        /// </summary>
        protected class DeviceLabelValueChangedDelegatesManagerTools : DeviceLabelValueChangedDelegatesManager.ITools, LabelValueChangedDelegatesInterface.ITools
        {
            #region Member(s)

            private readonly GroupHierarchyDeviceDataProvidersDefault deviceDataProvider = null;

            #endregion Member(s)

            #region Constructor(s) and destructor

            public DeviceLabelValueChangedDelegatesManagerTools(GroupHierarchyDeviceDataProvidersDefault myDeviceDataProvider)
            {
                deviceDataProvider = myDeviceDataProvider;
            }

            #endregion Constructor(s) and destructor

            #region Method(s)

            #region Public method(s)

            /// <summary>
            /// Reaches the owner's protected virtual GetLabelAttribute. A subclass override is
            /// therefore also used for subscriptions.
            /// </summary>
            public IAttribute GetLabelAttribute(string labelId)
            {
                return deviceDataProvider.GetLabelAttribute(labelId);
            }

            public string DeviceId
            {
                get { return deviceDataProvider.DeviceId; }
            }

            #endregion Public method(s)

            #endregion Method(s)
        }

        /// <summary>
        /// Keeps one bridge per label id and routes add and remove requests to it. Entries are
        /// dropped once their last delegate is removed.
        /// </summary>
        protected class DeviceLabelValueChangedDelegatesManager
        {
            #region Constant(s)

            #region Method(s) name(s)

            protected const string _FunctionNameDeviceLabelValueChangedDelegatesManager = "DeviceLabelValueChangedDelegatesManager";
            protected const string _FunctionNameAddDelegate = "AddDelegate";
            protected const string _FunctionNameRemoveDelegate = "RemoveDelegate";

            #endregion Method(s) name(s)

            #region Parameter(s) name(s)

            protected const string _ParameterNameMyCommonData = "myCommonData";
            protected const string _ParameterNameLabelId = "labelId";
            protected const string _ParameterNameHierarchyLabelValueChangedDelegate = "hierarchyLabelValueChangedDelegate";

            #endregion Parameter(s) name(s)

            #region Error(s) message(s)

            private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

            private const string _ErrorMsgCanNotFindAttributeFromLabelId = "{0}-{1} : can not find the attribute from the label id \"{2}\" in the device of id \"{3}\".";
            private const string _ErrorMsgDelegateNotRegistered = "{0}-{1} : the delegate \"{2}\" for the label id \"{3}\" from the device of id \"{4}\" is not registered.";

            #endregion Error(s) message(s)

            #endregion Constant(s)

            #region Nested type(s)

            /// <summary>
            /// Adds attribute resolution to the bridge's tools contract, so one adapter object can
            /// serve both levels.
            /// </summary>
            public interface ITools : LabelValueChangedDelegatesInterface.ITools
            {
                IAttribute GetLabelAttribute(string labelId);
            }

            #endregion Nested type(s)

            #region Member(s)

            private readonly ITools tools = null;

            /// <summary>
            /// Label id to bridge. A bridge keeps the attribute it was created with for as long as
            /// its entry exists.
            /// </summary>
            private readonly Dictionary<string, LabelValueChangedDelegatesInterface> labelDelegateInterfaces = new Dictionary<string, LabelValueChangedDelegatesInterface>();

            #endregion Member(s)

            #region Constructor(s) and destructor

            public DeviceLabelValueChangedDelegatesManager(ITools myTools)
            {
                Debug.Assert(myTools != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameDeviceLabelValueChangedDelegatesManager, _ParameterNameMyCommonData));

                tools = myTools;
            }

            #endregion Constructor(s) and destructor

            #region Method(s)

            #region Public method(s)

            /// <summary>
            /// The attribute is resolved on every call, but for a label id that is already present
            /// the freshly resolved attribute is not used; the delegate joins the bridge that
            /// already exists.
            /// </summary>
            public void AddDelegate(string labelId, GroupHierarchyTools.Tools.HierarchyLabelValueChangedDelegate hierarchyLabelValueChangedDelegate)
            {
                Debug.Assert(!String.IsNullOrEmpty(labelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameAddDelegate, _ParameterNameLabelId));
                Debug.Assert(!String.IsNullOrEmpty(labelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameAddDelegate, _ParameterNameHierarchyLabelValueChangedDelegate));

                // A null result means the label cannot be resolved. Nothing is registered, and the
                // failure is reported only in debug builds.
                IAttribute attribute = tools.GetLabelAttribute(labelId);

                if (attribute != null)
                {
                    LabelValueChangedDelegatesInterface labelValueChangedDelegatesInterface = null;

                    bool labelDelegateInterfacesContainsLabelId = labelDelegateInterfaces.ContainsKey(labelId);

                    if (labelDelegateInterfacesContainsLabelId)
                    {
                        labelValueChangedDelegatesInterface = labelDelegateInterfaces[labelId];
                    }
                    else
                    {
                        // A new bridge is created only when the label resolves. It is stored
                        // before the delegate is added, so later calls reuse it.
                        labelValueChangedDelegatesInterface = new LabelValueChangedDelegatesInterface(tools, labelId, attribute);
                        labelDelegateInterfaces.Add(labelId, labelValueChangedDelegatesInterface);
                    }

                    labelValueChangedDelegatesInterface.AddDelegate(hierarchyLabelValueChangedDelegate);
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttributeFromLabelId, GetType().FullName, _FunctionNameAddDelegate, labelId, tools.DeviceId));
                }
            }

            /// <summary>
            /// After removal, an emptied bridge is dropped, so the next AddDelegate for that label
            /// resolves the attribute again. An unknown label id changes nothing.
            /// </summary>
            public void RemoveDelegate(string labelId, GroupHierarchyTools.Tools.HierarchyLabelValueChangedDelegate hierarchyLabelValueChangedDelegate)
            {
                Debug.Assert(!String.IsNullOrEmpty(labelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameRemoveDelegate, _ParameterNameLabelId));
                Debug.Assert(!String.IsNullOrEmpty(labelId), String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameRemoveDelegate, _ParameterNameHierarchyLabelValueChangedDelegate));

                LabelValueChangedDelegatesInterface labelValueChangedDelegatesInterface = null;

                bool labelDelegateInterfacesContainsLabelId = labelDelegateInterfaces.ContainsKey(labelId);

                if (labelDelegateInterfacesContainsLabelId)
                {
                    labelValueChangedDelegatesInterface = labelDelegateInterfaces[labelId];
                    labelValueChangedDelegatesInterface.RemoveDelegate(hierarchyLabelValueChangedDelegate);

                    if (!labelValueChangedDelegatesInterface.HasDelegates)
                        labelDelegateInterfaces.Remove(labelId);
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgDelegateNotRegistered, GetType().FullName, _FunctionNameRemoveDelegate, hierarchyLabelValueChangedDelegate, labelId, tools.DeviceId));
                }
            }

            /// <summary>
            /// Each bridge is released first, so no attribute keeps calling a handler, and then the
            /// map is emptied.
            /// </summary>
            public void Release()
            {
                foreach (LabelValueChangedDelegatesInterface labelValueChangedDelegatesInterface in labelDelegateInterfaces.Values)
                    labelValueChangedDelegatesInterface.Release();

                labelDelegateInterfaces.Clear();
            }

            #endregion Public method(s)

            #endregion Method(s)
        }

        /// <summary>
        /// Bridges one attribute's ValueChanged event to the hierarchy delegates for one label id.
        /// The attribute handler is attached when the first delegate arrives and detached when the
        /// last one leaves.
        /// </summary>
        protected class LabelValueChangedDelegatesInterface
        {
            #region Constant(s)

            #region Method(s) name(s)

            protected const string _FunctionNameLabelValueChangedDelegatesInterface = "LabelValueChangedDelegatesInterface";
            protected const string _FunctionNameDestructorLabelValueChangedDelegatesInterface = "~LabelValueChangedDelegatesInterface";
            protected const string _FunctionNameAddDelegate = "AddDelegate";
            protected const string _FunctionNameRemoveDelegate = "RemoveDelegate";

            #endregion Method(s) name(s)

            #region Parameter(s) name(s)

            protected const string _ParameterNameMyCommonData = "myCommonData";
            protected const string _ParameterNameMyLabelAttribute = "myLabelAttribute";

            #endregion Parameter(s) name(s)

            #region Error(s) message(s)

            private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

            private const string _ErrorMsgSomeDelegatesHaveNotBeenUnsubscribed = "{0}-{1} : some delegates for the label id \"{2}\" from the device of id \"{3}\" have not been unregistered.";

            private const string _ErrorMsgDelegateAlreadyRegistered = "{0}-{1} : the delegate \"{2}\" for the label id \"{3}\" from the device of id \"{4}\" is already registered.";
            private const string _ErrorMsgDelegateNotRegistered = "{0}-{1} : the delegate \"{2}\" for the label id \"{3}\" from the device of id \"{4}\" is not registered.";

            #endregion Error(s) message(s)

            #endregion Constant(s)

            #region Nested type(s)

            public interface ITools
            {
                string DeviceId { get; }
            }

            #endregion Nested type(s)

            #region Member(s)

            private readonly string labelId;
            private readonly IAttribute labelAttribute;

            /// <summary>
            /// Multicast holder for the subscribers. A null value means there are none, and that
            /// null check drives attaching and detaching the attribute handler.
            /// </summary>
            private event GroupHierarchyTools.Tools.HierarchyLabelValueChangedDelegate hierarchyLabelValueChanged;

            private readonly ITools tools = null;

            /// <summary>
            /// Mirror of the event's subscribers, used only to detect duplicate or missing
            /// delegates in diagnostics.
            /// </summary>
            private readonly List<GroupHierarchyTools.Tools.HierarchyLabelValueChangedDelegate> hierarchyLabelValueChangedDelegates = new List<GroupHierarchyTools.Tools.HierarchyLabelValueChangedDelegate>();

            #endregion Member(s)

            #region Constructor(s) and destructor

            public LabelValueChangedDelegatesInterface(ITools myTools, string myLabelId, IAttribute myLabelAttribute)
            {
                Debug.Assert(myTools != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameLabelValueChangedDelegatesInterface, _ParameterNameMyCommonData));
                Debug.Assert(myLabelAttribute != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameLabelValueChangedDelegatesInterface, _ParameterNameMyLabelAttribute));

                tools = myTools;
                labelId = myLabelId;
                labelAttribute = myLabelAttribute;
            }

            /// <summary>
            /// Finalizer. In debug builds it reports delegates that were never removed, and it
            /// detaches from the attribute if any remain. Note that it runs on the finalizer
            /// thread.
            /// </summary>
            ~LabelValueChangedDelegatesInterface()
            {
                Debug.Assert(hierarchyLabelValueChanged == null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgSomeDelegatesHaveNotBeenUnsubscribed, GetType().FullName, _FunctionNameDestructorLabelValueChangedDelegatesInterface, labelId, tools.DeviceId));

                if (hierarchyLabelValueChanged != null)
                    Release();
            }

            #endregion Constructor(s) and destructor

            #region Method(s)

            #region Public method(s)

            /// <summary>
            /// Guarded by the null check, so calling it repeatedly does nothing after the first
            /// call.
            /// </summary>
            public void Release()
            {
                if (hierarchyLabelValueChanged != null)
                {
                    labelAttribute.ValueChanged -= AttributeValueChangedHandler;
                    hierarchyLabelValueChanged = null;
                }
            }

            public bool HasDelegates
            {
                get
                {
                    bool hasDelegates = false;

                    if (hierarchyLabelValueChanged != null)
                        hasDelegates = true;

                    return hasDelegates;
                }
            }

            /// <summary>
            /// The handler is attached before the first delegate is combined, while the event is
            /// still null. A duplicate is reported only in debug builds and is still added, so that
            /// delegate then runs twice per change and needs two removals.
            /// </summary>
            public void AddDelegate(GroupHierarchyTools.Tools.HierarchyLabelValueChangedDelegate labelValueChangeDelegate)
            {
                if (labelValueChangeDelegate != null)
                {
                    if (hierarchyLabelValueChanged == null)
                        labelAttribute.ValueChanged += AttributeValueChangedHandler;

                    bool containsDelegate = hierarchyLabelValueChangedDelegates.Contains(labelValueChangeDelegate);
                    if (containsDelegate)
                        Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgDelegateAlreadyRegistered, GetType().FullName, _FunctionNameAddDelegate, labelValueChangeDelegate, labelId, tools.DeviceId));

                    hierarchyLabelValueChanged += labelValueChangeDelegate;
                    hierarchyLabelValueChangedDelegates.Add(labelValueChangeDelegate);
                }
            }

            /// <summary>
            /// Removing a delegate that was never added is reported in debug builds and leaves the
            /// event unchanged. When the last delegate goes, the event becomes null and the
            /// attribute handler is detached.
            /// </summary>
            public void RemoveDelegate(GroupHierarchyTools.Tools.HierarchyLabelValueChangedDelegate labelValueChangeDelegate)
            {
                if (labelValueChangeDelegate != null)
                {
                    bool containsDelegate = hierarchyLabelValueChangedDelegates.Contains(labelValueChangeDelegate);

                    if (!containsDelegate)
                        Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgDelegateNotRegistered, GetType().FullName, _FunctionNameRemoveDelegate, labelValueChangeDelegate, labelId, tools.DeviceId));

                    hierarchyLabelValueChanged -= labelValueChangeDelegate;
                    hierarchyLabelValueChangedDelegates.Remove(labelValueChangeDelegate);

                    if (hierarchyLabelValueChanged == null)
                        labelAttribute.ValueChanged -= AttributeValueChangedHandler;
                }
            }

            #endregion Public method(s)

            #region Protected method(s)

            /// <summary>
            /// Forwards each change as the device id, the label id and the attribute's ToString
            /// text. It does nothing when no subscriber remains.
            /// </summary>
            protected void AttributeValueChangedHandler(object sender, IAttribute attribute)
            {
                if (hierarchyLabelValueChanged != null)
                    hierarchyLabelValueChanged(tools.DeviceId, labelId, attribute.ToString());
            }

            #endregion Protected method(s)

            #endregion Method(s)
        }

        #endregion Nested type(s)
    }
}
