/*
 * Zooms the function block editor panel to 200 percent by setting its Zoom200 functional property
 * to 1, via the GUI manager of the system device brick. The service and functional model id is the
 * literal "200%", not the class name. ExecuteFunction does the work and reports false on any
 * exception, while BeforeRun only returns true.
 */
using System;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace FBEditorFunctions
{
	class TwoHundredPerc : FunctionService
	{
		private readonly IDeviceBrick deviceBrick;
		/// <summary>
		/// The same string is passed to the base constructor as both of its first two arguments.
		/// </summary>
		const string _ServiceId = "200%";
		const string _functionalModelId = "200%";

		const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
		const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";

		const string PROPERTY_NAME_ZOOM_200 = "Zoom200";

		#region local attributes
		private bool m_bResult = true;
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of the TwoHundredPerc class.
		/// </summary>
		public TwoHundredPerc(IArchitectureElement serviceOwner)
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
				guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_ZOOM_200, 1);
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
