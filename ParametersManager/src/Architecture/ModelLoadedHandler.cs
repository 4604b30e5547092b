using ParametersManager.Valorizations.Model;

namespace ParametersManager.Architecture
{
	/// <summary>
	/// Tells that a model was loaded and valorized.
	/// </summary>
	public delegate void ModelLoadedHandler(IParametersManagerPort sender, IModel model);
}
