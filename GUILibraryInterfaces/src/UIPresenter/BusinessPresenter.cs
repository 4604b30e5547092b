/*
 * An abstract base for business-side presenters. Derived classes handle requests, initialization
 * and release. Property changes are turned into UI event messages and raised through
 * BusinessEventOccured, or through SynchroBusinessEventOccured by the overload that takes a
 * call-mode flag. SetKernel creates the linker with this presenter as its owner, and Unload
 * releases it. Most property methods here are defaults that return null or false, or throw, and
 * derived presenters replace them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using KernelInterfaces;
using KernelInterfaces.Techno;
using Linker;
using UIMessagesLibrary.UISpecificMessages;

namespace GUILibraryInterfaces.UIPresenter
{
    public abstract class BusinessPresenter : IBusinessPresenter, ILinkerOwner, IWidgetPresenter
    {
        #region Properties 

        /// <summary>
        /// This dictionary is handed out live by GetAttributesPropertiesList and cleared by Unload;
        /// nothing in this class adds entries.
        /// </summary>
        private readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();

        /// <summary>
        /// Wraps the linker field, which is null before SetKernel and again after Unload.
        /// </summary>
        protected ILinker Linker
        {
            get
            {
                return linker;
            }
            set
            {
                linker = value;
            }
        }

        /// <summary>
        /// Set by SetKernel; Unload does not clear it.
        /// </summary>
        protected IKernel kernel;

        #endregion

        #region FunctionalProperties

        /// <summary>
        /// Derived presenters assign this in InitializePresenter; notifications built from it carry
        /// this id.
        /// </summary>
        protected string panelId;

        #endregion

        #region ILinkerOwner implementation

        private ILinker linker;

        #endregion

        #region Public Methods

        public abstract UiResponseMessage TreatCurrentRequest(UiRequestMessage request);
        public abstract bool InitializePresenter(string panelId);
        public abstract bool ReleasePresenter();

        #endregion

        public event DtmEventOccuredEventHandler BusinessEventOccured;

        public bool NotifyHMIEventOccured(UiEventMessage[] eventMessages)
        {
            // Returns true when there are no subscribers. An exception thrown by a handler is
            // caught, written to debug output and reported as false, and handlers after the one
            // that threw are not invoked.
            bool success = true;
            try
            {
                if (BusinessEventOccured != null)
                {
                    BusinessEventOccured(eventMessages);
                }
            }
            catch (Exception e)
            {
                success = false;
                Debug.WriteLine("Exception::NotifyHMIEventOccured. Message=" + e.Message);
            }

            return success;
        }

        public event DtmEventOccuredSynchroEventHandler SynchroBusinessEventOccured;

        public bool NotifyHMIEventOccured(UiEventMessage[] eventMessages, bool asynchronousCall)
        {
            bool success = true;
            try
            {
                // Only subscribers of the synchro event are raised here; BusinessEventOccured
                // subscribers do not see these messages.
                if (SynchroBusinessEventOccured != null)
                {
                    SynchroBusinessEventOccured(eventMessages, asynchronousCall);
                }
            }
            catch (Exception e)
            {
                success = false;
                Debug.WriteLine("Exception::NotifyHMIEventOccured. Message=" + e.Message);
            }

            return success;
        }

        public virtual void SetKernel(IKernel kernel)
        {
            // The linker receives this presenter as its owner together with the kernel, and the
            // kernel is also kept for derived classes.
            this.linker = new Linker.Linker(this, kernel);
            this.kernel = kernel;
        }

        #region KernelToGUI Property Methods

        /// <summary>
        /// returns the Kernel to GUI property list
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<string,object> GetFunctionnalProperties()
        {
            // By default there are no functional properties; derived presenters return their own
            // dictionary.
            return null;
        }

        /// <summary>
        /// Recover the property value from the Kernel and apply the property
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public virtual void ApplyProperty(string panelId, string propertyName, object propertyValue)
        {
            // Virtual dispatch means an override of SetPropertyValue also changes what
            // ApplyProperty does.
            SetPropertyValue(panelId, propertyName, propertyValue);
        }

        /// <summary>
        /// Recover the property value from the Kernel and notify it
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public virtual void SetPropertyValue(string panelId, string propertyName, object propertyValue)
        {
            // The change is wrapped as a single NotificationLinkedPropertyChanged for the given
            // panel and raised on BusinessEventOccured. The bool result of the notify call is
            // ignored.
            var notificationLinkedPropertyChanged = new NotificationLinkedPropertyChanged(panelId);
            notificationLinkedPropertyChanged.PropertyName = propertyName;
            notificationLinkedPropertyChanged.PropertyValue = propertyValue;

            var UiRequestTabList = new[]
            {
                    (UiEventMessage) notificationLinkedPropertyChanged,
            };

            NotifyHMIEventOccured(UiRequestTabList);
        }

        public virtual object GetPropertyValue(string propertyName)
        {
            // Throws unless a derived presenter overrides it.
            throw new NotImplementedException();
        }

        public Dictionary<string, GUILibraryInterfaces.Common.PropertyModel> GetAttributesPropertiesList()
        {
            // Returns the live dictionary, which Unload empties.
            return this.propertiesList;
        }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual bool IsPropertySupported(string propertyName)
        {
            return false;
        }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        public virtual bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            return false;
        }

        public virtual Dictionary<string, object> GetPropertiesValues()
        {
            return null;
        }

        #endregion

        #region Public Methods

        public virtual void Unload()
        {
            // The linker is unloaded before the list is cleared and the reference dropped. A
            // second Unload finds linker null and skips this step.
            if( linker != null )
            {
                linker.Unload();
            }
            
            propertiesList.Clear();
            
            linker = null;
        }

        #endregion

        #region ILinkerOwner Members

        /// <summary>
        /// Linker to GUI Notification 
        /// </summary>
        /// <param name="objectId">Object to notify</param>
        /// <param name="newValue">value to set</param>
        public virtual void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
        }

        #endregion
    }
}
