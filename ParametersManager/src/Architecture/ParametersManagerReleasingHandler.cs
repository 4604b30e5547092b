namespace ParametersManager.Architecture
{
	/// <summary>
	/// Tells that a parameters manager is being released.
	/// </summary>
	public delegate void ParametersManagerReleasingHandler(IParametersManagerPort sender);
}
