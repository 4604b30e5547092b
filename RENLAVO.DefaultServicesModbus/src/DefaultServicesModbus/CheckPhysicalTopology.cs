/*
 * Default synchronous service registered under the id "CheckPhysicalTopology"; it ignores its
 * arguments and performs no check.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ArchitectureLayer.Architecture.Attributes;

namespace DefaultServicesModbus
{
	/// <summary>
	///   Service for the RP physical topology checking.
	/// </summary>
	[DefaultService( true)]
	internal class CheckPhysicalTopology : SynchronousService
	{
		private const string SERVICE_ID = "CheckPhysicalTopology";

		public CheckPhysicalTopology( IDeviceBrick serviceOwner)
			: base( SERVICE_ID, serviceOwner)
		{
		}
		/// <summary>
		/// Returns a one-element array holding true on every call, so element 0 always reports
		/// success.
		/// </summary>
		protected override object[] DoExecute( params object[] arguments)
		{
			return new object[] { true};
		}
	}
}
