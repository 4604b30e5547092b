// Stand-in for the Syncfusion shared library: the Office 2007 colour schemes of buttons and scroll bars.
namespace Syncfusion.Windows.Forms
{
    public enum Office2007ColorScheme
    {
        Blue,
        Silver,
        Black,
        Managed
    }
}
