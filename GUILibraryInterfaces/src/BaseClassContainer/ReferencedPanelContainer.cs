using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.Win32;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.UIPresenter;

namespace GUILibraryInterfaces.BaseClassContainer
{
    /// <summary>
    /// Referenced Panel Container with one or multi-reference (reserved for future)
    /// </summary>
    public class ReferencedPanelContainer : PanelContainer
    {
        #region Constructor and destructor
        /// <summary>
        /// Construct panel with single reference
        /// </summary>
        public ReferencedPanelContainer() : base()
        {
            // Initialize attribut for the master panel
            referencedPanelProperty = new PSReferencedPanel();
            // Add property for serialization and filtering
            publishedproperties.Add(PSREFERENCED_PANEL_PROPERTY_NAME);
            // Initialize the Visual studio designer component
            InitializeComponent();
            // Trap event when the size of the master changed
            this.Resize += OnReferencedContainerReszied;
            // The base constructor has already run InitializePanelContainer, so
            // publishedproperties exists for the Add above, and propertiesList is filled for the
            // PS* settings done in InitializeComponent. Both this class's and the base class's
            // ControlAdded handlers run.
            this.VisibleChanged += new EventHandler(ReferencedPanelContainer_VisibleChanged);
        }

        void ReferencedPanelContainer_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Set or Get PanelContainerOwnerr Name
        /// </summary>
        public string UIOwnerName
        {
            get
            {
                return uiOwnerName;
            }
            set
            {
                uiOwnerName = value;
            }
        }
        #endregion

        /// <summary>
        /// Trap event when the size of the master changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnReferencedContainerReszied(object sender, EventArgs e)
        {
            // Apply resize to last child available
            if (_child != null)
            {
                // This and OnChildControlResized keep the two sizes equal. The loop ends because
                // setting an unchanged Size raises no further Resize.
                _child.Size = this.Size;
            }
        }

        /// <summary>
        /// Specify the identifier of the referenced Panel
        /// </summary>
        /// <remarks>
        /// Use to generate multi-language designer code
        /// Don't move function to maintain filter for property editor meaning to avoid warning, data type checking and editors to use
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specify the identifier of the referenced Panel")]
        [Browsable(true)]
        public PSReferencedPanel PSReferencedPanelId
        {
            get { return referencedPanelProperty; }
            set { referencedPanelProperty = value; }
        }

        /// <summary>
        /// Overrided to get added control and fix performances problems
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnControlAdded(Object sender, ControlEventArgs e)
        {
            // Set reference to our child
            _child = (PanelContainer)e.Control;
            // Hook event trapping
            e.Control.VisibleChanged += OnChildControlVisibilityChanged;
            // The cast throws InvalidCastException for any control that is not a PanelContainer.
            // The most recently added control becomes _child. Handlers attached to earlier
            // children stay attached.
            e.Control.Resize += OnChildControlResized;
        }

        /// <summary>
        /// Determine if we have panel reference
        /// </summary>
        /// <returns></returns>
        public bool HasChild()
        {
            bool result;

            // Test if we have a child
            if (_child != null)
            {
                // True exactly when _child is set, meaning a control was added and none removed
                // since.
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }
        /// <summary>
        /// Access to referenced panel 
        /// </summary>
        public PanelContainer ReferencedPanel
        {
            get => _child != null ? _child : null;
        }

        /// <summary>
        /// Overrided to propagate to our container the new Size
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChildControlResized(object sender, EventArgs e)
        {
            // Update size of our container
            if (_child != null)
            {
                this.Size = _child.Size;
            }
        }

        /// <summary>
        /// Control removed event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnControlRemoved(Object sender, ControlEventArgs e)
        {
            // Removing any control clears _child, even if it was not the current child.
            _child = null;
            e.Control.VisibleChanged -= OnChildControlVisibilityChanged;
            e.Control.Resize -= OnChildControlResized;
        }
        /// <summary>
        /// Overrided to propagate to our container the visiblity change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChildControlVisibilityChanged(object sender, EventArgs e)
        {
            // Update Visible state
            if (this.Controls.Count > 0)
            {
                if (_child != null)
                {
                    // The container mirrors its child's visibility. PanelContainer.SetVisibleCore
                    // sends a child's visibility change to this parent as well.
                    this.Visible = _child.Visible;
                }
            }
        }
        #region Layout management
        /// <summary>
        /// Overrided to Call function layout on its child if any
        /// </summary>
        public override void BuildLayout(String context)
        {
            // Call first available control if if any
            if (this.Controls.Count > 0)
            {
                // This uses Controls[0], which can differ from _child, the last added control.
                // base.BuildLayout is not called, so this container's own layout pass is skipped.
                PanelContainer control = (PanelContainer)this.Controls[0];
                if (control != null)
                {
                    control.BuildLayout(context);
                }
            }

        }

        /// <summary>
        /// Overrided to Call function destroy layout on its child if any
        /// </summary>
        public override void DestroyLayout()
        {
            // Call first available control if if any
            if (this.Controls.Count > 0)
            {
                PanelContainer control = (PanelContainer)this.Controls[0];
                if (control != null)
                {
                    control.DestroyLayout();
                }
            }
        }

        /// <summary>
        /// Overrided to Call function destroy layout on its child if any
        /// </summary>
        public override void Unload()
        {
            // Call first available control if any
            if (this.Controls.Count > 0)
            {
                PanelContainer control = (PanelContainer)this.Controls[0];
                if (control != null)
                {
                    // Only the first child's DestroyLayout runs: the child is its own screen's
                    // panel, which unloads it. base.Unload then unloads this container itself.
                    control.DestroyLayout();
                }
            }
            base.Unload();
        }

        #endregion


        #region Properties
        /// <summary>
        /// Dispose child and other components
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(Boolean disposing)
        {
            // Dispose container and all components
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Visual Studio designer code
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ReferencedPanelContainer
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new Padding(0);
            this.Name = "ReferencedPanelContainer";
            PSBackColor.AttributeName = "";
            PSBackColor.AttributeType = "";
            PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            PSVisible.AttributeName = "";
            PSVisible.AttributeType = "";
            PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            PSWidgetIdentifer.AttributeName = "";
            PSWidgetIdentifer.AttributeType = "";
            PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(100, 100);
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.OnControlAdded);
            this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.OnControlRemoved);

            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        /// <summary>
        /// Access to child panel
        /// </summary>
        private PanelContainer _child=null;
        /// <summary>
        /// Reference to our master panel
        /// </summary>
        private PSReferencedPanel referencedPanelProperty = new PSReferencedPanel();
        

        /// <summary>
        /// Name of the panel container owner
        /// </summary>
        private String uiOwnerName;

        /// <summary>
        /// Designer components
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Define PSReferencedPanel properties
        /// </summary>
        private const string PSREFERENCED_PANEL_PROPERTY_NAME = "PSReferencedPanelId";
    }
}
