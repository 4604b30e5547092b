using System;
using System.Collections.Generic;
using System.Data;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables
{
    /// <summary>
    /// Wraps a DataTable of items with id, parent id, one typed data column, name and rank. ItemId
    /// is the primary key.
    /// </summary>
    abstract class BaseDataTable
    {
        private const string _TABLE_NAME = "ExtPSGridGrouping_BaseTable";
        public const string _ITEMID_COLUMN = "ExtPSGridGrouping_ItemId";
        public const string _PARENTID_COLUMN = "ExtPSGridGrouping_ParentId";
        public const string _NAME_COLUMN = "ExtPSGridGrouping_Name";
        /// <summary>
        /// This column contains a hexadecimal string number that defined the alphebitic order 
        /// when equal to string comparison.
        /// X16 format will assure that we will alway be abble to have some rows inserted.
        /// </summary>
        public const string _RANK_COLUMN = "ExtPSGridGrouping_Rank";
        /// <summary>
        /// Sixteen hex digits keep a fixed width, so string order equals numeric order. For
        /// example, 9 becomes "0000000000000009" and 10 becomes "000000000000000A".
        /// </summary>
        private const string _RANK_FORMAT = "X16";
        // Items (leaf and nodes)
        private DataTable m_dataTable = new DataTable(_TABLE_NAME);
        private int m_iInternalColumnsCount = 0;
        /// <summary>
        /// Only ever incremented, so every rank given out is unique within this table.
        /// </summary>
        private ulong m_iCurrentRank = 0;

        #region Constructors/Destructors
        public BaseDataTable(string tableName, string dataColumn, Type dataType)
        {
            DataColumnName = dataColumn;
            m_dataTable.TableName = tableName;
            m_dataTable.Columns.Add(_ITEMID_COLUMN);
            m_dataTable.Columns.Add(_PARENTID_COLUMN);
            // extended data column to serialize
            m_dataTable.Columns.Add(dataColumn, dataType);
            // Item Nanme
            m_dataTable.Columns.Add(_NAME_COLUMN);
            // Items rank
            m_dataTable.Columns.Add(_RANK_COLUMN);
            // Internal Column#
            m_iInternalColumnsCount = m_dataTable.Columns.Count;
            // Primary Key
            m_dataTable.PrimaryKey = new DataColumn[] { m_dataTable.Columns[_ITEMID_COLUMN] };
        }

        #endregion

        #region Properties
        public int InternalColumnsCount
        {
            get
            {
                return m_iInternalColumnsCount;
            }
        }
        public string DataColumnName 
        {
            get; 
            private set; 
        }
        public DataTable InnerTable
        {
            get
            {
                return m_dataTable;
            }
        }
        #endregion
        #region public methods
        public bool ContainsRow(string itemId)
        {
            bool bResult = false;
            // This counts detached rows (empty parent) as present.
            bResult = m_dataTable.Rows.Contains(itemId);
            return bResult;
        }

        public DataRow FindRow(string itemId)
        {
            DataRow dataRow = null;
            dataRow = m_dataTable.Rows.Find(itemId);
            return dataRow;
        }

        /// Find all rows for which parentId is the parent of the DataRow.
        /// If no match is found, it result into a 0 RowDescriptor count
        public RowDescriptorCollection SelectRowFromParentId(string parentId)
        {
            // Linear scan over all rows. A null parentId matches rows whose parent cell holds no
            // string.
            RowDescriptorCollection  resultSelection = new RowDescriptorCollection() ;
            foreach (DataRow dataRow in m_dataTable.Rows)
            {
                string dataRowParentId = dataRow[_PARENTID_COLUMN] as string;
                if (dataRowParentId == parentId)
                {
                    resultSelection.Add(new RowDescriptor(dataRow[_ITEMID_COLUMN] as string));
                }
            }
            return resultSelection;
        }

        /// <summary>
        /// Adds a new row or updates an existing one. A rank is assigned only to new or detached
        /// rows, so an attached row keeps its place.
        /// </summary>
        public DataRow AddRow(string itemId,
                              string parentId,
                              string name)
        {
            bool bIsNewRow = false;
            DataRow dataRow = FindRow(itemId);
            if(dataRow == null)
            {
                dataRow = m_dataTable.NewRow();
                bIsNewRow = true;
            }
            if (dataRow != null)
            {
                if(bIsNewRow || string.IsNullOrEmpty(dataRow[_PARENTID_COLUMN] as string))
                {
                    // When row is detached, we remove Parent on it 
                    // So, if row is already present but detached (ie : has no parent)
                    // we have to update rank
                    dataRow[_RANK_COLUMN] = m_iCurrentRank.ToString(_RANK_FORMAT);
                    m_iCurrentRank++;
                }
                // ItemId;
                dataRow[_ITEMID_COLUMN] = itemId;
                // ParentId
                dataRow[_PARENTID_COLUMN] = parentId;
                // Name
                dataRow[_NAME_COLUMN] = name;
                if (bIsNewRow)
                {
                    m_dataTable.Rows.Add(dataRow);
                }
            }
            return dataRow;
        }
        public void RemoveRow(string itemId)
        {
            RemoveRow(itemId, false);
        }
        /// <summary>
        /// Without bForceRemove the row stays in the table with an empty parent. AddRow can then
        /// reattach it with a new rank.
        /// </summary>
        public void RemoveRow(string itemId, bool bForceRemove)
        {
            DataRow dataRow = FindRow(itemId);
            if (dataRow != null)
            {
                dataRow[_PARENTID_COLUMN] = string.Empty;
                if (bForceRemove)
                {
                    m_dataTable.Rows.Remove(dataRow);
                }
            }            
        }

        /// Build a list of RowDescriptors describing the DataTable
        public RowDescriptorCollection RowDescriptors
        {
            get
            {
                RowDescriptorCollection rowDescriptors = new RowDescriptorCollection();
                foreach (DataRow dataRow in m_dataTable.Rows)
                {
                    rowDescriptors.Add(new RowDescriptor(dataRow[_ITEMID_COLUMN] as string));
                }
                return rowDescriptors;
            }
        }
        #endregion
    }
}
