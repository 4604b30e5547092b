///////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Description : This file includes messages exchanged between UI modules in 
/// order to communicate between panels.
/// </summary>
///////////////////////////////////////////////////////////////////////////////////
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// As a struct, each assignment copies all five fields, so editing a copy leaves the original
    /// unchanged.
    /// </summary>
    public struct HelpContext
    {
        public string FilePath;
        public int NavigationType; //identifies the type of navigation: Dynamic for auto link to content, or Chm for popping the complete chm file with no auto link.
        public string Context;     //the keyword that identifies the help context to display.
        public string MimeType;    //Identifies the HtmlHelpContext type, url, tooltip,...
        public string SelectedLanguageID;
    }
}
