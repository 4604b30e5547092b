/*
 * Stores the control-parameters XML passed as the first argument in the system device module's
 * parameter model, and keeps related state in step. When the "SetCurrentControlParameters" service
 * is registered it is invoked first, and the direct write below still follows. After a write, an
 * "OnParameterChanged" event is raised if the text differed. The device name parsed from the XML
 * is then copied into the DtmTag attribute that GetControlParameters reads back. The caller always
 * receives a single empty string, on success or on error.
 */
using System;

using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.ControlParametersServices
{
	/// <summary>
	/// Service to set control parameters.
	/// </summary>
	[DefaultServiceAttribute(true)]
	internal class SetControlParameters : InputService
	{
		#region ConstantsUT

		private const string ServiceId = "SetControlParameters";

		// Service Ids
		private const string SET_INSTANCE_SUB_SERVICE = "SetCurrentControlParameters";
		#endregion

		#region Constructor
		/// <summary>
		/// The constructor of the SetControlParameters service.
		/// </summary>
		/// <param name="serviceOwner"></param>
		public SetControlParameters(DeviceBrick serviceOwner)
			: base(ServiceId, serviceOwner)
		{
		}
		#endregion

		#region InputService Members

		/// <summary>
		/// Arguments pass through unchanged; parameters[0] must be the XML string.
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
			object[] returnedValue;
			try
			{
                if (servicesManager.SynchronousServiceRegistered(SET_INSTANCE_SUB_SERVICE))
				{
                   returnedValue = servicesManager.ExecuteInternalService(SET_INSTANCE_SUB_SERVICE, parameters);

                }

                // GetControlParameters reads this same attribute path in its fallback branch.
                string controlParametersAttributePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ControlParameters";
                string systemDeviceModuleFriendly = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

                if (kernel != null && kernel.DomainId != null)
                {
                    // When the domain id, the module or the attribute is missing, nothing is
                    // stored and the call still returns an empty string.
                    ParametersManagerBrick paraMana = kernel.ElementsProvider.GetElement(kernel.DomainId + systemDeviceModuleFriendly) as ParametersManagerBrick;
                    if (paraMana != null)
                    {
                        IAttribute msgRef = paraMana.GetElement(controlParametersAttributePath) as IAttribute;
                        if (msgRef != null)
                        {
                            // Compared before ChangeFrom, because after the write the attribute
                            // would equal the new text and no change could be seen.
                            bool isDifferentValues = (!(msgRef.AsString().Equals(parameters[0])));
                            // A first argument that is not a string gives null here, so the
                            // Contains below throws and the catch reports a warning.
                            string newConfig = parameters[0] as string;
                            // The match is ordinal and case-sensitive, so only the exact text
                            // Value='' (capital V) blocks the write, the event and the tag update.
                            if (!newConfig.Contains("Value=''"))
                            {
                                msgRef.ChangeFrom(this, newConfig);
                                // Send notification that some parameters changed
                                // especially the device name.

                                if (isDifferentValues)
                                {
                                    // Raised only when the text changed, so storing the same XML
                                    // twice raises the event once.
                                    kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged/>");
                                }

                                //update the extra data ParameterManager DtmTag attribute
                                UpdateDtmTagAttribute(paraMana, newConfig);
                            }
                        }
                    }
                }


                returnedValue = new object[] { "" };

                  
                
			}
			catch (Exception ex)
			{
				kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.WARNING, "Error occured while setting control parameters data.\r\nMessage:" + ex.Message);
				returnedValue = new object[] { "" };
			}

			return returnedValue;
		}


        /// <summary>
        /// Writes the parsed device name into DtmTag through ChangeFromString. An empty name or a
        /// missing attribute leaves DtmTag untouched.
        /// </summary>
        private void UpdateDtmTagAttribute(ParametersManagerBrick extraDataParametersManagerBrick, string controlParameters)
        {
            string extraDataParaManaFullPath = "MDL#Environment|CFG#ProjectInformation|ATB#DtmTag";
            IAttribute extraDataDtmTagAttribute = extraDataParametersManagerBrick.GetElement(extraDataParaManaFullPath) as IAttribute;

            // Get the device name string
            string deviceNameString = GetDeviceName(controlParameters);

            if (!string.IsNullOrEmpty(deviceNameString) && extraDataDtmTagAttribute != null)
            {
                // Set the Extra data ParameterManager Tag value
                extraDataDtmTagAttribute.ChangeFromString(this, deviceNameString);
            }
        }


        /// <summary>
        /// Same parsing as in GetControlParameters, also for double quotes. For "Parameter
        /// id="DeviceName" value="Pump"/&gt;", Split('=')[1] gives "\"Pump\"/&gt;". The quotes sit
        /// at 0 and 5, so Substring(1, 4) returns "Pump".
        /// </summary>
        private String GetDeviceName(string controlParameters)
        {
            string deviceNameString = "";
            foreach (string item in controlParameters.Split('<'))
            {
                if (item.Contains("DeviceName"))
                {
                    deviceNameString = item;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(deviceNameString))
            {
                deviceNameString = deviceNameString.Substring(deviceNameString.IndexOf("value", StringComparison.OrdinalIgnoreCase)).Split('=')[1];

                if (deviceNameString.Contains("'"))
                {
                    deviceNameString = deviceNameString.Substring(deviceNameString.IndexOf("'") + 1, deviceNameString.LastIndexOf("'") - 1);
                }
                else
                {
                    deviceNameString = deviceNameString.Substring(deviceNameString.IndexOf('"') + 1, deviceNameString.LastIndexOf('"') - 1);
                }

                // Names are capped at 16 characters, the same cut GetControlParameters applies to
                // the tag.
                if (deviceNameString.Length > 16)
                {
                    deviceNameString = deviceNameString.Substring(0, 16);
                }
            }
            return deviceNameString;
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
