// Stand-in for the Syncfusion Windows Forms tools library: WizardControl, WizardContainer and
// WizardControlPage. The wizard shows one page at a time in its container, steps through its
// pages with the Back and Next buttons (asking BeforeBack/BeforeNext first) and shows each page's
// buttons.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class WizardContainer : Panel
    {
    }

    public class WizardControlPage : Panel
    {
        public WizardControlPage()
        {
            Dock = DockStyle.Fill;
        }

        /// <summary>The page that Next moves to; the next page in order when null.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardControlPage NextPage { get; set; }

        public bool BackVisible { get; set; } = true;

        public bool NextVisible { get; set; } = true;

        public bool CancelVisible { get; set; } = true;

        public bool FinishVisible { get; set; } = true;

        /// <summary>When set, Cancel takes Finish's place on a page that shows both.</summary>
        public bool CancelOverFinish { get; set; } = true;
    }

    public class WizardControl : Control, ISupportInitialize
    {
        private readonly List<WizardControlPage> pages = new List<WizardControlPage>();
        private readonly Stack<WizardControlPage> history = new Stack<WizardControlPage>();
        private WizardControlPage selectedPage;
        private WizardContainer wizardPageContainer;

        public WizardControl()
        {
            BackButton = NewButton("backButton", "< Back");
            NextButton = NewButton("nextButton", "Next >");
            CancelButton = NewButton("cancelButton", "Cancel");
            FinishButton = NewButton("finishButton", "Finish");
            HelpButton = NewButton("helpButton", "Help");
            // Registered before any handler of the caller, so that those see the page moved to.
            BackButton.Click += (sender, e) => Back();
            NextButton.Click += (sender, e) => Next();
            // In this stub, Finish only raises BeforeFinish, and Cancel and Help get no handler at
            // all, whereas the library's wizard also raises its own Finish, Cancel and Help events
            // for these buttons.
            FinishButton.Click += (sender, e) => OnBeforeFinish(new CancelEventArgs());
            GridBagLayout = new GridBagLayout();
        }

        public void BeginInit() { }

        public void EndInit() { }

        public event CancelEventHandler BeforeBack;

        public event CancelEventHandler BeforeNext;

        public event CancelEventHandler BeforeFinish;

        public ButtonAdv BackButton { get; }

        public ButtonAdv NextButton { get; }

        public ButtonAdv CancelButton { get; }

        public ButtonAdv FinishButton { get; }

        public ButtonAdv HelpButton { get; }

        public GridBagLayout GridBagLayout { get; }

        public Control Banner { get; set; }

        public GradientPanel BannerPanel { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public WizardContainer WizardPageContainer
        {
            get => wizardPageContainer;
            set
            {
                wizardPageContainer = value;
                if (value != null)
                {
                    foreach (WizardControlPage page in pages)
                        Host(page);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardControlPage[] WizardPages
        {
            get => pages.ToArray();
            set
            {
                foreach (WizardControlPage page in pages.ToArray())
                    RemovePage(page);
                foreach (WizardControlPage page in value ?? new WizardControlPage[0])
                    AddPage(page);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardControlPage SelectedWizardPage
        {
            get => selectedPage;
            set => Select(value);
        }

        public WizardControlPage SelectedPage => selectedPage;

        public void AddPage(WizardControlPage page)
        {
            pages.Add(page);
            page.Visible = false;
            Host(page);
            if (selectedPage == null)
                Select(page);
        }

        public void RemovePage(WizardControlPage page)
        {
            pages.Remove(page);
            wizardPageContainer?.Controls.Remove(page);
            if (selectedPage == page)
            {
                selectedPage = null;
                history.Clear();
                Select(pages.Count > 0 ? pages[0] : null);
            }
        }

        protected virtual void OnBeforeFinish(CancelEventArgs e) => BeforeFinish?.Invoke(this, e);

        private void Host(WizardControlPage page)
        {
            Control host = (Control)wizardPageContainer ?? this;
            if (!host.Controls.Contains(page))
                host.Controls.Add(page);
        }

        private void Next()
        {
            if (selectedPage == null)
                return;
            var e = new CancelEventArgs();
            BeforeNext?.Invoke(this, e);
            if (e.Cancel)
                return;
            int index = pages.IndexOf(selectedPage);
            WizardControlPage next = selectedPage.NextPage ?? (index + 1 < pages.Count ? pages[index + 1] : null);
            if (next == null)
                return;
            history.Push(selectedPage);
            Select(next);
        }

        private void Back()
        {
            if (selectedPage == null)
                return;
            var e = new CancelEventArgs();
            BeforeBack?.Invoke(this, e);
            if (e.Cancel)
                return;
            int index = pages.IndexOf(selectedPage);
            WizardControlPage previous = history.Count > 0 ? history.Pop() : index > 0 ? pages[index - 1] : null;
            if (previous != null)
                Select(previous);
        }

        private void Select(WizardControlPage page)
        {
            if (selectedPage != null && selectedPage != page)
                selectedPage.Visible = false;
            selectedPage = page;
            if (page == null)
                return;
            page.Visible = true;
            page.BringToFront();
            BackButton.Visible = page.BackVisible;
            NextButton.Visible = page.NextVisible;
            FinishButton.Visible = page.FinishVisible && !(page.CancelOverFinish && page.CancelVisible);
            CancelButton.Visible = page.CancelVisible;
            BackButton.Enabled = history.Count > 0 || pages.IndexOf(page) > 0;
        }

        private ButtonAdv NewButton(string name, string text)
        {
            // Each button gets a size but no location, so all five start at the wizard's top-left
            // corner; the library instead sets its buttons out in a row along the bottom of the
            // wizard.
            var button = new ButtonAdv { Name = name, Text = text, Size = new Size(75, 23) };
            Controls.Add(button);
            return button;
        }
    }
}
