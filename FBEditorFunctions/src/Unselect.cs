/*
 * Clears the selection in the function block editor panel. ExecuteFunction gets the system device
 * brick from the owner's kernel by path and sets the panel's UnselectFB functional property to 1
 * through its GUI manager. A missing element, a failed cast to DeviceBrick or an error from the
 * property call is caught and turned into a false result. BeforeRun always returns true.
 */
using System;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace FBEditorFunctions
{
	class Unselect : FunctionService
	{
		private readonly IDeviceBrick deviceBrick;
		const string _ServiceId = "Unselect";
		const string _functionalModelId = "Unselect";

		const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
		const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";

		const string PROPERTY_NAME_UNSELECT = "UnselectFB";

		#region local attributes
		private bool m_bResult = true;
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of the Unselect class.
		/// </summary>
		public Unselect(IArchitectureElement serviceOwner)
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
			// Reset first so that a failure on an earlier run does not carry over into this
			// result.
			this.m_bResult = true;

			try
			{
				var ep = this.deviceBrick.Kernel.ElementsProvider;
				var guiManager = ((DeviceBrick)ep.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH)).guiManager;
				guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_UNSELECT, 1);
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
