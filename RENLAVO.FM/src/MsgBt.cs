namespace RENLAVO.FM
{
	/// <summary>
	/// A button of a message dialog box. The names are those the host answers ("buttonYes" gives
	/// Yes).
	/// </summary>
	public enum MsgBt
	{
		None,
		Yes,
		No,
		Ok,
		Cancel
	}
}
