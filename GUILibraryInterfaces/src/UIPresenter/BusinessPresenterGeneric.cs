/*
 * A concrete presenter that stores functional properties locally and also forwards every property
 * change to the GUI side. REGISTER/UNREGISTER client property names get special handling, and
 * linked-data changes from the linker are re-sent as property-changed notifications for this
 * presenter's panel.
 */
using System.Collections.Generic;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace GUILibraryInterfaces.UIPresenter
{
    public class BusinessPresenterGeneric : BusinessPresenter
    {
        /// <summary>
        /// Returned live by GetFunctionnalProperties.
        /// </summary>
        readonly Dictionary<string, object> functionalProperties = new Dictionary<string, object>(); 

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            // Any request routed here throws.
            throw new System.NotImplementedException();
        }

        public override bool InitializePresenter(string panelId)
        {
            // Keeps the id used later by NotificationLinkedDataHasChanged.
            this.panelId = panelId;
           return true;
        }

        public override bool ReleasePresenter()
        {
            return true;
        }

        public override void SetPropertyValue(string panelId, string propertyName, object propertyValue)
        {
            // An unregister name removes its matching register entry instead of storing a value.
            // For example, "UNREGISTER_CLIENT#A" becomes "REGISTER_CLIENT#A", and that key is
            // dropped if present.
            if (propertyName.Contains("UNREGISTER_CLIENT#"))
            {
                var registerPropertyName = propertyName.Replace("UNREGISTER_CLIENT", "REGISTER_CLIENT");

                if (functionalProperties.ContainsKey(registerPropertyName))
                {
                    functionalProperties.Remove(registerPropertyName);
                }
            }
            else
            {
                if (!functionalProperties.ContainsKey(propertyName)) functionalProperties.Add(propertyName, propertyValue); else functionalProperties[propertyName] = propertyValue;
            }

            // Both branches notify, and the notification carries the original name, so an
            // unregister is still reported as "UNREGISTER_CLIENT#...". The synchro event is used,
            // with asynchronousCall set to false.
            NotifyHMIEventOccured(new UiEventMessage[] { new HMIEventMessage(panelId, propertyName, propertyValue) }, asynchronousCall: false);
        }

        public override Dictionary<string, object> GetFunctionnalProperties()
        {
            return functionalProperties;
        }


        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            var notificationLinkedPropertyChanged = new NotificationLinkedPropertyChanged(panelId);
            // The objectId must be a string, or this cast throws InvalidCastException.
            notificationLinkedPropertyChanged.PropertyName = (string)objectId;
            notificationLinkedPropertyChanged.PropertyValue = newValue;

            var UiRequestTabList = new[]
            {
               (UiEventMessage)notificationLinkedPropertyChanged
            };
            NotifyHMIEventOccured(UiRequestTabList);
        }
    }
}
