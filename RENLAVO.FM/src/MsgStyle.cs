namespace RENLAVO.FM
{
	/// <summary>
	/// Buttons of a message dialog box
	/// </summary>
	public enum MsgStyle
	{
		Ok = 1,
		OkCancel,
		YesNo
	}
}
