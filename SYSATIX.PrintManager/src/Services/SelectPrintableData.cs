using RENLAVO.FM.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;


namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// Asynchronous service that opens the print selection dialog.
    /// </summary>
    public class SelectPrintableData : AsynchronousService
    {
        #region attributes

        /// <summary>
        /// Service identifier.
        /// </summary>
        public const string _ServiceId = "SelectPrintableData";

        /// <summary>
        /// The function id to use.
        /// </summary>
        public const string _FunctionModelId = "SelectPrintableData";

        /// <summary>
        /// The functions manager.
        /// </summary>
        private IFunctionsProvider functionsManager;

        #endregion

        #region constructor

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="serviceOwner"></param>
        public SelectPrintableData(IArchitectureElement serviceOwner)
            : base(SelectPrintableData._ServiceId, serviceOwner)
        {
        }

        #endregion

        #region public operations
        /// <summary>
        /// Set the functions manager.
        /// </summary>
        /// <param name="functionsManager">The functions manager.</param>
        public void SeFunctionsManager(IFunctionsProvider functionsManager)
        {
            // Null is accepted; OnRun then throws NullReferenceException.
            this.functionsManager = functionsManager;
        }
        #endregion

        #region AsynchronousService

        /// <summary>
        /// Manage the service processing preparation.
        /// </summary>
        /// <param name="arguments">Parameters of the process.</param>
        public override bool BeforeRun(params object[] arguments)
        {
            // No preparation is ever needed.
            return true;
        }

        /// <summary>
        /// Manage the service end processing.
        /// </summary>
        /// <param name="interupted">true if the process is cancelled.</param>
        /// <param name="arguments">Parameters of the process.</param>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // No postprocessing is ever needed.
            return new object[0];
        }

        /// <summary>
        /// Manage the service processing.
        /// </summary>
        /// <param name="arguments">Parameters of the process.</param>
        protected override void OnRun(params object[] arguments)
        {
            // Needs SeFunctionsManager to have been called; the brick does this in Initializing.
            // "PrintManagerScreen" must match the view that received the context manager there.
            functionsManager.DisplayComplexDialogBox("PrintManagerScreen", new object[0]);
        }
        #endregion
    }
}
