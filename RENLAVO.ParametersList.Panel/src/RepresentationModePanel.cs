/*
 * A user control that shows one toggle button per representation mode in a flow-layout tool strip
 * and reports which mode the user clicks. AddRepresentationMode creates a button, links its label
 * attribute to the button's tooltip and its icon attribute to the button's image, and subscribes
 * to both attributes' ValueChanged so that later changes reach the button through
 * OnAttributeChanged. Buttons are kept by representation id, while a second map from attribute to
 * button lets RemoveRepresentationMode and Release unsubscribe. The public methods and the
 * attribute callback re-post themselves with BeginInvoke when called off the UI thread, so such
 * calls return before the work is done. New buttons start disabled until
 * SetCurrentRepresentationModeAvailabilty enables them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Syncfusion.Windows.Forms.Tools;

using ParametersManager.Valorizations.Attributes;
using System.Diagnostics;

namespace RENLAVO.ParametersList.Panel
{
    public class RepresentationModePanel : System.Windows.Forms.UserControl
    {
        #region Constants

        private const string _LABEL_PROPERTY_NAME   = "Label";
        /// <summary>
        /// Tags stored with each attribute in attributesControlsDictionary to tell
        /// OnAttributeChanged which button property it drives: ToolTip for label attributes and
        /// Bitmap for icon attributes.
        /// </summary>
        private const string _TOOLTIP_PROPERTY_NAME = "ToolTip";
        private const string _BITMAP_PROPERTY_NAME  = "Bitmap";

        #endregion

        #region Composants graphiques

        private ToolStripEx toolStripEx;

        #endregion

        #region Properties

        // Folder containing representation mode icons
        public string BitmapsFolderPath
        {
            // Read only when an icon attribute is applied; setting it does not reload images
            // already shown, so set it before adding modes to get their initial icons.
            get { return bitmapsFolderPath; }
            set { bitmapsFolderPath = value; }
        }

        #endregion

        #region Interface publique : handler

        /// <summary>
        /// The id passed is the clicked button's Name, which AddRepresentationMode sets to the
        /// representation id.
        /// </summary>
        public delegate void OnRepresentationModeSelectedHandler(Object sender, EventArgs e, string representationModeId);

        // Panel component call back to notify when the representation mode is Changed
        public event OnRepresentationModeSelectedHandler OnRepresentationModeSelected;

        #endregion

        #region Internal structures

        /// <summary>
        /// Keyed by representation id; adding an id that is already present throws
        /// ArgumentException.
        /// </summary>
        private readonly Dictionary<string, ToolStripButton>                                    representationButtons    = new Dictionary<string, ToolStripButton>();
        /// <summary>
        /// Each attribute maps to its button and a property tag, so one attribute object cannot be
        /// registered twice, not even as both label and icon of the same mode.
        /// </summary>
        private readonly Dictionary<IAttribute, KeyValuePair<ToolStripButton, string>> attributesControlsDictionary = new Dictionary<IAttribute, KeyValuePair<ToolStripButton, string>>();

        #endregion

        #region Attributs privés

        private string currentRepresentationModeId = null;
        private string bitmapsFolderPath = null;

        #endregion

        #region Constructeur

        public RepresentationModePanel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepresentationModePanel));
            this.toolStripEx = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.SuspendLayout();
            // 
            // toolStripEx
            // 
            this.toolStripEx.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.toolStripEx, "toolStripEx");
            this.toolStripEx.ForeColor = System.Drawing.Color.MidnightBlue;
            this.toolStripEx.Image = null;
            this.toolStripEx.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStripEx.LauncherStyle = Syncfusion.Windows.Forms.Tools.LauncherStyle.NextTask;
            this.toolStripEx.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripEx.Name = "toolStripEx";
            this.toolStripEx.Office12Mode = false;
            this.toolStripEx.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Office2007White;
            this.toolStripEx.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripEx.ShowCaption = false;
            this.toolStripEx.ShowItemToolTips = true;
            this.toolStripEx.ShowLauncher = true;

            // 
            // RepresentationModePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.toolStripEx);
            this.Name = "RepresentationModePanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Méthodes privées

        delegate void InvokeUpdateButtonsSelection(ToolStripButton selectedButton);
        /// <summary>
        /// Gives exclusive selection: every registered button is unchecked first, then only
        /// selectedButton is checked; passing null leaves all buttons unchecked.
        /// </summary>
        private void UpdateButtonsSelection(ToolStripButton selectedButton)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeUpdateButtonsSelection(UpdateButtonsSelection), new object[] { selectedButton });
                return;
            }
            foreach (ToolStripButton btnRepresMode in representationButtons.Values)
            {
                btnRepresMode.Checked = false;
                btnRepresMode.CheckState = CheckState.Unchecked;
            }
            if (selectedButton != null)
            {
                selectedButton.Checked = true;
                selectedButton.CheckState = CheckState.Checked;
            }
        }

        #endregion

        #region Méthodes publiques

        /// <summary>
        /// Detaches OnAttributeChanged from every tracked attribute and empties both maps; the
        /// buttons themselves stay in the tool strip. Unlike the other public methods, it does not
        /// marshal to the UI thread.
        /// </summary>
        public void Release()
        {
            representationButtons.Clear();

            foreach (IAttribute a in attributesControlsDictionary.Keys)
            {
                // A new delegate instance still unsubscribes, because delegates compare equal when
                // target and method match.
                a.ValueChanged -= new IAttributeValueChangedHandler(OnAttributeChanged);
            }
            attributesControlsDictionary.Clear();
        }

        delegate void InvokeAddRepresentationMode(string representationId, IExtendedAttribute labelAttr, IExtendedAttribute iconAttr);
        public void AddRepresentationMode(string representationId, IExtendedAttribute labelAttr, IExtendedAttribute iconAttr)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeAddRepresentationMode(AddRepresentationMode), new object[] { representationId, labelAttr, iconAttr });
                return;
            }

            ToolStripButton btnRepresMode = new ToolStripButton();
            {
                // The click handler reads this Name back as the representation id.
                btnRepresMode.Name = representationId;
                btnRepresMode.Size = new Size(33, 33);
                btnRepresMode.Enabled = false;
                btnRepresMode.Checked = false;
                btnRepresMode.CheckState = CheckState.Unchecked;
                btnRepresMode.Margin = new Padding(2, 4, 2, 4);
                btnRepresMode.BackColor = System.Drawing.Color.Transparent;

                toolStripEx.Items.Add(btnRepresMode);
                btnRepresMode.Click += new System.EventHandler(this.ButtonRepresentationMode_OnClick);
            }

            // The label attribute drives the tooltip text, not a visible caption.
            attributesControlsDictionary.Add(labelAttr, new KeyValuePair<ToolStripButton, string>(btnRepresMode, _TOOLTIP_PROPERTY_NAME));
            labelAttr.ValueChanged += new IAttributeValueChangedHandler(OnAttributeChanged);
            // Applies the attribute's current value at once, so the button gets its tooltip
            // without waiting for a change.
            OnAttributeChanged(this, labelAttr);

            attributesControlsDictionary.Add(iconAttr, new KeyValuePair<ToolStripButton, string>(btnRepresMode, _BITMAP_PROPERTY_NAME));
            iconAttr.ValueChanged += new IAttributeValueChangedHandler(OnAttributeChanged);
            OnAttributeChanged(this, iconAttr);

            // Added last: a duplicate id makes this Add throw after the button and both
            // subscriptions are already in place.
            representationButtons.Add(representationId, btnRepresMode);
        }

        delegate void InvokeRemoveRepresentationMode(string representationId);
        public void RemoveRepresentationMode(string representationId)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeRemoveRepresentationMode(RemoveRepresentationMode), new object[] { representationId });
                return;
            }

            // The indexer throws KeyNotFoundException for an id that was never added.
            ToolStripButton btnRepresMode = representationButtons[representationId];
            btnRepresMode.Click -= new System.EventHandler(this.ButtonRepresentationMode_OnClick);

            // Matching attributes are collected first because removing keys while enumerating them
            // would throw InvalidOperationException.
            List<IAttribute> attToRemove = new List<IAttribute>();
            foreach (IAttribute att in attributesControlsDictionary.Keys)
            {
                ToolStripButton ctrl = attributesControlsDictionary[att].Key;
                if (ctrl == btnRepresMode)
                {
                    attToRemove.Add(att);
                }
            }

            foreach (IAttribute att in attToRemove)
            {
                att.ValueChanged -= new IAttributeValueChangedHandler(OnAttributeChanged);
                attributesControlsDictionary.Remove(att);
            }
            attToRemove.Clear();

            toolStripEx.Items.Remove(btnRepresMode);
            representationButtons.Remove(representationId);
        }

        delegate void InvokeSetCurrentRepresentationMode(string represModeId);
        /// <summary>
        /// Does not raise OnRepresentationModeSelected; only clicks do. Passing null unchecks every
        /// button and leaves currentRepresentationModeId unchanged.
        /// </summary>
        public void SetCurrentRepresentationMode(string represModeId)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeSetCurrentRepresentationMode(SetCurrentRepresentationMode), new object[] { represModeId });
                return;
            }
            UpdateButtonsSelection(null);
            if (represModeId != null)
            {
                ToolStripButton btnRepresMode = representationButtons[represModeId];
                btnRepresMode.Checked = true;
                btnRepresMode.CheckState = CheckState.Checked;

                currentRepresentationModeId = represModeId;
            }
        }

        delegate void InvokeSetCurrentRepresentationModeAvailabilty(Dictionary<string, bool> reprModesAvailability);
        /// <summary>
        /// Only ids present in the dictionary change; buttons not listed keep their Enabled state,
        /// and an id with no button throws KeyNotFoundException.
        /// </summary>
        public void SetCurrentRepresentationModeAvailabilty(Dictionary<string, bool> reprModesAvailability)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeSetCurrentRepresentationModeAvailabilty(SetCurrentRepresentationModeAvailabilty), new object[] { reprModesAvailability });
                return;
            }
            foreach (string reprMode in reprModesAvailability.Keys)
            {
                ToolStripButton btnRepresMode = representationButtons[reprMode];
                btnRepresMode.Enabled = reprModesAvailability[reprMode];
            }
        }

        public void SetColors(Color mainColor, Color darkColor)
        {
        }

        #endregion

        #region Callback

        delegate void InvokeOnAttributeChanged(Object sender, IAttribute attribute);
        private void OnAttributeChanged(Object sender, IAttribute attribute)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeOnAttributeChanged(OnAttributeChanged), new object[] { sender, attribute }); 
                return;
            }
            // Skips attributes no longer tracked, such as a change posted with BeginInvoke that
            // runs after its mode was removed.
            if (attributesControlsDictionary.ContainsKey(attribute))
            {
                KeyValuePair<ToolStripButton, string> ctrlAtt = attributesControlsDictionary[attribute];
                if (ctrlAtt.Value == _BITMAP_PROPERTY_NAME)
                {
                    String bitmapsFldPath = BitmapsFolderPath;

                    // Example: folder "C:\icons" and value "mode.png" give "C:\icons\mode.png" on
                    // Windows; a null folder gives a path that starts with the separator.
                    String bitmapNameStr = bitmapsFldPath + Path.DirectorySeparatorChar + attribute.AsString();
                    try
                    {
                        // A missing file leaves the previous image in place; load errors are
                        // caught and only written to the debug output.
                        if (File.Exists(bitmapNameStr))
                        {
                            ctrlAtt.Key.Image = Image.FromFile(bitmapNameStr);
                        }
                    }
                    catch (Exception)
                    {
                        Debug.WriteLine("RepresetationModePanel:OnAttributeChanged: Icon Bitmap not found");
                    }
                }
                else if (ctrlAtt.Value == _TOOLTIP_PROPERTY_NAME)
                {
                    ctrlAtt.Key.ToolTipText = attribute.AsString();
                }
            }
        }

        #endregion

        #region Callback GUI

        /// <summary>
        /// The check state changes before handlers run, and the current id is recorded only after
        /// they return.
        /// </summary>
        private void ButtonRepresentationMode_OnClick(Object sender, EventArgs e)
        {
            ToolStripButton btnRepresMode = (ToolStripButton)sender;

            UpdateButtonsSelection(btnRepresMode);
            String representationId = btnRepresMode.Name;
            if (OnRepresentationModeSelected != null)
            {
                OnRepresentationModeSelected(sender, e, representationId);
            }

            currentRepresentationModeId = representationId;
        }

        #endregion
    }
}
