/*
 * Supplies the base loop with the group name, so it refreshes "ModbusSL_ParametersSynchro" one
 * parameter per step on every brick below the owner.
 */
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;

namespace DefaultServicesModbus.Connect
{
	[DefaultService(true)]
	public class DefaultParametersSynchroDrive : DefaultGroupSynchro
	{
		/// <summary>
		/// Model group whose parameters are refreshed cyclically.
		/// </summary>
		private const string TO_SYNCHRONIZE_GROUP = "ModbusSL_ParametersSynchro";
		/// <summary>
		/// Passed to the base constructor as this service's identifier.
		/// </summary>
		private const string PARAMETERS_SYNCHRO_SERVICE_ID = "ParametersSynchro";

		#region Protected ArchitectureLayer.Service

		/// <summary>
		/// Selects which group the base loop monitors.
		/// </summary>
		protected override string GetGroupToUpdate()
		{
			return TO_SYNCHRONIZE_GROUP;
		}

		#endregion Protected ArchitectureLayer.Service

		/// <summary>
		/// The owner's subdevices are scanned recursively but its own models are not, so parameters
		/// held directly by the owner are never refreshed.
		/// </summary>
		public DefaultParametersSynchroDrive(IDeviceBrick serviceOwner) 
			: base( PARAMETERS_SYNCHRO_SERVICE_ID, serviceOwner)
		{
		}
	}
}
