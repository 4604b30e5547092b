/*
 * Service that asks the owning device's GUI manager to hide the CompareValue column, which ends
 * the comparison view.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.Compare
{
    /// <summary>
    /// Hide Value Column
    /// </summary>
    internal class RemoveProjectCompare : SynchronousService
    {
        private const string SERVICE_ID = "RemoveProjectCompare_DTM";
        /// <summary>
        /// Stays null when the owner is not a SystemDeviceBrick, and DoExecute dereferences it
        /// without a check.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice = null;

        private const string _HIDE_COLUMN = "HideColumn";
        private const string _COLUMN_NAME = "CompareValue";
 
        public RemoveProjectCompare(IServiceOwner serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner as SystemDeviceBrick;
        }

        #region Helpers

        protected override object[] DoExecute(params object[] arguments)
        {
            bool bStatus = true;
          
            // Sends the HideColumn functional property with the column name as its value.
            systemDevice.guiManager.SetFunctionalProperty(_HIDE_COLUMN, _COLUMN_NAME);

            // Always reports true, because no outcome from the GUI call is inspected.
            return new object[] { bStatus };
        }

        #endregion Helpers
    }
}
