/*
 * Runs an instance-data comparison as an input service. It reads the compare mode and project name
 * from the system device's extra-data parameters and passes them, with the caller's first
 * parameter, to the internal CompareCurrentInstanceData service. It keeps that service's boolean
 * answer. DecodeParameters resets the result before each run, ExecuteService fills it in, and
 * EncodeResult returns it as a string. When the compare mode is PROJECT_COMPARE, the service can
 * also enable and show the RemoveProjectCompare system function.
 */
using System;
using ParametersManager.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ParametersManager;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.System
{
    class CompareInstanceData : InputService
    {
        #region Services

        const string COMPARE_INSTANCE_SUB_SERVICE = "CompareCurrentInstanceData";

        #endregion

        private readonly SystemDeviceBrick systemDevice;
        private const string COMPARE_MODE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CompareMode";
        private const string COMPARE_PROJECT_NAME = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProjectCompareName";
        /// <summary>
        /// Shared by the three steps of one run. It stays false unless the sub-service answers with
        /// exactly one value.
        /// </summary>
        private bool result;

        public CompareInstanceData(DeviceBrick serviceOwner)
            : base("CompareInstanceData", serviceOwner)
        {
            this.systemDevice = serviceOwner as SystemDeviceBrick;
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            result = false;
            return parameters;
        }


        protected override object[] ExecuteService(object[] parameters)
        {
            try
            {
                // If an attribute is missing, its value stays empty and is passed on that way.
                string compareMode = string.Empty;
                string compareProjectName = string.Empty;

                IAttribute comparemodeAttr = systemDevice.extraDataParametersManager.GetAttribute(COMPARE_MODE);

                if (comparemodeAttr != null)
                {
                    compareMode = comparemodeAttr.AsString();
                }

                IAttribute compareProjName = systemDevice.extraDataParametersManager.GetAttribute(COMPARE_PROJECT_NAME);

                if (compareProjName != null)
                {
                    compareProjectName = compareProjName.AsString();
                }

                IServicesManager mgr = kernel.ServicesManager;

                // If the sub-service is not registered, nothing is compared and result stays
                // false.
                if (mgr.SynchronousServiceRegistered(COMPARE_INSTANCE_SUB_SERVICE))
                {
                    object[] serviceExResult;
                    int mode = 0;

                    // Slot 3 carries mode into the call, and mode is read back from this same
                    // array after the call, before the branch below uses it.
                    object[] pms = new object[] { parameters[0], compareMode, compareProjectName, mode };

                    serviceExResult = mgr.ExecuteInternalService(COMPARE_INSTANCE_SUB_SERVICE, pms);

                    if ((serviceExResult != null) && (serviceExResult.Length == 1))
                    {
                        // Casting the answer to bool throws if it has another type; the catch
                        // below then logs the error.
                        result = (bool)serviceExResult[0];
                    }

                    if (pms.Length >= 3)
                    {
                        mode = (int)pms[3];
                    }

                    // Mode 2 skips the function-state update. With mode 0, as initialised above,
                    // PROJECT_COMPARE enables RemoveProjectCompare and un-hides it; any other
                    // compare mode changes nothing.
                    if (!(mode == 2))
                    {
                        switch (compareMode)
                        {
                            case "PROJECT_COMPARE":
                                systemDevice.functionManager.ChangeFunctionState(
                                    "SystemFunctions",
                                    "RemoveProjectCompare",
                                    "Status.enabled",
                                    "true"
                                    );

                                systemDevice.functionManager.ChangeFunctionState(
                                    "SystemFunctions",
                                    "RemoveProjectCompare",
                                    "Status.hidden",
                                    "false"
                                    );

                                break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                systemDevice.Kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.logged, "Error occured while comparing dtm.\r\nMessage:" + ex.Message);
            }

            // The bool returned here is separate from the field that EncodeResult formats.
            return new object[] { result };
        }


        protected override object[] EncodeResult(object[] parameters)
        {
            // bool.ToString yields "True" or "False".
            return new object[] { result.ToString() };
        }

    }
}
