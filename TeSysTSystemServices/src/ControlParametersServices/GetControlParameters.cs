/*
 * Builds the control-parameters XML that goes back to the caller, with the device name taken from
 * the system device's DtmTag attribute. ExecuteService first fills a built-in template with that
 * name. If the "GetCurrentControlParameters" service is registered, the call is handed to it and
 * its result is returned. Otherwise the XML stored in the system device module's parameter model
 * is read, its placeholder is filled with a device name, and that XML or the template is returned.
 * Any exception is reported as a warning and yields a single empty string.
 */
using System;

using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.Device;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;

namespace TeSysTSystemServices.ControlParametersServices
{
	/// <summary>
	/// Service to get control parameters.
	/// </summary>
	[DefaultServiceAttribute(true)]
	internal class GetControlParameters : InputService
	{
		#region ConstantsUT

		private const string ServiceId = "GetControlParameters";
		/// <summary>
		/// Null when the owner is not a SystemDeviceBrick; ExecuteService then fills the template's
		/// placeholders with an empty string instead of a tag.
		/// </summary>
		private SystemDeviceBrick systemDevice;

		// Service Ids
		private const string GET_INSTANCE_SUB_SERVICE = "GetCurrentControlParameters";
		#endregion

		#region Constructor
		/// <summary>
		/// The constructor of the GetControlParameters service.
		/// </summary>
		/// <param name="serviceOwner"></param>
		public GetControlParameters(DeviceBrick serviceOwner)
			: base(ServiceId, serviceOwner)
		{
			//get the System device
			systemDevice = serviceOwner as SystemDeviceBrick;
		}
		#endregion

		#region InputService Members

		/// <summary>
		/// Arguments pass through unchanged, so ExecuteService and the sub-service receive exactly
		/// what the caller sent.
		/// </summary>
		protected override object[] DecodeParameters(object[] parameters)
		{
			return parameters;
		}

		/// <summary>
		/// Service execution.
		/// </summary>
		protected override object[] ExecuteService(object[] parameters)
		{
			//extract parameter data
            IServicesManager servicesManager = kernel.ServicesManager;
            // Set on every path: the sub-service result, the fallback XML or template, or an empty
            // string from the catch.
            object[] returnedValue;
            // The three {0} placeholders (DeviceName, AddressMode and EtherNetMode) all take the
            // one argument later passed to string.Format.
            string XMLControlParameters = "<?xml version='1.0' encoding='UTF-8'?><CetControlParameters xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'  xsi:noNamespaceSchemaLocation='CetControlParameter.xsd'><ParameterGroup  id='EthernetParameters' lockedForChanges='true'> <Parameter id='IPAddress' lockedForChanges='true' value=''/><Parameter id='GatewayAddress' lockedForChanges='true' value=''/><Parameter id='Subnet' lockedForChanges='true' value=''/><Parameter id='DHCPEnabled' lockedForChanges='true' value='false'/><Parameter id='DeviceName' lockedForChanges='true' value='{0}'/><Parameter id='AddressMode' lockedForChanges='true' value='{0}'/><Parameter id='EtherNetMode' lockedForChanges='true' value='{0}'/></ParameterGroup></CetControlParameters>";
            try
            {
                // Set the device tag as min length between the 16 first character of the tag or the tag
                string extraDataParaManaFullPath = "MDL#Environment|CFG#ProjectInformation|ATB#DtmTag";

                if (systemDevice != null)
                {
                    // Read through the device's extra-data parameters manager; the fallback branch
                    // below reads the same path through the module it looks up by domain id.
                    IAttribute extraDataDtmTagAttribute = systemDevice.extraDataParametersManager.GetAttribute(extraDataParaManaFullPath);

                    if (extraDataDtmTagAttribute!=null)
                    {
                        // Tags longer than 16 characters keep only their first 16, so the
                        // 18-character "ABCDEFGHIJKLMNOPQR" becomes "ABCDEFGHIJKLMNOP". Shorter or
                        // empty tags pass through unchanged, and a null tag formats as an empty
                        // value.
                        int subStringLength = 16;
                        string devicename = extraDataDtmTagAttribute.AsString();

                        if (!string.IsNullOrEmpty(devicename) && devicename.Length > subStringLength)
                        {
                            devicename = devicename.Remove(subStringLength);
                        }
                        // Format the string with the dynamic tag name
                        XMLControlParameters = string.Format(XMLControlParameters, devicename);
                    }
                }
                else
                {
                    // Format the string with the dynamic tag name
                    XMLControlParameters = string.Format(XMLControlParameters, "");
                }

                // A registered sub-service takes over completely: its result is returned as is,
                // and the template built above is not used.
                if(servicesManager.SynchronousServiceRegistered(GET_INSTANCE_SUB_SERVICE))
                {
                    returnedValue = servicesManager.ExecuteInternalService(GET_INSTANCE_SUB_SERVICE, parameters);
                }
                else // support for R11
                {
                    // SetControlParameters writes this same attribute path, so this branch returns
                    // whatever XML was last stored there.
                    string controlParametersAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ControlParameters";
                    string systemDeviceModuleFriendly = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

                    if (kernel != null && kernel.DomainId != null)
                    {
                        // The parameter model is found by the kernel's domain id followed by the
                        // fixed module suffix. When the model, the attribute or its value is
                        // missing, the template from above is returned.
                        ParametersManagerBrick paraMana = kernel.ElementsProvider.GetElement(kernel.DomainId + systemDeviceModuleFriendly) as ParametersManagerBrick;
                        if (paraMana != null)
                        {
                            IAttribute msgRef = paraMana.GetElement(controlParametersAttributePath) as IAttribute;
                            if (msgRef != null)
                            {
                                string val = msgRef.AsString();
                                if (!string.IsNullOrEmpty(val))
                                {
                                    XMLControlParameters = val;
                                    // This name, embedded in the stored XML, is used only when the
                                    // DtmTag attribute below is empty.
                                    string datatag = GetDeviceName(XMLControlParameters);
                                    // A missing DtmTag attribute makes this line throw, and the
                                    // catch turns that into an empty-string result.
                                    string deviceName = ((IAttribute)paraMana.GetElement(extraDataParaManaFullPath)).AsString();
                                    // A non-empty DtmTag wins over the embedded name and is used
                                    // without the 16-character cut that GetDeviceName applies.
                                    if (deviceName!="")
                                    {
                                        datatag = deviceName;
                                    }
                                    // Format the string with the dynamic tag name
                                    XMLControlParameters = string.Format(XMLControlParameters, datatag);
                                }
                            }
                        }
                    }
                    returnedValue = new object[] { XMLControlParameters };
                }
            }
            catch (Exception ex)
            {
                // Errors are reported as warnings rather than rethrown.
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.WARNING, "Error occured while getting control parameters data.\r\nMessage:" + ex.Message);
                returnedValue = new object[] { "" };
            }

            return returnedValue;
		}

        /// <summary>
        /// Takes the first '&lt;'-separated fragment that mentions DeviceName, keeps the text after
        /// "value=", and strips the quotes. For "Parameter id='DeviceName' value='Motor1'/&gt;",
        /// Split('=')[1] gives "'Motor1'/&gt;". The quotes sit at 0 and 7, so Substring(1, 6)
        /// returns "Motor1". If no fragment matches, the result is an empty string.
        /// </summary>
        private string GetDeviceName(string controlParameters)
        {
            string devicenamestr = "";
            foreach (string item in controlParameters.Split('<'))
            {
                if (item.Contains("DeviceName"))
                {
                    devicenamestr = item;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(devicenamestr))
            {
                devicenamestr = devicenamestr.Substring(devicenamestr.IndexOf("value", StringComparison.OrdinalIgnoreCase)).Split('=')[1];
                if (devicenamestr.Contains("'"))
                {
                    devicenamestr = devicenamestr.Substring(devicenamestr.IndexOf("'") + 1, devicenamestr.LastIndexOf("'") - 1);
                }
                else
                {
                    devicenamestr = devicenamestr.Substring(devicenamestr.IndexOf('"') + 1, devicenamestr.LastIndexOf('"') - 1);
                }

                if (devicenamestr.Length > 16)
                {
                    devicenamestr = devicenamestr.Substring(0, 16);
                }
            }
            return devicenamestr;
        }

		/// <summary>
		/// The result array goes back to the caller unchanged.
		/// </summary>
		protected override object[] EncodeResult(object[] parameters)
		{
			return parameters;
		}

		#endregion
	}
}
