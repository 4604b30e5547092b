using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Drawing.Drawing2D;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;
using Linker;
using System.Diagnostics.CodeAnalysis;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.UIPresenter;
using ArchitectureLayer.Architecture;
using UIMessagesLibrary;

namespace GUILibraryInterfaces.BaseClassContainer
{
    /// <summary>
    /// Implementation of generic panel (base class of all panels)
    /// It includes:
    /// - customization : ICustomTypeDescriptor
    /// - read-write properties :  ICUIPropertiesWritable
    /// - panels binding
    /// </summary>
    // class to make widgets filter there properties to expose
    // if ICustomTypeDescriptor is not implented then all public properties are exposed
    public class PanelContainer : UserControl, ICustomTypeDescriptor, IPanelContainer
    {
        /// <summary>
        /// Method to change UI Culture
        /// </summary>
        /// <param name="newCulture"></param>
        public delegate void ChangeUICultureDelegate(CultureInfo newCulture);
        /// <summary>
        /// Method to resume UI Controls
        /// </summary>
        /// <param name="e"></param>
        public delegate void ResumeControlDelegate(Control e);

        /// <summary>
        /// Method to suspend UI Controls
        /// </summary>
        /// <param name="e"></param>
        public delegate void SuspendControlDelegate(Control e);
        /// <summary>
        /// These private delegates wrap base-class members so they can be passed to Invoke and
        /// BeginInvoke, which only accept a Delegate. Each override below uses one to marshal the
        /// base call to the UI thread.
        /// </summary>
        private delegate void SetPropertyDelegate(Object obj, Object value, Object[] index);
        private delegate void DestroyHandleDelegate();
        private delegate void InitLayoutDelegate();
        private delegate void SetVisibleCoreDelegate(bool value);
        private delegate bool ValidateChildrenMethodDelegate();
        /// <summary>
        /// On layout event
        /// </summary>
        /// <param name="e"></param>
        public delegate void OnLayoutDelegate(LayoutEventArgs e);


        /// <summary>
        /// Panel Container
        /// </summary>
        [Localizable(true)]
        public PanelContainer()
        {
            // Initialize all components of all different hierarchie level of panel container
            InitializePanelContainer();
            // This only writes a trace. Construction continues on whatever thread calls it.
            Debug.WriteLineIf(Thread.CurrentThread.ManagedThreadId != 1, "UI::PanelContainer Ctr in other thread= " + Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// Set underlying kernel
        /// </summary>
        /// <param name="kernel"></param>
        public virtual void SetKernel(IKernel kernel)
        {
            // The linker gets this panel as its owner. The kernel field is assigned afterwards, so
            // if the Linker constructor throws, the previous kernel stays stored.
            linker = new Linker.Linker(this, kernel);
            this.kernel = kernel;
        }

        /// <summary>
        /// Initialize panel container and its underlying layers
        /// </summary>
        protected void InitializePanelContainer()
        {
            // Initialize all panel components
            InitializeComponent();
            // Initialize collection of properties attributs
            ListThePropertiesAttributes();

            // This is a copy taken once at construction. Only publishedproperties drives
            // filtering, so later edits to _propertiesPanelReferenced have no effect. Derived
            // classes add their names here, as ReferencedPanelContainer does.
            publishedproperties = new List<string>(_propertiesPanelReferenced);
            
            // Optimization for flickering
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// Linker of the panel
        /// </summary>
        protected Linker.ILinker Linker
        {
            get { return linker; }
            set { linker = value; }
        }
        /// <summary>
        /// Identifier of panel
        /// </summary>
        public string PanelId
        {
            get { return panelId; }
        }

        /// <summary>
        /// Set configuration of our ui (hmiconfiguration.xml)
        /// </summary>
        /// <param name="buffer"></param>
        public virtual void SetConfiguration(string buffer)
        {
        }

        /// <summary>
        /// By default a panel can be closed, and closing shows no warning.
        /// </summary>
        private bool canBeClosed = true;
        private bool displayWarningBeforeClosing = false;

        /// <summary>
        /// If true, ui can be closed
        /// </summary>
        public bool CanBeClosed
        {
            get { return canBeClosed; }
            set { canBeClosed = value; }
        }

        /// <summary>
        /// If true, ui display warning before closing
        /// </summary>
        public bool DisplayWarningBeforeClosing
        {
            get { return displayWarningBeforeClosing; }
            set { displayWarningBeforeClosing = value; }
        }

        /// <summary>
        /// Invoke at ui broker when data before ui closing
        /// </summary>
        /// <returns></returns>
        public virtual bool BeforeClosing()
        {
            // The base panel always allows closing. Derived panels return false to keep themselves
            // open.
            return true;
        }

        #region ICustomTypeDescriptor implementations
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // Passing true bypasses this ICustomTypeDescriptor. Without it, TypeDescriptor would
            // call back into this method and recurse forever.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, true);
            // Filtering applies only after SetFilterProperties has been called and while
            // isCustomized is false. Otherwise every public property is shown. The
            // GetProperties(Attribute[]) overload must keep the same condition so both designer
            // views agree.
            if (_isNeededToFilterProperties && !isCustomized)
                pdc = FilterProperties(pdc);
            
            return pdc;
        }

        /// <summary>
        /// Get type uses to represent our class as a string
        /// </summary>
        /// <returns></returns>
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Get component name
        /// </summary>
        /// <returns></returns>
        public String GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Get name of Owner
        /// </summary>
        /// <param name="pd"></param>
        /// <returns></returns>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // We are the owner of properties
            return this;
        }

        /// <summary>
        /// Get Attributes of owner
        /// </summary>
        /// <returns></returns>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Get default property exposed by owner (first property)
        /// </summary>
        /// <returns></returns>
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        /// <summary>
        /// Get default event
        /// </summary>
        /// <returns></returns>
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// Get class name
        /// </summary>
        /// <returns></returns>
        public String GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }


        /// <summary>
        /// Event description
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        /// <summary>
        /// Get properties filtered by attributes
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
            if (_isNeededToFilterProperties && !isCustomized)
                pdc = FilterProperties(pdc);
            return pdc;
        }
        /// <summary>
        /// get editor of component (to edit properties)
        /// </summary>
        /// <param name="editorBaseType"></param>
        /// <returns></returns>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        #endregion

        #region Widget/Panel methods
        /// <summary>
        /// Display widget
        /// </summary>
        public virtual void BuildLayout(String context)
        {
            // The suspend/resume pair with performLayout true forces one layout pass on this
            // panel.
            Debug.WriteLineIf(InvokeRequired, "UI::PanelContainer::BuildLayout():InvokeRequired in Panel" + panelId);
            // Display widget
            this.SuspendLayout();
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Hide widget
        /// </summary>
        public virtual void DestroyLayout()
        {
            Debug.WriteLineIf(InvokeRequired, "UI::PanelContainer::DestroyLayout():InvokeRequired in Panel" + panelId);
        }
        /// <summary>
        /// Unload widget
        /// </summary>
        public virtual void Unload()
        {
            Debug.WriteLineIf(InvokeRequired, "UI::PanelContainer::Unload():InvokeRequired in Panel" + panelId);
            // The flag is set before the linker is unloaded, so IsUnloaded is already true if
            // linker.Unload throws.
            isUnloaded = true;
            // close all connections if panel is still open
            if (linker != null)
            {
                linker.Unload();
            }
            // clear properties attribute list
            propertiesList.Clear();
            // A second Unload skips the linker call because of the null check above.
            linker = null;
            uiHandler = null;
        }

        private bool isUnloaded = false;

        /// <summary>
        /// Flag to indicate if panel is unloaded
        /// </summary>
        public bool IsUnloaded => isUnloaded;
        #endregion

        #region ICustomTypeDescriptor implementation
        // Filter properties function
        private PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection pdc)
        {
            // make a list of published names to compare with the array
            ArrayList al = new ArrayList();
            // Only descriptors whose Name appears in publishedproperties are kept, in the order of
            // pdc. Names with no matching descriptor are ignored. For example, pdc {Location,
            // Text, Dock} gives {Location, Dock}. An empty published list yields an empty
            // collection.
            foreach (string name in publishedproperties)
                al.Add(name);

            PropertyDescriptorCollection newFilteredReferencedPanelPropertiesDescriptorCollection = new PropertyDescriptorCollection(new PropertyDescriptor[0]);

            // process all public properties
            foreach (System.ComponentModel.PropertyDescriptor pd in pdc)
            {
                // if property names match in list then add to list
                if (al.Contains(pd.Name)) newFilteredReferencedPanelPropertiesDescriptorCollection.Add(pd);
            }
            return newFilteredReferencedPanelPropertiesDescriptorCollection;
        }
        #endregion

        #region HMI Customization
        
        /// <summary>
        /// Display Ui culture @param{culture}
        /// </summary>
        /// <param name="culture"></param>
        private void ChangeUICultureByReflection(CultureInfo culture)
        {
            try
            {
                // Any exception is only written to debug output. The caller of ChangeUICulture
                // never sees it.
                CultureManager.ApplyResources(GetType(), this, culture);
            }
            catch (Exception e)
            {
                Debug.WriteLine("ChangeUICulture2 :" + e.Message);
            }
        }
        #endregion

        /// <summary>
        /// Ask for unloading by emit a "Close" event to our model
        /// </summary>
        protected virtual void RequestToUnload()
        {
            Debug.WriteLineIf(InvokeRequired, "UI::PanelContainer::RequestToUnload():InvokeRequired in Panel" + panelId);
            // PanelContainerOwner must be set before this is called, or it throws
            // NullReferenceException.
            panelContainerOwner.RequestUnload();
        }
        #region Interface LinkerWidget
        /// <summary>
        /// On asynchronous service request finished (container panel do nothing)
        /// </summary>
        /// <param name="actionControl"></param>
        /// <param name="eventName"></param>
        /// <param name="ASyncServiceId"></param>
        /// <param name="syncResults"></param>
        /// <param name="optionalSyncServiceId"></param>
        /// <param name="aSyncResults"></param>
        public virtual void NotifyAsynchronousActionFinished(IActionsControl actionControl, string eventName, string ASyncServiceId,
            Object[] aSyncResults, string optionalSyncServiceId, Object[] syncResults)
        {

        }

        /// <summary>
        /// On synchronous service request finished (container panel do nothing)
        /// </summary>
        /// <param name="actionControl"></param>
        /// <param name="eventName"></param>
        /// <param name="SyncServiceId"></param>
        /// <param name="syncResults"></param>
        public virtual void NotifySynchronousActionFinished(IActionsControl actionControl, string eventName, string SyncServiceId,
            Object[] syncResults)
        {

        }

        #endregion



        /// <summary>
        /// Transmit a message windows
        /// </summary>
        /// <param name="m"></param>
        [SuppressMessage("Microsoft.Security", "CA2121:StaticConstructorsShouldBePrivate"), SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        protected override void WndProc(ref Message m)
        {
            // CancelEventArgs can be cancelled to stop the help processing
            System.ComponentModel.CancelEventArgs helpEventArgs = new System.ComponentModel.CancelEventArgs();

            // test if this is a help requested event, if not send it the base's message processing
            // F1 win messages are handled here, all other F1 context help request will come through this code also
            if (m.Msg == 0x0053) // WM_HELP
            {
                // The panel's help handling runs before Windows Forms sees WM_HELP. Setting Cancel
                // keeps the message from base.WndProc, so the standard HelpRequested handling does
                // not run.
                OnDTMHelpRequested(helpEventArgs);
                //Process the help event if it wasn't cancelled
                if (!helpEventArgs.Cancel)
                {
                    base.WndProc(ref m);
                }
            }
            else
            {
                // this isn't a help event, let the base process it.
                base.WndProc(ref m);
            }

        }

        /// <summary>
        /// Determine if help panel exist
        /// </summary>
        /// <param name="helpEventArgs"></param>
        /// <remarks>Declared as virtual to permit to use a custom method for Help</remarks>
        protected virtual void OnDTMHelpRequested(CancelEventArgs helpEventArgs)
        {
            // Only a string Tag counts as a topic. Any other Tag type is treated like no topic.
            // The whole Tag is passed as is, not through GetFormattedHelpContext.
            string topicId = this.Tag as string;

            if (topicId != null)
            {
                HMIPresenter helpManager;
                // In this class, GetHMIPresenter returns hmiPresenter, which is null on this path.
                // A presenter is found here only when a derived class overrides the lookup.
                if (hmiPresenter == null && !string.IsNullOrEmpty(panelId))
                {
                    // Get presenter panel using identifier 
                    helpManager = GetHMIPresenter(panelId);
                }
                else
                {
                    helpManager = hmiPresenter;
                }

                // If presenter exist
                if (helpManager != null)
                {
                    // Cancel follows the result. When no topic is shown, default help processing
                    // continues.
                    bool helpTopicExist = helpManager.ShowHelp2(topicId);

                    // Cancel default processing if topic was shown
                    helpEventArgs.Cancel = helpTopicExist;
                }
            }
            else
            {
                Debug.WriteLine("SHG::Help:: Tag is NULL Id=" + panelId);
            }
        }

        /// <summary>
        /// Get identified HMI Presenter
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual HMIPresenter GetHMIPresenter(string id)
        {
            // panelId must not be null, or this throws NullReferenceException. The comparison is
            // ordinal and case-sensitive.
            if (panelId.Equals(id))
            {
                return hmiPresenter;
            }
            return null;
        }

        /// <summary>
        /// Overrided to optimize drawing of our windows
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Flickering optimization
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            // These settings are made before base.OnPaint, so Paint event handlers draw with them.
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            // Call base color drawing service
            base.OnPaint(e);

        }

        /// <summary>
        /// Overrided to trace resized panel
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Call base drawing service
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Get help context in the tag value of the control
        /// </summary>
        /// <param name="TagValue"></param>
        /// <value></value>
        public string GetFormattedHelpContext(string TagValue)
        {
            string str = null;
            // Splitt the .Tag to get out HHID =.1075.1005
            string[] strContextTemp = TagValue.Split(new char[] { ';' });
            foreach (string strContext in strContextTemp)
            {
                if (strContext.Contains("HHID"))
                {
                    // Only a segment that begins exactly with HHID is used. A segment such as "
                    // HHID=42" with a leading space is skipped.
                    if (!strContext.StartsWith("HHID", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    // This drops "HHID" plus one separator character. For example, "X;HHID=42"
                    // returns "42". A segment of exactly "HHID" throws
                    // ArgumentOutOfRangeException. A null TagValue throws before the split.
                    str = strContext.Remove(0, 5);
                    return str;
                }
            }
            // Null means no segment started with HHID.
            return null;
        }
        /// <summary>
        /// Overrided to trace layout event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLayout(LayoutEventArgs e)
        {
            OnLayoutDelegate delegateOnLayout = base.OnLayout;
            if (InvokeRequired)
            {
                // The call is posted asynchronously, so a worker-thread caller returns before the
                // layout has run.
                BeginInvoke(delegateOnLayout, new object[] { e });
            }
            else
            {
                // Call layout drawing service
                base.OnLayout(e);

            }
        }
        /// <summary>
        /// Dock value
        /// </summary>
        public override DockStyle Dock
        {
            get => base.Dock;

            set
            {
                // The reflected setter is this same override. When invoked on the UI thread it
                // re-enters, sees InvokeRequired false, and sets base.Dock. Invoke is synchronous,
                // so the caller waits for it.
                SetPropertyDelegate setPropertyDelegate = GetType().GetProperty("Dock").SetValue;
                if (InvokeRequired)
                    Invoke(setPropertyDelegate, new object[] { this, value, null });
                else
                    base.Dock = value;
            }
        }
        [Browsable(false)]
        public IPanelContainerOwner PanelContainerOwner
        {
            get { return panelContainerOwner; }
            set { panelContainerOwner = value; }
        }
        // Override to add InvokeRequired behavior
        protected override void InitLayout()
        {
            // Synchronous, unlike OnLayout: the caller blocks until the base InitLayout has run on
            // the UI thread.
            InitLayoutDelegate initLayoutDelegate = base.InitLayout;
            if (InvokeRequired)
                Invoke(initLayoutDelegate);
            else
                base.InitLayout();
        }
        protected override void DestroyHandle()
        {
            // Synchronous marshal, so the handle is gone when this returns to a worker-thread
            // caller.
            DestroyHandleDelegate destroyHandleDelegate = base.DestroyHandle;
            if (InvokeRequired)
                Invoke(destroyHandleDelegate);
            else
                base.DestroyHandle();
        }
        /// <summary>
        /// Override to add InvokeRequired behavior
        /// </summary>
        /// <returns></returns>
        public override bool ValidateChildren()
        {
            bool result = false;
            ValidateChildrenMethodDelegate validateChildrenDelegate = base.ValidateChildren;
            // Invoke returns the boxed bool from base.ValidateChildren.
            if (InvokeRequired)
                result = (bool)Invoke(validateChildrenDelegate);
            else
                result = base.ValidateChildren();
            return result;
        }
        /// <summary>
        /// Set visibility
        /// </summary>
        /// <param name="value"></param>
        protected override void SetVisibleCore(bool value)
        {
            SetVisibleCoreDelegate setVisibleCoreDelegate = base.SetVisibleCore;
            // If parent is a referenced panel container, visibility is applied to the parent
            if (!(Parent is ReferencedPanelContainer))
            {
                if (InvokeRequired)
                {
                    Invoke(setVisibleCoreDelegate, new object[] { value });
                }
                else
                {
                    base.SetVisibleCore(value);
                }
            }
            else
            {
                ReferencedPanelContainer referencedParent = Parent as ReferencedPanelContainer;
                // ReferencedPanelContainer also copies its child's Visible whenever that changes,
                // so both directions end in the parent's state.
                referencedParent.Visible = value;
            }
        }
        /// <summary>
        /// Standard properties
        /// </summary>
        /// <remarks>
        /// Use to generate multi-language designer code
        /// Don't move function to maintain filter for property editor meaning to avoid warning, data type checking and editors to use
        /// </remarks>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("the unique identifier from the refenced panel to display")]
        [Browsable(true)]
        public PropertyModel PSWidgetIdentifer
        {
            // The dictionary keys are the constants below. The getter throws KeyNotFoundException
            // once Unload has cleared propertiesList.
            get { return propertiesList[_PSWIDGETIDENTIFIER_PROPERTY_NAME]; }
            set { propertiesList[_PSWIDGETIDENTIFIER_PROPERTY_NAME] = value; }
        }

        /// <summary>
        /// Set backcolor
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("the unique identifier from the refenced panel to display")]
        [Browsable(true)]
        public PropertyModel PSBackColor
        {
            get { return propertiesList[_PSBACKCOLOR]; }
            set { propertiesList[_PSBACKCOLOR] = value; }
        }

        /// <summary>
        /// Set visible property
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("the unique identifier from the refenced panel to display")]
        [Browsable(true)]
        public PropertyModel PSVisible
        {
            get { return propertiesList[_PSVISIBLE]; }
            set { propertiesList[_PSVISIBLE] = value; }
        }

        #region Interface IPropertiesWriter
        /// <summary>
        /// Control added to this control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnControlAdded(Object sender, ControlEventArgs e)
        {
        }

        /// <summary>
        /// Set the property value to take ui designer update into account
        /// </summary>
        public void SetFilterProperties()
        {
            _isNeededToFilterProperties = true;
        }

        /// <summary>
        /// These strings are both dictionary keys and case labels in SetPropertyValue. Callers must
        /// pass them exactly, because the switch is case-sensitive.
        /// </summary>
        private const string _PSWIDGETIDENTIFIER_PROPERTY_NAME = "PSWidgetIdentifer";
        private const string _PSBACKCOLOR = "PSBackColor";
        private const string _PSVISIBLE = "PSVisible";
        /// <summary>
        /// Initialize PSProperties
        /// </summary>
        public void ListThePropertiesAttributes()
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so this can run only
            // once per instance. The constructor already calls it.
            propertiesList.Add(_PSWIDGETIDENTIFIER_PROPERTY_NAME, new PropertyModel(0));
            propertiesList.Add(_PSBACKCOLOR, new PropertyModel(1));
            propertiesList.Add(_PSVISIBLE, new PropertyModel(2));
        }

        /// <summary>
        /// Set property to filter 
        /// </summary>
        private bool _isNeededToFilterProperties;
        /// <summary>
        /// Get attributes properties
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return propertiesList;
        }

        #endregion

        #region Interface IPropertiesWriter

        /// <summary>
        /// Set property subscriber
        /// </summary>
        /// <param name="guiHandler"></param>
        public void SetPropertiesSubscriber(IUIHandler guiHandler)
        {
            uiHandler = guiHandler;
        }

        /// <summary>
        /// Overrided to change UI properties in case property has be changed before construction of handle
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // These values are saved only while no handle existed. They are never cleared, so
            // every later handle creation applies them again.
            if (_Visible != null)
            {
                Visible = (bool)_Visible;
            }
            if (_BackColor != null)
            {
                BackColor = (Color)_BackColor;
            }

            Debug.WriteLineIf(Thread.CurrentThread.ManagedThreadId != 1, "UI::PanelContainer:OnHandleCreated()::Handle created on another thread, Name=" + Name);

        }

        /// <summary>
        /// Set the property value to take ui designer update into account
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public virtual void SetPropertyValue(string propertyName, object propertyValue)
        {
            Debug.WriteLineIf(InvokeRequired, "UI::PanelContainer:SetPropertyValue(): InvokeRequired for propertyName=" + propertyName);
            Debug.WriteLineIf(Thread.CurrentThread.ManagedThreadId != 1 || !IsHandleCreated, "UI::PanelContainer:SetPropertyValue()::No handle created, propertyName=" + propertyName);
            if (InvokeRequired)
            {
                // The call re-enters on the UI thread. It is asynchronous, so the value is not
                // applied yet when this returns. Calls from one worker thread are applied in the
                // order they were posted.
                BeginInvoke(new MethodInvoker(() => SetPropertyValue(propertyName, propertyValue)));
            }
            else
            {
                // InvokeRequired is false when no handle exists, so a worker-thread call made
                // before handle creation arrives here. The value is only stored, and
                // OnHandleCreated applies it.
                if (!IsHandleCreated)
                {
                    // Handle not created
                    switch (propertyName)
                    {
                        case _PSVISIBLE:                        
                            // Save visible value
                            PropertyModel.OperationValue visibleOperation = propertiesList[propertyName].Operation;
                            // With the NOT operation the flag is inverted: true hides the panel
                            // and false shows it. propertyValue must be a boxed bool, or the cast
                            // throws InvalidCastException.
                            if(visibleOperation==PropertyModel.OperationValue.NOT)
                            {
                                _Visible = !(bool) propertyValue;
                                break;
                            }
                            
                            _Visible = (bool) propertyValue;
                            break;
                        case _PSBACKCOLOR:
                            // Save back color value
                            _BackColor = ConvertStringToColor(propertyValue.ToString());
                            break;
                    }
                }
                else
                {
                    // As above, only PSVisible and PSBackColor act. Any other name is silently
                    // ignored.
                    switch (propertyName)
                    {
                        case _PSVISIBLE:
                            // Backup visible value
                            PropertyModel.OperationValue visibleOperation = propertiesList[propertyName].Operation;
                            if(visibleOperation==PropertyModel.OperationValue.NOT)
                            {
                                Visible = !(bool) propertyValue;
                                break;
                            }

                            Visible = (bool) propertyValue;
                            break;
                        case _PSBACKCOLOR:
                            // For example, "255, 0, 0" gives red, because int.Parse accepts
                            // surrounding spaces.
                            BackColor = ConvertStringToColor(propertyValue.ToString());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Get property value from a property name
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual object GetPropertyValue(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Determine if a property name is supported
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual bool IsPropertySupported(string propertyName)
        {
            return false;
        }

        /// <summary>
        /// Update a property via UIHandler
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        public virtual bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            return false;
        }
        /// <summary>
        /// Properties to translate from Pm
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual string GetPresenterPropertyValue(string propertyName)
        {
            string propertyValue = null;
            // Unknown names give null. A null name throws ArgumentNullException.
            if (presenterPropertiesList.ContainsKey(propertyName))
            {
                propertyValue = presenterPropertiesList[propertyName];
            }
            return propertyValue;
        }
        /// <summary>
        /// Apply widget properties 
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public virtual void ApplyProperty(string propertyName, object propertyValue)
        {
            // This forwards unchanged, so SetPropertyValue's threading and handle rules apply here
            // too.
            SetPropertyValue(propertyName, propertyValue);
        }
        /// <summary>
        /// Return the properties name associated to their values
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<string, object> GetPropertiesValues()
        {
            return null;
        }

        /// <summary>
        /// Set and Get object type
        /// </summary>
        public Type PropertyObjectType
        {
            set { }
            get { return null; }
        }
        #endregion



        #region IUIChangeCulture implementation
        /// <summary>
        /// Change the UICulture on all subcontrols
        /// </summary>
        /// <param name="newCulture"></param>
        public virtual void ChangeUICulture(CultureInfo newCulture)
        {
            ChangeUICultureDelegate changeUICultureDelegate = ChangeUICultureByReflection;
            if (InvokeRequired)
            {
                // Posted asynchronously, so from a worker thread the new culture is not applied
                // yet when this returns.
                BeginInvoke(changeUICultureDelegate, new object[] { newCulture });
            }
            else
            {
                ChangeUICultureByReflection(newCulture);
            }
        }
        /// <summary>
        /// Call suspend function to all controls
        /// </summary>
        public virtual void SuspendUI()
        {
            // SuspendLayout calls nest, so each SuspendUI needs a matching ResumeUI before layout
            // runs again.
            SuspendControlDelegate suspendControlDelegate = SuspendControl;
            if (InvokeRequired)
            {
                BeginInvoke(suspendControlDelegate, new object[] { this });
            }
            else
            {
                SuspendControl(this);
            }
        }

        /// <summary>
        /// Suspend layout of a control and its children
        /// </summary>
        /// <param name="control"></param>
        private void SuspendControl(Control control)
        {
            // The whole tree is suspended depth-first, this control before its children.
            control.SuspendLayout();
            foreach (Control ctrl in control.Controls)
            {
                SuspendControl(ctrl);
            }
        }
        /// <summary>
        /// Call resume for all UI Controls
        /// </summary>
        public virtual void ResumeUI()
        {
            ResumeControlDelegate resumeControlDelegate = ResumeControl;
            if (InvokeRequired)
            {
                BeginInvoke(resumeControlDelegate, new object[] { this });
            }
            else
            {
                ResumeControl(this);
            }
        }

        /// <summary>
        /// Resume layout of a control and its children
        /// </summary>
        /// <param name="control"></param>
        private void ResumeControl(Control control)
        {
            // Each control is checked on its own, so a child owned by another UI thread is resumed
            // on that thread.
            if (control.InvokeRequired)
            {
                ResumeControlDelegate resumeControlDelegate = ResumeControl;
                control.BeginInvoke(resumeControlDelegate, new object[] { control });
            }
            else
            {
                control.ResumeLayout();
                foreach (Control ctrl in control.Controls)
                {
                    ResumeControl(ctrl);
                }
                // This lays out this panel, not control. It runs once per visited control: a panel
                // with three descendants performs four layouts.
                PerformLayout();
            }


        }
        #endregion

        /// <summary>
        /// Called when a link is notified --> value has changed
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="newValue"></param>
        public virtual void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
        }
        /// <summary>
        /// Location changed event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Convert string to RBG color
        /// </summary>
        /// <param name="stringRGBColor"></param>
        /// <returns></returns>
        private Color ConvertStringToColor(string stringRGBColor)
        {
            int red = 0;
            int green = 0;
            int blue = 0;

            // Input must be "r,g,b" with each part from 0 to 255. Any other number of parts gives
            // black (0,0,0). A non-numeric part throws FormatException, and a value outside 0–255
            // throws ArgumentException from Color.FromArgb.
            string[] item = stringRGBColor.Split(',');
            if (item.Length == 3)
            {
                red = int.Parse(item[0]);
                green = int.Parse(item[1]);
                blue = int.Parse(item[2]);
            }

            return Color.FromArgb(red, green, blue);
        }
        /// <summary>
        /// Overrided to handle parent change
        /// </summary>
        /// <param name="e"></param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }
        /// <summary>
        /// Overrided to handle Location value changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
        }
        /// <summary>
        /// Overrided to handle Size value changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        /// <summary>
        /// Set attributes from a property name
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public virtual void SetPresenterProperty(string propertyName, string propertyValue)
        {
            // Test if propertyName still exist
            if (!presenterPropertiesList.ContainsKey(propertyName))
            {
                // SetPresenterProperty adds or updates an entry. OnPresenterPropertyChanged only
                // updates names already added here and drops unknown ones.
                presenterPropertiesList.Add(propertyName, propertyValue);
            }
            else
            {
                //  Update property from PM --> HMIPresenter
                presenterPropertiesList[propertyName] = propertyValue;
            }
        }
        /// <summary>
        /// Called when data from PM has changed in order to permit the HMI to update/recalculate custom behavior 
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public virtual void OnPresenterPropertyChanged(string propertyName, string propertyValue)
        {
            // Test if propertyName still exist
            if (presenterPropertiesList.ContainsKey(propertyName))
            {
                //  Update property from PM --> HMIPresenter
                presenterPropertiesList[propertyName] = propertyValue;
            }
        }
        /// <summary>
        /// Overided to allow custom presenter
        /// </summary>
        /// <param name="id"></param>
        public virtual HMIPresenter CreateHMIPresenter(string id)
        {
            // This replaces any earlier presenter. ShowHelp and help requests use the latest one.
            hmiPresenter = new HMIPresenterGeneric(id, this);
            return hmiPresenter;
        }

        /// <summary>
        /// Help shows nothing until CreateHMIPresenter has been called.
        /// </summary>
        public virtual void ShowHelp(string helpContext)
        {
            if (hmiPresenter != null)
            {
                hmiPresenter.ShowHelp(helpContext);
            }
        }
        #region WindowsForm generated code
        /// <summary>
        /// Dispose current panel and all modules
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(Boolean disposing)
        {
            // Dispose container and all components
            if (disposing && components != null)
            {
                // components is never assigned in this class, so in practice only base.Dispose
                // runs.
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Obligatoire for designer support - ne pas modifier
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PanelContainer));
            this.SuspendLayout();
            // 
            // PanelContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PanelContainer";
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.OnControlAdded);
            this.ResumeLayout(false);

        }

        private IContainer components = null;
        #endregion

        /// <summary>
        /// Reference to Interface handler
        /// </summary>
        protected IUIHandler uiHandler;

        /// <summary>
        /// List of distant attributs belonging to this widget
        /// </summary>
        private readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();
        /// <summary>
        /// List of attributs coming from Presenter  panel
        /// </summary>
        private readonly Dictionary<string, string> presenterPropertiesList = new Dictionary<string, string>();
        /// <summary>
        /// Identifier of panel
        /// </summary>
        protected string panelId;

        /// <summary>
        /// List of custom attributes
        /// </summary>
        protected string[] _propertiesPanelReferenced = new string[] { "Location", "Size", "MaximumSize", "MinimumSize", "Dock", "Anchor" };

        /// <summary>
        /// Flag to indicate if aspect property window is displayed by default
        /// </summary>
        protected bool isCustomized = false;

        /// <summary>
        /// Owner of the panel container
        /// </summary>
        private IPanelContainerOwner panelContainerOwner;
        /// <summary>
        /// Widget list name linked to Linker
        /// </summary>
        protected List<string> publishedproperties;


        /// <summary>
        /// Bindind widget used by layout Manager engine
        /// </summary>
        Linker.ILinker linker;


        /// <summary>
        /// Underlying kernel
        /// </summary>
        protected IKernel kernel;

        /// <summary>
        /// Value "Visible" no done by Framework --> via drag and drop on toolbox or toolbar
        /// </summary>
        private bool? _Visible;

        /// <summary>
        /// BackColor not done by Framework
        /// </summary>
        private Color? _BackColor;

        /// <summary>
        /// Custom presenter
        /// </summary>
        private HMIPresenter hmiPresenter;
        /// <summary>
        /// The interface forwards to Control.Visible, so setting it goes through the SetVisibleCore
        /// override and its parent redirection.
        /// </summary>
        bool IPanelContainer.Visible { get => Visible; set => Visible = value; }
    }
}
