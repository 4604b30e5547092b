namespace RENLAVO.FM
{
	/// <summary>
	/// Icon of a message dialog box
	/// </summary>
	public enum MsgIco
	{
		Information,
		Question,
		Warning,
		Error
	}
}
