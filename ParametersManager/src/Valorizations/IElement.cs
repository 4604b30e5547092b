namespace ParametersManager.Valorizations
{
	/// <summary>
	/// A node of a valorized model: the model, its configurations, groups, parameters and
	/// attributes, each found by a path of "TYPE#id" nodes.
	/// </summary>
	public interface IElement
	{
		string Id { get; }

		string Path { get; }

		string PMId { get; }

		IElement Parent { get; }

		bool IsRootUpdated { get; }

		IElement GetChild(string childPath);
	}
}
