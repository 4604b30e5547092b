/*
 * Hosts a multi-page wizard panel whose page list comes from the presenter rather than from the
 * designer. BuildLayout asks WizardHMIPresenter for a page description, resolves each entry to a
 * WizardPage panel by PagePanelId, attaches any advance child pages, and shows the first page. The
 * Next and Back buttons let the active page inspect or redirect the move before the target is
 * shown. The Advanced button, ShowAdvancePage, OK and Cancel push and pop a stack of parent pages
 * so child pages can open over a main page and return to it. Finish, and OK or Cancel with no
 * child page open, run the active page's finish check before raising WizardFinish.
 */
namespace HMIDeviceLibrary.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using GUILibraryInterfaces.BaseClassContainer;
    using GUILibraryInterfaces.FunctionalPanel;
    using GUILibraryInterfaces.UIPresenter;
    using UIMessagesLibrary.CommonObjects;
    using UIMessagesLibrary.UISpecificMessages;

    /// <summary>
    /// Hidden from the designer toolbox. Its pages are not added at design time; they are resolved
    /// at run time from the presenter's reply in BuildLayout.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class Wizard : FunctionalPanel
    {
        /// <summary>
        /// Raised by Finish, and by OK or Cancel when no advance page is open, but only after the
        /// active page's OnWizardFinish has not set Cancel.
        /// </summary>
        [Category("Wizard")]
        public event CancelEventHandler WizardFinish;

        /// <summary>
        /// Top-level pages in display order. Their positions drive Next, Back and the progress
        /// range, and FindPage searches only this list, so advance pages never appear here.
        /// </summary>
        private readonly IList<WizardPage> _pages = new List<WizardPage>();
        /// <summary>
        /// Page currently shown in pagePanel. It can be a top-level page or an advance page, and it
        /// stays null until the first SetActivePage.
        /// </summary>
        private WizardPage _activePage;

        /// <summary>
        /// The bool fields from here down are written only by the matching property setters.
        /// SetEnableWizardButtons and SetVisibleWizardButtons change the controls directly, so a
        /// getter reports the last value set through its property, not the button's current state.
        /// </summary>
        private bool _advancedButtonVisible;
        private bool _backButtonVisible;
        private WizardButtons _buttonEnableState;
        private WizardButtons _buttonVisibleState;
        private bool _cancelButtonVisible;
        private bool _enableAdvancedButton;
        private bool _enableBackButton;
        private bool _enableCancelButton;
        private bool _enableFinishButton;
        private bool _enableNextButton;
        private bool _enableOkButton;
        private bool _finishButtonVisible;
        private bool _nextButtonVisible;
        private bool _okButtonVisible;
        /// <summary>
        /// Assigned only in CreateHMIPresenter, so that call must come before BuildLayout or
        /// ShowWizard, which both read it.
        /// </summary>
        private WizardHMIPresenter _presenter;
        private bool _showProgress;
        /// <summary>
        /// Parent pages of the advance pages opened over them, most recent on top. OK and Cancel
        /// pop it to return, and GetActiveIndex and GetParentPage read the top.
        /// </summary>
        private readonly Stack<WizardPage> _stackedPage = new Stack<WizardPage>();
        /// <summary>
        /// Context string taken from the presenter's reply, handed to every page through
        /// OnSetContext and AddPage.
        /// </summary>
        private string wizardContext;

        private TableLayoutPanel tableLayoutPanel;
        private Panel pagePanel;
        private CPanel panelAction;
        private Label progressStatus;
        private ProgressBar progressBar;
        private Button nextButton;
        private Button backButton;
        private Button finishButton;
        private Button advanceButton;
        private Button okButton;
        private Button cancelButton;
        private CPanel panelBanner;
        private Label lblDescription;
        private Label lblTitle;
        private TableLayoutPanel tblBanner;
        private Panel pnlPicture;
        private PictureBox pictureBox;
        private TableLayoutPanel tblActionArea;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        private IContainer components = null;

        public Wizard()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds the pages with an empty context string; BuildLayout then replaces the stored
        /// context with the one in the presenter's reply.
        /// </summary>
        public void ShowWizard()
        {
            this.BuildLayout("");
        }

        /// <summary>
        /// Pages are appended, not replaced, so calling this twice without Unload in between lists
        /// each page twice.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            UIMessagesLibrary.CommonObjects.Wizard wizard = this._presenter.GetPages();
            // With no description from the presenter, no page is added and only the Finish button
            // is enabled, so the user can still close the wizard.
            if (wizard == null)
            {
                this.SetEnableWizardButtons(WizardButtons.Finish);
                return;
            }

            this.wizardContext = wizard.Context;
            foreach (UIMessagesLibrary.CommonObjects.WizardPage page in wizard.Pages)
            {
                // A page entry whose panel is missing or is not a WizardPage is skipped. The
                // wizard still runs with the remaining pages, so indexes follow the pages that
                // resolved, not the entries in the reply.
                WizardPage wizardPage = this.GetPanel(page.PagePanelId) as WizardPage;
                Debug.WriteLine(wizardPage != null, "Panel not defined");
                if (wizardPage == null)
                {
                    continue;
                }

                wizardPage.Wizard = this;
                wizardPage.PagePanelId = page.PagePanelId;
                wizardPage.HasAdvancePage = page.HasAdvancePage;
                wizardPage.HasMultipleAdvancePage = page.HasMultipleAdvancePage;
                wizardPage.Id = page.Id;
                // Top-level pages are marked as non-advance, which tells GetActiveIndex to look
                // them up directly in _pages.
                wizardPage.IsAdvancePage = false;

                // Children are attached only when the entry declares one or several advance pages.
                // Each child is registered on its parent through AddPage, never in _pages, so it
                // is reached only through advanceButton_Click or ShowAdvancePage.
                if (page.HasAdvancePage || page.HasMultipleAdvancePage)
                {
                    foreach (UIMessagesLibrary.CommonObjects.WizardPage advancePage in page.Child)
                    {
                        WizardPage advanceWizardPage = this.GetPanel(advancePage.PagePanelId) as WizardPage;
                        Debug.Assert(advanceWizardPage != null, "Please define the panel" + advancePage.PagePanelId);
                        if (advanceWizardPage != null)
                        {
                            advanceWizardPage.Id = advancePage.Id;
                            advanceWizardPage.PagePanelId = advancePage.PagePanelId;
                            advanceWizardPage.IsAdvancePage = true;
                            wizardPage.AddPage(advanceWizardPage, this.wizardContext);
                        }
                    }
                }

                this.AddPages(wizardPage);
            }

            // If none of the entries resolved to a panel, the result is the same as having no
            // description: only Finish is enabled.
            if (this._pages.Count == 0)
            {
                this.SetEnableWizardButtons(WizardButtons.Finish);
            }
            else
            {
                // The progress range is 0 to the page count. For example, three pages give a bar
                // running from 0 to 3. The bar is not moved on navigation; callers set its value
                // through SetProgress.
                this.progressBar.Minimum = 0;
                this.progressBar.Maximum = this._pages.Count;
                this.ShowProgress = true;
                this.SetActivePage(0);
            }
        }

        /// <summary>
        /// Lets each top-level page tear down its own layout, then removes all page controls from
        /// pagePanel. SetActivePage adds a page back into pagePanel the next time it is shown.
        /// </summary>
        public override void DestroyLayout()
        {
            foreach (WizardPage page in this._pages)
            {
                page.DestroyLayout();
            }

            this.pagePanel.Controls.Clear();
            base.DestroyLayout();
        }

        /// <summary>
        ///   Unload all panel in this screen
        /// </summary>
        public override void Unload()
        {
            // Also empties the page list, the parent stack and the active page, so a later
            // BuildLayout starts from an empty wizard.
            foreach (WizardPage page in this._pages)
            {
                page.Unload();
            }

            this._pages.Clear();
            this._stackedPage.Clear();
            this._activePage = null;
            base.Unload();
        }

        /// <summary>
        /// Creates the presenter bound to this wizard and keeps it for BuildLayout's page request.
        /// </summary>
        public override HMIPresenter CreateHMIPresenter(string id)
        {
            this._presenter = new WizardHMIPresenter(id, this);
            return this._presenter;
        }

        #region ACCESSORS

        public IList<WizardPage> Pages
        {
            get
            {
                return this._pages;
            }
        }

        /// <summary>
        /// The enable and visible properties from here down each store the flag and copy it to one
        /// button at once, touching no other button.
        /// </summary>
        public bool AdvancedButtonEnable
        {
            get
            {
                return this._enableAdvancedButton;
            }

            set
            {
                this._enableAdvancedButton = value;
                this.advanceButton.Enabled = this._enableAdvancedButton;
            }
        }

        public bool BackButtonEnable
        {
            get
            {
                return this._enableBackButton;
            }
            set
            {
                this._enableBackButton = value;
                this.backButton.Enabled = this._enableBackButton;
            }
        }

        public bool NextButtonEnable
        {
            get
            {
                return this._enableNextButton;
            }
            set
            {
                this._enableNextButton = value;
                this.nextButton.Enabled = this._enableNextButton;
            }
        }

        public bool FinishButtonEnable
        {
            get
            {
                return this._enableFinishButton;
            }
            set
            {
                this._enableFinishButton = value;
                this.finishButton.Enabled = this._enableFinishButton;
            }
        }

        public bool OKButtonEnable
        {
            get
            {
                return this._enableOkButton;
            }
            set
            {
                this._enableOkButton = value;
                this.okButton.Enabled = this._enableOkButton;
            }
        }

        public bool CancelButtonEnable
        {
            get
            {
                return this._enableCancelButton;
            }
            set
            {
                this._enableCancelButton = value;
                this.cancelButton.Enabled = this._enableCancelButton;
            }
        }

        public bool AdvancedButtonVisible
        {
            get
            {
                return this._advancedButtonVisible;
            }
            set
            {
                this._advancedButtonVisible = value;
                this.advanceButton.Visible = this._advancedButtonVisible;
            }
        }

        public bool BackButtonVisible
        {
            get
            {
                return this._backButtonVisible;
            }
            set
            {
                this._backButtonVisible = value;
                this.backButton.Visible = this._backButtonVisible;
            }
        }

        public bool NextButtonVisible
        {
            get
            {
                return this._nextButtonVisible;
            }
            set
            {
                this._nextButtonVisible = value;
                this.nextButton.Visible = this._nextButtonVisible;
            }
        }

        public bool FinishButtonVisible
        {
            get
            {
                return this._finishButtonVisible;
            }
            set
            {
                this._finishButtonVisible = value;
                this.finishButton.Visible = this._finishButtonVisible;
            }
        }

        public bool OKButtonVisible
        {
            get
            {
                return this._okButtonVisible;
            }
            set
            {
                this._okButtonVisible = value;
                this.okButton.Visible = this._okButtonVisible;
            }
        }

        public bool CancelButtonVisible
        {
            get
            {
                return this._cancelButtonVisible;
            }
            set
            {
                this._cancelButtonVisible = value;
                this.cancelButton.Visible = this._cancelButtonVisible;
            }
        }

        /// <summary>
        /// Shows or hides the progress bar and its status label together.
        /// </summary>
        public bool ShowProgress
        {
            get
            {
                return this._showProgress;
            }
            set
            {
                this._showProgress = value;
                this.progressBar.Visible = this._showProgress;
                this.progressStatus.Visible = this._showProgress;
            }
        }

        #endregion ACCESSORS

        /// <summary>
        ///   Add pages to the tail of the list.
        /// </summary>
        public void AddPages(WizardPage wizardPage)
        {
            wizardPage.OnSetContext(this.wizardContext);
            this._pages.Add(wizardPage);
        }

        /// <summary>
        /// The flags describe the complete set of enabled buttons: each listed button is enabled
        /// and every other one is disabled. For example, Back | Next enables those two and disables
        /// Finish, Advanced, OK and Cancel.
        /// </summary>
        internal void SetEnableWizardButtons(WizardButtons buttons)
        {
            this._buttonEnableState |= buttons;
            this.backButton.Enabled = (buttons & WizardButtons.Back) == WizardButtons.Back;
            this.nextButton.Enabled = (buttons & WizardButtons.Next) == WizardButtons.Next;
            this.finishButton.Enabled = (buttons & WizardButtons.Finish) == WizardButtons.Finish;
            this.advanceButton.Enabled = (buttons & WizardButtons.Advanced) == WizardButtons.Advanced;
            this.okButton.Enabled = (buttons & WizardButtons.Ok) == WizardButtons.Ok;
            this.cancelButton.Enabled = (buttons & WizardButtons.Cancel) == WizardButtons.Cancel;
        }

        /// <summary>
        /// Works like SetEnableWizardButtons but for visibility. Any button not named in the flags
        /// is hidden.
        /// </summary>
        internal void SetVisibleWizardButtons(WizardButtons buttons)
        {
            this._buttonVisibleState |= buttons;
            this.backButton.Visible = (buttons & WizardButtons.Back) == WizardButtons.Back;
            this.nextButton.Visible = (buttons & WizardButtons.Next) == WizardButtons.Next;
            this.finishButton.Visible = (buttons & WizardButtons.Finish) == WizardButtons.Finish;
            this.advanceButton.Visible = (buttons & WizardButtons.Advanced) == WizardButtons.Advanced;
            this.okButton.Visible = (buttons & WizardButtons.Ok) == WizardButtons.Ok;
            this.cancelButton.Visible = (buttons & WizardButtons.Cancel) == WizardButtons.Cancel;
        }

        /// <summary>
        /// Gives the position in _pages that navigation should count from. For an advance page this
        /// is its parent's position, read from the top of the parent stack, so Next and Back step
        /// relative to the parent. The result is -1 when the page is not found.
        /// </summary>
        internal int GetActiveIndex()
        {
            WizardPage activePage = this.GetActivePage();
            if (activePage.IsAdvancePage)
            {
                WizardPage page = this._stackedPage.Peek();
                for (int i = 0; i < this._pages.Count; i++)
                {
                    if (page == this._pages[i])
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < this._pages.Count; i++)
                {
                    if (activePage == this._pages[i])
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        ///   Return the current active page
        /// </summary>
        internal WizardPage GetActivePage()
        {
            return this._activePage;
        }

        /// <summary>
        ///   Find the page in the pages collection
        /// </summary>
        private WizardPage FindPage(string pageId)
        {
            foreach (WizardPage page in this._pages)
            {
                if (page.PagePanelId == pageId)
                {
                    return page;
                }
            }

            return null;
        }

        /// <summary>
        ///   Change the current page to the new page with the specified index.
        /// </summary>
        public void SetActivePage(int pageIndex)
        {
            if (pageIndex < 0 || pageIndex >= this._pages.Count)
            {
                throw new ArgumentOutOfRangeException("pageIndex");
            }

            WizardPage nextPage = this._pages[pageIndex];
            this.SetActivePage(nextPage);
        }

        /// <summary>
        ///   Change the current page to the new page with the specified page name.
        /// </summary>
        private void SetActivePage(string newPageName)
        {
            WizardPage nextPage = this.FindPage(newPageName);
            if (nextPage == null)
            {
                throw new Exception(string.Format("Can't find page named {0}", newPageName));
            }

            this.SetActivePage(nextPage);
        }

        /// <summary>
        /// Shows the page, lets it veto activation, then hides every other page and updates the
        /// banner. The page is added to pagePanel only once and is shown and hidden afterwards.
        /// Layout is suspended for the whole switch.
        /// </summary>
        private void SetActivePage(WizardPage newPage)
        {
            this.SuspendLayout();
            WizardPage previousPage = this._activePage;

            if (!this.pagePanel.Controls.Contains(newPage))
            {
                this.pagePanel.Controls.Add(newPage);
            }

            newPage.Visible = true;
            newPage.Dock = DockStyle.Fill;

            // The new page becomes active before OnSetActive runs, so the page can see itself as
            // active, for example through GetParentPage.
            this._activePage = newPage;
            CancelEventArgs e = new CancelEventArgs();
            newPage.OnSetActive(e);

            // If the page refuses activation, it is hidden again and the previous page is restored
            // as active.
            if (e.Cancel)
            {
                newPage.Visible = false;
                this._activePage = previousPage;
            }

            // Hide other pages
            foreach (WizardPage page in this._pages)
            {
                if (page != this._activePage)
                {
                    page.Visible = false;
                }
            }

            // The previous page may be an advance page, which the loop over _pages does not cover,
            // so it is hidden here separately.
            if (previousPage != null && previousPage != this._activePage)
            {
                previousPage.Visible = false;
            }

            // The banner title, description and picture always follow the page that ended up
            // active, which after a veto is the previous page.
            this.lblTitle.Text = this._activePage.Title;
            this.lblDescription.Text = this._activePage.Description;
            this.pictureBox.Image = this._activePage.Image;

            this.ResumeLayout();
        }

        /// <summary>
        /// Proposes the page one step away as the default target. When the step would leave the
        /// list, the current page is proposed instead. For example, with four pages and index 3
        /// active, Next proposes index 3 again, so the same page is reactivated. The page's handler
        /// may replace NewPage or set Cancel before PostChangePage runs.
        /// </summary>
        private WizardPageEventArgs PreChangePage(int delta)
        {
            int currentPageNumber = this.GetActiveIndex();
            int newPageNumber = currentPageNumber + delta;
            if (newPageNumber < 0 || newPageNumber >= this._pages.Count)
            {
                newPageNumber = currentPageNumber;
            }

            WizardPage newPage = this._pages[newPageNumber];
            return new WizardPageEventArgs { NewPage = newPage.PagePanelId, Cancel = false };
        }

        /// <summary>
        /// NewPage holds a PagePanelId string and is resolved through FindPage. A vetoed move
        /// leaves the active page unchanged.
        /// </summary>
        private void PostChangePage(WizardPageEventArgs e)
        {
            if (!e.Cancel)
            {
                this.SetActivePage(e.NewPage);
            }
        }

        #region BUTTONS EVENT HANDLER

        private void nextButton_Click(object sender, EventArgs e)
        {
            // Raise Page.WizardNext
            WizardPageEventArgs evArgs = this.PreChangePage(1);
            this._activePage.OnWizardNext(evArgs);
            this.PostChangePage(evArgs);
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            WizardPageEventArgs evArgs = this.PreChangePage(-1);
            this._activePage.OnWizardBack(evArgs);
            this.PostChangePage(evArgs);
        }

        /// <summary>
        /// The active page can block finishing by setting Cancel. Without a page, WizardFinish is
        /// raised directly.
        /// </summary>
        private void finishButton_Click(object sender, EventArgs e)
        {
            if (this._activePage != null)
            {
                CancelEventArgs cancelEventArgs = new CancelEventArgs();
                this._activePage.OnWizardFinish(cancelEventArgs);
                if (cancelEventArgs.Cancel)
                {
                    return;
                }
            }

            if (this.WizardFinish != null)
            {
                CancelEventArgs cancelEventArgs = new CancelEventArgs();
                this.WizardFinish(this, cancelEventArgs);
            }
        }

        /// <summary>
        /// With no advance page open, Cancel runs the same finish sequence as Finish. With one
        /// open, it closes the child page: the parent is popped, OK and Cancel are hidden, and the
        /// parent is shown again.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            if (this._stackedPage.Count == 0)
            {
                CancelEventArgs cancelEventArgs = new CancelEventArgs();
                this._activePage.OnWizardFinish(cancelEventArgs);
                if (cancelEventArgs.Cancel)
                {
                    return;
                }

                if (this.WizardFinish != null)
                {
                    CancelEventArgs wfCancelEventArgs = new CancelEventArgs();
                    this.WizardFinish(this, wfCancelEventArgs);
                }
            }
            else
            {
                WizardPage page = this._stackedPage.Pop();
                this.OKButtonVisible = false;
                this.CancelButtonVisible = false;
                this.SetActivePage(page);
            }
        }

        /// <summary>
        /// Behaves the same as cancelButton_Click: it finishes when no child page is open,
        /// otherwise it returns to the parent page.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            if (this._stackedPage.Count == 0)
            {
                CancelEventArgs cancelEventArgs = new CancelEventArgs();
                this._activePage.OnWizardFinish(cancelEventArgs);
                if (cancelEventArgs.Cancel)
                {
                    return;
                }

                if (this.WizardFinish != null)
                {
                    CancelEventArgs finishCancelEventArgs = new CancelEventArgs();
                    this.WizardFinish(this, finishCancelEventArgs);
                }
            }
            else
            {
                WizardPage page = this._stackedPage.Pop();
                this.OKButtonVisible = false;
                this.CancelButtonVisible = false;
                this.SetActivePage(page);
            }
        }

        /// <summary>
        /// Acts only when the active page has a single advance page. The parent is pushed before
        /// the child is looked up; if no child is returned, the push is undone so the stack stays
        /// matched to the open pages.
        /// </summary>
        private void advanceButton_Click(object sender, EventArgs e)
        {
            if (this._activePage.HasAdvancePage)
            {
                _stackedPage.Push(this._activePage);
                WizardPage advancedPage = this._activePage.GetChildPage();
                Debug.Assert(advancedPage != null, "Child Panel not defined.");
                if (advancedPage != null)
                {
                    advancedPage.Wizard = this;
                    this.SetActivePage(advancedPage);
                }
                else
                {
                    this._stackedPage.Pop();
                }
            }
        }

        #endregion BUTTONS EVENT HANDLER

        #region PUBLIC METHODS

        /// <summary>
        ///   Set the progress value
        /// </summary>
        public void SetProgress(int value)
        {
            // ProgressBar throws ArgumentOutOfRangeException for a value outside its current
            // Minimum and Maximum. After BuildLayout, that range is 0 to the page count.
            this.progressBar.Value = value;
        }

        /// <summary>
        /// Returns the parent of an advance page only when that page is the active one and a parent
        /// is stacked. Any other page, or a top-level active page, gets null.
        /// </summary>
        internal WizardPage GetParentPage(WizardPage page)
        {
            WizardPage parentPage = null;
            if (this._activePage == page)
            {
                if (this._stackedPage != null && this._stackedPage.Count > 0)
                {
                    parentPage = this._stackedPage.Peek();
                }
            }

            return parentPage;
        }

        /// <summary>
        ///   Set the progress
        /// </summary>
        public void SetProgress(int min, int max, int value)
        {
            if (min > max)
            {
                throw new ArgumentException("Min is greater than max for progress bar");
            }

            this.progressBar.Minimum = min;
            this.progressBar.Maximum = max;
            this.progressBar.Value = value;
        }

        /// <summary>
        ///   Set the status
        /// </summary>
        public void SetProgress(string status)
        {
            this.progressStatus.Text = status;
        }

        /// <summary>
        /// Used for pages that declare several advance pages, with the child chosen by id. It does
        /// nothing when the active page lacks that flag, and unlike advanceButton_Click it keeps
        /// the pushed parent without checking that a child was found.
        /// </summary>
        public void ShowAdvancePage(string advancePageId)
        {
            if (this._activePage.HasMultipleAdvancePage)
            {
                this._stackedPage.Push(this._activePage);
                WizardPage advancedPage = this._activePage.GetChildPage(advancePageId);
                advancedPage.Wizard = this;
                this.SetActivePage(advancedPage);
            }
        }

        /// <summary>
        /// Replaces the two banner colours set in InitializeComponent.
        /// </summary>
        public void SetBannerColor(Color backcolor1, Color backcolor2)
        {
            this.panelBanner.BackColor = backcolor1;
            this.panelBanner.BackColor2 = backcolor2;
        }

        /// <summary>
        /// Base size handling is queued with BeginInvoke, so it runs after the current message has
        /// been processed. When no window handle exists yet, the base handler is not called at all.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new MethodInvoker(() => base.OnSizeChanged(e)));
            }
        }

        #endregion PUBLIC METHODS

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout: banner in row 0, the page host panel in row 1 and the action
        /// bar in row 2. The action bar holds the progress controls and the six buttons, and each
        /// button's Click is wired to its handler. Sizes and texts are applied from the resource
        /// file.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Wizard));
            this.tableLayoutPanel = new TableLayoutPanel();
            this.pagePanel = new Panel();
            this.panelAction = new CPanel();
            this.tblActionArea = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.progressBar = new ProgressBar();
            this.progressStatus = new Label();
            this.panel2 = new Panel();
            this.advanceButton = new Button();
            this.panel3 = new Panel();
            this.finishButton = new Button();
            this.cancelButton = new Button();
            this.panel4 = new Panel();
            this.backButton = new Button();
            this.panel5 = new Panel();
            this.nextButton = new Button();
            this.okButton = new Button();
            this.panelBanner = new CPanel();
            this.tblBanner = new TableLayoutPanel();
            this.pnlPicture = new Panel();
            this.pictureBox = new PictureBox();
            this.lblDescription = new Label();
            this.lblTitle = new Label();
            this.tableLayoutPanel.SuspendLayout();
            this.panelAction.SuspendLayout();
            this.tblActionArea.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panelBanner.SuspendLayout();
            this.tblBanner.SuspendLayout();
            this.pnlPicture.SuspendLayout();
            ((ISupportInitialize)this.pictureBox).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.pagePanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.panelAction, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.panelBanner, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // pagePanel
            // 
            resources.ApplyResources(this.pagePanel, "pagePanel");
            this.pagePanel.Name = "pagePanel";
            // 
            // panelAction
            // 
            this.panelAction.BackColor = Color.Gainsboro;
            this.panelAction.BackColor2 = Color.Silver;
            this.panelAction.BorderColor = Color.DarkGray;
            this.panelAction.BorderStyle = BorderStyle.FixedSingle;
            this.panelAction.Controls.Add(this.tblActionArea);
            this.panelAction.Curvature = 4;
            resources.ApplyResources(this.panelAction, "panelAction");
            this.panelAction.GradientMode = LinearGradientMode.Vertical;
            this.panelAction.Name = "panelAction";
            // 
            // tblActionArea
            // 
            resources.ApplyResources(this.tblActionArea, "tblActionArea");
            this.tblActionArea.Controls.Add(this.panel1, 0, 0);
            this.tblActionArea.Controls.Add(this.panel2, 2, 0);
            this.tblActionArea.Controls.Add(this.panel3, 6, 0);
            this.tblActionArea.Controls.Add(this.panel4, 4, 0);
            this.tblActionArea.Controls.Add(this.panel5, 5, 0);
            this.tblActionArea.Name = "tblActionArea";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.progressBar);
            this.panel1.Controls.Add(this.progressStatus);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Value = 10;
            // 
            // progressStatus
            // 
            resources.ApplyResources(this.progressStatus, "progressStatus");
            this.progressStatus.ForeColor = SystemColors.ControlText;
            this.progressStatus.Name = "progressStatus";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.advanceButton);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // advanceButton
            // 
            this.advanceButton.Image = HMIDeviceLibrary.Properties.Resources.AdvancedIcon;
            resources.ApplyResources(this.advanceButton, "advanceButton");
            this.advanceButton.Name = "advanceButton";
            this.advanceButton.UseVisualStyleBackColor = true;
            this.advanceButton.Click += new EventHandler(this.advanceButton_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.finishButton);
            this.panel3.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // finishButton
            // 
            this.finishButton.Image = HMIDeviceLibrary.Properties.Resources.Home_Icon;
            resources.ApplyResources(this.finishButton, "finishButton");
            this.finishButton.Name = "finishButton";
            this.finishButton.UseVisualStyleBackColor = true;
            this.finishButton.Click += new EventHandler(this.finishButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Image = HMIDeviceLibrary.Properties.Resources.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.backButton);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // backButton
            // 
            this.backButton.Image = HMIDeviceLibrary.Properties.Resources.Previous_Arrow;
            resources.ApplyResources(this.backButton, "backButton");
            this.backButton.Name = "backButton";
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new EventHandler(this.backButton_Click);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.nextButton);
            this.panel5.Controls.Add(this.okButton);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // nextButton
            // 
            this.nextButton.Image = HMIDeviceLibrary.Properties.Resources.Next_Arrow;
            resources.ApplyResources(this.nextButton, "nextButton");
            this.nextButton.Name = "nextButton";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new EventHandler(this.nextButton_Click);
            // 
            // okButton
            // 
            this.okButton.Image = HMIDeviceLibrary.Properties.Resources.Update;
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.OKButton_Click);
            // 
            // panelBanner
            // 
            this.panelBanner.BackColor = Color.FromArgb(135, 210, 0);
            this.panelBanner.BackColor2 = Color.FromArgb(0, 149, 48);
            resources.ApplyResources(this.panelBanner, "panelBanner");
            this.panelBanner.BorderColor = Color.FromArgb(0, 149, 48);
            this.panelBanner.BorderStyle = BorderStyle.FixedSingle;
            this.panelBanner.Controls.Add(this.tblBanner);
            this.panelBanner.Curvature = 4;
            this.panelBanner.GradientMode = LinearGradientMode.Vertical;
            this.panelBanner.Name = "panelBanner";
            // 
            // tblBanner
            // 
            resources.ApplyResources(this.tblBanner, "tblBanner");
            this.tblBanner.Controls.Add(this.pnlPicture, 1, 0);
            this.tblBanner.Controls.Add(this.lblDescription, 2, 1);
            this.tblBanner.Controls.Add(this.lblTitle, 2, 0);
            this.tblBanner.Name = "tblBanner";
            // 
            // pnlPicture
            // 
            this.pnlPicture.Controls.Add(this.pictureBox);
            resources.ApplyResources(this.pnlPicture, "pnlPicture");
            this.pnlPicture.Name = "pnlPicture";
            this.tblBanner.SetRowSpan(this.pnlPicture, 2);
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = Color.Transparent;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.ForeColor = SystemColors.ActiveCaptionText;
            this.lblDescription.Name = "lblDescription";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = SystemColors.ButtonHighlight;
            this.lblTitle.Name = "lblTitle";
            // 
            // Wizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "Wizard";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.tableLayoutPanel.ResumeLayout(false);
            this.panelAction.ResumeLayout(false);
            this.tblActionArea.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panelBanner.ResumeLayout(false);
            this.tblBanner.ResumeLayout(false);
            this.pnlPicture.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Serves the wizard's data requests: it fetches the page description synchronously for
    /// BuildLayout.
    /// </summary>
    public class WizardHMIPresenter : HMIPresenter
    {
        private readonly Wizard _wizard;

        public WizardHMIPresenter(string panelId, PanelContainer panelContainer)
            : base(panelId, panelContainer)
        {
            // The container must be a Wizard; the assert only checks this in debug builds, and
            // otherwise _wizard stays null.
            this._wizard = panelContainer as Wizard;
            Debug.Assert(this._wizard != null);
        }

        /// <summary>
        /// Empty because this presenter only sends synchronous requests, so asynchronous replies
        /// need no handling here.
        /// </summary>
        protected override void NotifyAsyncRequestFinish(KernelInterfaces.Techno.UiResponseMessage[] responseMessages)
        {
        }

        /// <summary>
        /// Sends one synchronous info request for the panel list and reads only the first reply. It
        /// returns null when there is no reply, when the reply is not a GetInfoRsp, or when its
        /// value is not a wizard description, and BuildLayout then enables only Finish.
        /// </summary>
        internal UIMessagesLibrary.CommonObjects.Wizard GetPages()
        {
            UIMessagesLibrary.CommonObjects.Wizard wizard = null;

            GetInfoRqst getPages = new GetInfoRqst(this.panelId);
            getPages.InfoId = "GetPanels";
            KernelInterfaces.Techno.UiResponseMessage[] responses = this.SendRequestsSync(new KernelInterfaces.Techno.UiRequestMessage[] { getPages });

            Debug.Assert(responses != null);
            Debug.Assert(responses.Length != 0);
            if (responses != null && responses.Length != 0)
            {
                GetInfoRsp getPagesResponse = responses[0] as GetInfoRsp;
                if (getPagesResponse != null)
                {
                    wizard = getPagesResponse.Value as UIMessagesLibrary.CommonObjects.Wizard;
                }
            }

            return wizard;
        }
    }
}
