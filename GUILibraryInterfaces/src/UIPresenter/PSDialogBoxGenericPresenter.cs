/*
 * An abstract dialog presenter. A SetInfo request with id "DialogResult" is answered here by
 * storing its value array as Result, and every other request goes to the abstract
 * TreatCurrentExternalRequest. Result can also be filled by SetUserData, which reserves index 0,
 * or replaced as a whole by SetDialogResult. Property values are kept locally without any
 * notification, while linked-data changes are raised as property-changed events for this
 * presenter's panel.
 */
using System.Collections.Generic;

using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace GUILibraryInterfaces.UIPresenter
{
    public abstract class PSDialogBoxGenericPresenter : BusinessPresenter
    {
        readonly Dictionary<string, object> functionalProperties = new Dictionary<string, object>(); 

        /// <summary>
        /// Null until a DialogResult request, SetUserData or SetDialogResult assigns it.
        /// </summary>
        private object[] resultTab = null;

        #region External request

        public abstract UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request);

        #endregion

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage returnRequest;

            // This is an exact type match, so subclasses of SetInfoRqst go to the external
            // handler.
            if (request.GetType() == typeof (SetInfoRqst))
            {
                var setInfoRqst = request as SetInfoRqst;
                switch (setInfoRqst.InfoId)
                {
                    case "DialogResult":
                        var setInfoRsp = new SetInfoRsp(request.PanelId);
                        setInfoRsp.InfoId = setInfoRqst.InfoId;
                        // Value must be an object[] or null, otherwise the cast throws
                        // InvalidCastException.
                        resultTab = (object[])(setInfoRqst.Value);
                        setInfoRsp.Success = true;
                        returnRequest = setInfoRsp;
                        break;
                    default:
                        returnRequest = TreatCurrentExternalRequest(request);
                        break;

                }
            }
            else
            {
                returnRequest = TreatCurrentExternalRequest(request);
            }

            return returnRequest;
        }

        public override bool InitializePresenter(string panelId)
        {
            this.panelId = panelId;
            return true;
        }

        public override bool ReleasePresenter()
        {
            return true;
        }

        public object[] Result
        {
            get
            {
                return resultTab;
            }
        }


        #region KernelToGUI PS Dialog Box Property Methods

        /// <summary>
        /// sets the user data. Keeps the 1st position free for the state
        /// </summary>
        /// <param name="userData"></param>
        public virtual void SetUserData(params object[] userData)
        {
            // Index 0 is always left null for the state. For example, SetUserData("a", 5) gives
            // [null, "a", 5], and calling it with no arguments gives [null].
            if (userData == null || userData.Length == 0)
            {
                resultTab = new object[1];
            }
            else
            {
                resultTab = new object[userData.Length + 1];
                userData.CopyTo(resultTab, 1);
            }
        }

        #endregion
        public override void SetPropertyValue(string panelId, string propertyName, object propertyValue)
        {
            // Inserts or overwrites without raising any event, unlike BusinessPresenterGeneric.
            if (!functionalProperties.ContainsKey(propertyName)) functionalProperties.Add(propertyName, propertyValue); else functionalProperties[propertyName] = propertyValue;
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
                    (UiEventMessage)notificationLinkedPropertyChanged,
            };
            NotifyHMIEventOccured(UiRequestTabList);
        }

        public void SetDialogResult(object[] data)
        {
            // Stores the array as given, without reserving index 0 the way SetUserData does.
            resultTab = data;
        }
    }
}
