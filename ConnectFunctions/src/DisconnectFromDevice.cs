/*
 * Mirrors the connect service but asks the kernel's system device brick to run its "Disconnect"
 * function. The owner is cast to IDeviceBrick once, at construction. Each ExecuteFunction call
 * resolves the brick again through the elements provider, using the kernel's domain id plus a
 * fixed suffix. Exceptions are caught and reported as false.
 */
namespace ConnectFunctions
{
	using ArchitectureLayer.Architecture;
	using ArchitectureLayer.Services;
	using RENLAVO.SysDev.Architecture;
	using RENLAVO.SysDev.Device;
	using System;

	// DisconnectFromDevice service realization.
	internal class DisconnectFromDevice : FunctionService
	{
		#region Fields

		// Service name.
		private const string _ServiceId = "DisconnectFromDevice";
		// Functional model id.
		private const string _functionalModelId = "DisconnectFromDevice";
		// SystemDeviceModule.DD.SystemDevice path, after the domain (TeSysT or TeSysU).
		private const string SYSTEMDEVICE_PATH = "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

		// Device brick parent.
		private readonly IDeviceBrick deviceBrick;

		// Function result.
		private bool m_bResult;

		#endregion

		#region CreationDestruction

		// Constructor.
		public DisconnectFromDevice(IArchitectureElement serviceOwner) : base(_ServiceId, _functionalModelId, serviceOwner)
		{
			// The owner must implement IDeviceBrick, otherwise the constructor throws
			// InvalidCastException.
			deviceBrick = (IDeviceBrick)serviceOwner;
			functionModelId = _functionalModelId;
		}

		#endregion

		#region Functions

		// Method BeforeRun overriden.
		public override bool BeforeRun(params object[] arguments)
		{
			// BeforeRun ignores its arguments and never blocks the run.
			m_bResult = true;

			return m_bResult;
		}

		// Service realization.
		protected override bool ExecuteFunction()
		{
			// The result starts at true on each run, so only an exception in this call can make it
			// false.
			m_bResult = true;

			try
			{
				// The lookup happens on every call rather than once. A missing element that comes
				// back as null makes the next line throw, which the catch reports as false.
				SystemDeviceBrick brick = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(deviceBrick.Kernel.DomainId + SYSTEMDEVICE_PATH);
				brick.functionManager.ExecuteFunctionId("Disconnect", brick);
			}
			catch (Exception)    // Catch exceptions.
			{
				// Errors from both the lookup and the "Disconnect" call end up here.
				m_bResult = false;
			}

			return m_bResult;
		}

		#endregion
	}
}
