/*
 * Requests the toolbox of the function block editor panel. ExecuteFunction resolves the system
 * device brick from the kernel's elements provider and writes 1 to that panel's ToolBoxFB property
 * through the brick's GUI manager. BeforeRun ignores its arguments and returns true, so only
 * ExecuteFunction reports the outcome, returning false when any step throws.
 */
using System;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace FBEditorFunctions
{
	class Toolbox : FunctionService
	{
		private readonly IDeviceBrick deviceBrick;
		const string _ServiceId = "Toolbox";
		const string _functionalModelId = "Toolbox";

		const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
		const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";

		const string PROPERTY_NAME_TOOLBOX = "ToolBoxFB";

		#region local attributes
		private bool m_bResult = true;
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of the Toolbox class.
		/// </summary>
		public Toolbox(IArchitectureElement serviceOwner)
			:
			base(_ServiceId, _ServiceId, serviceOwner)
		{
			// attributes initialization
			this.deviceBrick = (IDeviceBrick)serviceOwner;
			this.functionModelId = _functionalModelId;
		}
		#endregion

		#region Public methods

		public override bool BeforeRun(params object[] arguments)
		{
			this.m_bResult = true;

			return this.m_bResult;
		}

		protected override bool ExecuteFunction()
		{
			this.m_bResult = true;
			try
			{
				// The lookup happens on each run rather than in the constructor.
				var ep = this.deviceBrick.Kernel.ElementsProvider;
				var guiManager = ((DeviceBrick)ep.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH)).guiManager;
				guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_TOOLBOX, 1);
			}
			catch(Exception ex)
			{
				this.m_bResult = false;
			}
			return this.m_bResult;
		}

		#endregion
	}
}
