/*
 * Hosts a tab control whose pages are registered by named owners; each page holds a lazily loaded
 * referenced panel and takes its title and optional image from attributes resolved through
 * per-owner attribute providers. Requests arrive three ways: as public method calls, as
 * synchronous services registered with the kernel's services manager, or as GUI property values
 * through ApplyProperty and SetPropertyValue. All three end in the same add, remove, show,
 * activate and enable methods. Descriptors are kept per owner in registration order, and pages
 * enter the tab control once it is marked ready, either after its handle exists and it is laid out
 * or invalidated, or in BuildLayout. Calls from other threads are marshalled to the UI thread with
 * Invoke or BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using Tools.Xml;

namespace DeviceView.TabsPanel
{
	/// <summary>
	/// Acts both as the functional panel and as the IServiceOwner passed to each TabsPanelService,
	/// so the registered services call back into the public methods of this same instance.
	/// </summary>
	public class TabsPanel : FunctionalPanel, IServiceOwner
	{
		#region Fields
		/// <summary>
		/// Taken from the kernel in SetKernel or when the KERNEL property is set; it stays null
		/// until then, which is why UnregisterServices checks it before use.
		/// </summary>
		IServicesManager		servicesManager = null;
		/// <summary>
		/// Current owner id set by the PROPERTY_OWNER_ID property; the provider-add,
		/// provider-remove and tab-list properties that follow it act on this owner, so it must be
		/// set first.
		/// </summary>
		string					guiPropertyOwnerId = null;
		/// <summary>
		/// Tracks the tab control's native handle through HandleCreated and HandleDestroyed; the
		/// Invalidated and Layout handlers ignore events while it is false.
		/// </summary>
		bool								tabControlHasHandle = false;
		/// <summary>
		/// Set to true once, by the first qualifying Invalidated or Layout event or by BuildLayout,
		/// and nothing in this class sets it back to false. While it is false,
		/// AddTabPageToTabControl only marks descriptors as used, and AddTabPagesToTabControl
		/// places them later in one pass.
		/// </summary>
		bool								tabControlIsReady = false;
		/// <summary>
		/// Owner id maps to a dictionary keyed by provider PMId. GetAttribute uses the first node
		/// of an attribute path as the key into the inner dictionary.
		/// </summary>
		readonly Dictionary<string, Dictionary<string, IParametersManagerPort> >	attributeProviders = new Dictionary<string, Dictionary<string, IParametersManagerPort> >();
		/// <summary>
		/// One entry per owner, in the order of each owner's first AddTabPage;
		/// ComputeTabPageTabControlIndex and ActivateTabPageFirstPage depend on this order.
		/// </summary>
		readonly List<TabPageOwnerData>		tabPageOwnersData = new List<TabPageOwnerData>();
		/// <summary>
		/// Shared by the tab control and tabDescriptorTools, so images added by descriptors are
		/// directly available as tab images through their keys.
		/// </summary>
		readonly ImageList								tabBitmaps = new ImageList();
		/// <summary>
		/// Default tab to activate in BuildLayout; both fields are filled from the first tab list
		/// buffer processed, where null means no buffer has been read yet and empty means the first
		/// buffer named no default.
		/// </summary>
		string								defaultActivatedTabPageOwnerId = null;
		string								defaultActivatedTabPageId = null;
		/// <summary>
		/// Built over the same list instance as tabPageOwnersData, so it sees owners added or
		/// removed later without being refreshed.
		/// </summary>
		readonly TabPageOwnerDataFinder				tabPageOwnerDataFinder = null;
		readonly TabDescriptorFinder					tabDescriptorFinder = null;
		readonly TabDescriptorTools					tabDescriptorTools = new TabDescriptorTools();
		/// <summary>
		/// True while UNREGISTER_CLIENT removes an owner's tabs, so SelectedIndexChanged does not
		/// select and load panels for pages that are being removed.
		/// </summary>
		bool								removingInProgress = false;
		/// <summary>
		/// Starting fixed tab width in pixels; UpdateTabItemSize widens tabs past it but does not
		/// use a measured width at or below it.
		/// </summary>
		int                                 minimalWidthItem = 110;

		/// <summary>
		/// Created in the constructor with this panel as owner and registered in RegisterServices
		/// once a kernel is known.
		/// </summary>
		readonly AddAttributeProviderService		addAttributeProviderService = null;
		readonly RemoveAttributeProviderService		removeAttributeProviderService = null;
		readonly RemoveOwnerAttributeProvidersService removeOwnerAttributeProvidersService = null;
		readonly AddTabPagesFromBufferService addTabPagesFromBufferService = null;
		readonly AddTabPageService						addTabPageService = null;
		readonly RemoveTabPageService					removeTabPageService = null;
		readonly RemoveTabPagesOwnerService				removeTabPageOwnerService = null;
		readonly ActivateTabPageService					activateTabPageService = null;
		readonly ShowTabPageService						showTabPageService = null;
		readonly ChangeVisibilityOfTabService			changeVisibilityOfTabPageService = null;
		readonly EnableTabPageService					enableTabPageService = null;

		/// <summary>
		/// Cached delegates used to re-enter the same methods on the UI thread through Invoke or
		/// BeginInvoke.
		/// </summary>
		ActivateTabPageDelegate				activateTabPageDelegate;
		AddTabPageToTabControlDelegate		addTabPageToTabControlDelegate;
		EnableTabPageDelegate				enableTabPageDelegate;
		RemoveTabPageDelegate				removeTabPageDelegate;

		/// <summary>
		/// Every owner id received through PROPERTY_OWNER_ID, without duplicates; Unload walks it
		/// to remove tabs and providers for each owner.
		/// </summary>
		List<string> ownerIdList = new List<string>();
		/// <summary>
		/// Keeps SetKernel from registering services and looking up the active tab attribute more
		/// than once.
		/// </summary>
		bool kernelSet;

		System.Windows.Forms.TabControl tabControl;
		DeviceViewSynchronizationStatusPanel.SynchronizationStatusPanel synchronizationStatusPanel1;
		GUILibraryInterfaces.DialogBox.TableLayoutPanelAdv tableLayoutPanel1;
		System.ComponentModel.IContainer components = null;

		#region Services
		/// <summary>
		/// The two property names reported by IsPropertySupported and handled in ApplyProperty;
		/// their values are object arrays.
		/// </summary>
		const string _REGISTER_CLIENT = "REGISTER_CLIENT";
		const string _UNREGISTER_CLIENT = "UNREGISTER_CLIENT";

		/// <summary>
		/// Public property names handled in SetPropertyValue; each names one operation, and the
		/// value carries its argument.
		/// </summary>
		public const string _PropertyOwnerIdGuiPropertyId = "PROPERTY_OWNER_ID";		
		public const string _AddAttributeProviderGuiPropertyId = "ATTRIBUTE_PROVIDER_TO_ADD";
		public const string _RemoveAttributeProviderGuiPropertyId = "ATTRIBUTE_PROVIDER_TO_REMOVE";
		public const string _RemoveAttributeProviderOwnerGuiPropertyId = "OWNER_ID_ATTRIBUTE_PROVIDERS_TO_REMOVE";
		public const string _AddTabPageListGuiPropertyId = "TAB_PAGE_LIST_BUFFER_TO_ADD";
		public const string _RemoveOwnerIdGuiPropertyId = "OWNER_ID_TAB_PAGES_TO_REMOVE";
		public const string _KernelGuiPropertyId = "KERNEL";
		/// <summary>
		/// Relative path of the schema used to validate tab list buffers; AddTabPagesFromBuffer
		/// resolves it through the kernel, so a kernel must be set before a buffer is read.
		/// </summary>
		const string _TabPagelistSchemaPath = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\DeviceView\\TabsPanel\\DD.DeviceView.TabsPanel.TabPageDescriptionListSchema.xsd";
		/// <summary>
		/// Element and attribute names read from a tab list buffer: one list element with an
		/// optional default tab reference, followed by one description element per tab.
		/// </summary>
		const string _DefaultActivatedTabPageXmlAttributeName = "defaultActivatedTabPageIdReference";
		const string _TabPageDescritionListXmlNodeName = "TabPageDescriptionList";
		const string _TabPageDescritionXmlNodeName = "TabPageDescription";
		const string _TabPageIdXmlAttributeName = "tabPageId";
		const string _TitleAttributeFullPathXmlAttributeName = "titleAttributeFullPath";
		const string _BitmapAttributeFullPathAttributeName = "bitmapAttributeFullPath";
		const string _PanelIdXmlAttributeName = "panelId";
		const string _TabOrdreXmlAttributeName = "tabOrder";
		const string _VisibleXmlAttributeName = "visible";
		const string _HelpContextXmlAttributeName = "helpContext";
		#endregion

		//Active tab attribute of the environment model
		const string _ACTIVE_TAB_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ActiveTab";
		/// <summary>
		/// Model id looked for on each parameters manager brick; a brick that has this model
		/// supplies activeTabAttribute from the path above.
		/// </summary>
		const string _ENVIRONMENT_MODELID = "Environment";

		/// <summary>
		/// Receives the id of each tab selected through SelectTabPageInTabControl; it stays null
		/// when no brick has the environment model, and then no update is sent.
		/// </summary>
		IAttribute activeTabAttribute;


		#region Parameters names
		/// <summary>
		/// Function and parameter names used to build the diagnostic messages below.
		/// </summary>
		const string _FunctionNameAddAttributeProvider = "AddAttributeProvider" ;
		const string _FunctionNameRemoveAttributeProvider = "RemoveAttributeProvider" ;
		const string _FunctionNameRemoveAttributeProviderOwner = "RemoveAttributeProviderOwner" ;
		const string _FunctionNameAddTabPage = "AddTabPage" ;
		const string _FunctionNameRemoveTabPage = "RemoveTabPage" ;
		const string _FunctionNameRemoveTabPageOwner = "RemoveTabPageOwner" ;
		const string _FunctionNameActivateTabPage = "ActivateTabPage" ;
		const string _FunctionNameShowTabPage = "ShowTabPage" ;
		const string _FunctionNameEnableTabPage = "EnableTabPage" ;
		const string _FunctionNameSetPropertyValue = "SetPropertyValue";
		const string _FunctionNameGetAttribute = "GetAttribute";
		const string _FunctionNameAddTabFromBuffer = "AddTabFromBuffer";
		const string _ParameterNameAttributeProvider = "attributeProvider";
		const string _ParameterNameMyOwnerId = "myOwnerId";
		const string _ParameterNameMyTabPageId = "myTabPageId";
		const string _ParameterNameXmlBuffer = "xmlBuffer";
		const string _ParameterNameMyTitleAttributeFullPath = "myTitleAttributeFullPath";
		const string _ParameterNameMyPanelId = "myPanelId" ;
		#endregion
		
		#region Error messages
		/// <summary>
		/// Format strings for Debug output; {0} is the type's full name, {1} the function name, and
		/// the remaining slots take parameter names, ids or type names.
		/// </summary>
		const string _ErrorMsgParameterCanNotBeNullOrEmpty = "{0}-{1} : parameter \"{2}\" can not be null or empty." ;
		const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null." ;
		const string _ErrorMsgParameterCanNotRetrievePanel = "{0}-{1} : can not retrieve the panel \"{2}\"." ;
		const string _ErrorMsgTabPageAlreadyAdded = "{0}-{1} : the tab page \"{2}\" has already been added." ;
		const string _ErrorMsgTabPageAlreadyAddedWithOwner = "{0}-{1} : the tab page \"{2}\" has already been added with owner \"{3}\"." ;
		const string _ErrorMsgCanNotFindOwner = "{0}-{1} : can not find the owner : \"{2}\"." ;
		const string _ErrorMsgOwnerHasNotTheTabPage = "{0}-{1} : the owner \"{2}\" has not a tab page of id \"{3}\"." ;
		const string _ErrorMsgCanNotFindTabPageOfOwner = "{0}-{1} : can not find the tab page \"{2}\" of owner \"{3}\"." ;
		const string _ErrorMsgCanNotActivateHiddenTabPageOfOwner = "{0}-{1} : can not activate the hidden tab page \"{2}\" of owner \"{3}\"." ;
		const string _ErrorMsgPropertyHasBadType = "{0}-{1} : the given property value for \"{2}\" has the bad type \"{3}\" : type \"{4}\" is expected." ;
		const string _ErrorMsgCanNotFindAttributeProvider = "{0}-{1} : can not find the attribute provider \"{2}\" with owner \"{3}\"." ;
		const string _ErrorMsgCanNotFindAttribute = "{0}-{1} : can not find the attribute \"{2}\"." ;
		const string _ErrorMsgNotAValidTabPageList = "{0}-{1} : not a valid tab page list : \"{2}\"." ;
		const string _ErrorMsgGuiPropertyOwnerIsNull = "{0}-{1} : no owner id is set for the property \"{2}\"." ;
		#endregion
		#endregion


		#region Constructor
		/// <summary>
		/// Builds the designer controls first, because every step that follows uses tabControl or
		/// its parent.
		/// </summary>
		public TabsPanel()
		{
			InitializeComponent();
			tabControl.HandleCreated += TabControlHandleCreated;
			tabControl.HandleDestroyed += TabControlHandleDestroyed;
			tabControl.Invalidated += TabControlInvalidated;
			tabControl.Layout += TabControlLayout;
			tabControl.SelectedIndexChanged += SelectedIndexChanged;
            // The tab control's parent is the table layout panel that InitializeComponent creates,
            // so Parent is not null here.
            tabControl.Parent.SizeChanged += OnParentSizeChanged;
            // In fixed size mode every tab gets ItemSize's width; the next line keeps the
            // designer's height of 28 and sets the width to 110 pixels.
            tabControl.SizeMode = TabSizeMode.Fixed;
            tabControl.ItemSize = new System.Drawing.Size(minimalWidthItem, tabControl.ItemSize.Height);

			// These delegates must exist before any cross-thread call, since the marshalling
			// branches pass them to Invoke and BeginInvoke.
			activateTabPageDelegate = new ActivateTabPageDelegate(ActivateTabPage);
			addTabPageToTabControlDelegate = new AddTabPageToTabControlDelegate(AddTabPageToTabControl);
			removeTabPageDelegate = new RemoveTabPageDelegate(RemoveTabPage);
			enableTabPageDelegate = new EnableTabPageDelegate(EnableTabPage);

			// The same image list serves tab images and descriptor image loading, so one key
			// identifies the image in both places.
			tabControl.ImageList = tabBitmaps;
			tabDescriptorTools.MyImageList = tabBitmaps;
			tabPageOwnerDataFinder = new TabPageOwnerDataFinder(tabPageOwnersData);
			tabDescriptorFinder = new TabDescriptorFinder();

			// The services only hold a reference to this panel at this point; they are not
			// reachable until RegisterServices runs after a kernel arrives.
			addAttributeProviderService = new AddAttributeProviderService(this);
			removeAttributeProviderService = new RemoveAttributeProviderService(this);
			removeOwnerAttributeProvidersService = new RemoveOwnerAttributeProvidersService(this);
			addTabPagesFromBufferService = new AddTabPagesFromBufferService(this);
			addTabPageService = new AddTabPageService(this);
			removeTabPageService = new RemoveTabPageService(this);
			removeTabPageOwnerService = new RemoveTabPagesOwnerService(this);
			activateTabPageService = new ActivateTabPageService(this);
			showTabPageService = new ShowTabPageService(this);
			changeVisibilityOfTabPageService = new ChangeVisibilityOfTabService(this);
			enableTabPageService = new EnableTabPageService(this);
		}

        /// <summary>
        /// Subscribed in the constructor and removed in the finalizer; the handler does nothing.
        /// </summary>
        void OnParentSizeChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region Destructor
        /// <summary>
        /// The finalizer detaches the tab control handlers and clears the owner, provider and image
        /// collections.
        /// </summary>
        ~TabsPanel()
		{
            tabControl.Parent.SizeChanged -= OnParentSizeChanged;
            tabControl.Invalidated -= TabControlInvalidated;
			tabControl.Layout -= TabControlLayout;
			tabControl.HandleCreated -= TabControlHandleCreated;
			tabControl.HandleDestroyed -= TabControlHandleDestroyed;
			activateTabPageDelegate = null;
			addTabPageToTabControlDelegate = null;
			tabPageOwnersData.Clear();
			attributeProviders.Clear();
			tabBitmaps.Images.Clear();
		}
		#endregion
		
		#region Public eventHanlding
		/// <summary>
		/// Signature of TabDescriptor.OnTitleChanged, to which UpdateTabItemSize subscribes while a
		/// page is in the tab control.
		/// </summary>
		public delegate void OnTitleChangedDelegate();
		#endregion

		#region Public methods
		/// <summary>
		/// Creates the owner's inner dictionary on first use and stores the provider under its
		/// PMId; a second provider with the same PMId for the same owner is ignored, so the first
		/// one stays in use.
		/// </summary>
		public void AddAttributeProvider(string myOwnerId, IParametersManagerPort attributeProvider)
		{
			Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameAddAttributeProvider, _ParameterNameMyOwnerId));
			Debug.Assert(null != attributeProvider, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameAddAttributeProvider, _ParameterNameAttributeProvider));

			bool ownerExists = attributeProviders.ContainsKey(myOwnerId);

			if(false == ownerExists)
			{
				attributeProviders.Add(myOwnerId, new Dictionary<string, IParametersManagerPort>());
			}

			Dictionary<string, IParametersManagerPort> providersByOwner = attributeProviders[myOwnerId];

			bool attributeExists = providersByOwner.ContainsKey(attributeProvider.PMId);

			if(false == attributeExists)
			{
				providersByOwner.Add(attributeProvider.PMId, attributeProvider);
			}
		}

		/// <summary>
		/// Removes the owner's provider registered under the given provider's PMId; an unknown
		/// owner or PMId is ignored without any message.
		/// </summary>
		public void RemoveAttributeProvider(string myOwnerId, IParametersManagerPort attributeProvider)
		{
			Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameRemoveAttributeProvider, _ParameterNameMyOwnerId));
			Debug.Assert(null != attributeProvider, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameRemoveAttributeProvider, _ParameterNameAttributeProvider));

			bool ownerExists = attributeProviders.ContainsKey(myOwnerId);

			if(true == ownerExists)
			{
				Dictionary<string, IParametersManagerPort> providersByOwner = attributeProviders[myOwnerId];				
				bool attributeExists = providersByOwner.ContainsKey(attributeProvider.PMId);

				if(true == attributeExists)
				{
					providersByOwner.Remove(attributeProvider.PMId);
				}
			}
		}

		/// <summary>
		/// Drops all providers of the owner at once; tabs keep the attribute objects they already
		/// resolved, but later GetAttribute calls for this owner fail.
		/// </summary>
		public void RemoveAttributeProviderOwner(string myOwnerId)
		{
			Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameRemoveAttributeProviderOwner, _ParameterNameMyOwnerId));
			bool ownerExists = attributeProviders.ContainsKey(myOwnerId);

			if(true == ownerExists)
			{
				attributeProviders.Remove(myOwnerId);
			}
		}

		/// <summary>
		/// Import tabs
		/// </summary>
		public void AddTabPagesFromBuffer(string myOwnerId, string xmlBuffer)
		{
			Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameAddTabFromBuffer, _ParameterNameMyOwnerId));
			Debug.Assert(null != xmlBuffer, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameAddTabFromBuffer, _ParameterNameXmlBuffer));

			// The schema path is resolved through the kernel, and the validation handler's user
			// message embeds the whole buffer so that a validation report shows the input that
			// failed.
			string[] schemaPaths = new string[] { kernel.GetFullAbsoluteDataPath(null, TabsPanel._TabPagelistSchemaPath) };
			ValidationEventHandlerState validationEventHandlerState = new ValidationEventHandlerState();
			validationEventHandlerState.UserMessage = String.Format(System.Globalization.CultureInfo.InvariantCulture,
			                    _ErrorMsgNotAValidTabPageList, this.GetType().FullName, _FunctionNameAddTabFromBuffer, xmlBuffer);

			System.Xml.XmlReader reader = Reading.CreateXmlReader(xmlBuffer, true, true, validationEventHandlerState.ValidationEventHandler, schemaPaths);

			// Layout is suspended for the whole loop, so the tab control lays out once at
			// ResumeLayout instead of once per added page.
			tabControl.SuspendLayout();


			// Positions the reader on the list element so that the default tab attribute can be
			// read from it.
			reader.ReadToFollowing(_TabPageDescritionListXmlNodeName);

			// Only the first buffer sets the default. Example: owner A's buffer names no default,
			// so the id becomes empty and not null; owner B's buffer later names "T2", but this
			// branch is skipped and nothing is activated by default.
			if(null == defaultActivatedTabPageId)
			{
				defaultActivatedTabPageId = reader[TabsPanel._DefaultActivatedTabPageXmlAttributeName];

				if(false == string.IsNullOrEmpty(defaultActivatedTabPageId))
				{
					defaultActivatedTabPageOwnerId = myOwnerId;
				}
				else
				{
					defaultActivatedTabPageId = string.Empty;
				}
			}


			// Each description element found after the current position becomes one tab; the loop
			// ends when ReadToFollowing finds no more.
			bool ready = reader.ReadToFollowing(_TabPageDescritionXmlNodeName);

			while(true == ready)
			{
				string tabPageId = reader[_TabPageIdXmlAttributeName];
				string titleAttributeFullPath = reader[_TitleAttributeFullPathXmlAttributeName];
				string bitmapAttributeFullPath = reader[_BitmapAttributeFullPathAttributeName];
				string panelId = reader[_PanelIdXmlAttributeName];
				string tabOrderString = reader[_TabOrdreXmlAttributeName];

                // A missing or non-numeric tab order becomes -1, which means the page is appended
                // rather than inserted at a position.
                int tabOrder;
                if(!int.TryParse(tabOrderString, out tabOrder))
                    tabOrder = -1;

			    // Visible defaults to true when the attribute is absent; when present but not a
			    // valid boolean, bool.TryParse sets the value to false, so the tab is hidden.
			    string visbileString = reader[_VisibleXmlAttributeName];
                bool visible = true;
			    if (visbileString != null)
			         bool.TryParse(visbileString, out visible);
                string helpContext = reader[_HelpContextXmlAttributeName];

				// Buffer tabs take the same path as single tab requests, including the owner-wide
				// duplicate check.
				AddTabPage(myOwnerId, tabPageId, titleAttributeFullPath, bitmapAttributeFullPath, panelId, tabOrder, visible, helpContext);

				ready = reader.ReadToFollowing(_TabPageDescritionXmlNodeName);
			}
			
			tabControl.ResumeLayout();
		}

		/// <summary>
		/// Creates a descriptor for a new tab id, registers it under its owner and shows it if
		/// visible. The title attribute must resolve through an already registered provider of the
		/// same owner.
		/// </summary>
		public void AddTabPage(string myOwnerId, string myTabPageId, string myTitleAttributeFullPath, string myBitmapAttributeFullPath, string myPanelId, int tabOrder, bool visible, string helpContext)
		{
			Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameAddTabPage, _ParameterNameMyOwnerId));
			Debug.Assert(false == string.IsNullOrEmpty(myTabPageId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameAddTabPage, _ParameterNameMyTabPageId));
			Debug.Assert(null != myTitleAttributeFullPath, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameAddTabPage, _ParameterNameMyTitleAttributeFullPath));
			Debug.Assert(false == string.IsNullOrEmpty(myPanelId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameAddTabPage, _ParameterNameMyPanelId));

			string ownerOfTab = null;

			//Verify tabPage does not exist
			ownerOfTab = CheckTabPageAlreadyAdded(myTabPageId);

			if(null == ownerOfTab)
			{
				//Get Panel from the PanelFunctional
				ReferencedPanelContainer rpcPanel = new ReferencedPanelContainer();
				// The container holds only the owner name and panel id; the panel itself is
				// fetched the first time the tab is selected.
				rpcPanel.UIOwnerName = myOwnerId;
				rpcPanel.PSReferencedPanelId.identifierPanel = myPanelId;
				if(null != rpcPanel)
				{
					// An owner gets its entry on its first tab and is appended, which fixes its
					// place in owner order.
					TabPageOwnerData tabPageOwnerData = tabPageOwnerDataFinder.FindOwnerData(myOwnerId);

					if(null == tabPageOwnerData)
					{
						tabPageOwnerData = new TabPageOwnerData(myOwnerId);
						tabPageOwnersData.Add(tabPageOwnerData);
					}

					// A second tab with the same id for the same owner ends in Debug.Fail and
					// nothing is added.
					int tabResearchedIndex = tabDescriptorFinder.FindTabIndex(tabPageOwnerData.TabDescriptors, myTabPageId);

					if(-1 == tabResearchedIndex)
					{
						//Create graphical tabPage

						//Create the title Attribute
						IAttribute titleAttribute = GetAttribute(myOwnerId, myTitleAttributeFullPath);
						// The bitmap attribute is optional; an empty or null path leaves the tab
						// without an image.
						IAttribute bitmapAttribute = null;

						if(false == string.IsNullOrEmpty(myBitmapAttributeFullPath))
						{
							bitmapAttribute = GetAttribute(myOwnerId, myBitmapAttributeFullPath);
						}

						// The descriptor constructor builds the TabPage around the container,
						// reads the title and image at once and subscribes to attribute changes.
						TabDescriptor tabDescriptor = new TabDescriptor(tabPageOwnerData, myTabPageId, titleAttribute, bitmapAttribute, rpcPanel, tabDescriptorTools, tabOrder, visible, helpContext);
						// Hidden tabs are stored too, so a later ChangeVisibilityOfTabPage call
						// can place them without adding them again.
						tabPageOwnerData.TabDescriptors.Add(tabDescriptor);

                        // A hidden tab keeps IsUsed false and is not placed; ShowTabPage or
                        // ChangeVisibilityOfTabPage can place it later.
                        if (!visible) 
                            return;

						// Places the page when the control is ready, otherwise only marks it used
						// for the later bulk placement.
						AddTabPageToTabControl(tabDescriptor);
					}
					else
					{
						Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgTabPageAlreadyAdded, this.GetType().FullName, _FunctionNameAddTabPage, myTabPageId));
					}
				}
				else
				{
					Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotRetrievePanel, this.GetType().FullName, _FunctionNameAddTabPage, myPanelId));
				}
			}
			else
			{
				Debug.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgTabPageAlreadyAddedWithOwner, this.GetType().FullName, _FunctionNameAddTabPage, myTabPageId, ownerOfTab));
			}
		}

		/// <summary>
		/// Uses synchronous Invoke from other threads, so the caller waits for the removal;
		/// ActivateTabPage and EnableTabPage post with BeginInvoke instead.
		/// </summary>
		public void RemoveTabPage(string myOwnerId, string myTabPageId)
		{
			if(this.InvokeRequired)
			{
				this.Invoke(removeTabPageDelegate, myOwnerId, myTabPageId);
			}
			else
			{
				Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameRemoveTabPage, _ParameterNameMyOwnerId));
				Debug.Assert(false == string.IsNullOrEmpty(myTabPageId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameRemoveTabPage, _ParameterNameMyPanelId));

				TabPageOwnerData tabPageOwnerData = tabPageOwnerDataFinder.FindOwnerData(myOwnerId);

				if(null != tabPageOwnerData)
				{
					int tabResearchedIndex = tabDescriptorFinder.FindTabIndex(tabPageOwnerData.TabDescriptors, myTabPageId);

					if(-1 != tabResearchedIndex)
					{
						TabDescriptor tabDescriptor = tabPageOwnerData.TabDescriptors[tabResearchedIndex];
						// The page is detached and its referenced panel released before the
						// descriptor leaves the owner's list.
						RemoveTabPageFromTabControl(tabDescriptor);
						tabPageOwnerData.TabDescriptors.Remove(tabDescriptor);
					}
					else
					{
						Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgOwnerHasNotTheTabPage, this.GetType().FullName, _FunctionNameRemoveTabPage, myOwnerId, myTabPageId));
					}
				}
				else
				{
					Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindOwner, this.GetType().FullName, _FunctionNameRemoveTabPage, myOwnerId));
				}
			}
		}

		/// <summary>
		/// Removes each tab of the owner through RemoveTabPage, then the owner entry itself, all
		/// inside one layout suspension.
		/// </summary>
		public void RemoveTabPageOwner(string myOwnerId)
		{
			Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameActivateTabPage, _ParameterNameMyOwnerId));

			TabPageOwnerData tabPageOwnerData = tabPageOwnerDataFinder.FindOwnerData(myOwnerId);

			if(null != tabPageOwnerData)
			{
				tabControl.SuspendLayout();

				// Iterates backward because RemoveTabPage deletes from the same list; with three
				// descriptors it removes indexes 2, 1 and 0, whereas a forward loop would skip
				// entries as they shift.
				for(int descriptorIndex = tabPageOwnerData.TabDescriptors.Count - 1; descriptorIndex >= 0; descriptorIndex--)
				{
					RemoveTabPage(myOwnerId, tabPageOwnerData.TabDescriptors[descriptorIndex].MyId);
				}

				// Removing the owner shifts later owners down one place;
				// ComputeTabPageTabControlIndex reads positions afresh, so nothing else needs
				// updating.
				tabPageOwnersData.Remove(tabPageOwnerData);

				tabControl.ResumeLayout();
			}
		}

		/// <summary>
		/// From another thread the call is posted and returns at once. An unknown owner or tab id
		/// falls back to the first page, while a known but unused tab is reported through
		/// Debug.Fail and nothing is selected.
		/// </summary>
		public void ActivateTabPage(string myOwnerId, string myTabPageId)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(activateTabPageDelegate, myOwnerId, myTabPageId);
			}
			else
			{
				Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameActivateTabPage, _ParameterNameMyOwnerId));
				Debug.Assert(false == string.IsNullOrEmpty(myTabPageId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameActivateTabPage, _ParameterNameMyPanelId));

				TabDescriptor tabDescriptor = GetTabDescriptor(myOwnerId, myTabPageId);

				if(null != tabDescriptor)
				{
					if(true == tabDescriptor.IsUsed)
					{
						SelectTabPageInTabControl(tabDescriptor);
					}
					else
					{
						Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotActivateHiddenTabPageOfOwner, this.GetType().FullName, _FunctionNameActivateTabPage, myTabPageId, myOwnerId));
					}
				}
				else
				{
					// Example: a request for a tab id that no owner registered selects the first
					// tab of the first owner instead.
					ActivateTabPageFirstPage();
				}
			}
		}

		/// <summary>
		/// Takes the first descriptor of the first owner in list order; if that descriptor is not
		/// in use, ActivateTabPage reports it and selects nothing. With no owners or no tabs
		/// nothing happens.
		/// </summary>
		public void ActivateTabPageFirstPage()
		{
			if((tabPageOwnersData.Count > 0) && (tabPageOwnersData[0].TabDescriptors.Count > 0))
			{
				ActivateTabPage(tabPageOwnersData[0].Id, tabPageOwnersData[0].TabDescriptors[0].MyId);
			}
		}

		/// <summary>
		/// Places or removes an existing tab without changing its Visbile flag; hiding goes through
		/// RemoveTabPageFromTabControl, which also releases the tab's referenced panel.
		/// </summary>
		public void ShowTabPage(string myOwnerId, string myTabPageId, bool show)
		{
			Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameShowTabPage, _ParameterNameMyOwnerId));
			Debug.Assert(false == string.IsNullOrEmpty(myTabPageId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameShowTabPage, _ParameterNameMyPanelId));

			TabDescriptor tabDescriptor = GetTabDescriptor(myOwnerId, myTabPageId);

			if(null != tabDescriptor)
			{
				if(true == show)
				{
					if(false == tabDescriptor.IsUsed)
					{
						AddTabPageToTabControl(tabDescriptor);
					}
				}
				else
				{
					if(true == tabDescriptor.IsUsed)
					{
						RemoveTabPageFromTabControl(tabDescriptor);
					}
				}
			}
			else
			{
				Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindTabPageOfOwner, this.GetType().FullName, _FunctionNameShowTabPage, myTabPageId, myOwnerId));
			}
		}

        /// <summary>
        /// Stores the requested visibility on the descriptor, then places or detaches the page;
        /// detaching here keeps the referenced panel, unlike ShowTabPage.
        /// </summary>
        public void ChangeVisibilityOfTabPage(string myOwnerId, string myTabPageId, bool visible)
        {
            Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameShowTabPage, _ParameterNameMyOwnerId));
            Debug.Assert(false == string.IsNullOrEmpty(myTabPageId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameShowTabPage, _ParameterNameMyPanelId));

            TabDescriptor tabDescriptor = GetTabDescriptor(myOwnerId, myTabPageId);
            if (null != tabDescriptor)
            {
                tabDescriptor.Visbile = visible;
                if(tabDescriptor.Visbile)
                { 
                    if(false == tabDescriptor.IsUsed)
                    {
                        AddTabPageToTabControl(tabDescriptor);
                    }
                }
                else
                {
                    if(true == tabDescriptor.IsUsed)
                    {
                        RemoveTabPageFromTabControlForVisibility(tabDescriptor);
                    }
                }
            }
            else
            {
                Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindTabPageOfOwner, this.GetType().FullName, _FunctionNameShowTabPage, myTabPageId, myOwnerId));
            }
        }

		/// <summary>
		/// Sets Enabled on the descriptor's TabPage whether or not that page is currently in the
		/// tab control; calls from other threads are posted.
		/// </summary>
		public void EnableTabPage(string myOwnerId, string myTabPageId, bool enable)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(enableTabPageDelegate, myOwnerId, myTabPageId, enable);
			}
			else
			{
				Debug.Assert(false == string.IsNullOrEmpty(myOwnerId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameEnableTabPage, _ParameterNameMyOwnerId));
				Debug.Assert(false == string.IsNullOrEmpty(myTabPageId), string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNullOrEmpty, this.GetType().FullName, _FunctionNameEnableTabPage, _ParameterNameMyPanelId));

				TabDescriptor tabDescriptor = GetTabDescriptor(myOwnerId, myTabPageId);

				if(null != tabDescriptor)
				{
					tabDescriptor.MyTabPage.Enabled = enable;
				}
				else
				{
					Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindTabPageOfOwner, this.GetType().FullName, _FunctionNameEnableTabPage, myTabPageId, myOwnerId));
				}
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Once the control is ready, the page is inserted at its tab order when that order is
		/// below the current page count, and appended otherwise. Example: with 3 pages, order 1
		/// makes it the second tab, while order 5 or -1 appends it as the fourth.
		/// </summary>
		void AddTabPageToTabControl(TabDescriptor tabDescriptor)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(addTabPageToTabControlDelegate, tabDescriptor);
			}
			else
			{
				if(true == tabControlIsReady)
				{
					int index = ComputeTabPageTabControlIndex(tabDescriptor);
					tabDescriptor.ReferencedPanelContainer.Visible = true;
					// The page is subscribed while it is in the control so that title changes
					// resize the tabs; the removal methods unsubscribe it.
					tabDescriptor.OnTitleChanged += UpdateTabItemSize;

					if(-1 != tabDescriptor.MyTabOrder 
					   && tabDescriptor.MyTabOrder >= 0
                       && tabDescriptor.MyTabOrder < tabControl.TabPages.Count)
						tabControl.TabPages.Insert(tabDescriptor.MyTabOrder, tabDescriptor.MyTabPage);
					else
						tabControl.TabPages.Add(tabDescriptor.MyTabPage);
				}
				// Set even when the control is not ready, so that AddTabPagesToTabControl places
				// this page once it runs.
				tabDescriptor.IsUsed = true;
			}
		}

	    /// <summary>
	    /// Measures each page as image width plus text width and raises ItemSize's width to the
	    /// largest value above 110; it does not shrink tabs. Example: pages measuring 106 and 146
	    /// pixels give a width of 146, and if both were 100 the width stays as it was.
	    /// </summary>
	    private void UpdateTabItemSize()
	    {
            Size initSize = tabControl.Size;
            
            if (tabControl != null)
	        {
                Graphics gr = tabControl.CreateGraphics();
                int max_width = 0;
                int imageWidth=0;
                int txtWidth = 0;
                
                foreach (TabPage tp in tabControl.TabPages)
                {
                    // Width of tab image
                    if (tabControl.ImageList.Images.ContainsKey(tp.ImageKey))
                        imageWidth = tabControl.ImageList.Images[tp.ImageKey].Width;

                    // String width
                    txtWidth = Convert.ToInt32(gr.MeasureString(tp.Text, tp.Font).Width);

                    //width to set
                    int width = imageWidth +txtWidth;
                    if(width>max_width && width>minimalWidthItem)
                    {
                        max_width = width;
                        tabControl.ItemSize = new Size(max_width, tabControl.ItemSize.Height);
                    }
                    

                }
	        }
	    }


	    /// <summary>
	    /// Scans owners in list order and returns the id of the first owner holding a tab with this
	    /// id, or null when none has it.
	    /// </summary>
	    string CheckTabPageAlreadyAdded(string tabPageId)
		{
			int ownerIndex = 0;
			int ownerCount = tabPageOwnersData.Count;

			while(ownerIndex < ownerCount)
			{
				List<TabDescriptor> tabPages = tabPageOwnersData[ownerIndex].TabDescriptors;
				int tabPageIndex = tabDescriptorFinder.FindTabIndex(tabPages, tabPageId);

				if(-1 != tabPageIndex)
				{
					return tabPageOwnersData[ownerIndex].Id;
				}
				ownerIndex = ownerIndex + 1;
			}

			return null;
		}

	
		void AddTabPagesToTabControlInOwnerOrder()
		{
			tabControl.SuspendLayout();

			int ownerIndex = 0;
			int ownerCount = tabPageOwnersData.Count;

			while(ownerIndex < ownerCount)
			{
				IList<TabDescriptor> tabDescriptors = tabPageOwnersData[ownerIndex].TabDescriptors;

				int tabDescriptorIndex = 0;
				int tabDescriptorCount = tabDescriptors.Count;

				while(tabDescriptorIndex < tabDescriptorCount)
				{
					TabDescriptor tabDescriptor = tabDescriptors[tabDescriptorIndex];

					if(true == tabDescriptor.IsUsed)
					{
						tabDescriptor.OnTitleChanged += UpdateTabItemSize;
                        if (tabDescriptor.MyTabOrder != -1
                            && tabDescriptor.MyTabOrder >= 0
                            && tabDescriptor.MyTabOrder < tabControl.TabPages.Count)
                        {
                            tabControl.TabPages.Insert(tabDescriptor.MyTabOrder, tabDescriptor.MyTabPage);
                        }
						else
						{
							tabControl.TabPages.Add(tabDescriptor.MyTabPage);
						}
					}

					tabDescriptorIndex = tabDescriptorIndex + 1;
				}

				ownerIndex = ownerIndex + 1;
			}

			tabControl.ResumeLayout();
		}
		/// <summary>
		/// Places every used descriptor in one pass once the control becomes ready. Descriptors are
		/// gathered owner by owner and sorted by tab order when at least one has an order of 0 or
		/// more.
		/// </summary>
		void AddTabPagesToTabControl()
		{
			tabControl.SuspendLayout();

		    List<TabDescriptor> allTabs = new List<TabDescriptor>();
		    bool needSort = false;
            foreach (TabPageOwnerData owner in tabPageOwnersData)
            {
                foreach (TabDescriptor tabDescriptor in owner.TabDescriptors)
                {
                    needSort |= (tabDescriptor.MyTabOrder > -1);
                    allTabs.Add(tabDescriptor);
                }
            }
            
            //sort by tab order
            if(needSort)
                allTabs.Sort();
		    

            // Example with orders -1, -1, 0 and 2 (pages a, b, c, d): a and b are appended, c is
            // inserted at 0 giving c,a,b, and d goes to index 2 of three pages giving c,a,d,b.
            foreach (TabDescriptor tabDescriptor in allTabs)
            {
                if (tabDescriptor.IsUsed)
                {
                    tabDescriptor.OnTitleChanged += UpdateTabItemSize;
                    if (tabDescriptor.MyTabOrder != -1
                        && tabDescriptor.MyTabOrder >= 0
                        && tabDescriptor.MyTabOrder < tabControl.TabPages.Count)
                    {
                        tabControl.TabPages.Insert(tabDescriptor.MyTabOrder, tabDescriptor.MyTabPage);
                    }
                    else
                    {
                        tabControl.TabPages.Add(tabDescriptor.MyTabPage);
                    }
                }
                
            }
		    

			tabControl.ResumeLayout();
		}

		/// <summary>
		/// The referenced panel is released even when the page is not currently in the control; the
		/// descriptor ends unused in either case.
		/// </summary>
		void RemoveTabPageFromTabControl(TabDescriptor tabDescriptor)
		{
			TabPage tabPage = tabDescriptor.MyTabPage; 
			ReferencedPanelContainer referencedPanelContainer = tabDescriptor.ReferencedPanelContainer;
			string ownerId = referencedPanelContainer.UIOwnerName;
			ReleaseReferencedPanel(tabDescriptor.MyOwner.Id, referencedPanelContainer);

			bool contains = tabControl.TabPages.Contains(tabPage);

			if(true == contains)
			{
				tabDescriptor.OnTitleChanged -= UpdateTabItemSize;
				// The active control leaves the page first: Mono's tab control, made active as the page goes,
				// reads its selected page at the old index, which no longer exists.
				if (tabPage.Contains(ActiveControl)) ActiveControl = tabControl;
				tabControl.TabPages.Remove(tabPage);
			}

			tabDescriptor.IsUsed = false;
		}

        /// <summary>
        /// Detaches the page and unsubscribes it from resizing while keeping its referenced panel,
        /// so showing it again needs no reload.
        /// </summary>
        void RemoveTabPageFromTabControlForVisibility(TabDescriptor tabDescriptor)
        {
            TabPage tabPage = tabDescriptor.MyTabPage;
            bool contains = tabControl.TabPages.Contains(tabPage);

            if (true == contains)
            {
                tabDescriptor.OnTitleChanged -= UpdateTabItemSize;
                Debug.WriteLine("tabissue : RemoveTabPageFromTabControlForVisibility called");
                tabControl.TabPages.Remove(tabPage);
            }

            tabDescriptor.IsUsed = false;
        }

		/// <summary>
		/// Acts only on a page currently in the tab control. Setting SelectedTab raises
		/// SelectedIndexChanged when the selection changes, and that handler posts another call of
		/// this method.
		/// </summary>
		void SelectTabPageInTabControl(TabDescriptor tabDescriptor)
		{
			bool contains = tabControl.TabPages.Contains(tabDescriptor.MyTabPage);

			if(true == contains)
			{
				tabControl.SelectedTab = tabDescriptor.MyTabPage;

				// Publishes the selected tab id to the environment model, with this panel passed
				// as the source of the change.
				if(null != activeTabAttribute)
				{
					activeTabAttribute.ChangeFrom(this, tabDescriptor.MyId);
				}

				// First selection loads the panel: the parent shows a wait cursor and this panel
				// is disabled while GetReferencedPanel fills the container and BuildLayout builds
				// it.
				if(false == tabDescriptor.ReferencedPanelContainer.HasChild())
				{
					if(this.Parent != null)
						this.Parent.Cursor = Cursors.WaitCursor;
					
					Enabled = false;

					GetReferencedPanel(tabDescriptor.MyOwner.Id, tabDescriptor.ReferencedPanelContainer);
					tabDescriptor.ReferencedPanelContainer.BuildLayout("");

					Enabled = true;

					if(this.Parent != null)
						this.Parent.Cursor = Cursors.Default;
				}
				else
				{
					// An already loaded panel is told it is selected again through the
					// UPDATE_CURRENT_SELECTED_PANEL property with a null value, provided it
					// supports that property.
					if(null != tabDescriptor.ReferencedPanelContainer)
					{
					    if (null != tabDescriptor.ReferencedPanelContainer.ReferencedPanel)
					    {
					        bool isPropertySupported = tabDescriptor.ReferencedPanelContainer.ReferencedPanel.IsPropertySupported("UPDATE_CURRENT_SELECTED_PANEL");
					        if (isPropertySupported)
					        {
					            tabDescriptor.ReferencedPanelContainer.ReferencedPanel.SetPropertyValue("UPDATE_CURRENT_SELECTED_PANEL", null);
					        }
					    }
					}
					
				}

				// Focus is posted instead of set directly, so it runs after the current selection
				// handling has finished.
				if(this.IsHandleCreated)
				{
					this.BeginInvoke(new MethodInvoker(()=>{tabControl.Focus();}));
				}
			}
		}

		/// <summary>
		/// Counts used descriptors that come before this one in owner order. Example: owner A has 3
		/// tabs with 2 used; for B's third tab with B's first used and second not, the result is 2
		/// + 1 = 3.
		/// </summary>
		int ComputeTabPageTabControlIndex(TabDescriptor tabDescriptor)
		{
			int tabPageTabControlIndex = 0;

			int ownerResearchedIndex = tabPageOwnerDataFinder.FindOwnerIndex(tabDescriptor.MyOwner.Id);

			// If the owner is not found its index is -1, the loop does not run and the result is
			// 0.
			for(int ownerIndex = 0; ownerIndex <= ownerResearchedIndex; ownerIndex++)
			{
				TabPageOwnerData tabPageOwnerData = tabPageOwnersData[ownerIndex];
				
				int tabPageCount;

				if(ownerIndex < ownerResearchedIndex)
				{
					tabPageCount = tabPageOwnerData.TabDescriptors.Count;
				}
				else
				{
					tabPageCount = tabPageOwnerData.TabDescriptors.IndexOf(tabDescriptor);
				}

				for(int tabPageIndex = 0; tabPageIndex < tabPageCount; tabPageIndex++)
				{
					if(true == tabPageOwnerData.TabDescriptors[tabPageIndex].IsUsed)
					{
						tabPageTabControlIndex = tabPageTabControlIndex + 1;
					}
				}
			}

			return tabPageTabControlIndex;
		}

		/// <summary>
		/// Returns null when either the owner or the tab id is unknown; callers treat null as a
		/// missing tab.
		/// </summary>
		TabDescriptor GetTabDescriptor(string myOwnerId, string myTabPageId)
		{
			TabDescriptor tabDescriptor = null;
			TabPageOwnerData tabPageOwnerData = tabPageOwnerDataFinder.FindOwnerData(myOwnerId);

			if(null != tabPageOwnerData)
			{
				tabDescriptor = tabDescriptorFinder.FindTabDescriptor(tabPageOwnerData.TabDescriptors, myTabPageId);
			}

			return tabDescriptor;
		}
		
		/// <summary>
		/// Registers the eleven services of this panel; it runs from SetKernel on the first kernel
		/// or from the KERNEL property while no kernel is set.
		/// </summary>
		void RegisterServices()
		{
			servicesManager.RegisterSynchronousService(addAttributeProviderService);
			servicesManager.RegisterSynchronousService(removeAttributeProviderService);
			servicesManager.RegisterSynchronousService(removeOwnerAttributeProvidersService);
			servicesManager.RegisterSynchronousService(addTabPagesFromBufferService);
			servicesManager.RegisterSynchronousService(addTabPageService);
			servicesManager.RegisterSynchronousService(removeTabPageService);
			servicesManager.RegisterSynchronousService(removeTabPageOwnerService);
			servicesManager.RegisterSynchronousService(activateTabPageService);
			servicesManager.RegisterSynchronousService(showTabPageService);
			servicesManager.RegisterSynchronousService(enableTabPageService);
			servicesManager.RegisterSynchronousService(changeVisibilityOfTabPageService);
		}

		/// <summary>
		/// Removes the services registered for this owner; before any kernel arrives there is no
		/// services manager and nothing happens.
		/// </summary>
		public void UnregisterServices()
		{
			if(null != servicesManager)
			{
				servicesManager.UnregisterServices(this);
			}
		}

		/// <summary>
		/// The first node of the path names the provider by PMId, and the rest of the path is
		/// passed to that provider. An unregistered owner or provider returns null after
		/// Debug.Fail, so providers must be added before tabs that use them.
		/// </summary>
		public IAttribute GetAttribute(string myOwnerId, string attributeFullPath)
		{
			IAttribute attribute = null;
			string providerId = ElementPath._GetFirstNode(attributeFullPath);

			bool ownerExists = attributeProviders.ContainsKey(myOwnerId);

			if(true == ownerExists)
			{
				Dictionary<string, IParametersManagerPort> providersByOwner = attributeProviders[myOwnerId];
				bool providerExists = providersByOwner.ContainsKey(providerId);

				if(true == providerExists)
				{
					IParametersManagerPort provider = providersByOwner[providerId];
					string restOfIdentifier = ElementPath._RemoveFirstNode(attributeFullPath);

					attribute = provider.GetAttribute(restOfIdentifier);
					Debug.Assert(null != attribute, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute, this.GetType().FullName, _FunctionNameGetAttribute, attributeFullPath));
				}
				else
				{
					Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttributeProvider, this.GetType().FullName, _FunctionNameGetAttribute, providerId, myOwnerId));
				}
			}
			else
			{
				Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttributeProvider, this.GetType().FullName, _FunctionNameGetAttribute, providerId, myOwnerId));
			}

			return attribute;
		}

		/// <summary>
		/// The first invalidation after the handle exists marks the control ready and places all
		/// used pages; later events do nothing here.
		/// </summary>
		void TabControlInvalidated(object sender, EventArgs eventArgs)
		{
			if(true == tabControlHasHandle)
			{
				if(false == tabControlIsReady)
				{
					tabControlIsReady = true;
					AddTabPagesToTabControl();
				}
			}
		}

		/// <summary>
		/// Same readiness step as the Invalidated handler; whichever event comes first after the
		/// handle exists does the placement.
		/// </summary>
		void TabControlLayout(object sender, EventArgs eventArgs)
		{
			if(true == tabControlHasHandle)
			{
				if(false == tabControlIsReady)
				{
					tabControlIsReady = true;
					AddTabPagesToTabControl();
				}
			}
		}

		/// <summary>
		/// Only records the handle state; placement waits for the next Layout or Invalidated event.
		/// </summary>
		void TabControlHandleCreated(object sender, EventArgs eventArgs)
		{
			tabControlHasHandle = true;
		}

		void TabControlHandleDestroyed(object sender, EventArgs eventArgs)
		{
			tabControlHasHandle = false;
		}

		/// <summary>
		/// Finds the descriptor whose page is now selected and runs the selection logic for it,
		/// posted when a handle exists so that it runs after the tab control finishes switching.
		/// </summary>
		void SelectedIndexChanged(object sender, EventArgs e)
		{
			TabDescriptor selectedTabDescriptor = null;

			foreach (TabsPanel.TabPageOwnerData tabPageOwnerData in tabPageOwnersData)
			{
				foreach (TabsPanel.TabDescriptor tabDescriptor in tabPageOwnerData.TabDescriptors)
				{
					if (tabDescriptor.MyTabPage== tabControl.SelectedTab)
						selectedTabDescriptor = tabDescriptor;
				}

			}

			// Skipped while an owner is being unregistered, so removing pages does not load panels
			// of tabs that become selected along the way.
			if(null != selectedTabDescriptor &&
				false == removingInProgress)
			{
				SelectTabPageInTabControlDelegate selector = new SelectTabPageInTabControlDelegate(SelectTabPageInTabControl);

				if(this.IsHandleCreated)
				{
				    this.BeginInvoke(selector, selectedTabDescriptor);
				}
				else
				{
				    SelectTabPageInTabControl(selectedTabDescriptor);
				}
				
			}
		}

		/// <summary>
		/// Delegate types matching the methods they marshal; the argument order must match the
		/// Invoke and BeginInvoke calls above.
		/// </summary>
		delegate void ActivateTabPageDelegate(string myOwnerId, string myTabPageId);
		delegate void AddTabPageToTabControlDelegate(TabDescriptor tabDescriptor);
		delegate void EnableTabPageDelegate(string myOwnerId, string myTabPageId, bool enable);
		public delegate void RemoveTabPageDelegate(string myOwnerId, string myTabPageId);
		delegate void SelectTabPageInTabControlDelegate(TabDescriptor selectedTabDescriptor);

		static void _BuildLayout(Control control, string context)
		{
			int controlIndex = 0;
			int controlCount = control.Controls.Count;

			while(controlIndex < controlCount)
			{
				Control controlIthChild = control.Controls[controlIndex];
	
				if(controlIthChild is IPanelContainer)
				{
					((IPanelContainer) controlIthChild).BuildLayout(context);			
				}
				else
				{
					_BuildLayout(controlIthChild, context);
				}
				
				controlIndex = controlIndex + 1;
			}
		}

        /// <summary>
        /// The help context is stored in each TabPage's Tag by the descriptor constructor; when the
        /// selected tab has a non-empty one, help is shown for it and Cancel is set.
        /// </summary>
        protected override void OnDTMHelpRequested(System.ComponentModel.CancelEventArgs eventArgs)
        {
            if(tabControl.SelectedTab != null)
            {
                string helpCtx = tabControl.SelectedTab.Tag as string;
                if (!string.IsNullOrEmpty(helpCtx))
                {
                    ShowHelp(helpCtx);
                    eventArgs.Cancel = true;
                }
            }

        }

		static void _DestroyLayout(Control control)
		{
			int controlIndex = 0;
			int controlCount = control.Controls.Count;

			while(controlIndex < controlCount)
			{
				Control controlIthChild = control.Controls[controlIndex];
	
				if(controlIthChild is IPanelContainer)
				{
					((IPanelContainer) controlIthChild).DestroyLayout();			
				}
				else
				{
					_DestroyLayout(controlIthChild);
				}
				
				controlIndex = controlIndex + 1;
			}
		}
		#endregion

		#region IUserPanel Members
		/// <summary>
		/// The first call places pages if no tab control event already did; later calls rebuild the
		/// container of every descriptor, hidden ones included. Then the default tab from the first
		/// buffer, or else the first page, is activated.
		/// </summary>
		public override void BuildLayout(string context)
		{
			base.BuildLayout(context);
			synchronizationStatusPanel1.BuildLayout(context);

			if(false == tabControlIsReady)
			{
				tabControlIsReady = true;
				AddTabPagesToTabControl();
			}
			else
			{
			   foreach (TabPageOwnerData tabPage in tabPageOwnersData)
			   {
			       foreach (TabDescriptor desc in tabPage.TabDescriptors)
			       {
			           if (null != desc.ReferencedPanelContainer)
			               desc.ReferencedPanelContainer.BuildLayout("");
			       }
			  
			   }

			}

		  if (!string.IsNullOrEmpty(defaultActivatedTabPageId))
		  {
		      ActivateTabPage(defaultActivatedTabPageOwnerId, defaultActivatedTabPageId);
		  }
		  else
		  {
		      ActivateTabPageFirstPage();
		  }

		}

		/// <summary>
		/// Destroys each tab's container and releases each descriptor, which removes its image and
		/// attribute subscriptions, before unregistering the services and destroying the status
		/// panel and base layout.
		/// </summary>
		public override void DestroyLayout()
		{
			foreach(TabPageOwnerData tabPageOwnerData in tabPageOwnersData)
			{
				foreach(TabDescriptor tabDescriptor in tabPageOwnerData.TabDescriptors)
				{
					if(null != tabDescriptor.ReferencedPanelContainer)
					{
						tabDescriptor.ReferencedPanelContainer.DestroyLayout();
					}

					tabDescriptor.Release();
				}
			}

			UnregisterServices();

			synchronizationStatusPanel1.DestroyLayout();

			base.DestroyLayout();
		}

		/// <summary>
		/// For every owner seen through PROPERTY_OWNER_ID, removes its tabs and then its providers
		/// through SetPropertyValue, without setting removingInProgress as UNREGISTER_CLIENT does.
		/// </summary>
		public override void Unload()
		{
			foreach(string ownerId in ownerIdList)
			{
				SetPropertyValue(_RemoveOwnerIdGuiPropertyId, ownerId);
				SetPropertyValue(_RemoveAttributeProviderOwnerGuiPropertyId, ownerId);
			}

			base.Unload();
		}

		/// <summary>
		/// REGISTER_CLIENT expects an array of owner id, provider, an element that is not read
		/// here, and an optional tab list buffer, read only when the array has exactly 4 elements.
		/// The order matters: the owner id must be current before the provider and buffer, and
		/// titles resolve through that provider.
		/// </summary>
		public override void ApplyProperty(string propertyName, object propertyValue)
		{
			switch(propertyName)
			{
				case _REGISTER_CLIENT :
				{
					object[] clientParameters = (object[])propertyValue;
					SetPropertyValue(_PropertyOwnerIdGuiPropertyId, clientParameters[0]);
					SetPropertyValue(_AddAttributeProviderGuiPropertyId, clientParameters[1]);

					if(clientParameters.Length == 4)
					{
						SetPropertyValue(_AddTabPageListGuiPropertyId, clientParameters[3]);
					}
					break;
				}
				// UNREGISTER_CLIENT takes the owner id from element 0 and removes its tabs before
				// its providers, with selection handling suppressed around both.
				case _UNREGISTER_CLIENT:
				{
					object[] clientParameters = (object[])propertyValue;
					removingInProgress = true;
					SetPropertyValue(_RemoveOwnerIdGuiPropertyId, clientParameters[0]);
					SetPropertyValue(_RemoveAttributeProviderOwnerGuiPropertyId, clientParameters[0]);
					removingInProgress = false;
					break;
				}
				// Any other name goes to SetPropertyValue, which handles this panel's own names
				// and forwards the rest to the base class.
				default:
				{
					SetPropertyValue(propertyName, propertyValue);
					break;
				}
			}
		}

		/// <summary>
		/// Reports support only for the two client names; the other names SetPropertyValue handles
		/// are not advertised here.
		/// </summary>
		public override bool IsPropertySupported(string propertyName)
		{
			bool supported = false;

			switch(propertyName)
			{
				case _REGISTER_CLIENT :
				{
					supported = true;
					break;
				}
				case _UNREGISTER_CLIENT :
				{
					supported = true;
					break;
				}
				default :
				{
					break;
				}
			}

			return supported;
		}

		/// <summary>
		/// The base class stores the kernel, and only the first call here sets up services, image
		/// tools, the status panel and the active tab attribute. If several bricks have the
		/// environment model, the last one found supplies the attribute.
		/// </summary>
		public override void SetKernel(IKernel newKernel)
		{
			base.SetKernel(newKernel);

			if(false == kernelSet)
			{
				kernelSet = true;
				servicesManager = kernel.ServicesManager;
				RegisterServices();
				tabDescriptorTools.MyKernel = kernel;
				synchronizationStatusPanel1.SetPropertyValue(_KernelGuiPropertyId, kernel);

				//Active tab attribute of the environment model
				IList<ParametersManagerBrick> parameterManagers = this.kernel.ElementsProvider.GetElements<ParametersManagerBrick>();

				foreach (ParametersManagerBrick parameterManagerBrick in parameterManagers)
				{
					IModel model = parameterManagerBrick.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
					if (model != null)
					{
						activeTabAttribute = parameterManagerBrick.parameterManagerPort.GetAttribute(_ACTIVE_TAB_ATTR_PATH);
					}
				}

			}
		}

		/// <summary>
		/// Calls from another thread are posted to the UI thread when a handle exists; without a
		/// handle the property is applied on the calling thread.
		/// </summary>
		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			if(this.InvokeRequired && this.IsHandleCreated)
			{
				this.BeginInvoke(new MethodInvoker(()=>{this.SetPropertyValue(propertyName, propertyValue);}));
			}
			else
			{
				// Cases for this panel's own properties clear this flag; the KERNEL and debug
				// cases leave it set, so the base class also receives those values.
				bool goToUpperLevel = true;

				switch(propertyName)
				{
					// Accepted only while no kernel is set and the value is an IKernel; it then
					// performs the same setup as the first SetKernel call.
					case _KernelGuiPropertyId:
					{

						if(null == kernel)
						{
							if(null != propertyValue)
							{
								if(propertyValue is IKernel)
								{
									kernel = (IKernel)propertyValue;
									servicesManager = kernel.ServicesManager;
									RegisterServices();
									tabDescriptorTools.MyKernel = kernel;
									synchronizationStatusPanel1.SetPropertyValue(_KernelGuiPropertyId, propertyValue);

									//Active tab attribute of the environment model
									IList<ParametersManagerBrick> parameterManagers = this.kernel.ElementsProvider.GetElements<ParametersManagerBrick>();

									foreach (ParametersManagerBrick parameterManagerBrick in parameterManagers)
									{
										IModel model = parameterManagerBrick.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
										if (model != null)
										{
											activeTabAttribute = parameterManagerBrick.parameterManagerPort.GetAttribute(_ACTIVE_TAB_ATTR_PATH);
										}
									}

								}
								else
								{
									Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _KernelGuiPropertyId, propertyValue.GetType().FullName, typeof(IKernel).FullName));
								}
							}
							else
							{
								Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameSetPropertyValue, _KernelGuiPropertyId));
							}
						}

						break;
					}
					// Makes the id current for the following provider and tab list properties and
					// records it once in ownerIdList for Unload.
					case _PropertyOwnerIdGuiPropertyId:
					{
						if(null != propertyValue)
						{
							if(propertyValue is string)
							{
								guiPropertyOwnerId = (string)propertyValue;

                                if (ownerIdList.Contains(guiPropertyOwnerId) == false)
                                {
									ownerIdList.Add(guiPropertyOwnerId);
								}
							}
							else
							{
								Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _PropertyOwnerIdGuiPropertyId, propertyValue.GetType().FullName, typeof(string).FullName));
							}
						}
						else
						{
							Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameSetPropertyValue, _AddTabPageListGuiPropertyId));
						}

						goToUpperLevel = false;
						break;
					}
					// A tab list needs a current owner id; without one it is reported and nothing
					// is read.
					case _AddTabPageListGuiPropertyId:
					{
						if(null != propertyValue)
						{
							if(propertyValue is string)
							{
								if(null != guiPropertyOwnerId)
								{
									AddTabPagesFromBuffer(guiPropertyOwnerId, (string)propertyValue);
								}
								else
								{
									Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgGuiPropertyOwnerIsNull, this.GetType().FullName, _FunctionNameSetPropertyValue, _AddTabPageListGuiPropertyId));
								}
							}
							else
							{
								Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _AddTabPageListGuiPropertyId, propertyValue.GetType().FullName, typeof(string).FullName));
							}
						}
						else
						{
							Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameSetPropertyValue, _AddTabPageListGuiPropertyId));
						}

						goToUpperLevel = false;
						break;
					}

					// Adds the provider under the current owner id from PROPERTY_OWNER_ID, not an
					// id carried in the value.
					case _AddAttributeProviderGuiPropertyId:
					{
						if(null != propertyValue)
						{
							if(propertyValue is IParametersManagerPort)
							{
								AddAttributeProvider(guiPropertyOwnerId, (IParametersManagerPort)propertyValue);
							}
							else
							{
								Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _AddAttributeProviderGuiPropertyId, propertyValue.GetType().FullName, typeof(IParametersManagerPort).FullName));
							}						
						}
						else
						{
							Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameSetPropertyValue, _AddAttributeProviderGuiPropertyId));
						}
						
						goToUpperLevel = false;
						break;
					}

					// Removes the provider from the current owner id, matched by the provider's
					// PMId.
					case _RemoveAttributeProviderGuiPropertyId:
					{
						if(null != propertyValue)
						{
							if(propertyValue is IParametersManagerPort)
							{
								RemoveAttributeProvider(guiPropertyOwnerId, (IParametersManagerPort)propertyValue);
							}
							else
							{
								Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _RemoveAttributeProviderGuiPropertyId, propertyValue.GetType().FullName, typeof(IParametersManagerPort).FullName));
							}						
						}
						else
						{
							Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameSetPropertyValue, _RemoveAttributeProviderGuiPropertyId));
						}
						
						goToUpperLevel = false;
						break;
					}

					// Unlike the provider add and remove cases, the owner id here comes from the
					// value itself.
					case _RemoveAttributeProviderOwnerGuiPropertyId:
					{
						if(null != propertyValue)
						{
							if(propertyValue is string)
							{
								RemoveAttributeProviderOwner((string)propertyValue);
							}
							else
							{
								Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _RemoveAttributeProviderOwnerGuiPropertyId, propertyValue.GetType().FullName, typeof(string).FullName));
							}						
						}
						else
						{
							Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameSetPropertyValue, _AddAttributeProviderGuiPropertyId));
						}
						
						goToUpperLevel = false;
						break;
					}

					// Removes all tabs of the owner named in the value, then the owner entry.
					case _RemoveOwnerIdGuiPropertyId:
					{
						if(null != propertyValue)
						{
							if(propertyValue is string)
							{
								RemoveTabPageOwner((string)propertyValue);
							}
							else
							{
								Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _RemoveOwnerIdGuiPropertyId, propertyValue.GetType().FullName, typeof(string).FullName));
							}						
						}
						else
						{
							Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameSetPropertyValue, _AddAttributeProviderGuiPropertyId));
						}
						
						goToUpperLevel = false;
						break;
					}

					// Expects six elements: owner id, panel id, tab id, title path, bitmap path,
					// and a dictionary of providers by owner. All of those providers are
					// registered before a visible tab with no tab order and an empty help context
					// is added; arrays of other lengths are ignored.
					case "ADD_DEBUG_TAB_PAGE":
					{
						object[] addTabPageParameters = propertyValue as object[];

						if(null != addTabPageParameters)
						{
							if(addTabPageParameters.Length == 6)
							{
								Dictionary<string, Dictionary<string, IParametersManagerPort>> attributeProvidersOrdereByOwners = addTabPageParameters[5] as Dictionary<string, Dictionary<string, IParametersManagerPort>>;

								foreach(KeyValuePair<string, Dictionary<string, IParametersManagerPort>> providersByOwner in attributeProvidersOrdereByOwners)
								{
									foreach(KeyValuePair<string, IParametersManagerPort> providerEntry in providersByOwner.Value)
									{
										AddAttributeProvider(providersByOwner.Key, providerEntry.Value);
									}
								}

								AddTabPage((string)addTabPageParameters[0], (string)addTabPageParameters[2], (string)addTabPageParameters[3], (string)addTabPageParameters[4], (string)addTabPageParameters[1], -1, true, "");
							}
						}

						break;
					}

					// Expects owner id and tab id; removes that tab and then all providers of the
					// owner, while the owner entry stays in tabPageOwnersData.
					case "REMOVE_DEBUG_TAB_PAGE":
					{
						object[] removeTabPageParameters = propertyValue as object[];

						if(null != removeTabPageParameters)
						{
							if(removeTabPageParameters.Length == 2)
							{
								RemoveTabPage((string)removeTabPageParameters[0], (string)removeTabPageParameters[1]);								
								RemoveAttributeProviderOwner((string)removeTabPageParameters[0]);
							}
						}

						break;
					}
				}

				if(true == goToUpperLevel)
				{
					base.SetPropertyValue(propertyName, propertyValue);
				}
			}
		}
		#endregion

		#region IServiceOwner Members
		/// <summary>
		/// Nothing is held that needs releasing when the service processor goes away.
		/// </summary>
		public void OnServiceProcessorRelease()
		{
		}

		/// <summary>
		/// Delegates to the panel container owner when it implements IServiceProvider, and returns
		/// null otherwise.
		/// </summary>
		public object GetServiceProvider(Type type)
		{
			return (PanelContainerOwner as IServiceProvider)?.GetService(type);
		}

		/// <summary>
		/// Returns an empty array for any service id; the registered services do their work through
		/// their own DoExecute.
		/// </summary>
		public object[] OnServiceExecute(string serviceId, params object[] arguments)
		{
			switch(serviceId)
			{
				default	:
				{
					return new object[0];
				}
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Disposes the designer component container before the base class disposes the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Two rows: the status panel in a fixed 26-pixel row 0, and the tab control filling row 1.
		/// The tab control's ItemSize width of 0 is replaced by the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new GUILibraryInterfaces.DialogBox.TableLayoutPanelAdv();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.synchronizationStatusPanel1 = new DeviceViewSynchronizationStatusPanel.SynchronizationStatusPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoScroll = true;
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.tabControl, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.synchronizationStatusPanel1, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(835, 500);
			this.tableLayoutPanel1.TabIndex = 2;
			// 
			// tabControl
			// 
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.ItemSize = new System.Drawing.Size(0, 28);
			this.tabControl.Location = new System.Drawing.Point(3, 29);
			this.tabControl.MinimumSize = new System.Drawing.Size(200, 100);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(829, 468);
			this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabControl.TabIndex = 0;
			// 
			// synchronizationStatusPanel1
			// 
			this.synchronizationStatusPanel1.AutoSize = true;
			this.synchronizationStatusPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.synchronizationStatusPanel1.BackColor = System.Drawing.SystemColors.Control;
			this.synchronizationStatusPanel1.CanBeClosed = true;
			this.synchronizationStatusPanel1.DisplayWarningBeforeClosing = false;
			this.synchronizationStatusPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.synchronizationStatusPanel1.Location = new System.Drawing.Point(3, 0);
			this.synchronizationStatusPanel1.Margin = new System.Windows.Forms.Padding(3, 0, 6, 0);
			this.synchronizationStatusPanel1.MinimumSize = new System.Drawing.Size(0, 28);
			this.synchronizationStatusPanel1.Name = "synchronizationStatusPanel1";
			this.synchronizationStatusPanel1.PanelContainerOwner = null;
			this.synchronizationStatusPanel1.PropertyObjectType = null;
			this.synchronizationStatusPanel1.PSBackColor.AttributeName = "";
			this.synchronizationStatusPanel1.PSBackColor.AttributeType = "";
			this.synchronizationStatusPanel1.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
			this.synchronizationStatusPanel1.PSVisible.AttributeName = "";
			this.synchronizationStatusPanel1.PSVisible.AttributeType = "";
			this.synchronizationStatusPanel1.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
			this.synchronizationStatusPanel1.PSWidgetIdentifer.AttributeName = "";
			this.synchronizationStatusPanel1.PSWidgetIdentifer.AttributeType = "";
			this.synchronizationStatusPanel1.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
			this.synchronizationStatusPanel1.Size = new System.Drawing.Size(826, 28);
			this.synchronizationStatusPanel1.TabIndex = 1;
			// 
			// TabsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanel1);
			this.MinimumSize = new System.Drawing.Size(300, 100);
			this.Name = "TabsPanel";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
			this.Size = new System.Drawing.Size(835, 500);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region TabPageOwnerDataFinder
		/// <summary>
		/// Searches an owner list it shares with TabsPanel; the searched id is kept in a field for
		/// the predicate, so a finder serves one search at a time.
		/// </summary>
		class TabPageOwnerDataFinder
		{
			readonly List<TabPageOwnerData>	tabPageOwnersData = null;
			string							ownerToFind = null;

			public TabPageOwnerDataFinder(List<TabPageOwnerData> myTabPageOwners)
			{
				tabPageOwnersData = myTabPageOwners;
			}

			/// <summary>
			/// Returns the list index of the first owner whose id equals the given one, or -1 when
			/// none does.
			/// </summary>
			public int FindOwnerIndex(string theSearchedOwner)
			{
				ownerToFind = theSearchedOwner;
				return tabPageOwnersData.FindIndex(HasOwner);
			}

			public TabPageOwnerData FindOwnerData(string theSearchedOwnerId)
			{
				TabPageOwnerData tabPageOwnerData = null;
				int index = FindOwnerIndex(theSearchedOwnerId);

				if(-1 != index)
				{
					tabPageOwnerData = tabPageOwnersData[index];
				}

				return tabPageOwnerData;
			}

			bool HasOwner(TabPageOwnerData tabPageOwnerData)
			{
				// Compares with string.Equals, so owner ids match case-sensitively and character
				// for character.
				return tabPageOwnerData.Id.Equals(ownerToFind);
			}
		}
		#endregion

		#region TabPageOwnerData
		/// <summary>
		/// One owner's tabs in insertion order; TabsPanel adds and removes descriptors directly
		/// through the exposed list.
		/// </summary>
		class TabPageOwnerData
		{
			readonly string					id = null;
			readonly List<TabDescriptor>	tabDescriptors = new List<TabDescriptor>();

			public TabPageOwnerData(string myId)
			{
				id = myId;
			}

			public string Id
			{
				get
				{
					return id;
				}
			}

			public List<TabDescriptor> TabDescriptors
			{
				get
				{
					return tabDescriptors;
				}
			}
		}
		#endregion

		#region TabDescriptorFinder
		/// <summary>
		/// Same pattern as the owner finder: the search key is stored in a field and then used by
		/// the List.FindIndex predicate.
		/// </summary>
		class TabDescriptorFinder
		{
			ReferencedPanelContainer		panelToFind = null;
			string							idToFind = null;

			public TabDescriptorFinder()
			{
			}

			public int FindTabIndex(List<TabDescriptor> tabDescriptors, ReferencedPanelContainer theSearchedPanel)
			{
				panelToFind = theSearchedPanel;
				return tabDescriptors.FindIndex(HasPanel);
			}

			public int FindTabIndex(List<TabDescriptor> tabDescriptors, string theSearchedId)
			{
				idToFind = theSearchedId;
				return tabDescriptors.FindIndex(HasId);
			}

			/// <summary>
			/// Returns the descriptor with the given id, or null when the list has none.
			/// </summary>
			public TabDescriptor FindTabDescriptor(List<TabDescriptor> tabDescriptors, string theSearchedId)
			{
				TabDescriptor tabDescriptor = null;
				int tabDescriptorIndex = FindTabIndex(tabDescriptors, theSearchedId);

				if(-1 != tabDescriptorIndex)
				{
					tabDescriptor = tabDescriptors[tabDescriptorIndex];
				}

				return tabDescriptor;
			}

			bool HasPanel(TabDescriptor tabDescriptor)
			{
				return tabDescriptor.MyTabPage.Controls.Contains(panelToFind);
			}

			bool HasId(TabDescriptor tabDescriptor)
			{
				return tabDescriptor.MyId.Equals(idToFind);
			}
		}
		#endregion

		#region TabDescriptor
		/// <summary>
		/// One tab: owns the TabPage that holds the panel container and keeps its text and image in
		/// step with attribute changes; descriptors sort by tab order.
		/// </summary>
		class TabDescriptor : IComparable<TabDescriptor>
		{
		    /// <summary>
		    /// Joins owner id, tab id and bitmap attribute id into the image key used in the shared
		    /// image list.
		    /// </summary>
		    private const string _ImageIdSeparator = "|";

		    /// <summary>
		    /// Raised after a title change or parent change; TabsPanel subscribes UpdateTabItemSize
		    /// while the page is in the tab control.
		    /// </summary>
		    public event OnTitleChangedDelegate OnTitleChanged;
		    /// <summary>
		    /// Position requested for the tab; -1 means the page is appended.
		    /// </summary>
		    int tabOrder = 0;

			public interface ITools
			{
				void AddImage(string imageId, string relativeFilePath);
				void RemoveImage(string imageId);
			}
			readonly ITools								tools = null;
			readonly TabPageOwnerData					owner = null;
			readonly string								id = null;
			readonly IAttribute							titleAttribute = null;
			readonly IAttribute							bitmapAttribute = null;
			readonly ReferencedPanelContainer			userPanel = null;
			readonly TabPage							tabPage = null;
			
			/// <summary>
			/// True when the page is in the tab control, or will be placed there once the control
			/// becomes ready.
			/// </summary>
			bool								isUsed = false;


			/// <summary>
			/// The title attribute is required, since its value is read before subscribing; the
			/// bitmap attribute may be null. The help context is copied into the page's Tag for the
			/// help handler.
			/// </summary>
			public TabDescriptor(TabPageOwnerData myOwner,
								     string myId,
									 IAttribute myTitleAttribute,
									 IAttribute myBitmapAttribute,
									 ReferencedPanelContainer myPanel,
									 ITools myTools,
                                     int tabOder,
                                     bool visible,
                                     string helpContext)
			{
				owner = myOwner;
				id = myId;
				titleAttribute = myTitleAttribute;
				bitmapAttribute = myBitmapAttribute;
				userPanel = myPanel;
				tools = myTools;
                tabOrder = tabOder;
                Visbile = visible;
                HelpContext = helpContext;

				tabPage = new TabPage();
			    tabPage.Tag = helpContext;
				tabPage.UseVisualStyleBackColor = true;
				userPanel.Dock = DockStyle.Fill;
				tabPage.Controls.Add(userPanel);

				//Add the attribute value listener
				UpdateTitle();
				UpdateBitmap();

				titleAttribute.ValueChanged += TitleValueChanged;
				tabPage.ParentChanged += TabPageParentChanged;
				if(bitmapAttribute != null)
				{
					bitmapAttribute.ValueChanged += BitmapValueChanged;
				}
			}

			/// <summary>
			/// Removes the tab's image from the shared list and unsubscribes from attribute and
			/// parent changes; the page itself is neither removed nor disposed here.
			/// </summary>
			public void Release()
			{
				if(bitmapAttribute != null)
				{
					tools.RemoveImage(tabPage.ImageKey);
				}
				titleAttribute.ValueChanged -= TitleValueChanged;
				tabPage.ParentChanged -= TabPageParentChanged;
				if(bitmapAttribute != null)
				{
					bitmapAttribute.ValueChanged -= BitmapValueChanged;
				}
			}

			public ReferencedPanelContainer ReferencedPanelContainer
			{
				get
				{
					return userPanel;
				}
			}

			/// <summary>
			/// Copies the attribute's string value into the tab text, then signals the change so
			/// that tab widths are measured again.
			/// </summary>
			void UpdateTitle()
			{
				tabPage.Text = titleAttribute.AsString();
				if (OnTitleChanged != null)
				    OnTitleChanged();
			}

			/// <summary>
			/// A non-empty path loads the image under a key built from owner, tab and attribute
			/// ids, for example owner "O", tab "T" and attribute "Icon" give "O|T|Icon", replacing
			/// any earlier image with that key. An empty path removes the current image.
			/// </summary>
			void UpdateBitmap()
			{
				if(bitmapAttribute != null)
				{
					string imageId = owner.Id + _ImageIdSeparator + id + _ImageIdSeparator + bitmapAttribute.Id;
					string path = bitmapAttribute.AsString();

					if(false == string.IsNullOrEmpty(path))
					{
						tools.AddImage(imageId, path);
						tabPage.ImageKey = imageId;
					}
					else
					{

						if(false == string.IsNullOrEmpty(tabPage.ImageKey))
						{
							tools.RemoveImage(tabPage.ImageKey);
						}
						tabPage.ImageKey = null;
					}
				}
				else
				{
					tabPage.ImageKey = null;
				}
			}

			void TitleValueChanged(object sender, IAttribute attribute)
			{
				UpdateTitle();
			}

			void BitmapValueChanged(object sender, IAttribute attribute)
			{
				UpdateBitmap();
			}

			/// <summary>
			/// Reapplies the image and signals a size change when the page moves in or out of a
			/// parent.
			/// </summary>
			void TabPageParentChanged(object sender, EventArgs eventArgs)
			{
				UpdateBitmap();

			    if(OnTitleChanged != null)   
                    OnTitleChanged();
			       
			}

            /// <summary>
            /// Orders by tab order ascending, so descriptors with -1 sort before those with an
            /// explicit position.
            /// </summary>
            public int CompareTo(TabDescriptor other)
            {
                return MyTabOrder.CompareTo(other.MyTabOrder);
            }

			public TabPage MyTabPage
			{
				get 
				{ 
					return tabPage; 
				}
			}

			public string MyTitle
			{
				get 
				{ 
					return titleAttribute.AsString(); 
				}
			}

			public string MyId
			{
				get 
				{ 
					return id; 
				}
			}

			public bool IsUsed
			{
				get 
				{ 
					return isUsed; 
				}
				set 
				{ 
					isUsed = value; 
				}
			}

			/// <summary>
			/// Reads the bitmap attribute, so this property needs a descriptor created with one.
			/// </summary>
			public string MyBitmapAttribute
			{
				get 
				{ 
					return bitmapAttribute.AsString(); 
				}
			}

			public TabPageOwnerData MyOwner
			{
				get 
				{ 
					return owner; 
				}
			}

			public int MyTabOrder
            {
                get
                {
                    return tabOrder;
                }
                set
                {
                    tabOrder = value;                
                }
            }

            /// <summary>
            /// Last visibility requested through AddTabPage or ChangeVisibilityOfTabPage;
            /// ShowTabPage does not change it.
            /// </summary>
            public bool Visbile { get; set; }
            public string HelpContext { get; set; }
		}
		#endregion

		#region TabDescriptorTools
		/// <summary>
		/// Resolves image paths through the kernel and maintains the shared image list; the list is
		/// set in the TabsPanel constructor, and the kernel must be set before a descriptor with a
		/// bitmap loads its image.
		/// </summary>
		class TabDescriptorTools : TabDescriptor.ITools
		{
			const string	_FunctionNameAddImage = "AddImage";
			const string	_ErrorMsgImageFileDoesNotExist = "{0}-{1} : can not find the image file \"{2}\" for image id \"{3}\".";

			IKernel kernel = null;
			ImageList imageList = null;

			public TabDescriptorTools()
			{
			}

			public IKernel MyKernel
			{
				get
				{
					return kernel;
				}
				set
				{
					kernel = value;
				}
			}

			public ImageList MyImageList
			{
				get
				{
					return imageList;
				}
				set
				{
					imageList = value;
				}
			}

			/// <summary>
			/// Resolves the relative path against the kernel's data path; an existing key is
			/// replaced with the new image, and a missing file is reported through Debug.Fail and
			/// leaves the list unchanged.
			/// </summary>
			public void AddImage(string imageId, string relativeFilePath)
			{
				string path = kernel.GetFullAbsoluteDataPath(null, relativeFilePath);

				if(true == System.IO.File.Exists(path))
				{
					Image image = Image.FromFile(path);

					if(true == imageList.Images.ContainsKey(imageId))
					{
						imageList.Images.RemoveByKey(imageId);
					}

					imageList.Images.Add(imageId, image);
				}
				else
				{
					Debug.Fail(string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgImageFileDoesNotExist, this.GetType().FullName, _FunctionNameAddImage, path, imageId));
				}
			}

			/// <summary>
			/// Removing an unknown key is ignored.
			/// </summary>
			public void RemoveImage(string imageId)
			{
				bool contains = imageList.Images.ContainsKey(imageId);

				if(true == contains)
				{
					imageList.Images.RemoveByKey(imageId);
				}
			}
		}
		#endregion

		#region TabsPanelService
		/// <summary>
		/// Base of the eleven services. DoExecute runs LaunchService directly on the UI thread or
		/// posts it from another thread, and in both cases returns an empty array, so callers
		/// receive no result from the operation.
		/// </summary>
		public abstract class TabsPanelService : SynchronousService
		{
			delegate object[] LaunchServiceDeg(object[] arguments);

			readonly TabsPanel tabsPanel = null;

			protected TabsPanelService(string serviceId, TabsPanel myTabsPanel) : base(serviceId, myTabsPanel)
			{
				tabsPanel = myTabsPanel;
			}

			public TabsPanel MyTabsPanel
			{
				get 
				{ 
					return tabsPanel; 
				}			
			}

			protected override object[] DoExecute(params object[] arguments)
			{
				if(true == MyTabsPanel.InvokeRequired)
				{
					LaunchServiceDeg launchServiceDeg = new LaunchServiceDeg(LaunchService);
					// The argument array is wrapped in a one-element array so that BeginInvoke
					// passes it as the delegate's single parameter instead of spreading its
					// elements.
					MyTabsPanel.BeginInvoke(launchServiceDeg, new object[] { arguments });
				}
				else
				{
					LaunchService(arguments);
				}

				return new object[0];
			}

			/// <summary>
			/// Receives the caller's arguments and performs the operation on the UI thread; its
			/// return value is discarded by DoExecute.
			/// </summary>
			protected abstract object[] LaunchService(object[] data);
		}
		#endregion
		
		#region AddAttributeProviderService
		/// <summary>
		/// Arguments: owner id and the provider to register under it.
		/// </summary>
		public class AddAttributeProviderService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.AddAttributeProvider";

			/// <summary>
			/// Enum values give argument positions, and Count gives the expected array length
			/// checked in LaunchService.
			/// </summary>
			public enum ServiceArgs : int
			{
				OwnerId = 0,
				AttributeProvider = 1,

				Count = 2
			}

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			const string _ParameterNameAttributeProvider = "attributeProvider";
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public AddAttributeProviderService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
				Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
				Debug.Assert(arguments[(int)ServiceArgs.AttributeProvider] is IParametersManagerPort, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameAttributeProvider));
				IParametersManagerPort attributeProvider = (IParametersManagerPort)arguments[(int)ServiceArgs.AttributeProvider];

				MyTabsPanel.AddAttributeProvider(ownerId, attributeProvider);

				return new object[0];
			}
		}
		#endregion
		
		#region RemoveAttributeProviderService
		/// <summary>
		/// Arguments: owner id and the provider whose PMId is removed from that owner.
		/// </summary>
		class RemoveAttributeProviderService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.RemoveAttributeProvider";

			public enum ServiceArgs : int
			{
				OwnerId = 0,
				AttributeProvider = 1,

				Count = 2
			}

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			const string _ParameterNameAttributeProvider = "attributeProvider";
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public RemoveAttributeProviderService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
				Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
				Debug.Assert(arguments[(int)ServiceArgs.AttributeProvider] is IParametersManagerPort, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameAttributeProvider));
				IParametersManagerPort attributeProvider = (IParametersManagerPort)arguments[(int)ServiceArgs.AttributeProvider];

				MyTabsPanel.RemoveAttributeProvider(ownerId, attributeProvider);

				return new object[0];
			}
		}
		#endregion
		
		#region RemoveOwnerAttributeProvidersService
		/// <summary>
		/// Argument: the owner whose providers are all removed.
		/// </summary>
		class RemoveOwnerAttributeProvidersService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.RemoveOwnerAttributeProviders";

			public enum ServiceArgs : int
			{
				OwnerId = 0,

				Count = 1
			}

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public RemoveOwnerAttributeProvidersService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
				Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
				
				MyTabsPanel.RemoveAttributeProviderOwner(ownerId);

				return new object[0];
			}
		}
		#endregion
		
		#region AddTabPagesFromBufferService
		/// <summary>
		/// Arguments: owner id and the XML tab list buffer, parsed and validated by
		/// AddTabPagesFromBuffer.
		/// </summary>
		class AddTabPagesFromBufferService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.AddTabsFromBuffer";

			public enum ServiceArgs : int
			{
				OwnerId = 0,
				TabPageListBuffer = 1,
				
				Count = 2
			}

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			const string _ParameterNameMyTabPageListBuffer = "myTabPageListBuffer";
			const string _ParameterNameMyBitmapAttributeFullPath = "myBitmapAttributeFullPath";
			const string _ParameterNameMyPanelId = "myPanelId";
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public AddTabPagesFromBufferService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
				Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
				Debug.Assert(arguments[(int)ServiceArgs.TabPageListBuffer] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyTabPageListBuffer));
				string tabPageListBuffer = (string)arguments[(int)ServiceArgs.TabPageListBuffer];
				
				MyTabsPanel.AddTabPagesFromBuffer(ownerId, tabPageListBuffer);

				return new object[0];
			}
		}
		#endregion

		#region AddTabPageService
		/// <summary>
		/// Arguments: owner id, tab id, title path, bitmap path, panel id, and an optional tab
		/// order string; tabs added this way are visible and have an empty help context.
		/// </summary>
		class AddTabPageService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.AddTab";

            /// <summary>
            /// TabOrder lies past Count, so the tab order is read only from a seven-element array,
            /// at index 6.
            /// </summary>
            public enum ServiceArgs : int
            {
                OwnerId = 0,
                TabPageId = 1,
                TitleAttributeFullPath = 2,
                BitmapAttributeFullPath = 3,
                PanelId = 4,
                Count = 5,
                TabOrder = 6
            };

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			const string _ParameterNameMyTabPageId = "myTabPageId";
			const string _ParameterNameMyTitleAttributeFullPath = "myTitleAttributeFullPath";
			const string _ParameterNameMyBitmapAttributeFullPath = "myBitmapAttributeFullPath";
			const string _ParameterNameMyPanelId = "myPanelId";
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public AddTabPageService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
                Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
				Debug.Assert(arguments[(int)ServiceArgs.TabPageId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyTabPageId));
				string tabPageId = (string)arguments[(int)ServiceArgs.TabPageId];
				Debug.Assert(arguments[(int)ServiceArgs.TitleAttributeFullPath] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyTitleAttributeFullPath));
				string titleAttributeFullPath = (string)arguments[(int)ServiceArgs.TitleAttributeFullPath];
				Debug.Assert(arguments[(int)ServiceArgs.BitmapAttributeFullPath] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyBitmapAttributeFullPath));
				string bitmapAttributeFullPath = (string)arguments[(int)ServiceArgs.BitmapAttributeFullPath];
				Debug.Assert(arguments[(int)ServiceArgs.PanelId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyPanelId));
				string panelId = (string)arguments[(int)ServiceArgs.PanelId];

			    // The order must parse as a short; an absent or non-numeric string leaves -1,
			    // which appends the page.
			    short tabOrder = -1;
                if (arguments.Length == (int)ServiceArgs.TabOrder + 1) // tabOder is optinal            
                {
                    string tabOrderString = (string) arguments[(int)ServiceArgs.TabOrder];
                    if(!short.TryParse(tabOrderString, out tabOrder))
                        tabOrder = -1;
			    }

                MyTabsPanel.AddTabPage(ownerId, tabPageId, titleAttributeFullPath, bitmapAttributeFullPath, panelId, tabOrder, true, "");
                

				return new object[0];
			}
		}
		#endregion

		#region RemoveTabPageService
		/// <summary>
		/// Arguments: owner id and tab id of the tab to remove; the removal itself runs through
		/// RemoveTabPage.
		/// </summary>
		class RemoveTabPageService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.RemoveTab";

			public enum ServiceArgs : int
			{
				OwnerId = 0,
				TabPageId = 1,

				Count = 2
			}

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			const string _ParameterNameMyTabPageId = "myTabPageId";
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public RemoveTabPageService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
				Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
				Debug.Assert(arguments[(int)ServiceArgs.TabPageId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyTabPageId));
				string tabPageId = (string)arguments[(int)ServiceArgs.TabPageId];

				MyTabsPanel.RemoveTabPage(ownerId, tabPageId);

				return new object[0];
			}
		}
		#endregion

		#region RemoveTabPagesOwnerService
		/// <summary>
		/// Argument: the owner whose tabs and owner entry are removed.
		/// </summary>
		class RemoveTabPagesOwnerService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.RemoveTabsOwner";

			public enum ServiceArgs : int
			{
				OwnerId = 0,
				
				Count = 1
			}

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public RemoveTabPagesOwnerService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
				Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];

				MyTabsPanel.RemoveTabPageOwner(ownerId);

				return new object[0];
			}
		}
		#endregion

		#region ActivateTabPageService
		/// <summary>
		/// Arguments: owner id and tab id of the tab to select; unknown ids select the first page.
		/// </summary>
		class ActivateTabPageService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.ActivateTab";
			
			public enum ServiceArgs : int
			{
				OwnerId = 0,
				TabPageId = 1,

				Count = 2
			}

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			const string _ParameterNameMyTabPageId = "myTabPageId";
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public ActivateTabPageService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
				Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
				Debug.Assert(arguments[(int)ServiceArgs.TabPageId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyTabPageId));
				string tabPageId = (string)arguments[(int)ServiceArgs.TabPageId];

				MyTabsPanel.ActivateTabPage(ownerId, tabPageId);

				return new object[0];
			}
		}
		#endregion

		#region ShowTabPageService
		/// <summary>
		/// Arguments: owner id, tab id and a boolean that places or removes the page; hiding this
		/// way releases the tab's panel.
		/// </summary>
		class ShowTabPageService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.ShowTab";

			public enum ServiceArgs : int
			{
				OwnerId = 0,
				TabPageId = 1,
				ShowedState = 2,

				Count = 3
			}

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			const string _ParameterNameMyTabPageId = "myTabPageId";
			const string _ParameterNameShowedState = "showedState";
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public ShowTabPageService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
				Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
				Debug.Assert(arguments[(int)ServiceArgs.TabPageId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyTabPageId));
				string tabPageId = (string)arguments[(int)ServiceArgs.TabPageId];
				Debug.Assert(arguments[(int)ServiceArgs.ShowedState] is bool, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameShowedState));
				bool state = (bool)arguments[(int)ServiceArgs.ShowedState];

				MyTabsPanel.ShowTabPage(ownerId, tabPageId, state);

				return new object[0];
			}
		}
		#endregion

        #region ChangeVisibilityOfTabService
        /// <summary>
        /// Arguments: owner id, tab id and a boolean stored as the descriptor's visibility before
        /// the page is placed or detached.
        /// </summary>
        class ChangeVisibilityOfTabService: TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.ChangeVisibilityOfTab";

            public enum ServiceArgs : int
            {
                OwnerId = 0,
                TabPageId = 1,
                Visible = 2,

                Count = 3
            }

            const string _FunctionNameDoExecute = "DoExecute";
            const string _ParameterNameMyOwnerId = "myOwnerId";
            const string _ParameterNameMyTabPageId = "myTabPageId";
            const string _ParameterNameShowedState = "visible";
            const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
            const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

            public ChangeVisibilityOfTabService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;
                Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
                Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
                string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
                Debug.Assert(arguments[(int)ServiceArgs.TabPageId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyTabPageId));
                string tabPageId = (string)arguments[(int)ServiceArgs.TabPageId];
                Debug.Assert(arguments[(int)ServiceArgs.Visible] is bool, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, "visible"));
                bool state = (bool)arguments[(int)ServiceArgs.Visible];

                MyTabsPanel.ChangeVisibilityOfTabPage(ownerId, tabPageId, state);

                return new object[0];
            }
        }
#endregion

		#region EnableTabPageService
		/// <summary>
		/// Arguments: owner id, tab id and the enabled state applied to the tab's page.
		/// </summary>
		class EnableTabPageService : TabsPanelService
		{
			public const string _ServiceId = "DeviceView.TabsPanel.EnableTab";
			
			public enum ServiceArgs : int
			{
				OwnerId = 0,
				TabPageId = 1,
				EnabledState = 2,

				Count = 3
			}

			const string _FunctionNameDoExecute = "DoExecute";
			const string _ParameterNameMyOwnerId = "myOwnerId";
			const string _ParameterNameMyTabPageId = "myTabPageId";
			const string _ParameterNameEnabledState = "enabledState";
			const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
			const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

			public EnableTabPageService(TabsPanel myTabsPanel) : base(_ServiceId, myTabsPanel)
			{
			}

			protected override object[] LaunchService(object[] data)
			{
				object[] arguments = data;
				Debug.Assert(((int)ServiceArgs.Count) == arguments.Length, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParametersCount, base.GetType().FullName, _FunctionNameDoExecute, arguments.Length, ((int)ServiceArgs.Count)));
				Debug.Assert(arguments[(int)ServiceArgs.OwnerId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyOwnerId));
				string ownerId = (string)arguments[(int)ServiceArgs.OwnerId];
				Debug.Assert(arguments[(int)ServiceArgs.TabPageId] is string, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameMyTabPageId));
				string tabPageId = (string)arguments[(int)ServiceArgs.TabPageId];
				Debug.Assert(arguments[(int)ServiceArgs.EnabledState] is bool, string.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgBadParameterType, base.GetType().FullName, _FunctionNameDoExecute, _ParameterNameEnabledState));
				bool state = (bool)arguments[(int)ServiceArgs.EnabledState];

				MyTabsPanel.EnableTabPage(ownerId, tabPageId, state);

				return new object[0];
			}
		}
		#endregion
	}
}
