/*
 * Builds the frame from docked panels inside a one-pixel padding, and OnPaint draws the border
 * into that padding. The add, edit and delete buttons call virtual methods that subclasses
 * override. The help button raises ShowHelpEvent with itself as sender. Showing and hiding both go
 * through IsVisible, which sets the control's Visible and raises the open or closed event. The
 * close button uses that same path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Syncfusion.Windows.Forms.Tools;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// The frame every collapsible widget of the scope panel shares: a title bar with the widget's icon and a close
    /// button, a row of add/edit/delete/help buttons, a place for the widget's own controls and a workspace that
    /// holds its rows. Closing or showing the widget is reported to the panel.
    /// </summary>
    [ToolboxItem(false)]
    public class WidgetBase : UserControl, IWidgetBase
    {
        protected GradientPanel pnlHeader;
        protected Label lblTitle;
        protected Button btnCloseWindow;
        protected Panel pnlButtonsContainer;
        protected Button btnAdd;
        protected Button btnEdit;
        protected Button btnDelete;
        protected Button btnHelp;
        protected Panel pnlWidgetSpecificControls;
        protected Panel pnlParent;
        protected Panel pnlflpWorkspaceContainer;
        protected FlowLayoutPanel flpWorkspace;
        private Color borderColor = SystemColors.ButtonShadow;
        private bool isVisible = true;

        /// <summary>
        /// Each event starts with an empty delegate, so IsVisible and the help button can raise it
        /// without a null check.
        /// </summary>
        public event EventHandler ControlClosedEvent = delegate { };
        public event EventHandler ControlOpenEvent = delegate { };
        public event EventHandler ShowHelpEvent = delegate { };

        public WidgetBase()
            : this(null)
        {
        }

        /// <summary>
        /// The parameterless constructor passes a null kernel. It is only stored here, for
        /// subclasses to read.
        /// </summary>
        public WidgetBase(IKernel kernel)
        {
            Kernel = kernel;
            pnlHeader = new GradientPanel();
            lblTitle = new Label();
            btnCloseWindow = new Button();
            pnlButtonsContainer = new Panel();
            btnAdd = new Button();
            btnEdit = new Button();
            btnDelete = new Button();
            btnHelp = new Button();
            pnlWidgetSpecificControls = new Panel();
            pnlParent = new Panel();
            pnlflpWorkspaceContainer = new Panel();
            flpWorkspace = new FlowLayoutPanel();

            lblTitle.Dock = DockStyle.Fill;
            lblTitle.ImageAlign = ContentAlignment.MiddleLeft;
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            // The close button is added to the header after the label, so it docks right first and
            // the label fills the rest of the bar.
            SetButton(btnCloseWindow, "X", DockStyle.Right);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Height = 24;
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Controls.Add(btnCloseWindow);

            // Left-docked controls dock from the last one added. btnAdd, added last, takes the far
            // left, and the row reads + ... - ? from left to right.
            SetButton(btnHelp, "?", DockStyle.Left);
            SetButton(btnDelete, "-", DockStyle.Left);
            SetButton(btnEdit, "...", DockStyle.Left);
            SetButton(btnAdd, "+", DockStyle.Left);
            pnlButtonsContainer.Dock = DockStyle.Top;
            pnlButtonsContainer.Height = 26;
            pnlButtonsContainer.Controls.Add(btnHelp);
            pnlButtonsContainer.Controls.Add(btnDelete);
            pnlButtonsContainer.Controls.Add(btnEdit);
            pnlButtonsContainer.Controls.Add(btnAdd);

            pnlWidgetSpecificControls.Dock = DockStyle.Top;
            // At height 0 this area takes no room. A widget that puts controls here has to give it
            // a height.
            pnlWidgetSpecificControls.Height = 0;

            // The flow panel grows with its rows and never wraps. It sits at the top of an
            // auto-scrolling container, so rows taller than the widget bring up a scroll bar
            // instead of being clipped.
            flpWorkspace.Dock = DockStyle.Top;
            flpWorkspace.AutoSize = true;
            flpWorkspace.FlowDirection = FlowDirection.TopDown;
            flpWorkspace.WrapContents = false;
            pnlflpWorkspaceContainer.Dock = DockStyle.Fill;
            pnlflpWorkspaceContainer.AutoScroll = true;
            pnlflpWorkspaceContainer.Controls.Add(flpWorkspace);

            // The header is added last, so it claims the top edge first. The button row and the
            // specific-controls panel stack below it. The workspace container, added first, fills
            // what is left. Changing the add order changes the stacking.
            pnlParent.Dock = DockStyle.Fill;
            pnlParent.Controls.Add(pnlflpWorkspaceContainer);
            pnlParent.Controls.Add(pnlWidgetSpecificControls);
            pnlParent.Controls.Add(pnlButtonsContainer);
            pnlParent.Controls.Add(pnlHeader);
            // The one-pixel padding keeps pnlParent off the outer edge, so the border OnPaint
            // draws stays visible.
            Padding = new Padding(1);
            Controls.Add(pnlParent);

            btnAdd.Click += (s, e) => AddItem();
            btnEdit.Click += (s, e) => EditItem();
            btnDelete.Click += (s, e) => DeleteItem();
            btnHelp.Click += (s, e) => ShowHelpEvent(btnHelp, e);
            // Closing only hides the widget and raises ControlClosedEvent. Nothing is disposed, so
            // setting IsVisible to true shows the widget again.
            btnCloseWindow.Click += (s, e) => IsVisible = false;
        }

        private static void SetButton(Button button, string text, DockStyle dock)
        {
            button.Text = text;
            button.Width = 24;
            button.Dock = dock;
            button.FlatStyle = FlatStyle.Flat;
        }

        protected IKernel Kernel { get; private set; }

        public string TitleText
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public Image WidgetIcon
        {
            get { return lblTitle.Image; }
            set { lblTitle.Image = value; }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(borderColor))
            {
                // DrawRectangle covers one pixel more than the size it is given. A 200×100 widget
                // therefore draws from (0,0) to (199,99).
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        /// <summary>
        /// Shows or hides the widget and reports it to the panel through ControlOpenEvent or ControlClosedEvent, so
        /// that the tool bar and the functions' checked states follow.
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                // The events fire on every set, even when the value is unchanged: setting true
                // twice raises ControlOpenEvent twice.
                isVisible = value;
                Visible = value;
                if (value)
                    ControlOpenEvent(this, EventArgs.Empty);
                else
                    ControlClosedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// These are empty, so a button whose method a subclass does not override does nothing.
        /// </summary>
        public virtual void AddItem()
        {
        }

        public virtual void EditItem()
        {
        }

        public virtual void DeleteItem()
        {
        }
    }
}
