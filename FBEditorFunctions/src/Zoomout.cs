/*
 * Zooms out the function block editor panel. On execution the system device brick is fetched from
 * the kernel's elements provider and cast to DeviceBrick for its GUI manager, and the panel's
 * ZoomOutFB functional property is set to 1. ExecuteFunction catches every exception and reports
 * it only as false. BeforeRun ignores its arguments and returns true.
 */
using System;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace FBEditorFunctions
{
	class Zoomout : FunctionService
	{
		private readonly IDeviceBrick deviceBrick;
		const string _ServiceId = "Zoomout";
		const string _functionalModelId = "Zoomout";

		const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
		const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";

		const string PROPERTY_NAME_ZOOM_OUT = "ZoomOutFB";

		#region local attributes
		/// <summary>
		/// Holds the last result; both methods assign it before returning it, so the initial value
		/// is never observed.
		/// </summary>
		private bool m_bResult = true;
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of the Zoomout class.
		/// </summary>
		public Zoomout(IArchitectureElement serviceOwner)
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
				var ep = this.deviceBrick.Kernel.ElementsProvider;
				var guiManager = ((DeviceBrick)ep.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH)).guiManager;
				guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_ZOOM_OUT, 1);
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
