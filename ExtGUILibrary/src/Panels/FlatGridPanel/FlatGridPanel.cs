/*
 * Hosts a data-bound grid whose columns, styles, context menu and data table come from the grid
 * settings returned by the panel's presenter. CreateHMIPresenter must run before BuildLayout,
 * because InitializeGrid asks that presenter for the settings, and most later handlers read those
 * settings. Grid events such as selection, Enter, Delete, context-menu clicks, drag and drop, and
 * cell formatting are turned into the panel's own events. Delete actions are confirmed through a
 * functions-manager dialog. UpdateGridData and ReloadGridData marshal themselves onto the UI
 * thread before they touch the shared data table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ExtGUILibrary.Controls;
using GUILibraryInterfaces.DataObjects.FlatGridModel;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using ExtGUILibrary.Properties;
using GUILibraryInterfaces.UIPresenter;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using System.IO;
using System.Reflection;
using GUILibraryInterfaces.Common;

namespace ExtGUILibrary.Panels.FlatGridPanel
{
    public class FlatGridPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
    {
        /// <summary>
        /// Loaded once in InitializeGrid; it holds the bound DataTable that the update, reload,
        /// delete and clear paths all work on, so those calls need BuildLayout to have run first.
        /// </summary>
        private GUILibraryInterfaces.DataObjects.FlatGridModel.FlatGridSetting _gridSettings;
        /// <summary>
        /// Created in CreateHMIPresenter and read by InitializeGrid to fetch the settings, which
        /// ties the two calls to that order.
        /// </summary>
        private FlatGridHmiPresenter _hmiPresenter;
        /// <summary>
        /// Resolved lazily from the kernel the first time a confirmation dialog is needed, then
        /// reused; it stays null while the kernel is null or the lookup fails.
        /// </summary>
        private RENLAVO.FM.Architecture.FunctionsManagerBrick _functionManager;
        /// <summary>
        /// Maps an image file path to the Image loaded from it, so cell formatting reads each file
        /// only once; the panel owns these images and disposes them in Dispose.
        /// </summary>
        private readonly Dictionary<string, Image> _imageCache = new Dictionary<string, Image>();

        public FlatGridPanel()
        {
            InitializeComponent();
        }

        public override void BuildLayout(string context)
        {
            InitializeGrid();
            // The grid is configured before the base layout runs, so the base class sees columns
            // and data that are already bound.
            base.BuildLayout(context);
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            // Kept in a field because InitializeGrid later pulls the grid settings from this
            // presenter.
            _hmiPresenter = new FlatGridHmiPresenter(id, this);

            return _hmiPresenter;
        }

        protected DataGridView GridViewControl
        {
            get { return dataGridView1; }
        }

        protected FlatGridHmiPresenter PanelPresenter
        {
            get { return _hmiPresenter; }
            set { _hmiPresenter = value; }
        }

        protected GUILibraryInterfaces.DataObjects.FlatGridModel.FlatGridSetting GridSetting
        {
            get { return _gridSettings; }
        }

        #region Event Handlers
        /// <summary>
        /// Each event below is raised only when it has subscribers; every raising method checks for
        /// null before it invokes the event.
        /// </summary>
        public delegate void DeleteKeyDown(object sender, RowSelectedEventArgs e);
        public delegate void GridContextMenuSelected(object sender, ContextMenuItemClickedEventArgs e);
        public delegate void RowAddedDelegate(object sender, CustomDataEventArgs e);
        public delegate void RowDeletedDelegate(object sender, CustomDataEventArgs e);
        public delegate void ColumnDataChangedDelegate(object sender, CustomDataEventArgs e);
        public delegate void EnterKeyDown(object sender, RowSelectedEventArgs e);
        public delegate void CellContentClickedDelegate(object sender, DataGridViewCellEventArgs e);
        public delegate void CellMouseDownDelegate(object sender, CellMouseDownEventArgs e);
        public delegate void DragDropDelegate(object sender, DragEventArgs e, DataGridViewRow row);
        public delegate void DraEnterDelegate(object sender, DragEventArgs e);

        public event RowSelected OnRowSelected;
        public event EnterKeyDown OnEnterKeyDown;
        public event GridContextMenuSelected OnGridContextMenuItemSelected;
        public event RowAddedDelegate OnRowAdded;
        public event RowDeletedDelegate OnRowDeleted;
        public event ColumnDataChangedDelegate OnColumnDataChanged;
        public event CellContentClickedDelegate CellContentClicked;
        public event CellMouseDownDelegate CellMouseDown;
        public event DragDropDelegate DragDrop;
        public event DraEnterDelegate DragEnter;
        #endregion
        #region Grid Settings

        protected virtual void InitializeGrid()
        {
            // A null result leaves the grid as the designer built it, with its three predefined
            // columns and no data source.
            _gridSettings = _hmiPresenter.GetGridSettings();

            if (_gridSettings != null)
            {
                //Suppress auto column generation, all columns are defined in presention model
                dataGridView1.AutoGenerateColumns = false;
               
                // Styles, then columns, then the menu, and only then the data source, so that the
                // DataPropertyName mappings exist when the table is bound.
                ApplyGridSettings(_gridSettings.GeneralSetting);

                ApplyGridCoumnSettings(_gridSettings.ColumnsSettings);

                ApplyContextMenuSettings(_gridSettings.ContextMenuSettings);

                dataGridView1.DataSource = _gridSettings.GridData;
            }
        }

        private void ApplyContextMenuSettings(IList<IMenuItem> contextMenuSettings)
        {
            // The designer menu starts with a Clear item and a separator; when delete-key handling
            // is off, both are removed and only the configured items remain.
            if (! _gridSettings.GeneralSetting.HandleDeleteKey)
                gridContextMenuStrip.Items.Clear();

            if (contextMenuSettings != null && contextMenuSettings.Count > 0)
            {
                foreach (IMenuItem item in contextMenuSettings)
                {
                    // Only SubMenu entries that are ContextMenuItem instances and MenuSeparator
                    // entries add anything; every other item type is skipped.
                    if (item.Type == MenuElementType.SubMenu)
                    {
                        ContextMenuItem subMenuItem = item as ContextMenuItem;

                        if (subMenuItem != null)
                        {
                            // A missing image file gives a text-only entry instead of a failed
                            // load.
                            if (File.Exists(subMenuItem.ItemImagePath))
                            {
                                Image itemImg = Image.FromFile(subMenuItem.ItemImagePath);
                                gridContextMenuStrip.Items.Add(new ToolStripMenuItem(subMenuItem.ItemText, itemImg));
                            }
                            else
                                gridContextMenuStrip.Items.Add(new ToolStripMenuItem(subMenuItem.ItemText, null));
                        }
                    }
                    else if (item.Type == MenuElementType.MenuSeparator)
                        gridContextMenuStrip.Items.Add(new ToolStripSeparator());
                }
            }
        }

        protected virtual void ApplyGridSettings(GridGeneralSetting gridSettings)
        {
            //Grid Style Settings
            dataGridView1.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromName(gridSettings.AlternateBackColor); ;
            dataGridView1.RowHeadersVisible = gridSettings.RowHeadersVisible;
            // A plain numeric cast, so the numeric values in the settings must match the
            // DataGridViewSelectionMode members.
            dataGridView1.SelectionMode = (DataGridViewSelectionMode)gridSettings.SelectionMode;

            //Grid Cells Default
            dataGridView1.DefaultCellStyle.BackColor = System.Drawing.Color.FromName(gridSettings.DefaultBackColor);
            dataGridView1.DefaultCellStyle.Font = new Font(new FontFamily(gridSettings.DefaultFontFamily), gridSettings.DefaultFontSize);
            dataGridView1.DefaultCellStyle.ForeColor = System.Drawing.Color.FromName(gridSettings.DefaultForeColor);

            Color customColor = System.Drawing.Color.FromName(gridSettings.DefaultSelectionBackColor);
            
            // Known names are applied as they are; any other name falls back to the RGB triple
            // from FromLookupTable, and the same color goes to both normal and alternating rows.
            if (true == customColor.IsKnownColor)
            {
                dataGridView1.RowsDefaultCellStyle.SelectionBackColor = customColor = System.Drawing.Color.FromName(gridSettings.DefaultSelectionBackColor);
                dataGridView1.AlternatingRowsDefaultCellStyle.SelectionBackColor = customColor; 
            }
            else
            {
              int[] rgbCode = FromLookupTable(gridSettings.DefaultSelectionBackColor);
             
              // Set row...
              dataGridView1.RowsDefaultCellStyle.SelectionBackColor = customColor = System.Drawing.Color.FromArgb(rgbCode[0],rgbCode[1],rgbCode[2]); 
              // Set Alt row...
              dataGridView1.AlternatingRowsDefaultCellStyle.SelectionBackColor = customColor; 
            }

            dataGridView1.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.FromName(gridSettings.DefaultSelectionForeColor);

            //Column Header Default Styles
            dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font(new FontFamily(gridSettings.ColHeaderFontFamily), gridSettings.ColHeaderFontSize, gridSettings.ColHeaderFontStyle);
            dataGridView1.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromName(gridSettings.ColHeaderBackColor);
            dataGridView1.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.FromName(gridSettings.ColHeaderForeColor);

            dataGridView1.MultiSelect = gridSettings.MultiSelection;

            dataGridView1.RowHeadersVisible = gridSettings.RowHeadersVisible;

            // Row resizing is locked here whatever the settings say; only ReadOnly and MultiSelect
            // follow the settings.
            dataGridView1.RowTemplate.Resizable = DataGridViewTriState.False;
            dataGridView1.ReadOnly = gridSettings.ReadOnly;

        }

        protected virtual void ApplyGridCoumnSettings(IList<ColumnSetting> columns)
        {
            // Removes the designer's Code, LongLabel and CurrentValue columns so that the settings
            // alone define the columns. Columns are added in list order, so column Index i matches
            // ColumnsSettings[i], which ClearRow relies on as long as each setting produces a
            // column.
            dataGridView1.Columns.Clear();

            foreach (ColumnSetting ic in columns)
            {
                if (ic.ColumnDisplayType == ColumnDisplayType.Text)
                {
                    // The label serves as the column name, the header and the bound table column,
                    // so the DataTable's column names must equal the labels. Text, image and
                    // button columns are forced read-only; only checkbox columns take ReadOnly
                    // from the setting.
                    DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn
                    {
                        Name = ic.Label,
                        HeaderText = ic.Label,
                        DataPropertyName = ic.Label,
                        DisplayIndex = ic.ColIndex,
                        Visible = ic.Visible,
                        Resizable = ic.Resizeable,
                        ReadOnly = true,
                        ValueType = typeof(String),
                        AutoSizeMode = ic.AutoSizeMode,
                        FillWeight = ic.FillWeight == 0 ? 100 : ic.FillWeight,
                        SortMode = ic.IsSortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable,
                    };

                    dataGridView1.Columns.Add(col);
                }
                else if (ic.ColumnDisplayType == ColumnDisplayType.Image)
                {
                    DataGridViewImageColumn col = new DataGridViewImageColumn
                    {
                        Name = ic.Label,
                        HeaderText = ic.Label,
                        DataPropertyName = ic.Label,
                        DisplayIndex = ic.ColIndex,
                        Visible = ic.Visible,
                        Resizable = ic.Resizeable,
                        ReadOnly = true,
                        ValueType = typeof(Image),
                        ImageLayout = DataGridViewImageCellLayout.Normal,
                        Tag = ic,
                        SortMode = ic.IsSortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable,
                    };

                    dataGridView1.Columns.Add(col);
                }
                else if (ic.ColumnDisplayType == ColumnDisplayType.Checkbox)
                {
                    DataGridViewCheckBoxColumn col = new DataGridViewCheckBoxColumn
                    {
                        Name = ic.Label,
                        HeaderText = ic.Label,
                        DataPropertyName = ic.Label,
                        DisplayIndex = ic.ColIndex,
                        Visible = ic.Visible,
                        Resizable = ic.Resizeable,
                        ReadOnly = ic.ReadOnly,
                        ValueType = typeof(bool),
                        SortMode = ic.IsSortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable,
                    };

                    dataGridView1.Columns.Add(col);

                }
                else if (ic.ColumnDisplayType == ColumnDisplayType.Button)
                {
                    DataGridViewButtonColumn col = new DataGridViewButtonColumn
                    {
                        Name = ic.Label,
                        HeaderText = ic.Label,
                        DataPropertyName = ic.Label,
                        DisplayIndex = ic.ColIndex,
                        Visible = ic.Visible,
                        Resizable = ic.Resizeable,
                        ReadOnly = true,
                        ValueType = typeof(Button),
                        Tag = ic,
                        SortMode = ic.IsSortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable,
                    };
                    dataGridView1.Columns.Add(col);
                }
            }
        }
        #endregion 

        /// <summary>
        /// Forwards every grid selection change with the currently selected rows, which can be an
        /// empty collection.
        /// </summary>
        private void RowSelectionChanged(object sender, EventArgs e)
        {
            if (OnRowSelected != null)
                OnRowSelected(this, new RowSelectedEventArgs(dataGridView1.SelectedRows));
        }

        private void FlatGridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Acts only on columns tagged with an ImageColumnSetting. A cell value whose text
            // parses as a bool is swapped for the matching status image, for example a value of
            // False with an existing false-image file shows that image. If the image path is empty
            // or the file is missing, the raw value is left in place.
            if(dataGridView1.Columns[e.ColumnIndex].Tag != null && dataGridView1.Columns[e.ColumnIndex].Tag is ImageColumnSetting)
            {
                ImageColumnSetting imgColSetting = dataGridView1.Columns[e.ColumnIndex].Tag as ImageColumnSetting;
                bool tmpStatusValue = false;
                bool isValueTypeBool = e.Value != null && bool.TryParse(e.Value.ToString(),out tmpStatusValue);

                if (e.Value != null & isValueTypeBool)
                {
                    
                    if (e.Value.ToString() == "False")
                    {
                        if (!String.IsNullOrEmpty(imgColSetting.StatusFalseImgPath) && File.Exists(imgColSetting.StatusFalseImgPath))
                            e.Value = GetCachedImage(imgColSetting.StatusFalseImgPath);
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(imgColSetting.StatusTrueImgPath) && File.Exists(imgColSetting.StatusTrueImgPath))
                            e.Value = GetCachedImage(imgColSetting.StatusTrueImgPath);
                    }
                }

            }
        }

        /// <summary>
        /// On the first request for a path the file is loaded and stored, and later requests return
        /// that same Image instance, so callers must not dispose it.
        /// </summary>
        private Image GetCachedImage(string path)
        {
            Image img;
            if (!_imageCache.TryGetValue(path, out img))
            {
                img = Image.FromFile(path);
                _imageCache[path] = img;
            }
            return img;
        }

        private void FlatGridDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Logs the grid's data error message and stack trace to the debug output only; it does
            // not stop the grid or report the error elsewhere.
            Debug.WriteLine(String.Format("FlatGrid - Exception : {0} /n {1}", e.Exception.Message, e.Exception.StackTrace));
        }

        /// <summary>
        /// Sets first row to be selected in the grid refreshing subscribers about it
        /// </summary>
        public void SelectFirstRow()
        {
            // Does nothing when there are no selection subscribers; otherwise the grid must hold
            // at least one row, since row 0 is indexed directly.
            if (OnRowSelected != null)
            {
                dataGridView1.Focus();

                dataGridView1.Rows[0].Selected = true;

                OnRowSelected(this, new RowSelectedEventArgs(dataGridView1.SelectedRows));
            }
        }

        public void UpdateGridData(RowFilter filterData)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the call on the UI thread and returns at once, so the update
                // happens later, not by the time this method returns.
                BeginInvoke(new UpdateGridDataInvoker(UpdateGridData), new object[] { filterData });
            }
            else
            {
                // Locks on the shared DataTable so concurrent updates routed here do not
                // interleave.
                lock (_gridSettings.GridData)
                {
                    if (filterData != null && _gridSettings.GridData != null)
                    {
                        DataView dataView = new DataView(_gridSettings.GridData);

                        // Builds an equality filter. For example FilterColumn Code and Key A'1
                        // give Code='A''1'. When the filter matches, only the first matching row
                        // gets new values, and only for target columns that also appear in the
                        // Value dictionary.
                        dataView.RowFilter = String.Format("{0}='{1}'", filterData.FilterColumn, EscapeFilterValue(filterData.Key));

                        if (dataView.Count > 0)
                        {
                            foreach (string targetCol in filterData.TargetColumns)
                            {
                                if (filterData.Value != null && filterData.Value.ContainsKey(targetCol))
                                    dataView[0][targetCol] = filterData.Value[targetCol];
                            }
                        }

                        // The grid is refreshed even when no row matched.
                        dataGridView1.Refresh();
                    }
                }
            }
        }

        public void ReloadGridData(DataTable gridData)
        {
            if (this.InvokeRequired)
            {
                // Same marshalling as UpdateGridData: off the UI thread, the reload is queued and
                // the method returns before the new table is bound.
                BeginInvoke(new MethodInvoker(delegate { ReloadGridData(gridData); }));
            }
            else
            {
                // Replaces the stored table too, so later updates, deletes and clears work on the
                // new data.
                _gridSettings.GridData = gridData;
                dataGridView1.DataSource = _gridSettings.GridData;
                dataGridView1.Refresh();
            }
        }

        public void ContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Raises nothing unless the settings enable context-menu handling. The clicked item's
            // text serves as its identifier, together with the selected rows.
            if (_gridSettings.GeneralSetting.HandleContextMenu)
            {
                if (OnGridContextMenuItemSelected != null)
                    OnGridContextMenuItemSelected(sender, new ContextMenuItemClickedEventArgs(dataGridView1.SelectedRows, e.ClickedItem.Text));
            }
        }

        private void DataGridViewMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // HitTest returns a row index of -1 for headers and empty space, so the menu opens
                // only over a data row.
                DataGridView.HitTestInfo hitTest = this.dataGridView1.HitTest(e.X, e.Y);

                if (hitTest != null && hitTest.RowIndex >= 0)
                {
                    // The row under the pointer is selected first, so menu handlers that read
                    // SelectedRows act on the row that was right-clicked.
                    dataGridView1.Rows[hitTest.RowIndex].Selected = true;

                    EnableDisableClearMenu(dataGridView1.Rows[hitTest.RowIndex]);
                    gridContextMenuStrip.Show((Control)sender, e.X, e.Y);
                }

            }
        }

        public void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (CellContentClicked != null)
            {
                CellContentClicked(sender, e);
            }
        }

        /// <summary>
        /// Clear is enabled only when every visible cell in the row holds a value. For example a
        /// row with CurrentValue set to DBNull disables it, because clearing would have nothing to
        /// clear.
        /// </summary>
        private void EnableDisableClearMenu(DataGridViewRow dataGridViewRow)
        {
            Boolean enableMenu = true;

            foreach (DataGridViewColumn col in dataGridView1.Columns)
            {
                if (col.Visible)
                {
                    // Cells are looked up by column name, which ApplyGridCoumnSettings sets to the
                    // setting label.
                    enableMenu &= !(dataGridViewRow.Cells[col.Name].Value == DBNull.Value);
                }

            }
            clearToolStripMenuItem.Enabled = enableMenu;

        }

        /// <summary>
        /// Matches items by their displayed text and changes only the first match. Nothing changes
        /// while context-menu handling is disabled in the settings.
        /// </summary>
        public void EnableDisableContextMenuItem(string menuItem, bool state)
        {
            if (_gridSettings.GeneralSetting.HandleContextMenu && gridContextMenuStrip != null)
            {
                foreach (ToolStripItem t in gridContextMenuStrip.Items)
                {
                    if (t.Text == menuItem)
                    {
                        t.Enabled = state;
                        break;
                    }
                }
            }
        }

        private void DataGridViewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is passed on only when enabled in the settings and at least one row is
            // selected; Delete runs the configured delete action on the selection.
            if (e.KeyCode == Keys.Return && _gridSettings.GeneralSetting.HandleEnterKey)
            {
                if (OnEnterKeyDown != null && dataGridView1.SelectedRows.Count > 0)
                    OnEnterKeyDown(sender, new RowSelectedEventArgs(dataGridView1.SelectedRows));
            }
            else if (e.KeyCode == Keys.Delete && _gridSettings.GeneralSetting.HandleDeleteKey)
            {
                if (dataGridView1.SelectedRows.Count > 0)
                {
                    ProcessDeleteAction(_gridSettings.GeneralSetting.DeleteAction);
                }
            }
        }

        private void ProcessDeleteAction(DeleteActions deleteActions)
        {
            // Finds the data row behind the first selected grid row by its value in the configured
            // filter column. For example a selected Code of A1 gives Code='A1', and the first
            // matching row is then cleared or deleted after confirmation.
            DataView d = new DataView(dataGridView1.DataSource as DataTable);
            d.RowFilter = String.Format("{0}='{1}'", _gridSettings.Filter.FilterColumn, EscapeFilterValue(dataGridView1.SelectedRows[0].Cells[_gridSettings.Filter.FilterColumn].Value));

            // When no row matches, or the action is neither ClearRow nor DeleteRow, nothing
            // happens and no dialog is shown.
            if (d.Count > 0)
            {
                if (deleteActions == DeleteActions.ClearRow)
                {
                    if (ShowConfirmationDialog(ExtGUILibrary.Properties.Resources.CONFIRMATION_DIALOG_TITLE, String.Format(ExtGUILibrary.Properties.Resources.DELETE_CONFIRMATION_MSG, DeleteActions.ClearRow.ToString())) == DialogResult.Yes)
                        ClearRow(d[0]);
                }
                else if (deleteActions == DeleteActions.DeleteRow)
                {
                    if (ShowConfirmationDialog(ExtGUILibrary.Properties.Resources.CONFIRMATION_DIALOG_TITLE, String.Format(ExtGUILibrary.Properties.Resources.DELETE_CONFIRMATION_MSG, DeleteActions.DeleteRow.ToString())) == DialogResult.Yes)
                        DeleteRow(d[0]);
                }
            }
        }

        private static string EscapeFilterValue(object value)
        {
            // Doubles single quotes so a value can sit inside a quoted RowFilter literal, for
            // example O'Neil becomes O''Neil. A null value gives an empty string, so the filter
            // compares against ''.
            return value == null ? String.Empty : value.ToString().Replace("'", "''");
        }

        private void DeleteRow(DataRowView row)
        {
            // DataRowView.Delete marks the row deleted in the underlying table, and the bound grid
            // stops showing it.
            row.Delete();
        }

        private DialogResult ShowConfirmationDialog(String titleMsg, String deleteConfirmationMsg)
        {
            // The result stays No unless the functions manager is found and returns Yes, so
            // without a kernel no clear or delete is ever confirmed.
            DialogResult diagResult = DialogResult.No;

            if (_functionManager == null)
            {
                if (kernel != null)
                    _functionManager = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions");
            }

            // Yes is the default button of the Yes/No dialog.
            MsgConf msgConf = new MsgConf(MsgIco.Information, MsgStyle.YesNo, MsgBt.Yes, titleMsg);

            if (_functionManager != null)
            {
                MsgBt result = _functionManager.DisplayMessageDialogBox(msgConf, new List<string>() { deleteConfirmationMsg });

                if (result == MsgBt.Yes)
                {
                    diagResult = DialogResult.Yes;
                }
            }

            

            return diagResult;
        }

        private void ClearRow(DataRowView row)
        {
            // Sets only visible columns whose setting is Mutable to DBNull, and finds each setting
            // by the column's Index. This keeps key columns, such as the one the delete filter
            // uses, intact when they are not mutable.
            foreach (DataGridViewColumn col in dataGridView1.Columns)
            {
                if (col.Visible && _gridSettings.ColumnsSettings[col.Index].Mutable)
                {
                    row[col.Name] = DBNull.Value;
                }
            }
        }

        private void ClearToolStripMenuItemClick(object sender, EventArgs e)
        {
            // The Clear menu item runs the same configured delete action as the Delete key, so it
            // may delete the row instead of clearing it.
            if (dataGridView1.SelectedRows.Count > 0)
            {
                ProcessDeleteAction(_gridSettings.GeneralSetting.DeleteAction);
            }
        }

        /// <summary>
        /// These let code outside the panel raise the row-added, row-deleted and column-changed
        /// events with any payload; nothing happens when no handler is attached.
        /// </summary>
        public void InvokeRowAdded(object value)
        {
            if (OnRowAdded != null)
                OnRowAdded(this, new CustomDataEventArgs(value));
        }
        public void InvokeRowDeleted(object value)
        {
            if (OnRowDeleted != null)
                OnRowDeleted(this, new CustomDataEventArgs(value));
        }
        public void InvokeColumnDataChanged(object value)
        {
            if (OnColumnDataChanged != null)
                OnColumnDataChanged(this, new CustomDataEventArgs(value));
        }

       /// <summary>
       /// Look-up table starting from FlatGridModel Enum color referencing
       /// </summary>
       /// <param name="arg">The enum name as string!</param>
        private int[] FromLookupTable(string arg) 
        { 
            // Turns a selection color name that Color.FromName did not recognize into an RGB
            // triple. The listed name and every other name return the same three components.
            switch (arg)
            {
                case "ZallanexDarkGray":
                    return new int[] { 98, 100, 105 };

                default:
                    return new int[] { 98, 100, 105  };
            }
        }

        #region Drag and Drop Manager
        private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (CellMouseDown != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                }
            }
        }

        private void dataGridView1_DragEnter(object sender, DragEventArgs e)
        {
            if (DragEnter != null)
            {
                DragEnter(sender, e);
            }
        }

        private void dataGridView1_DragDrop(object sender, DragEventArgs e)
        {
            if (DragDrop != null)
            {
                // DragEventArgs carries screen coordinates, so they are converted to grid client
                // coordinates before the hit test.
                Point p = dataGridView1.PointToClient(new Point(e.X, e.Y));
                int rowIndex = dataGridView1.HitTest(p.X, p.Y).RowIndex;
                // A drop on a header or on empty space has no target row and is ignored.
                if (rowIndex < 0)
                    return;
                DataGridViewRow destRow = dataGridView1.Rows[rowIndex];

                DragDrop(sender, e, destRow);
            }
        }
        #endregion

        private void dataGridView1_MouseMove(object sender, MouseEventArgs e)
        {
            // Raised on every mouse move while the left button is held, and carries the rows
            // selected at that moment.
            if (CellMouseDown != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                    CellMouseDown(this, new CellMouseDownEventArgs(dataGridView1.SelectedRows, 1));
                }
            }
        }

        #region Event Handler
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // The only grid event wired in InitializeComponent besides the menu events; it routes
            // into RowSelectionChanged.
            RowSelectionChanged(sender, e);
        }
        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The cached images are disposed only on an explicit dispose, not from a finalizer,
            // because they are managed objects.
            if (disposing)
            {
                foreach (Image img in _imageCache.Values)
                    img.Dispose();
                _imageCache.Clear();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Typed delegate that UpdateGridData uses to requeue itself through BeginInvoke.
        /// </summary>
        private delegate void UpdateGridDataInvoker(RowFilter filterData);
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            this.gridContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Code = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LongLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CurrentValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gridContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridContextMenuStrip
            // 
            this.gridContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearToolStripMenuItem,
            this.toolStripMenuItem1});
            this.gridContextMenuStrip.Name = "gridContextMenuStrip";
            this.gridContextMenuStrip.Size = new System.Drawing.Size(102, 32);
            this.gridContextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenuItemClicked);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.clearToolStripMenuItem.Text = "&Clear";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.ClearToolStripMenuItemClick);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(98, 6);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.Gainsboro;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(100)))), ((int)(((byte)(105)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Code,
            this.LongLabel,
            this.CurrentValue});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 9F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.GridColor = System.Drawing.Color.White;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Arial", 9F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.DarkGreen;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridView1.RowTemplate.Height = 25;
            this.dataGridView1.RowTemplate.ReadOnly = true;
            this.dataGridView1.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(693, 404);
            this.dataGridView1.TabIndex = 5;
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // Code
            // 
            this.Code.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Code.DataPropertyName = "Code";
            this.Code.Frozen = true;
            this.Code.HeaderText = "Code";
            this.Code.Name = "Code";
            this.Code.ReadOnly = true;
            this.Code.Width = 62;
            // 
            // LongLabel
            // 
            this.LongLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.LongLabel.DataPropertyName = "LongLabel";
            this.LongLabel.HeaderText = "Long Label";
            this.LongLabel.Name = "LongLabel";
            this.LongLabel.ReadOnly = true;
            // 
            // CurrentValue
            // 
            this.CurrentValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.CurrentValue.DataPropertyName = "CurrentValue";
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
            this.CurrentValue.DefaultCellStyle = dataGridViewCellStyle6;
            this.CurrentValue.HeaderText = "Current Value";
            this.CurrentValue.Name = "CurrentValue";
            this.CurrentValue.ReadOnly = true;
            this.CurrentValue.Width = 106;
            // 
            // FlatGridPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "FlatGridPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(693, 404);
            this.gridContextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Starts with the designer's Clear item and separator; ApplyContextMenuSettings may remove
        /// them and append the configured items.
        /// </summary>
        private ContextMenuStrip gridContextMenuStrip;
        private ToolStripMenuItem clearToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        /// <summary>
        /// Exposed to subclasses as GridViewControl; every column, style and binding from the
        /// settings is applied to this control.
        /// </summary>
        private DataGridView dataGridView1;
        /// <summary>
        /// Designer placeholder columns, removed by ApplyGridCoumnSettings whenever settings are
        /// loaded.
        /// </summary>
        private DataGridViewTextBoxColumn Code;
        private DataGridViewTextBoxColumn LongLabel;
        private DataGridViewTextBoxColumn CurrentValue;
        #endregion
    }
}
