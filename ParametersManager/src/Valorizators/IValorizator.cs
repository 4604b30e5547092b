using ArchitectureLayer.Services;

namespace ParametersManager.Valorizators
{
	/// <summary>
	/// Builds the valorized elements from their descriptors.
	/// </summary>
	public interface IValorizator
	{
		IServicesManager ServicesManager { get; }
	}
}
