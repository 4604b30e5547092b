using System.Drawing;

namespace GUIManager.Interfaces.GUIProvider
{
    /// <summary>
    /// Prepares the panel of a view id before its screen is shown.
    /// </summary>
    public interface IGUIProvider
    {
        bool RegisterViewToDisplay(string panelId);

        bool RegisterViewToDisplay(string panelId, out Size controlSize);
    }
}
