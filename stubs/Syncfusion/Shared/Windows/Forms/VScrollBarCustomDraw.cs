// Stand-in for the Syncfusion shared library: the vertical scroll bar that grids add to themselves when
// their rows don't fit.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class VScrollBarCustomDraw : VScrollBar
    {
    }
}
