namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// A PrintableDataGroup object is a PrintableDataElement element that corresponds to a node of the printable set tree.
    /// </summary>
    public class PrintableDataGroup : PrintableDataElement
    {
#region constructors

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="myId">The id of the printable data.</param>
        /// <param name="myTitleId">The id of the title of the printable data.</param>
        /// <param name="myOwner">the owner of this node.</param>
        public PrintableDataGroup(string myId, string myTitleId, PrintableDataSet myOwner)
            : base(myId, myTitleId, myOwner)
        {
        }

#endregion   // constructors
    }
}
