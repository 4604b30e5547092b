/*
 * Sets the ShowAllLinks functional property of the function block editor panel to 1, through the
 * GUI manager of the system device brick found by path via the owner's kernel. Here the property
 * is set in BeforeRun, which returns false if any step throws. ExecuteFunction does nothing and
 * returns true.
 */
using System;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;

namespace FBEditorFunctions
{
	class Showalllinks : FunctionService
	{
		private readonly IDeviceBrick deviceBrick;
		const string _ServiceId = "Showalllinks";
		const string _functionalModelId = "Showalllinks";

		const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
		const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";

		const string PROPERTY_NAME_SHOW_ALL_LINKS = "ShowAllLinks";


		#region local attributes
		/// <summary>
		/// Starts false, but both methods set it to true first, so this initial value is never
		/// returned.
		/// </summary>
		private bool m_bResult = false;
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Initializes a new instance of the Showalllinks class.
		/// </summary>
		public Showalllinks(IArchitectureElement serviceOwner)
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

			try
			{
				var ep = this.deviceBrick.Kernel.ElementsProvider;
				var guiManager = ((DeviceBrick)ep.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH)).guiManager;
				guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_SHOW_ALL_LINKS, 1);
			}
			catch(Exception ex)
			{
				this.m_bResult = false;
			}
			
			return this.m_bResult;

		}

		protected override bool ExecuteFunction()
		{
			this.m_bResult = true;

			return this.m_bResult;
		}

		#endregion
	}
}
