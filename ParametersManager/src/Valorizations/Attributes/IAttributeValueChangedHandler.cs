namespace ParametersManager.Valorizations.Attributes
{
	/// <summary>
	/// Tells that the value of an attribute changed; sender is who changed it.
	/// </summary>
	public delegate void IAttributeValueChangedHandler(object sender, IAttribute attribute);
}
