using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;

namespace DependenciesEngine
{
	/// <summary>
	/// The "DependenciesEngine" port: loads groups of dependency rules over the attributes of the
	/// registered parameters managers, and runs a rule's actions when its condition holds after a
	/// watched attribute changed.
	/// </summary>
	public interface IDependenciesEngine : IFunctionalPort
	{
		void LoadDependencies(string dependenciesToLoad, bool enable);

		void LoadDependencies(string dependenciesToLoad, bool enable, string groupId);

		void LoadDependencies(string moduleId, string dependenciesFilePath, bool enable, string groupId);

		void LoadDependenciesFile(string dependenciesPath, bool enable);

		void RegisterAttributeProvider(IParametersManagerPort attributesProvider);

		void UnregisterAttributeProvider(IParametersManagerPort attributesProvider);

		void UnloadDependenciesFromGroup(string groupName);
	}
}
