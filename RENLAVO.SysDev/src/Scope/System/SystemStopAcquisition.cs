using System;
using System.Diagnostics;
using RENLAVO.SysDev.Properties;
using any = System.Object;

using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Scope.ScopeInterface;

namespace RENLAVO.SysDev.Scope.System
{
	#region SystemStopAcquisition

	/// <summary>
	///		Stops Scope acquisition
	/// </summary>
	/// <SumUp>
	/// 
	/// stops the acquisition
	/// 
	/// </SumUp>
	/// <DoXml>
	/// 
	///   <!-- Stop Acquisition Service -->
	///   <Service ID="SystemStopAcquisition" xlink:label="SystemStopAcquisition" Name="Trigger">
	///      <Authorization Type="READ_ONLY"/>
	///      <Paragraph xml:space="preserve">
	///Stop scope acquisition
	///      </Paragraph>
	///   </Service>
	/// 
	/// </DoXml>
	/// 
	[DefaultService(true)]
	public class SystemStopAcquisition : SynchronousService
	{
		protected const string SERVICE_ID = "SystemStopAcquisition";
		protected const string SUB_DEVICE_SERVICE_ID = "DeviceStopAcquisition";

		public ScopeInterfaceAttributes ScopeInterfaceAttrs { get { return this.scopeInterfaceAttrs; } }

		protected readonly DeviceBrick deviceBrick = null;
		private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
		protected bool bInitialized = false;

		public SystemStopAcquisition(IServiceOwner serviceOwner)
			: base(SERVICE_ID, serviceOwner)
		{
			this.deviceBrick = (DeviceBrick)serviceOwner;
			Debug.Assert(this.deviceBrick != null);
		}

		/// <summary>
		/// The state always ends as STOPPED, whatever the sub-devices report. Only the returned
		/// result carries the failure.
		/// </summary>
		protected override any[] DoExecute(params any[] arguments)
		{
			Debug.Assert(arguments != null);
			Debug.Assert(arguments.Length == 1);
			if (this.bInitialized == false)
			{
				this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
				Debug.Assert(this.scopeInterfaceAttrs != null);
				bInitialized = true;
			}

			any[] result = null;

			bool ok = false;

			//first call sub devices to stop the acquisition
			foreach (IDeviceBrick deviceBrick in this.deviceBrick.SubDevices.Values)
			{
				// Only the last sub-device result survives the loop. With no sub-devices the
				// result is null and an error is returned.
				result = CallDeviceStopAcquisitionOnSubDevice(deviceBrick, arguments);
				ok = (bool)result[0];
				if (ok == false)
					break; // the for loop
			}
			if (result != null)
			{
				if ((bool)result[0])
				{
					// if the acquisition has been stopped now: we have done our job: go to the stopped state
					this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");
				}
				else
				{
					this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");
				}
			}
			else // if there is none result, then something went wrong
			{
				this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");

				string errorMessage = string.Format(Resources.SCOPE_SYSTEM_SERVICE_STOP_ACQUISITION, this.deviceBrick.SlotId, this.deviceBrick.DeviceId);
				result = new any[] { false, errorMessage };
			}

			return result;
		}
		#region public static CallDeviceStopAcquisitionOnSubDevice
		/// <summary>
		/// Stops the children before the device itself. Unlike start, the device's own stop still
		/// runs after a child failure, so as much of the tree as possible is stopped.
		/// </summary>
		public static any[] CallDeviceStopAcquisitionOnSubDevice(IDeviceBrick deviceBrick, any[] arguments)
		{
			any[] result = null;

			bool ok = false;
			any[] symbolsSubResults = null;
			foreach (IDeviceBrick subDeviceBrick in deviceBrick.SubDevices.Values)
			{
				symbolsSubResults = CallDeviceStopAcquisitionOnSubDevice(subDeviceBrick, arguments);
				ok = (bool)symbolsSubResults[0];
				if ((ok == false) && (result == null))
				{
					// return false with a diagnostic message as soon as possible (i.e. top-down)
					result = symbolsSubResults;
					break; // the for loop
				}
			}
			if (deviceBrick.ScopeSupported)
			{
				symbolsSubResults = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
				if (symbolsSubResults != null)
				{
					if (symbolsSubResults.Length < 2) // at least two parameters expected!
					{
						Debug.Fail("SystemStopAcquisition: unknown return 1");
						string errorMessage = string.Format(Resources.SCOPE_SYSTEM_SERVICE_STOP_ACQUISITION, deviceBrick.SlotId, deviceBrick.DeviceId);
						result = new any[] { false, errorMessage };
					}
					else
					{
						if (result == null)
						{
							result = symbolsSubResults;
						}
						else
						{
							// An earlier child failure is kept. Only an ok result is replaced by
							// the device's own result.
							if ((bool)result[0])
							{
								// keeps the less ok symbol result
								result = symbolsSubResults;
							}
						}
					}
				}
				else
				{
					Debug.Fail("SystemStopAcquisition: unknown return 2");
					string errorMessage = string.Format(Resources.SCOPE_SYSTEM_SERVICE_STOP_ACQUISITION, deviceBrick.SlotId, deviceBrick.DeviceId);
					result = new any[] { false, errorMessage };
				}
			}
			else
			{
				// A device without scope support passes on the last child result. A leaf without
				// support reports success with an empty message.
				if (symbolsSubResults != null)
				{
					result = symbolsSubResults;
				}
				else
				{
					result = new any[] { true, string.Empty };
				}
			}
			return result;
		}
		#endregion
	}
	#endregion
}
