using System.Collections.Generic;
using System.ComponentModel;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor
{
    /// <summary>
    /// Describes the grid from its settings. In flat mode the grid's own table shows the leaf
    /// (parameter) rows. In hierarchized mode the grid shows the root row; the node rows and the
    /// leaf rows nest under the row whose item id is their parent id, through relations to the
    /// node and leaf tables of the engine. The leaf rows get the columns of the settings.
    /// </summary>
    sealed class PSGridDescriptor : BaseGridDescriptor
    {
        private readonly ExtPSGridGrouping m_grid;
        private readonly GridTableDescriptor m_nodeDescriptor;
        private readonly bool m_bHierarchized;
        private RecordFilterDescriptorCollection m_flatNodeFilters = new RecordFilterDescriptorCollection();

        /// <summary>
        /// Flat mode: the leaf rows are the grid's own records.
        /// </summary>
        public PSGridDescriptor(ExtPSGridGrouping grid, PSGridSetting gridSetting)
            : base(grid.TableDescriptor, gridSetting)
        {
            m_grid = grid;
            m_gridDescriptor.Name = LeafDataTable._TABLE_NAME;
            m_gridDescriptor.Relations.Clear();
        }

        /// <summary>
        /// Hierarchized mode: the root row holds the node and leaf tables.
        /// </summary>
        public PSGridDescriptor(ExtPSGridGrouping grid, PSGridSetting gridSetting, HierarchyLevelList hierarchyLevelList)
            : base(new GridTableDescriptor { Name = LeafDataTable._TABLE_NAME }, gridSetting)
        {
            m_grid = grid;
            m_bHierarchized = true;
            m_nodeDescriptor = new GridTableDescriptor { Name = NodeDataTable._TABLE_NAME };
            m_nodeDescriptor.Relations.Add(CreateRelation(m_nodeDescriptor));
            m_nodeDescriptor.Relations.Add(CreateRelation(m_gridDescriptor));

            GridTableDescriptor rootDescriptor = grid.TableDescriptor;
            rootDescriptor.Name = NodeDataTable._TABLE_NAME;
            rootDescriptor.Relations.Clear();
            rootDescriptor.Relations.Add(CreateRelation(m_nodeDescriptor));
            rootDescriptor.Relations.Add(CreateRelation(m_gridDescriptor));
        }

        private static RelationDescriptor CreateRelation(GridTableDescriptor childDescriptor)
        {
            return new RelationDescriptor
            {
                Name = childDescriptor.Name,
                ChildTableName = childDescriptor.Name,
                ChildTableDescriptor = childDescriptor,
                ParentKeyField = BaseDataTable._ITEMID_COLUMN,
                ChildKeyField = BaseDataTable._PARENTID_COLUMN
            };
        }

        #region Options and styles

        public override void SetTableOptions()
        {
            m_grid.TableOptions.ShowRowHeader = false;
            m_grid.TableOptions.ShowTableIndent = m_bHierarchized;
            m_grid.TableOptions.AllowSortColumns = true;
        }

        public override void SetTableStyles(PSGridSetting gridSetting)
        {
            m_grid.BackColor = gridSetting.GridBackColor;
            foreach (GridColumnDescriptor column in m_gridDescriptor.Columns)
            {
                column.Appearance.AnyRecordFieldCell.TextColor = gridSetting.DefaultTextColor;
            }
        }

        /// <summary>
        /// The header row is sized to the grid font, which only the flat grid shows.
        /// </summary>
        public void UpdateGridHeaderBarHeight()
        {
            if (!m_bHierarchized)
            {
                m_grid.TableControl.Model.RowHeights.ResizeToFit(GridRangeInfo.Rows(0, 0));
            }
        }

        /// <summary>
        /// Reloads the columns from the settings, keeps their widths and hides the hidden ones.
        /// The sort starts from the columns' SortOrder (1 first) when none is set yet.
        /// </summary>
        public override void UpdateDescriptor(PSGridSetting gridSetting, Dictionary<string, int> columnSizeDict)
        {
            m_gridSetting = gridSetting;
            LoadLeafColumns(m_gridDescriptor);
            SetColumnSize(columnSizeDict);
            SetTableStyles(gridSetting);
            List<string> hiddenColumns = new List<string>();
            foreach (ColumnSetting columnSetting in gridSetting.ColumnSettings)
            {
                if (columnSetting.Hidden)
                {
                    hiddenColumns.Add(columnSetting.Id);
                }
            }
            UpdateVisibleColumns(m_gridDescriptor.VisibleColumns, hiddenColumns.ToArray());

            if (m_gridDescriptor.SortedColumns.Count == 0)
            {
                List<ColumnSetting> sortedSettings = gridSetting.ColumnSettings.FindAll(column => column.SortOrder > 0 && column.AllowSort);
                sortedSettings.Sort((x, y) => x.SortOrder.CompareTo(y.SortOrder));
                foreach (ColumnSetting columnSetting in sortedSettings)
                {
                    m_gridDescriptor.SortedColumns.Add(columnSetting.Id, columnSetting.SortDirection);
                }
            }
        }

        #endregion

        #region Column sizes

        public override void ResizeAllColumns(int iGridClientWidth)
        {
            if (m_gridDescriptor.Columns.Count > 0)
            {
                string[] columnsIdToHide = CalculateColumnsWidth(m_gridDescriptor.Columns,
                    _GetColumnHeadersClientWidth(m_grid.TableOptions, iGridClientWidth));
                UpdateVisibleColumns(m_gridDescriptor.VisibleColumns, columnsIdToHide);
            }
        }

        /// <summary>
        /// Resizes the columns to the width left beside the vertical scroll bar when it shows.
        /// </summary>
        public void ResizeAllColumns(VScrollBarCustomDraw scrollBar)
        {
            int width = m_grid.ClientSize.Width;
            if (scrollBar != null && scrollBar.Visible)
            {
                width -= scrollBar.Width;
            }
            ResizeAllColumns(width);
        }

        public override void ResizeColumn(string columnId, int width)
        {
            GridColumnDescriptor column = m_gridDescriptor.Columns[columnId];
            if (column != null)
            {
                column.Width = width;
            }
        }

        public override Dictionary<string, int> GetColumnSize()
        {
            Dictionary<string, int> columnSizeDict = new Dictionary<string, int>();
            foreach (ColumnSetting columnSetting in m_gridSetting.ColumnSettings)
            {
                GridColumnDescriptor column = m_gridDescriptor.Columns[columnSetting.Id];
                if (column != null && column.Width >= 0)
                {
                    columnSizeDict[columnSetting.Id] = column.Width;
                }
            }
            return columnSizeDict;
        }

        public override void SetColumnSize(Dictionary<string, int> columnSizeDict)
        {
            if (columnSizeDict != null)
            {
                foreach (KeyValuePair<string, int> columnSize in columnSizeDict)
                {
                    ResizeColumn(columnSize.Key, columnSize.Value);
                }
            }
        }

        #endregion

        #region Sort, order and filters

        public override void SetSortedColumn(SortColumnDescriptorCollection sortedColumns)
        {
            m_gridDescriptor.SortedColumns = sortedColumns;
            foreach (SortColumnDescriptor sortColumn in sortedColumns)
            {
                // Values sort in natural order, so that "Param2" comes before "Param10".
                sortColumn.Comparer = new PSRecordComparer();
            }
        }

        public override SortColumnDescriptorCollection GetSortedColumn()
        {
            return m_gridDescriptor.SortedColumns;
        }

        /// <summary>
        /// Shows the given columns in the given order. The list may be the one GetColumnsOrder
        /// returned, so it is copied first.
        /// </summary>
        public override void SetColumnsOrder(GridVisibleColumnDescriptorCollection columnOrder)
        {
            List<string> names = new List<string>();
            foreach (GridVisibleColumnDescriptor column in columnOrder)
            {
                names.Add(column.Name);
            }
            m_gridDescriptor.VisibleColumns.Clear();
            foreach (string name in names)
            {
                m_gridDescriptor.VisibleColumns.Add(name);
            }
            m_grid.Refresh();
        }

        public override GridVisibleColumnDescriptorCollection GetColumnsOrder()
        {
            return m_gridDescriptor.VisibleColumns;
        }

        public override void SetRecordFilters(RecordFilterDescriptorCollection recordFilters)
        {
            m_gridDescriptor.RecordFilters = recordFilters;
            m_grid.Refresh();
        }

        public override RecordFilterDescriptorCollection GetRecordFilters()
        {
            return m_gridDescriptor.RecordFilters;
        }

        /// <summary>
        /// Filters of the node rows; the flat grid shows no node, so its filters change nothing.
        /// </summary>
        public override RecordFilterDescriptorCollection GetNodeRecordFilters()
        {
            return m_bHierarchized ? m_nodeDescriptor.RecordFilters : m_flatNodeFilters;
        }

        public override void SetNodeRecordFilters(RecordFilterDescriptorCollection recordFilters)
        {
            if (m_bHierarchized)
            {
                m_nodeDescriptor.RecordFilters = recordFilters;
                m_grid.Refresh();
            }
            else
            {
                m_flatNodeFilters = recordFilters;
            }
        }

        #endregion

        protected override void OnColumnLabelChanged(object sender, string strColumnId, string strNewLabel)
        {
            SetColumnHeader(strColumnId, strNewLabel);
        }
    }
}
