/*
 * Wizard page panel that pushes its button states and progress into its owning Wizard when
 * activated, and owns a list of child pages that it tears down with itself. Layout is built
 * lazily. OnSetActive calls BuildLayout only when _layoutBuilt is false, and DestroyLayout resets
 * the flag so the next activation rebuilds it. The button properties read and write Wizard
 * directly, so Wizard must be assigned before OnSetActive runs. Children are added through
 * AddPage, which hands them the wizard context first. DestroyLayout and Unload cascade to each
 * child before calling the base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.BaseClassContainer;

namespace HMIDeviceLibrary.Wizard
{
    public class WizardPage : FunctionalPanel
    {
        /// <summary>
        /// True between BuildLayout and DestroyLayout. It lets OnSetActive decide whether a rebuild
        /// is needed.
        /// </summary>
        private bool _layoutBuilt = false;

        /// <summary>
        /// Child pages, filled by AddPage. Unload unloads each one and then empties the list.
        /// </summary>
        private readonly List<WizardPage> _pages = new List<WizardPage>();

        public WizardPage()
        {
            InitializeComponent();
        }

        public override void BuildLayout(string context)
        {
            _layoutBuilt = true;
            Debug.WriteLine("Wizard::WizardPage::BuildLayout()");
            base.BuildLayout(context);
        }
        public override void DestroyLayout()
        {
            _layoutBuilt = false;
            IsAdvancePage = false;
            Debug.WriteLine("Wizard::WizardPage::DestroyLayout()");

            // Children lose their layout too, but they stay in the list, so they can be shown
            // again later.
            foreach (WizardPage wizardPage in _pages)
            {
                wizardPage.DestroyLayout();
            }

            base.DestroyLayout();
        }
        public override void Unload()
        {
            IsAdvancePage = false;
            Debug.WriteLine("Wizard::WizardPage::Unload()");

            foreach (WizardPage wizardPage in _pages)
            {
                wizardPage.Unload();
            }
            // The list is cleared only after every child has been unloaded, so no child is left
            // loaded but no longer reachable.
            _pages.Clear();
            base.Unload();
        }

        #region "UITraitsModel properties"

        /// <summary>
        /// Each button property here keeps no state of its own. Get and set go straight to the
        /// matching Wizard property, so they throw NullReferenceException while Wizard is null.
        /// They are virtual so that derived pages can override them.
        /// </summary>
        protected virtual bool AdvancedButtonEnable
        {
            get
            {
                return Wizard.AdvancedButtonEnable;
            }
            set
            {
                Wizard.AdvancedButtonEnable = value;
            }
        }
        protected virtual bool BackButtonEnable
        {
            get
            {
                return Wizard.BackButtonEnable;
            }
            set
            {
                Wizard.BackButtonEnable = value;
            }
        }
        protected virtual bool NextButtonEnable
        {
            get
            {
                return Wizard.NextButtonEnable;
            }
            set
            {
                Wizard.NextButtonEnable = value;
            }
        }
        protected virtual bool FinishButtonEnable
        {
            get
            {
                return Wizard.FinishButtonEnable;
            }
            set
            {
                Wizard.FinishButtonEnable = value;
            }
        }
        protected virtual bool OKButtonEnable
        {
            get
            {
                return Wizard.OKButtonEnable;
            }
            set
            {
                Wizard.OKButtonEnable = value;
            }
        }
        protected virtual bool CancelButtonEnable
        {
            get
            {
                return Wizard.CancelButtonEnable;
            }
            set
            {
                Wizard.CancelButtonEnable = value;
            }
        }

        protected virtual bool AdvancedButtonVisible
        {
            get
            {
                return Wizard.AdvancedButtonVisible;
            }
            set
            {
                Wizard.AdvancedButtonVisible = value;
            }
        }
        protected virtual bool BackButtonVisible
        {
            get
            {
                return Wizard.BackButtonVisible;
            }
            set
            {
                Wizard.BackButtonVisible = value;
            }
        }
        protected virtual bool NextButtonVisible
        {
            get
            {
                return Wizard.NextButtonVisible;
            }
            set
            {
                Wizard.NextButtonVisible = value;
            }
        }
        protected virtual bool FinishButtonVisible
        {
            get
            {
                return Wizard.FinishButtonVisible;
            }
            set
            {
                Wizard.FinishButtonVisible = value;
            }
        }
        protected virtual bool OKButtonVisible
        {
            get
            {
                return Wizard.OKButtonVisible;
            }
            set
            {
                Wizard.OKButtonVisible = value;
            }
        }
        protected virtual bool CancelButtonVisible
        {
            get
            {
                return Wizard.CancelButtonVisible;
            }
            set
            {
                Wizard.CancelButtonVisible = value;
            }
        }

        protected virtual bool ShowProgress
        {
            get
            {
                return Wizard.ShowProgress;
            }
            set
            {
                Wizard.ShowProgress = value;
            }
        }

        #endregion

        /// <summary>
        /// Set from outside this class. DestroyLayout and Unload reset it to false.
        /// </summary>
        internal bool IsAdvancePage { get; set; }

        #region "Event Handler"

        public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);

        #endregion

        /// <summary>
        /// Returns the internal list itself, so changes made by callers change this page's
        /// children.
        /// </summary>
        public IList<WizardPage> Page
        {
            get
            {
                return _pages;
            }
        }
        public virtual void OnSetActive(CancelEventArgs e)
        {
            //force focus on the current panel
            base.Focus();

            if (_layoutBuilt == false)
            {
                BuildLayout("");
            }

            // Advance pages show OK and Cancel. Normal pages show Back, Next and Finish instead.
            OKButtonEnable = IsAdvancePage;
            CancelButtonEnable = IsAdvancePage;
            OKButtonVisible = IsAdvancePage;
            CancelButtonVisible = IsAdvancePage;
            AdvancedButtonVisible = (IsAdvancePage == false);
            FinishButtonVisible = (IsAdvancePage == false);
            NextButtonVisible = (IsAdvancePage == false);
            BackButtonVisible = (IsAdvancePage == false);
            // This comes after the assignment a few lines above, so Advanced visibility ends up
            // depending only on HasAdvancePage.
            AdvancedButtonVisible = HasAdvancePage;
            AdvancedButtonEnable = HasAdvancePage;

            int index = this.Wizard.GetActiveIndex();
            int count = this.Wizard.Pages.Count;

            // The index is zero-based, and progress is reported one-based, both as a number and as
            // text. For example, index 2 of 5 pages gives SetProgress(3) and "Step 3 / 5".
            this.Wizard.SetProgress(index + 1);
            this.Wizard.SetProgress(string.Format("Step {0} / {1}", index + 1, count));

            // For a single page (count 1, index 0), Back and Next are both disabled. For the first
            // of 3 pages, Next is enabled. For the last of 3 pages (index 2), Next is disabled and
            // Back is enabled, because index is not 0 in that branch.
            if (index == 0)
            {
                BackButtonEnable = false;
                NextButtonEnable = !(((index) == (count - 1)));
            }
            else if (index == (count - 1))
            {
                NextButtonEnable = false;
                BackButtonEnable = !(index == 0);
            }
            else
            {
                BackButtonEnable = true;
                NextButtonEnable = true;
            }
        }
        /// <summary>
        /// Empty hooks that derived pages override. The CancelEventArgs-based arguments let an
        /// override cancel the step.
        /// </summary>
        public virtual void OnWizardNext(WizardPageEventArgs e)
        {
        }
        public virtual void OnWizardBack(WizardPageEventArgs e)
        {
        }
        public virtual void OnWizardFinish(CancelEventArgs e)
        {
        }
        public virtual void OnWizardOk(CancelEventArgs e)
        {
        }
        public virtual void OnWizardCancel(CancelEventArgs e)
        {
        }
        public virtual void OnQueryCancel(CancelEventArgs e)
        {
        }
        /// <summary>
        /// This is the only place where WizardContext is assigned, because its setter is private.
        /// </summary>
        public virtual void OnSetContext(string context)
        {
            WizardContext = context;
        }
        internal void AddPage(WizardPage childPage, string wizardContext)
        {
            // Debug.Assert is checked only in debug builds. In release builds, a null child fails
            // at the OnSetContext call instead.
            Debug.Assert(childPage != null);
            
            // Set wizard context
            childPage.OnSetContext(wizardContext);
            
            // Add wizard page in list
            _pages.Add(childPage);
        }

        /// <summary>
        /// Returns the first child added, or null when there are no children.
        /// </summary>
        internal WizardPage GetChildPage()
        {
            if (_pages.Count > 0)
            {
                return _pages[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Linear search by Id that returns the first match, or null when no child matches.
        /// </summary>
        internal WizardPage GetChildPage(string childId)
        {
            foreach (WizardPage childPage in _pages)
            {
                if (childPage.Id.Equals(childId))
                {
                    return childPage;
                }
            }
            return null;
        }

        public void ShowAdvancePage(string advancePageId)
        {
            this.Wizard.ShowAdvancePage(advancePageId);
        }


        public void SetBannerColor(Color backcolor1, Color backcolor2)
        {
            this.Wizard.SetBannerColor(backcolor1, backcolor2);
        }

        #region "Properties"

        [Category("Appearance")]
        public string Title { get; set; }

        [Category("Appearance")]
        public Image Image { get; set; }

        [Category("Appearance")]
        public string Description { get; set; }

        public Wizard Wizard { get; set; }

        public string PagePanelId { get; set; }

        public string WizardContext { get; private set; }

        public bool HasAdvancePage { get; set; }

        public string Id { get; set; }

        public bool HasMultipleAdvancePage { get; set; }

        /// <summary>
        /// Returns an empty string instead of null when there is no Wizard or no active page.
        /// </summary>
        public string GetActivePageId()
        {
            if (this.Wizard != null && this.Wizard.GetActivePage() != null)
                return this.Wizard.GetActivePage().Id;
            return string.Empty;
        }

        public WizardPage GetActivePage()
        {
            if (this.Wizard != null)
                return this.Wizard.GetActivePage();
            
            return null;
        }

        /// <summary>
        /// Unlike the two methods above, this does not check Wizard for null, so Wizard must be
        /// set.
        /// </summary>
        public WizardPage GetParentPage()
        {
            return this.Wizard.GetParentPage(this);
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPage));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WizardPage";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Self;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Self;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Self;
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components = null;
    }

    /// <summary>
    /// Adds a NewPage string to CancelEventArgs. This type is the argument of OnWizardNext and
    /// OnWizardBack.
    /// </summary>
    public class WizardPageEventArgs : CancelEventArgs
    {
        public string NewPage { get; set; }
    }
}
