using System.Collections.Generic;

using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;

using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;

/// <summary>
/// This namespace contains the Syncfusion Grid widget.
/// </summary>
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor
{
    /// <summary>
    /// This interface defines the methods to access or modify the GdRecords, GdColumns, RecordFields
    /// properties of the Grid object.
    /// </summary>
    internal interface IGridDescriptor
    {
        /// <summary>
        /// Resizes all columns.
        /// </summary>
        /// <param name="iGridClientWidth">The width of the grid</param>
        void ResizeAllColumns(int iGridClientWidth);

        /// <summary>
        /// Modifies the specified column size.
        /// </summary>
        /// <param name="columnId">The column id to modify size</param>
        /// <param name="width">The width of the specified column</param>
        void ResizeColumn(string columnId, int width);

        /// <summary>
        /// Gets columns size 
        /// </summary>
        /// <returns>Returns the list of columns sizes</returns>
        Dictionary<string, int> GetColumnSize();

        /// <summary>
        /// Sets the columns size.
        /// </summary>
        /// <param name="columnSizeDict">List of columns sizes.</param>
        void SetColumnSize(Dictionary<string, int> columnSizeDict);

        /// <summary>
        /// Sets the data table options values.
        /// </summary>
        void SetTableOptions();

        /// <summary>
        /// Sets the specified grid style.
        /// </summary>
        /// <param name="gridSetting">The grid setting to apply to the grid</param>
        void SetTableStyles(PSGridSetting gridSetting);

        /// <summary>
        /// Updates the GridDescriptor object.
        /// Reconfigures the specified grid style and sets the new columns sizes.
        /// </summary>
        /// <param name="gridSetting">The grid setting to apply to the grid.</param>
        /// <param name="columnSizeDict">List of the new columns sizes.</param>
        void UpdateDescriptor(PSGridSetting gridSetting, Dictionary<string, int> columnSizeDict);

        /// <summary>
        /// Sets the sorted columns.
        /// </summary>
        /// <param name="sortedColumns">The list of sorted columns.</param>
        void SetSortedColumn(SortColumnDescriptorCollection sortedColumns);

        /// <summary>
        /// Gets the sorted columns.
        /// </summary>
        /// <returns>Returns the list of sorted columns.</returns>
        SortColumnDescriptorCollection GetSortedColumn();

        /// <summary>
        /// Sets the specified columns order.
        /// </summary>
        /// <param name="columnOrder">The columns order.</param>
        void SetColumnsOrder(GridVisibleColumnDescriptorCollection columnOrder);

        /// <summary>
        /// Gets the columns order.
        /// </summary>
        /// <returns>Returns the columns order.</returns>
        GridVisibleColumnDescriptorCollection GetColumnsOrder();

        /// <summary>
        /// Sets the record filters.
        /// </summary>
        /// <param name="recordFilters">The record filters.</param>
        void SetRecordFilters(RecordFilterDescriptorCollection recordFilters);

        /// <summary>
        /// Gets the record filters.
        /// </summary>
        /// <returns>Returns the record filters.</returns>
        RecordFilterDescriptorCollection GetRecordFilters();

        /// <summary>
        /// Gets the node record filters.
        /// </summary>
        /// <returns>Returns the node record filters</returns>
        RecordFilterDescriptorCollection GetNodeRecordFilters();

        /// <summary>
        /// Sets the node record filters.
        /// </summary>
        /// <param name="recordFilters">The record filters.</param>
        void SetNodeRecordFilters(RecordFilterDescriptorCollection recordFilters);
    }
}
