/*
 * Passes a connect request from the owning device brick on to the system device brick of the same
 * kernel. The constructor keeps the owner as an IDeviceBrick. ExecuteFunction builds the system
 * device path from the kernel's domain id and asks that brick's function manager to run "Connect"
 * on it. Any exception turns the result into false.
 */
namespace ConnectFunctions
{
	using ArchitectureLayer.Architecture;
	using ArchitectureLayer.Services;
	using RENLAVO.SysDev.Architecture;
	using RENLAVO.SysDev.Device;
	using System;

	// Connect service realization.
	internal class ConnectToDevice : FunctionService
	{
		#region Fields

		// Service name.
		private const string _ServiceId = "ConnectToDevice";
		// Functional model id.
		private const string _functionalModelId = "ConnectToDevice";
		// SystemDeviceModule.DD.SystemDevice path, after the domain (TeSysT or TeSysU).
		private const string SYSTEMDEVICE_PATH = "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

		// Device brick parent.
		private readonly IDeviceBrick deviceBrick;

		// Function result.
		private bool m_bResult;

		#endregion

		#region CreationDestruction

		// Constructor.
		public ConnectToDevice(IArchitectureElement serviceOwner) : base(_ServiceId, _functionalModelId, serviceOwner)
		{
			// The cast throws InvalidCastException when the owner is not an IDeviceBrick, so
			// construction fails early.
			deviceBrick = (IDeviceBrick)serviceOwner;
			functionModelId = _functionalModelId;
		}

		#endregion

		#region Functions

		// Method BeforeRun overriden.
		public override bool BeforeRun(params object[] arguments)
		{
			m_bResult = true;
			return m_bResult;
		}

		// Service realization.
		protected override bool ExecuteFunction()
		{
			// Resetting to true keeps a failure from an earlier run from carrying over.
			m_bResult = true;

			try
			{
				// A domain id "D" gives the path
				// "D#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice". If no brick is found
				// and null comes back, the next line throws and the catch reports false.
				SystemDeviceBrick brick = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(deviceBrick.Kernel.DomainId + SYSTEMDEVICE_PATH);
				brick.functionManager.ExecuteFunctionId("Connect", brick);
			}
			catch (Exception)    // Catch exceptions.
			{
				// The exception is swallowed, so callers only see the false result.
				m_bResult = false;
			}

			return m_bResult;
		}

		#endregion
	}
}
