/*
 * Holds the parsed help tables and answers lookups against them. InitializeHelpParameters turns
 * the parameters model into a two-level map from configuration id to parameter id to help context
 * and navigation type. InitializeHelpMenu turns the menu XML into a device tree with per-language
 * paths and MIME types. The brick keys the first map by owner id and control id, and the tree by
 * owner id and sub device id. SetCurrentLanguage must run before the path lookups and
 * ChangeIdToCurrentLanguage, which all read the stored language.
 */
using System.Collections.Generic;
using System.Xml;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommonDomain.HelpManager.Common;

namespace CommonDomain.HelpManager.Descriptors
{
    public class HelpAccessor
    {
        /// <summary>
        /// Null until InitializeHelpParameters runs, and null again after UnLoadHelpParameters.
        /// </summary>
        IHelpConfigurations iHelpConfigurations = null;
        /// <summary>
        /// Top-level device nodes, keyed by their ID attribute.
        /// </summary>
        Dictionary<String, IDeviceNode> DeviceNodeList = new Dictionary<String,IDeviceNode>();
        /// <summary>
        /// The language id exactly as the caller gives it, for example "1033"; it is used as is for
        /// the key into each LanguageCollection.
        /// </summary>
        private string currentLanguage;

        /// <summary>
        /// Keys come from the model: configuration ids, then the parameter ids inside each one. A
        /// configuration or parameter id seen twice, including across repeated calls, makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        internal void InitializeHelpParameters(IModel iModel)  
        {
            if (iHelpConfigurations == null)
            {
                iHelpConfigurations = new HelpConfigurations();
            }
            foreach (IConfiguration iConfiguration in iModel.GetConfigurations())
            {
                IHelpParameters iHelpParameters = new HelpParameters();
                //For every configuration loop to all parameters.
                foreach (IParameter iParameter in iConfiguration.GetParameters())
                {
                    IHelpAttributes iHelpAttributes = new HelpAttributes();
                    //Populate the attribute into the Help Attributes.
                    iHelpAttributes.HelpContext = iParameter.GetAttribute(Constants._HELPCONTEXT_ATTRIBUTE_ID).AsString();
                    // The attribute value is turned to text and parsed as an unsigned integer, so
                    // it must be a decimal number in UInt32 range. "2" gives the named destination
                    // type, while text or a negative value throws.
                    iHelpAttributes.NavigationType = Convert.ToUInt32(iParameter.GetAttribute(Constants._NAVIGATION_TYPE_ATTRIBUTE_ID).AsObject().ToString());
                    //Add the parameter ID  and HelpAttribute which is filled with Helpcontext and Navigationtype.
                    iHelpParameters.HelpParamterCollection.Add(iParameter.Id, iHelpAttributes);
                }
                iHelpConfigurations.HelpConfigCollection.Add(iConfiguration.Id, iHelpParameters);
            }
        }

        /// <summary>
        /// Returns null with navigation type 0 when either the owner's configuration or the
        /// control's parameter is missing. Callers pass the language-rewritten id, so a three-part
        /// id only matches a parameter whose last part equals the current language.
        /// </summary>
        internal string GetHelpContext(string ownerId,string controlId,out UInt32 navigationType)
        {
            navigationType = Constants._NAVIGATION_TYPE_TOPICID;
            if (!iHelpConfigurations.HelpConfigCollection.ContainsKey(ownerId))
                return null;

            IHelpParameters iHelpParameters = iHelpConfigurations.HelpConfigCollection[ownerId];

            if (!iHelpParameters.HelpParamterCollection.ContainsKey(controlId))
                return null;

            IHelpAttributes iHelpAttributes = iHelpParameters.HelpParamterCollection[controlId];
            string helpContext = iHelpAttributes.HelpContext;
            //Get the Helpcontext using the Owner ID and Control ID and fill into the helpcontext.
            navigationType = iHelpAttributes.NavigationType;
            return helpContext;
        }
        
        /// <summary>
        /// Split always yields at least one element, so the result is the text before the first
        /// "::", or the whole id when there is none; for example, "Pump::Start::1033" gives "Pump".
        /// </summary>
        public string GetSubDeviceId(string controlId)
        {
            string id = controlId;
            string[] deviceSplit = controlId.Split(new string[] { Constants._HHID_SPLITTER }, StringSplitOptions.None);
            if (deviceSplit.Length > 0)
            {
                id = deviceSplit[0];
            }
            return id;
        }
        public string ChangeIdToCurrentLanguage(string controlId)
        {
            string id = controlId;
            string[] deviceSplit = controlId.Split(new string[] { Constants._HHID_SPLITTER }, StringSplitOptions.None);

            // Only ids of exactly three parts are rewritten; "Pump::Start" or a four-part id comes
            // back unchanged.
            if (deviceSplit.Length == 3)
            {
                deviceSplit[2] = currentLanguage;
                id = deviceSplit[0] + "::" + deviceSplit[1] + "::" + deviceSplit[2];
            }
            return id;
        }

       
        internal void UnLoadHelpParameters()
        {
            iHelpConfigurations = null;
        }


        /// <summary>
        /// Only the first Device element in document order is built. Its direct LocalizedInfo
        /// children become device-wide entries, and its direct Device children become sub devices,
        /// which keep their own direct LocalizedInfo children. Deeper nesting is not read. Each
        /// LocalizedInfo needs all four attributes, and each sub device needs an ID attribute.
        /// </summary>
        internal void InitializeHelpMenu(string MenuXmlBuffer)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(MenuXmlBuffer);
            XmlNodeList deviceList = doc.GetElementsByTagName(Constants._MENU_ELEMENT_DEVICE);
            if (0 == deviceList.Count)
            {
                //No Device
                return;
            }
            else
            {
                // A top device without an ID is ignored, and nothing is added.
                if (deviceList.Item(0).Attributes[Constants._MENU_ELEMENT_ID] == null)
                {
                    return;
                }
                IDeviceNode deviceNode = new DeviceNode();
                deviceNode.ID = deviceList.Item(0).Attributes[Constants._MENU_ELEMENT_ID].Value;
                foreach (XmlNode deviceChild in deviceList.Item(0).ChildNodes)
                {
                    if (deviceChild.Name == Constants._MENU_ELEMENT_LOCALIZEDINFO)
                    {
                        //This is the localized info not belonging to sub device. This is for all devices
                        ILocalizedInfo info = new LocalizedInfo();
                        info.DisplayName = deviceChild.Attributes[Constants._MENU_ELEMENT_DISPLAYNAME].Value;
                        info.MimeType = deviceChild.Attributes[Constants._MENU_ELEMENT_MIMETYPE].Value;
                        info.Path = deviceChild.Attributes[Constants._MENU_ELEMENT_PATH].Value;
                        info.LanguageCode = deviceChild.Attributes[Constants._MENU_ELEMENT_LANGUAGECODE].Value;
                        // The key is lowercased while LanguageCode keeps its original case; a
                        // language code repeated under one device makes Add throw.
                        deviceNode.LanguageCollection.Add(deviceChild.Attributes[Constants._MENU_ELEMENT_LANGUAGECODE].Value.ToLower(), info);
                    }
                    else if (deviceChild.Name == Constants._MENU_ELEMENT_DEVICE)
                    {
                        //This is a sub device
                        IDeviceNode subNode = new DeviceNode();
                        subNode.ID = deviceChild.Attributes[Constants._MENU_ELEMENT_ID].Value;

                        foreach (XmlNode subDevice in deviceChild.ChildNodes)
                        {
                            if (subDevice.Name == Constants._MENU_ELEMENT_LOCALIZEDINFO)
                            {
                                //This is the localized info belonging to the sub device.
                                ILocalizedInfo info = new LocalizedInfo();
                                info.DisplayName = subDevice.Attributes[Constants._MENU_ELEMENT_DISPLAYNAME].Value;
                                info.MimeType = subDevice.Attributes[Constants._MENU_ELEMENT_MIMETYPE].Value;
                                info.Path = subDevice.Attributes[Constants._MENU_ELEMENT_PATH].Value;
                                info.LanguageCode = subDevice.Attributes[Constants._MENU_ELEMENT_LANGUAGECODE].Value;
                                subNode.LanguageCollection.Add(subDevice.Attributes[Constants._MENU_ELEMENT_LANGUAGECODE].Value.ToLower(),info);
                            }
                        }
                        // Sub device ids must be unique within their device.
                        deviceNode.SubDeviceNodeList.Add(subNode.ID, subNode);
                    }
                }
                if(this.DeviceNodeList==null)
                {
                    this.DeviceNodeList = new Dictionary<string, IDeviceNode>();
                }
                // A later menu whose top device has an ID that is already loaded makes Add throw.
                this.DeviceNodeList.Add(deviceNode.ID, deviceNode);
            }
        }

        /// <summary>
        /// Both indexers throw KeyNotFoundException when the device or the current language is
        /// absent.
        /// </summary>
        internal ILocalizedInfo GetDeviceHelpPath(string DeviceId)
        {
            IDeviceNode deviceNode = this.DeviceNodeList[DeviceId];
            return deviceNode.LanguageCollection[this.currentLanguage];
        }

        /// <summary>
        /// Returns null for an empty sub device id, an unknown sub device or a missing language
        /// entry. The device id itself must already be loaded, since it is read through the
        /// indexer.
        /// </summary>
        internal ILocalizedInfo GetSubDeviceHelpPath(string deviceID, string subDeviceID)
        {
            ILocalizedInfo subDeviceLocalizedInfo = null;
            if (String.IsNullOrEmpty(subDeviceID) == false)
            {
                IDeviceNode deviceNode = this.DeviceNodeList[deviceID];
                if (deviceNode.SubDeviceNodeList.ContainsKey(subDeviceID) == true)
                {
                    IDeviceNode subdDevice = deviceNode.SubDeviceNodeList[subDeviceID];
                    if (subdDevice.LanguageCollection.ContainsKey(this.currentLanguage) == true)
                    {
                        subDeviceLocalizedInfo = subdDevice.LanguageCollection[this.currentLanguage];
                    }
                }
            }
            return subDeviceLocalizedInfo;
        }
        public void SetCurrentLanguage(string currentLCID)
        {
            this.currentLanguage = currentLCID;
        }
    }
}
