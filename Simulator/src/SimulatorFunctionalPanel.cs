/*
 * Hosts one model viewer that fills the panel and shows the models from the parameters-manager
 * ports the brick hands in. SetPropertyValue stores the shared port list or marks it as changed.
 * BuildLayout loads all models only when the list is set and marked changed, and a change that
 * arrives while the panel is displayed rebuilds at once. DestroyLayout and Unload clear that state
 * and release the loaded models.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using GUILibraryInterfaces.FunctionalPanel;

using ArchitectureLayer.Services;

using ParametersManager.Architecture;

namespace Simulator
{
    internal class SimulatorFunctionalPanel : FunctionalPanel
    {
        private ModelViewerControl.ModelViewerControl modelViewerControl = null;
        /// <summary>
        /// Starts true, so the first BuildLayout that has a port list loads the models.
        /// </summary>
        private bool bParametersManagerPortsHasChanged = true;
        /// <summary>
        /// True from BuildLayout until DestroyLayout; it decides whether a change notice reloads
        /// right away.
        /// </summary>
        private bool isDisplayed = false;

        private List<IParametersManagerPort> parametersManagerPorts = null;

        #region constructor
        public SimulatorFunctionalPanel()
        {
            InitializeComponent();

            modelViewerControl.Initialize( null );
        }
        #endregion

        #region private methods

        /// <summary>
        /// Indique que le ParametersManagerPorts de l'ensemble des briques ont changer
        /// </summary>
        private void ParametersManagerPortsHasChanged()
        {
            bParametersManagerPortsHasChanged = true;
            if ( isDisplayed )
            {
                BuildLayout( null );
            }
        }

        #endregion

        #region public methods

        public override void BuildLayout( string context )
        {
            base.BuildLayout( context );

            isDisplayed = true;

            // With no list yet, nothing loads and the flag stays set, so a BuildLayout after the
            // list arrives still loads.
            if( parametersManagerPorts != null 
                && bParametersManagerPortsHasChanged )
            {
                // Charge les modèles contenus dans les parameters managers ports
                modelViewerControl.LoadAllPM( parametersManagerPorts );
                bParametersManagerPortsHasChanged = false;
            } 
        }

        public override void SetPropertyValue( string propertyName, object propertyValue )
        {
            switch( propertyName )
            {
                case "ParametersManagerPorts":
                    // Keeps the sender's list object, so refills made to it in place show up on
                    // the next reload.
                    parametersManagerPorts = ( List<IParametersManagerPort> )propertyValue;
                    break;
                case "ParametersManagerPortsHasChanged":
                    ParametersManagerPortsHasChanged();
                    break;
                default:
                    base.SetPropertyValue( propertyName, propertyValue );
                    break;
            }
        }

        public override void DestroyLayout()
        {
            base.DestroyLayout();

            isDisplayed = false;
        }

        public override void Unload()
        {
            if( modelViewerControl != null )
            {
                modelViewerControl.ReleaseAllPM();
            }

            parametersManagerPorts = null;

            base.Unload();
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.modelViewerControl = new ModelViewerControl.ModelViewerControl();
            this.SuspendLayout();
            // 
            // modelViewerControl
            // 
            this.modelViewerControl.Dock = DockStyle.Fill;
            this.modelViewerControl.Location = new System.Drawing.Point( 0, 0 );
            this.modelViewerControl.Margin = new System.Windows.Forms.Padding( 4, 4, 4, 4 );
            this.modelViewerControl.Name = "modelViewerControl";
            this.modelViewerControl.Size = new System.Drawing.Size( 1165, 622 );
            this.modelViewerControl.TabIndex = 0;
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // SimulatorFunctionalPanel
            // 
            this.AutoScaleDimensions = new SizeF( 8F, 16F );
            this.Controls.Add( this.modelViewerControl );
            this.Name = "SimulatorFunctionalPanel";
            this.Size = new Size( 1165, 622 );
            this.ResumeLayout( false );

        }
        #endregion
    }
}
