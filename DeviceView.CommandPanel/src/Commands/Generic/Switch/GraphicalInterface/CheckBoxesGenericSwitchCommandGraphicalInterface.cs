using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface
{
	/// <summary>
    /// Control representing a graphical interface for a 2-states switch command
    /// based on two separate button within the CommandPanel.
    /// Actions as to be implemented by the user through the StateUpdated event.
    /// </summary>
    public class CheckBoxesGenericSwitchCommandGraphicalInterface: CommandBaseGraphicalInterface, ISwitchCommandGraphicalInterface, ICommandBaseGraphicalInterface
    {
	    // Commands panel user control.
	    // Private components.
	    private System.ComponentModel.IContainer components = null;
		
		// Private variables.
		// -------------------------------------------------------------------------------------------------------+
	    // Command mode status.
	    private SwitchCommand.CommandModes commandMode;

            // Component containers.
	    private System.Windows.Forms.TableLayoutPanel statesTableLayoutPanel;
            private System.Windows.Forms.CheckBox firstStateCheckBox;
            private System.Windows.Forms.CheckBox secondStateCheckBox;
            private System.Windows.Forms.Panel firstStatePanel;
            private System.Windows.Forms.Panel secondStatePanel;

            // Title picture manager.
            private readonly GraphicalInterfaceTitlePictureManagerDefault titlePictureManager = null;
		// -------------------------------------------------------------------------------------------------------+

        /// <summary>
        /// Constructor.
        /// </summary>
        public CheckBoxesGenericSwitchCommandGraphicalInterface()
        {
            // The designer layout must exist before the title picture manager is built and before
            // any property touches the checkboxes, so this call stays first.
            InitializeComponent();

            // Initialize sender with itself.
            OriginalSender = this;
            
            // Command mode is a switch by default.
	    CommandMode = SwitchCommand.CommandModes.Switch;
            
            // Initialize title picture manager.
            titlePictureManager = new GraphicalInterfaceTitlePictureManagerDefault(this, AutoUpdateTitlePicture);
            
	    // Installs the manager's default handler, which derives the combined state used to choose
	    // the title picture; assigning another handler replaces that rule.
	    TitlePictureGraphicalStateUpdateHandler = new SwitchCommandGraphicalStateUpdateHandler(TitlePictureManager.TitlePictureGraphicalStateUpdateHandlerDefault);
        }
	
	
	// Data management.
	// -------------------------------------------------------------------------------------------------------+
        
        /// <summary>
        /// Property to retrieve the first state checkbox.
        /// </summary>
        protected CheckBox FirstStateCheckBox
        {
            get
            {
                return firstStateCheckBox;
            }
        }
        
        /// <summary>
        /// Property to retrieve the second state checkbox.
        /// </summary>
        protected CheckBox SecondStateCheckBox
        {
            get
            {
                return secondStateCheckBox;
            }
        }
        
        /// <summary>
        /// Property to get the current graphical state title picture manager.
        /// </summary>
	    protected GraphicalInterfaceTitlePictureManagerDefault TitlePictureManager
	    {
            get
            {
                return titlePictureManager;
            }
	    }
	
	// Behavior management.
	// -------------------------------------------------------------------------------------------------------+
	
	    /// <summary>
        /// Method to update the control's picture.
        /// </summary>
        public override void UpdateTitlePicture()
        {
            // Update title picture.
            TitlePictureManager.UpdateTitlePicture();
        }
	
	    /// <summary>
	    /// Property to store the original sender in case of modifiaction through
	    /// the public functions API called by another class.
	    /// This property is required as Sender cannot be directly modified.
	    /// To ensure the original sender is maintained, this variable is there
	    /// to store it and resue it where applicable.
	    /// </summary>
	    private object originalSender = null;
	    /// <summary>
	    /// Holds the sender passed to the entered and left events; it equals this except while an
	    /// Activate call is in progress.
	    /// </summary>
	    protected object OriginalSender
	    {
		    get { return originalSender; }
		    set { originalSender = value; }
	    }
		
        /// <summary>
        /// Method to raise a StateUpdated event when a new state is requested by user GUI interaction.
        /// </summary>
        /// <param name="source">Event source.</param>
        private void FirstStateChangedHandler(object sender, System.EventArgs eventArguments)
        {
            // Avoid double management if current sender is this class.
            if (sender != this)
            {
                // Check for the current state.
                // Then we can properly raise events.
                if (FirstStateCheckBox.Checked)
                {
                    // Raise the entered first state event.
                    FirstStateEntered?.Invoke(OriginalSender, true);
                }
                else
                {
                    // Raise the left first state event.
                    FirstStateLeft?.Invoke(OriginalSender, false);
                }

                // Update title picture if specified.
                AutoUpdateTitlePicture();
            }
        }

        /// <summary>
        /// Method to raise a StateUpdated event when a new state is requested by user GUI interaction.
        /// </summary>
        /// <param name="source">Event source.</param>
        private void SecondStateChangedHandler(object sender, System.EventArgs eventArguments)
        {
            // Avoid double management if current sender is this class.
            if (sender != this)
            {
                // Check for the current state.
                // Then we can properly raise events.
                if (SecondStateCheckBox.Checked)
                {
                    // Raise the entered second state event.
                    SecondStateEntered?.Invoke(OriginalSender, true);
                }
                else
                {
                    // Raise the left second state event.
                    SecondStateLeft?.Invoke(OriginalSender, false);
                }

                // Update title picture if specified.
                AutoUpdateTitlePicture();
            }
        }
		
	
	    /// <summary>
	    /// Stored only; nothing in this control changes behaviour based on the mode.
	    /// </summary>
	    public SwitchCommand.CommandModes CommandMode
	    {
		get { return commandMode; }
		set { commandMode = value; }
	    }
	    
	    public Color FirstStateBackColor
	    {
		get { return FirstStateCheckBox.BackColor; }
		set { SetFirstStateBackColor(value); }
	    }
        
	    public Color FirstStateForeColor
	    {
		get { return FirstStateCheckBox.ForeColor; }
		set { SetFirstStateForeColor(value); }
	    }
	    
	    public virtual string FirstStateLabel
	    {
		get { return FirstStateCheckBox.Text; }
		set { SetFirstStateLabel(value); }
	    }
	    
	    private Image firstStatePicture = null;
	    public Image FirstStatePicture
	    {
		get { return firstStatePicture; }
		set
		{
		    // The picture is stored even while hidden, so turning visibility on later shows it
		    // without setting it again.
		    firstStatePicture = value;
		    
		    if (FirstStatePictureVisible)
		    {
			FirstStateCheckBox.Image = firstStatePicture;
		    }
		    else
		    {
			FirstStateCheckBox.Image = null;
		    }
		}
	    }
        
	    // Picture visibility.
	    private bool firstStatePictureVisible = false;
	    public bool FirstStatePictureVisible
	    {
		get { return firstStatePictureVisible; }
		set
		{
		    // Update visibility.
		    firstStatePictureVisible = value;
		    
		    
		    if (firstStatePictureVisible)
		    {
			// Shows the stored picture; if none was set the checkbox gets no image.
			FirstStateCheckBox.Image = FirstStatePicture;
		    }
		    else
		    {
			FirstStateCheckBox.Image = null;
		    }
		}
	    }
	    
	    /// <summary>
	    /// Unlike the colour and label setters, enabling or hiding a state also refreshes the title
	    /// picture, since availability feeds the combined state.
	    /// </summary>
	    public virtual bool FirstStateEnabled
	    {
		get { return FirstStateCheckBox.Enabled; }
		set
		{
		    // Update enabled/disabled status.
		    SetFirstStateEnabled(value);
		    
		    // Update picture.
		    AutoUpdateTitlePicture();
		}
	    }
	
	    /// <summary>
	    /// Hiding a state refreshes the title picture for the same reason as enabling.
	    /// </summary>
	    public virtual bool FirstStateVisible
	    {
		get { return FirstStateCheckBox.Visible; }
		set
		{
		    SetFirstStateVisible(value);
		    
		    // Update picture.
		    AutoUpdateTitlePicture();
		}
	    }
	
	public event SwitchCommandStateEventHandler FirstStateEntered;
	public event SwitchCommandStateEventHandler FirstStateLeft;
	
	public virtual void ActivateFirstState(object sender, bool activate)
	{
	    // Re-invoke from main GUI thread.
	    if (this.InvokeRequired)
	    {
		// Invoke blocks until the UI thread has run the call, so the state has changed and the
		// events have fired when this returns.
		this.Invoke(new SetBoolSenderDelegate(ActivateFirstState), sender, activate);
	    }
	    else
	    {
		// The sender is swapped in only for the duration of the Checked change, so the
		// CheckedChanged handlers raise Entered or Left with the caller as sender; it is then
		// reset to this so later user clicks report the control itself.
		OriginalSender = sender;
		    
		// Adjust state.
		FirstStateCheckBox.Checked = activate;
		
		// Update picture.
		AutoUpdateTitlePicture();

		// Come back to default sender.
		OriginalSender = this;
	    }
	}
	/// <summary>
	/// Reads the checkbox directly, so it is not marshalled to the UI thread like the setters are.
	/// </summary>
	public virtual bool FirstStateIsActivated()
	{
	    return FirstStateCheckBox.Checked;
	}
	
	
	
	
	
	
	
	
	
	public Color SecondStateBackColor
	{
	    get { return SecondStateCheckBox.BackColor; }
	    set { SetSecondStateBackColor(value); }
	}
	
	public Color SecondStateForeColor
	{
	    get { return SecondStateCheckBox.ForeColor; }
	    set { SetSecondStateForeColor(value); }
	}
	
	public virtual string SecondStateLabel
	{
	    get { return SecondStateCheckBox.Text; }
	    set { SetSecondStateLabel(value); }
	}
	
	private Image secondStatePicture = null;
	public Image SecondStatePicture
	{
	    get { return secondStatePicture; }
	    set
	    {
		// Kept even while hidden so a later visibility change can restore it.
		secondStatePicture = value;
		
		if (SecondStatePictureVisible)
		{
		    SecondStateCheckBox.Image = secondStatePicture;
		}
		else
		{
		    SecondStateCheckBox.Image = null;
		}
	    }
	}
	
	// Picture visibility.
	private bool secondStatePictureVisible = false;
	public bool SecondStatePictureVisible
	{
	    get { return secondStatePictureVisible; }
	    set
	    {
		// Update visibility.
		secondStatePictureVisible = value;
		
		
		if (SecondStatePictureVisible)
		{
		    SecondStateCheckBox.Image = SecondStatePicture;
		}
		else
		{
		    SecondStateCheckBox.Image = null;
		}
	    }
	}
	    
	public virtual bool SecondStateEnabled
	{
	    get { return SecondStateCheckBox.Enabled; }
	    set
	    {
		// Update enabled/disabled status.
		SetSecondStateEnabled(value);
		
		// Update picture.
		AutoUpdateTitlePicture();
	    }
	}
	
	public virtual bool SecondStateVisible
	{
	    get { return SecondStateCheckBox.Visible; }
	    set
	    {
		SetSecondStateVisible(value);
		
		// Update picture.
		AutoUpdateTitlePicture();
	    }
	}
	
	public event SwitchCommandStateEventHandler SecondStateEntered;
	public event SwitchCommandStateEventHandler SecondStateLeft;
	
	public virtual void ActivateSecondState(object sender, bool activate)
	{
	    // Re-invoke from main GUI thread.
	    if (this.InvokeRequired)
	    {
		this.Invoke(new SetBoolSenderDelegate(ActivateSecondState), sender, activate);
	    }
	    else
	    {
		// Same sender swap as the first state: restored to this after the change so user clicks
		// report the control itself.
		OriginalSender = sender;
		    
		// Adjust state.
		SecondStateCheckBox.Checked = activate;
		
		// Update picture.
		AutoUpdateTitlePicture();

		// Come back to default sender.
		OriginalSender = this;
	    }
	}
	public virtual bool SecondStateIsActivated()
	{
	    return SecondStateCheckBox.Checked;
	}
	
	
	
	
	
	// Global graphical state.
	// To combine single states.
	// ++++++++++++++++++++++++++++++++++++++++++++++++++++++
	public SwitchCommandGraphicalState State
	{
		get
		{
			// The combined state is computed by the title picture manager, not stored here.
			return TitlePictureManager.GetState();
		}
	}
	
	public IDictionary<SwitchCommandGraphicalState, Image> StateTitlePictures
	{
		get
		{
			return TitlePictureManager.StateTitlePictures;
		}
		set
		{
			TitlePictureManager.StateTitlePictures = value;
		}
	}
	
	public SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler
	{
		get
	    	{
			return TitlePictureManager.TitlePictureGraphicalStateUpdateHandler;
	    	}
	    	set
	    	{
			TitlePictureManager.TitlePictureGraphicalStateUpdateHandler = value;
	    	}
	}
	// ++++++++++++++++++++++++++++++++++++++++++++++++++++++
	
	    /// <summary>
        /// Function to initialize binding.
        /// </summary>
        public override void Initialize()
        {
			// Initializat parent.
			base.Initialize();
			
            // Attach button click event to state updated event handler.
            FirstStateCheckBox.CheckedChanged += new System.EventHandler(FirstStateChangedHandler);
            // Handlers are attached here rather than in the constructor, so designer setup and
            // property assignment before Initialize raise no state events.
            SecondStateCheckBox.CheckedChanged += new System.EventHandler(SecondStateChangedHandler);
        }

        /// <summary>
        /// Function to release binding.
        /// </summary>
        public override void Release()
        {
            // Detach button click event from state updated event handler.
            FirstStateCheckBox.CheckedChanged -= new System.EventHandler(FirstStateChangedHandler);
            // Removing a freshly created delegate works because delegate equality compares target
            // and method; Release must pair with Initialize or a handler stays attached.
            SecondStateCheckBox.CheckedChanged -= new System.EventHandler(SecondStateChangedHandler);

			// Release parent.
			base.Release();
        }
		
        /// <summary>
        /// Function to set first state background medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetFirstStateBackColor(Color color)
        {
            // Re-invoke from main GUI thread.
            if (this.InvokeRequired)
            {
                // Every setter below marshals to the UI thread the same way, since Windows Forms
                // controls may only be touched from the thread that created them.
                this.Invoke(new SetColorDelegate(SetFirstStateBackColor), color);
            }
            // Directly update visible state.
            else
            {
                FirstStateCheckBox.BackColor = color;
            }
		}
        /// <summary>
        /// Function to set first state foreground (text) medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetFirstStateForeColor(Color color)
        {
            // Re-invoke from main GUI thread.
	    if (this.InvokeRequired)
	    {
	        this.Invoke(new SetColorDelegate(SetFirstStateForeColor), color);
	    }
	    // Directly update visible state.
            else
            {
                FirstStateCheckBox.ForeColor = color;
            }
	}
        /// <summary>
        /// Function to set first state label medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetFirstStateLabel(string label)
        {
            // Re-invoke from main GUI thread.
	    if (this.InvokeRequired)
	    {
	        this.Invoke(new SetTextDelegate(SetFirstStateLabel), label);
	    }
	    // Directly update visible state.
            else
            {
                FirstStateCheckBox.Text = label;
            }
        }
        /// <summary>
        /// Function to set first state enabled medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetFirstStateEnabled(bool enabled)
        {
			// Re-invoke from main GUI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new SetBoolDelegate(SetFirstStateEnabled), enabled);
			}
			// Directly update visible state.
			else
			{
                FirstStateCheckBox.Enabled = enabled;
			}
        }
        /// <summary>
        /// Function to set first state visible medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetFirstStateVisible(bool visible)
        {
			// Re-invoke from main GUI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new SetBoolDelegate(SetFirstStateVisible), visible);
			}
			// Directly update visible state.
			else
			{
                FirstStateCheckBox.Visible = visible;
			}
        }
		
        /// <summary>
        /// Function to set second state background medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetSecondStateBackColor(Color color)
        {
            // Re-invoke from main GUI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new SetColorDelegate(SetSecondStateBackColor), color);
            }
            // Directly update visible state.
            else
            {
                SecondStateCheckBox.BackColor = color;
            }
		}
        /// <summary>
        /// Function to set second state foreground (text) medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetSecondStateForeColor(Color color)
        {
            // Re-invoke from main GUI thread.
	    if (this.InvokeRequired)
	    {
	        this.Invoke(new SetColorDelegate(SetSecondStateForeColor), color);
	    }
	    // Directly update visible state.
            else
            {
                SecondStateCheckBox.ForeColor = color;
            }
	}
        /// <summary>
        /// Function to set second state label medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetSecondStateLabel(string label)
        {
            // Re-invoke from main GUI thread.
	    if (this.InvokeRequired)
	    {
	        this.Invoke(new SetTextDelegate(SetSecondStateLabel), label);
	    }
	    // Directly update visible state.
            else
            {
                SecondStateCheckBox.Text = label;
            }
        }
        /// <summary>
        /// Function to set second state enabled medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetSecondStateEnabled(bool enabled)
        {
			// Re-invoke from main GUI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new SetBoolDelegate(SetSecondStateEnabled), enabled);
			}
			// Directly update visible state.
			else
			{
                SecondStateCheckBox.Enabled = enabled;
			}
        }
        /// <summary>
        /// Function to set second state visible medhod safely (thread compatible?).
	/// Based on the following surce :
	/// https://stackoverflow.com/questions/10775367/cross-thread-operation-not-valid-control-textbox1-accessed-from-a-thread-other
        /// </summary>
        protected void SetSecondStateVisible(bool visible)
        {
			// Re-invoke from main GUI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new SetBoolDelegate(SetSecondStateVisible), visible);
			}
			// Directly update visible state.
			else
			{
                SecondStateCheckBox.Visible = visible;
			}
        }
	
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned here, so this only disposes if a designer adds
            // components later.
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.statesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.firstStatePanel = new System.Windows.Forms.Panel();
            this.firstStateCheckBox = new System.Windows.Forms.CheckBox();
            this.secondStatePanel = new System.Windows.Forms.Panel();
            this.secondStateCheckBox = new System.Windows.Forms.CheckBox();
            this.statesTableLayoutPanel.SuspendLayout();
            this.firstStatePanel.SuspendLayout();
            this.secondStatePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // statesTableLayoutPanel
            // 
            this.statesTableLayoutPanel.AutoSize = true;
            this.statesTableLayoutPanel.ColumnCount = 1;
            this.statesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.statesTableLayoutPanel.Controls.Add(this.firstStatePanel, 0, 0);
            this.statesTableLayoutPanel.Controls.Add(this.secondStatePanel, 0, 1);
            this.statesTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statesTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.statesTableLayoutPanel.Name = "statesTableLayoutPanel";
            this.statesTableLayoutPanel.RowCount = 2;
            this.statesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.statesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.statesTableLayoutPanel.Size = new System.Drawing.Size(104, 81);
            this.statesTableLayoutPanel.TabIndex = 0;
            // 
            // firstStatePanel
            // 
            this.firstStatePanel.Controls.Add(this.firstStateCheckBox);
            this.firstStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.firstStatePanel.Location = new System.Drawing.Point(0, 0);
            this.firstStatePanel.Margin = new System.Windows.Forms.Padding(0);
            this.firstStatePanel.Name = "firstStatePanel";
            this.firstStatePanel.Size = new System.Drawing.Size(104, 40);
            this.firstStatePanel.TabIndex = 2;
            // 
            // firstStateCheckBox
            // 
            this.firstStateCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.firstStateCheckBox.Location = new System.Drawing.Point(3, 3);
            this.firstStateCheckBox.Name = "firstStateCheckBox";
            this.firstStateCheckBox.Size = new System.Drawing.Size(98, 35);
            this.firstStateCheckBox.TabIndex = 0;
            this.firstStateCheckBox.Text = "firstStateCheckBox";
            this.firstStateCheckBox.UseVisualStyleBackColor = true;
            // 
            // secondStatePanel
            // 
            this.secondStatePanel.Controls.Add(this.secondStateCheckBox);
            this.secondStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.secondStatePanel.Location = new System.Drawing.Point(0, 40);
            this.secondStatePanel.Margin = new System.Windows.Forms.Padding(0);
            this.secondStatePanel.Name = "secondStatePanel";
            this.secondStatePanel.Size = new System.Drawing.Size(104, 41);
            this.secondStatePanel.TabIndex = 3;
            // 
            // secondStateCheckBox
            // 
            this.secondStateCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.secondStateCheckBox.Location = new System.Drawing.Point(3, 3);
            this.secondStateCheckBox.Name = "secondStateCheckBox";
            this.secondStateCheckBox.Size = new System.Drawing.Size(98, 35);
            this.secondStateCheckBox.TabIndex = 1;
            this.secondStateCheckBox.Text = "secondStateCheckBox";
            this.secondStateCheckBox.UseVisualStyleBackColor = true;
            // 
            // CheckBoxesGenericSwitchCommandGraphicalInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "CheckBoxesGenericSwitchCommandGraphicalInterface";
            this.statesTableLayoutPanel.ResumeLayout(false);
            this.firstStatePanel.ResumeLayout(false);
            this.secondStatePanel.ResumeLayout(false);
            this.ResumeLayout(false);

            this.ControlsPanel.Controls.Add(statesTableLayoutPanel);
        }
        #endregion

        #region ICommandBaseGraphicalInterface
        /// <summary>
        /// Explicit implementation maps the interface members onto the whole control, while
        /// FirstStateEnabled and SecondStateEnabled govern the single checkboxes.
        /// </summary>
        bool ICommandBaseGraphicalInterface.Enabled { get => this.Enabled; set => this.Enabled = value; }
        bool ICommandBaseGraphicalInterface.Visible { get => this.Visible; set => this.Visible = value; }
        #endregion

    }
}
