/*
 * Keeps the scroll position when a child gets focus, by returning the current display location
 * instead of scrolling to that child.
 */
using System.Windows.Forms;

namespace GUILibraryInterfaces.DialogBox
{
    public class TableLayoutPanelAdv : System.Windows.Forms.TableLayoutPanel
    {
        protected override System.Drawing.Point ScrollToControl(Control activeControl)
		{
			return this.DisplayRectangle.Location;
		}
    }
}
