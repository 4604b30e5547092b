/*
 * Hosts a Syncfusion wizard inside a dialog box and builds its pages from configuration read
 * through property values named "iConfig", "iWizardProvider" and "KERNEL". BuildLayout calls
 * InitializeWizardControl, which sets up a WizardController, builds and sizes each screen panel
 * and passes them to LoadWizardPanel and LoadWizardControl. LoadWizardControl wraps each panel in
 * a WizardControlPage, applies per-page attributes and selects the initial page. From then on the
 * Before* handlers ask the controller whether a move may go ahead and which page comes next, and
 * the button Click handlers refresh the banner and report after-actions. Cancel and Finish write 0
 * or 1 into Result[0] and close the dialog, while Result[1..] carries the user data.
 */
namespace CommonDomain.WizardManager.HMI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    using Architecture;
    using Attributes;
    using CommonDomain.WizardManager.Common;
    using GUILibrary.Controls.WindowsForms;
    using GUILibraryInterfaces.FunctionalPanel;
    using ParametersManager.Valorizations.Configurations;
    using Syncfusion.Drawing;
    using Syncfusion.Windows.Forms;
    using Syncfusion.Windows.Forms.Tools;
    
    public partial class WizardControl : GUILibraryInterfaces.DialogBox.PSDialogBoxGeneric, IWizardControl, IWizardData
    {
        /// <summary>
        /// Slot in Result that records how the dialog closed: Cancel writes 0 and Finish writes 1;
        /// UserData starts right after this slot.
        /// </summary>
        public const int BUTTON_DIALOG_CLICKED_INDEX = 0; 

        /// <summary>
        /// Delegate used with Invoke to re-run the configuration-taking UnLoadWizardControl on the
        /// control's UI thread.
        /// </summary>
        private delegate void InvokeUnLoadWizardControl(IConfiguration configuration);

        /// <summary>
        /// Delegate used with Invoke to re-run LoadWizardPanel on the UI thread when called from
        /// another thread.
        /// </summary>
        private delegate void InvokeLoadWizardPanel(Dictionary<string, FunctionalPanel> wizardScreenCollection);

        /// <summary>
        /// Delegate used with Invoke to re-run the two-argument InitializeWizardControl on the UI
        /// thread.
        /// </summary>
        private delegate void InvokeInitializeWizardControl(IConfiguration configuration, IWizardProvider iWizardProvider);

        /// <summary>
        /// Cached wizard parameters from the controller; LoadWizardControl sets it, and
        /// ReSetSyncFusionWizardProperties fetches it if still null, while
        /// SetSelectedPageProperties reads it without that check.
        /// </summary>
        private IWizardParameters iParams;

        /// <summary>
        /// Created on first use by either InitializeWizardControl overload and reused afterwards;
        /// every navigation handler and the unload path rely on it being set.
        /// </summary>
        private WizardController objWizardController;

        /// <summary>
        /// Maps each screen name to the WizardControlPage that wraps its panel; BeforeNext and
        /// initial-page selection look pages up here by name.
        /// </summary>
        private Dictionary<string, WizardControlPage> WizardPageCollection;

        
        /// <summary>
        /// Only builds the designer layout; pages are added later by BuildLayout.
        /// </summary>
        public WizardControl()
        {
            this.InitializeComponent();
        }

        #region .ctor(s)

        #endregion

        #region Properties
        /// <summary>
        /// Everything in Result after slot 0, copied into a new array on each read; for example a
        /// Result of length 3 yields a two-element array holding Result[1] and Result[2].
        /// </summary>
        public virtual object[] UserData
        {
            get
            {
                // Sized one shorter than Result because slot 0 holds the clicked-button code
                // rather than user data.
                object[] userData = new object[Result.Length - 1];
                // With a Result of length 1 the new array is empty and nothing is copied.
                if (Result.Length > 1)
                    Array.Copy(Result, 1, userData, 0, Result.Length - 1);
                return userData;
            }
        }

        
        #endregion
        #region Public Methods
        [Obsolete("Use InitializeWizardControl()")]
        public void InitializeWizardControl(IConfiguration configuration, IWizardProvider iWizardProvider)
        {
            // Marshals the call onto the UI thread and returns, so the body below always runs on
            // the thread that owns the control.
            if (this.InvokeRequired)
            {
                this.Invoke(new InvokeInitializeWizardControl(this.InitializeWizardControl), new object[] { configuration, iWizardProvider });
                return;
            }

            // Keeps an existing controller, so calling this twice re-initializes the same
            // instance.
            if (this.objWizardController == null) this.objWizardController = new WizardController();
            
            // Both arguments are overwritten here by the values read from the dialog's properties,
            // so what the caller passes has no effect past the Invoke above.
            configuration = this.GetPropertyValue("iConfig") as IConfiguration;
            iWizardProvider = this.GetPropertyValue("iWizardProvider") as IWizardProvider;
            
            Debug.Assert(configuration != null, "WizardManager | WizardControl.cs | RegisterWizard | IConfiguration is null.");
            Debug.Assert(iWizardProvider != null);
            
            this.objWizardController.InitializeWizardInfo(iWizardProvider);

            // An explicit cast, so a property of another type throws, while a missing one yields
            // null and takes the else branch.
            ArchitectureLayer.Architecture.IKernel kernel = (ArchitectureLayer.Architecture.IKernel)this.GetPropertyValue("KERNEL");
            if (kernel != null)
            {
                // Hands the kernel's bitmap path lookup to the controller as a delegate so it can
                // resolve page bitmap paths.
                this.objWizardController.InitializeWizardParameters(
                    configuration,
                    new WizardController.KernelGetFullAbsoluteBitmapsPath(kernel.GetFullAbsoluteBitmapsPath)
                    );
            }
            else
            {
                this.objWizardController.InitializeWizardParameters(configuration, null);
            }

            // Passing null keeps any image already in the banner picture box and falls back to the
            // default wizard resource only when none is set.
            this.SetWizardIcon(null);
        }

        public void LoadWizardPanel(Dictionary<string, FunctionalPanel> wizardScreenCollection)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new InvokeLoadWizardPanel(this.LoadWizardPanel), new object[] { wizardScreenCollection });
                return;
            }

            // An empty collection leaves the wizard with no pages and no selected page.
            if (wizardScreenCollection.Count > 0) this.LoadWizardControl(wizardScreenCollection);
        }

        public Dictionary<string, string> GetWizardScreens()
        {
            // Returns the screen-name to panel-identifier map the controller built from the
            // provider; InitializeWizardControl iterates it to create the panels.
            return this.objWizardController.GetWizardScreensList();
        }

        [Obsolete("Use UnLoadWizardControl()")]
        public void UnLoadWizardControl(IConfiguration configuration)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new InvokeUnLoadWizardControl(this.UnLoadWizardControl), new object[] { configuration });
                return;
            }
            
            // The controller releases the parameters before the pages are removed, and the
            // sequence strip is cleared last.
            this.objWizardController.UnInitializeWizardParameters(configuration);
            if (this.WizardPageCollection != null)
            {
                this.WizardPageCollection.Clear();
            }

            // Removes each Syncfusion page so a later load can add pages under the same names
            // again.
            foreach (WizardControlPage pageId in this.syncFusionWizardControl.WizardPages)
                this.syncFusionWizardControl.RemovePage(pageId);
            
            this.pageSequenceControl1.UnloadSequence();
        }

        public object[] GetUserData()
        {
            return this.UserData;
        }
        

        #endregion

        #region protected methods
        /// <summary>
        /// Order matters: the base layout runs first, then all pages are built and loaded, and only
        /// then is the initial page selected again and the Init after-action raised.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            this.InitializeWizardControl();
            this.OnWizardBuildLayout();
        }

        public override void Unload()
        {
            // The wizard pages are torn down before the base dialog unloads.
            this.UnLoadWizardControl();
            base.Unload();
        }
        #endregion protected methods

        #region Methods added by Replacement Tool
        public void InitializeWizardControl()
        {
            if (this.InvokeRequired)
            {
                // Re-enters this same method on the UI thread through a lambda and returns.
                this.Invoke(new MethodInvoker( () =>
                {
                    this.InitializeWizardControl();
                }) );
                return;
            }

            if (this.objWizardController == null)
            {
                this.objWizardController = new WizardController();
            }

            // Unlike the obsolete overload, this one takes configuration and provider only from
            // the dialog's properties.
            IConfiguration configuration = this.GetPropertyValue("iConfig") as IConfiguration;
            IWizardProvider iWizardProvider = this.GetPropertyValue("iWizardProvider") as IWizardProvider;


            Debug.Assert(configuration != null, "WizardManager | WizardControl.cs | RegisterWizard | IConfiguration is null.");
            Debug.Assert(iWizardProvider != null);

            this.objWizardController.InitializeWizardInfo(iWizardProvider);

            ArchitectureLayer.Architecture.IKernel kernel = (ArchitectureLayer.Architecture.IKernel)this.GetPropertyValue("KERNEL");
            if (kernel != null)
            {
                this.objWizardController.InitializeWizardParameters(
                    configuration,
                    new WizardController.KernelGetFullAbsoluteBitmapsPath(kernel.GetFullAbsoluteBitmapsPath)
                    );
            }
            else
            {
                this.objWizardController.InitializeWizardParameters(configuration, null);
            }

            this.SetWizardIcon(null);

            // Each entry maps a screen name to the identifier handed to GetPanel to obtain that
            // screen's panel.
            Dictionary<string, string> screens = this.GetWizardScreens();
            // Width starts at the minimum banner width so the banner is never narrower than that
            // constant, while height starts at zero and grows with the tallest panel.
            int maxPanelWidth = Constants._WIZARD_BANNERS_MINIMUM_WIDTH;
            int maxPanelHeight = 0;

            Dictionary<string, FunctionalPanel> wizardScreenCollection = new Dictionary<string, FunctionalPanel>();
            foreach (string screenName in screens.Keys)
            {
                // Panels that are not FunctionalPanel become null and are skipped; the WizardPage
                // cast is separate because only those panels receive the wizard data link.
                FunctionalPanel tempbasepanel = this.GetPanel(screens[screenName]) as FunctionalPanel;
                WizardPage panel = tempbasepanel as WizardPage;
                if (tempbasepanel == null)
                {
                    continue;
                }

                // Layout is built before MinimumSize is read so the measured size reflects the
                // finished panel.
                tempbasepanel.BuildLayout(String.Empty);

                maxPanelWidth = Math.Max(maxPanelWidth, tempbasepanel.MinimumSize.Width);
                maxPanelHeight = Math.Max(maxPanelHeight, tempbasepanel.MinimumSize.Height);

                // Screen names must be unique; a duplicate key makes Add throw.
                wizardScreenCollection.Add(screenName, tempbasepanel);
                // Each panel receives the configuration under its own screen name as the property
                // key.
                tempbasepanel.SetPropertyValue(screenName, configuration);
                if (panel != null)
                {
                    // Gives WizardPage panels this control as their IWizardData, which exposes
                    // GetUserData.
                    panel.WizardData = this;
                }
            }

            // Pages are loaded before resizing so the final size applies with all pages in place.
            this.LoadWizardPanel(wizardScreenCollection);
            // The control only grows: for example at 797x600 with panels whose largest minimum
            // sizes are 900 wide and 400 tall, and a minimum banner width below 900, the width
            // becomes 900 and the height becomes the larger of 600 and 400 plus the banner total
            // height.
            maxPanelWidth = Math.Max(this.Size.Width, maxPanelWidth);
            maxPanelHeight = Math.Max(this.Size.Height, maxPanelHeight + Constants._WIZARD_BANNERS_TOTAL_HEIGHT);
            this.Size = new Size(maxPanelWidth, maxPanelHeight);
        }

        public void UnLoadWizardControl()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker( () =>
                {
                    this.UnLoadWizardControl();
                }) );
                return;
            }

            // Reads the configuration again from the property rather than taking it as an
            // argument, then follows the same teardown order as the obsolete overload.
            IConfiguration configuration = this.GetPropertyValue("iConfig") as IConfiguration;
            this.objWizardController.UnInitializeWizardParameters(configuration);
            if (this.WizardPageCollection != null)
            {
                this.WizardPageCollection.Clear();
            }

            foreach (WizardControlPage pageId in this.syncFusionWizardControl.WizardPages)
                this.syncFusionWizardControl.RemovePage(pageId);

            this.pageSequenceControl1.UnloadSequence();
        }
        #endregion
        
        /// <summary>
        /// Builds one Syncfusion page per non-null panel, records each page's sequence label, and
        /// finally selects iParams.InitialPage, which must be one of the loaded keys or the
        /// dictionary lookup throws.
        /// </summary>
        private void LoadWizardControl(Dictionary<string, FunctionalPanel> wizardScreenCollection)
        {
            if (wizardScreenCollection == null) return;

            if (this.WizardPageCollection == null) this.WizardPageCollection = new Dictionary<string, WizardControlPage>();
            // Runs before the parameter check, so the banner styling applies even when no pages
            // get added.
            this.LoadBannerSettings();
            this.iParams = this.objWizardController.GetWizardParameterInstance();
            // Without parameters no pages are created, and OnWizardBuildLayout later skips its
            // work because iParams stays null.
            if (this.iParams == null) return;

            // Button captions come from the parameters so all pages share the same labels.
            this.syncFusionWizardControl.BackButton.Text = this.iParams.BackLabel;
            this.syncFusionWizardControl.NextButton.Text = this.iParams.NextLabel;
            this.syncFusionWizardControl.CancelButton.Text = this.iParams.CancelLabel;
            this.syncFusionWizardControl.FinishButton.Text = this.iParams.FinishLabel;
            this.syncFusionWizardControl.HelpButton.Text = this.iParams.HelpLabel;
            Dictionary<string, string> wizardSequenceCollection = new Dictionary<string, string>();
            IWizardAttributes iWizardAttributes;
            foreach (KeyValuePair<string, FunctionalPanel> keyValuePair in wizardScreenCollection)
            {
                if (keyValuePair.Value == null)
                {
                    continue;
                }

                // The panel fills its page so it resizes with the wizard container.
                keyValuePair.Value.Dock = DockStyle.Fill;
                WizardControlPage wppage = new WizardControlPage();
                wppage.Controls.Add(keyValuePair.Value);
                wppage.Name = keyValuePair.Key;
                // The page name doubles as the key into the per-page attributes, so every loaded
                // screen needs an entry there or the indexer throws.
                iWizardAttributes = this.iParams.WizardPageParamterCollection[wppage.Name];
                wizardSequenceCollection.Add(keyValuePair.Key, iWizardAttributes.SequenceLabel);
                wppage.BackVisible = iWizardAttributes.BackButton;
                wppage.NextVisible = iWizardAttributes.NextButton;
                wppage.CancelVisible = iWizardAttributes.CancelButton;
                wppage.FinishVisible = iWizardAttributes.FinishButton;
                // When Finish is visible, the Cancel button is not placed over it.
                if (iWizardAttributes.FinishButton) wppage.CancelOverFinish = false;
                this.syncFusionWizardControl.AddPage(wppage);
                // Add throws on a name already present, so a second load needs the dictionary
                // cleared first, as UnLoadWizardControl does.
                this.WizardPageCollection.Add(keyValuePair.Key, wppage);
            }

            // Selection comes first because the lines below read the selected page's name and
            // attributes.
            this.syncFusionWizardControl.SelectedWizardPage = this.WizardPageCollection[this.iParams.InitialPage];
            this.SetSelectedPageProperties(this.iParams.InitialPage);
            this.ReSetSyncFusionWizardProperties(this.iParams.InitialPage);
            this.pageSequenceControl1.LoadSequence(wizardSequenceCollection);
            this.pageSequenceControl1.SetCurrentPage(this.syncFusionWizardControl.SelectedPage.Name);
        }

        /// <summary>
        /// Repeats the initial-page selection after all layout is done, then raises the Init
        /// after-action and stores the user data the controller returns.
        /// </summary>
        private void OnWizardBuildLayout()
        {
            if (this.WizardPageCollection != null && this.iParams != null)
            {
                this.syncFusionWizardControl.SelectedWizardPage = this.WizardPageCollection[this.iParams.InitialPage];
                this.SetSelectedPageProperties(this.iParams.InitialPage);
                this.ReSetSyncFusionWizardProperties(this.iParams.InitialPage);
                this.pageSequenceControl1.SetCurrentPage(this.syncFusionWizardControl.SelectedPage.Name);
                this.SetUserData(this.objWizardController.OnAfterAction(ACTIONTYPE.Init, this.syncFusionWizardControl.SelectedPage.Name, this.UserData));
            }
        }

        private void SetWizardIcon(Image value)
        {
            // Returns quietly when the banner has no children or no picture box with the
            // designer's name, leaving the icon untouched.
            if (this.syncFusionWizardControl.BannerPanel.Controls.Count < 1) return;
            
            if (this.syncFusionWizardControl.BannerPanel.Controls[this.pictureBox1.Name] == null) return;

            PictureBox control =
                (PictureBox)this.syncFusionWizardControl.BannerPanel.Controls[this.pictureBox1.Name];
            // The transparent, borderless, zoomed style is applied on every call, even when the
            // image itself stays the same.
            control.BackColor = Color.Transparent;
            control.SizeMode = PictureBoxSizeMode.Zoom;
            control.BorderStyle = BorderStyle.None;
            if (value == null)
            {
                if (control.Image == null) control.Image = Resources.WizardRes.WizardTemp;
            }
            else
                control.Image = value;
        }

        private void LoadBannerSettings()
        {
            // Indexes 0 to 2 are the description label, title label and sequence control in the
            // order the designer added them; the picture box is made transparent in SetWizardIcon
            // instead.
            this.syncFusionWizardControl.BannerPanel.Controls[0].BackColor = Color.Transparent;
            this.syncFusionWizardControl.BannerPanel.Controls[1].BackColor = Color.Transparent;
            this.syncFusionWizardControl.BannerPanel.Controls[2].BackColor = Color.Transparent;
            this.syncFusionWizardControl.BannerPanel.Border3DStyle = Border3DStyle.Flat;

            // Two-color horizontal gradient from Gainsboro to White painted behind the banner.
            Color[] sColorArray = new Color[2];
            sColorArray[0] = Color.Gainsboro;
            sColorArray[1] = Color.White;
            BrushInfoColorArrayList brushInfoColorArrayList = new BrushInfoColorArrayList(sColorArray);

            BrushInfo sBrushInfo = new BrushInfo(GradientStyle.Horizontal, brushInfoColorArrayList);
            this.syncFusionWizardControl.BannerPanel.BackgroundColor = sBrushInfo;
        }
        /// <summary>
        /// Refreshes button captions, banner bitmap and Help availability for the page named by
        /// pageId, fetching the parameters first if they are not cached.
        /// </summary>
        private void ReSetSyncFusionWizardProperties(string pageId)
        {
            if (this.iParams == null) this.iParams = this.objWizardController.GetWizardParameterInstance();
            IWizardAttributes iWizardPageParameters = this.iParams.WizardPageParamterCollection[pageId];

            this.syncFusionWizardControl.BackButton.Text = this.iParams.BackLabel;
            this.syncFusionWizardControl.NextButton.Text = this.iParams.NextLabel;
            this.syncFusionWizardControl.CancelButton.Text = this.iParams.CancelLabel;
            this.syncFusionWizardControl.FinishButton.Text = this.iParams.FinishLabel;
            this.syncFusionWizardControl.HelpButton.Text = this.iParams.HelpLabel;

            // A page bitmap replaces the banner image; otherwise the current image is kept and the
            // default resource is used only when the box is empty.
            if (iWizardPageParameters.PageBitmap != null)
            {
                ((PictureBox)this.syncFusionWizardControl.BannerPanel.Controls[pictureBox1.Name]).Image =
                iWizardPageParameters.PageBitmap;
            }
            else
            {
                if (((PictureBox)this.syncFusionWizardControl.BannerPanel.Controls[pictureBox1.Name]).Image == null)
                    ((PictureBox)this.syncFusionWizardControl.BannerPanel.Controls[pictureBox1.Name]).Image
                        = Resources.WizardRes.WizardTemp;
            }

            // Help is enabled only when both a global help path and a page help keyword are set;
            // either one empty disables it.
            if (string.IsNullOrEmpty(this.iParams.HelpPath) || string.IsNullOrEmpty(iWizardPageParameters.HelpKeyword))
            {
                this.syncFusionWizardControl.HelpButton.Enabled = false;
            }
            else
            {
                this.syncFusionWizardControl.HelpButton.Enabled = true;
            }
        }

        /// <summary>
        /// Shows the page's title and description in the banner and sets its icon; the caller must
        /// have set iParams, since it is not fetched here.
        /// </summary>
        private void SetSelectedPageProperties(string PageId)
        {
            IWizardAttributes iWizardPageParameters = this.iParams.WizardPageParamterCollection[PageId];

            this.psLabelTitle.Text = iWizardPageParameters.Title;
            this.psLabelDescription.Text = iWizardPageParameters.Description;
            this.SetWizardIcon(iWizardPageParameters.PageBitmap);
        }

        private void syncFusionWizardControl_BeforeNext(object sender, CancelEventArgs e)
        {
            // With no selected page the move is cancelled outright.
            if (this.syncFusionWizardControl.SelectedPage == null)
            {
                e.Cancel = true;
                return;
            }

            // The controller may set e.Cancel to veto the move, which is checked before the next
            // page is resolved.
            this.objWizardController.OnBeforeAction(e, ACTIONTYPE.Next, this.syncFusionWizardControl.SelectedPage.Name, this.UserData);
            if (e.Cancel) return;
            // The controller decides the next page from the current one; an empty id cancels the
            // move.
            string actionPageId = this.objWizardController.GetPageActionId(PAGEACTION.Next, this.syncFusionWizardControl.SelectedPage.Name);
            if (string.IsNullOrEmpty(actionPageId))
            {
                e.Cancel = true;
                return;
            }

            // Pointing NextPage at the resolved page makes the Syncfusion control navigate there
            // instead of to its default next page.
            this.syncFusionWizardControl.SelectedPage.NextPage =
                this.WizardPageCollection[actionPageId];
        }

        private void syncFusionWizardControl_BeforeBack(object sender, CancelEventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null)
            {
                e.Cancel = true;
                return;
            }

            // Back needs no target lookup; the controller can only veto the move through e.Cancel.
            this.objWizardController.OnBeforeAction(e, ACTIONTYPE.Back, this.syncFusionWizardControl.SelectedPage.Name, this.UserData);
        }

        private void syncFusionWizardControl_BeforeFinish(object sender, CancelEventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null)
            {
                e.Cancel = true;
                return;
            }

            // The controller may veto finishing by setting e.Cancel.
            this.objWizardController.OnBeforeAction(e, ACTIONTYPE.Finish, this.syncFusionWizardControl.SelectedPage.Name, this.UserData);
        }

        /// <summary>
        /// Refreshes the sequence strip, banner and buttons for whichever page is selected when the
        /// click is handled, then lets the controller update the user data.
        /// </summary>
        private void syncFusionWizardControl_BackButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null) return;
            this.pageSequenceControl1.SetCurrentPage(this.syncFusionWizardControl.SelectedPage.Name); 
            this.SetSelectedPageProperties(this.syncFusionWizardControl.SelectedPage.Name);
            this.ReSetSyncFusionWizardProperties(this.syncFusionWizardControl.SelectedPage.Name);
            this.SetUserData(this.objWizardController.OnAfterAction(ACTIONTYPE.Back, this.syncFusionWizardControl.SelectedPage.Name, this.UserData));
        }

        /// <summary>
        /// Mirrors the Back handler with the Next action type.
        /// </summary>
        private void syncFusionWizardControl_NextButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null) return;
            this.pageSequenceControl1.SetCurrentPage(this.syncFusionWizardControl.SelectedPage.Name); 
            this.SetSelectedPageProperties(this.syncFusionWizardControl.SelectedPage.Name);
            this.ReSetSyncFusionWizardProperties(this.syncFusionWizardControl.SelectedPage.Name);
            this.SetUserData(this.objWizardController.OnAfterAction(ACTIONTYPE.Next, this.syncFusionWizardControl.SelectedPage.Name, this.UserData));
        }

        /// <summary>
        /// The controller's after-action runs before the close code is written, so its returned
        /// user data is already in Result when the dialog closes.
        /// </summary>
        private void syncFusionWizardControl_CancelButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null) return;
            this.SetUserData(this.objWizardController.OnAfterAction(ACTIONTYPE.Cancel, this.syncFusionWizardControl.SelectedPage.Name, this.UserData));
            Result[BUTTON_DIALOG_CLICKED_INDEX] = 0;
            this.CloseDialogBox();
        }

        /// <summary>
        /// Writes 1 into the close slot so callers can tell Finish from Cancel, which writes 0.
        /// </summary>
        private void syncFusionWizardControl_FinishButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null) return;
            this.SetUserData(this.objWizardController.OnAfterAction(ACTIONTYPE.Finish, this.syncFusionWizardControl.SelectedPage.Name, this.UserData));
            Result[BUTTON_DIALOG_CLICKED_INDEX] = 1;
            this.CloseDialogBox();
        }

        /// <summary>
        /// Only reports the Help action to the controller and stores the returned user data; the
        /// dialog stays open.
        /// </summary>
        private void syncFusionWizardControl_HelpButton_Click(object sender, EventArgs e)
        {
            if (this.syncFusionWizardControl.SelectedPage == null) return;
            this.SetUserData(this.objWizardController.OnAfterAction(ACTIONTYPE.Help, this.syncFusionWizardControl.SelectedPage.Name, this.UserData));
        }
    }
}
