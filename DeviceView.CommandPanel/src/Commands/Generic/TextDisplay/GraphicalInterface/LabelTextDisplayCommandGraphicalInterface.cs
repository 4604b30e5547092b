/*
 * Windows Forms control that shows a command's text in a single label docked inside a panel, and
 * the panel is placed in the base class's ControlsPanel. Each setter for text, colours, enabled
 * and visible state checks InvokeRequired. When called from another thread, it re-enters itself on
 * the control's thread through Invoke with the matching base delegate type, so the label is only
 * changed on that thread. The getters read the label directly. SetTextValue also raises
 * TextValueChanged with the caller's sender once the label holds the new text.
 */
using System;
using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.TextDisplay.GraphicalInterface
{
    #region C# syntax equivalences

    using GraphicalInterface = DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;

    #endregion

    public class LabelTextDisplayCommandGraphicalInterface
        :
        GraphicalInterface.CommandBaseGraphicalInterface,
        ITextDisplayCommandGraphicalInterface
    {

        #region Properties
        /// <summary>
        /// Default outer size in pixels; the inner panel and label are sized 4 pixels narrower and
        /// 27 pixels shorter than this.
        /// </summary>
        protected const int _TextCommandDefaultWidth = 160;
        protected const int _TextCommandDefaultHeight = 108;

        #region Constructor
        /// <summary>
        /// The default size is handed to the base before InitializeComponent builds the child
        /// controls and applies the same size to the control itself.
        /// </summary>
        public LabelTextDisplayCommandGraphicalInterface()
        {
            SetDefaultAndCurrentSize(_TextCommandDefaultWidth, _TextCommandDefaultHeight);


            InitializeComponent();
        }

        #endregion

        #endregion

        #region Graphical Elements

        private System.Windows.Forms.Panel textPanel;
        private System.Windows.Forms.Label textLabel;

        #endregion

        #region Interface Implementation

        #region Implementation Elements

        /// <summary>
        /// Gives derived classes the label; every public member here reads or writes the label
        /// through this property.
        /// </summary>
        protected System.Windows.Forms.Label TextLabel { get { return textLabel; } }

        #endregion

        #region ITextDisplayCommandGraphicalInterface Interface

        #region Appearance

        #region Background Color

        public Color TextBackColor
        {
            get
            {
                return TextLabel.BackColor;
            }
            set
            {
                SetTextBackColor(value);
            }
        }

        #endregion

        #region Foreground Color

        public Color TextForeColor
        {
            get
            {
                return TextLabel.ForeColor;
            }
            set
            {
                SetTextForeColor(value);
            }
        }

        #endregion

        #endregion

        #region Activity

        #region Enabled

        public virtual bool TextEnabled
        {
            get
            {
                return TextLabel.Enabled;
            }
            set
            {
                SetTextEnabled(value);
            }
        }

        #endregion

        #region Visible

        public virtual bool TextVisible
        {
            get
            {
                return TextLabel.Visible;
            }
            set
            {
                SetTextVisible(value);
            }
        }

        #endregion

        #endregion

        #region Label Text Value

        /// <summary>
        /// Invoke blocks the calling thread until the label has been updated and the event raised
        /// on the control's thread. The sender is passed on unchanged, so a listener can recognise
        /// and ignore text it set itself.
        /// </summary>
        public virtual void SetTextValue(object sender, string textValue)
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new GraphicalInterface.CommandBaseGraphicalInterface.SetTextSenderDelegate(SetTextValue), new object[] { sender, textValue });
            }
            else
            {
                TextLabel.Text = textValue;

                if(TextValueChanged != null)
                {
                    TextValueChanged(sender, textValue);
                }
            }
        }

        public virtual String GetTextValue()
        {
            return TextLabel.Text;
        }

        public event TextDisplayCommandTextChangedEventHandler TextValueChanged;

        #endregion

        #endregion

        #region Appearance Update

        /// <summary>
        /// Same marshalling as SetTextValue, but no event is raised; the foreground, enabled and
        /// visible setters below follow the same pattern.
        /// </summary>
        protected void SetTextBackColor(Color color)
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new GraphicalInterface.CommandBaseGraphicalInterface.SetColorDelegate(SetTextBackColor), new object[] { color });
            }
            else
            {
                TextLabel.BackColor = color;
            }
        }

        protected void SetTextForeColor(Color color)
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new GraphicalInterface.CommandBaseGraphicalInterface.SetColorDelegate(SetTextForeColor), new object[] { color });
            }
            else
            {
                TextLabel.ForeColor = color;
            }
        }

        #endregion

        #region Activity

        protected void SetTextEnabled(bool enabled)
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new GraphicalInterface.CommandBaseGraphicalInterface.SetBoolDelegate(SetTextEnabled), new object[] { enabled });
            }
            else
            {
                TextLabel.Enabled = enabled;
            }
        }

        protected void SetTextVisible(bool visible)
        {
            if(this.InvokeRequired)
            {
                this.Invoke(new GraphicalInterface.CommandBaseGraphicalInterface.SetBoolDelegate(SetTextVisible), new object[] { visible });
            }
            else
            {
                TextLabel.Visible = visible;
            }
        }

        #endregion

        #endregion

        #region Windows Forms Initialization Code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Elements

        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// Both panel and label fill their parent. Layout stays suspended while properties are set
        /// and resumes without a forced layout pass. The panel is only added to ControlsPanel at
        /// the end, after the control's own size has been set.
        /// </summary>
        private void InitializeComponent()
        {
            this.textPanel = new System.Windows.Forms.Panel();
            this.textLabel = new System.Windows.Forms.Label();
            this.textPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // textPanel
            // 
            this.textPanel.Controls.Add(this.textLabel);
            this.textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textPanel.Location = new System.Drawing.Point(0, 0);
            this.textPanel.Margin = new System.Windows.Forms.Padding(0);
            this.textPanel.Name = "textPanel";
            this.textPanel.Size = new System.Drawing.Size(_TextCommandDefaultWidth - 4, _TextCommandDefaultHeight - 27);  // 156, 81
            this.textPanel.TabIndex = 0;
            // 
            // textLabel
            // 
            this.textLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textLabel.Location = new System.Drawing.Point(0, 0);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new System.Drawing.Size(_TextCommandDefaultWidth - 4, _TextCommandDefaultHeight - 27);  // 156, 81
            this.textLabel.TabIndex = 0;
            this.textLabel.Text = "textLabel";
            this.textLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LabelTextDisplayCommandGraphicalInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "LabelTextDisplayCommandGraphicalInterface";
            this.Size = new System.Drawing.Size(_TextCommandDefaultWidth, _TextCommandDefaultHeight);
            this.textPanel.ResumeLayout(false);
            this.ResumeLayout(false);

            ControlsPanel.Controls.Add(this.textPanel);
        }

        #endregion
    }
}
