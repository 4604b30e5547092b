using System;
using System.Collections.Generic;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.UIPresenter;

namespace HMIManager.Manager
{
    /// <summary>
    /// View-side data of one registered panel: its description from the RegisterViewRsp, the
    /// built panel and presenter, the widget properties linked to attribute paths, and the
    /// referenced panels it holds. It is the subscriber of the panel's widgets.
    /// </summary>
    public class ScreenData : IUIHandler, IDisposable
    {
        private readonly IHMIManager hmiManager;
        private readonly Dictionary<WidgetProperty, string> psProperties = new Dictionary<WidgetProperty, string>();
        private readonly List<KeyValuePair<string, string>> usersList = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<ReferencedPanelContainer, ScreenData> referencedPanelsList = new Dictionary<ReferencedPanelContainer, ScreenData>();

        public ScreenData(string ownerUIModule, string id, bool multiProcSupported, string assembly, string fullTypeName,
            bool isDialogBox, bool isEnabled, bool visible, string configuration, PanelContainer panel,
            ScreenData originalPanel, IHMIManager hmiManager)
        {
            OwnerUIModule = ownerUIModule;
            Id = id;
            MultiProcSupported = multiProcSupported;
            Assembly = assembly;
            FullTypeName = fullTypeName;
            IsDialogBox = isDialogBox;
            IsEnabled = isEnabled;
            Visible = visible;
            Configuration = configuration;
            Panel = panel;
            OriginalPanel = originalPanel;
            this.hmiManager = hmiManager;
        }

        public string OwnerUIModule { get; private set; }
        public string Id { get; private set; }
        public bool MultiProcSupported { get; private set; }
        public string Assembly { get; private set; }
        public string FullTypeName { get; private set; }
        public bool IsDialogBox { get; private set; }
        public bool IsEnabled { get; set; }
        public bool Visible { get; private set; }
        public string Configuration { get; private set; }
        public PanelContainer Panel { get; set; }
        public HMIPresenter Presenter { get; set; }

        /// <summary>
        /// The shared screen data this one is a per-user copy of; null for the shared one.
        /// </summary>
        public ScreenData OriginalPanel { get; private set; }
        public bool IsLinked { get; set; }
        public bool InstanceIsUsed { get; set; }

        public Dictionary<ReferencedPanelContainer, ScreenData> ReferencedPanelsList
        {
            get { return referencedPanelsList; }
        }

        public int UsersListCount
        {
            get { return usersList.Count; }
        }

        public void AddUser(string uiOwner, string panelId)
        {
            usersList.Add(new KeyValuePair<string, string>(uiOwner, panelId));
        }

        /// <summary>
        /// Returns false when that owner and panel are not among the users.
        /// </summary>
        public bool RemoveUser(string uiOwner, string panelId)
        {
            return usersList.Remove(new KeyValuePair<string, string>(uiOwner, panelId));
        }

        /// <summary>
        /// Links a widget property to an attribute path of the parameters manager.
        /// </summary>
        public void CreateWidgetPropertyLink(WidgetProperty widgetProperty, string attributePath)
        {
            psProperties[widgetProperty] = attributePath;
        }

        public Dictionary<WidgetProperty, string> GetPSProperties()
        {
            return psProperties;
        }

        /// <summary>
        /// An attribute changed on the business side: every widget property linked to it gets the
        /// new value.
        /// </summary>
        public void LinkedDataHasChanged(string attributePath, object value)
        {
            foreach (KeyValuePair<WidgetProperty, string> link in psProperties)
            {
                if (link.Value == attributePath)
                {
                    link.Key.Widget.SetPropertyValue(link.Key.PropertyName, value);
                }
            }
        }

        #region IUIHandler Members

        /// <summary>
        /// A widget property changed in the view: its value goes to the linked attribute.
        /// </summary>
        public void OnWidgetPropertyChanged(IWidgetControl widget, string propertyName)
        {
            string attributePath;
            if (Presenter != null && psProperties.TryGetValue(new WidgetProperty(widget, propertyName), out attributePath))
            {
                Presenter.SetPSProperty(attributePath, widget.GetPropertyValue(propertyName));
            }
        }

        public void OnWidgetAction(IActionsControl widget, string eventName, ActionProperty action)
        {
            hmiManager.ExecuteAction(widget, eventName, action);
        }

        public object GetFullAbsoluteBinPath()
        {
            return hmiManager.GetFullAbsoluteBinPath();
        }

        #endregion

        /// <summary>
        /// Unloads the panel and drops the links; the presenter is released by the HMIManager.
        /// </summary>
        public void Release()
        {
            if (Panel != null)
            {
                Panel.Unload();
            }
            psProperties.Clear();
            referencedPanelsList.Clear();
            Presenter = null;
        }

        public void Dispose()
        {
            if (Panel != null)
            {
                Panel.Dispose();
                Panel = null;
            }
        }
    }
}
