namespace RENLAVO.FM.Architecture.SafetyParams
{
	/// <summary>
	/// Defines the types of buttons to display a view
	/// </summary>
	public enum ePopupButtonType
	{
		OkCancel = 0,
		AltF_Cancel = 1,
		Ok = 2
	}
}
