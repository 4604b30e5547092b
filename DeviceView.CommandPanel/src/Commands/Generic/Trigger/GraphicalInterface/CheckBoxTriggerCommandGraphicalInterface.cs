using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;  

namespace DeviceView.CommandPanel.Commands.Generic.Trigger.GraphicalInterface
	{
	/// <summary>
	/// Represents a trigger commmand graphical interface.
	/// </summary>
	public class CheckBoxTriggerCommandGraphicalInterface : DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface, ITriggerCommandGraphicalInterface
		{
		#region Fields

		/// <summary>
		/// Container for the component objects.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// The command's button mode.
		/// </summary>
		private TriggerCommand.CommandModes commandMode;

		/// <summary>
		/// Holds the trigger control.
		/// </summary>
		private CheckBox triggerCheckBox;

		/// <summary>
		/// Panel for the command.
		/// </summary>
		private Panel triggerPanel = null;

		/// <summary>
		/// Holds the original [CheckChanged] event sender.
		/// </summary>
		private object originalSender = null;

		/// <summary>
		/// Holds the trigger visibility.
		/// </summary>
		private bool triggerPictureVisible = false;

		/// <summary>
		/// Holds the trigger picture.
		/// </summary>
		private Image triggerPicture = null;

		#endregion Fields 

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public CheckBoxTriggerCommandGraphicalInterface() : base()
			{
			// The child controls must exist before anything else runs, because OriginalSender and
			// the trigger properties read them. The controls are then added to the base class's
			// ControlsPanel.
			InitializeComponent();

			// Initialize the members .
			OriginalSender = this;

			// The mode is only stored here. Nothing in this class reads it to change how the check
			// box behaves.
			CommandMode = TriggerCommand.CommandModes.AutoRelease;

			}

		#endregion Constructors 

		#region Properties

		/// <summary>
		/// Trigger button.
		/// </summary>
		protected CheckBox TriggerCheckBox
			{
			get
				{
				return triggerCheckBox;
				}
			}

		/// <summary>
		/// Holds the original [CheckStateChanged] event sender.
		/// </summary>
		protected object OriginalSender
			{
			get
				{
				return originalSender;
				}
			set
				{
				originalSender = value;
				}
			}

		#endregion Properties 

		#region Event handlers

		/// <summary>
		/// Handles the [TriggerCheckBox.CheckChanged] event.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="eventArguments">Event arguments.</param>
		private void TriggerChangedHandler(object sender, EventArgs eventArguments)
			{
			// Events are published only when the sender is not this control. The check box passes
			// itself as sender, so a real check change gets through.
			if (sender != this)
				{
				// Publish the event.
				if (TriggerCheckBox.Checked == true)
					{
					// The event carries OriginalSender, not the check box. That is this control
					// after a user click, or the caller of ActivateTrigger during a programmatic
					// change.
					if (TriggerLaunched != null)
						TriggerLaunched(OriginalSender, true);
					}

				else
					{
					if (TriggerReleased != null)
						TriggerReleased(OriginalSender, false);
					}

				}

			}

		#endregion Event handlers 

		#region ITriggerCommandGraphicalInterface Members

		/// <summary>
		/// Gets and sets the command's button mode.
		/// </summary>
		/// <value>The command's button mode.</value>
		public TriggerCommand.CommandModes CommandMode
			{
			get
				{
				return commandMode;
				}
			set
				{
				commandMode = value;
				}
			}

		/// <summary>
		/// Trigger's background color.
		/// </summary>
		public Color TriggerBackColor
			{
			get
				{
				// The getters are not marshalled to the UI thread and read the control directly
				// from the calling thread.
				return TriggerCheckBox.BackColor;
				}
			set
				{
				SetTriggerBackColor(value);
				}
			}

		/// <summary>
		/// Trigger's foreground color.
		/// </summary>
		public Color TriggerForeColor
			{
			get
				{
				return TriggerCheckBox.ForeColor;
				}
			set
				{
				SetTriggerForeColor(value);
				}
			}

		/// <summary>
		/// Trigger's label.
		/// </summary>
		public virtual string TriggerLabel
			{
			get
				{
				return TriggerCheckBox.Text;
				}
			set
				{
				SetTriggerLabel(value);
				}
			}

		/// <summary>
		/// Trigger's Image.
		/// </summary>
		public Image TriggerPicture
			{
			get
				{
				return triggerPicture;
				}
			set
				{
				// The picture is kept even while hidden, so turning TriggerPictureVisible on later
				// can still show it.
				triggerPicture = value;

				if (TriggerPictureVisible == true)
					TriggerCheckBox.Image = triggerPicture;
				else
					TriggerCheckBox.Image = null;
				}
			}

		/// <summary>
		/// Trigger's picture visibility.
		/// </summary>
		public bool TriggerPictureVisible
			{
			get
				{
				return triggerPictureVisible;
				}
			set
				{
				triggerPictureVisible = value;
				// The check box image is null whenever the picture is hidden. TriggerPicture stays
				// the single stored source.
				if (triggerPictureVisible == true)
					TriggerCheckBox.Image = TriggerPicture;
				else
					TriggerCheckBox.Image = null;
				}
			}

		/// <summary>
		/// Trigger's enabled state.
		/// </summary>
		public virtual bool TriggerEnabled
			{
			get
				{
				return TriggerCheckBox.Enabled;
				}
			set
				{
				SetTriggerEnabled(value);
				}
			}

		/// <summary>
		/// Trigger's visibility state.
		/// </summary>
		public virtual bool TriggerVisible
			{
			get
				{
				return TriggerCheckBox.Visible;
				}
			set
				{
				SetTriggerVisible(value);
				}
			}

		/// <summary>
		/// Changes the trigger's state.
		/// </summary>
		public virtual void ActivateTrigger(object sender, bool activate)
			{
			// Invoke is synchronous, so the caller blocks until the UI thread has applied the
			// change.
			if (InvokeRequired)
				this.Invoke(new SetBoolSenderDelegate(ActivateTrigger), new object[] { sender, activate });
			else
				{
				// Setting Checked raises CheckedChanged during the assignment, so the handler
				// publishes with the caller's sender. If the value is unchanged, no event is
				// raised.
				OriginalSender = sender;

				TriggerCheckBox.Checked = activate;

				// The sender is restored afterwards, so later user clicks report this control as
				// sender again.
				OriginalSender = this;
				}

			}

		/// <summary>
		/// Gets the trigger's state.
		/// </summary>
		/// <returns>Trigger's state.</returns>
		public virtual bool TriggerIsActivated()
			{
			return TriggerCheckBox.Checked;
			}

		/// <summary>
		/// Event raised when the trigger is launched and maintaining it launched.
		/// </summary>
		public event TriggerCommandStateEventHandler TriggerLaunched;

		/// <summary>
		/// Event raised when the trigger is released.
		/// </summary>
		public event TriggerCommandStateEventHandler TriggerReleased;
			
		#endregion ITriggerCommandGraphicalInterface Members 

		#region Methods
      
		/// <summary>
		/// Performs initialization functions.
		/// </summary>
		public override void Initialize()
			{
			base.Initialize();

			// Attach the event handlers.
			TriggerCheckBox.CheckedChanged += new EventHandler(TriggerChangedHandler);
			}

		/// <summary>
		/// Called when the instance is relased.
		/// </summary>
		public override void Release()
			{
			// Detach the event handlers.
			TriggerCheckBox.CheckedChanged -= new EventHandler(TriggerChangedHandler);

			base.Release();
			}

		// Thread-safe setters.

        /// <summary>
        /// Changes trigger's background color.
        /// </summary>
        /// <param name="color">Background color.</param>
        protected void SetTriggerBackColor(Color color)
            {
            // Every setter re-enters itself through Invoke when called off the UI thread, then
            // assigns on the UI thread.
            if (InvokeRequired)
                this.Invoke(new SetColorDelegate(SetTriggerBackColor), new object[] { color });
            else
                TriggerCheckBox.BackColor = color;
            }

        /// <summary>
        /// Changes trigger's foreground color.
        /// </summary>
        /// <param name="color">Foreground color.</param>
        protected void SetTriggerForeColor(Color color)
            {
            if (InvokeRequired)
                this.Invoke(new SetColorDelegate(SetTriggerForeColor), new object[] { color });
            else
                TriggerCheckBox.ForeColor = color;
            }

		/// <summary>
		/// Changes the label's text.
		/// </summary>
		/// <param name="label">Label's text.</param>
		protected void SetTriggerLabel(string label)
			{
			if (InvokeRequired)
				this.Invoke(new SetTextDelegate(SetTriggerLabel), new object[] { label });
			else
				TriggerCheckBox.Text = label;
			}

		/// <summary>
		/// Sets the TriggerCeckBox Enabled property.
		/// </summary>
		/// <param name="enabled">Enabled value.</param>
		protected void SetTriggerEnabled(bool enabled)
			{
			if (InvokeRequired)
				this.Invoke(new SetBoolDelegate(SetTriggerEnabled), new object[] { enabled });
			else
				TriggerCheckBox.Enabled = enabled;
			}

		/// <summary>
		/// Sets the TriggerCheckBox Visible property.
		/// </summary>
		/// <param name="visible">Visible value.</param>
		protected void SetTriggerVisible(bool visible)
			{
			if (InvokeRequired)
				this.Invoke(new SetBoolDelegate(SetTriggerVisible), new object[] { visible });
			else
				TriggerCheckBox.Visible = visible;
			}
           
        #endregion Methods 
 
        #region Other members
		/// <summary> 
		/// Free resources.
		/// </summary>
		/// <param name="disposing">True to free both managed and unmanaged resources; false to free only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
			{
			if (disposing)
				{
				if (components != null)
					{
					// The components container is never filled by InitializeComponent, so it stays
					// null here. The child controls are disposed through the control tree in
					// base.Dispose.
					components.Dispose();
					}
				}

			base.Dispose(disposing);
			}

		#region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.triggerPanel = new System.Windows.Forms.Panel();
			this.triggerCheckBox = new System.Windows.Forms.CheckBox();
			this.triggerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// triggerPanel
			// 
			this.triggerPanel.Controls.Add(this.triggerCheckBox);
			this.triggerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.triggerPanel.Location = new System.Drawing.Point(0, 0);
			this.triggerPanel.Margin = new System.Windows.Forms.Padding(0);
			this.triggerPanel.Name = "triggerPanel";
			this.triggerPanel.Size = new System.Drawing.Size(104, 81);
			this.triggerPanel.TabIndex = 0;
			// 
			// triggerCheckBox
			// 
			this.triggerCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.triggerCheckBox.Location = new System.Drawing.Point(0, 0);
			this.triggerCheckBox.Name = "triggerCheckBox";
			this.triggerCheckBox.Size = new System.Drawing.Size(104, 81);
			this.triggerCheckBox.TabIndex = 0;
			this.triggerCheckBox.Text = "triggerCheckBox";
			this.triggerCheckBox.UseVisualStyleBackColor = true;
			// 
			// CheckBoxTriggerCommandGraphicalInterface
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "CheckBoxTriggerCommandGraphicalInterface";
			this.triggerPanel.ResumeLayout(false);
			this.ResumeLayout(false);

			// Add controls
			ControlsPanel.Controls.Add(this.triggerPanel);
        }
        #endregion 
 		#endregion Other members
    }
}
