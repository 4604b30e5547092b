/*
 * Default synchronous service registered as "CheckPhysicalReference"; it ignores its arguments and
 * performs no check.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ArchitectureLayer.Architecture.Attributes;

namespace DefaultServicesModbus.Identification
{
	/// <summary>
	///   Service for the product physical reference checking.
	/// </summary>
	[DefaultService( true)]
	internal class CheckPhysicalReference : SynchronousService
	{
		private const string SERVICE_ID = "CheckPhysicalReference";

		public CheckPhysicalReference( IDeviceBrick serviceOwner)
			: base( SERVICE_ID, serviceOwner)
		{
		}
		/// <summary>
		/// Returns a one-element array holding true, so element 0 reports success on every call.
		/// </summary>
		protected override object[] DoExecute( params object[] arguments)
		{
			return new object[] { true};
		}
	}
}
