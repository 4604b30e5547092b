/*
 * Binds one scope channel to a device parameter. It reads the ParameterDeviceName and
 * ParameterPath attributes of a channel parameter and resolves them into a ChannelParameterInfo
 * from the root device model, using the IDeviceParameterService from the service manager. The
 * DeviceName and ParameterPath setters write changes straight back to those attributes. The
 * resolved info is refreshed only by ReloadParameterList or replaced through ChannelParamInfo, so
 * changing the name or path alone leaves it as it was.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ChannelInfo
    {
        private string channelName;
        private readonly IParameter channelParameter;
        private ChannelParameterInfo channelParamInfo;

        // ChannelId
        private StringAttribute modelChannelParameterDeviceName;
        private StringAttribute modelChannelParameterPath;

        private string parameterDeviceName;
        private string parameterPath;

        private readonly ScopeType scopeType;
        private readonly ServiceManager servicesManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelInfo"/> class.
        /// </summary>
        /// <param name="scopeType">Type of the scope.</param>
        /// <param name="channelParameter">The channel parameter.</param>
        /// <param name="servicesManager">The service manager.</param>
        public ChannelInfo(ScopeType scopeType, IParameter channelParameter, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;
            this.scopeType = scopeType;
            this.channelParameter = channelParameter;

            // Load data from model.
            LoadModel();
        }

        public string ChannelName
        {
            get { return channelName; }
        }

        public string DeviceName
        {
            get { return parameterDeviceName; }
            set
            {
                // Assigning the same string again skips the model write.
                if (parameterDeviceName != value)
                {
                    parameterDeviceName = value;

                    this.modelChannelParameterDeviceName.Value = this.parameterDeviceName;
                }
            }
        }

        public string ParameterPath
        {
            get { return parameterPath; }
            set
            {
                // As with DeviceName, only a changed path reaches the model attribute, and
                // channelParamInfo is not looked up again here.
                if (parameterPath != value)
                {
                    parameterPath = value;

                    this.modelChannelParameterPath.Value = this.parameterPath;
                }
            }
        }

        public ChannelParameterInfo ChannelParamInfo
        {
            get { return channelParamInfo; }
            set { channelParamInfo = value; }
        }

        /// <summary>
        /// Loads this instance from the model.
        /// </summary>
        private void LoadModel()
        {
            IDeviceParameterService deviceParameter = servicesManager.GetService<IDeviceParameterService>();

            this.channelName = this.channelParameter.Id;

            // Get attributes
            this.modelChannelParameterDeviceName = (StringAttribute)this.channelParameter.GetAttribute("ParameterDeviceName");
            this.modelChannelParameterPath = (StringAttribute)this.channelParameter.GetAttribute("ParameterPath");

            // Update fields.
            this.parameterDeviceName = this.modelChannelParameterDeviceName.Value;
            this.parameterPath = this.modelChannelParameterPath.Value;

            // Must run after the two fields are filled, because the lookup uses the device name
            // and path read just above.
            this.channelParamInfo = (ChannelParameterInfo)Utility.GetParameterInfoFromDeviceModel<ChannelParameterInfo>(
                deviceParameter.RootDeviceModel, this.scopeType, this.parameterDeviceName, this.parameterPath) ;
        }

        /// <summary>
        /// Looks the parameter info up again with the given scope type and the current device name
        /// and path; the scopeType field set at construction stays unchanged.
        /// </summary>
        internal void ReloadParameterList(ScopeType scopeType)
        {
            IDeviceParameterService deviceParameter = servicesManager.GetService<IDeviceParameterService>();

            channelParamInfo = (ChannelParameterInfo)Utility.GetParameterInfoFromDeviceModel<ChannelParameterInfo>(
                deviceParameter.RootDeviceModel, scopeType, parameterDeviceName, parameterPath);
        }
    }
}
