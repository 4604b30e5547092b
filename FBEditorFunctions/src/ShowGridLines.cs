/*
 * Asks the function block editor panel to show its grid lines. ExecuteFunction looks up the system
 * device brick through the owner's kernel and sets that panel's ShowGridLines functional property
 * to 1 through the brick's GUI manager. BeforeRun does no work and reports success.
 * ExecuteFunction reports false if the lookup, the cast or the property call throws.
 */
using System;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace FBEditorFunctions
{
	class ShowGridLines : FunctionService
	{
		private readonly IDeviceBrick deviceBrick;
		/// <summary>
		/// The id is spelled "ShowGridlines" with a lowercase l, unlike the class name and the
		/// property name.
		/// </summary>
		const string _ServiceId = "ShowGridlines";
		const string _functionalModelId = "ShowGridlines";

		const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
		const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";

		const string PROPERTY_NAME_SHOW_GRID_LINES = "ShowGridLines";

		#region local attributes
		private bool m_bResult = true;
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of the ShowGridLines class.
		/// </summary>
		public ShowGridLines(IArchitectureElement serviceOwner)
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
				// The element is fetched by path on every run, and the cast to DeviceBrick is what
				// exposes guiManager.
				var guiManager = ((DeviceBrick)ep.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH)).guiManager;
				guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_SHOW_GRID_LINES, 1);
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
