/*
 * Opens the complex dialog box whose function model id is EditTopologyDialog, using the function
 * manager of the owning system device, whenever the function runs.
 */
namespace RENLAVO.SysDev.System
{
    using ArchitectureLayer.Architecture;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Device;

    /// <summary>
    /// This service opens an edit topology panel.
    /// </summary>
    public class EditTopologyService : FunctionService
    {
        public const string _FunctionModelId = "EditTopologyDialog";

        public const string _ServiceId = "EditTopologyDialogService";

        #region Members
        private readonly SystemDeviceBrick systemDeviceBrick; 
        #endregion Members

        #region Constructor
        public EditTopologyService(IArchitectureElement serviceOwner)
            : base(_FunctionModelId, _ServiceId, serviceOwner)
        {
            // The cast throws InvalidCastException for any owner that is not a SystemDeviceBrick.
            this.systemDeviceBrick = (SystemDeviceBrick)serviceOwner;
        }
        #endregion Constructor

        #region Methods
        protected override bool ExecuteFunction()
        {
            systemDeviceBrick.functionManager.DisplayComplexDialogBox(_FunctionModelId); 
            return true;
        } 
        #endregion Methods
    }
}
