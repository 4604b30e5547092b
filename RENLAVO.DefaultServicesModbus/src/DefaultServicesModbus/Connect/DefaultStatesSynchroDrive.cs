/*
 * Default service "StatesSynchro" that runs the DefaultGroupSynchro polling loop on every
 * "ModbusSL_StatesSynchro" model group under the owner's sub-devices.
 */
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;

namespace DefaultServicesModbus.Connect
{
	[DefaultService(true)]
	public class DefaultStatesSynchroDrive : DefaultGroupSynchro
	{
		private const string TO_SYNCHRONIZE_GROUP = "ModbusSL_StatesSynchro";
		private const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";

		#region Protected ArchitectureLayer.Service

		/// <summary>
		/// Read by BeforeRun for each model of each sub-device.
		/// </summary>
		protected override string GetGroupToUpdate()
		{
			return TO_SYNCHRONIZE_GROUP;
		}

		#endregion Protected ArchitectureLayer.Service

		public DefaultStatesSynchroDrive(IDeviceBrick serviceOwner) 
			: base( STATES_SYNCHRO_SERVICE_ID, serviceOwner)
		{
		}
	}
}
