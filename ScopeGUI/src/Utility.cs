/*
 * Static helpers for the scope, in three groups. Model lookups walk a device model tree
 * depth-first to the named device, pick its fast or slow scope settings, and scan their parameter
 * lists for an entry of the wanted type and path. Group readers turn model groups into
 * RateDuration and Preset values by parsing ScopeValue attributes with the invariant culture, and
 * a path helper pulls the parameter id out of a "|"-separated model path. File helpers ask the
 * functions manager for a file, test whether a file can be written, and serialize a configuration
 * through the small Add and AddValue helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.FM.Architecture;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Properties;

namespace ScopeGUI
{
    /// <summary>
    /// Helpers of the scope: parameter infos read from the devices' models, rates and presets read from
    /// model groups, and the scope configuration file (the format that ScopeController.OpenConfiguration reads).
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Attribute name that holds the numeric value of a rate, a duration or a preset part.
        /// </summary>
        private const string _ScopeValue = "ScopeValue";
        /// <summary>
        /// Substring that marks a preset subgroup as the rate; it is matched case-sensitively.
        /// </summary>
        private const string _Rate = "Rate";
        private const string _ParameterIdPrefix = "PRM#";

        /// <summary>
        /// Completes a parameter info built from a device model's parameter: its device and tooltip.
        /// </summary>
        public static T _GetParameterInfoFromModel<T>(T parameterInfo, string deviceName, IParameter parameter,
                                                      DeviceScopeAttributeMapping scopeMapping) where T : ParameterInfo
        {
            // The same instance is changed and returned, so callers may chain or ignore the
            // result; the device name is assigned before GetTooltip is called.
            parameterInfo.DeviceName = deviceName;
            parameterInfo.GetTooltip();
            return parameterInfo;
        }

        /// <summary>
        /// The parameter info of type T that the device <paramref name="deviceName"/> offers, under
        /// <paramref name="path"/>, for the given scope; null when none.
        /// </summary>
        public static T GetParameterInfoFromDeviceModel<T>(this IDeviceModel rootDeviceModel, ScopeType scopeType,
                                                           string deviceName, string path) where T : class, IParameterInfo
        {
            // A null root model, an unknown device name or an empty path all give null.
            IDeviceModel device = FindDevice(rootDeviceModel, deviceName);
            if (device == null || string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Any ScopeType other than FastScope selects the slow settings.
            ScopeSettings settings = scopeType == ScopeType.FastScope ? device.FastScopeSettings : device.SlowScopeSettings;
            if (settings == null)
            {
                return null;
            }
            // Lists are searched in a fixed order (channels, triggers, data capture, then
            // configurable parameters) and the first match wins, so a path that matches T in both
            // channels and triggers resolves to the channel entry.
            var lists = new List<IList<IParameterInfo>>();
            if (settings.Channels != null) { lists.Add(settings.Channels.ChannelParameters); }
            if (settings.Triggers != null) { lists.Add(settings.Triggers.TriggerParameters); }
            if (settings.DataCapture != null) { lists.Add(settings.DataCapture.CaptureDataParameters); }
            lists.Add(settings.ConfigurableParameters);
            foreach (IList<IParameterInfo> list in lists)
            {
                // A null list is skipped rather than failing the search.
                if (list == null) { continue; }
                foreach (IParameterInfo info in list)
                {
                    T found = info as T;
                    // The as-cast drops entries of other types; Path is compared with ==, which is
                    // an ordinal, case-sensitive match.
                    if (found != null && found.Path == path)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Pre-order depth-first search: each node is tested before its children, and with
        /// duplicate names the first one met in that order is returned. Every node reached must
        /// have a non-null DeviceModels collection.
        /// </summary>
        private static IDeviceModel FindDevice(IDeviceModel deviceModel, string deviceName)
        {
            if (deviceModel == null)
            {
                return null;
            }
            if (deviceModel.DeviceName == deviceName)
            {
                return deviceModel;
            }
            foreach (IDeviceModel subDevice in deviceModel.DeviceModels)
            {
                IDeviceModel found = FindDevice(subDevice, deviceName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// A rate or a duration: the group's id is its label and its ScopeValue attribute its value; null
        /// when the group has no value.
        /// </summary>
        public static RateDuration GetRateDurationFromGroup(IGroup group)
        {
            // A group without ScopeValue yields null instead of throwing.
            IExtendedAttribute value = group.GetAttribute(_ScopeValue);
            if (value == null)
            {
                return null;
            }
            // Parsed with the invariant culture: "0.5" gives 0.5, while "0,5" throws
            // FormatException. The group id becomes the label.
            return new RateDuration(group.Id, double.Parse(value.AsString(), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A preset: like a rate/duration compatibility, two subgroups with a ScopeValue, the one whose id
        /// holds "Rate" gives the rate and the other the duration.
        /// </summary>
        public static Preset GetPresetFromGroup(IGroup group)
        {
            // Both values start at 0, so a preset with no rate subgroup or no duration subgroup
            // keeps 0 for that part.
            double rate = 0;
            double duration = 0;
            foreach (IGroup element in group.GetSubgroups())
            {
                // Every subgroup must carry ScopeValue; without it, AsString is called on null and
                // throws NullReferenceException.
                double value = double.Parse(((IAttribute)element.GetAttribute(_ScopeValue)).AsString(), CultureInfo.InvariantCulture);
                // Subgroups "SampleRate" = 1000 and "Window" = 2 give rate 1000 and duration 2;
                // when several subgroups fall on the same side, the last one enumerated wins.
                if (element.Id.Contains(_Rate)) { rate = value; } else { duration = value; }
            }
            return new Preset(group.Id, rate, duration, false);
        }

        /// <summary>
        /// The parameter's own id, the "PRM#" element of a model path such as "MDL#Model|GRP#Group|PRM#Id".
        /// </summary>
        public static string _GetIdFromModelParameterPath(string path)
        {
            // Null or empty paths, and paths without a "PRM#" element, give an empty string.
            if (!string.IsNullOrEmpty(path))
            {
                foreach (string element in path.Split('|'))
                {
                    // The first element that starts with the prefix wins, compared ordinally;
                    // "MDL#Model|GRP#Group|PRM#Speed" gives "Speed".
                    if (element.StartsWith(_ParameterIdPrefix, StringComparison.Ordinal))
                    {
                        return element.Substring(_ParameterIdPrefix.Length);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds a two-line tooltip: the long label (or the short label when the long one is null
        /// or empty), then the unit in parentheses if any, then the device name on the next line.
        /// For example, LongLabel "Speed", Unit "rpm" and DeviceName "Drive1" give "Speed (rpm)"
        /// and "Drive1".
        /// </summary>
        public static string GetToolTip(ParameterInfo parameterInfo)
        {
            string label = string.IsNullOrEmpty(parameterInfo.LongLabel) ? parameterInfo.ShortLabel : parameterInfo.LongLabel;
            if (!string.IsNullOrEmpty(parameterInfo.Unit))
            {
                label += " (" + parameterInfo.Unit + ")";
            }
            return label + Environment.NewLine + parameterInfo.DeviceName;
        }

        /// <summary>
        /// Asks the functions manager for a file; null when the user cancels or there is no functions manager.
        /// </summary>
        public static string GetFileOfTypeDialog(IFunctionsProvider functionManager, IKernel kernel, FileDialogSettings settings)
        {
            if (functionManager == null)
            {
                return null;
            }
            // The dialog answers through an object array: element 0 must convert to 1 for a
            // confirmed choice, and element 1 must be the FileDialogSettings holding SelectedFile.
            object[] result = functionManager.DisplayFileDialogBox(settings);
            // Null or short arrays and any other status give null; Convert.ToInt32 throws if
            // element 0 cannot be converted.
            if (result == null || result.Length < 2 || Convert.ToInt32(result[0]) != 1)
            {
                return null;
            }
            return ((FileDialogSettings)result[1]).SelectedFile;
        }

        /// <summary>
        /// Element 0: true when the file is read-only or open elsewhere; element 1: the message for the user.
        /// </summary>
        public static object[] IsFileOpenOrReadOnly(ref string fileName)
        {
            // A file that does not exist yet counts as writable, so saving under a new name is
            // allowed.
            if (!File.Exists(fileName))
            {
                return new object[] { false, string.Empty };
            }
            // The read-only flag is tested before opening, so a read-only file reports the
            // resource message rather than an IOException text.
            if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                return new object[] { true, Resources.Exception_SaveConfig_FileReadOnly };
            }
            try
            {
                // Opening for read-write with FileShare.None fails with IOException while any
                // other handle is open, and the stream is disposed at once. Other exceptions, such
                // as UnauthorizedAccessException, are not caught here and reach the caller.
                using (new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (IOException e)
            {
                return new object[] { true, e.Message };
            }
            return new object[] { false, string.Empty };
        }

        /// <summary>
        /// Writes the scope configuration in the form that ScopeController.OpenConfiguration reads back.
        /// </summary>
        public static bool SaveScopeConfiguration(IScopeConfiguration configuration, string fileName, UserPreference userPreference)
        {
            try
            {
                // Elements are written in a fixed order: DtmId, UsedDevices and SelectedScopeType,
                // then the slow scope and the fast scope, then the optional user preferences.
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration(Constants.XML_VERSION, Constants.XML_ENCODING, null));
                XmlElement root = doc.CreateElement(Constants.ScopeConfig);
                doc.AppendChild(root);
                AddValue(root, Constants.DtmId, configuration.DtmId);
                AddValue(root, Constants.UsedDevices, configuration.UsedDevices);
                AddValue(root, Constants.SelectedScopeType, configuration.ActiveScopeType.ToString());
                AddScope(root, Constants.SlowScope, Constants.Slow, configuration.SlowScope);
                AddScope(root, Constants.FastScope, Constants.Fast, configuration.FastScope);
                // Without user preferences, the file has no UserPreference element.
                if (userPreference != null)
                {
                    XmlElement preference = Add(root, Constants.UserPreference);
                    Add(preference, Constants.SettingPanel).SetAttribute(Constants.Width, userPreference.SettingPanelWidth.ToString(CultureInfo.InvariantCulture));
                    XmlElement channels = Add(preference, Constants.Channels);
                    // bool.ToString writes "True" or "False" with a capital letter.
                    channels.SetAttribute(Constants.Visible, userPreference.ChannelVisible.ToString());
                    // Channel enable state and color come only from the active scope's channels; a
                    // channel without ChannelParamInfo is saved as disabled with color 0.
                    foreach (ChannelInfo channel in configuration.ActiveScope.Channels)
                    {
                        XmlElement element = Add(channels, Constants.Trace);
                        bool enabled = channel.ChannelParamInfo != null && channel.ChannelParamInfo.ChannelEnabled;
                        int color = channel.ChannelParamInfo != null ? channel.ChannelParamInfo.ChannelColor.ToArgb() : 0;
                        element.SetAttribute(Constants.Enabled, enabled.ToString());
                        element.SetAttribute(Constants.Color, color.ToString(CultureInfo.InvariantCulture));
                    }
                    Add(preference, Constants.Trigger).SetAttribute(Constants.Visible, userPreference.TriggerVisible.ToString());
                    Add(preference, Constants.ParametersSetting).SetAttribute(Constants.Visible, userPreference.SettingsVisible.ToString());
                    Add(preference, Constants.Capture).SetAttribute(Constants.Visible, userPreference.CaptureVisible.ToString());
                }
                // Save replaces any existing file of that name.
                doc.Save(fileName);
                return true;
            }
            catch (Exception e)
            {
                // Every failure, including an invalid element name or an IO error, is reported
                // only through debug output and a false result.
                System.Diagnostics.Debug.WriteLine("Scope::Utility::SaveScopeConfiguration " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes one scope as Sampling, ParametersSetting and CaptureData sections followed by
        /// prefixed channel and trigger sections; the prefix tells the slow and fast layouts apart
        /// in element names.
        /// </summary>
        private static void AddScope(XmlElement root, string name, string prefix, ScopeInformation scope)
        {
            XmlElement scopeElement = Add(root, name);
            XmlElement sampling = Add(scopeElement, Constants.Sampling);
            // Duration and rate use the current culture, so 0.5 is written as "0,5" under a
            // culture with a decimal comma.
            AddValue(sampling, Constants.SelectedDuration, scope.Sampling.Duration.ToString(CultureInfo.CurrentCulture));
            AddValue(sampling, Constants.SelectedRate, scope.Sampling.Rate.ToString(CultureInfo.CurrentCulture));
            AddValue(sampling, Constants.SelectedPresetRate, scope.Sampling.PresetRate);
            XmlElement settings = Add(scopeElement, Constants.ParametersSetting);
            AddValue(settings, Constants.ParameterDeviceNamesList, scope.SettingsData.ModelParameterDeviceNamesList);
            AddValue(settings, Constants.ParametersList, scope.SettingsData.ModelParametersList);
            AddValue(settings, Constants.ParametersValues, scope.SettingsData.ModelParametersValues);
            XmlElement capture = Add(scopeElement, Constants.CaptureData);
            AddValue(capture, Constants.CaptureDataEnable, scope.Capture.CaptureEnable.ToString());
            AddValue(capture, Constants.ParameterDeviceNamesList, scope.Capture.ModelParameterDeviceNamesList);
            AddValue(capture, Constants.ParametersList, scope.Capture.ModelParametersList);
            AddValue(capture, Constants.ParametersValues, scope.Capture.ModelParametersValues);
            // The prefix is prepended to the element name, giving Constants.Slow +
            // Constants.Channels for the slow scope.
            XmlElement channels = Add(scopeElement, prefix + Constants.Channels);
            foreach (ChannelInfo channel in scope.Channels)
            {
                XmlElement element = Add(channels, Constants.Trace);
                element.SetAttribute(Constants.ParameterPath, channel.ParameterPath ?? string.Empty);
                element.SetAttribute(Constants.ParameterDeviceName, channel.DeviceName ?? string.Empty);
            }
            XmlElement triggers = Add(scopeElement, prefix + Constants.Triggers);
            AddValue(triggers, Constants.SelectedDisplay, scope.Triggers.SelectedDisplay.ToString());
            AddTrigger(triggers, prefix + Constants.Expert, scope.Triggers.Expert);
            AddTrigger(triggers, prefix + Constants.Standard, scope.Triggers.Standard);
        }

        private static void AddTrigger(XmlElement triggers, string name, StandardExpertTrigger trigger)
        {
            // The element name joins the given name and Constants.Triggers; its first child is the
            // selected mode id, or empty when no mode is set.
            XmlElement triggerElement = Add(triggers, name + Constants.Triggers);
            AddValue(triggerElement, Constants.SelectedMode, trigger.Mode != null ? trigger.Mode.Id : string.Empty);
            for (int i = 0; i < trigger.TriggerList.Count; i++)
            {
                // Trigger elements are numbered from 1, so index 0 becomes name +
                // Constants.Trigger + "1".
                XmlElement data = Add(triggerElement, name + Constants.Trigger + (i + 1));
                AddValue(data, Constants.SelectedDelay, trigger.TriggerList[i].Delay.ToString(CultureInfo.CurrentCulture));
                AddValue(data, Constants.SelectedFilter, trigger.TriggerList[i].Filter.ToString(CultureInfo.CurrentCulture));
                foreach (TriggerCondition condition in trigger.TriggerList[i].Conditions)
                {
                    // The condition id becomes an element name, so it must be a valid XML name;
                    // otherwise CreateElement throws and SaveScopeConfiguration returns false.
                    XmlElement element = Add(data, condition.Id);
                    AddValue(element, Constants.ParameterDeviceName, condition.ParameterDeviceName);
                    AddValue(element, Constants.ParameterPath, condition.ParameterPath);
                    AddValue(element, Constants.Selected, condition.Enabled.ToString());
                    AddValue(element, Constants.Type, condition.Type != null ? condition.Type.Id : string.Empty);
                    AddValue(element, Constants.LinkedWithCondition, condition.LinkType != null ? condition.LinkType.Id : string.Empty);
                    AddValue(element, Constants.Value1, condition.Value1);
                    AddValue(element, Constants.Value2, condition.Value2);
                }
            }
        }

        private static XmlElement Add(XmlElement parent, string name)
        {
            // Creating the element through the parent's OwnerDocument keeps it in the same
            // document, which AppendChild requires.
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }

        private static void AddValue(XmlElement parent, string name, string value)
        {
            // Every value lives in a Constants.value attribute on its own element, and null
            // becomes an empty string so the attribute is always present.
            Add(parent, name).SetAttribute(Constants.value, value ?? string.Empty);
        }
    }
}
