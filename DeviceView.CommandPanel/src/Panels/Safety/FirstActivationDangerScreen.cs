using System.IO;
using DeviceView.CommandPanel.Properties;

namespace DeviceView.CommandPanel.Panels.Safety
{
    /// <summary>
    /// The danger warning a command panel shows before its first activation
    /// ("DeviceView.CommandPanel.FirstActivationDangerScreen"): the text of the file the panel hands
    /// in, or its own resource text when it is handed none (the system device's connect check), and OK,
    /// which the panel takes as the user's choice 1, or Cancel.
    /// </summary>
    public class FirstActivationDangerScreen : WarningScreenBase
    {
        private readonly string resourceText;

        public FirstActivationDangerScreen()
        {
            new System.ComponentModel.ComponentResourceManager(typeof(FirstActivationDangerScreen)).ApplyResources(WarningTextRichTextBox, "warningTextRichTextBox");
            resourceText = WarningTextRichTextBox.Text;
            Title = Resources.COMMAND_PANEL_TITLE_DIALOGBOX;
            DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.OkCancel;
        }

        /// <summary>The first item is the full path of the danger text file; without it the resource text is shown.</summary>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            string textFilePath = (userData != null && userData.Length > 0) ? userData[0] as string : null;
            WarningTextRichTextBox.Text = (textFilePath != null && File.Exists(textFilePath)) ? File.ReadAllText(textFilePath) : resourceText;
        }
    }
}
