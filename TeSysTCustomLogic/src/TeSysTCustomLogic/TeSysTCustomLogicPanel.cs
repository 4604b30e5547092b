/*
 * Hosts a tabbed editor for custom logic programs and moves compiled programs between the PC and a
 * device. Requests arrive as named properties through SetPropertyValue or as toolbar clicks, and
 * each action re-posts itself to the UI thread before it touches controls. Tabs come from new
 * files, disk files, the graphical editor or device uploads, each paired with a Document in
 * DocumentManager. CompileToPCode records in IsValidCompile and CompilePath which tab has usable
 * output, and ValidatingDownloadPCodeToDevice checks them before the PCode window raises Download.
 * Upload and download drive device registers through IReadWriteUtils inside a ThreadingUtilities
 * transaction, reporting progress through status bar attributes.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Xml;
using System.Linq;
using System.Threading;

using Zallanex.Windows.Forms;
using Zallanex.Windows.Forms.Docker;

using RENLAVO.SysDev.Architecture;

using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.FunctionalPanel;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

using CommonTools.IO;
using LaunchFirmwareUpdater;

using TeSysTCustomLogic.LogicFunctions;
using TeSysTUtilities;
using ArchitectureLayer.Architecture;
using System.Diagnostics.Eventing.Reader;

namespace TeSysTCustomLogic
{
    /// <summary>
    /// Derives from FunctionalPanel, so the host's GUI manager drives it through SetPropertyValue
    /// and supplies the kernel through SetKernel; the protected kernel field from the base class is
    /// what the lazy systemDevice lookups below depend on.
    /// </summary>
    public class TeSysTCustomLogicPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
    {
        /// <summary>
        /// Floating docked window listing compile errors; selecting an entry raises
        /// OnErrorSelected, which moves the caret of the active editor tab to that error's line
        /// through errorWindow_OnErrorSelected.
        /// </summary>
        private LogicErrorWindow errorWindow;
        /// <summary>
        /// Set only through the CLOSE_FIRMWAREUPDATER property and never cleared; when the panel is
        /// disposed its process is checked and killed if it is still running.
        /// </summary>
        private LaunchFirmwareUpdater.LaunchFirmwareUpdater firmwareUpdater;

        /// <summary>
        /// Filled lazily from the kernel by several handlers when it is still null, and overwritten
        /// by DownloadPCodeToDevice with whatever brick it receives, null included;
        /// pcodeWindow_Download builds its register access from the brick held here.
        /// </summary>
        private SystemDeviceBrick systemDevice;
        /// <summary>
        /// Label text for the transfer under way; it is written to the status bar label attribute
        /// and passed as the title to NotifyProgress.
        /// </summary>
        private string progressTitle;

        #region Progress attributes

        private XmlElement onProgressElement;
        private XmlDocument progressDocument;

        #endregion

        #region xml attributes

        const string TITLE_ATTRIBUTE_NAME = "title";
        const string PERCENT_ATTRIBUTE_NAME = "percent";
        /// <summary>
        /// Status bar labels for the two transfers: UploadPCodeFromDevice shows the first and
        /// pcodeWindow_Download shows the second while blocks are moving.
        /// </summary>
        const string UPLOADCUSTOMLOGIC_PROGRESSTITLE = "Uploading Customlogic ...";
        const string DOWNLOADCUSTOMLOGIC_PROGRESSTITLE = "Downloading Customlogic ...";

        #endregion

        /// <summary>
        /// Floating window showing the compiled primitives; its Download event carries the program
        /// words as an ArrayList in the sender and is handled by pcodeWindow_Download.
        /// </summary>
        PCodeWindow pcodeWindow;

        //operating Mode attribute path
        const string OPMODE_CURVALATT_PATH = "MDL#DeviceParameters|CFG#conf1|PRM#00540|ATB#Value";
        /// <summary>
        /// Key under which the kernel's ElementsProvider returns the SystemDeviceBrick; every lazy
        /// lookup of the device brick in this class uses it.
        /// </summary>
        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string BRICK_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// Holds item 0 of the controller info read at the start of each download, as text; it is
        /// only tested for the FDR size warning and keeps its previous value when that read is
        /// skipped.
        /// </summary>
        string controllerRef = "";

        /// <summary>
        /// Connection status attribute inside the device's extra data parameters;
        /// CheckConnectionStatus reads it, and SetKernel watches it to show or hide the upload and
        /// download buttons.
        /// </summary>
        const string CONNECTION_STATUS_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// True only after a compile that had no errors and produced at least one primitive;
        /// cleared by a failed or empty compile, by a compile request with no document, and by
        /// closing the tab that was compiled.
        /// </summary>
        private bool IsValidCompile;
        /// <summary>
        /// FileName of the tab compiled last, set on an error-free compile with output and also on
        /// a compile with errors; downloads and tab closing compare a tab's FileName against it.
        /// </summary>
        private string CompilePath;
        /// <summary>
        /// Used only to find the bin folder that the Open dialog starts in.
        /// </summary>
        private IFilesManager filesManager;

        /// <summary>
        /// Status bar attributes, looked up again from a device brick at the start of each upload
        /// or download; NotifyProgress writes through the progress bar attribute, so it must be set
        /// before any progress is reported.
        /// </summary>
        private Int16Attribute progressBarValueAttribute;
        private StringAttribute currentOperationLabelAttribute;

        const string PROGRESSBARVALUE_PATH = "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";
        const string CURRENTOPERATION_LABEL = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";

        /// <summary>
        /// Needs systemDevice to be set beforehand, since it is dereferenced without a null check;
        /// an attribute of another type makes the hard cast below throw, while a null attribute
        /// passes through it.
        /// </summary>
        public bool CheckConnectionStatus()
        {
            bool returnVal = false;

            UInt32EnumAttribute connectionStatusAttribute = (UInt32EnumAttribute)systemDevice.ExtraDataParametersManager
                .GetAttribute(CONNECTION_STATUS_PATH);

            if (connectionStatusAttribute != null)
            {
                // Any status other than "OFFLINE" counts as connected; a missing attribute counts
                // as not connected.
                returnVal = connectionStatusAttribute.AsString() != "OFFLINE";
            }
            return returnVal;
        }

        #region Kernel 

        /// <summary>
        /// A null kernel is ignored completely, so the base kernel stays unset and every later lazy
        /// lookup through kernel would fail; a non-null kernel is handed to the base first.
        /// </summary>
        public override void SetKernel(IKernel kernel)
        {
            if (kernel != null)
            {
                base.SetKernel(kernel);

                // The brick found here is used only to wire button visibility; it is not stored in
                // systemDevice, which stays unset until a handler looks it up.
                SystemDeviceBrick brick = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                if (brick != null)
                {
                    var attr = brick.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_PATH);
                    if (attr != null)
                    {
                        HandleVisibility(attr);
                        // Subscribed after applying the current state so the buttons are right
                        // immediately and then follow later changes.
                        attr.ValueChanged += Attribute_ValueChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Download and upload buttons will be only visible, if device is Online
        /// </summary>
        /// <param name="attribute"></param>
        void HandleVisibility(ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            // Buttons show only for exactly "ONLINE", so other states hide them even where
            // CheckConnectionStatus reports connected.
            bool visible = attribute.AsString() == "ONLINE";
            downloadbutton.Visible = uploadbutton.Visible = visible;
        }

        /// <summary>
        /// Runs on every change of the connection status attribute and reapplies the ONLINE test to
        /// both transfer buttons.
        /// </summary>
        private void Attribute_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            HandleVisibility(attribute);
        }

        #endregion

        /// <summary>
        /// InitializeComponent must run first, because the PCode and error windows are created
        /// inside dockManager, which it builds.
        /// </summary>
        public TeSysTCustomLogicPanel()
        {
            InitializeComponent();
            // The tab strip's close box and the Close toolbar button both end in
            // tcLogicEditor_ClosePressed, so closing always prompts for unsaved changes the same
            // way.
            tcLogicEditor.ClosePressed += tcLogicEditor_ClosePressed;

            // Only BinFolderAbsolutePath of this object is read, by OpenButtonClick.
            this.filesManager = new FilesManager(@"TeSysT");

            //  Intialize and Create pcodewindow
            this.pcodeWindow = new PCodeWindow(dockManager);

            if (this.pcodeWindow != null)
            {
                // Gives the PCode window a reference back to this panel.
                this.pcodeWindow.SetCustomLogicPanelObject(this);

                this.errorWindow = new LogicErrorWindow(dockManager);
                // Neither window offers a close button and both are restricted to the floating
                // state, so this panel shows and hides them itself through Display calls.
                this.pcodeWindow.CloseButton = false;
                this.errorWindow.CloseButton = false;
                this.pcodeWindow.AllowedStates = Zallanex.Windows.Forms.Docker.ContentStates.Float;
                this.errorWindow.AllowedStates = Zallanex.Windows.Forms.Docker.ContentStates.Float;

                // Download starts the device transfer in pcodeWindow_Download; error selection
                // jumps to a line in the active tab.
                this.pcodeWindow.Download += new System.EventHandler(this.pcodeWindow_Download);
                this.errorWindow.OnErrorSelected += new ErrorListViewDoubleClicked(this.errorWindow_OnErrorSelected);

                // Hooked to Disposed so that a running firmware updater process is dealt with when
                // the panel goes away.
                this.Disposed += new System.EventHandler(TeSysTCustomLogicPanel_Disposed);
            }
        }

        /// <summary>
        /// Does nothing when no firmware updater was ever set through SetPropertyValue.
        /// </summary>
        void TeSysTCustomLogicPanel_Disposed(object sender, EventArgs e)
        {
            if (firmwareUpdater != null)
            {
                var firmwareUpdaterProcess = firmwareUpdater.FirmwareUpdaterProcess;
                // An updater process still running when the panel is disposed is killed.
                if (firmwareUpdaterProcess != null && !firmwareUpdaterProcess.HasExited)
                {
                    firmwareUpdaterProcess.Kill();
                }
            }
        }

        /// <summary>
        /// Removes the Linker entry named ConnectionStatus when the object is finalized; a
        /// finalizer runs on the finalizer thread, not the UI thread, and only once the panel has
        /// become unreachable.
        /// </summary>
        ~TeSysTCustomLogicPanel()
        {
            Linker.UnRegisterLink("ConnectionStatus");
        }

        private string refreshString = string.Empty;

        /// <summary>
        /// Defers entirely to the base; ResumeUI below does not call the base, and uses the
        /// recursive ResumeControl instead.
        /// </summary>
        public override void SuspendUI()
        {
            base.SuspendUI();
        }

        /// <summary>
        /// For Refreshing all Rtf box in the Logic panel
        /// because of Suspend method had been override to disable refreshment of non-visible Rtf controls
        /// </summary>
        public override void ResumeUI()
        {
            // Starts the recursive resume at the panel itself, covering every child control below
            // it.
            ResumeControl(this);
        }

        /// <summary>
        /// Resumes layout on the given control and then, depth first, on each child except the one
        /// named tVParameter, whose own children are also left alone.
        /// </summary>
        void ResumeControl(Control control)
        {
            // Delegate to this same method, used to re-enter it on the UI thread with the same
            // control.
            ResumeControlDelegate method = ResumeControl;

            // When called off the UI thread, the same method is re-invoked on the UI thread; any
            // failure of that invoke is ignored.
            if (control.InvokeRequired)
            {
                try
                {
                    //Invoking the method to refresh the new controls
                    Invoke(method, new object[] { control });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                control.ResumeLayout();

                //continue resuming in all child controls recursively
                foreach (Control child in control.Controls)
                {
                    // by pass TVParameter since it's not our code
                    if (child.Name.Equals("tVParameter"))
                        continue;
                    else
                        ResumeControl(child);
                }

                // PerformLayout is called on the panel, not on the control just resumed, so the
                // panel lays itself out again once for every control visited.
                PerformLayout();
            }
        }

        #region Methods

        /// <summary>
        /// sets the filename frm ge for further saving file
        /// </summary>
        /// <param name="fileName"></param>
        public void SetFileName(string fileName)
        {
            ((LogicEditorTabPage)(GetActiveView())).FileName = fileName;
        }

        /// <summary>
        /// Maps each property name from the GUI manager to one panel action; names it does not know
        /// go to the base class.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            switch (propertyName)
            {
                case NEW_FILE:
                    CreateNewFile();
                    break;
                case OPEN_FILE:
                    // The value must not be null, because ToString is called on it directly to get
                    // the path.
                    OpenFile(propertyValue.ToString());
                    break;
                case CLOSE_FILE:
                    CloseFile();
                    break;
                case COMPILE_TO_PCODE:
                    CompileToPCode();
                    break;
                case DOWNLOAD_PCODE_TODEVICE:
                    // The raw value is passed on; ValidatingDownloadPCodeToDevice casts it to a
                    // SystemDeviceBrick only when it finally starts the download.
                    ValidatingDownloadPCodeToDevice(propertyValue);
                    break;
                case UPLOAD_PCODE_TOPC:
                    // A value that is not a SystemDeviceBrick becomes null here, and
                    // UploadPCodeFromDevice dereferences its argument at once.
                    UploadPCodeFromDevice(propertyValue as SystemDeviceBrick);
                    break;
                case SAVE_FILE_AS:
                    // The Save As handler reads neither its sender nor its arguments except to
                    // re-post itself, so fresh objects are passed in.
                    SaveAsButtonClick(new object(), new EventArgs());
                    break;
                case SAVE_FILE:
                    SaveFile();
                    break;
                case CLOSE_FIRMWAREUPDATER:
                    // Returns instead of breaking, so this property is not removed from the GUI
                    // manager's stored properties below, unlike the action requests.
                    SetFirmwareUpdater(propertyValue as LaunchFirmwareUpdater.LaunchFirmwareUpdater);
                    return;
                case OPEN_LOGICPANEL:
                    // Graphical editor logic is opened with Logic ID 256, the lowest value the
                    // download accepts.
                    OpenLogicFunctionfromGE(propertyValue as LogicStatementList, 256);
                    break;
                default:
                    // Base properties also return early and skip the removal below.
                    base.SetPropertyValue(propertyName, propertyValue);
                    return;
            }
            // The GUI manager keeps what is set on the panel and hands it to each editor opened later: a request,
            // once run, is taken out, so that no later editor runs it again.
            (GetPropertyValue(GUI_MANAGER_PROPERTY) as GUIManager.Architecture.IGUIManagerPort)?.GetPanelData(CUSTOM_LOGIC_PANEL)?.Presenter?.GetFunctionnalProperties()?.Remove(propertyName);
        }

        /// <summary>
        /// A null updater is ignored and leaves any earlier one in place.
        /// </summary>
        private void SetFirmwareUpdater(LaunchFirmwareUpdater.LaunchFirmwareUpdater launchFirmwareUpdater)
        {
            if (launchFirmwareUpdater != null)
            {
                firmwareUpdater = launchFirmwareUpdater;
            }
        }

        public void CreateNewFile()
        {
            try
            {
                // Like every action in this region, it checks InvokeRequired and re-posts itself
                // with BeginInvoke, so a caller on another thread returns before the work is done.
                if (InvokeRequired)
                {
                    BeginInvoke(new CreateNewFileDelegate(CreateNewFile));
                    return;
                }

                Document document = DocumentManager.CreateNewDocument();
                // The tab name comes from the DocumentId, so document 3 gives Untitled3.lf; with
                // IsSaved false the first Save shows a file dialog to pick a real path.
                LogicEditorTabPage logicPage = new LogicEditorTabPage("Untitled" + document.DocumentId + ".lf", document.LogicStatementList);
                logicPage.IsSaved = false;
                LogicFileHeader tempprogram = new LogicFileHeader("Untitled" + document.DocumentId + ".lf");
                // A new document starts with the three header comment lines from LogicFileHeader
                // followed by one empty statement for the caret.
                document.LogicStatementList.Add(new LogicStatement(tempprogram.HeaderComment[0]));
                document.LogicStatementList.Add(new LogicStatement(tempprogram.HeaderComment[1]));
                document.LogicStatementList.Add(new LogicStatement(tempprogram.HeaderComment[2]));
                document.LogicStatementList.Add(new LogicStatement());
                // The view is registered with DocumentManager before it is rendered and added as a
                // tab; later actions find this document through the tab's DocumentId.
                DocumentManager.AddView(logicPage, document);
                logicPage.UpdateTextView(document.LogicStatementList);
                tcLogicEditor.TabPages.Add(logicPage);
                tcLogicEditor.SelectedTab = logicPage;
                // Focus and caret move to the end so typing starts on the empty statement added
                // after the header.
                logicPage.TextualEditor.Focus();
                logicPage.TextualEditor.Caret.MoveAbsoluteEnd(false);
            }
            catch (Exception ex)
            {
                // Any failure is reported with its message and stack trace.
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

        public void CloseFile()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new CloseFileDelegate(CloseFile));
                return;
            }
            // Goes through the same handler as the tab's close box, passing null sender and
            // arguments, which that handler does not read.
            tcLogicEditor_ClosePressed(null, null);
        }

        public void OpenFile(string fileName)
        {
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new OpenFileDelegate(OpenFile), new object[] { fileName });
                    return;
                }

                // If the file is already open, its tab is selected instead of opening a second
                // copy.
                for (int i = 0; i < tcLogicEditor.TabPages.Count; i++)
                {
                    LogicEditorTabPage tab = (LogicEditorTabPage)tcLogicEditor.TabPages[i];
                    // File names are compared as plain strings with ==, case included, so only an
                    // identical path string selects the existing tab.
                    if (tab.FileName == fileName)
                    {
                        tcLogicEditor.SelectedTab = tab;
                        return;
                    }
                }

                // A load failure throws here, before any document or tab has been created.
                LogicStatementList logicPrimitives = LogicHelper.LoadLogicFileFromFile(fileName);

                Document document = DocumentManager.CreateNewDocument();
                document.LogicStatementList = logicPrimitives;
                LogicEditorTabPage logicPage = new LogicEditorTabPage(fileName, document.LogicStatementList);
                DocumentManager.AddView(logicPage, document);
                logicPage.UpdateTextView(document.LogicStatementList);
                // A file just loaded from disk matches its saved copy, so it is marked clean and
                // saved; a later Save writes straight to this path.
                logicPage.IsDirty = false;
                logicPage.IsSaved = true;
                tcLogicEditor.TabPages.Add(logicPage);
                tcLogicEditor.SelectedTab = logicPage;
            }
            catch (InvalidLogicFileException ex)
            {
                // An invalid file reports message and stack trace, an empty file reports message
                // and source in the next catch, and any other failure is dropped with no message
                // and no tab.
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
            catch (EmptyLogicFileException eex)
            {
                MessageBox.Show(eex.Message + eex.Source);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns the words read by UploadPCodeFromDevice into a new untitled .lf tab; it has no
        /// InvokeRequired check, and its caller reaches it only after moving to the UI thread.
        /// </summary>
        private void OpenLogicFunctionfromDevice(ushort[] Pcodes)
        {
            try
            {
                LogicStatementList logicPrimitives = LogicHelper.LoadLogicFileFromDevice(Pcodes);

                Document document = DocumentManager.CreateNewDocument();
                document.LogicStatementList = logicPrimitives;
                LogicEditorTabPage logicPage = new LogicEditorTabPage("Untitled" + document.DocumentId + ".lf", document.LogicStatementList);
                DocumentManager.AddView(logicPage, document);
                logicPage.UpdateTextView(document.LogicStatementList);
                // Marked clean so closing it right away does not prompt; IsSaved is not set here.
                logicPage.IsDirty = false;
                tcLogicEditor.TabPages.Add(logicPage);
                tcLogicEditor.SelectedTab = logicPage;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Changes the caller's list in place: the LOGIC_ID statement stays inserted at index 0
        /// even when compilation fails and no tab is opened.
        /// </summary>
        public void OpenLogicFunctionfromGE(LogicStatementList statements, ushort LogicID)
        {
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new OpenLogicFunctionfromGEDelegate(OpenLogicFunctionfromGE), new object[] { statements, LogicID });
                    return;
                }

                // Both windows are hidden first; their contents are not cleared and the compile
                // state used for downloads is not touched.
                errorWindow.Display(false);
                pcodeWindow.Display(false);

                // Insert LogicID Primitive at the begining of the list 

                LogicPrimitive prim = new LogicPrimitive();
                prim.Schema = LogicHelper.LogicPrimitiveSchemas["LOGIC_ID"];
                // The ID goes into the primitive's first argument, and the primitive's ToString
                // gives the text the new statement is built from.
                prim.Arguments[0] = LogicID;
                LogicStatement compileLogicID = new LogicStatement(prim.ToString());
                // The LOGIC_ID statement goes first in the list because the download reads the
                // Logic ID from the start of the compiled program.
                statements.Insert(0, compileLogicID);

                // Compile before opening in TeSyS
                LogicCompiler compiler = new LogicCompiler();
                // Unlike CompileToPCode, this compiler's LogicID property is not set; the ID
                // reaches the program only through the inserted statement.
                compiler.LogicStatements = statements;
                compiler.Compile();

                // The program is opened in a tab only if it compiles without errors; otherwise
                // only a warning is shown.
                if (compiler.Errors.Count > 0)
                {
                    MessageBox.Show("Graphical editor contains error !", "Graphical editor ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    Document document = DocumentManager.CreateNewDocument();
                    document.LogicStatementList = statements;
                    // Tabs from the graphical editor get the .glf suffix, while new and uploaded
                    // tabs get .lf.
                    LogicEditorTabPage logicPage = new LogicEditorTabPage("Untitled" + document.DocumentId + ".glf", document.LogicStatementList);
                    DocumentManager.AddView(logicPage, document);
                    logicPage.UpdateTextView(document.LogicStatementList);
                    logicPage.IsDirty = false;
                    tcLogicEditor.TabPages.Add(logicPage);
                    tcLogicEditor.SelectedTab = logicPage;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

        public void SaveFile()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SaveFileDelegate(SaveFile));
                return;
            }

            // With no tab selected this is null and the warning at the end is shown; a selected
            // tab that is not a LogicEditorTabPage makes the cast throw.
            LogicEditorTabPage activeTab = (LogicEditorTabPage)GetActiveView();

            if (activeTab != null)
            {
                // A page never saved has no real path, so a file dialog is shown first; a
                // cancelled dialog saves nothing.
                if (!activeTab.IsSaved)
                {
                    if (systemDevice == null)
                    {
                        // Uses the kernel from the base class, so SetKernel must have run with a
                        // non-null kernel before the first save of an untitled page.
                        systemDevice = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                    }

                    // The dialog is shown through the device's FunctionManager; the result array
                    // holds a status in slot 0, where 1 means a file was chosen, and the settings
                    // with SelectedFile in slot 1.
                    object[] tabResults = systemDevice.FunctionManager.DisplayFileDialogBox(
                      new FileDialogSettings(
                        "SaveFileDialog",
                        Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                        String.Empty,
                        "Logic files (*.lf)|*.lf",
                        false)
                      );

                    if (tabResults != null && (int)tabResults[0] == 1)
                    {
                        FileDialogSettings fileChosen = tabResults[1] as FileDialogSettings;
                        string logicPath = fileChosen.SelectedFile;
                        // The tab takes the chosen path before writing, so it keeps that name even
                        // if the write below fails.
                        activeTab.FileName = logicPath;
                        SaveFileAs(activeTab.FileName);
                    }
                }
                else
                {
                    // Pages saved before write straight to their current FileName without a
                    // dialog.
                    SaveFileAs(activeTab.FileName);
                }
            }
            else
            {
                MessageBox.Show("Not a valid logic file or empty logic file.",
                  "Logic Program Save", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Writes whichever tab is selected, not the tab the path was chosen for, so callers must
        /// leave the intended tab selected; the path argument only decides where the file goes.
        /// </summary>
        public void SaveFileAs(string filePath)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SaveFileAsDelegate(SaveFileAs), new object[] { filePath });
                return;
            }
            // With no documents open there is nothing to save.
            if (DocumentManager.DocumentCount == 0)
            {
                return;
            }
            try
            {
                // A selected tab that is not a LogicEditorTabPage becomes null here, and the
                // exception from using it is swallowed by the catch below.
                LogicEditorTabPage tabtoSave = tcLogicEditor.SelectedTab as LogicEditorTabPage;

                // Pushes the editor text into the statement list before writing, so the file holds
                // what is on screen.
                tabtoSave.UpdateChanges();

                Document document = DocumentManager.GetDocument(tabtoSave.DocumentId);

                LogicHelper.SaveLogicPrimitives(filePath, document.LogicStatementList, true);

                // The flags change only after SaveLogicPrimitives returns; a thrown write is
                // swallowed silently and leaves the tab dirty and unsaved, which is the only sign
                // callers get of the failure.
                tabtoSave.IsDirty = false;
                tabtoSave.IsSaved = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Closes the selected tab, first offering to save unsaved changes; answering No discards
        /// them, and a save that fails keeps the tab open.
        /// </summary>
        void tcLogicEditor_ClosePressed(object sender, EventArgs e)
        {
            if (tcLogicEditor.SelectedTab != null)
            {
                LogicEditorTabPage tabtoClose = tcLogicEditor.SelectedTab as LogicEditorTabPage;

                // A tab with IsDirty false closes without any prompt.
                if (tabtoClose.IsDirty)
                {
                    if (System.Windows.Forms.MessageBox.Show("The Logic File is modified, Do you want to save the changes?", "Tesys T", MessageBoxButtons.YesNo) ==
                  System.Windows.Forms.DialogResult.Yes)
                    {
                        if (!tabtoClose.IsSaved)
                        {
                            if (systemDevice == null)
                            {
                                systemDevice = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                            }

                            object[] result = systemDevice.FunctionManager.DisplayFileDialogBox(
                              new FileDialogSettings(
                                "SaveFileDialog",
                                Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                                String.Empty,
                                "Logic files (*.lf)|*.lf",
                                false)
                              );

                            // Cancelling the dialog falls through and closes the tab with its
                            // changes discarded; only a save that was tried and failed returns
                            // early.
                            if (result != null && (int)result[0] == 1)
                            {
                                FileDialogSettings fileChosen = result[1] as FileDialogSettings;
                                string logicPath = fileChosen.SelectedFile;

                                SaveFileAs(logicPath);
                                // A save that failed leaves the page dirty, and it stays open with its
                                // changes.
                                if (tabtoClose.IsDirty)
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // For a tab saved before, SaveFile writes to its existing path, and
                            // the dirty flag afterwards tells whether that write worked.
                            SaveFile();
                            if (tabtoClose.IsDirty)
                            {
                                return;
                            }
                        }
                    }
                }

                // The tab leaves the control and its view leaves DocumentManager together, before
                // the compile state is checked.
                tcLogicEditor.TabPages.Remove(tabtoClose);
                DocumentManager.RemoveView(tabtoClose);

                // Closing the tab that was last compiled clears the compile state so its output
                // cannot be downloaded from another tab.
                if (tabtoClose.FileName == CompilePath)
                {
                    ClosePcodeAndErrorWindow();
                    IsValidCompile = false;
                }
            }
        }

        Document GetActiveDocument()
        {
            if (tcLogicEditor.SelectedTab != null)
            {
                // Null when no tab is selected; otherwise the Document is found by the selected
                // tab's DocumentId.
                return DocumentManager.GetDocument((tcLogicEditor.SelectedTab as LogicEditorTabPage).DocumentId);
            }
            return null;
        }

        IView GetActiveView()
        {
            // The selected tab as IView, or null when none is selected or the tab does not
            // implement IView.
            if (tcLogicEditor.SelectedTab != null)
            {
                return tcLogicEditor.SelectedTab as IView;
            }
            return null;
        }

        public void CompileToPCode()
        {
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new CompileToPCodeDelegate(CompileToPCode));
                    return;
                }

                Document activeDocument = GetActiveDocument();
                LogicEditorTabPage tempLogicPage = null;

                if (activeDocument != null)
                {
                    // Pushes the editor text into the document's statement list before the list is
                    // read, as SaveFileAs does before writing.
                    GetActiveView().UpdateChanges();

                    // get logic primitive list for logic

                    LogicStatementList logicstmlist = activeDocument.LogicStatementList;

                    tempLogicPage = tcLogicEditor.SelectedTab as LogicEditorTabPage;

                    if (tempLogicPage == null)
                    {
                        // Thrown when the selected tab is not a LogicEditorTabPage; the catch
                        // below shows it as a message with its stack trace.
                        throw new InvalidOperationException("Not a valid logic file or empty logic file");
                    }

                    LogicCompiler compiler = new LogicCompiler();
                    IAttribute operatingMode = null;
                    if (systemDevice == null)
                    {
                        systemDevice = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

                    }
                    // Without a CONTROLLER sub-device, or without the operating mode attribute on
                    // it, the compiler keeps its own LogicID value.
                    if (systemDevice.SubDevices.ContainsKey("CONTROLLER"))
                    {
                        operatingMode = systemDevice.SubDevices["CONTROLLER"].ParametersManager.GetAttribute(OPMODE_CURVALATT_PATH);
                    }

                    LogicPrimitiveList LPs;
                    // When the controller sub-device exposes the operating mode, its value becomes
                    // the compiler's Logic ID.
                    if (operatingMode != null)
                    {
                        // AsObject must return a boxed ushort; unboxing a boxed value of any other
                        // type throws InvalidCastException, which the catch below reports.
                        ushort curValue = (ushort)operatingMode.AsObject();
                        compiler.LogicID = curValue;
                    }

                    compiler.LogicStatements = activeDocument.LogicStatementList;

                    // Hiding the error window before compiling removes errors from an earlier
                    // compile from view when this one succeeds.
                    errorWindow.Display(false);
                    compiler.Compile();
                    if (compiler.Errors.Count != 0)
                    {
                        // The new error list is bound and shown, and the PCode window is emptied
                        // and hidden so no output of an earlier compile stays on screen.
                        errorWindow.SetDataSource(compiler.Errors);
                        errorWindow.Display(true);
                        pcodeWindow.Clear();
                        pcodeWindow.Display(false);
                        // CompilePath is recorded even on failure, so the download check compares
                        // against the latest compile attempt.
                        IsValidCompile = false;
                        CompilePath = tempLogicPage.FileName;
                        return;
                    }
                    else
                    {
                        // A compile with no errors but no output does not count as valid, so the
                        // download stays blocked.
                        if (compiler.LogicPrimitives.Count != 0)
                        {
                            pcodeWindow.Display(true);
                            IsValidCompile = true;
                            // Clearing IsModified marks the tab as matching this compile;
                            // ValidatingDownloadPCodeToDevice asks before downloading while it is
                            // set.
                            tempLogicPage.IsModified = false;
                            CompilePath = tempLogicPage.FileName;
                        }
                        else
                        {
                            // An empty compile leaves CompilePath as it was and neither shows nor
                            // hides the PCode window.
                            IsValidCompile = false;
                        }

                        LPs = compiler.LogicPrimitives;
                    }
                    // The window receives the primitive list on both error-free branches,
                    // including an empty list.
                    pcodeWindow.Primitives = LPs;

                }
                else
                {
                    MessageBox.Show("Not a valid logic file or empty logic file.",
                        "Logic Program Compile", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    IsValidCompile = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

        void errorWindow_OnErrorSelected(LogicErrorEventArgs args)
        {
            // Jumps in the active tab, which need not be the tab that produced the errors; the
            // error's Index is used as the line number.
            IView view = GetActiveView();
            if (view != null)
            {
                (view as LogicEditorTabPage).GotoLine((int)args.LogicError.Index);
            }
        }

        /// <summary>
        /// Property names understood by SetPropertyValue; CUSTOM_LOGIC_PANEL is the panel's own key
        /// in the GUI manager, used when routing requests back to it and when removing handled
        /// ones.
        /// </summary>
        public const string CUSTOM_LOGIC_PANEL = "CustomLogicPanel";
        public const string COMPILE_TO_PCODE = "CompileToPCode";
        public const string NEW_FILE = "NewFile";
        public const string OPEN_FILE = "OpenFile";
        public const string CLOSE_FILE = "CloseFile";
        public const string DOWNLOAD_PCODE_TODEVICE = "DownloadPCodeToDevice";
        public const string UPLOAD_PCODE_TOPC = "UploadPCodeFromDevice";
        public const string SAVE_FILE_AS = "SaveFileAs";
        public const string SAVE_FILE = "SaveFile";
        public const string CLOSE_FIRMWAREUPDATER = "CloseFirmwareUpdater";
        public const string OPEN_LOGICPANEL = "OpenLogicPanel";


        /// <summary>
        /// Only starts a download when the PCode window is visible, which happens after an
        /// error-free compile with output; otherwise nothing happens and no message is shown.
        /// </summary>
        public void DownloadPCodeToDevice(SystemDeviceBrick sysDevice)
        {
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new DownloadPCodeToDeviceDelegate(DownloadPCodeToDevice), new object[] { sysDevice });
                    return;
                }
                // The brick stored here is the one pcodeWindow_Download connects to.
                systemDevice = sysDevice;
                if (pcodeWindow.Visible)
                {
                    // InvokeDownload leads to the window's Download event, handled by
                    // pcodeWindow_Download with the program words as sender.
                    pcodeWindow.InvokeDownload();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

        public void UploadPCodeFromDevice(SystemDeviceBrick sysDevice)
        {
            // These attributes are fetched before the InvokeRequired check, so on a worker thread
            // they are fetched once here and again in the invoked call.
            progressBarValueAttribute = (Int16Attribute)sysDevice.ExtraDataParametersManager.GetAttribute(PROGRESSBARVALUE_PATH);
            currentOperationLabelAttribute = (StringAttribute)sysDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL);
            progressTitle = UPLOADCUSTOMLOGIC_PROGRESSTITLE;
            // The label is set and DoEvents pumps pending messages so the text appears before the
            // blocking register work begins.
            currentOperationLabelAttribute.ChangeFromString(this, progressTitle);
            Application.DoEvents();
            ThreadingUtilities utils = null;
            ushort[] finalArray = null;
            IReadWriteUtils readwriteUtils = null;

            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new UploadPCodeFromDeviceDelegate(UploadPCodeFromDevice), new object[] { sysDevice });
                    return;
                }
                // A null access object or a failed connection ends the upload quietly; the finally
                // block still resets the status bar.
                readwriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(sysDevice);

                if (readwriteUtils == null || !readwriteUtils.ConnectToDevice())
                {
                    return;
                }

                currentOperationLabelAttribute.ChangeFromString(this, progressTitle);

                //inform that custom logic transaction started.
                utils = ThreadingUtilities.GetInstance();
                // Blocks until no other custom logic transaction is running, then marks this one
                // as started; every exit path after this must call
                // NotifyCustomLogicTransactionEnd.
                utils.CustomLogicTransactionEvent.WaitOne();
                utils.NotifyCustomLogicTransactionStart();

                //set logiconly bit in flash.
                ushort configRegister = 0;
                // A failed config register read aborts the upload here, before any bit is changed
                // and before any tab is opened.
                if (readwriteUtils.ReadConfigRegister(ref configRegister) == false)
                {
                    readwriteUtils.DisconnectFromDevice();
                    utils.NotifyCustomLogicTransactionEnd();
                    return;
                }

                // Bit 0 of the config register is set for the duration of the transfer and cleared
                // again at the end of the read.
                if (RegisterUtilities.GetBitState(configRegister, 0) != true)
                {
                    configRegister = RegisterUtilities.SetBitValue(configRegister, 0, true);
                    readwriteUtils.WriteConfigRegister(configRegister);
                }

                ushort tokenRegister = 0;
                if (readwriteUtils.ReadTokenRegister(ref tokenRegister) == false)
                {
                    readwriteUtils.DisconnectFromDevice();
                    utils.NotifyCustomLogicTransactionEnd();
                    return;
                }
                //Start opening transaction 
                readwriteUtils.WriteWindowTypeRegister(1);
                // With window type 1 written just above, offset 0 and the token value just read
                // open the read transaction.
                readwriteUtils.WriteOffsetRegister(0);
                readwriteUtils.WriteTokenRegister(tokenRegister);
                int timeOutCounter;
                // Polls once a second for at most 10 tries while the device reports a zero token;
                // after that the value is used as it stands, even if still zero.
                for (timeOutCounter = 0; tokenRegister == 0 && timeOutCounter < 10; timeOutCounter++)
                {
                    System.Threading.Thread.Sleep(1000);
                    readwriteUtils.ReadTokenRegister(ref tokenRegister);
                }
                // The device keeps the current token in the high byte of the token register;
                // shifting by 8 takes it, and the increment gives the next token to use. Example:
                // register 0x0700 gives 7, then 8, so the first block token is 8 * 256 + 1 = 2049.
                tokenRegister = (ushort)(tokenRegister >> 8);
                tokenRegister++;
                // A token word is the sequence number in the high byte and a command code in the
                // low byte; code 1 here is the one used for each program block read.
                ushort token = (ushort)(tokenRegister * 256 + 1);

                //Read For program details.
                ushort[] programDetails = readwriteUtils.ReadProgramDetailsBlock();

                // Word 0 of the details block plus one is taken as the token count and word 1 as
                // the offset step between blocks; the token register is cleared before the block
                // reads begin.
                readwriteUtils.WriteTokenRegister(0);
                //Read Program in blocks of 16 tokens each
                ushort numTokens = (ushort)(programDetails[0] + 1);
                ushort blockSize = programDetails[1];

                // Rounds up so a partial final block is still read; finalArray is sized to whole
                // blocks and may hold trailing words past the program.
                int numBlocks = (int)Math.Ceiling((double)(numTokens) / 16);
                // Example: details word 0 of 40 gives 41 tokens, so 3 blocks and a 48-word array;
                // a word 0 of 65535 wraps to 0 tokens in the ushort cast, giving no blocks.
                finalArray = new ushort[numBlocks * 16];
                ushort[] tempArray = new ushort[16];
                int reqCounter = 0;
                int finalArrayIndex = 0;
                for (reqCounter = 0, finalArrayIndex = 0; ((reqCounter) < numBlocks); reqCounter++)
                {
                    readwriteUtils.WriteWindowTypeRegister(1);
                    // Each block request names its word offset and the current token before
                    // ReadProgramBlock returns the words.
                    readwriteUtils.WriteOffsetRegister((ushort)finalArrayIndex);
                    readwriteUtils.WriteTokenRegister(token);
                    ushort[] returnVal = readwriteUtils.ReadProgramBlock();
                    returnVal.CopyTo(finalArray, finalArrayIndex);
                    tokenRegister++;
                    // The sequence number fits in one byte, so it wraps from 255 back to 0 to keep
                    // the token word within the high byte.
                    if (tokenRegister > 0xFF)
                    {
                        tokenRegister = 0;
                    }
                    token = (ushort)(tokenRegister * 256 + 1);
                    //Notify peogress.
                    NotifyProgress(progressTitle, (uint)numBlocks, (uint)(reqCounter + 1));
                    // DoEvents lets the status bar repaint between blocks; for example after block
                    // 2 of 3 the bar shows 66 percent.
                    Application.DoEvents();
                    // The write offset advances by the device-reported block size, not by 16,
                    // while CopyTo writes whatever length ReadProgramBlock returns; the two must
                    // agree or the copy overruns or leaves gaps.
                    finalArrayIndex += blockSize;
                }
               
                //set the token to read last block.
                ushort lastBlockToken = (ushort)((tokenRegister) * 256 + 5);
                // Uses command code 5 with the sequence number after the final block; nothing is
                // read back for this write.
                readwriteUtils.WriteWindowTypeRegister(1);
                readwriteUtils.WriteOffsetRegister(0);
                readwriteUtils.WriteTokenRegister(lastBlockToken);
                //reset logiconly bit
                configRegister = RegisterUtilities.SetBitValue(configRegister, 0, false);
                readwriteUtils.WriteConfigRegister(configRegister);

                readwriteUtils.DisconnectFromDevice();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message + exp.StackTrace);
                // A read that failed part way clears the logic-only bit and disconnects as its end
                // does, and opens no tab on the words not read.
                if (readwriteUtils != null)
                {
                    ushort configRegister = 0;
                    if (readwriteUtils.ReadConfigRegister(ref configRegister))
                    {
                        configRegister = RegisterUtilities.SetBitValue(configRegister, 0, false);
                        readwriteUtils.WriteConfigRegister(configRegister);
                    }
                    readwriteUtils.DisconnectFromDevice();
                }
                return;
            }
            finally
            {
                if (utils != null)
                {
                    utils.NotifyCustomLogicTransactionEnd();
                }
                // Runs whether the read succeeded or failed, resetting the status label and
                // progress bar to idle.
                currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
                // Both status bar attributes must be non-null here, since they are used without
                // checks; they were fetched before the try.
                progressBarValueAttribute.ChangeFromString(this, "0");
            }
            // Reached only after a read that ran to its end: early returns and a caught exception
            // leave before it.
            OpenLogicFunctionfromDevice(finalArray);
        }

        /// <summary>
        /// The sender is an ArrayList of boxed ushort program words; each is unboxed, so an element
        /// of another type throws before anything is sent.
        /// </summary>
        void pcodeWindow_Download(object sender, EventArgs e)
        {
            ArrayList downloadcodes = (System.Collections.ArrayList)sender;

            //Converting array list to ushort array for validating CRCs
            ushort[] programArray = new ushort[downloadcodes.Count];
            ushort code = 0;
            int tempcounter = 0;
            DialogResult userChoice = DialogResult.None;

            foreach (var value in downloadcodes)
            {
                code = (ushort)value;
                programArray[tempcounter++] = code;
            }

            // Built from systemDevice as last set, by DownloadPCodeToDevice or by a lazy lookup in
            // a button handler.
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);

            if (readWriteUtils == null || !readWriteUtils.ConnectToDevice())
            {
                return;
            }
            // Connects a second time only to read the controller reference and disconnects right
            // away; later register calls go through the same readWriteUtils object.
            if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
            {
                // Only item 0 of the controller info is kept, as text, for the FDR check further
                // down.
                ArrayList controllerData = readWriteUtils.ReadControllerInfo();
                readWriteUtils.DisconnectFromDevice();
                controllerRef = controllerData[0].ToString();
            }

            //reading Available Logic memory space to prevent writing the Logic Progam, if its too large
            ushort logicMemSpace = 0;
            // The read's success flag is not checked; if it fails logicMemSpace stays 0, and any
            // non-empty program then counts as too large.
            readWriteUtils.ReadLogicMemSpaceRegister(ref logicMemSpace);

            // The device-reported free space is compared in tokens against the compiled length;
            // too large forces the result to Cancel so nothing is written.
            if (logicMemSpace < programArray.Length)
            {
                readWriteUtils.DisconnectFromDevice();
                StringBuilder memoryExceedMessage = new StringBuilder();
                memoryExceedMessage.AppendLine("Available Custom Logic space exceeded.");
                memoryExceedMessage.AppendLine("Compiled size must be below 8192 Tokens.");
                memoryExceedMessage.AppendLine("Press Ok to abort the download.");

                userChoice = System.Windows.Forms.MessageBox.Show(this, memoryExceedMessage.ToString(), "Error",
                      MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // The box only offers OK, so its result is replaced with Cancel to skip every step
                // that follows.
                userChoice = System.Windows.Forms.DialogResult.Cancel;
            }

            if (userChoice != DialogResult.Cancel)
            {
                userChoice = System.Windows.Forms.DialogResult.None;
                // 1536 tokens is the size above which the FDR warning is shown, and only for
                // controller references containing "EBD" or "EFM"; choosing Cancel there skips the
                // download.
                if (programArray.Length > 1536)
                {
                    if (controllerRef.Contains("EBD") || controllerRef.Contains("EFM"))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("The size of Custom Logic exceeds 3kBytes (1.5k Tokens).");
                        sb.AppendLine("If using Fast Device Replacement (FDR) feature,");
                        sb.AppendLine("the Custom Logic is too large to be stored to the backup server.");
                        userChoice = System.Windows.Forms.MessageBox.Show(this, sb.ToString(), "Logic Program Download",
                          MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    }
                }

                // An empty program ends the handler with this exception, which is raised outside
                // any try in this method.
                if (programArray.Length == 0)
                {
                    throw new InvalidOperationException("There is no Program Code to download");
                }
            }

            if (userChoice != DialogResult.Cancel)
            {
                //when the LogicID is invalid, cancel the download thread 
                ushort LogicID = programArray[2];
                // Word 2 of the compiled program is read as the Logic ID and must lie in 256 to
                // 511: 300 passes, 600 stops the download; a program shorter than three words
                // raises an index exception instead.
                if (!((LogicID >= 256) && (LogicID <= 511)))
                {
                    // if logicID is invalid then displays a message
                    StringBuilder invalidLogicid = new StringBuilder();
                    invalidLogicid.AppendLine("Custom Logic Debugging");
                    invalidLogicid.AppendLine(programArray[0].ToString() + " " + programArray[1].ToString() + " " + programArray[2].ToString());

                    MessageBox.Show(this, invalidLogicid.ToString(), "Logic Program Download", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    throw new InvalidOperationException("Logic_ID must be first line of Custom Logic code and be set between 256 and 511");

                }

                //inform that custom logic transaction started.
                ThreadingUtilities utils = ThreadingUtilities.GetInstance();
                // Same handshake as the upload; the finally block at the end of this method
                // releases it whether the transfer succeeds or throws.
                utils.CustomLogicTransactionEvent.WaitOne();
                utils.NotifyCustomLogicTransactionStart();

                //set logiconly bit in flash.
                ushort cfgRegister = 0;
                if (readWriteUtils.ReadConfigRegister(ref cfgRegister) == false)
                {
                    readWriteUtils.DisconnectFromDevice();
                    utils.NotifyCustomLogicTransactionEnd();
                    return;
                }

                cfgRegister = RegisterUtilities.SetBitValue(cfgRegister, 0, false);
                readWriteUtils.WriteConfigRegister(cfgRegister);

                if (RegisterUtilities.GetBitState(cfgRegister, 0) != true)
                {
                    cfgRegister = RegisterUtilities.SetBitValue(cfgRegister, 0, true);
                    readWriteUtils.WriteConfigRegister(cfgRegister);
                }

                ushort tkRegister = 0;
                // Only the high byte is kept in the next step; for example a register value of
                // 0x0500 gives sequence number 5.
                readWriteUtils.ReadTokenRegister(ref tkRegister);
                //lower byte - current token
                //higher byte - next token
                tkRegister = (ushort)(tkRegister >> 8);


                //Release the allocated memory, in case of timeout, if any error occurs
                try
                {
                    // All download commands share the token layout of sequence number high and
                    // command code low: 2 pre-download, 3 block write, 4 free memory, 5
                    // post-download.
                    ushort tokenDownload = (ushort)(tkRegister * 256 + 3);
                    ushort tokenPreDownload = (ushort)(tkRegister * 256 + 2);
                    ushort tokenPostDownload = (ushort)(tkRegister * 256 + 5);
                    ushort tokenFreeMem = (ushort)(tkRegister * 256 + 4);

                    //Release memory initiative
                    readWriteUtils.WriteTokenRegister(tokenFreeMem);

                    // The free-memory command above used the sequence number as read; it is
                    // advanced for the open command, so 5 becomes 6 and tokenOpen is 6 * 256 + 1 =
                    // 1537.
                    tkRegister++;
                    ushort tokenOpen = (ushort)(tkRegister * 256 + 1);

                    readWriteUtils.WriteTokenRegister(tokenOpen);

                    // Blocks of 16 words match the 16 payload slots in each 19-word frame built
                    // below.
                    ArrayList downloadBlockByteArray = GetProgramCodebyOffset(programArray, 16);
                    //each 16 tokens to be sent on writing
                    tkRegister++;
                    //to have message regarding loading in progress
                    progressTitle = DOWNLOADCUSTOMLOGIC_PROGRESSTITLE;

                    // The status bar attributes come from the current brick; when none is found,
                    // the attributes from an earlier transfer are used again.
                    if (systemDevice == null && kernel != null)
                    {
                        systemDevice = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                    }

                    if (systemDevice != null)
                    {
                        this.progressBarValueAttribute = (Int16Attribute)systemDevice.ExtraDataParametersManager.
                          GetAttribute(PROGRESSBARVALUE_PATH);

                        currentOperationLabelAttribute = (StringAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL);

                        currentOperationLabelAttribute.ChangeFromString(this, progressTitle);
                        Application.DoEvents();
                    }

                    for (int i = 0; i < downloadBlockByteArray.Count; i++)
                    {
                        // Each block token uses command code 3 with the current sequence number,
                        // which advances after every block.
                        tokenDownload = (ushort)(tkRegister * 256 + 3);
                        //offset mode, offset 0, download token, block size in bytes,tokens

                        ushort[] insertByteArray = new ushort[19];
                        ushort[] codeInBytes = (ushort[])downloadBlockByteArray[i];
                        // Each frame is 19 words: offset mode 1, word offset of the block, the
                        // block token, then 16 program words. Example: block 2 starts at offset
                        // 32.
                        insertByteArray[0] = 1;
                        insertByteArray[1] = (ushort)(i * 16);
                        insertByteArray[2] = tokenDownload;
                        // The copy runs over the block's length, 16 for every block from
                        // GetProgramCodebyOffset, filling slots 3 to 18.
                        for (int tempcount = 0; tempcount < codeInBytes.Length; tempcount++)
                        {
                            insertByteArray[tempcount + 3] = codeInBytes[tempcount];

                        }

                        // A write that the device does not take ends the download with this error
                        // instead of its report of completion.
                        if (!readWriteUtils.WriteProgramBlock(insertByteArray))
                        {
                            throw new InvalidOperationException("Download to Device Failed!");
                        }
                        tkRegister++;
                        // The sequence number wraps back to 0 after 255 so it stays within one
                        // byte of the token word.
                        if (tkRegister > 255)
                        {
                            //token should be released, so that it can be restarted
                            tkRegister = 0;
                        }

                        // update the progress window
                        NotifyProgress(progressTitle, (uint)downloadBlockByteArray.Count, (uint)(i + 1));
                        // DoEvents lets the status bar repaint between blocks; for example after
                        // block 1 of 4 it shows 25 percent.
                        Application.DoEvents();
                    }

                    // The pre-download token uses the sequence number that follows the last block
                    // written.
                    tokenPreDownload = (ushort)(tkRegister * 256 + 2);

                    // The pre-download frame carries the program length minus one, matching the
                    // count that the read path adds one back to.
                    if (!readWriteUtils.TransferToFrame(new ushort[] { 1, 0, tokenPreDownload, (ushort)(programArray.Length - 1) }))
                    {
                        throw new InvalidOperationException("Download to Device Failed!");
                    }

                    tkRegister++;
                    tokenPostDownload = (ushort)(tkRegister * 256 + 5);

                    // The post-download frame is sent as offset mode 1, offset 0 and its token,
                    // with the sequence number advanced once more.
                    readWriteUtils.ReleaseToken(new ushort[] { 1, 0, tokenPostDownload });

                    string defaultValue = "540";

                    // After the transfer the Logic ID is written with the value "540", then bit 0
                    // of the config register is cleared again.
                    readWriteUtils.WriteRegister(LogicID, defaultValue);
                    if (readWriteUtils.ReadConfigRegister(ref cfgRegister))
                    {
                        cfgRegister = RegisterUtilities.SetBitValue(cfgRegister, 0, false);
                        readWriteUtils.WriteConfigRegister(cfgRegister);
                    }
                    readWriteUtils.DisconnectFromDevice();

                    // Success is reported before the status bar is reset to idle.
                    System.Windows.Forms.MessageBox.Show("Download to Device Completed!");
                    currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
                    progressBarValueAttribute.ChangeFromString(this, "0");
                }
                catch (Exception ex)
                {
                    // Errors from any frame write land here, including the Download to Device
                    // Failed exceptions thrown above, and are shown by message only.
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    // A transfer that failed part way clears the logic-only bit, disconnects and
                    // leaves the status bar idle, as its end does.
                    if (readWriteUtils.ReadConfigRegister(ref cfgRegister))
                    {
                        cfgRegister = RegisterUtilities.SetBitValue(cfgRegister, 0, false);
                        readWriteUtils.WriteConfigRegister(cfgRegister);
                    }
                    readWriteUtils.DisconnectFromDevice();
                    currentOperationLabelAttribute.ChangeFromString(this, string.Empty);
                    progressBarValueAttribute.ChangeFromString(this, "0");
                }
                finally
                {
                    // Ends the transaction whether the download succeeded or threw, so other
                    // waiting transactions can proceed.
                    if (utils != null)
                    {
                        utils.NotifyCustomLogicTransactionEnd();
                    }
                }
            }
        }

        /// <summary>
        /// The offset parameter is the block size in words, not a position; each list item is a new
        /// ushort array of exactly that size.
        /// </summary>
        private ArrayList GetProgramCodebyOffset(ushort[] programCodes, int offset)
        {
            ArrayList finallist = new ArrayList();
            if (programCodes.Length != 0)
            {
                // Splits the program into blocks of the given size, rounding up; the last block is
                // padded with zeros. Example: 35 words with size 16 gives 3 blocks, the last
                // holding 3 words. An empty input gives an empty list.
                double numberofPayloads = programCodes.Length / (double)offset;
                numberofPayloads = Math.Ceiling(numberofPayloads);
                // The loop index is compared with the rounded-up count held as a double, so the
                // last partial block is included.
                for (int i = 0; i < numberofPayloads; i++)
                {
                    ushort[] payloadvalue = new ushort[offset];
                    // The copy stops at whichever comes first, the end of the input or the end of
                    // the block.
                    for (int j = 0, payloadindex = (i * offset); (payloadindex < programCodes.Length && j < offset); j++, payloadindex++)
                    {
                        payloadvalue[j] = programCodes[payloadindex];
                    }
                    finallist.Add(payloadvalue);
                }
            }
            return finallist;
        }

        /// <summary>
        /// Updates the progress bar value in percent
        /// </summary>
        /// <param name="title"></param>
        /// <param name="total"></param>
        /// <param name="current"></param>
        protected void NotifyProgress(string title, uint total, uint current)
        {
            ushort percent = 0;
            // Clamped to 100 when current reaches total, which also prevents dividing by zero when
            // total is 0. Example: 3 of 8 blocks gives 37.
            if (current >= total)
            {
                percent = 100;
            }
            else
            {
                // current * 100 is computed in uint, so it stays exact while current is below
                // about 42 million.
                percent = (ushort)((current * 100) / total);
            }
            // The percent is written as text to the progress bar attribute, which must already be
            // set by the transfer that calls this.
            this.progressBarValueAttribute.ChangeFromString(this, percent.ToString());
        }

        void NewButtonClick(object sender, EventArgs e)
        {
            CreateNewFile();
        }
        /// <summary>
        /// Does not open the file itself: the chosen path is sent through the GUI manager as the
        /// OPEN_FILE functional property for CUSTOM_LOGIC_PANEL. Any failure in this handler is
        /// swallowed without a message.
        /// </summary>
        void OpenButtonClick(object sender, EventArgs e)
        {
            try
            {
                SystemDeviceBrick sysDevice = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                if (sysDevice == null)
                {
                    return;
                }

                // The start folder is the bin folder path with Configurations appended as plain
                // text.
                string fileInitialFolder = this.filesManager.BinFolderAbsolutePath.ToString() + "Configurations";

                object[] result = sysDevice.FunctionManager.DisplayFileDialogBox(
                  new FileDialogSettings(
                  "OpenFileDialog",
                  fileInitialFolder,
                  String.Empty,
                  "Rtf files (*.rtf)|*.rtf|Logic files (*.lf)|*.lf|All files|*.*",
                  false)
                );
                string extn = null;
                if (result != null && (int)result[0] == 1)
                {
                    FileDialogSettings fileChosen = result[1] as FileDialogSettings;
                    string logicPath = fileChosen.SelectedFile;
                    extn = System.IO.Path.GetExtension(logicPath);
                    // The extension test is case-sensitive, so a file ending in .LF or .RTF is
                    // rejected with the message below.
                    if (extn == ".rtf" || extn == ".lf")
                    {
                        sysDevice.guiManager.SetFunctionalProperty(CUSTOM_LOGIC_PANEL, OPEN_FILE, logicPath);
                    }
                    else
                    {
                        new StringBuilder();
                        MessageBox.Show("Please select a valid custom logic file with *.rtf and *.lf extensions",
                        "Open Custom Logic File", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        void SaveButtonClick(object sender, EventArgs e)
        {
            SaveFile();
        }

        void SaveAsButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Re-posts itself to the UI thread through an anonymous MethodInvoker, as the
                    // other actions do with their named delegates.
                    BeginInvoke((MethodInvoker)delegate { this.SaveAsButtonClick(sender, e); });
                    return;
                }

                if (this.tcLogicEditor.SelectedTab != null)
                {
                    SystemDeviceBrick sysDevice = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                    if (sysDevice == null)
                    {
                        return;
                    }
                    object[] results = sysDevice.FunctionManager.DisplayFileDialogBox(
                    new FileDialogSettings(
                    "SaveFileDialog",
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                    String.Empty,
                   "Logic files (*.lf)|*.lf",
                    false));

                    if (results != null && (int)results[0] == 1)
                    {
                        FileDialogSettings fileChosen = results[1] as FileDialogSettings;
                        string logicPath = fileChosen.SelectedFile;
                        // The active tab takes the chosen path as its FileName, then the selected
                        // tab is written there; after a successful write, plain Save keeps using
                        // that path.
                        SetFileName(logicPath);
                        SaveFileAs(logicPath);
                    }
                }
                else
                {
                    MessageBox.Show(LogicMessages.InvalidLogicDialogMsg, LogicMessages.LogicPSaveAsTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception)
            {
            }
        }

        void CompileButtonClick(object sender, EventArgs e)
        {
            CompileToPCode();
        }

        void CloseButtonClick(object sender, EventArgs e)
        {
            CloseFile();
        }

        /// <summary>
        /// Runs the same validation as the property request, passing the panel's device brick as
        /// the value.
        /// </summary>
        void DownloadButtonClick(object sender, EventArgs e)
        {
            if (systemDevice == null)
            {
                systemDevice = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            }
            ValidatingDownloadPCodeToDevice(systemDevice);
        }

        /// <summary>
        /// Starts the upload straight away on the lazily found brick, with no tab or compile check.
        /// </summary>
        void UplodButtonClick(object sender, EventArgs e)
        {
            if (systemDevice == null)
            {
                systemDevice = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            }
            UploadPCodeFromDevice(systemDevice);
        }

        /// <summary>
        /// Logic program is compiled and ready to download in case of no change made after compile
        /// </summary>
        void ValidatingDownloadPCodeToDevice(object propertyValue)
        {
            // Holds the answer to the modified-tab prompt: Yes recompiles, No keeps the older
            // output, Cancel stops.
            DialogResult result = DialogResult.None;
            if (tcLogicEditor.SelectedTab != null)
            {
                LogicEditorTabPage tabtoDownload = tcLogicEditor.SelectedTab as LogicEditorTabPage;
                // The download runs only after a valid compile of this same tab; if it was edited
                // since, the user may recompile, download as is, or cancel.
                if (!IsValidCompile)
                {
                    MessageBox.Show(LogicMessages.CompileError, LogicMessages.LogicPdownloadTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Compared by file name; the message shows the selected tab's title and the file
                // name of the compiled tab.
                if (tabtoDownload.FileName != CompilePath)
                {
                    MessageBox.Show(string.Format(LogicMessages.CompilePathError, tabtoDownload.Title, Path.GetFileName(CompilePath)),
                        LogicMessages.LogicPdownloadTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                if (tabtoDownload.IsModified)
                {
                    result = MessageBox.Show(LogicMessages.Modified, LogicMessages.LogicPdownloadTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information);
                    if (result == DialogResult.Yes)
                    {
                        // Re-enters through the button so the checks run again on the new compile
                        // result.
                        CompileToPCode();
                        // PerformClick raises Click only while the button can be selected, so a
                        // hidden button ends the request here; otherwise DownloadButtonClick
                        // re-enters this method with systemDevice instead of the original value.
                        downloadbutton.PerformClick();
                        return;
                    }
                    else if (result == DialogResult.No)
                    {
                        // Choosing No accepts the older compile output and clears the modified
                        // flag so the re-entered check passes.
                        tabtoDownload.IsModified = false;
                        // Re-enters the same way after the flag is cleared, so the modified check
                        // passes on the second run.
                        downloadbutton.PerformClick();
                        return;
                    }
                    else
                    {
                        return;
                    }

                }
                // Only this path reaches the transfer; every failed check above returns after its
                // message.
                DownloadPCodeToDevice(propertyValue as SystemDeviceBrick);
                return;
            }
            // Reached only when no tab is selected.
            MessageBox.Show(LogicMessages.InvalidLogicDialogMsg, LogicMessages.LogicPdownloadTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// To close both errorwindow and pcodewindow
        /// </summary>
        private void ClosePcodeAndErrorWindow()
        {
            // Each window is hidden and emptied only if it is currently visible.
            if (this.pcodeWindow.Visible)
            {
                pcodeWindow.Display(false);
                pcodeWindow.Clear();
            }
            if (this.errorWindow.Visible)
            {
                errorWindow.Display(false);
                errorWindow.Clear();
            }
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private Zallanex.Windows.Forms.Grid grid1;
        private Zallanex.Windows.Forms.Docker.DockManager dockManager;
        /// <summary>
        /// Tab control holding one LogicEditorTabPage per open program; its selected tab is the
        /// target of save, compile, close and download.
        /// </summary>
        private Crownwood.Magic.Controls.TabControl tcLogicEditor;
        private System.Windows.Forms.Button openbutton;
        private System.Windows.Forms.Button uploadbutton;
        /// <summary>
        /// The upload and download buttons are shown or hidden by HandleVisibility according to the
        /// connection status.
        /// </summary>
        private System.Windows.Forms.Button downloadbutton;
        private System.Windows.Forms.Button saveasbutton;
        private System.Windows.Forms.Button savebutton;
        private System.Windows.Forms.Button newbutton;
        private System.Windows.Forms.ToolTip toolTip5;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolTip toolTip7;
        private System.Windows.Forms.ToolTip toolTip4;
        private System.Windows.Forms.ToolTip toolTip3;
        private System.Windows.Forms.ToolTip toolTip6;
        /// <summary>
        /// The Close toolbar button, wired to CloseButtonClick.
        /// </summary>
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolTip toolTip8;
        private System.Windows.Forms.Button compile;

        /// <summary>
        /// Disposes the designer container, which owns the tooltips, then the base dispose, which
        /// raises Disposed and so runs the firmware updater check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a top grid of eight 60 by 52 toolbar buttons spaced 68 pixels apart above the
        /// editor tab control, both inside the dock manager that also hosts the floating windows.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.newbutton = new System.Windows.Forms.Button();
            this.openbutton = new System.Windows.Forms.Button();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip3 = new System.Windows.Forms.ToolTip(this.components);
            this.savebutton = new System.Windows.Forms.Button();
            this.toolTip4 = new System.Windows.Forms.ToolTip(this.components);
            this.saveasbutton = new System.Windows.Forms.Button();
            this.toolTip5 = new System.Windows.Forms.ToolTip(this.components);
            this.button1 = new System.Windows.Forms.Button();
            this.compile = new System.Windows.Forms.Button();
            this.toolTip6 = new System.Windows.Forms.ToolTip(this.components);
            this.uploadbutton = new System.Windows.Forms.Button();
            this.toolTip7 = new System.Windows.Forms.ToolTip(this.components);
            this.downloadbutton = new System.Windows.Forms.Button();
            this.toolTip8 = new System.Windows.Forms.ToolTip(this.components);
            this.dockManager = new Zallanex.Windows.Forms.Docker.DockManager();
            this.tcLogicEditor = new Crownwood.Magic.Controls.TabControl();
            this.grid1 = new Zallanex.Windows.Forms.Grid();
            this.dockManager.SuspendLayout();
            this.grid1.SuspendLayout();
            this.SuspendLayout();
            // 
            // newbutton
            // 
            this.newbutton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.newbutton.FlatAppearance.BorderSize = 0;
            this.newbutton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.newbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.newbutton.Image = global::TeSysTCustomLogic.Properties.Resources.NewFile;
            this.newbutton.Location = new System.Drawing.Point(0, -7);
            this.newbutton.Margin = new System.Windows.Forms.Padding(4);
            this.newbutton.Name = "newbutton";
            this.newbutton.Size = new System.Drawing.Size(60, 52);
            this.newbutton.TabIndex = 11;
            this.toolTip1.SetToolTip(this.newbutton, "New File");
            this.newbutton.UseVisualStyleBackColor = true;
            this.newbutton.Click += new System.EventHandler(this.NewButtonClick);
            // 
            // openbutton
            // 
            this.openbutton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.openbutton.FlatAppearance.BorderSize = 0;
            this.openbutton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.openbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.openbutton.Image = global::TeSysTCustomLogic.Properties.Resources.OpenFile;
            this.openbutton.Location = new System.Drawing.Point(68, -7);
            this.openbutton.Margin = new System.Windows.Forms.Padding(4);
            this.openbutton.Name = "openbutton";
            this.openbutton.Size = new System.Drawing.Size(60, 52);
            this.openbutton.TabIndex = 6;
            this.toolTip2.SetToolTip(this.openbutton, "Open File");
            this.openbutton.UseVisualStyleBackColor = true;
            this.openbutton.Click += new System.EventHandler(this.OpenButtonClick);
            // 
            // savebutton
            // 
            this.savebutton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.savebutton.FlatAppearance.BorderSize = 0;
            this.savebutton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.savebutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.savebutton.Image = global::TeSysTCustomLogic.Properties.Resources.SaveFile;
            this.savebutton.Location = new System.Drawing.Point(136, -7);
            this.savebutton.Margin = new System.Windows.Forms.Padding(4);
            this.savebutton.Name = "savebutton";
            this.savebutton.Size = new System.Drawing.Size(60, 52);
            this.savebutton.TabIndex = 8;
            this.toolTip3.SetToolTip(this.savebutton, "Save");
            this.savebutton.UseVisualStyleBackColor = true;
            this.savebutton.Click += new System.EventHandler(this.SaveButtonClick);
            // 
            // saveasbutton
            // 
            this.saveasbutton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.saveasbutton.FlatAppearance.BorderSize = 0;
            this.saveasbutton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.saveasbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saveasbutton.Image = global::TeSysTCustomLogic.Properties.Resources.SaveAs;
            this.saveasbutton.Location = new System.Drawing.Point(204, -7);
            this.saveasbutton.Margin = new System.Windows.Forms.Padding(4);
            this.saveasbutton.Name = "saveasbutton";
            this.saveasbutton.Size = new System.Drawing.Size(60, 52);
            this.saveasbutton.TabIndex = 10;
            this.toolTip4.SetToolTip(this.saveasbutton, "Save As");
            this.saveasbutton.UseVisualStyleBackColor = true;
            this.saveasbutton.Click += new System.EventHandler(this.SaveAsButtonClick);
            // 
            // button1
            // 
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Image = global::TeSysTCustomLogic.Properties.Resources.Close;
            this.button1.Location = new System.Drawing.Point(272, -7);
            this.button1.Margin = new System.Windows.Forms.Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(60, 52);
            this.button1.TabIndex = 10;
            this.toolTip5.SetToolTip(this.button1, "Close");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.CloseButtonClick);
            // 
            // compile
            // 
            this.compile.BackColor = System.Drawing.SystemColors.Control;
            this.compile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.compile.FlatAppearance.BorderSize = 0;
            this.compile.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.compile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.compile.Image = global::TeSysTCustomLogic.Properties.Resources.Compile;
            this.compile.Location = new System.Drawing.Point(340, -7);
            this.compile.Margin = new System.Windows.Forms.Padding(4);
            this.compile.Name = "compile";
            this.compile.Size = new System.Drawing.Size(60, 52);
            this.compile.TabIndex = 8;
            this.toolTip6.SetToolTip(this.compile, "Compile");
            this.compile.UseVisualStyleBackColor = false;
            this.compile.Click += new System.EventHandler(this.CompileButtonClick);
            // 
            // uploadbutton
            // 
            this.uploadbutton.BackColor = System.Drawing.SystemColors.Control;
            this.uploadbutton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.uploadbutton.FlatAppearance.BorderSize = 0;
            this.uploadbutton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.uploadbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.uploadbutton.Image = global::TeSysTCustomLogic.Properties.Resources.Upload;
            this.uploadbutton.Location = new System.Drawing.Point(408, -7);
            this.uploadbutton.Margin = new System.Windows.Forms.Padding(4);
            this.uploadbutton.Name = "uploadbutton";
            this.uploadbutton.Size = new System.Drawing.Size(60, 52);
            this.uploadbutton.TabIndex = 7;
            this.toolTip7.SetToolTip(this.uploadbutton, "Load From Device");
            this.uploadbutton.UseVisualStyleBackColor = false;
            this.uploadbutton.Click += new System.EventHandler(this.UplodButtonClick);
            // 
            // downloadbutton
            // 
            this.downloadbutton.BackColor = System.Drawing.SystemColors.Control;
            this.downloadbutton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.downloadbutton.FlatAppearance.BorderSize = 0;
            this.downloadbutton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.downloadbutton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.downloadbutton.Image = global::TeSysTCustomLogic.Properties.Resources.Download;
            this.downloadbutton.Location = new System.Drawing.Point(476, -7);
            this.downloadbutton.Margin = new System.Windows.Forms.Padding(4);
            this.downloadbutton.Name = "downloadbutton";
            this.downloadbutton.Size = new System.Drawing.Size(60, 52);
            this.downloadbutton.TabIndex = 9;
            this.toolTip8.SetToolTip(this.downloadbutton, "Store to Device");
            this.downloadbutton.UseVisualStyleBackColor = false;
            this.downloadbutton.Click += new System.EventHandler(this.DownloadButtonClick);
            // 
            // dockManager
            // 
            this.dockManager.ActiveAutoHideContent = null;
            this.dockManager.Controls.Add(this.tcLogicEditor);
            this.dockManager.Controls.Add(this.grid1);
            this.dockManager.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockManager.Location = new System.Drawing.Point(0, 0);
            this.dockManager.Margin = new System.Windows.Forms.Padding(4);
            this.dockManager.Name = "dockManager";
            this.dockManager.Size = new System.Drawing.Size(1128, 766);
            this.dockManager.TabIndex = 0;
            // 
            // tcLogicEditor
            // 
            this.tcLogicEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcLogicEditor.IDEPixelArea = true;
            this.tcLogicEditor.Location = new System.Drawing.Point(0, 37);
            this.tcLogicEditor.Margin = new System.Windows.Forms.Padding(4);
            this.tcLogicEditor.Name = "tcLogicEditor";
            this.tcLogicEditor.PositionTop = true;
            this.tcLogicEditor.ShowClose = true;
            this.tcLogicEditor.Size = new System.Drawing.Size(1128, 729);
            this.tcLogicEditor.TabIndex = 1;
            // 
            // grid1
            // 
            this.grid1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.grid1.Border = true;
            this.grid1.Columns = 0;
            this.grid1.Controls.Add(this.button1);
            this.grid1.Controls.Add(this.compile);
            this.grid1.Controls.Add(this.newbutton);
            this.grid1.Controls.Add(this.openbutton);
            this.grid1.Controls.Add(this.uploadbutton);
            this.grid1.Controls.Add(this.downloadbutton);
            this.grid1.Controls.Add(this.saveasbutton);
            this.grid1.Controls.Add(this.savebutton);
            this.grid1.Cursor = System.Windows.Forms.Cursors.Default;
            this.grid1.Dock = System.Windows.Forms.DockStyle.Top;
            this.grid1.GridColor = System.Drawing.Color.Transparent;
            this.grid1.GridLineWidth = 1F;
            this.grid1.Location = new System.Drawing.Point(0, 0);
            this.grid1.Margin = new System.Windows.Forms.Padding(4);
            this.grid1.Name = "grid1";
            this.grid1.Rows = 0;
            this.grid1.Size = new System.Drawing.Size(1128, 37);
            this.grid1.TabIndex = 0;
            this.grid1.Text = "grid1";
            // 
            // TeSysTCustomLogicPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dockManager);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "TeSysTCustomLogicPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.Size = new System.Drawing.Size(1128, 766);
            this.dockManager.ResumeLayout(false);
            this.grid1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Signatures used to re-post actions to the UI thread with BeginInvoke; each matches the
        /// parameters of the method it wraps.
        /// </summary>
        private delegate void CloseFileDelegate();
        private delegate void CompileToPCodeDelegate();
        private delegate void CreateNewFileDelegate();
        private delegate void DownloadPCodeToDeviceDelegate(SystemDeviceBrick sysDevice);
        private delegate void OpenFileDelegate(string fileName);
        private delegate void OpenLogicFunctionfromGEDelegate(LogicStatementList statements, ushort LogicID);
        private delegate void SaveFileAsDelegate(string filePath);
        private delegate void SaveFileDelegate();
        private delegate void UploadPCodeFromDeviceDelegate(SystemDeviceBrick sysDevice);

        #endregion
    }
}
