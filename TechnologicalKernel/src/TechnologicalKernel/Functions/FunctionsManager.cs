/*
 * Links a host (FDT) container to the PS3 service layer for DTM functions. It converts FDT/DTM XML
 * to PS3 form and back through fdtDtmDataConvertor, runs named internal services through
 * servicesProvider, and turns PS3 events into callbacks on the container's IDtmEvents. Each
 * function call is recorded in invokeFunctionIds, so that a later FunctionFinished event can be
 * reported against the container's invoke id. Screen requests from the service layer arrive
 * through ExecuteExternalService and go to the container's ActiveX and dialog interfaces. Each
 * application window runs on its own thread with its own message loop and is kept in windows, so
 * ExitApplication and the Closing handler can find it, close it and join its thread.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;


using Jigfdt.Fdt100;


using TechnologicalKernel.DtmCore;
using KernelInterfaces.Architecture;
using TechnologicalKernel.Shared;
using CommonTools.IO;
using Tools.Xml;
using System.IO;


using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace TechnologicalKernel.Functions
{
    using CommonTools = TechnologicalKernel.Shared.CommonTools;

    internal class FunctionsManager : FdtDtmInterfaceManager , IScreenProvider 
    {
        /// <summary>
        /// Callback interface on the container; every notification in this class, including the
        /// ones raised from worker threads, goes through it.
        /// </summary>
        private IDtmEvents dtmEvents;
        /// <summary>
        /// Optional interface: it is taken with "as", so it stays null when the container does not
        /// implement it, and OpenScreenModalDlg checks for that.
        /// </summary>
        private IFdtActiveX2 fdtActiveX2;
        private IFdtActiveX fdtActiveX;
        /// <summary>
        /// Used only by OpenScreenMessageDlg to show a message dialog through the container.
        /// </summary>
        private IFdtDialog fdtDialog;

        /// <summary>
        /// Holds the last label passed to SetSystemGuiLabel; it starts empty.
        /// </summary>
        private string guiLabel;
        
        /// <summary>
        /// Maps the functionId found in a function call to the invoke id the container supplied,
        /// guarded by a lock on the dictionary itself. An entry lives from InvokeFunctionRequest
        /// until the matching FunctionFinished event, or until the request fails to start.
        /// </summary>
        private readonly Dictionary<string, string>invokeFunctionIds;
        /// <summary>
        /// Keyed by invoke id; touched from both the caller thread and each window's own UI thread
        /// under a lock on the dictionary itself.
        /// </summary>
        private readonly Dictionary<string, ApplicationForm> windows;

        /// <summary>
        /// XML namespace in which ExtractFunctionId looks for the functionId attribute of
        /// FDTFunctionCall.
        /// </summary>
        public const string NS_FUNCTION_NAMESPACE = "x-schema:DTMFunctionsSchema.xml";
        public const string NS_OPERATION_PHASE_NAMESPACE = "x-schema:FDTOperationPhaseSchema.xml";
        /// <summary>
        /// Handed to each embedded HMIActiveX as its IDtm when an application window starts.
        /// </summary>
        private DtmWrapper dtmWrapper;

        public FunctionsManager(IFdtContainer fdt, string systemTag, FdtDtmVersion fdtVersion,
                                 FilesManager filesManagerToUse, DtmWrapper dtmWrapper)
            :base(fdt, systemTag,fdtVersion, filesManagerToUse)
        {
            guiLabel = string.Empty;
            // These are direct casts, so a container that lacks IDtmEvents, IFdtActiveX or
            // IFdtDialog makes the constructor throw InvalidCastException.
            dtmEvents = (IDtmEvents)fdt;
            fdtActiveX2 = fdt as IFdtActiveX2;
            fdtActiveX = (IFdtActiveX)fdt;
            fdtDialog = (IFdtDialog)fdt;
            this.dtmWrapper = dtmWrapper;
            invokeFunctionIds = new Dictionary<string, string>();
            windows = new Dictionary<string, ApplicationForm>();
            // Replaces the inherited converter with the functions-specific one; every conversion
            // in this class goes through it.
            fdtDtmDataConvertor = new FunctionsDataConvertor(filesManagerToUse, systemTag);
        }
        /// <summary>
        /// Gets the function list for an operation state. It converts the state to PS3 arguments,
        /// runs the GetFunctions service and converts the reply back to an FDT document; if the
        /// conversion gives an empty result, no service is run and an empty string is returned.
        /// </summary>
        public string GetFunctions(string operationState)
        {
            List<string> args = new List<string>(1);
            args.Add(operationState);
            string ps3ServiceArgs = fdtDtmDataConvertor.FromFdtDtmToPS3(args, FunctionsFormatId.GetFunctionsArgs);
            string functionsDoc = string.Empty;
            if (!string.IsNullOrEmpty(ps3ServiceArgs)){
                string ps3Functions = servicesProvider.ExecuteInternalService("GetFunctions", ps3ServiceArgs);
                List<string> retArgs = new List<string>(1);
                retArgs.Add(ps3Functions);
                functionsDoc = fdtDtmDataConvertor.FromPS3ToFdtDtm(retArgs, FunctionsFormatId.GetFunctionsRet);
            }
            return functionsDoc;
        }
        /// <summary>
        /// Starts a function call and reports whether an asynchronous run began. The invoke id is
        /// recorded before the service runs, so a FunctionFinished event can find it. If the reply
        /// is empty, lacks InvokeFunctionRequestRet, or its started attribute does not parse, the
        /// result stays false and the mapping is removed again.
        /// </summary>
        public bool InvokeFunctionRequest(string invokeId, string functionCall)
        {
            bool asyncCallStarted = false;
            string functionId = ExtractFunctionId(functionCall);
            if (!string.IsNullOrEmpty(functionId))
            {
                // Add the mapping
                lock (invokeFunctionIds)
                {
                    // Dictionary.Add throws ArgumentException if the same functionId is already
                    // waiting to finish.
                    invokeFunctionIds.Add(functionId, invokeId);
                }
                string ps3ServiceArgs = fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.InvokeFunctionRequestArgs,functionCall);
                string ps3ServiceRet = servicesProvider.ExecuteInternalService("InvokeFunctionRequest",ps3ServiceArgs);
                if (!string.IsNullOrEmpty(ps3ServiceRet))
                {
                    // The reply is validated against InvokeFunctionRet.xsd under the data folder
                    // before started is read.
                    XmlReader reader = CommonTools.CreateXmlReader(filesManager, ps3ServiceRet, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath,"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/InvokeFunctionRet.xsd"));
                    bool ok = reader.ReadToFollowing("InvokeFunctionRequestRet");
                    if (ok) {
                        string started = reader.GetAttribute("started");
                        // A missing or non-boolean started value leaves asyncCallStarted false, so
                        // it counts as not started.
                        bool.TryParse(started,out asyncCallStarted);
                    }
                }
                // If no async call is started removes the mapping
                if (!asyncCallStarted)
                {
                    lock (invokeFunctionIds)
                    {
                        invokeFunctionIds.Remove(functionId);
                    }
                }
            }
            return asyncCallStarted;
        }
        /// <summary>
        /// Scans the call XML for the first FDTFunctionCall element and returns its functionId
        /// attribute in NS_FUNCTION_NAMESPACE. When none is found, CoreManager._ThrowError is
        /// called with ExtractFunctionIdFailed; if that returns, null comes back and
        /// InvokeFunctionRequest does nothing.
        /// </summary>
        private string ExtractFunctionId(string functionCall)
        {
            XmlReader xrXMLHMI = CommonTools.CreateXmlReader(filesManager, functionCall, true, true, true);
            string functionId = null;
            while (xrXMLHMI.Read())
            {
                if (xrXMLHMI.Name == "FDTFunctionCall")
                {
                    functionId = xrXMLHMI.GetAttribute("functionId", NS_FUNCTION_NAMESPACE);
                    break;
                }
            }
            if(functionId == null)
            {
                CoreManager._ThrowError((int)FunctionsManagerErrors.ExtractFunctionIdFailed, "Unable to extract the functionId, from the functionCall buffer.");
            }
            return functionId;
        }
        /// <summary>
        /// Passes the flag as "true" or "false" (lower-cased in defaultCulture) to
        /// EnablePrivateDialog. The result is the successed attribute of the first
        /// EnablePrivateDialogRet element; if no such element appears it is false, and bool.Parse
        /// throws if the attribute is missing or not a boolean.
        /// </summary>
        public bool PrivateDialogEnabled(bool enabled)
        {
            string stringEnabled = enabled.ToString(defaultCulture).ToLower(defaultCulture);
            string ps3Enabled = fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.EnablePrivateDialogArgs,stringEnabled);
            string ps3ServiceRet = SendInternalService("EnablePrivateDialog", ps3Enabled);
            XmlReader reader = CommonTools.CreateXmlReader(filesManager, ps3ServiceRet, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/EnablePrivateDialogRet.xsd"));
            bool success = false;
            while (reader.Read())
            {
                if (reader.Name == "EnablePrivateDialogRet")
                {
                    success = bool.Parse(reader.GetAttribute("successed"));
                    break;
                }
            }
            return success;
        }
        /// <summary>
        /// Stores the label, then sends it to SetSystemGuiLabel. The loop has no break, so when
        /// several SetSystemGuiLabelRet elements appear, the success value of the last one is
        /// returned.
        /// </summary>
        public bool SetSystemGuiLabel(string systemGuiLabel)
        {
            guiLabel = systemGuiLabel;            
            string ps3Callback = fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.SetSystemGuiLabelArgs, guiLabel);            
            string ps3ServiceRet = SendInternalService("SetSystemGuiLabel", ps3Callback);
            XmlReader reader = CommonTools.CreateXmlReader(filesManager, ps3ServiceRet, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/SetSystemGuiLabelRet.xsd"));
            bool success = false;
            while (reader.Read())
            {
                if (reader.Name == "SetSystemGuiLabelRet")
                {
                    success = bool.Parse(reader.GetAttribute("success"));
                }
            }
            return success;
        }
        /// <summary>
        /// Raises OnFunctionChanged on a new thread, so OnEvent returns without waiting for the
        /// container's callback; systemTag is boxed in an object array to fit
        /// ParameterizedThreadStart.
        /// </summary>
        private void NotifyAsynchronouslyFunctionsListChanged()
        {
            object[] args = new object[] { systemTag };
            Thread notification = new Thread(new ParameterizedThreadStart(OnFunctionChanged));
            notification.Start(args);
        }
        /// <summary>
        /// Thread body for the function-list notification; any exception from the container is
        /// written to debug output and not passed on.
        /// </summary>
        private void OnFunctionChanged(object args)
        {
            object[] argsArray = (object[])args;
            string systemTag = (string)argsArray[0];
            try
            {
                dtmEvents.OnFunctionChanged(systemTag);
            }
            catch (System.ExecutionEngineException exec)
            {
                Debug.WriteLine(  "TK:FunctionsManager:OnFunctionChanged" + CommonTools.GetExceptionMessage(exec));
            }
            catch (Exception exec)
            {
                Debug.WriteLine("TK:FunctionsManager:OnFunctionChanged" + CommonTools.GetExceptionMessage(exec));
            }
        }
        /// <summary>
        /// Reads functionId and success from the FunctionFinished event args (the last
        /// FunctionFinishedArgs element wins), looks up the invoke id recorded by
        /// InvokeFunctionRequest, tells the container, then removes the mapping.
        /// </summary>
        private void NotifyFunctionFinished(string functionFinishedEventArgs)
        {
            string functionId = null;
            bool success = false;
            XmlReader reader = CommonTools.CreateXmlReader(filesManager, functionFinishedEventArgs, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Events/FunctionFinishedArgs.xsd"));
            while (reader.Read())
            {
                if (reader.Name == "FunctionFinishedArgs")
                {
                    functionId = reader.GetAttribute("functionId");
                    success = bool.Parse(reader.GetAttribute("success"));
                }
            }
            if (functionId == null)
            {
                // Called when the event carries no functionId; if it returns, the lookup below
                // fails on the null key and that failure is logged by the catch.
                CoreManager._ThrowError((int)FunctionsManagerErrors.FucntionFinishedIdIsNull, "Function id of the finished function is null.");
            }
            lock (invokeFunctionIds)
            {
                // An unknown functionId throws KeyNotFoundException, and a throwing callback skips
                // the Remove; both are caught and logged, so the event is not passed on. The
                // callback runs while the lock is held.
                try
                {
                    System.Diagnostics.Debug.WriteLine("TK NotifyFunctionFinished " + functionId + " " + invokeFunctionIds[functionId]);
                    dtmEvents.OnInvokedFunctionFinished(invokeFunctionIds[functionId], success);
                    invokeFunctionIds.Remove(functionId);
                }
                catch (System.ExecutionEngineException exec)
                {
                    Debug.WriteLine("TK:FunctionsManager:NotifyFunctionFinished " + CommonTools.GetExceptionMessage(exec));
                }
                catch (Exception exec)
                {
                    Debug.WriteLine("TK:FunctionsManager:NotifyFunctionFinished " + CommonTools.GetExceptionMessage(exec));
                }
            }
        }
        delegate KernelInterfaces.Architecture.IScreen GetGraphicalScreenDel(string serviceId);
        /// <summary>
        /// Resolves the service id for a function by sending &lt;GetServiceIdArgs
        /// functionId="…"/&gt; to GetServiceId, then asks servicesProvider for that service's
        /// graphical screen. If GetServiceId returns an empty string, false is returned.
        /// </summary>
        public bool LoadUseOfScreen(string functionId)
        {
            bool displayScreen = false;
            //1-Gets the serviceId associated to the useOfScreen
            StringBuilder serviceArgs = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, serviceArgs);
            writer.WriteStartDocument();
            writer.WriteStartElement("GetServiceIdArgs");
            writer.WriteAttributeString("functionId", functionId);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
            string rawServiceId = servicesProvider.ExecuteInternalService("GetServiceId", serviceArgs.ToString());
            if (!string.IsNullOrEmpty(rawServiceId))
            {
                XmlReader xmlServiceId = CommonTools.CreateXmlReader(filesManager, rawServiceId, true, true, true);
                xmlServiceId.ReadToFollowing("GetServiceIdRet");
                string serviceId = xmlServiceId.GetAttribute("serviceId");

                //2- Gets the Screen 
                displayScreen = servicesProvider.GetGraphicalServiceScreen(serviceId);
            }
            return displayScreen;
        }
        /// <summary>
        /// Same steps as the other overload, and it also returns the control size. The size starts
        /// at 700 x 500 and stays there when GetServiceId gives an empty reply; otherwise
        /// GetGraphicalServiceScreen sets it.
        /// </summary>
        public bool LoadUseOfScreen(string functionId, out Size controSize)
        {
            bool displayScreen = false;
            controSize = new Size(700, 500);
            //1-Gets the serviceId associated to the useOfScreen
            StringBuilder serviceArgs = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, serviceArgs);
            writer.WriteStartDocument();
            writer.WriteStartElement("GetServiceIdArgs");
            writer.WriteAttributeString("functionId", functionId);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
            string rawServiceId = servicesProvider.ExecuteInternalService("GetServiceId", serviceArgs.ToString());
            if (!string.IsNullOrEmpty(rawServiceId))
            {
                XmlReader xmlServiceId = CommonTools.CreateXmlReader(filesManager, rawServiceId, true, true, true);
                xmlServiceId.ReadToFollowing("GetServiceIdRet");
                string serviceId = xmlServiceId.GetAttribute("serviceId");

                //2- Gets the Screen 
                displayScreen = servicesProvider.GetGraphicalServiceScreen(serviceId, out controSize);
            }
            return displayScreen;
        }
       /// <summary>
       /// Dispatches screen requests from the service layer by service id to the matching
       /// open-screen method. An id that matches none of the three branches falls through and null
       /// is returned.
       /// </summary>
       public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            string retVal = null;
            
            if (serviceId.CompareTo("OpenScreenInModalWindow") == 0) {
                retVal = OpenScreenModalDlg(serviceArgs);
            }
            else if (serviceId.CompareTo("OpenScreenMessageInModalWindow") == 0)
            {
                retVal = OpenScreenMessageDlg(serviceArgs);
            }
            else if(serviceId.CompareTo("OpenScreenInEmbbeddedWindow") == 0)
            {
                if (serviceId.CompareTo("OpenScreenInEmbbeddedWindow") == 0)
                {
                    retVal = OpenScreenEmbeddedDlg(serviceArgs);
                
                } else {
                    retVal = null;
                    CoreManager._ThrowError((int)FunctionsManagerErrors.NotSupportedServiceName, "Unknown service : " + serviceId.ToString());
                }
            }
            return retVal;
        }
        /// <summary>
        /// Converts the PS3 call to FDT form and asks the container to open a modal ActiveX dialog.
        /// The boolean result is converted back to PS3; null is returned when the container has no
        /// IFdtActiveX2.
        /// </summary>
        private string OpenScreenModalDlg(string ps3FunctionCall)
        {
            string functionCall = fdtDtmDataConvertor.FromPS3ToFdtDtm(FunctionsFormatId.OpenScreenInModalWindowArgs, ps3FunctionCall);
            string functionRet;
            if (fdtActiveX2 != null)
            {
                bool success = fdtActiveX2.OpenDialogActiveXControlRequest(systemTag, functionCall);
                functionRet = fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.OpenScreenInModalWindowRet, success.ToString());
            }
            else functionRet = null;
            return functionRet;
        }
        /// <summary>
        /// Asks the container to open the control in an embedded window and returns its boolean
        /// result in PS3 form.
        /// </summary>
        private string OpenScreenEmbeddedDlg(string ps3FunctionCall)
        {
            string functionCall = fdtDtmDataConvertor.FromPS3ToFdtDtm(FunctionsFormatId.OpenScreenInEmbbeddedWindowArgs, ps3FunctionCall);
            bool success = fdtActiveX.OpenActiveXControlRequest(systemTag, functionCall);
            return fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.OpenScreenInEmbbeddedWindowRet, success.ToString());
        }
        /// <summary>
        /// Shows a user dialog through the container and converts the string it returns back to PS3
        /// form.
        /// </summary>
        private string OpenScreenMessageDlg(string ps3FunctionCall)
        {
            string functionCall = fdtDtmDataConvertor.FromPS3ToFdtDtm(FunctionsFormatId.OpenScreenMessageInModalWindowArgs, ps3FunctionCall);
            string indexBoutonAppuye = fdtDialog.UserDialog(systemTag, functionCall);
            return fdtDtmDataConvertor.FromFdtDtmToPS3(FunctionsFormatId.OpenScreenMessageInModalWindowRet, indexBoutonAppuye);
        }
        // Methods used by DTM techno HMI in C level of protocol
        public bool CloseHMI(string invokeId)
        {
             System.Diagnostics.Debug.WriteLine("HMIActiveX::CloseHMI()...");
            Thread closeHMIThread = new Thread(new ParameterizedThreadStart(CloseHMIAsync));
            closeHMIThread.Start(invokeId);
             System.Diagnostics.Debug.WriteLine("HMIActiveX::CloseHMI() End");
            return false;
        }
        /// <summary>
        /// Thread body for CloseHMI; an empty or non-string invoke id means no close request is
        /// sent.
        /// </summary>
        private void CloseHMIAsync(object args)
        {
              System.Diagnostics.Debug.WriteLine("HMIActiveX::CloseHMIAsync()...");
            string invokeId = args as string;
            if (!string.IsNullOrEmpty(invokeId))
            {
                fdtActiveX.CloseActiveXControlRequest(invokeId);
            }
              System.Diagnostics.Debug.WriteLine("HMIActiveX::CloseHMIAsync() End");
            
        }
        /// <summary>
        /// Runs CloseDTMWindowService synchronously and treats its raw reply as a boolean. An empty
        /// or non-boolean reply means no confirmation is needed.
        /// </summary>
        public bool BeforeCloseHMI()
        {
            // This has to be  fast : sync call
            bool needConfirmation = false;
            string ps3ServiceRet = servicesProvider.ExecuteInternalService("CloseDTMWindowService", string.Empty);
            System.Diagnostics.Debug.WriteLine("BeforeCloseHMI result " + ps3ServiceRet);
            if (!string.IsNullOrEmpty(ps3ServiceRet))
            {
                bool.TryParse(ps3ServiceRet, out needConfirmation);
            }
            return needConfirmation;
        }
        /// <summary>
        /// Tells the container that the application with this invoke id is closed; any exception is
        /// written to debug output.
        /// </summary>
        public void OnHmiRelease(string invokeId)
        {
            
            try
            {
                dtmEvents.OnApplicationClosed(invokeId);
            }
            catch (System.ExecutionEngineException exec)
            {
                Debug.WriteLine("TK:FunctionsManager:OnApplicationClosed " +CommonTools.GetExceptionMessage(exec) );
            }
            catch (Exception exec)
            {
                Debug.WriteLine("TK:FunctionsManager:OnApplicationClosed " + CommonTools.GetExceptionMessage(exec) );
            }
        }
        /// <summary>
        /// Entry point for PS3 events: FunctionsListChanged is sent on asynchronously,
        /// FunctionFinished is handled on the calling thread, and any other id goes to
        /// CoreManager._ThrowError with UnsupportedEvent.
        /// </summary>
        public override void OnEvent(string eventId, string eventArgs)
        {
            if (eventId.CompareTo("FunctionsListChanged") == 0)
            {
                NotifyAsynchronouslyFunctionsListChanged();
            }
            else if (eventId.CompareTo("FunctionFinished") == 0)
            {
                NotifyFunctionFinished(eventArgs);
            }
            else
            {
                CoreManager._ThrowError((int)FunctionsManagerErrors.UnsupportedEvent, "Unknow event : " + eventId.ToString()); 
            }
        }
        bool notificationInProgess = false;

        /// <summary>
        /// Returns true at once; the window is built and run on a new thread, and that thread is
        /// the window's UI thread for its whole life.
        /// </summary>
        public bool StartApplication(string invokeId, string functionCall,  string windowTitle)
        {
            
                object[] parms = new object[]{ invokeId, functionCall, windowTitle};
                Thread applicationThread = new Thread(new ParameterizedThreadStart(StartApplicationAsync));
                applicationThread.Start(parms);

            return true;
        }
        /// <summary>
        /// Thread body for StartApplication. A window already registered for the invoke id is
        /// brought to the front. Otherwise a new form is registered under the lock before it is
        /// shown, so ExitApplication can find it while it runs.
        /// </summary>
        private void StartApplicationAsync(object parameters)
        {
            object[] parms = (object[])parameters;
            string invokeId = (string)parms[0];
            string functionCall = (string)parms[1];
            string windowTitle = (string)parms[2];

            System.Diagnostics.Debug.WriteLine("StartApplicationForm " + invokeId + " started ... ");
            ApplicationForm existingWindow;
            ApplicationForm newWindow = null;
            lock (windows)
            {
                if (!windows.TryGetValue(invokeId, out existingWindow))
                {
                    newWindow = new ApplicationForm();
                    windows.Add(invokeId, newWindow);
                }
            }
            if (existingWindow != null)
            {
                existingWindow.BringToFront();
            }
            else
            {

                newWindow.Text = windowTitle;
                newWindow.FormClosed += new FormClosedEventHandler(OnWindowclosed);
                newWindow.Closing += new CancelEventHandler(newWindow_Closing);

                HMIActiveX target = new HMIActiveX();
                target.Init(invokeId, functionCall, (IDtm)dtmWrapper);
                newWindow.invokeId = invokeId;
                newWindow.SetEmbeddedHMI(target);
                newWindow.Show();
                newWindow.BringToFront();
                // Runs this thread's message loop until the form closes, so the "ended" trace and
                // the thread's exit come only after the window is gone.
                Application.Run(newWindow);
            }
            System.Diagnostics.Debug.WriteLine("StartApplicationForm " + invokeId + " ended ... ");

        }
        /// <summary>
        /// Closes the window for an invoke id if its form agrees, tells the container it is closed,
        /// and drops it from windows. It returns false when no window is registered or the form
        /// refuses to close.
        /// </summary>
        public bool ExitApplication(string invokeId)
        {
            System.Diagnostics.Debug.WriteLine("ExitApplicationForm " + invokeId + " started ... ");
            bool retVal = false;
            ApplicationForm target = null;
            lock (windows)
            {
                windows.TryGetValue(invokeId, out target);
            }
            if (target != null)
            {
                bool canClose = target.CanClose();
                if (canClose)
                {
                    // Read before closing: it records whether this call is already on the window's
                    // own thread, which is the case when the Closing handler calls it.
                    bool onWindowThread = !target.InvokeRequired;
                    target.CloseApplicationForm();
                    // Raises the container's OnApplicationClosed directly, with null event args.
                    OnWindowclosed(target, null);
                    lock (windows)
                    {
                        windows.Remove(invokeId);
                    }
                    retVal = true;
                    // Waits for the window thread's message loop to finish, unless running on the
                    // closing window's own thread.
                    if (!onWindowThread)
                    {
                        // Joining from the window's own thread would block on itself, so the join
                        // is done only from other threads.
                        target.thread.Join();
                    }

                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("ExitApplication !!!! => can not be released");
                }
                
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("ExitApplication !!!! => key not found");
            }
            
            System.Diagnostics.Debug.WriteLine("ExitApplicationForm " + invokeId + " ended ... ");
            return retVal;
        }
        
        /// <summary>
        /// Runs on the window's thread when the form starts to close. When closing is already set
        /// on the form, the close goes ahead unchanged.
        /// </summary>
        void newWindow_Closing(object sender, CancelEventArgs e)
        {
            ApplicationForm myWindow = (ApplicationForm)sender;
            // if the X of the window has been pressed interruption of MainWindow's closure
            // we can consider the window as closed only when its application has been cleaned
            if (!myWindow.closing)
            {
                // If the application has not been cleaned, the application might not have been terminated
                // by the DTM or is still terminating.
                e.Cancel = !ExitApplication(myWindow.invokeId);
            }
        }

        /// <summary>
        /// Handles FormClosed and is also called directly by ExitApplication; in both cases it
        /// reports the form's invoke id to the container and logs any exception.
        /// </summary>
        void OnWindowclosed(object sender, FormClosedEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("dtmEvents.OnApplicationClosed started ... ");
            ApplicationForm closedWindow = (ApplicationForm)sender;
            // The DTM is notified of the closure of the window only if the application has been cleaned
            // if it has not yet been done, the DTM has not yet been notified of the end of this application
            try
            {

                dtmEvents.OnApplicationClosed(closedWindow.invokeId);
            }
            catch (System.ExecutionEngineException exec)
            {
                System.Diagnostics.Debug.WriteLine("TK:FunctionsManager:OnWindowclosed " + CommonTools.GetExceptionMessage(exec));
            }
            catch(Exception exec)
            {
                Debug.WriteLine("TK:FunctionsManager:OnWindowclosed " + CommonTools.GetExceptionMessage(exec));
            }
            System.Diagnostics.Debug.WriteLine("dtmEvents.OnApplicationClosed ended ... ");
        }
    }
}
