namespace RENLAVO.FM
{
	/// <summary>
	/// Settings of a message dialog box: its icon, its buttons, the button chosen by default and
	/// its title.
	/// </summary>
	public class MsgConf
	{
		public MsgIco iconType ;
		public MsgStyle buttonsList ;
		public MsgBt defaultResultButton ;
		public string title ;

		public MsgConf()
		{
		}

		public MsgConf(MsgIco myIconType, MsgStyle myButtonsList, MsgBt myDefaultResultButton, string myTitle)
		{
			iconType = myIconType ;
			buttonsList = myButtonsList ;
			defaultResultButton = myDefaultResultButton ;
			title = myTitle ;
		}
	}
}
