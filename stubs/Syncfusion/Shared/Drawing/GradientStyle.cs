// Stand-in for the Syncfusion drawing library: the direction of a BrushInfo gradient.
namespace Syncfusion.Drawing
{
    public enum GradientStyle
    {
        None,
        Vertical,
        Horizontal,
        ForwardDiagonal,
        BackwardDiagonal
    }
}
