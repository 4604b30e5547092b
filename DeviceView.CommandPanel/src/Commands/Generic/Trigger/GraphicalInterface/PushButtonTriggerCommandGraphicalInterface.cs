using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;  
using Syncfusion.Windows.Forms;

namespace DeviceView.CommandPanel.Commands.Generic.Trigger.GraphicalInterface
	{
	/// <summary>
	/// Represents a trigger commmand graphical interface.
	/// </summary>
	public class PushButtonTriggerCommandGraphicalInterface : DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface, ITriggerCommandGraphicalInterface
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
		private DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton triggerButton;

		/// <summary>
		/// Panel for the command.
		/// </summary>
		private Panel triggerPanel = null;

		/// <summary>
		/// Holds the original [Click] event sender.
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
		public PushButtonTriggerCommandGraphicalInterface() : base()
			{
			// The child controls must exist before anything else runs, because OriginalSender and
			// the trigger properties read them. The panel is placed into the base class's
			// ControlsPanel.
			InitializeComponent();

			// Initialize the members .
			OriginalSender = this;

			// The mode is only stored here. Nothing in this class reads it to change how the
			// button behaves.
			CommandMode = TriggerCommand.CommandModes.AutoRelease;

			}

		#endregion Constructors 

		#region Properties

		/// <summary>
		/// Trigger button.
		/// </summary>
		protected ButtonAdv TriggerButton
			{
			get
				{
				return triggerButton;
				}
			}

		/// <summary>
		/// Set the presed flag on the button.
		/// </summary>
		/// <param name="button">Button.</param>
		/// <param name="pressed">Pressed flag.</param>
		protected static void _SetButtonPressedState(ButtonAdv button, bool pressed)
			{
			// The pressed look combines three settings: the Pressed flag, no Focused flag and a
			// flat border. Releasing reverses all three, giving Focused and a raised border. Other
			// State flags are kept through the bitwise operations.
			if (pressed == true)
				{
				button.State |= ButtonAdvState.Pressed;
				button.State &= ~ButtonAdvState.Focused;
				button.BorderStyleAdv = ButtonAdvBorderStyle.Flat;
				}

			else
				{
				button.State &= ~ButtonAdvState.Pressed;
				button.State |= ButtonAdvState.Focused;
				button.BorderStyleAdv = ButtonAdvBorderStyle.Raised;
				}

			}

		/// <summary>
		/// Holds the original [Click] event sender.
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
		/// Handles the [TriggerButton.Click] event.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="eventArguments">Event arguments.</param>
		private void TriggerChangedHandler(object sender, EventArgs eventArguments)
			{
			// Events are published only when the sender is not this control. The button passes
			// itself as sender on Click.
			if (sender != this)
				{
				// Publish the event.
				bool pressed = (TriggerButton.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed;

				if (pressed == true)
					{
					// The event carries OriginalSender: this control after a user click, or the
					// caller during ActivateTrigger.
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
				// The getters are not marshalled to the UI thread and read the button directly
				// from the calling thread.
				return TriggerButton.BackColor;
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
				return TriggerButton.ForeColor;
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
				return TriggerButton.Text;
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
					TriggerButton.Image = triggerPicture;
				else
					TriggerButton.Image = null;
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
				// The button image is null whenever the picture is hidden. TriggerPicture stays
				// the single stored source.
				if (triggerPictureVisible == true)
					TriggerButton.Image = TriggerPicture;
				else
					TriggerButton.Image = null;
				}
			}

		/// <summary>
		/// Trigger's enabled state.
		/// </summary>
		public virtual bool TriggerEnabled
			{
			get
				{
				return TriggerButton.Enabled;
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
				return TriggerButton.Visible;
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
				OriginalSender = sender;

				// This changes only State and the border style. The handler listens to Click, so
				// it runs only if a Click is raised during this call.
				_SetButtonPressedState(TriggerButton, activate);

				// The sender is restored afterwards, so user clicks report this control as sender
				// again.
				OriginalSender = this;
				}

			}
			
		/// <summary>
		/// Gets the trigger's state.
		/// </summary>
		/// <returns>Trigger's state.</returns>
		public virtual bool TriggerIsActivated()
			{
			// The activated state is the same Pressed flag test that the Click handler uses.
			return (TriggerButton.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed;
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
			TriggerButton.Click += new EventHandler(TriggerChangedHandler);
			}

		/// <summary>
		/// Called when the instance is relased.
		/// </summary>
		public override void Release()
			{
			// Detach the event handlers.
			TriggerButton.Click -= new EventHandler(TriggerChangedHandler);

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
                TriggerButton.BackColor = color;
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
                TriggerButton.ForeColor = color;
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
				TriggerButton.Text = label;
			}

		/// <summary>
		/// Sets the TriggerButton Enabled property.
		/// </summary>
		/// <param name="enabled">Enabled value.</param>
		protected void SetTriggerEnabled(bool enabled)
			{
			if (InvokeRequired)
				this.Invoke(new SetBoolDelegate(SetTriggerEnabled), new object[] { enabled });
			else
				TriggerButton.Enabled = enabled;
			}

		/// <summary>
		/// Sets the TriggerButton Visible property.
		/// </summary>
		/// <param name="visible">Visible value.</param>
		protected void SetTriggerVisible(bool visible)
			{
			if (InvokeRequired)
				this.Invoke(new SetBoolDelegate(SetTriggerVisible), new object[] { visible });
			else
				TriggerButton.Visible = visible;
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
			this.triggerButton = new DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton();
			this.triggerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// triggerPanel
			// 
			this.triggerPanel.Controls.Add(this.triggerButton);
			this.triggerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.triggerPanel.Location = new System.Drawing.Point(0, 0);
			this.triggerPanel.Margin = new System.Windows.Forms.Padding(0);
			this.triggerPanel.Name = "triggerPanel";
			this.triggerPanel.Size = new System.Drawing.Size(104, 81);
			this.triggerPanel.TabIndex = 0;
			// 
			// triggerButton
			// 
			this.triggerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.triggerButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Raised;
			this.triggerButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Raised;
			this.triggerButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.triggerButton.Location = new System.Drawing.Point(15, 27);
			this.triggerButton.Name = "triggerButton";
			this.triggerButton.PushButton = true;
			this.triggerButton.Size = new System.Drawing.Size(74, 27);
			this.triggerButton.TabIndex = 0;
			this.triggerButton.Text = "triggerButton";
			this.triggerButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.triggerButton.UseVisualStyle = true;
			this.triggerButton.UseVisualStyleBackColor = true;

			// Add controls
			ControlsPanel.Controls.Add(this.triggerPanel);
			// 
			// PushButtonTriggerCommandGraphicalInterface
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "PushButtonTriggerCommandGraphicalInterface";
			this.triggerPanel.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion 
 		#endregion Other members
    }
}
