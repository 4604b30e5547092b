using System.Collections.Generic;

namespace TeSysTTopologyPanel
{
    public class CompareResult : GUIDeviceLibrary.Compare.CompareResult
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initialiseur .
        /// </summary>
        public CompareResult()
        {
            InitializeComponent();
        }

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            ParametersManager.Architecture.IParametersManagerPort pmPort = null;
            foreach (ParametersManager.Architecture.ParametersManagerBrick brick in this.kernel.ElementsProvider.GetElements<ParametersManager.Architecture.ParametersManagerBrick>())
            {
                if (brick.parameterManagerPort.PMId.Equals("TeSysT#DEV#CONTROLLER#DeviceModule.CD.ParameterModel"))
                {
                    pmPort = brick.parameterManagerPort;
                }
            }

            this.SetDataSourcePM(pmPort, "DeviceParameters");
            this.SelectDisplayedData("ModbusSL_DownloadDevice");

            Dictionary<string, string> filter = new Dictionary<string, string> { { "IsDifferentFromValue", "True" } };
            this.SetFilterData(filter);
        }

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompareResult));
            this.SuspendLayout();
            // 
            // CompareResult
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CompareResult";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
