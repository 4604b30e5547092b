/*
 * Synchronous service "RemoveProjectCompare_DTM" that asks the owning system device's GUI manager
 * to hide the "CompareValue" column through the "HideColumn" functional property.
 */
using ArchitectureLayer.Services;

namespace TeSysUSystemServices.Compare
{
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Architecture.Attributes;
    
    using RENLAVO.SysDev.System;
    using RENLAVO.SysDev.Architecture;


    class RemoveProjectCompare : SynchronousService
    {
        #region constants

        /// <summary>
        /// Service ID
        /// </summary>
        private const string SERVICE_ID = "RemoveProjectCompare_DTM";

        
        /// <summary>
        /// Functional property used to hide a column
        /// </summary>
        private const string _HIDE_COLUMN = "HideColumn";
        

        private const string _COLUMN_NAME = "CompareValue";

        #endregion




        #region variables definition

        /// <summary>
        /// System device owning the service
        /// </summary>
        private SystemDeviceBrick systemDevice;


        #endregion 

        #region constructor

        public RemoveProjectCompare(IServiceOwner serviceOwner) : base(SERVICE_ID, serviceOwner)
	    {
            // The owner must be a SystemDeviceBrick; any other owner leaves systemDevice null, and
            // DoExecute dereferences it.
            this.systemDevice = (serviceOwner as SystemDeviceBrick);
        }


        #endregion


        #region	methods

        protected override object[] DoExecute(params object[] arguments)
        {
            bool actionCompleted = true;

            // Hide column Compare
            this.systemDevice.guiManager.SetFunctionalProperty(_HIDE_COLUMN, _COLUMN_NAME);

            // Reports completion as a single true value; actionCompleted is never changed, so the
            // result does not reflect what SetFunctionalProperty did.
            return new object[] { actionCompleted };
        }

 #endregion
    }
}
