/*
 * Returns the Modbus TCP channel description as an XML string, chosen by the controller's PC
 * parameter. Each execution first looks up the Value attribute of parameter PC in configuration
 * conf1 of the controller's DeviceParameters model. That lookup is cached once it succeeds. Then,
 * only when the topology is initialized and at least one scanner file exists in the protocols
 * folder, the value picks the fast file, the slow file or an empty channel list. In every other
 * case, the single returned element is an empty string.
 */
using System;
using System.IO;
using System.Reflection;
using ArchitectureLayer.Services;
using CommonTools.IO;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace TeSysTSystemServices.src.ProcessChannels
{
    public class TeSysTGetModbusTCPChannels : GetModbusTCPChannels
    {
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLLER";
        private const string VAR_DEVICEPARAMETERS = "DeviceParameters";
        private const string CONFIGURATION1 = "conf1";
        private const string VAR_VALUE = "Value";
        private const string PARAM_PC = "PC";
        private const string FAST_STATIC = "FAST_STATIC";
        private const string SLOW_STATIC = "SLOW_STATIC";
        private const string NONE = "NONE";
        /// <summary>
        /// Supplies the binary folder under which the protocols subfolder and its scanner XML files
        /// are expected.
        /// </summary>
        private IFilesManager filesManager;
        private readonly SystemDeviceBrick systemDevice;
        /// <summary>
        /// Cached by GetParamPCValueAtt. It stays null until the whole lookup chain resolves, so
        /// the lookup is retried on each execution until it succeeds.
        /// </summary>
        private IAttribute paramPCValueAttr;
     
        public TeSysTGetModbusTCPChannels(IServiceOwner serviceOwner) : base(serviceOwner)
        {

            filesManager = new FilesManager("TeSysT");
            systemDevice = (SystemDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] returns = new object[1];

            string result = string.Empty;
            GetParamPCValueAtt();
            string dirName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            bool isTopoInitialized = systemDevice.IsTopologyInitialized;
            if (isTopoInitialized)
            {
                bool doFileExists1 = File.Exists(filesManager.BinFolderAbsolutePath.ToString() + @"\protocols\ModbusTCPChannelsFastIOScanner.xml");
                bool doFileExists2 = File.Exists(filesManager.BinFolderAbsolutePath.ToString() + @"\protocols\ModbusTCPChannelsSlowIOScanner.xml");
                // Either file being present is enough to continue, but each branch below reads its
                // own file without checking that file again.
                if (doFileExists1 || doFileExists2)
                {
                    if (paramPCValueAttr != null)
                    {
                        // The comparisons are exact and case-sensitive. A value other than
                        // FAST_STATIC, SLOW_STATIC or NONE leaves result as an empty string.
                        if (paramPCValueAttr.AsString().Equals(FAST_STATIC))
                        {
                            result = File.ReadAllText(filesManager.BinFolderAbsolutePath.ToString() + @"\protocols\ModbusTCPChannelsFastIOScanner.xml");
                        }
                        else if (paramPCValueAttr.AsString().Equals(SLOW_STATIC))
                        {
                            result = File.ReadAllText(filesManager.BinFolderAbsolutePath.ToString() + @"\protocols\ModbusTCPChannelsSlowIOScanner.xml");
                        }
                        else if (paramPCValueAttr.AsString().Equals(NONE))
                        {
                            // NONE yields a root element with a schema reference and no channels,
                            // not an empty string.
                            result = @"<ModbusTCPChannels xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:noNamespaceSchemaLocation=""..\data\Schemas\DtmFmk\TechnoKernel\TechnoKernel\ModbusTCPChannels.xsd"" />";
                        }
                    }
                    else
                    {
                        // When the PC attribute could not be found, the fast scanner file is used
                        // by default.
                        result = File.ReadAllText(filesManager.BinFolderAbsolutePath.ToString() + @"\protocols\ModbusTCPChannelsFastIOScanner.xml");
                    }
                }
            }

            returns[0] = result;

            return returns;
        }

        /// <summary>
        /// This method get parameter attribute value
        /// </summary> 
        private void GetParamPCValueAtt()
        {
            if (paramPCValueAttr == null)
            {
                // This local shadows the systemDevice field for the rest of the block.
                var systemDevice = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

                if (systemDevice != null)
                {
                    IDeviceBrick controller = null;

                    if (systemDevice.SubDevices.ContainsKey(CONTROLLER_SUBDEVICEKEY))
                    {
                        controller = systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY];
                    }

                    // The type test also rejects null, so the cast below always succeeds.
                    if (controller != null && controller is DeviceBrick)
                    {
                        var parametersManagers = (controller as DeviceBrick).parametersManager;

                        if (parametersManagers != null)
                        {
                            var deviceParametersModel = parametersManagers.GetModel(VAR_DEVICEPARAMETERS);
                            if (deviceParametersModel != null)
                            {
                                var deviceConfig = deviceParametersModel.GetConfiguration(CONFIGURATION1);
                                if (deviceConfig != null)
                                {
                                    var parameterOfParametersConfig = deviceConfig.GetParameter(PARAM_PC);
                                    if (parameterOfParametersConfig != null)
                                    {
                                        paramPCValueAttr = parameterOfParametersConfig.GetAttribute(VAR_VALUE);
                                    }
                                }
                            }                            
                        }
                    }
                }
            }
        }
    }
}
