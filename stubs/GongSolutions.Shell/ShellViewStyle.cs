// Stand-in for the GongSolutions.Shell library (no package serves it): how a ShellView lays out its items.
namespace GongSolutions.Shell
{
    public enum ShellViewStyle
    {
        List
    }
}
