/*
 * Drives an architecture through an IAKLoaderTL instance from a Windows Forms window. It starts
 * the architecture from the executable's folder or from a loaded XML data file, saves its state to
 * a file and stops it, and lets the user call its synchronous and asynchronous services by name
 * with an XML argument. ChangeState sets which buttons are enabled after every start, stop or
 * failure. Messages from the architecture arrive through LogMessage, are marshalled to the UI
 * thread and routed by group to the log pages. Screen requests coming back open either a modal
 * dialog or extra tab pages, and stopping releases those pages before the architecture. The
 * toolbar button swaps the in-process instance for a proxy living in a separate application
 * domain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Xml;
using System.Security.Policy;
using System.Reflection;
using AKLoader.Src;
using AKLoaderTechnoLayer;
using KernelInterfaces.Architecture;

namespace AKLoader
{
	/// <summary>
	/// Frame that starts a complete HMI architecture
	/// </summary>
	public partial class AKLoaderFrame : System.Windows.Forms.Form, AKLoaderTL.IDemoFrame
	{
		/// <summary>
		/// Every handler calls through this reference, and CreateArchitectureInAnotherDomain
		/// replaces it with a cross-domain proxy, so all later calls go to the new instance.
		/// </summary>
		protected IAKLoaderTL akLoaderTL;
		/// <summary>
		/// Set by SelectFiles_Click, which leaves it null on cancel, and overwritten with the
		/// executable's folder by both start handlers before they use it.
		/// </summary>
		protected string cfgFolder;

		/// <summary>
		/// Null until the toolbar button is first used; each later use unloads the previous domain
		/// before creating the next one.
		/// </summary>
		private System.AppDomain dtmAppDomain;

		/// <summary>
		/// Holds the manager made by the latest RetrieveUseOfScreen call, which
		/// ExecuteExternalService hands to the page or dialog it creates; every retrieval
		/// overwrites it.
		/// </summary>
		private IPanelLoader iHmiManager;

		protected System.Windows.Forms.Button selectFiles;
		protected System.Windows.Forms.Button startArchi;
		protected System.Windows.Forms.Button stopArchi;
		protected System.Windows.Forms.Button startArchiFromData;
		protected System.Windows.Forms.Button saveData;
		protected System.Windows.Forms.Button close;
		protected System.Windows.Forms.Button startHMI;
		protected System.Windows.Forms.Button syncService;
		protected System.Windows.Forms.Button asyncService;
		protected System.Windows.Forms.TabControl tabControl1;
		protected System.Windows.Forms.TabPage informationsPage;
		protected System.Windows.Forms.TextBox informationLog;
		protected System.Windows.Forms.TabPage errorLogPage;
		protected System.Windows.Forms.TextBox errorLog;
		protected System.Windows.Forms.TabPage servicesPage;
		protected System.Windows.Forms.TextBox serviceLog;
		protected System.Windows.Forms.TabPage eventLogPage;
		protected System.Windows.Forms.TextBox eventLog;
		/// <summary>
		/// Last state passed to ChangeState; closing and domain switching read it to decide whether
		/// the architecture must be stopped first.
		/// </summary>
		protected StateHMI state = StateHMI.Init;
		private Panel panelButtons;
		private ToolStrip toolStrip1;
		private ToolStripButton multiprocessCheckBt;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Init and Stop enable the same buttons, Start enables the runtime actions, and Exception
		/// leaves only Stop enabled.
		/// </summary>
		protected enum StateHMI
		{
			Init,
			Start,
			Stop,
			Exception
		}

		/// <summary>
		/// Signature used to queue SetMessage on the UI thread through BeginInvoke.
		/// </summary>
		protected delegate void SetMessageDelegate(string messageGroup, string s);

		/// <summary>
		/// Constructor
		/// </summary>		
		public AKLoaderFrame()
		{
			// The first instance lives in the current domain; the Multi-process button can later
			// replace it.
			akLoaderTL = new AKLoaderTL();
										
			InitializeComponent();
			
			// ChangeState writes to the buttons, so it must run after InitializeComponent has
			// created them.
			ChangeState(StateHMI.Init);
		}
	
		/// <summary>
		/// Log messages on a console
		/// </summary>
		/// <param name="messageGroup">Message group</param>
		/// <param name="s">Message to log</param>
		public void LogMessage(string messageGroup, string s)
		{
			// Thread synchronization: the form is asked, a log page's text box has no handle to tell
			// by until its page is first shown
			if (this.InvokeRequired)
			{
				// BeginInvoke queues the call and returns at once, so a worker thread never waits
				// for the UI; messages are appended in the order they were queued.
				this.BeginInvoke(new SetMessageDelegate(SetMessage), new object[] { messageGroup, s });
			}
			else
			{
				SetMessage(messageGroup, s);
			}			
		}

		/// <summary>
		/// Execute given external service
		/// </summary>
		/// <param name="serviceId">Service id</param>
		/// <param name="arguments">Service arguments</param>
		/// <returns>External service result</returns>
		public string ExecuteExternalService(string serviceId, string arguments)
		{
			bool success = false;
			string result = "";

			if (serviceId == "OpenScreenInModalWindow" ||
				serviceId == "OpenScreenInEmbbeddedWindow")
			{
				XmlDocument xmlDoc = new XmlDocument();
				// The arguments must be XML whose root element carries a functionId attribute, for
				// instance <Args functionId="F1"/>.
				xmlDoc.InnerXml = arguments;

				XmlAttribute functionIdAtt = xmlDoc.DocumentElement.Attributes["functionId"];

				KernelInterfaces.Architecture.IScreen screen = RetrieveUseOfScreen(functionIdAtt.Value);

				// The modal window is a dialog, the embedded one a page of the frame. success stays
				// false when no screen is found.
				if (screen != null && serviceId == "OpenScreenInEmbbeddedWindow")
				{
					ScreenTabPage tabPage = new ScreenTabPage(this, screen, functionIdAtt.Value, iHmiManager);
					tabControl1.TabPages.Add(tabPage);
					tabControl1.SelectTab(tabPage);
					success = true;
				}
				else if (screen != null)
				{
					ScreenDialog screenDialog = new ScreenDialog(screen, iHmiManager);
					// ShowDialog blocks until the user closes the screen, so the reply is returned
					// only afterwards.
					screenDialog.ShowDialog(this);
					success = true;
				}

				// bool.ToString gives "True" or "False"; for example, a found screen opened
				// embedded yields <OpenScreenInEmbbeddedWindowRet success="True"/>.
				if (serviceId == "OpenScreenInEmbbeddedWindow")
					result = @"<OpenScreenInEmbbeddedWindowRet success=""" + success.ToString() + @"""/>";
				else
					result = @"<OpenScreenInModalWindowRet success=""" + success.ToString() + @"""/>";
			}
			else if (serviceId == "OpenScreenMessageInModalWindow")
			{
				// A message box of the functions manager: its title, text lines and buttons; the reply names
				// the button pressed.
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.InnerXml = arguments;
				XmlElement args = xmlDoc.DocumentElement;
				List<string> lines = new List<string>();
				foreach (XmlElement line in args.SelectNodes("TextLine"))
					lines.Add(line.GetAttribute("value"));
				// Only "OkCancel" and "YesNo" are recognised; any other value, including an empty
				// or absent attribute, shows a single OK button.
				string style = args.GetAttribute("buttonsList");
				DialogResult answer = MessageBox.Show(this, string.Join(Environment.NewLine, lines.ToArray()), args.GetAttribute("title"),
					style == "OkCancel" ? MessageBoxButtons.OKCancel : style == "YesNo" ? MessageBoxButtons.YesNo : MessageBoxButtons.OK);
				// OK is reported as "Ok", and any other answer by its enum name, such as Cancel,
				// Yes or No.
				result = @"<OpenScreenMessageInModalWindowRet result=""" + (answer == DialogResult.OK ? "Ok" : answer.ToString()) + @""" status=""""/>";
			}
			else
				this.LogMessage("Error", "Unknown service : " + serviceId);

			// An unknown service id returns an empty string after logging the error.
			return result;
		}

		/// <summary>
		/// Retrieve use of screen setup for a given functionality
		/// </summary>
		/// <param name="functionId">Id of the functionnality</param>
		/// <returns>The structure defining the screen and a way to create it at runtime if any. Null otherwise</returns>
		public KernelInterfaces.Architecture.IScreen RetrieveUseOfScreen(string functionId)
		{
			// Each screen gets an HMI manager of its own, as each screen of the FDT host does; the
			// screen's window or page releases it with the screen. None before Launch HMI.
			KernelInterfaces.Architecture.IScreen screen = null;
			if (hmiMessenger != null)
			{
				// Type.GetType with throwOnError true raises on an unresolvable type name instead
				// of returning null, and the messenger is passed as the only constructor argument.
				iHmiManager = (IPanelLoader)Activator.CreateInstance(Type.GetType(HMI_MANAGER_TYPE, true), hmiMessenger);
				// The function id is escaped because it is placed inside an XML attribute.
				screen = iHmiManager.RetreiveUseOfScreen(@"<FDTFunctionCall xmlns:fc=""x-schema:DTMFunctionsSchema.xml"" fc:functionId="""
					+ System.Security.SecurityElement.Escape(functionId) + @"""/>");
			}
			return screen;
		}

		/// <summary>
		/// Set the message
		/// </summary>
		/// <param name="messageGroup">Message group</param>
		/// <param name="message">The message</param>
		protected virtual void SetMessage(string messageGroup, string message)
		{
			// Runs on the UI thread, because LogMessage marshals every call here.
			switch (messageGroup)
			{				
				case "Error":
					this.errorLog.AppendText(message + "\r\n");
					// An error brings its page to the front; every other group appends without
					// changing the selected page.
					tabControl1.SelectTab(errorLogPage);
					break;
				
				case "Service":
					this.serviceLog.AppendText(message + "\r\n");					
					break;
				
				case "Information":
					this.informationLog.AppendText(message + "\r\n");					
					break;
				
				case "NotifyInformationChanged":
					LogInformationChanged(message);
					break;

				case "NotifyInformationListChanged":
					LogInformationListchanged(message);
					break;

				case "InformationSubscribe":
					this.informationLog.AppendText(message + "\r\n");					
					break;
				
				case "Event":
					this.eventLog.AppendText(message + "\r\n");					
					break;
				
				// Any group not listed above is written to the event log, the same as "Event".
				default:
					this.eventLog.AppendText(message + "\r\n");					
					break;
			}
		}

		/// <summary>
		/// Log the new information list
		/// </summary>
		/// <param name="message">The xml string defining the new list</param>
		protected virtual void LogInformationListchanged(string message)
		{
			informationLog.AppendText("New information list :\r\n");

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.InnerXml = message;

			// Takes the id attribute of every Information element at any depth; for
			// <L><Information id="A"/><Information id="B"/></L> the lines "\t- A" and "\t- B" are
			// logged.
			XmlNodeList informationsId = xmlDoc.SelectNodes("//Information/@id");

			foreach (XmlAttribute infoId in informationsId)
			{
				informationLog.AppendText("\t- " + infoId.Value + "\r\n");
			}
		}

		/// <summary>
		/// Log the information value that changed
		/// </summary>
		/// <param name="message">The xml string defining the information value</param>
		protected virtual void LogInformationChanged(string message)
		{
			informationLog.AppendText(message + "\r\n");
		}

		/// <summary>
		/// Change the state machine
		/// </summary>
		/// <param name="st">The new satte</param>
		protected virtual void ChangeState(StateHMI st)
		{
			switch (st)
			{
				case StateHMI.Init :
					this.selectFiles.Enabled = true;
					this.startArchi.Enabled = true;
					this.startArchiFromData.Enabled = true;
					this.saveData.Enabled = false;
					this.stopArchi.Enabled = false;
					this.startHMI.Enabled = false;
					this.syncService.Enabled = false;
					this.asyncService.Enabled = false;

					break;

				case StateHMI.Stop :
					this.selectFiles.Enabled = true;
					this.startArchi.Enabled = true;
					this.startArchiFromData.Enabled = true;
					this.saveData.Enabled = false;
					this.stopArchi.Enabled = false;
					this.startHMI.Enabled = false;
					this.syncService.Enabled = false;
					this.asyncService.Enabled = false;
					
					break;

				case StateHMI.Start :
					this.selectFiles.Enabled = false;
					this.startArchi.Enabled = false;
					this.startArchiFromData.Enabled = false;
					this.saveData.Enabled = true;
					this.stopArchi.Enabled = true;
					this.startHMI.Enabled = true;
					this.syncService.Enabled = true;
					this.asyncService.Enabled = true;

					break;

				case StateHMI.Exception :
					this.selectFiles.Enabled = false;
					this.startArchi.Enabled = false;
					this.startArchiFromData.Enabled = false;
					this.saveData.Enabled = false;
					this.stopArchi.Enabled = true;
					this.startHMI.Enabled = false;
					this.syncService.Enabled = false;
					this.asyncService.Enabled = false;
					
					break;
			}

			// The state is recorded only after the buttons match it.
			this.state = st;
		}

		/// <summary>
		/// Select the configuration files to start application
		/// </summary>
		/// <param name="sender">The object that triggered the event</param>
		/// <param name="e">Event parameters</param>
		protected virtual void SelectFiles_Click(object sender, System.EventArgs e)
		{
			this.ClearLogs();

			FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
			folderBrowser.ShowNewFolderButton = false;
			// The browser opens on the executable's folder.
			folderBrowser.SelectedPath = Path.GetDirectoryName(Application.ExecutablePath);
			folderBrowser.Description = "Select the folder containing the \"kernel.config\" file";

			if (folderBrowser.ShowDialog() == DialogResult.OK)
				this.cfgFolder = folderBrowser.SelectedPath;
			else
				this.cfgFolder = null;

            // A cancelled dialog returns to Init, while a chosen folder moves to Stop, which
            // enables the same buttons.
            ChangeState(cfgFolder != null ? StateHMI.Stop : StateHMI.Init);
		}

		/// <summary>
		/// Clear all logs
		/// </summary>
		protected virtual void ClearLogs()
		{
			this.errorLog.Clear();
			this.informationLog.Clear();
			this.eventLog.Clear();
			this.serviceLog.Clear();
		}

		/// <summary>
		/// Start the Archi simulation
		/// </summary>
		/// <param name="sender">The object that triggered the event</param>
		/// <param name="e">Event parameters</param>
		protected virtual void StartArchi_Click(object sender, System.EventArgs e)
		{
			ClearLogs();
			
			// The folder picked through SelectFiles_Click is not used here; the start always uses
			// the executable's folder and passes null as data.
			this.cfgFolder = Path.GetDirectoryName(Application.ExecutablePath);

			// A false result puts the frame into Exception, where only Stop stays enabled.
			if (akLoaderTL.StartArchi(this, cfgFolder, null))
			{
				ChangeState(StateHMI.Start);
			}
			else
			{
				ChangeState(StateHMI.Exception);
			}			
		}

		/// <summary>
		/// Starts the architecture with the text of an XML file chosen by the user; a cancelled
		/// dialog leaves the state unchanged.
		/// </summary>
		protected virtual void StartArchiFromData_Click(object sender, System.EventArgs e)
		{
			ClearLogs();
			
			this.cfgFolder = Path.GetDirectoryName(Application.ExecutablePath);
			
			OpenFileDialog openFileDialog = new OpenFileDialog();

			openFileDialog.Filter = "Demo data files (*.ddf)|*.ddf|Xml files (*.xml)|*.xml|All files (*.*)|*.*";
			openFileDialog.Multiselect = false;

			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
                string fileName = openFileDialog.FileNames[0];

				XmlDocument domData = new XmlDocument();

				string dataString = null;

				try
				{
					// Load parses the file, so a file that is not well-formed XML is logged as an
					// error and leads to Exception without StartArchi being called.
					domData.Load(fileName);
					dataString = domData.OuterXml;
				}
				catch (Exception ex)
				{
					this.LogMessage("Error", ex.Message);
					dataString = null;
				}
				
				if (dataString != null)
				{
                    // The process's current directory is moved to the executable's folder, and
                    // CreateArchitectureInAnotherDomain builds its paths from that directory.
                    Environment.CurrentDirectory = cfgFolder;                    
                    if (akLoaderTL.StartArchi(this, cfgFolder, dataString))
					{
						ChangeState(StateHMI.Start);
					}
					else
					{
						ChangeState(StateHMI.Exception);
					}
				}
				else
				{
					ChangeState(StateHMI.Exception);
				}
			}			
		}

		/// <summary>
		/// The state is fetched only after a file is confirmed; it is parsed before saving, so a
		/// string that is not XML is logged as an error and no file is written.
		/// </summary>
		protected virtual void saveData_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "Demo data files (*.ddf)|*.ddf|Xml files (*.xml)|*.xml|All files (*.*)|*.*";
			saveFileDialog.OverwritePrompt = true;

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				string dataString = akLoaderTL.Save();
				string ofileName = saveFileDialog.FileNames[0];
				
				XmlDocument domData = new XmlDocument();

				try
				{
					domData.LoadXml(dataString);
					domData.Save(ofileName);
				}
				catch (Exception ex)
				{
					this.LogMessage("Error", ex.Message);
					dataString = null;
				}
			}
		}

		/// <summary>
		/// Stop all the archi instance
		/// </summary>
		/// <param name="sender">The object that triggered the event</param>
		/// <param name="e">Event parameters</param>
		protected virtual void stopArchi_Click(object sender, System.EventArgs e)
		{
			// Screen pages are released before the architecture stops; the result of
			// ReleaseScreens is not checked.
			ReleaseScreens();
			// The UI messenger goes with the architecture: Launch HMI fetches the new one.
			hmiMessenger = null;

			// When StopArchi returns false, the state and buttons stay as they were.
			if (akLoaderTL.StopArchi())
				ChangeState(StateHMI.Stop);
		}

		/// <summary>
		/// Close the form
		/// </summary>
		/// <param name="sender">The object that triggered the event</param>
		/// <param name="e">Event parameters</param>
		protected virtual void close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Closing while started clicks Stop programmatically, so the same release and stop steps
		/// run, including any override of stopArchi_Click.
		/// </summary>
		protected virtual void CreateConf_FormClosing(object sender, FormClosingEventArgs e)
		{            
			if (this.state == StateHMI.Start)
				stopArchi.PerformClick();
		}

        /// <summary>
        /// Only removes the page from the control; Release is not called here.
        /// </summary>
        internal void TabCloseRequestedEvent(TabPage tabPage)
        {
            tabControl1.TabPages.Remove(tabPage);
        }

        protected virtual bool ReleaseScreens()
        {
            // The log pages are removed first, so the loop sees only screen pages; its cast to
            // ScreenTabPage would fail on a plain TabPage.
            tabControl1.TabPages.Remove(errorLogPage);
            tabControl1.TabPages.Remove(informationsPage);
            tabControl1.TabPages.Remove(eventLogPage);
            tabControl1.TabPages.Remove(servicesPage);

            bool result = true;
            foreach (ScreenTabPage tabPage in tabControl1.TabPages)
            {
                // &= lets the loop release every page even after one fails, and the result is
                // false if any release returned false.
                result &= tabPage.Release();
            }

            // The released screen pages go, and the log pages come back.
            tabControl1.TabPages.Clear();
            // The log pages always come back in this fixed order, whatever order they had before.
            tabControl1.TabPages.AddRange(new TabPage[] { informationsPage, errorLogPage, servicesPage, eventLogPage });
           
            return result;
        }

		/// <summary>
		/// Execute the selected synchronous service
		/// </summary>
		/// <param name="sender">The object that triggered the event</param>
		/// <param name="e">Event parameters</param>
		protected virtual void syncService_Click(object sender, System.EventArgs e)
		{
			// The user picks one of the listed services and then types an XML argument; cancelling
			// at either step returns without calling the service.
			System.Collections.Generic.List<string> allSyncServices = akLoaderTL.GetSynchronousServices();
			InputBoxResult ret = InputForm.Show(allSyncServices,
				"Synchronous service to launch");

			if (ret.ReturnCode != DialogResult.OK)
				return;

			InputBoxResult syncArg = InputBox.Show("Put here the synchronous service argument as XML buffer :",
				"Fill service argument");
            
			if (syncArg.ReturnCode != DialogResult.OK)                
				return;

			this.LogMessage("Service", ret.Text + " execution returned :\n");
            // The header, the service's returned string and a blank line are logged as three
            // separate messages.
            this.LogMessage("Service", akLoaderTL.ExecuteInternalService(ret.Text, syncArg.Text));
            this.LogMessage("Service", "\n");
		}

		/// <summary>
		/// Execute the selected asynchronous service
		/// </summary>
		/// <param name="sender">The object that triggered the event</param>
		/// <param name="e">Event parameters</param>
		protected virtual void asyncService_Click(object sender, System.EventArgs e)
		{
			System.Collections.Generic.List<string> allAsyncServices = akLoaderTL.GetAsynchronousServices();
			InputBoxResult ret = InputForm.Show(allAsyncServices,
				"Asynchronous service to launch");

			if (ret.ReturnCode != DialogResult.OK)
				return;

			InputBoxResult asyncArg = InputBox.Show("Put here the asynchronous service argument as XML buffer :",
				"Fill service argument");
			
			if (asyncArg.ReturnCode != DialogResult.OK)                
				return;

			this.LogMessage("Service", ret.Text + " execution returned :\n");
            // The returned string is logged between the same header and blank line as in the
            // synchronous case.
            this.LogMessage("Service", akLoaderTL.ExecuteAsynchronousService(ret.Text, asyncArg.Text));
            this.LogMessage("Service", "\n");            
		}

		private void multiprocessCheckBt_Click(object sender, EventArgs e)
		{
			CreateArchitectureInAnotherDomain();
		}

		/// <summary>
		/// Creates a new application domain and builds the architecture instance inside it, so its
		/// assemblies can be unloaded with the domain.
		/// </summary>
		protected virtual void CreateArchitectureInAnotherDomain()
		{
			// The architecture running in the instance being left is stopped as a manual stop
			// does, and the domain it ran in is unloaded.
			if (this.state == StateHMI.Start)
				stopArchi.PerformClick();
			if (dtmAppDomain != null)
				AppDomain.Unload(dtmAppDomain);

			AppDomainSetup setup = new AppDomainSetup();
			// The base and probing paths come from the current directory, so a change made by
			// StartArchiFromData_Click affects where the next domain loads from.
			setup.ApplicationBase = Directory.GetCurrentDirectory();
			setup.DisallowBindingRedirects = false;
			setup.DisallowCodeDownload = true;
			setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
			setup.PrivateBinPath = Directory.GetCurrentDirectory();
            
			dtmAppDomain = AppDomain.CreateDomain("DTM Business Logic", null, setup);

			string fileName = Directory.GetCurrentDirectory() + "\\AKLoaderTL.dll";
			// The handler is attached to the new domain, so only that domain's failed assembly
			// lookups reach it.
			dtmAppDomain.AssemblyResolve += new ResolveEventHandler(WorkerAppDomainAssemblyResolve);
					
			// The proxy replaces the previous instance for every later call on this form.
			akLoaderTL = (AKLoaderTechnoLayer.IAKLoaderTL) dtmAppDomain.CreateInstanceAndUnwrap(fileName, "AKLoaderTechnoLayer.AKLoaderTL");	
		}
		
		/// <summary>
		/// Treats the requested name as a file path and loads the file if it exists; otherwise it
		/// returns the executing assembly when the full names match, and null in every other case,
		/// which lets the load fail.
		/// </summary>
		private static Assembly WorkerAppDomainAssemblyResolve(object sender, ResolveEventArgs args)
		{
			string path = args.Name;
			if (File.Exists(path))
			{
				return Assembly.LoadFrom(path);
			}
			return Assembly.GetExecutingAssembly().FullName == args.Name ? Assembly.GetExecutingAssembly() : null;
		}
	
		#region gui
		/// <summary>
		/// Disposes the designer's component container along with the form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the designer layout with the action buttons disabled, leaving ChangeState to
		/// enable them; the folder button is also hidden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AKLoaderFrame));
            this.selectFiles = new System.Windows.Forms.Button();
            this.startArchi = new System.Windows.Forms.Button();
            this.stopArchi = new System.Windows.Forms.Button();
            this.startArchiFromData = new System.Windows.Forms.Button();
            this.saveData = new System.Windows.Forms.Button();
            this.close = new System.Windows.Forms.Button();
            this.startHMI = new System.Windows.Forms.Button();
            this.syncService = new System.Windows.Forms.Button();
            this.asyncService = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.informationsPage = new System.Windows.Forms.TabPage();
            this.informationLog = new System.Windows.Forms.TextBox();
            this.errorLogPage = new System.Windows.Forms.TabPage();
            this.errorLog = new System.Windows.Forms.TextBox();
            this.servicesPage = new System.Windows.Forms.TabPage();
            this.serviceLog = new System.Windows.Forms.TextBox();
            this.eventLogPage = new System.Windows.Forms.TabPage();
            this.eventLog = new System.Windows.Forms.TextBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.multiprocessCheckBt = new System.Windows.Forms.ToolStripButton();
            this.tabControl1.SuspendLayout();
            this.informationsPage.SuspendLayout();
            this.errorLogPage.SuspendLayout();
            this.servicesPage.SuspendLayout();
            this.eventLogPage.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // selectFiles
            // 
            this.selectFiles.Enabled = false;
            this.selectFiles.Location = new System.Drawing.Point(646, 3);
            this.selectFiles.Name = "selectFiles";
            this.selectFiles.Size = new System.Drawing.Size(111, 23);
            this.selectFiles.TabIndex = 0;
            this.selectFiles.Text = "&Select bin folder...";
            this.selectFiles.UseVisualStyleBackColor = true;
            this.selectFiles.Visible = false;
            this.selectFiles.Click += new System.EventHandler(this.SelectFiles_Click);
            // 
            // startArchi
            // 
            this.startArchi.Enabled = false;
            this.startArchi.Location = new System.Drawing.Point(3, 3);
            this.startArchi.Name = "startArchi";
            this.startArchi.Size = new System.Drawing.Size(79, 23);
            this.startArchi.TabIndex = 1;
            this.startArchi.Text = "S&tart Archi ...";
            this.startArchi.UseVisualStyleBackColor = true;
            this.startArchi.Click += new System.EventHandler(this.StartArchi_Click);
            // 
            // stopArchi
            // 
            this.stopArchi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.stopArchi.Enabled = false;
            this.stopArchi.Location = new System.Drawing.Point(843, 3);
            this.stopArchi.Name = "stopArchi";
            this.stopArchi.Size = new System.Drawing.Size(79, 23);
            this.stopArchi.TabIndex = 4;
            this.stopArchi.Text = "St&op Archi";
            this.stopArchi.UseVisualStyleBackColor = true;
            this.stopArchi.Click += new System.EventHandler(this.stopArchi_Click);
            // 
            // startArchiFromData
            // 
            this.startArchiFromData.Enabled = false;
            this.startArchiFromData.Location = new System.Drawing.Point(88, 3);
            this.startArchiFromData.Name = "startArchiFromData";
            this.startArchiFromData.Size = new System.Drawing.Size(112, 23);
            this.startArchiFromData.TabIndex = 2;
            this.startArchiFromData.Text = "St&art Archi from data";
            this.startArchiFromData.UseVisualStyleBackColor = true;
            this.startArchiFromData.Click += new System.EventHandler(this.StartArchiFromData_Click);
            // 
            // saveData
            // 
            this.saveData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.saveData.Enabled = false;
            this.saveData.Location = new System.Drawing.Point(758, 3);
            this.saveData.Name = "saveData";
            this.saveData.Size = new System.Drawing.Size(79, 23);
            this.saveData.TabIndex = 3;
            this.saveData.Text = "Sa&ve data";
            this.saveData.UseVisualStyleBackColor = true;
            this.saveData.Click += new System.EventHandler(this.saveData_Click);
            // 
            // close
            // 
            this.close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.close.Location = new System.Drawing.Point(926, 3);
            this.close.Name = "close";
            this.close.Size = new System.Drawing.Size(79, 23);
            this.close.TabIndex = 8;
            this.close.Text = "&Close";
            this.close.UseVisualStyleBackColor = true;
            this.close.Click += new System.EventHandler(this.close_Click);
            // 
            // startHMI
            // 
            this.startHMI.Enabled = false;
            this.startHMI.Location = new System.Drawing.Point(206, 3);
            this.startHMI.Name = "startHMI";
            this.startHMI.Size = new System.Drawing.Size(100, 23);
            this.startHMI.TabIndex = 9;
            this.startHMI.Text = "Launch &HMI ...";
            this.startHMI.UseVisualStyleBackColor = true;
            this.startHMI.Click += new System.EventHandler(this.startHMI_Click);
            // 
            // syncService
            // 
            this.syncService.Enabled = false;
            this.syncService.Location = new System.Drawing.Point(312, 3);
            this.syncService.Name = "syncService";
            this.syncService.Size = new System.Drawing.Size(104, 23);
            this.syncService.TabIndex = 11;
            this.syncService.Text = "Sync. service ...";
            this.syncService.UseVisualStyleBackColor = true;
            this.syncService.Click += new System.EventHandler(this.syncService_Click);
            // 
            // asyncService
            // 
            this.asyncService.Enabled = false;
            this.asyncService.Location = new System.Drawing.Point(422, 3);
            this.asyncService.Name = "asyncService";
            this.asyncService.Size = new System.Drawing.Size(104, 23);
            this.asyncService.TabIndex = 12;
            this.asyncService.Text = "Async. service ...";
            this.asyncService.UseVisualStyleBackColor = true;
            this.asyncService.Click += new System.EventHandler(this.asyncService_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.informationsPage);
            this.tabControl1.Controls.Add(this.errorLogPage);
            this.tabControl1.Controls.Add(this.servicesPage);
            this.tabControl1.Controls.Add(this.eventLogPage);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 55);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Padding = new System.Drawing.Point(0, 0);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1016, 548);
            this.tabControl1.TabIndex = 13;
            // 
            // informationsPage
            // 
            this.informationsPage.Controls.Add(this.informationLog);
            this.informationsPage.Location = new System.Drawing.Point(4, 22);
            this.informationsPage.Name = "informationsPage";
            this.informationsPage.Size = new System.Drawing.Size(1008, 522);
            this.informationsPage.TabIndex = 0;
            this.informationsPage.Text = "Informations";
            this.informationsPage.UseVisualStyleBackColor = true;
            // 
            // informationLog
            // 
            this.informationLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.informationLog.Location = new System.Drawing.Point(0, 0);
            this.informationLog.Multiline = true;
            this.informationLog.Name = "informationLog";
            this.informationLog.ReadOnly = true;
            this.informationLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.informationLog.Size = new System.Drawing.Size(1008, 522);
            this.informationLog.TabIndex = 0;
            // 
            // errorLogPage
            // 
            this.errorLogPage.Controls.Add(this.errorLog);
            this.errorLogPage.Location = new System.Drawing.Point(4, 22);
            this.errorLogPage.Name = "errorLogPage";
            this.errorLogPage.Size = new System.Drawing.Size(999, 546);
            this.errorLogPage.TabIndex = 1;
            this.errorLogPage.Text = "Error log";
            this.errorLogPage.UseVisualStyleBackColor = true;
            // 
            // errorLog
            // 
            this.errorLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorLog.Location = new System.Drawing.Point(0, 0);
            this.errorLog.Multiline = true;
            this.errorLog.Name = "errorLog";
            this.errorLog.ReadOnly = true;
            this.errorLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.errorLog.Size = new System.Drawing.Size(999, 546);
            this.errorLog.TabIndex = 1;
            // 
            // servicesPage
            // 
            this.servicesPage.Controls.Add(this.serviceLog);
            this.servicesPage.Location = new System.Drawing.Point(4, 22);
            this.servicesPage.Name = "servicesPage";
            this.servicesPage.Size = new System.Drawing.Size(999, 546);
            this.servicesPage.TabIndex = 2;
            this.servicesPage.Text = "Services";
            this.servicesPage.UseVisualStyleBackColor = true;
            // 
            // serviceLog
            // 
            this.serviceLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serviceLog.Location = new System.Drawing.Point(0, 0);
            this.serviceLog.Multiline = true;
            this.serviceLog.Name = "serviceLog";
            this.serviceLog.ReadOnly = true;
            this.serviceLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.serviceLog.Size = new System.Drawing.Size(999, 546);
            this.serviceLog.TabIndex = 1;
            // 
            // eventLogPage
            // 
            this.eventLogPage.Controls.Add(this.eventLog);
            this.eventLogPage.Location = new System.Drawing.Point(4, 22);
            this.eventLogPage.Name = "eventLogPage";
            this.eventLogPage.Size = new System.Drawing.Size(999, 546);
            this.eventLogPage.TabIndex = 3;
            this.eventLogPage.Text = "Events";
            this.eventLogPage.UseVisualStyleBackColor = true;
            // 
            // eventLog
            // 
            this.eventLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eventLog.Location = new System.Drawing.Point(0, 0);
            this.eventLog.Multiline = true;
            this.eventLog.Name = "eventLog";
            this.eventLog.ReadOnly = true;
            this.eventLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.eventLog.Size = new System.Drawing.Size(999, 546);
            this.eventLog.TabIndex = 1;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.startArchiFromData);
            this.panelButtons.Controls.Add(this.selectFiles);
            this.panelButtons.Controls.Add(this.asyncService);
            this.panelButtons.Controls.Add(this.startArchi);
            this.panelButtons.Controls.Add(this.syncService);
            this.panelButtons.Controls.Add(this.stopArchi);
            this.panelButtons.Controls.Add(this.startHMI);
            this.panelButtons.Controls.Add(this.saveData);
            this.panelButtons.Controls.Add(this.close);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelButtons.Location = new System.Drawing.Point(0, 25);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(1016, 30);
            this.panelButtons.TabIndex = 1;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.multiprocessCheckBt});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1016, 25);
            this.toolStrip1.TabIndex = 14;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // multiprocessCheckBt
            // 
            this.multiprocessCheckBt.CheckOnClick = true;
            this.multiprocessCheckBt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.multiprocessCheckBt.Image = ((System.Drawing.Image)(resources.GetObject("multiprocessCheckBt.Image")));
            this.multiprocessCheckBt.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.multiprocessCheckBt.Name = "multiprocessCheckBt";
            this.multiprocessCheckBt.Size = new System.Drawing.Size(74, 22);
            this.multiprocessCheckBt.Text = "Multi-process";
            this.multiprocessCheckBt.Click += new System.EventHandler(this.multiprocessCheckBt_Click);
            // 
            // AKLoaderFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 603);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.toolStrip1);
            this.Name = "AKLoaderFrame";
            this.Text = "Architecture loader";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CreateConf_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.informationsPage.ResumeLayout(false);
            this.informationsPage.PerformLayout();
            this.errorLogPage.ResumeLayout(false);
            this.errorLogPage.PerformLayout();
            this.servicesPage.ResumeLayout(false);
            this.servicesPage.PerformLayout();
            this.eventLogPage.ResumeLayout(false);
            this.eventLogPage.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
