using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Cette classe constitue le service par defaut permettant de demander une
	/// mise ajour de l'état de la topologie en relation avec la topologie
	/// physique constatée.
	/// </summary>
	[DefaultService( true)]
	public class DeepIdentifyService : SynchronousService
	{
		/// <summary>
		/// Identifier under which the framework finds and runs this service.
		/// </summary>
		private const string SERVICE_ID = "UpdateTopologyFromPhysical";
		public DeepIdentifyService( IDeviceBrick serviceOwner)
			: base( SERVICE_ID, serviceOwner)
		{
		}
		/// <summary>
		/// Returns a single true without touching the device, so any caller asking for a topology
		/// update always sees success.
		/// </summary>
		protected override object[] DoExecute( params object[] arguments)
		{
			return new object[] { true};
		}
	}
}
