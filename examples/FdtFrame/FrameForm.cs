using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using DeviceSimulator;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using ZallanexElectric.Cet.FrameDtm;

namespace FdtFrame
{
    /// <summary>
    /// An FDT frame's part, and no more: creates the DTM by its ProgId, gives it its container,
    /// starts it new or from a saved file, hands it a channel with the device stand-in behind it,
    /// lists its functions in a menu and opens the screen of the one chosen (its ActiveX) or
    /// invokes it, connects and disconnects through its functions of those names, opens its
    /// ActiveX in a window when it asks (a modal one for its dialog boxes), uploads from and downloads to the
    /// device (its online parameters), and saves its data to a file.
    /// </summary>
    public class FrameForm : Form, IFdtContainer, IDtmEvents, IDtmEvents2, IFdtActiveX, IFdtActiveX2, IFdtDialog, UCOMIPropertyBag
    {
        private const string SAVED_DATA_NAME = "DtmConfiguration";
        private const string DEVICE_TYPE = "<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmInit><fdt:VersionInformation name=\"{0}\" version=\"1.0\"/></DtmInit></FDT>";
        private const string USER_INFO = "<FDT><FDTUserInformation projectName=\"FdtFrame\" userName=\"{0}\" userLevel=\"planningEngineer\"/></FDT>";
        private const string FUNCTIONS_REQUEST = "<FDT operationPhase=\"engineering\"/>";
        private const string FUNCTION_CALL = "<FDT xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\"><FDTFunctionCall func:functionId=\"{0}\" ops:operationPhase=\"engineering\"/></FDT>";

        private readonly string progId;
        private readonly MenuStrip menu = new MenuStrip();
        private readonly ToolStripMenuItem functionsMenu = new ToolStripMenuItem("Functions");
        private readonly ToolStripMenuItem deviceMenu = new ToolStripMenuItem("Device");
        private readonly TextBox log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
        private readonly Dictionary<string, object> propertyBag = new Dictionary<string, object>();
        private readonly Dictionary<string, Form> activeXWindows = new Dictionary<string, Form>();
        private readonly Dictionary<string, string> functionIds = new Dictionary<string, string>();
        private IDtm dtm;
        private string systemTag;
        private int dtmCount;

        public FrameForm(string progId)
        {
            this.progId = progId;
            Text = "FDT frame - " + progId;
            Size = new System.Drawing.Size(800, 500);
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("New", null, delegate { StartDtm(null); });
            file.DropDownItems.Add("Open...", null, delegate { Open(); });
            file.DropDownItems.Add("Save as...", null, delegate { SaveAs(); });
            file.DropDownItems.Add("Close DTM", null, delegate { ReleaseDtm(); });
            file.DropDownItems.Add("Exit", null, delegate { Close(); });
            menu.Items.Add(file);
            menu.Items.Add(functionsMenu);
            deviceMenu.DropDownItems.Add("Connect", null, delegate { InvokeFunction("Connect"); });
            deviceMenu.DropDownItems.Add("Disconnect", null, delegate { InvokeFunction("Disconnect"); });
            deviceMenu.DropDownItems.Add("Upload", null, delegate { if (dtm != null) Log("UploadRequest: " + ((IDtmOnlineParameter)dtm).UploadRequest(Guid.NewGuid().ToString(), "")); });
            deviceMenu.DropDownItems.Add("Download", null, delegate { if (dtm != null) Log("DownloadRequest: " + ((IDtmOnlineParameter)dtm).DownloadRequest(Guid.NewGuid().ToString(), "")); });
            menu.Items.Add(deviceMenu);
            Controls.Add(log);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        private void Log(string line)
        {
            Console.WriteLine(line);
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(Log), line);
                return;
            }
            log.AppendText(line + Environment.NewLine);
        }

        /// <summary>
        /// The class of bin/ that carries the ProgId, created as COM would.
        /// </summary>
        private object CreateByProgId(string name)
        {
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                    if (attribute != null && attribute.Value == name)
                    {
                        return Activator.CreateInstance(type);
                    }
                }
            }
            throw new ArgumentException("No class of ProgId '" + name + "' in " + AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Once the DTM before it is released, a new DTM takes its device type, a loaded one its saved data; both
        /// take their container and the user, then give their functions.
        /// </summary>
        private void StartDtm(string savedData)
        {
            if (!ReleaseDtm())
            {
                return;
            }
            try
            {
                dtm = (IDtm)CreateByProgId(progId);
                systemTag = progId + "_" + (++dtmCount);
                UCOMIPersistPropertyBag persist = (UCOMIPersistPropertyBag)dtm;
                if (savedData == null)
                {
                    persist.InitNew();
                    Log("Environment: " + dtm.Environment(systemTag, this));
                    Log("InitNew: " + dtm.InitNew(string.Format(DEVICE_TYPE, progId)));
                }
                else
                {
                    propertyBag[SAVED_DATA_NAME] = savedData;
                    persist.Load(this, null);
                    Log("Environment: " + dtm.Environment(systemTag, this));
                }
                Log("Config: " + dtm.Config(string.Format(USER_INFO, Environment.UserName)));
                Log("SetCommunication: " + dtm.SetCommunication(new SimulatedDevice(progId)));
                ListFunctions();
            }
            catch (Exception e)
            {
                Log(e.ToString());
            }
        }

        private void ListFunctions()
        {
            functionsMenu.DropDownItems.Clear();
            functionIds.Clear();
            string functions = dtm.GetFunctions(FUNCTIONS_REQUEST);
            if (string.IsNullOrEmpty(functions) || functions == "<FDT/>")
            {
                Log("The DTM gives no functions in its state.");
                return;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(functions);
            foreach (XmlElement function in document.GetElementsByTagName("Function"))
            {
                XmlElement status = function["Status"];
                if (status != null && status.GetAttribute("hidden") == "1")
                {
                    continue;
                }
                if (status != null && status.GetAttribute("separator") == "1")
                {
                    functionsMenu.DropDownItems.Add(new ToolStripSeparator());
                    continue;
                }
                string functionId = function.GetAttribute("functionId");
                functionIds[function.GetAttribute("fdt:name")] = functionId;
                ToolStripItem item = functionsMenu.DropDownItems.Add(function.GetAttribute("label"), null, delegate
                {
                    string functionCall = string.Format(FUNCTION_CALL, functionId);
                    try
                    {
                        if (function.GetAttribute("hasGUI") == "1")
                        {
                            Log("Open " + functionId + ": " + OpenActiveXControlRequest(systemTag, functionCall));
                        }
                        else
                        {
                            Log("InvokeFunctionRequest " + functionId + ": " + dtm.InvokeFunctionRequest(Guid.NewGuid().ToString(), functionCall));
                        }
                    }
                    catch (Exception e)
                    {
                        Log(e.ToString());
                    }
                });
                item.Enabled = status == null || status.GetAttribute("enabled") != "0";
            }
        }

        /// <summary>
        /// The DTM's function of that name, as its menu item runs it.
        /// </summary>
        private void InvokeFunction(string name)
        {
            string functionId;
            if (dtm == null || !functionIds.TryGetValue(name, out functionId))
            {
                Log("The DTM gives no function " + name + ".");
                return;
            }
            Log(name + ": " + dtm.InvokeFunctionRequest(Guid.NewGuid().ToString(), string.Format(FUNCTION_CALL, functionId)));
        }

        private void Open()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    StartDtm(File.ReadAllText(dialog.FileName));
                }
            }
        }

        private void SaveAs()
        {
            if (dtm == null)
            {
                return;
            }
            propertyBag.Clear();
            ((UCOMIPersistPropertyBag)dtm).Save(this, true, true);
            object savedData;
            if (!propertyBag.TryGetValue(SAVED_DATA_NAME, out savedData))
            {
                Log("The DTM saves nothing in its state.");
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    File.WriteAllText(dialog.FileName, (string)savedData);
                }
            }
        }

        /// <summary>
        /// Closes the DTM's windows, releases its channel, then the DTM; a DTM that refuses its release (its channel
        /// kept for a connection it cannot end yet) stays, with its functions, and false is returned.
        /// </summary>
        private bool ReleaseDtm()
        {
            foreach (Form window in new List<Form>(activeXWindows.Values))
            {
                window.Close();
            }
            if (dtm != null)
            {
                Log("PrepareToReleaseCommunication: " + dtm.PrepareToReleaseCommunication());
                Log("ReleaseCommunication: " + dtm.ReleaseCommunication());
                bool released = dtm.PrepareToRelease();
                Log("PrepareToRelease: " + released);
                if (!released)
                {
                    return false;
                }
                dtm = null;
            }
            functionsMenu.DropDownItems.Clear();
            functionIds.Clear();
            return true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            bool released = ReleaseDtm();
            base.OnFormClosed(e);
            if (!released)
            {
                // The DTM refused its release (a connection it could not end yet): it ends with the process as it is,
                // as under a Windows frame; a return from Main would have Mono abort its service threads, whose abort
                // handlers would then call into a runtime that is shutting down.
                Environment.Exit(0);
            }
        }

        #region IFdtActiveX, IFdtActiveX2, IFdtDialog

        /// <summary>
        /// Opens the DTM's ActiveX for the function in its own window, on the frame's thread.
        /// </summary>
        public bool OpenActiveXControlRequest(string systemTag, string functionCall)
        {
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<string, string, bool>(OpenActiveXControlRequest), systemTag, functionCall);
            }
            Form window = CreateActiveXWindow(functionCall);
            window?.Show(this);
            return window != null;
        }

        /// <summary>
        /// Opens the DTM's ActiveX for the function (a dialog box of the DTM) in a modal window, and
        /// returns once the DTM or the user has closed it.
        /// </summary>
        public bool OpenDialogActiveXControlRequest(string systemTag, string functionCall)
        {
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<string, string, bool>(OpenDialogActiveXControlRequest), systemTag, functionCall);
            }
            Form window = CreateActiveXWindow(functionCall);
            if (window == null)
            {
                return false;
            }
            window.ShowDialog(this);
            window.Dispose();
            return true;
        }

        private Form CreateActiveXWindow(string functionCall)
        {
            IDtmActiveXControl activeX = (IDtmActiveXControl)CreateByProgId(((IDtmActiveXInformation)dtm).GetActiveXProgId(functionCall));
            string invokeId = Guid.NewGuid().ToString();
            Control control = (Control)activeX;
            if (!activeX.Init(invokeId, functionCall, dtm))
            {
                control.Dispose();
                return null;
            }
            Form window = new Form { Text = Text, Size = control.Size };
            window.Controls.Add(control);
            bool released = false;
            window.FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                if (!released && window.DialogResult == DialogResult.None)
                {
                    released = activeX.PrepareToRelease();
                }
                else if (!released)
                {
                    // A button's DialogResult closes the window (under Mono before the button's Click has run, which may
                    // still read the screen): the ActiveX is asked once the closing message is done.
                    window.BeginInvoke(new Action(() => { if (!released && activeX.PrepareToRelease()) { released = true; window.Close(); } }));
                }
                e.Cancel = !released;
            };
            window.FormClosed += delegate
            {
                activeXWindows.Remove(invokeId);
                // Released: the ActiveX lets its screens go (a dialog box hands its result to the DTM).
                (activeX as ICetDtmActiveX)?.OnReadyToRelease();
            };
            activeXWindows[invokeId] = window;
            return window;
        }

        public bool CloseActiveXControlRequest(string invokeId)
        {
            Form window;
            if (activeXWindows.TryGetValue(invokeId, out window))
            {
                // Under Mono a modal window (a DTM's dialog box, a message box) disables the others while it is shown, and a
                // disabled window ignores Close: such a window is closed once it is enabled again.
                window.BeginInvoke(new Action(delegate
                {
                    if (window.Enabled) window.Close();
                    else window.EnabledChanged += delegate { if (window.Enabled) window.Close(); };
                }));
            }
            return window != null;
        }

        /// <summary>
        /// Shows the DTM's message (its text lines, title and buttons) in a message box, on the frame's thread,
        /// and answers the button the user pressed.
        /// </summary>
        public string UserDialog(string systemTag, string userMessage)
        {
            if (InvokeRequired)
            {
                return (string)Invoke(new Func<string, string, string>(UserDialog), systemTag, userMessage);
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(userMessage);
            XmlElement message = (XmlElement)document.GetElementsByTagName("FDTUserMessage")[0];
            List<string> lines = new List<string>();
            foreach (XmlElement line in message.GetElementsByTagName("TextLine")) lines.Add(line.GetAttribute("string", "x-schema:FDTDataTypesSchema.xml"));
            string buttons = message.GetAttribute("messageButtons");
            DialogResult answer = MessageBox.Show(this, string.Join(Environment.NewLine, lines), message.GetAttribute("title"),
                buttons == "buttonsYesNo" ? MessageBoxButtons.YesNo : buttons == "buttonsOkCancel" ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK);
            Log(message.GetAttribute("title") + ": " + string.Join(" ", lines) + " -> " + answer);
            return "<FDT xmlns=\"x-schema:FDTUserMessageSchema.xml\"><FDTUserMessage resultMessage=\"button" + (answer == DialogResult.OK ? "Ok" : answer.ToString()) + "\" resultStatus=\"OK\" /></FDT>";
        }

        #endregion

        #region IFdtContainer, IDtmEvents, IDtmEvents2

        public bool LockDataSet(string systemTag) { return true; }
        public bool SaveRequest(string systemTag) { Log(systemTag + " asks to be saved."); return true; }
        public bool UnlockDataSet(string systemTag) { return true; }
        public void OnApplicationClosed(string invokeId) { Log("Application closed " + invokeId); }
        public void OnDownloadFinished(string invokeId, bool success) { Log("Download finished: " + success); }
        public void OnErrorMessage(string systemTag, string errorMessage) { Log("Error: " + errorMessage); }
        public void OnFunctionChanged(string systemTag) { Log("Functions changed"); BeginInvoke(new Action(ListFunctions)); }
        public void OnInvokedFunctionFinished(string invokeId, bool success) { Log("Function finished: " + success); }
        public void OnOnlineStateChanged(string systemTag, bool onlineState) { Log(onlineState ? "Online" : "Offline"); }
        public void OnParameterChanged(string systemTag, string parameterDescription) { }
        public void OnPreparedToRelease(string systemTag) { }
        public void OnPreparedToReleaseCommunication(string systemTag) { }
        public void OnProgress(string systemTag, string title, short percent, bool showProgressBar) { }
        public void OnUploadFinished(string invokeId, bool success) { Log("Upload finished: " + success); }
        public void OnStateChanged(string systemTag, string dtmState) { }

        #endregion

        #region UCOMIPropertyBag

        public void Read(string pszPropName, out object pVar, UCOMIErrorLog pErrorLog)
        {
            propertyBag.TryGetValue(pszPropName, out pVar);
        }

        public void Write(string pszPropName, ref object pVar)
        {
            propertyBag[pszPropName] = pVar;
        }

        #endregion
    }
}
