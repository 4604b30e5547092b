using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// A row of the grid (a parameter) or a node (a group or configuration), named by its path.
    /// </summary>
    public class RowDescriptor
    {
        public RowDescriptor(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    public class RowDescriptorCollection : List<RowDescriptor>
    {
    }
}
