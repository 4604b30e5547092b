// Stand-in for the Silver.UI toolbox (a modified copy that no package serves): how a tab shows its items.
namespace Silver.UI
{
    public enum ViewMode
    {
        /// <summary>Items as icons of the toolbox's SmallItemSize, with their caption beside them when one stands per row.</summary>
        SmallIcon
    }
}
