/*
 * Shared base for grid descriptors that apply a PSGridSetting to a Syncfusion GridTableDescriptor.
 * The constructor subscribes OnColumnLabelChanged to the LabelChanged event of every column
 * setting. Release or the finalizer unsubscribes it from the settings present at that time.
 * LoadLeafColumns builds the descriptor columns, CalculateColumnsWidth sizes them for a client
 * width and returns the ids to hide, and UpdateVisibleColumns removes those ids from the visible
 * list and restores the others. Layout, sorting, ordering and filter operations are left abstract
 * for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor
{
    abstract class BaseGridDescriptor
          : IGridDescriptor
    {
        #region Fields
        protected GridTableDescriptor m_gridDescriptor
                                = null;
        protected PSGridSetting m_gridSetting
                                = null;
        #endregion

        #region Constructors/Destructors
        /// <summary>
        /// Handlers are attached here, so gridSetting must already hold its column settings when
        /// the descriptor is built; a null gridSetting skips subscription.
        /// </summary>
        public BaseGridDescriptor(GridTableDescriptor gridDescriptor,
                                  PSGridSetting gridSetting)
        {
            m_gridDescriptor = gridDescriptor;
            m_gridSetting = gridSetting;
            AddEventHandlers();
        }
        ~BaseGridDescriptor()
        {
            RemoveEventHandlers();
        }
        #endregion

        #region Interface IGridDescriptor
        /// <summary>
        /// Default for descriptors without node-level filters: this returns null, and the setter
        /// below ignores its input.
        /// </summary>
        public virtual RecordFilterDescriptorCollection GetNodeRecordFilters()
        {
            return null;
        }
        public virtual void SetNodeRecordFilters(RecordFilterDescriptorCollection recordFilters)
        {}
        public abstract void ResizeAllColumns(int iGridClientWidth);
        public abstract void ResizeColumn(string columnId, int width);
        /// <summary>
        /// Every column descriptor whose Name equals columnId gets the new header; an unknown id
        /// changes nothing.
        /// </summary>
        public void SetColumnHeader(string columnId, string columnHeader)
        {
            foreach (GridColumnDescriptor colDesc in m_gridDescriptor.Columns)
            {
                if (colDesc.Name.Equals(columnId))
                {
                    colDesc.HeaderText = columnHeader;
                }
            }
        }
        public abstract void SetTableOptions();
        public abstract void SetTableStyles(PSGridSetting gridSetting);
        public abstract void UpdateDescriptor(PSGridSetting gridSetting, Dictionary<string, int> columnSizeDict);
        public abstract void SetSortedColumn(SortColumnDescriptorCollection sortedColumns);
        public abstract SortColumnDescriptorCollection GetSortedColumn();
        public abstract void SetColumnsOrder(GridVisibleColumnDescriptorCollection columnOrder);
        public abstract GridVisibleColumnDescriptorCollection GetColumnsOrder();
        public abstract void SetRecordFilters(RecordFilterDescriptorCollection recordFilters);
        public abstract RecordFilterDescriptorCollection GetRecordFilters();
        public abstract Dictionary<string, int> GetColumnSize(); 
        public abstract void SetColumnSize(Dictionary<string, int> columnSizeDict); 
        public virtual void Release()
                                { RemoveEventHandlers();}
        #endregion

        #region Events
        /// <summary>
        /// Does nothing here. Overriding classes receive label changes from every subscribed column
        /// setting.
        /// </summary>
        protected virtual void OnColumnLabelChanged(object sender, string strColumnId, string strNewLabel)
        {}
        #endregion
       
        #region Protected Methods
        /// <summary>
        /// This static method computes the width available to display the ColumnHeaders.
        /// This takes under consideration the TableIndent and the RowHeader Width.
        /// If one of both are not visible their width is not take under considairtion.
        /// </summary>
        /// <param name="tableOptions"> the GridOptions computed after a DescriptorChanged. </param>
        /// <param name="iWidth">the grid's client width.</param>
        /// <returns>the width to display the columnHeaders</returns>
        protected static int _GetColumnHeadersClientWidth(GridTableOptionsStyleInfo tableOptions, int iWidth)
        {
            // Example: width 500 with an indent of 20 and a row header of 30, both shown, gives
            // 450. A result below zero is clamped to 0.
            int iColumnHeaders = iWidth;
            if (tableOptions.ShowTableIndent)
            {
                iColumnHeaders -= tableOptions.IndentWidth;
            }
            if (tableOptions.ShowRowHeader)
            {
                iColumnHeaders -= tableOptions.RowHeaderWidth;
            }
            return Math.Max(iColumnHeaders, 0);
        }
        /// <summary>
        /// Fixed-size columns keep their DefaultWidth. Proportional columns share what the fixed
        /// ones leave, in proportion to their DefaultWidth and never below it, and the last shown
        /// proportional column takes the remainder. While the total exceeds iClientWidth, hide
        /// candidates are dropped one at a time and the widths are recomputed.
        /// </summary>
        protected string[] CalculateColumnsWidth(GridColumnDescriptorCollection columnDescCollection,
                                                 int iClientWidth)
        {
            bool bHasColumnToHide = true;
            int iClient = 0;
            int iAbsolute = 0;
            int iFixed = 0;
            int iIndex = 0;
            List<string> columnsIdToHide = new List<string>();
            int[] arrColumns = new int[m_gridSetting.ColumnSettings.Count];
            // Holds the hide candidates in the order they are dropped: settings not marked
            // AlwaysVisible plus those already Hidden, sorted by auto-hide order.
            List<ColumnSetting> visibleColumns = new List<ColumnSetting>();
            for (int i = 0; i < m_gridSetting.ColumnSettings.Count; ++i)
            {
                arrColumns[i] = 0;
                if ((m_gridSetting.ColumnSettings[i].AlwaysVisible == false) ||
                    (m_gridSetting.ColumnSettings[i].Hidden == true))
                {
                    visibleColumns.Add(m_gridSetting.ColumnSettings[i]);
                }
                if (m_gridSetting.ColumnSettings[i].Hidden == true)
                {
                    columnsIdToHide.Add(m_gridSetting.ColumnSettings[i].Id);
                }
            }
            visibleColumns.Sort(ColumnSetting._CompareToByAutoHideOrder);
            // Sum the fixed and the proportional default widths
            for (int i = 0; i < m_gridSetting.ColumnSettings.Count; ++i)
            {
                if (m_gridSetting.ColumnSettings[i].Hidden == true)
                {
                    continue;
                }
                if (m_gridSetting.ColumnSettings[i].IsFixedSize)
                {
                    iFixed += m_gridSetting.ColumnSettings[i].DefaultWidth;
                }
                else
                {
                    iAbsolute += m_gridSetting.ColumnSettings[i].DefaultWidth;
                    // iIndex ends on the last shown proportional column, which later receives the
                    // leftover width.
                    iIndex = i;
                }
            }

            // Each pass either removes one candidate or ends the loop, so there is at most one
            // pass per candidate plus one.
            while (bHasColumnToHide)
            {
                iClient = 0;                
                for (int i = 0; i < m_gridSetting.ColumnSettings.Count; ++i)
                {
                    int iResult = 0;
                    if (m_gridSetting.ColumnSettings[i].IsFixedSize)
                    {
                        iResult = m_gridSetting.ColumnSettings[i].DefaultWidth;
                    }
                    else
                    {
                        if (i == iIndex)
                        {
                            iResult = iClientWidth - iFixed - iClient;
                        }
                        else
                        {
                            if (iAbsolute > 0)
                            {
                                // This uses integer division, and the rounding loss is absorbed by
                                // the last proportional column.
                                iResult = ((iClientWidth - iFixed) * m_gridSetting.ColumnSettings[i].DefaultWidth) / iAbsolute;
                            }
                            else
                            {
                                iResult = 0;
                            }
                        }
                    }
                    // Widths never drop below DefaultWidth, which is what can push the total past
                    // the client width.
                    arrColumns[i] = Math.Max(m_gridSetting.ColumnSettings[i].DefaultWidth, iResult);
                    if ((m_gridSetting.ColumnSettings[i].IsFixedSize == false) &&
                        (columnsIdToHide.Contains(m_gridSetting.ColumnSettings[i].Id) == false))
                    {
                        // Only shown proportional columns are summed in iClient; fixed widths are
                        // added through iFixed.
                        iClient += arrColumns[i];
                    }
                }

                // Example: client 300, fixed A of 50, proportional B and C of 100 each, with C
                // last. B gets (250*100)/200 = 125 and C gets 300-50-125 = 125, for a total of
                // 300, so nothing is hidden. At 200, B and C are both raised to 100, the total of
                // 250 exceeds 200, and the first candidate is hidden.
                if (((iClient + iFixed) > iClientWidth) &&
                    (visibleColumns.Count > 0))
                {
                    // A candidate that is already hidden is simply removed from the list.
                    // Otherwise its default width is taken out of iFixed or iAbsolute before it is
                    // hidden, so the next pass spreads space over the remaining columns.
                    if (columnsIdToHide.Contains(visibleColumns[0].Id) == false)
                    {
                        if (visibleColumns[0].IsFixedSize == true)
                        {
                            iFixed -= visibleColumns[0].DefaultWidth;
                        }
                        else
                        {
                            iAbsolute -= visibleColumns[0].DefaultWidth;
                        }
                        columnsIdToHide.Add(visibleColumns[0].Id);
                    }
                    visibleColumns.RemoveAt(0);
                }
                else
                {
                    bHasColumnToHide = false;
                }
            }
            
            for (int i = 0; i < m_gridSetting.ColumnSettings.Count; ++i)
            {
                // Hidden columns also receive their computed width.
                columnDescCollection[m_gridSetting.ColumnSettings[i].Id].Width = arrColumns[i];
            }
            return columnsIdToHide.ToArray();
        }
        /// <summary>
        /// Removes each id in columnsIdToHide from visibleColumns and puts back any setting that is
        /// not hidden but missing, while keeping the current order of the shown columns.
        /// </summary>
        protected void UpdateVisibleColumns(GridVisibleColumnDescriptorCollection visibleColumns, string[] columnsIdToHide)
        {
            List<string> columnIdToHide = new List<string>(columnsIdToHide);
            foreach (string strColumn in columnsIdToHide)
            {
                if (visibleColumns.Contains(strColumn))
                {
                    visibleColumns.Remove(strColumn);
                }
            }
            foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
            {
                if (columnIdToHide.Contains(colSetting.Id) == false)
                {
                    if (visibleColumns.Contains(colSetting.Id) == false)
                    {
                        // A restored column goes right after the nearest earlier setting that is
                        // not hidden. Settings are walked in order, so that earlier column is
                        // already in visibleColumns.
                        int iIndex = m_gridSetting.ColumnSettings.IndexOf(colSetting) - 1;
                        while ((iIndex >= 0) && (columnIdToHide.Contains(m_gridSetting.ColumnSettings[iIndex].Id) == true))
                        {
                            iIndex--;
                        }
                        // With no shown setting before it, the column goes in front of the nearest
                        // later shown one, at position 0 if that one is not yet listed, or at the
                        // end when every later setting is hidden. Example: settings A, B, C with C
                        // hidden and visibleColumns [B]; restoring A gives [A, B].
                        if (iIndex < 0)
                        {
                            int iIndexNextCol = m_gridSetting.ColumnSettings.IndexOf(colSetting) + 1;
                            while ((iIndexNextCol < m_gridSetting.ColumnSettings.Count) &&
                                   (columnIdToHide.Contains(m_gridSetting.ColumnSettings[iIndexNextCol].Id) == true))
                            {
                                iIndexNextCol++;
                            }
                            if (iIndexNextCol == m_gridSetting.ColumnSettings.Count)
                            {
                                visibleColumns.Add(colSetting.Id);
                            }
                            else
                            {
                                int iShownIndex = 0;
                                iShownIndex = Math.Max(0, visibleColumns.IndexOf(m_gridSetting.ColumnSettings[iIndexNextCol].Id));
                                visibleColumns.Insert(iShownIndex, colSetting.Id);
                            }
                        }
                        else
                        {
                            int ishownIndex = visibleColumns.IndexOf(m_gridSetting.ColumnSettings[iIndex].Id) + 1;
                            visibleColumns.Insert(ishownIndex, colSetting.Id);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the descriptor columns in two steps. First comes one read-only static column
        /// for each internal column of a fresh LeafDataTable, named by its DataColumn caption. Then
        /// comes one editable column for each column setting.
        /// </summary>
        protected void LoadLeafColumns(GridTableDescriptor gridDescriptor)
        {
#region Columns Mapping
            // The table is created only to read its column layout and holds no rows.
            LeafDataTable dtLeaf = new LeafDataTable();
            gridDescriptor.Columns.Clear();
            foreach (DataColumn dataColumn in dtLeaf.InnerTable.Columns)
            {   
                GridColumnDescriptor descriptor 
                    = new global::Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor(dataColumn.Caption);
                descriptor.ReadOnly = true;                
                descriptor.Appearance.AnyRecordFieldCell.CellType = GridCellTypeName.Static;      
                gridDescriptor.Columns.Add(descriptor);
            }

            foreach (ColumnSetting columnSetting in m_gridSetting.ColumnSettings)
            {
                GridColumnDescriptor descriptor
                    = new global::Syncfusion.Windows.Forms.Grid.Grouping.GridColumnDescriptor(columnSetting.Id);
                descriptor.ReadOnly = false;
                if (columnSetting.AllowFilter)
                {
                    // The filter header cell type is used only when the setting allows filtering.
                    descriptor.Appearance.ColumnHeaderCell.CellType = "FilterColumnHeader";
                }

                // Bitmap-XOR-text columns with a bitmap style are static, check box columns use a
                // check box cell, and every other column is a text box.
                if ((columnSetting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_XOR_Text) &&
                    (columnSetting.StyleType == Common.StyleDefinitionSetting.eStyleType.BmpStyle))
                {
                    descriptor.Appearance.AnyRecordFieldCell.CellType = GridCellTypeName.Static;
                }
                else if (columnSetting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.CheckBox)   
                {
                    descriptor.Appearance.AnyRecordFieldCell.CellType = GridCellTypeName.CheckBox;
                }
                else
                {
                    descriptor.Appearance.AnyRecordFieldCell.CellType = GridCellTypeName.TextBox;
                }
                

                if (string.IsNullOrEmpty(columnSetting.Label))
                {
                    // A single space is used as the header when the label is null or empty.
                    descriptor.HeaderText = new string(' ', 1);
                }
                else
                {
                    descriptor.HeaderText = columnSetting.Label;
                }
                
                gridDescriptor.Columns.Add(descriptor);
            }
#endregion

#region Visible Columns
            // Only the configured columns are made visible, in settings order, so the internal
            // leaf columns stay out of view.
            gridDescriptor.VisibleColumns.Clear();
            foreach (ColumnSetting columnSetting in m_gridSetting.ColumnSettings)
            {
                gridDescriptor.VisibleColumns.Add(columnSetting.Id);
            }
#endregion
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Skipped when no grid setting was given. RemoveEventHandlers walks the same
        /// ColumnSettings list to detach the handler.
        /// </summary>
        private void AddEventHandlers()
        {
            // Column label changed
            if (m_gridSetting != null)
            {
                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    colSetting.LabelChanged += OnColumnLabelChanged;
                }
            }
        }
        private void RemoveEventHandlers()
        {
            // column label changed
            if (m_gridSetting != null)
            {
                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    colSetting.LabelChanged -= OnColumnLabelChanged;
                }
            }
        }

        #endregion
    }
}
