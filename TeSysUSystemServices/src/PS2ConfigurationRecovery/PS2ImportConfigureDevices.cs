/*
 * Copies register values into the parameter configuration of each sub device. For every sub device
 * of the owner, it walks the parameters of configuration "conf1" in model "DeviceParameters". It
 * sets the Value attribute of each parameter that has a numeric mbAddress, taking the value that
 * PS2RegisterInfoManager.Instance returns for that address. The reply is a single bool, which
 * turns false on a null sub device or on any exception.
 */
namespace TesysUSystemServices.PS2ConfigurationRecovery
{
    using System;
    using ArchitectureLayer.Services;
    using RENLAVO.FM.Architecture;
    using RENLAVO.SysDev.Architecture;
    using DependenciesEngine;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Model;

    /// <summary>
    /// Import Service of a PowerSuite 2 configuration into the device parameters.
    /// </summary>
    public class PS2ImportConfigureDevices : SynchronousService
    {
        private const string MODBUS_ADRESS = "mbAddress";

        private const string DEVICE_PARAMETER_MODEL = "DeviceParameters";

        private const string CONF = "conf1";
        private readonly IDeviceBrick systemDevice;

        /// <summary>
        /// Initializes a new instance of the <see cref="PS2ImportConfigureDevices"/> class.
        /// </summary>
        /// <param name="serviceOwner">SystemDevice Owner the service.</param>
        public PS2ImportConfigureDevices(IDeviceBrick serviceOwner) 
            : base("PS2ImportConfigureDevices", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }
        
        /// <summary>
        /// Process to execute
        /// </summary>
        /// <param name="arguments">List of arguments.</param>
        /// <returns>
        /// true if succeed, false if fail.
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool success = true;
            
            IDeviceBrick subDevice = null;

            try
            {
                foreach (IDeviceBrick subDev in this.systemDevice.SubDevices.Values)
                {
                    subDevice = subDev;

                    // A null entry stops the whole import, and sub devices handled before it keep
                    // their new values.
                    if (subDevice == null)
                    {
                        success = false;
                        break;
                    }
                    
                    IModel deviceConfigurationModel = subDevice.ParametersManager.GetModel(DEVICE_PARAMETER_MODEL);
                    IConfiguration configuration = deviceConfigurationModel.GetConfiguration(CONF);

                    foreach (ParametersManager.Valorizations.Parameters.IParameter parameter in configuration.GetParameters())
                    {
                        ParametersManager.Valorizations.Attributes.IAttribute modbusAddressAttribute = parameter.GetAttribute(MODBUS_ADRESS);
                        
                        ushort modbusAddress;

                        // Example: an mbAddress of "3005" parses to 3005 and is used. "abc", "-1"
                        // or "70000" fail ushort.TryParse, so that parameter is skipped; so is any
                        // parameter whose id contains a dot.
                        if (modbusAddressAttribute != null
                            && ushort.TryParse(modbusAddressAttribute.AsString(), out modbusAddress)
                            && !(parameter.Id.ToString().Contains("."))) // Don't import parameters with same ids
                        {
                            parameter.GetAttribute("Value").ChangeFrom(
                                this,
                                PS2RegisterInfoManager.Instance.GetPS2RegisterValue(modbusAddress));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception thrown while reading models or writing values ends the import with
                // false, and values already written stay in place.
                success = false;
            }

            return new object[] { success };
        }

        /// <summary>
        /// Looks up the function manager brick by its element id and casts its engine with as, so
        /// the result is null if the engine has another type.
        /// </summary>
        private DependenciesEngine GetDependenciesEngine()
        {
            var _FMB = this.systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>("TeSysU#FunctionModule#FunctionModule.DD.UserFunctions");
            return _FMB.dependenciesEngine as DependenciesEngine;
        }
    }
}
