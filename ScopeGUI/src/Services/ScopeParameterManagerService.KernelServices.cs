using ArchitectureLayer.Architecture;

namespace ScopeGUI.Services
{
	public delegate ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService();

	public delegate object[] ServicesManagerExecuteInternalService( string serviceId, params object[] arguments );

	public partial class ScopeParameterManagerService
	{
		/// <summary>
		/// The kernel's internal services, where the parameters manager services are registered.
		/// </summary>
		private ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService()
		{
			return kernel.ServicesManager.ExecuteInternalService;
		}
	}
}
