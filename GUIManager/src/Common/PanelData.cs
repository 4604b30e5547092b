using System.Collections.Generic;
using System.Drawing;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.UIPresenter;
using GUIManager.Interfaces;
using KernelInterfaces.Techno;
using Linker;

namespace GUIManager.Common
{
    /// <summary>
    /// One panel of a views file: where its control and its business presenter are loaded from,
    /// its state, and the functional properties stored for a presenter that does not exist yet.
    /// The presenter is created once and kept; Release only unlinks it from the screen.
    /// </summary>
    public class PanelData
    {
        private readonly IKernel kernel;
        private readonly IGUIEventManager guiEventManager;
        private readonly Dictionary<string, List<FunctionalProperty>> functionnalProperties = new Dictionary<string, List<FunctionalProperty>>();
        private ILinker widgetLinker;

        public PanelData(IKernel kernel, string ownerUIModule, string panelId, bool multiProcSupported,
                         string assembly, string fullTypeName,
                         string presenterAssembly, string presenterFullTypeName,
                         bool isDialogBox, string configuration,
                         PanelData originalPanel, IGUIEventManager guiEventManager,
                         Size controlSize, string helpContext)
        {
            this.kernel = kernel;
            this.guiEventManager = guiEventManager;
            OwnerUIModule = ownerUIModule;
            Id = panelId;
            MultiProcSupported = multiProcSupported;
            Assembly = assembly;
            FullTypeName = fullTypeName;
            PresenterAssembly = presenterAssembly;
            PresenterFullTypeName = presenterFullTypeName;
            IsDialogBox = isDialogBox;
            Configuration = configuration;
            OriginalPanel = originalPanel;
            ControlSize = controlSize;
            HelpContext = helpContext;
            Visible = true;
            IsEnabled = true;
            CanBeClosed = true;
        }

        public string Id { get; private set; }
        public string OwnerUIModule { get; private set; }
        public bool MultiProcSupported { get; private set; }
        public string Assembly { get; private set; }
        public string FullTypeName { get; private set; }
        public string PresenterAssembly { get; private set; }
        public string PresenterFullTypeName { get; private set; }
        public bool IsDialogBox { get; private set; }
        public string Configuration { get; private set; }
        public PanelData OriginalPanel { get; private set; }
        public Size ControlSize { get; private set; }
        public string HelpContext { get; private set; }

        public IBusinessPresenter Presenter { get; set; }
        public object[] UserData { get; set; }
        public bool IsLinked { get; set; }
        public bool Visible { get; set; }
        public bool IsEnabled { get; set; }
        public bool CanBeClosed { get; set; }
        public bool DisplayWarningBeforeClosing { get; set; }

        /// <summary>
        /// Keeps the property for the presenter that is created later, in the order the properties
        /// were set, whatever their names (a device's client unregistered, then its new module's
        /// registered under the same id, are handed on in that order).
        /// </summary>
        public void StoreFunctionnalProperty(FunctionalProperty functionalProperty)
        {
            functionnalProperties.Add(functionnalProperties.Count + "#" + functionalProperty.Name, new List<FunctionalProperty> { functionalProperty });
        }

        public Dictionary<string, List<FunctionalProperty>> GetFunctionnalProperties()
        {
            return functionnalProperties;
        }

        /// <summary>
        /// Hands the property to the presenter, which must exist.
        /// </summary>
        public void SetFunctionnalProperty(FunctionalProperty functionalProperty)
        {
            ((BusinessPresenter)Presenter).ApplyProperty(Id, functionalProperty.Name, functionalProperty.Value);
        }

        public void SetFunctionnalProperty(List<FunctionalProperty> functionalProperties)
        {
            foreach (FunctionalProperty functionalProperty in functionalProperties)
            {
                SetFunctionnalProperty(functionalProperty);
            }
        }

        /// <summary>
        /// Sends the presenter's events to the screens until Release.
        /// </summary>
        public void SubscribePresenter()
        {
            Presenter.BusinessEventOccured += guiEventManager.OnBusinessEventOccured;
            Presenter.SynchroBusinessEventOccured += guiEventManager.OnBusinessEventOccured;
        }

        /// <summary>
        /// Links a widget property to a parameters manager attribute ("pmId|attribute path"): a
        /// change of the attribute reaches the presenter under the widget property's name.
        /// </summary>
        public void CreateWidgetPropertyLink(string widgetPropertyName, string attributeLink)
        {
            if (widgetLinker == null)
            {
                widgetLinker = new Linker.Linker((ILinkerOwner)Presenter, kernel);
            }
            widgetLinker.RegisterLink(widgetPropertyName, attributeLink);
        }

        /// <summary>
        /// A widget of the screen changed: its linked attribute takes the value.
        /// </summary>
        public void WidgetPropertyChanged(string widgetPropertyName, object propertyValue)
        {
            widgetLinker.ChangeModelData(widgetPropertyName, propertyValue);
        }

        /// <summary>
        /// The screen of the panel is gone: its events, widget links and user data are dropped,
        /// and the presenter is kept for the dialog result and the next screen.
        /// </summary>
        public void Release()
        {
            if (Presenter != null)
            {
                Presenter.BusinessEventOccured -= guiEventManager.OnBusinessEventOccured;
                Presenter.SynchroBusinessEventOccured -= guiEventManager.OnBusinessEventOccured;
            }
            if (widgetLinker != null)
            {
                widgetLinker.Unload();
                widgetLinker = null;
            }
            UserData = null;
        }
    }
}
