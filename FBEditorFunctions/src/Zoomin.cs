/*
 * Zooms in the function block editor panel by writing 1 to its ZoomInFB functional property,
 * through the GUI manager of the system device brick. ExecuteFunction resolves that brick by path
 * from the owner's kernel on each call. BeforeRun takes no action and returns true. Any exception
 * in the lookup, the DeviceBrick cast or the property write makes ExecuteFunction return false
 * instead of propagating.
 */
using System;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace FBEditorFunctions
{
	class Zoomin : FunctionService
	{
		private readonly IDeviceBrick deviceBrick;
		const string _ServiceId = "Zoomin";
		const string _functionalModelId = "Zoomin";

		const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

		const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";

		const string PROPERTY_NAME_ZOOM_IN = "ZoomInFB";

		#region local attributes
		private bool m_bResult = true;
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of the Zoomin class.
		/// </summary>
		public Zoomin(IArchitectureElement serviceOwner)
			:
			base(_ServiceId, _ServiceId, serviceOwner)
		{
			// attributes initialization
			this.deviceBrick = (IDeviceBrick)serviceOwner;
			// functionModelId is an inherited field, set here to the same text as the service id.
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
				guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_ZOOM_IN, 1);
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
