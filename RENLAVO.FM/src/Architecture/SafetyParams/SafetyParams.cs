namespace RENLAVO.FM.Architecture.SafetyParams
{
	/// <summary>
	/// What the generic safety dialog box shows: the kind of hazard, its context, the buttons,
	/// the authorization level, the message and its margin.
	/// </summary>
	public class SafetyParams
	{
		public readonly eSafetyType SafetyType ;
		public readonly string Context ;
		public readonly ePopupButtonType ButtonType ;
		public readonly string AuthorizationLevel ;
		public readonly string Content ;
		public readonly string Margin ;
		public readonly string Complement ;

		public SafetyParams(eSafetyType safetyType, string context, ePopupButtonType buttonType, string authorizationLevel, string content, string margin, string complement)
		{
			SafetyType = safetyType ;
			Context = context ;
			ButtonType = buttonType ;
			AuthorizationLevel = authorizationLevel ;
			Content = content ;
			Margin = margin ;
			Complement = complement ;
		}
	}
}
