using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using Jigfdt.Fdt100;
using ZallanexElectric.Cet.FrameDtm;
using CommonTools.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System;

namespace TechnologicalKernel.Information
{
    /// <summary>
    /// The Information manager provides the management of information shared between DTM's framse and the PowerSuite Device.
    /// </summary>
    internal class InformationManager : FdtDtmInterfaceManager, ICetDtmCore, ICetPropertyServer, ICetEventable, IRemoteInformationProvider
    {
        /// <summary>
        /// The DTM id send by the ICetDtmCore interface
        /// </summary>
        private string zallanexDtmId;

        /// <summary>
        /// The cet/Fdt integration has changed bewteen MBS Release and SoMachine release.
        /// In fact in this version, we call the FDT instead of SoMachine as domain...
        /// We also add the fact that property name can begin the 'fdt' text.
        /// That is why we need some temporary constant variable in order to allow communication between CPU Equipped with old version and a device using the new integration.
        /// </summary>
        private string fdtDomainId;
        /// <summary>
        /// Holds the original domain id reported by the frame when it was "SoMachine"; when set,
        /// remote property names are prefixed with it instead of the current domain id, and events
        /// from that source are re-tagged as "FDT".
        /// </summary>
        private string fdtOldDomainId;

        /// <summary>
        /// The CET frame callback instance
        /// </summary>
        private ICetFrame cetFrame;

        /// <summary>
        /// The name of the CetFrame properties domain (used to send radio changed info)
        /// </summary>
        private const string CET_FRAME_INFORMATION_DOMAIN_NAME = "Cet.FrameDtm";

        /// <summary>
        /// The dictionnaty binding property (radio) to dictionnary of self.ICetEventable (panel instances)
        /// </summary>
        private Dictionary<string, IDictionary<string, ICetEventable>> propertySubscribers;

        /// <summary>
        /// The provider
        /// </summary>
        private IInformationsProvider informationProvider;

        /// <summary>
        /// The constant string the use to separate the remote domain name from the radio in the Property call made to the device.
        /// </summary>
        private const string DOMAIN_ID_SEPARATOR = "::";




        #region Constructor/Destructor

        /// <summary>
        /// The InformationManager constructor
        /// </summary>
        /// <param name="fdt">The fdt container instance</param>
        /// <param name="systemTag">The display language to use</param>
        /// <param name="fdtVersion">The fdt version to use</param>
        /// <param name="filesManagerToUse">The FilesManager instance to use to read the files folders if needed</param>
        public InformationManager(IFdtContainer fdt, string systemTag, FdtDtmVersion fdtVersion, FilesManager filesManagerToUse) :
            base(fdt, systemTag, fdtVersion, filesManagerToUse)
        {
            // The convertor translates property lists between the provider's format and the
            // FDT/DTM format; the subscriber table starts empty and gains one entry per subscribed
            // property.
            fdtDtmDataConvertor = new InformationDataConvertor(filesManagerToUse, systemTag);
            propertySubscribers = new Dictionary<string, IDictionary<string, ICetEventable>>();
        }

        #endregion


        /// <summary>
        /// Not available in this version
        /// </summary>
        /// <param name="serviceId">Not used</param>
        /// <param name="serviceArgs">Not used</param>
        /// <returns>Not used</returns>
        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            // This manager exposes no external services, so any call is reported to the caller as
            // an exception.
            throw new Exception("InformationManager : No service available for this manager.");
        }


        /// <summary>
        /// Not available in this version
        /// </summary>
        /// <param name="eventId">Not used</param>
        /// <param name="eventArgs">Not used</param>
        public override void OnEvent(string eventId, string eventArgs)
        {
            throw new Exception("InformationManager : No service available for this manager.");
        }




        #region ICetDtmCore implementation

        /// <summary>
        /// Called by the PowerSuite to set the ID of the dtm calling the method and to pass its ICtfFrame interface
        /// </summary>
        /// <param name="DtmID">The dtm Id</param>
        /// <param name="frameCallback">The ICetFrame interface</param>
        /// <returns>The result code of the method</returns>
        public int SetFrameCallback(string DtmID, ICetFrame frameCallback)
        {
            int result;
            // The frame callback may be set only once; a second call is rejected without changing
            // the stored id or frame.
            if (zallanexDtmId != null || cetFrame != null)
            {
                result = (int)CET_FRAME_ERROR_CODES.CET_ERR_SET_FRAME_UNEXPECTED_CALLBACK;
            }
            else if (DtmID == null || frameCallback == null)
            {
                result = (int)CET_FRAME_ERROR_CODES.CET_ERR_SET_FRAME_INVALID_ARGUMENT;
            }
            else
            {
                // The id and frame are stored before the domain lookup, so a failure below still
                // leaves the callback registered and the result stays OK.
                zallanexDtmId = DtmID;
                cetFrame = frameCallback;
                try
                {
                    // Needs the information provider to be set first; if it is null, the resulting
                    // exception is caught below and no domain is announced.
                    int getPropertyResult = frameCallback.GetProperty("fdtDomainId", out fdtDomainId);
                    Debug.WriteLine("SPI::GetProperty() fdtDomainId=" + fdtDomainId + " Result=" + getPropertyResult);
                    if (fdtDomainId != null)
                    {
                        // A frame reporting "SoMachine" is treated as the "FDT" domain, and the
                        // old name is kept for building prefixed property names.
                        if ("SoMachine".Equals(fdtDomainId))
                        {
                            this.fdtOldDomainId = fdtDomainId;
                            this.fdtDomainId = "FDT";
                        }
                        this.informationProvider.NotifyDomainAdded(this.fdtDomainId);
                    }
                    else
                    {
                        // With no domain id from the frame, the "FDT" domain is still announced,
                        // but fdtDomainId stays null, so GetSafePropertyName sends names without a
                        // prefix.
                        this.informationProvider.NotifyDomainAdded("FDT");
                    }
                    // The frame's own domain is always announced after the FDT one, so frame-level
                    // properties can be read without a prefix.
                    this.informationProvider.NotifyDomainAdded(CET_FRAME_INFORMATION_DOMAIN_NAME);
                }
                catch (Exception)
                {
                    Debug.WriteLine("Cannot get the get the fdt domain id.");
                }
                result = (int)CET_FRAME_ERROR_CODES.CET_SET_FRAME_OK;
            }
            Debug.WriteLine("SPI::SetFramCallback() DtmId=" + DtmID +" Result=" + result);
            return result;
        }


        /// <summary>
        /// Called by the PowerSuite to get the ID of the dtm
        /// </summary>
        /// <returns>The id of the dtm</returns>
        public string GetDtmID()
        {
            return this.zallanexDtmId;
        }


        /// <summary>
        /// Gets the PowerSuite ICetFrame callback interface
        /// </summary>
        /// <returns></returns>
        public ICetFrame GetCetFrame()
        {
            return this.cetFrame;
        }

        #endregion



        #region ICetPropertyServer Implementation

        /// <summary>
        /// Called by the PowerSuite to get the value of a specifie property
        /// </summary>
        /// <param name="propID">The property id</param>
        /// <param name="value">The string value</param>
        /// <returns>The result code of the method</returns>
        public int GetProperty(string propID, out string value)
        {
            // A property id may come as "domain::name" or as a bare name; a prefixed id is
            // answered only when the domain is this DTM's id.
            IList<string> infoBuffer = new List<string>();
            if (propID == null)
            {
                value = "";
                return (int)CET_FRAME_ERROR_CODES.CET_ERR_GETP_UNKNOWN_PROPERTY;
            }
            else
            {
                string valueString;
                int result;
                // RemoveEmptyEntries means "::x" or "a::" give one part, so they are looked up as
                // the whole string; an id with three or more parts is also looked up unsplit.
                string[] splitedPropId = propID.Split(new string[] { DOMAIN_ID_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                string finalPropId;
                if (splitedPropId.Length == 2)
                {
                    finalPropId = splitedPropId[1];
                    if (!DomainIsTheLocalOne(splitedPropId[0]))
                    {
                        value = null;
                        return (int)CET_FRAME_ERROR_CODES.CET_ERR_GETP_UNKNOWN_PROPERTY;
                    }
                }
                else
                {
                    finalPropId = propID;
                }

                // "PropertyList" is a reserved name: it returns the whole information list
                // converted to FDT format instead of a single value.
                if (finalPropId == "PropertyList")
                {
                    infoBuffer.Add(informationProvider.GetInformationList());
                    valueString = fdtDtmDataConvertor.FromPS3ToFdtDtm(infoBuffer, InformationFormatId.PropertyList);
                }
                else
                {
                    valueString = informationProvider.GetInformation(finalPropId);
                }

                // An empty value is reported as an unknown property, so a property whose real
                // value is empty cannot be told apart from a missing one.
                if (string.IsNullOrEmpty(valueString))
                {
                    value = null;
                    result = (int)CET_FRAME_ERROR_CODES.CET_ERR_GETP_UNKNOWN_PROPERTY;
                }
                else
                {
                    value = valueString;
                    result = (int)CET_FRAME_ERROR_CODES.CET_GETP_OK;
                }

                Debug.WriteLine("SPI::GetProperty() propID=" + propID + " Value=" + value + " Result=" + result);
                return result;
            }
        }

        #endregion

        #region ICetEventable Implementation

        /// <summary>
        /// Subscribe to Event
        /// </summary>
        /// <param name="targetID">The id send by the PowerSuite to this dtm (through the GetProperty(string propID, out string value) method) method i.e the id of the radio requesting us</param>
        /// <param name="propID">The id of the property</param>
        /// <param name="target">The ICetEventable interface of this dtm (through the Event(string sourceID, string eventID, string value) method) </param>
        /// <returns>The result code of the method</returns>
        public int Subscribe(string targetID, string propID, ICetEventable target)
        {
            int result;
            try
            {
                // The provider is asked first; only properties it knows are recorded, so unknown
                // ids never enter the subscriber table.
                bool knownInformation = this.informationProvider.SubscribeToInformationChange(propID);
                if (knownInformation)
                {
                    this.AddValueListToDictionnary<string, string, ICetEventable>(propID, targetID, target, propertySubscribers);
                    result = (int)CHANGE_NOTIF_ERROR_CODES.CET_CHANGE_NOTIF_OK;
                }
                else
                {
                    result = (int)CHANGE_NOTIF_ERROR_CODES.CET_ERR_CN_UNKNOWN_PROPERTY;
                    Debug.WriteLine("Information Manager : propID UNKNWON !!!" + propID);
                }
            }
            catch (ArgumentException)
            {
                result = (int)CHANGE_NOTIF_ERROR_CODES.CET_ERR_CN_ALREADY_SUBSCRIBE;
                CoreManager._ThrowError(ErrorMessagesEnum.EXCEPTION_ARGUMENT, "Unable to subscribe to this property.");
            }
            Debug.WriteLine("SPI::Subscribe() targetID=" + targetID + " propID=" + propID + " Result=" + result);
            return result;
        }



        /// <summary>
        /// Unsubscribe to Event
        /// </summary>
        /// <param name="targetID">The id send by the PowerSuite to this dtm (through the GetProperty(string propID, out string value) method) method i.e the id of the radio requesting us</param>
        /// <param name="propID">The id of the property</param>
        /// <returns>The result code of the method</returns>
        public int Unsubscribe(string targetID, string propID)
        {
            int result;
            try
            {
                // The provider is released before the local entry is removed; if the target was
                // never subscribed, the KeyNotFoundException is caught below.
                bool knownInformation = this.informationProvider.UnsubscribeToInformationChange(propID);
                if (knownInformation)
                {
                    this.RemoveValueListFromDictionnary<string, string, ICetEventable>(propID, targetID, this.propertySubscribers);
                    result = (int)CHANGE_NOTIF_ERROR_CODES.CET_CHANGE_NOTIF_OK;
                }
                else
                {
                    result = (int)CHANGE_NOTIF_ERROR_CODES.CET_ERR_CN_UNKNOWN_PROPERTY;
                }
            }
            catch (KeyNotFoundException)
            {
                result = (int)CHANGE_NOTIF_ERROR_CODES.CET_ERR_CN_NOT_SUBSCRIBED;
                CoreManager._ThrowError(ErrorMessagesEnum.EXCEPTION_ARGUMENT, "Unable to unsubscribe from this property.");
            }

            Debug.WriteLine("SPI::Unsubscribe() targetID=" + targetID + " propID=" + propID + " Result=" + result);
            return result;
        }


        /// <summary>
        /// Called by the PowerSuite to notify our dtm of an event submitted by a radio
        /// </summary>
        /// <param name="sourceID">The source domain id</param>
        /// <param name="eventID">The radio Id</param>
        /// <param name="value">The event args</param>
        /// <returns>The result code of the method</returns>
        public int Event(string sourceID, string eventID, string value)
        {
            Debug.WriteLine("SPI::Event() SourceId=" + sourceID + " EventId=" + eventID + " Value = " + value);

            IList<string> fdtData = new List<string>();
            fdtData.Add(value);

            // A changed property list is converted and passed on whole; every other event is a
            // single value change.
            if (eventID == "PropertyList")
            {
                informationProvider.NotifyRemoteInformationListChanged(sourceID, fdtDtmDataConvertor.FromFdtDtmToPS3(fdtData, InformationFormatId.PropertyList));
            }
            else
            {
                // Example: with sourceID "Dev1", an eventID of "Dev1::Speed" becomes "Speed"; an
                // id without that prefix is passed on unchanged.
                string domainTag = sourceID + DOMAIN_ID_SEPARATOR;
                if (eventID.StartsWith(domainTag))
                {
                    eventID = eventID.Remove(0, domainTag.Length);
                }

                // Events from a frame still named with the old domain are reported under "FDT",
                // matching the domain announced in SetFrameCallback.
                if (!string.IsNullOrEmpty(fdtOldDomainId) && fdtOldDomainId.Equals(sourceID))
                {
                    sourceID = "FDT";
                }

                Debug.WriteLine("SPI::Event()2 SourceId=" + sourceID + " EventId=" + eventID + " Value = " + value);

                informationProvider.NotifyARemoteInformationChanged(eventID, value, sourceID);
            }
            // Always reports success, even when the event id is unknown to the provider.
            return 0;
        }
        #endregion


        /// <summary>
        /// Check if the domain id correspond to the FDT domain
        /// </summary>
        /// <param name="domainId">The domain id</param>
        /// <returns>True if it is the case, false else</returns>
        private bool DomainIsFdt(string domainId)
        {
            return domainId == this.fdtDomainId;
        }

        /// <summary>
        /// Check if the domain id is the local one
        /// </summary>
        /// <param name="domainId">The domain id</param>
        /// <returns>True if it is the case, false else</returns>
        private bool DomainIsTheLocalOne(string domainId)
        {
            return domainId == this.zallanexDtmId;
        }

        /// <summary>
        /// Set the info provier
        /// </summary>
        /// <param name="informationProvider">The provider</param>
        public void SetInformationProvider(IInformationsProvider informationProvider)
        {
            this.informationProvider = informationProvider;
        }


        /// <summary>
        /// Get the fdt domain id of current project.
        /// </summary>
        /// <returns></returns>
        public string GetFdtDomainId()
        {
            return fdtDomainId;
        }

        #region Helpers for the various dictionnaty structure

        /// <summary>
        /// Add an entry in a dictionnary value if it does not already exist
        /// </summary>
        /// <typeparam name="Key1">The primary key type</typeparam>
        /// <typeparam name="Key2">The secundary key type</typeparam>
        /// <typeparam name="Value">The value type</typeparam>
        /// <param name="primaryKey">The primary key</param>
        /// <param name="secundaryKey">The secundary key</param>
        /// <param name="valueToAdd">The value to add</param>
        /// <param name="dictionary">The dictionnary</param>
        private void AddValueListToDictionnary<Key1, Key2, Value>(Key1 primaryKey, Key2 secundaryKey, Value valueToAdd, IDictionary<Key1, IDictionary<Key2, Value>> dictionary)
        {
            // Structure is property id -> (target id -> callback); each target may subscribe to a
            // property only once.
            if (dictionary == null || primaryKey == null || secundaryKey == null)
            {
                throw new ArgumentNullException("One of the argument is null.");
            }

            if (dictionary.ContainsKey(primaryKey))
            {
                IDictionary<Key2, Value> list = dictionary[primaryKey];
                if (list == null)
                {
                    list = new Dictionary<Key2, Value>();
                    list.Add(secundaryKey, valueToAdd);
                    dictionary[primaryKey] = list;
                }
                else
                {
                    if (list.ContainsKey(secundaryKey))
                    {
                        // A duplicate subscription is reported as ArgumentException, which
                        // Subscribe turns into CET_ERR_CN_ALREADY_SUBSCRIBE.
                        throw new ArgumentException("The secundary key '" + secundaryKey + "' is allready present in the dictionary.");
                    }
                    else
                    {
                        list.Add(secundaryKey, valueToAdd);
                    }
                }
            }
            else
            {
                IDictionary<Key2, Value> list = new Dictionary<Key2, Value>();
                list.Add(secundaryKey, valueToAdd);
                dictionary[primaryKey] = list;
            }
        }


        /// <summary>
        /// Remove an entry from a dictionnary value
        /// </summary>
        /// <typeparam name="Key1">The primary key type</typeparam>
        /// <typeparam name="Key2">The secundary key type</typeparam>
        /// <typeparam name="Value">The value type</typeparam>
        /// <param name="primaryKey">The primary key</param>
        /// <param name="secundaryKey">The secundary key</param>
        /// <param name="dictionary">The dictionnary</param>
        private void RemoveValueListFromDictionnary<Key1, Key2, Value>(Key1 primaryKey, Key2 secundaryKey, IDictionary<Key1, IDictionary<Key2, Value>> dictionary)
        {
            // Any missing key throws KeyNotFoundException, which Unsubscribe turns into
            // CET_ERR_CN_NOT_SUBSCRIBED.
            if (!dictionary.ContainsKey(primaryKey))
            {
                throw new KeyNotFoundException("Unable to find the primary key is the dictionary.");
            }
            else
            {
                IDictionary<Key2, Value> list = dictionary[primaryKey];
                if (!list.ContainsKey(secundaryKey))
                {
                    throw new KeyNotFoundException("Unable to find the secundary key in the dictionary.");
                }
                else
                {
                    list.Remove(secundaryKey);
                    // An inner table that becomes empty is removed, so an unsubscribed property no
                    // longer appears in propertySubscribers at all.
                    if (list.Count == 0)
                    {
                        dictionary.Remove(primaryKey);
                    }
                }
            }
        }
        #endregion


        #region Implementtation of IRemoteInformationProvider to be called by InformationsProvider

        /// <summary>
        /// Get the value of a remote information from the device.
        /// </summary>
        /// <param name="domainId">The domain id</param>
        /// <param name="infoId">The information id</param>
        /// <returns>The remote information or null if not found</returns>
        public string GetRemoteInformation(string domainId, string infoId)
        {
            Debug.WriteLine("SPI::GetRemoteInformation() domainId=" + domainId + " infoId=" + infoId);
            string framePropName;
            // The old domain prefix takes priority over the given domain id; the frame domain is
            // always read without a prefix.
            if (domainId != CET_FRAME_INFORMATION_DOMAIN_NAME && !string.IsNullOrEmpty(fdtOldDomainId))
            {
                framePropName = fdtOldDomainId + DOMAIN_ID_SEPARATOR + infoId;
            }
            else if (domainId != CET_FRAME_INFORMATION_DOMAIN_NAME && !string.IsNullOrEmpty(fdtDomainId))
            {
                framePropName = domainId + DOMAIN_ID_SEPARATOR + infoId;
            }
            else
            {
                framePropName = infoId;
            }
            string value = null;
            if (cetFrame != null)
            {
                int result = cetFrame.GetProperty(framePropName, out value);
                Debug.WriteLine("SPI::cetFrame.GetProperty() Id=" + framePropName + " Value=" + value + " Result=" + result);

                // If the prefixed name is refused, the bare name is tried once, so frames that
                // expect no prefix still answer.
                if (result != (int)CET_FRAME_ERROR_CODES.CET_GETP_OK)
                {
                    result = cetFrame.GetProperty(infoId, out value);
                    Debug.WriteLine("CetFrame GetProperty without prefix " + infoId);
                    Debug.WriteLine("SPI::cetFrame.GetProperty() Id=" + infoId + " Value=" + value + " Result=" + result);
                }

                // Any failure returns null, never a partly filled value; with no frame set, the
                // result is also null.
                if (result != (int)CET_FRAME_ERROR_CODES.CET_GETP_OK)
                {
                    value = null;
                }
            }
            return value;
        }


        /// <summary>
        /// Get the remote infromation list from the device.
        /// </summary>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public string GetRemoteInformationList(string domainId)
        {
            string properties = null;
            if (cetFrame != null)
            {
                string frameRemotePropertyListId = GetSafePropertyName(domainId, "PropertyList");
                string rawData;
                int result = cetFrame.GetProperty(frameRemotePropertyListId, out rawData);

                // Same fallback as GetRemoteInformation: the prefixed "PropertyList" is tried
                // first, then the bare name.
                if (result != (int)CET_FRAME_ERROR_CODES.CET_GETP_OK)
                {
                    result = cetFrame.GetProperty("PropertyList", out rawData);
                    Debug.WriteLine("CetFrame GetPropertyList : no prefix used");
                }


                if (result == (int)CET_FRAME_ERROR_CODES.CET_GETP_OK)
                {
                    IList<string> fdtDataList = new List<string>();
                    fdtDataList.Add(rawData);
                    properties = fdtDtmDataConvertor.FromFdtDtmToPS3(fdtDataList, InformationFormatId.PropertyList);
                    Debug.WriteLine("CetFrame GetPropertyList Result: propertiesList " + rawData);
                }
            }
            return properties;
        }


        /// <summary>
        /// Get the property name following the fdt implementation.
        /// The property name is prefixed by the domain id and the separator, unless no fdt domain is known or the domain is the CetFrame one.
        /// </summary>
        /// <param name="domainId"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private string GetSafePropertyName(string domainId, string propertyName)
        {
            string finalPropertyName;
            // Example: domain "FDT" and infoId "Speed" gives "FDT::Speed", or "SoMachine::Speed"
            // when the old domain is set; with no known domain, "Speed".
            if (string.IsNullOrEmpty(fdtDomainId) || CET_FRAME_INFORMATION_DOMAIN_NAME.Equals(domainId))
            {
                finalPropertyName = propertyName;
            }
            else if (!string.IsNullOrEmpty(fdtOldDomainId))
            {
                finalPropertyName = fdtOldDomainId + DOMAIN_ID_SEPARATOR + propertyName;
            }
            else
            {
                finalPropertyName = domainId + DOMAIN_ID_SEPARATOR + propertyName;
            }
            return finalPropertyName;
        }


        /// <summary>
        /// Notify the connected panels that a remote information has changed.
        /// </summary>
        /// <param name="infoId">The physical variable id</param>
        /// <param name="newValue">The ps3 new serialized value (the format may vary)</param>
        public void NotifyInformationChanged(string infoId, string newValue)
        {
            // Only targets that subscribed through Subscribe are notified, each tagged with this
            // DTM's id as the source.
            if (propertySubscribers.ContainsKey(infoId))
            {
                IDictionary<string, ICetEventable> framesDico = propertySubscribers[infoId];
                if (framesDico != null)
                {
                    foreach (ICetEventable frameCallback in framesDico.Values)
                    {
                        Debug.WriteLine("SPI::ICetEventable.Event() zallanexDtmId=" + this.zallanexDtmId + " Id=" + infoId + " Value=" + newValue);
                        frameCallback.Event(zallanexDtmId, infoId, newValue);
                    }
                }
            }
        }


        /// <summary>
        /// Notify the connected panel that the remote information list has changed.
        /// </summary>
        /// <param name="newValue">The ps3 serialized value (format may vary)</param>
        public void NotifyInformationListChanged(string newValue)
        {
            IList<string> fdtData = new List<string>();
            fdtData.Add(newValue);
            string fdt = fdtDtmDataConvertor.FromPS3ToFdtDtm(fdtData, InformationFormatId.PropertyList);
            // Nothing is sent before SetFrameCallback, but the list is still converted first.
            if (cetFrame != null)
            {
                cetFrame.Event(zallanexDtmId, "PropertyList", fdt);
            }
        }


        /// <summary>
        /// Ask subscription to the remote variable changed notification.
        /// </summary>
        /// <param name="domainId">The domain id</param>
        /// <param name="infoId">The physical variable Id</param>
        /// <returns>True if the operation has succeed, false else</returns>
        public bool SubscribeToRemoteInformationChange(string domainId, string infoId)
        {

            bool result = false;
            if (cetFrame != null)
            {
                string framePropName = GetSafePropertyName(domainId, infoId);
                // Registers this manager as the event target, so changes come back through Event.
                int errorCode = cetFrame.Subscribe(zallanexDtmId, framePropName, this);
                Debug.WriteLine("SPI::cetFrame.Subscribe() zallanexDtmId=" + zallanexDtmId + " Id=" + framePropName + " Result=" + errorCode);
                result = (errorCode == (int)CHANGE_NOTIF_ERROR_CODES.CET_CHANGE_NOTIF_OK);
            }
            return result;
        }


        /// <summary>
        /// Unsubscribe to remote variable chnaged notification.
        /// </summary>
        /// <param name="domainId">The domain id</param>
        /// <param name="infoId">The physical variable id</param>
        /// <returns>True if the operation has succeed, false else</returns>
        public bool UnsubscribeToRemoteInformationChange(string domainId, string infoId)
        {
            bool result = false;
            if (cetFrame != null)
            {
                string framePropName = GetSafePropertyName(domainId, infoId);
                int errorCode = cetFrame.Unsubscribe(zallanexDtmId, framePropName);
                Debug.WriteLine("SPI::cetFrame.Unsubscribe() zallanexDtmId=" + zallanexDtmId + " Id=" + framePropName + " Result=" + errorCode);
                result = (errorCode == (int)CHANGE_NOTIF_ERROR_CODES.CET_CHANGE_NOTIF_OK);
            }
            return result;
        }
        #endregion
    }
}
