/*
 * Shows one channel of a ChannelWidget as a row with an enable check box, a caption label and a
 * color swatch, and paints a khaki gradient behind the row while it is selected. The constructor
 * copies id, path, device name, color and enabled state from a ChannelParameterInfo into fields
 * and child controls while the loading flag holds selection and enable handling back. Clicking the
 * label or swatch selects the row and raises ChannelSelectChanged; the swatch also raises
 * ChangeChannelColor. Unchecking is undone when no row with a different path in the parent stays
 * enabled, otherwise ChannelEnableChanged reports path, device name and new state. Culture changes
 * reapply resources recursively through the child controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ScopeGUI;
using ScopePanel.CommonControls;
using GUILibraryInterfaces.Architecture;
using System.Drawing.Drawing2D;
using System.Globalization;
using Syncfusion.Windows.Forms.Tools;
using ScopePanel.Properties;

namespace ScopePanel.Widgets.Channels
{
    [ToolboxItem(false)]
    public sealed class ChannelRowControl : UserControl, GUILibraryInterfaces.Architecture.IUICulture
    {
        /// <summary>
        /// 채널 파라메터의 ID
        /// </summary>
        private string parameterID;
        /// <summary>
        /// 채널 파라메터의 Device Name
        /// </summary>
        private string parameterDeviceName;
        /// <summary>
        /// 채널 파라메터의 Path
        /// </summary>
        private string parameterPath;
        /// <summary>
        /// Border의 색상
        /// </summary>
        private Color color = Color.LightGray;
        /// <summary>
        /// Tooltip 객체
        /// </summary>
        private readonly ToolTip tooltip = new ToolTip();
        /// <summary>
        /// 채널 파라메터 정보
        /// </summary>
        private ChannelParameterInfo channelParameter;
        /// <summary>
        /// 채널 번호
        /// </summary>
        private int channelNumber = 0;
        /// <summary>
        /// 채널행의 선택 유무 여부 FLAG
        /// </summary>
        private bool isSelected = false;
        /// <summary>
        /// 채널의 코멘트
        /// </summary>
        private string traceComment;

        /// <summary>
        /// 채널행의 선택 변경 이벤트를 의미한다.
        /// </summary>
        public event EventHandler ChannelSelectChanged = delegate { };
        /// <summary>
        /// 채널의 색상이 변경이 되었을 때 발생하는 이벤트를 의미한다.
        /// </summary>
        public event EventHandler ChangeChannelColor = delegate { };
        /// <summary>
        /// 채널의 Enable 설정이 변경이 되었을 때 발생하는 이벤트를 의미한다
        /// </summary>
        public event EventHandler<ChannelEnableEventArgs> ChannelEnableChanged = delegate { };
        /// <summary>
        /// 채널행의 부모를 참조한다.
        /// </summary>
        private ChannelWidget parent;
        /// <summary>
        /// 로딩 작업 중일때
        /// </summary>
        private bool loading;
        private System.Windows.Forms.Label lblChannelText;
        private Syncfusion.Windows.Forms.Tools.CheckBoxAdv cbChannelEnabled;
        private System.Windows.Forms.Panel pnlChannelColor;
        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of ChannelRowControl
        /// </summary>
        public ChannelRowControl(ChannelWidget parent, ChannelParameterInfo parameter)
        {
            // InitializeComponent must run first, because LoadParameterInfo writes into
            // cbChannelEnabled, pnlChannelColor and lblChannelText.
            InitializeComponent();
            // While loading is true, any CheckedChanged raised by setting ChannelEnabled returns
            // early, so construction neither reads parent rows nor raises events nor selects the
            // row.
            loading = true;
            this.parent = parent as ChannelWidget;
            this.channelParameter = parameter;
            LoadParameterInfo();

            //IOC 객체 관리
            if (components == null) components = new System.ComponentModel.Container();
            // OnDispose is wrapped in a Disposer and added to components, which Dispose(bool)
            // disposes when disposing is true.
            components.Add(new Disposer(OnDispose));
            loading = false;
        }

        /// <summary>
        /// Drops the references to parent and parameter and clears all three events so subscribers
        /// are no longer held by this row.
        /// </summary>
        private void OnDispose(bool dispoing)
        {
            parent = null;
            channelParameter = null;
            ChannelSelectChanged = null;
            ChannelEnableChanged = null;
            ChangeChannelColor = null;
        }

        /// <summary>
        /// Requires channelParameter to be non-null; called from the constructor and from the
        /// ChannelParameter setter, and ends by refreshing label text and tooltip.
        /// </summary>
        private void LoadParameterInfo()
        {
            this.parameterID = channelParameter.Id;
            this.parameterPath = channelParameter.Path;
            this.ChannelColor = channelParameter.ChannelColor;
            this.ChannelEnabled = channelParameter.ChannelEnabled;
            this.parameterDeviceName = channelParameter.DeviceName;
            SetLanguage();
        }

        /// <summary>
        /// In design mode nothing is drawn, not even the base painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (DesignMode) return;
            base.OnPaint(e);

            Graphics g = e.Graphics;
            if (isSelected)
            {
                // Selected rows get a vertical gradient from white to khaki across the client
                // area.
                using (LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, Color.White, Color.Khaki, 90f, true)) g.FillRectangle(brush, this.ClientRectangle);
            }
            else
            {
                // Both gradient colors are white, so an unselected row is a plain white fill.
                using (LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, Color.White, Color.White, 90f, true)) g.FillRectangle(brush, this.ClientRectangle);
            }
            // The border is four lines inset one pixel at top and left and drawn at Width-1 and
            // Height-1 at right and bottom, in BorderColor.
            using (Pen pen = new Pen(color, 0.1f)) 
            {
                g.DrawLine(pen, 1,1,1,this.Height-1);
                g.DrawLine(pen, this.Width-1, 1, this.Width - 1, Height - 1);
                g.DrawLine(pen, 1, 1, this.Width - 1, 1);
                g.DrawLine(pen, 1, Height - 1, this.Width - 1, Height - 1);
            }
        }

        private void lblChannelText_Click(object sender, EventArgs e)
        {
            OnChannelSelect(); 
        }

        /// <summary>
        /// Only ever sets IsSelected to true; deselecting other rows is left to whoever handles
        /// ChannelSelectChanged.
        /// </summary>
        private void OnChannelSelect()
        {
            if (loading) return;
            this.IsSelected = true;
        }

        /// <summary>
        /// Selects the row first, then raises ChangeChannelColor; the swatch color itself is not
        /// changed here.
        /// </summary>
        private void PnlChannelColor_Click(object sender, EventArgs e)
        {
            OnChannelSelect();
            if(ChangeChannelColor != null)
            {
                ChangeChannelColor(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Example: rows A enabled, B disabled and this row just unchecked; the loop skips this row
        /// by path and counts A, so cnt is 1 and the event carries false. With A also disabled cnt
        /// is 0 and the box is checked again, keeping at least one channel on.
        /// </summary>
        private void cbChannelEnabled_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (loading) return;
            
            if(cbChannelEnabled.Checked == false)
            {
                int cnt = 0;
                foreach (ChannelRowControl row in parent.ChannelRowControls)
                {
                    if (row == null) continue;
                    // Any row sharing this row's path is skipped, this row included, so only rows
                    // with other paths count toward the remaining enabled channels.
                    if (row.ParameterPath.Equals(parameterPath)) continue;
                    if (row.ChannelEnabled) cnt++;
                }
                if (cnt == 0)
                {
                    //최소 하나의 채널은 설정되어져 있어야 한다.
                    cbChannelEnabled.Checked = true;
                }
                else
                {
                    if (ChannelEnableChanged != null)
                    {
                        ChannelEnableChanged(this, new ChannelEnableEventArgs(parameterPath, parameterDeviceName, cbChannelEnabled.Checked));
                    }
                }
            }
            else
            {
                if (ChannelEnableChanged != null)
                {
                    ChannelEnableChanged(this, new ChannelEnableEventArgs(parameterPath, parameterDeviceName, cbChannelEnabled.Checked));
                }
            }

            // Selection happens after the enable rule in every non-loading case, including when
            // the uncheck was undone.
            OnChannelSelect();
        }
        
        /// <summary>
        /// 채널 파라메터의 ID를 반환한다.
        /// </summary>
        public string ParameterID { get { return parameterID; } }
        /// <summary>
        /// 채널 파라메터의 Path를 반환한다.
        /// </summary>
        public string ParameterPath { get { return parameterPath; } }
        /// <summary>
        /// 채널 파라메터의 Device Name을 반환한다.
        /// </summary>
        public string ParameterDeviceName { get { return parameterDeviceName; } }
        /// <summary>
        /// 채널 파라메터의 활성 여부 Flag를 반환하거나 설정한다.
        /// </summary>
        public bool ChannelEnabled
        {
            // No backing field: the enabled state lives only in the check box.
            get { return cbChannelEnabled.Checked; }
            set 
            { 
                cbChannelEnabled.Checked = value; 
            }
        }
        /// <summary>
        /// 채널 번호를 반환하거나 설정한다. 재 설정 할 경우, 채널-123: parametercaption으로 MainText를 변경한다.
        /// </summary>
        public int ChannelNumber
        {
            get { return channelNumber; }
            // Setting the number rebuilds the label text straight away.
            set { channelNumber = value; SetChannelText(); }
        }
        /// <summary>
        /// Tooltip을 반영할 Text를 설정한다.
        /// </summary>
        public string Tooltip
        {
            // Write-only; clears every tooltip, then sets the text on the row and its direct child
            // controls, not on deeper descendants.
            set
            {
                tooltip.RemoveAll();
                tooltip.SetToolTip(this, value);
                foreach (Control ctrl in this.Controls) { tooltip.SetToolTip(ctrl, value); }
            }
        }
        /// <summary>
        /// 채널 파라메터의 색상을 설정하거나 반환한다.
        /// </summary>
        public Color ChannelColor
        {
            // The swatch's BackColor is the only store of the channel color.
            get { return pnlChannelColor.BackColor; }
            set
            {
                pnlChannelColor.BackColor = value;
            }
        }
        /// <summary>
        /// 채널행 UI의 선택 유무를 반환하거나 설정한다.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Setting the same value does nothing; ChannelSelectChanged fires only on becoming
                // selected, not on deselection, while any real change repaints.
                if (this.isSelected == value) return;
                this.isSelected = value;
                if (this.isSelected)
                {
                    ChannelSelectChanged(this, EventArgs.Empty);
                }
                Invalidate();
            }
        }
        /// <summary>
        /// 채널의 코멘트를 설정하거나 반환한다.
        /// </summary>
        public string TraceComment
        {
            get { return traceComment; }
            set { traceComment = value; }
        }
        /// <summary>
        /// 채널 파라메터 정보를 설정하거나 반환한다.
        /// </summary>
        public ChannelParameterInfo ChannelParameter
        {
            get { return channelParameter; }
            set
            {
                // loading stays false here, so a changed enabled state goes through the check box
                // rules in cbChannelEnabled_CheckedChanged.
                this.channelParameter = value;
                LoadParameterInfo();
            }
        }
        /// <summary>
        /// Boder의 색상을 설정하거나 반환한다.
        /// </summary>
        [Browsable(true)]
        public Color BorderColor
        {
            get { return color; }
            set
            {
                // Repaints so the border lines in OnPaint use the new color.
                color = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Example: channel 3 with captions "Voltage" and "X" gives "Channel-3 : Voltage : X"; an
        /// empty or null second caption gives "Channel-3 : Voltage".
        /// </summary>
        private void SetChannelText()
        {
            lblChannelText.Text = string.Format("Channel-{0} : {1}", channelNumber, this.channelParameter.ParameterCaption(0));
            lblChannelText.Text += string.IsNullOrEmpty(this.channelParameter.ParameterCaption(1)) ? "" : " : " + this.channelParameter.ParameterCaption(1);
        }
        /// <summary>
        /// Refreshes the caption text and tooltip from the current parameter, so both follow
        /// ChannelNumber and channelParameter.
        /// </summary>
        private void SetLanguage()
        {
            this.SetChannelText();
            this.Tooltip = this.channelParameter.GetTooltip();
        }

        #region IUICulture 멤버

        /// <summary>
        /// Culture Info를 변경한다.
        /// </summary>
        /// <param name="newCulture"></param>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            SetLanguage();
            // Resources are looked up by this control's type, keyed by each child's Name, with
            // "$this" for the row itself.
            ComponentResourceManager resources = new ComponentResourceManager(GetType());
            foreach (Control item in this.Controls)
            {
                // Unlike ChangeCulture, this call on direct children is not wrapped in try, so a
                // failure here propagates to the caller.
                resources.ApplyResources(item, item.Name, newCulture);
                if (item is IUICulture)
                {
                    (item as IUICulture).ChangeUICulture(newCulture);
                }
                // Descends into each child's own controls after the child itself is handled.
                ChangeCulture(item, resources, newCulture);
            }
            resources.ApplyResources(this, "$this", newCulture);
        }


        /// <summary>
        /// Walks every descendant depth first; IUICulture controls update themselves instead of
        /// getting resources, yet their children are still visited here too.
        /// </summary>
        private void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            foreach (Control item in control1.Controls)
            {
                if (item is IUICulture)
                {
                    (item as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    // Resource errors are swallowed so one missing entry does not stop the walk.
                    try { resources.ApplyResources(item, item.Name, newCulture); }
                    catch { }
                }
                ChangeCulture(item, resources, newCulture);
            }
        }
        #endregion

        #region IUICultur 멤버
        /// <summary>
        /// UI를 비활성화 한다.
        /// </summary>
        public void SuspendUI()
        {
            // Pairs with ResumeUI; layout stays suspended until ResumeLayout is called.
            SuspendLayout();
        }
        /// <summary>
        /// UI를 활성화 한다.
        /// </summary>
        public void ResumeUI()
        {
            ResumeLayout();
        }
        #endregion

        /// <summary>
        /// IOC Container.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also runs OnDispose through the Disposer added in the
            // constructor.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblChannelText = new System.Windows.Forms.Label();
            this.cbChannelEnabled = new Syncfusion.Windows.Forms.Tools.CheckBoxAdv();
            this.pnlChannelColor = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.cbChannelEnabled)).BeginInit();
            this.SuspendLayout();
            // 
            // lblChannelText
            // 
            this.lblChannelText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblChannelText.BackColor = System.Drawing.Color.Transparent;
            this.lblChannelText.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblChannelText.Location = new System.Drawing.Point(29, 3);
            this.lblChannelText.Name = "lblChannelText";
            this.lblChannelText.Padding = new System.Windows.Forms.Padding(1);
            this.lblChannelText.Size = new System.Drawing.Size(284, 22);
            this.lblChannelText.TabIndex = 1;
            this.lblChannelText.Text = "label1";
            this.lblChannelText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblChannelText.Click += new System.EventHandler(this.lblChannelText_Click);
            // 
            // cbChannelEnabled
            // 
            this.cbChannelEnabled.BackColor = System.Drawing.SystemColors.Control;
            this.cbChannelEnabled.BorderColor = System.Drawing.SystemColors.InactiveBorder;
            this.cbChannelEnabled.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cbChannelEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbChannelEnabled.Checked = true;
            this.cbChannelEnabled.CheckedImage = global::ScopePanel.Properties.Resources.channel_enable;
            this.cbChannelEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbChannelEnabled.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cbChannelEnabled.ForeColor = System.Drawing.Color.Transparent;
            this.cbChannelEnabled.GradientEnd = System.Drawing.SystemColors.ControlDark;
            this.cbChannelEnabled.GradientStart = System.Drawing.SystemColors.Control;
            this.cbChannelEnabled.HotBorderColor = System.Drawing.Color.Transparent;
            this.cbChannelEnabled.ImageCheckBox = true;
            this.cbChannelEnabled.ImageCheckBoxSize = new System.Drawing.Size(16, 16);
            this.cbChannelEnabled.Location = new System.Drawing.Point(4, 5);
            this.cbChannelEnabled.Name = "cbChannelEnabled";
            this.cbChannelEnabled.Padding = new System.Windows.Forms.Padding(1);
            this.cbChannelEnabled.ShadowColor = System.Drawing.Color.Black;
            this.cbChannelEnabled.ShadowOffset = new System.Drawing.Point(2, 2);
            this.cbChannelEnabled.Size = new System.Drawing.Size(18, 18);
            this.cbChannelEnabled.TabIndex = 0;
            this.cbChannelEnabled.ThemesEnabled = false;
            this.cbChannelEnabled.UncheckedImage = global::ScopePanel.Properties.Resources.channel_disable;
            this.cbChannelEnabled.CheckedChanged += new Syncfusion.Windows.Forms.Tools.CheckedChangedEventHandler(this.cbChannelEnabled_CheckedChanged);
            // 
            // pnlChannelColor
            // 
            this.pnlChannelColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlChannelColor.BackColor = System.Drawing.SystemColors.Window;
            this.pnlChannelColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlChannelColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlChannelColor.Location = new System.Drawing.Point(318, 6);
            this.pnlChannelColor.Name = "pnlChannelColor";
            this.pnlChannelColor.Padding = new System.Windows.Forms.Padding(1);
            this.pnlChannelColor.Size = new System.Drawing.Size(16, 16);
            this.pnlChannelColor.TabIndex = 2;
            this.pnlChannelColor.Click += new System.EventHandler(this.PnlChannelColor_Click);
            // 
            // ChannelRowControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlChannelColor);
            this.Controls.Add(this.cbChannelEnabled);
            this.Controls.Add(this.lblChannelText);
            this.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "ChannelRowControl";
            this.Size = new System.Drawing.Size(338, 28);
            ((System.ComponentModel.ISupportInitialize)(this.cbChannelEnabled)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
