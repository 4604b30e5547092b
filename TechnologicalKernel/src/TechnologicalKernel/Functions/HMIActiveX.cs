using System;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Xml;
using System.Collections.Generic;

using Jigfdt.Fdt100;
using ZallanexElectric.Cet.FrameDtm;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using TechnologicalKernel.DtmCore;
using TechnologicalKernel.Shared;

namespace TechnologicalKernel.Functions
{
    [
        ComVisible(true),
    ]
    public partial class HMIActiveX : UserControl, IDtmActiveXControl, IScreenContainer, ICetDtmActiveX, ICetPropertyServer, ICetEventable
    {
        public HMIActiveX()
        {
            InitializeComponent();
            Dock = System.Windows.Forms.DockStyle.Fill;
            Size = new System.Drawing.Size(width, height);
            // to mask aution point on real HMI screen
            MinimumSize = new System.Drawing.Size(width, height);
            Debug.WriteLine("SHG::HMIActiveX::CurrentUICulture.LCID=" + Thread.CurrentThread.CurrentUICulture.LCID);
        }

        // for debugging purpose (copy hmimanager, mondialogic and mondialogic_NEW from the  asesmbly to d:\temp)
        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            System.Reflection.Assembly result = null;

            if (false == String.IsNullOrEmpty(args.Name))
            {
                if (args.Name.Split(new char[] { ',' }).Length > 0)
                {
                    // Check in debugging location D:\temp\Nano3Dtm assembly has been copied by nano3dtm\NetDTM\Nano3_FdtWrapper\Tasks\CopyResolveAssemblies.target
                    string assemblyFile = @"d:\Temp\Nano3Dtm\" + args.Name.Split(new char[] { ',' })[0] + ".dll";
                    bool assemblyExists = System.IO.File.Exists(assemblyFile);
                    if (assemblyExists)
                    {
                        result = System.Reflection.Assembly.LoadFrom(assemblyFile);
                    }

                }
            }

            return result;
        }

        #region DESIGNER GENERATED CODE
        // NOTE 1: Due to graphics update some designer generated piece of code has to be replaced by manually updated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HMIActiveX
            // 
            this.MinimumSize = new System.Drawing.Size(150, 150);
            this.Name = "HMIActiveX";
            this.Size = new System.Drawing.Size(50, 50);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// These statics are shared by every instance and are read only by the constructor. They
        /// must be set before a control is created.
        /// </summary>
        public static int width = 500; // default width, to make following code compile. This parameter has to be changed externally.
        public static int height = 500; // default height, to make followign code compile. This parameter has to be changed externally.

        // Constant used in implementation ICetDtmActiveA
        const string SHOW_AREA_PROPERTY = "ShowArea";
        const string WIZARD_BUTTON_PRESSED_EVENT = "ButtonPressed";
        Dictionary<string, string> activeXPresenterProperties =
            new Dictionary<string, string>() 
                { { WIZARD_BUTTON_PRESSED_EVENT, "EVENT" },
                  { SHOW_AREA_PROPERTY, "PROPERTY" }
                };
        // ******* Below is implementation for ICetDtmActiveX    
        public string InvokeId { get { return internalInvokeId; } }



        bool isBaseDtmView = false;

        HMIFunctionCall hmiFunctionCall;

        /// <summary>
        /// Initializes the ActiveX with gien invokeId and functionCall
        /// DTM can be either base DTM implementing IDTMFunctionsSchema1 interface
        /// or remote JIGFDT DTM implemeting IRemoteDTMFunctions interface (in this case only ModalEdit function will be supported)
        /// </summary>
        public bool Init(string invokeId, string functionCall, IDtm dtm)
        {
            Debug.WriteLine("HMIActiveX:Init 1 Start...");
            Debug.WriteLine("Thread id = " + Thread.CurrentThread.ManagedThreadId);
            bool result = false;
            if (null != dtm)
            {
                IHMIEntryPoint hmiEntryPoint = null;
                IScreenProvider screenProvider = null;
                try
                {

                    dtmDevice = dtm;

                    hmiEntryPoint = (IHMIEntryPoint)dtm;
                    Debug.WriteLine("HMIActiveX: cast hmiEntryPoint OK : " + hmiEntryPoint);
                    screenProvider = hmiEntryPoint.GetScreenProvider();
                    Debug.WriteLine("HMIActiveX: cast provider OK : " + screenProvider);

                    // Retrieve Messaging
                    dtmUIMessaging = new IDTMUIMessaging.ApartmentUiMessaging((IDTMUIMessaging.IDtmUiMessaging)dtm);

                    // The minimum size set in the constructor is cleared once a DTM is bound, so
                    // the frame can shrink the control and its scroll area.
                    this.MinimumSize = new Size(0, 0);
                    this.AutoScrollMinSize = new Size(0, 0);

                    result = this.Init(invokeId, functionCall, screenProvider);
                }
                catch (Exception ex)
                {
                    // Any failure while casting or loading leaves result false. dtmDevice may
                    // already be set by then.
                    Debug.Assert(false, "ERROR: HMIActiveX:Init() Failed : " + Shared.CommonTools.GetExceptionMessage(ex));
                }

                Debug.WriteLine("HMIActiveX:Init 1 End.");
            }

            return result;
        }


        /// <summary>
        /// Initializes the ActiveX with provided invokeId and functionCall
        /// ScreenProvider object defines implementation of business logic used by GUI
        /// </summary>
        private bool Init(string invokeId, string functionCall, IScreenProvider provider)
        {
            Debug.WriteLine("HMIActiveX:Init 2 Start...");
            bool result = false;
            Debug.Assert(this.Controls.Count == 0);
            Debug.WriteLine("Thread id = " + Thread.CurrentThread.ManagedThreadId);
            this.SuspendLayout();

            internalInvokeId = invokeId;
            hmiFunctionCall = DecodeFunctionCall(functionCall);
            screenProvider = provider;

            Control screenToDisplay = null;

            akuiMessaging = new COMConvertor(dtmUIMessaging);

            // HMI_PLUGINS
            string assemblyToLoad = this.ResolveNameToLoad();
            string className = "";


            System.Reflection.Assembly assemblyRef = System.Reflection.Assembly.Load(assemblyToLoad);
            if (null != assemblyRef)
            {
                className = assemblyRef.GetType("HMIManager.Manager.HMIManager").FullName;
                // The HMIManager constructor takes the messaging wrapper as its only argument. The
                // type must have a constructor that matches this one-element array.
                iHmiManager = (IPanelLoader)assemblyRef.CreateInstance(className,
                    false, System.Reflection.BindingFlags.Default, null,
                    new IAKUIMessaging[] { akuiMessaging }, null, null);

                // call SetHelpFilter once
                if ((!((DtmWrapper)dtmDevice).HelpFilterSet) && (false == isBaseDtmView))
                {
                    iHmiManager.SetHelpFilter();
                    isBaseDtmView = true;
                    ((DtmWrapper)dtmDevice).HelpFilterSet = true;
                }
                // The screen manager returns the screen for this function call. A null result
                // makes Init fail without adding anything to Controls.
                screenToDisplay = (Control)iHmiManager.RetreiveUseOfScreen(functionCall);
            }

            DateTime now = DateTime.Now;
            Debug.WriteLine("Duration : Panel is available at" + now.ToLongTimeString() + ":" + now.Millisecond);


            // Display the screen in the FDT frame
            if (null != screenToDisplay)
            {
                // The control takes the screen's own size, so the static defaults no longer limit
                // it once a screen is shown.
                this.Size = screenToDisplay.Size;
                embeddedScreen = screenToDisplay;

                // Subscribe to presenter at IODD screen level before displaying embedded screen.
                // This should ensure subscription are done before any SetPresenterProperty
                SubscribeActiveXPresenterCETProperties(hmiFunctionCall.functionId);

                Control control = embeddedScreen;
                control.Dock = System.Windows.Forms.DockStyle.Fill;
                this.Controls.Add(control);
                control.SuspendLayout();
                ((IScreen)embeddedScreen).Display(this, hmiFunctionCall.operationPhase);
                control.ResumeLayout();
                control.PerformLayout();

                result = true;

                this.ResumeLayout(false);
                this.PerformLayout();
            }
            else
            {
                Debug.WriteLine("HMIActiveX:Init failed " + functionCall);
            }

            Debug.WriteLine("HMIActiveX:Init 2 End.");
            return result;
        }


        private string ResolveNameToLoad()
        {
            // HMI_PLUGINS
            // Non alias solution
            string hmiManagerAssemblyName = Type.GetType("HMIManager.Manager.HMIManager, HMIManager").Assembly.FullName;

            string fullName = hmiManagerAssemblyName;

            string[] subString = hmiManagerAssemblyName.Split(new string[] { ", " }, StringSplitOptions.None);
            if (subString.Length == 4)
            {
                fullName = "";
                fullName += subString[0] + ", ";
                // Threre is a need to resolove Architecturelayer to match with CS-DTM-NANO3<dton software
                // This will cause a trouble in KITE version
                string resolvedName = System.Reflection.Assembly.GetExecutingAssembly().FullName.Split(new string[] { ", " }, StringSplitOptions.None)[1];
                fullName += resolvedName + ", ";
                fullName += subString[2] + ", ";
                fullName += subString[3];
            }
            return fullName;
        }


        /// <summary>
        /// decipher functionCall into a HMIFunctionCall object
        /// </summary>
        public HMIFunctionCall DecodeFunctionCall(string fdtFunctionCall)
        {
            Debug.WriteLine("HMIActiveX:DecodeFunctionCall ( fdtFunctionCall=" + fdtFunctionCall);

            // Only the first FDTFunctionCall element is read. If it is missing, both the function
            // id and the operation phase stay null.
            XmlReader xmlReader = Shared.CommonTools.CreateXmlReader(fdtFunctionCall, true, true, true, new string[0]);
            // Look for name
            string functionId = null;
            string operationPhase = null;
            while (xmlReader.Read())
            {
                string name = xmlReader.Name;

                if (name == "FDTFunctionCall")
                {
                    // Each attribute is looked up in its own schema namespace. An attribute with
                    // no namespace is not found.
                    functionId = xmlReader.GetAttribute("functionId", "x-schema:DTMFunctionsSchema.xml");
                    operationPhase = xmlReader.GetAttribute("operationPhase", "x-schema:FDTOperationPhaseSchema.xml");
                    break;
                }
            }

            Debug.WriteLine("HMIActiveX:DecodeFunctionCall End");
            return new HMIFunctionCall(functionId, operationPhase);
        }


        // To be sure that prepareToRelease will be called once
        bool _prepareToReleaseCalled = false;
        /// <summary>
        /// Method implementation of ICetDtmActiveX interface.
        /// This function tells prepare the control to end the interaction which are triggered in other functions.
        /// </summary>
        /// <returns>True of HMI screen can transition, else false.</returns>
        public bool PrepareToRelease()
        {
            Debug.WriteLine("HMIActiveX:PrepareToRelease Start...");
            bool result = false;
            // #BZ 16752 : Problem of synchronization between graphic code and DTM !
            // When DTM reload finish, InitScreen function is returned an activate the dialog to prevent busy because DTM is finished to init.
            // But in the same time DTM set radio button for device and that caused an error because of _releasing attribute of activeX 
            // corresponding at HMI was set to true before InitScreen ended.
            // ==> Sets _releasing at false and finish the InitScreen before set radio button in the corresponding screen...
            lock (prepareReleaseSyncObject)
            {
                // sets to true handle to prevent OnReadyToRelease call if dispose is called during PrepareToRelease
                _prepareToReleaseCalled = true;

                try
                {
                    // this function has to wait for ready to end confirmation from HMI libraries
                    // in case of IODD screens, releasing can be simplified (assuming that IODD itself has already been released)

                    if ((screenProvider != null) && (hmiFunctionCall != null) && (hmiFunctionCall.functionId == "0") && (!disposeCalled))
                    {
                        result = screenProvider.BeforeCloseHMI();
                        if (result == false)
                        {
                            _prepareToReleaseCalled = false;
                            return result;
                        }
                    }

                    // Get out from this screen by asking to switched to DTM summary.
                    if (embeddedScreen != null && embeddedScreen.InvokeRequired)
                    {
                        result = (bool)embeddedScreen.Invoke(new ReleasingDelegate(ReleaseScreen));
                    }
                    else
                    {
                        result = ReleaseScreen();
                    }

                    //CET: Unsubscribe
                    if (activeXPresenter != null)
                    {
                        ICetDtmCore cetDTM = dtmDevice as ICetDtmCore;
                        if (cetDTM != null)
                        {
                            try
                            {
                                // Unsubscribing is best effort. A failure here must not stop the
                                // release, so activeXPresenter is cleared whatever happens.
                                activeXPresenter.Unsubscribe(cetDTM.GetDtmID(), WIZARD_BUTTON_PRESSED_EVENT);
                            }
                            catch { }
                        }
                    }
                    activeXPresenter = null;
                }
                catch (Exception ex)
                {
                    Debug.Assert(false, "ERROR:HMIActiveX:PrepareToRelease() Failed : " + Shared.CommonTools.GetExceptionMessage(ex));
                }

                // A failed release resets the flag to false. Dispose can then retry
                // PrepareToRelease, and a later frame call is not blocked.
                _prepareToReleaseCalled = result;
                Debug.WriteLine("HMIActiveX:PrepareToRelease, End.  operationAccepted : " + result.ToString());
                return result;
            } //End of lock
        }


        /// <summary>
        /// This function tells the ActiveX to destroy any referenced that has been used to interact with the system.
        /// </summary>
        public void OnReadyToRelease()
        {
            Debug.WriteLine("HMIActiveX:OnReadyToRelease Start...");

            // iHmiManager is set only by a successful plugin load in Init. If Init never got that
            // far, this line throws.
            iHmiManager.Release();
            this.Controls.Clear();
            if (screenProvider != null)
            {
                screenProvider.OnHmiRelease(internalInvokeId);
                embeddedScreen = null;
            }

            // call RemoveHelpFilter for last view
            if (isBaseDtmView)
            {
                iHmiManager.RemoveHelpFilter();
                isBaseDtmView = false;
                ((DtmWrapper)dtmDevice).HelpFilterSet = false;
            }

            // dtmDevice is cleared only after the help-filter flag on it is reset, because that
            // step still casts dtmDevice.
            dtmDevice = null;
            if (akuiMessaging != null)
            {
                ((COMConvertor)akuiMessaging).Dispose();
                akuiMessaging = null;
            }

            Debug.WriteLine("HMIActiveX:OnReadyToRelease End.");
        }


        /// <summary>
        /// Releasing is normally initiated by the HMI as a response to outside commands and it works fine in normal cases.
        /// However, there is an exceptional case when it is wanted to end FDT session from the inside with command screenChanged.
        /// This passes commands to DTM through the screenProvider and in specific situation the ending of such session has to be initiated as
        /// a response to screen provider instruction.
        /// </summary>
        /// <remarks>Called from HMI ui thread.</remarks>
        public bool RequestToReleaseScreen()
        {
            // We ask the provider instead of doing it - provider can then instruct this object to release the panel.
            if (screenProvider != null)
            {
                return screenProvider.CloseHMI(this.InvokeId);
            }
            else
                return this.ReleaseScreen();
        }


        bool disposeCalled = false;
        /// <remarks>Note there is inconsistency that ReadyToRelease may be called also if dispose is called first and then PrepareToRelease called.</remarks>
        protected override void Dispose(bool disposing)
        {
            // Set before PrepareToRelease so that, if Dispose triggers it, it skips the provider's
            // BeforeCloseHMI veto and the release cannot be refused.
            disposeCalled = true;

            // to prevent OnReadyToRelease call if dispose is called during PrepareToRelease
            if (!_prepareToReleaseCalled)
            {
                // Dispose releases the screen only when no earlier PrepareToRelease call is still
                // marked as done. This keeps the release from running twice.
                PrepareToRelease();
            }

            // The provider is cleared after PrepareToRelease, because the release path above still
            // reads screenProvider.
            screenProvider = null;

            base.Dispose(disposing);
        }



        #region COM framework registration

        [ComRegisterFunction()]
        public static void ComRegister(Type t)
        {
            string strKey = "CLSID\\" + t.GUID.ToString("B");

            // OpenSubKey returns null if the CLSID key does not exist. This assumes the regular
            // COM registration has already created it.
            using (RegistryKey skey = Registry.ClassesRoot.OpenSubKey(strKey, true))
            {
                using (RegistryKey control = skey.CreateSubKey("Control"))
                {
                    control.Close();
                }

                using (RegistryKey miscStatus = skey.CreateSubKey("MiscStatus"))
                {
                    // The MiscStatus value is written as a decimal string, as required for OLE
                    // control registration.
                    miscStatus.SetValue("", "131457");
                }
                using (RegistryKey typeLib = skey.CreateSubKey("TypeLib"))
                {
                    Guid libid = Marshal.GetTypeLibGuidForAssembly(t.Assembly);
                    typeLib.SetValue("", libid.ToString("B"));
                }
                using (RegistryKey version = skey.CreateSubKey("Version"))
                {
                    System.Version ver = t.Assembly.GetName().Version;
                    string sVer = String.Format("{0}.{1}", ver.Major, ver.Minor);
                    // An assembly with no version would register as 0.0, so it is written as 1.0
                    // instead.
                    if (sVer == "0.0")
                        sVer = "1.0";
                    version.SetValue("", sVer);
                }
            }
        }

        [ComUnregisterFunction()]
        public static void ComUnregister(Type t)
        {
            string strKey = "CLSID\\" + t.GUID.ToString("B");
            // This removes the whole CLSID key, including the entries added by ComRegister.
            Registry.ClassesRoot.DeleteSubKeyTree(strKey);
        }
        #endregion

        #region CET interface implementation

        // Specific to HMIActiveX
        delegate bool ReleasingDelegate();
        #endregion

        #region CET interfaces

        /// <summary>
        /// Set CET properties from ActiveX presenter
        /// </summary>
        /// <remarks>Note: in this implementation, ActiveX presenter is the DTM itself.</remarks>
        private void SubscribeActiveXPresenterCETProperties(string functionId)
        {
            // This is a direct cast and throws if the DTM does not implement ICetDtmCore. The null
            // check below only covers a null dtmDevice.
            ICetDtmCore cetDTM = (ICetDtmCore)dtmDevice;
            bool subscribe = false;
            // Starts at a non-zero code, so any failure to get the presenter is treated as an
            // error.
            int cetRes = 7;
            if (cetDTM != null)
            {
                ICetFrame cetFrame = cetDTM.GetCetFrame();

                if (cetFrame != null)
                {
                    string propID;

                    string propertyList = null;
                    string propertyValue = null;
                    // Retreve HMI service implementation (FDT WIZARD or WIZARD\Calibration... etc) : Active X presenter
                    try
                    {
                        cetRes = cetFrame.GetActiveXPresenter(cetDTM.GetDtmID(), functionId, this, out propID, out activeXPresenter);
                        subscribe = true;
                    }
                    catch (Exception)
                    {
                        subscribe = false;
                    }

                    // A zero return code means success from the presenter.
                    if (subscribe && (cetRes == 0)  && (null != activeXPresenter))
                    {
                        // Retreive list of available properties for functionId (should be like ShowArea)
                        int result = activeXPresenter.GetProperty("PropertyList", out propertyList);

                        if (result == 0)
                        {
                            Debug.WriteLine("PropertyList = " + propertyList);

                            // For all available properties test if they are defined in the screen : activeXPresenterProperties
                            // and if the case initialize it with the value from the presenter and subscribe to it ...
                            foreach (KeyValuePair<string, string> pair in activeXPresenterProperties)
                            {
                                // Entries marked "PROPERTY" are read once and their current value
                                // is pushed to the screen. All other entries are events: the
                                // control subscribes to them and starts the screen with the value
                                // "true".
                                if (pair.Value == "PROPERTY")
                                {
                                    // Read the property
                                    result = activeXPresenter.GetProperty(pair.Key, out propertyValue);
                                    if (result == 0)
                                    {
                                        Debug.WriteLine(pair.Key + " = " + propertyValue);
                                        // Initialize the property in the embedded screen
                                        if (embeddedScreen as IScreen != null)
                                        {
                                            (embeddedScreen as IScreen).SetPresenterProperty("PROPERTY_READ", pair.Key, propertyValue);
                                        }
                                    }
                                }
                                else
                                {
                                    // Event : subscribte to is
                                    try
                                    {
                                        // A failure to subscribe is ignored, so the screen keeps
                                        // working without that event.
                                        result = activeXPresenter.Subscribe(cetDTM.GetDtmID(), pair.Key, this);
                                        propertyValue = "true";
                                        if (result == 0)
                                        {
                                            // Event are considered as input state : default = false -> subscribe default is false
                                            // Initialize property.
                                            if (embeddedScreen as IScreen != null)
                                            {
                                                (embeddedScreen as IScreen).SetPresenterProperty("PROPERTY_READ", pair.Key, propertyValue);
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.WriteLine("HMIActiveX:Init unable to retrieve activeX presenter (" + cetRes.ToString() + ")");
                    }
                    cetFrame = null;
                }
                else
                {
                    Debug.WriteLine("HMIActiveX:Init unable to retrieve ICetFrame");
                }
                cetDTM = null;
            }
            else
            {
                Debug.WriteLine("HMIActiveX:Init unable to cast to ICetDtmCore");
            }
        }

        // Not used in HMI context : calling GetProperty from presenter
        public int GetProperty(string propID, out string value)
        {
            value = null;
            ICetDtmCore cetDTM = dtmDevice as ICetDtmCore;
            if (cetDTM != null)
            {
                return cetDTM.GetProperty(propID, out value);
            }

            // A non-zero code is returned when the DTM does not implement ICetDtmCore. The same
            // applies in Subscribe and Unsubscribe below.
            return 4;
        }

        // Not used in HMI context : calling Subscribe from presenter
        public int Subscribe(string targetID, string propID, ICetEventable target)
        {
            ICetDtmCore cetDTM = dtmDevice as ICetDtmCore;
            if (cetDTM != null)
            {
                return cetDTM.Subscribe(targetID, propID, target);
            }

            return 4;
        }

        // Not used in HMI context : calling Unsubscribe from presenter
        public int Unsubscribe(string targetID, string propID)
        {
            ICetDtmCore cetDTM = dtmDevice as ICetDtmCore;
            if (cetDTM != null)
            {
                return cetDTM.Unsubscribe(targetID, propID);
            }

            return 4;
        }

        // Event from presenter
        public int Event(string sourceID, string eventID, string value)
        {
            // Only events listed in activeXPresenterProperties reach the screen. Every event
            // returns 0 whether or not it was forwarded.
            if (activeXPresenterProperties.ContainsKey(eventID))
            {
                if (embeddedScreen as IScreen != null)
                {
                    (embeddedScreen as IScreen).SetPresenterProperty("PROPERTY_CHANGED", eventID, value);
                }
            }
            return 0;
        }

        #endregion
        #region ATTRIBUTES
        // screen (fdt, eds)
        private Control embeddedScreen;
        // Keep for reloading
        private IDtm dtmDevice;
        private ICetFrameActiveXPresenter activeXPresenter;
        private IScreenProvider screenProvider;
        private string internalInvokeId;

        private IDTMUIMessaging.IDtmUiMessaging dtmUIMessaging;
        private IPanelLoader iHmiManager;
        private IAKUIMessaging akuiMessaging;

        private object prepareReleaseSyncObject = new object(); // Mutex about single call to prepareToRelease
        #endregion
        protected override System.Drawing.Point ScrollToControl(System.Windows.Forms.Control activeControl)
        {
            // Returning the current location prevents the panel from
            // scrolling to the active control when the panel loses and regains focus
            return this.DisplayRectangle.Location;
        }
    }
}
