// Stand-in for the Syncfusion grid library: the visual styles a grid draws its headers with.
namespace Syncfusion.Windows.Forms
{
    public enum GridVisualStyles
    {
        SystemTheme,
        Office2003,
        Office2007Blue,
        Office2007Silver,
        Office2007Black,
        Office2007,
        Metro
    }
}
