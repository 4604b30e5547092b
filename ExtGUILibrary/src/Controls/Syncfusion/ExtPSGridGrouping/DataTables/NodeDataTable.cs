using System.Data;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables
{
    /// <summary> 
    ///  Store the grid node data 
    /// </summary>
    internal sealed class NodeDataTable : BaseDataTable
    {
        #region Define the column name
        /// <summary>
        /// Definition for the table Name
        /// </summary>
        public const string _TABLE_NAME = "ExtPSGridGrouping_NodeTable";

        /// <summary>
        /// Definition for the data column of node object 
        /// </summary>
        public const string _NODEELEM_COLUMN = "ExtPSGridGrouping_NodeElement";

        #endregion

        #region Initialize the NodeDataTable

        /// <summary>
        /// The base table is built with one column of type NodeElement, so every row in this table
        /// maps a key to one node object.
        /// </summary>
        public NodeDataTable()
            : base(NodeDataTable._TABLE_NAME, NodeDataTable._NODEELEM_COLUMN, typeof(NodeElement))
        {
        }

        #endregion

        /// <summary>
        /// Release the object in cache
        /// </summary>
        public void Release()
        {
            // First release all node elements
            foreach (DataRow eachRow in this.InnerTable.Rows)
            {
                // Rows whose node column holds null or another type are skipped; only NodeElement
                // values are released before the table is cleared.
                NodeElement ne = eachRow[NodeDataTable._NODEELEM_COLUMN] as NodeElement;

                if (ne != null)
                {
                    ne.Release();
                }
            }

            // Remove all rows
            this.InnerTable.Clear();
        }


        /// <summary>
        /// Get current node of cell
        /// </summary>
        /// <param name="cellIdentity"></param>
        /// <param name="additionalTable"></param>
        /// <returns>if the node element has been found, return it;
        /// otherwise null</returns>
        public NodeElement GetNode(GridTableCellStyleInfoIdentity cellIdentity, NodeDataTable additionalTable)
        {
            // Find out the related node of current cellIdentity
            NodeElement retNode = null;
            bool findIt = false;
            // A cell belongs to this table only when its parent table descriptor carries the same
            // name as the inner table; otherwise the optional additional table is tried by name.
            if (cellIdentity.DisplayElement.ParentTableDescriptor.Name == this.InnerTable.TableName)
            {
                findIt = true;
            }
            else
            {
                if (additionalTable != null)
                {
                    if (cellIdentity.DisplayElement.ParentTableDescriptor.Name == additionalTable.InnerTable.TableName)
                    {
                        findIt = true;
                    }
                }
            }

            if (findIt == true)
            {
                // Only record-level caption cells resolve to a node; every other cell type returns
                // null even when the table matches.
                if (cellIdentity.TableCellType == GridTableCellType.ResultCaptionCell || cellIdentity.TableCellType == GridTableCellType.SummaryCaptionCell)
                {
                    // The first primary key of the record is used as the lookup key; a record with
                    // no primary keys searches with an empty string.
                    Record rd = Element.GetRecord(cellIdentity.DisplayElement);
                    string primaryValue = string.Empty;
                    if (rd.PrimaryKeys.Length > 0)
                    {
                        primaryValue = rd.PrimaryKeys[0].ToString();
                    }

                    DataRow eachRow = FindRow(primaryValue);
                    // The additional table is searched only when this table has no row for the
                    // key, so a key present in both tables resolves to this table's node.
                    if (eachRow == null && additionalTable != null)
                    {
                        // Find in the related table control
                        eachRow = additionalTable.FindRow(primaryValue);
                    }

                    if (eachRow != null)
                    {
                        retNode = eachRow[NodeDataTable._NODEELEM_COLUMN] as NodeElement;
                    }
                }
            }

            return retNode;
        }
    }
}
