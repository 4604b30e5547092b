/*
 * Shows a list of logic statements as an editable grid of five string columns (mnemonic, three
 * arguments, description) backed by one DataTable. Assigning LogicStatementList parses each
 * statement's code into a row, and reading it rebuilds the same list object from the rows, so the
 * table is the working copy between the two. Editing goes through controls hosted inside the
 * column text boxes: a drop-down of mnemonics in the first column and an up-down box in each
 * argument column. The custom column style takes argument ranges from the mnemonic's schema and
 * asks the grid whether a cell may open. Two flags keep the grid's own programmatic updates from
 * re-entering the combo and current-cell handlers, and the row under the last mouse-down drives
 * the context menu that inserts and deletes rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data ;

namespace TeSysTCustomLogic.LogicFunctions
{
    /// <summary>
    /// Row 0 is handled apart from the others: its insert-above and delete menu items are hidden,
    /// and its mnemonic cell opens only after the disable check.
    /// </summary>
    public class LogicPrimitivesDatagrid : DataGrid
    {
        #region Constants
        /// <summary>
        /// Pixel widths read only when CreateLogicPrimitiveTable builds the column styles during
        /// construction, so setting the width properties later does not resize existing columns.
        /// The combo is made 5 pixels and each up-down box 2 pixels narrower than its column.
        /// </summary>
        private int m_colMnemonicsWidth = 150;
        private int m_colArgumentWidth = 120;
        private int m_colCommentWidth = 250;
        #endregion

        #region Members
        /// <summary>
        /// The list given to the setter. The getter clears and refills this same instance from the
        /// table, so any other holder of the list sees the rebuilt statements.
        /// </summary>
        private LogicStatementList m_LogicStatementList;
        /// <summary>
        /// Row and column under the last mouse-down, taken from HitTest, or -1 when the click
        /// missed a row or column. The combo handler and the context-menu actions act on this row,
        /// not on the grid's current cell.
        /// </summary>
        private int m_currentColumn;
        private int m_currentRow;
        /// <summary>
        /// True while MouseDown pushes a cell's mnemonic into the combo, so
        /// CmbMnemonics_SelectedIndexChanged does not write it back as a user choice.
        /// </summary>
        private bool m_bSettingcomboVal;
        /// <summary>
        /// True while the combo handler fills argument cells, so CurrentCellChanged skips
        /// AcceptChanges until the whole row is updated.
        /// </summary>
        private bool m_bSettingCellVal;
        /// <summary>
        /// The table name must equal the table style's MappingName for the custom column styles to
        /// apply.
        /// </summary>
        private DataTable LogicDataTable = new DataTable("LogicPrimitives");
        private LogicPrimitiveSchemaList list = LogicHelper.LogicPrimitiveSchemas;

        private ContextMenu gridcontextMenu;
        private MenuItem Insertabovemenuitem;
        private MenuItem Insertbelowmenuitem;
        private MenuItem deletemenuitem;
        #endregion

        #region Properties
        /// <summary>
        /// A read rebuilds the list from the table first, so it reflects edits made in the grid. A
        /// write replaces all of the table's rows.
        /// </summary>
        public LogicStatementList LogicStatementList
        {
            get
            {
                UpdateLogicStatementList();

                return m_LogicStatementList;
            }
            set
            {
                m_LogicStatementList = value;
                FillLogicDataTable();
            }
        }
        public int ColumnMnemonicsWidth
        {
            get
            {
                return m_colMnemonicsWidth;
            }
            set
            {
                m_colMnemonicsWidth = value;
            }
        }
        public int ColumnlArgumentWidth
        {
            get
            {
                return m_colArgumentWidth;
            }
            set
            {
                m_colArgumentWidth = value;
            }
        }
        public int ColumnlCommentWidth
        {
            get
            {
                return m_colCommentWidth;
            }
            set
            {
                m_colCommentWidth = value;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The combo's items come from the schemaList passed here, in its order. Every schema
        /// lookup elsewhere in the grid goes through LogicHelper.LogicPrimitiveSchemas instead.
        /// </summary>
        public LogicPrimitivesDatagrid(LogicPrimitiveSchemaList schemaList)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            string[] m_Mnemonics = new string[schemaList.Count];

            for (int i = 0; i < schemaList.Count; i++)
            {
                m_Mnemonics[i] = schemaList[i].Mnemonic;
            }

            CreateLogicPrimitiveTable(m_Mnemonics);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The menu items get indexes 0, 1 and 2; MouseDown shows and hides items by these
        /// positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.CaptionVisible = false;
            this.BackgroundColor = Color.White;
            this.AllowSorting = false;
            this.CurrentCellChanged += new EventHandler(this.LogicPrimitivesDatagrid_CurrentCellChanged);
            this.MouseDown += new MouseEventHandler(this.LogicPrimitivesDatagrid_MouseDown);

            this.gridcontextMenu = new ContextMenu();
            this.Insertabovemenuitem = new MenuItem();
            this.Insertbelowmenuitem = new MenuItem();
            this.deletemenuitem = new MenuItem();

            // 
            // gridcontextMenu
            // 
            this.gridcontextMenu.MenuItems.AddRange(new MenuItem[] { this.Insertabovemenuitem, this.Insertbelowmenuitem, this.deletemenuitem });
            // 
            // Insertabovemenuitem
            // 
            this.Insertabovemenuitem.Index = 0;
            this.Insertabovemenuitem.Text = "Insert row above";
            this.Insertabovemenuitem.Click += new EventHandler(this.Insertabovemenuitem_Click);
            // 
            // Insertbelowmenuitem
            // 
            this.Insertbelowmenuitem.Index = 1;
            this.Insertbelowmenuitem.Text = "Insert row below";
            this.Insertbelowmenuitem.Click += new EventHandler(this.Insertbelowmenuitem_Click);
            // 
            // deletemenuitem
            // 
            this.deletemenuitem.Index = 2;
            this.deletemenuitem.Text = "Delete row";
            this.deletemenuitem.Click += new EventHandler(this.deletemenuitem_Click);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the five table columns and a matching table style. The mnemonic and argument
        /// styles are read-only text columns whose text box hosts an input control, so their values
        /// change only through that control. Only the description column is a plain editable text
        /// column.
        /// </summary>
        private void CreateLogicPrimitiveTable(string[] m_Mnemonics)
        {
            DataGridTableStyle gridTableStyle;
            DataColumn pkLogicID ;
            pkLogicID = new DataColumn("Mnemonics", typeof(string)) ;

            LogicDataTable.Columns.Add(pkLogicID);
            LogicDataTable.Columns.Add ( new DataColumn( "Argument1", typeof(string)) ) ;
            LogicDataTable.Columns.Add(new DataColumn( "Argument2", typeof(string)) ) ;
            LogicDataTable.Columns.Add(new DataColumn( "Argument3", typeof(string)) ) ;
            LogicDataTable.Columns.Add(new DataColumn( "Description", typeof(string)) ) ;

            // No blank new-row line is offered, so rows are added only through the context menu's
            // insert items.
            LogicDataTable.DefaultView.AllowNew = false;

            gridTableStyle = new DataGridTableStyle();
            // Must equal the DataTable name; otherwise the grid ignores this style and shows
            // default columns.
            gridTableStyle.MappingName = "LogicPrimitives";
            this.TableStyles.Clear();
            gridTableStyle.PreferredRowHeight = 24;
            gridTableStyle.AllowSorting = false;
            this.ContextMenu = this.gridcontextMenu;

            //Mnemonics
            DataGridTextBox LogicIDStyle = new DataGridTextBox();
            LogicIDStyle.MappingName = "Mnemonics";
            LogicIDStyle.ReadOnly = true;
            LogicIDStyle.HeaderText = "Mnemonics";
            LogicIDStyle.Alignment = HorizontalAlignment.Left;
            LogicIDStyle.Width = m_colMnemonicsWidth;
            LogicIDStyle.DataGridDisableCell += new DataGridDisableCellHandler(SetEnableValues);

            ComboBox combo = new ComboBox();
            // The items are mnemonic strings, so SelectedValue is the mnemonic text itself.
            combo.DataSource = m_Mnemonics;
            combo.Width = m_colMnemonicsWidth - 5;
            combo.ContextMenu = this.gridcontextMenu;
            // DropDownList limits the choice to listed mnemonics. Setting Text then selects the
            // matching item, which MouseDown relies on.
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.SelectedIndexChanged += new EventHandler(CmbMnemonics_SelectedIndexChanged);
            combo.Cursor = Cursors.Arrow;
            // Hosted as Controls[0] of the column's text box. MouseDown,
            // CmbMnemonics_SelectedIndexChanged, AddNewRow and Edit all reach the combo through
            // that index.
            LogicIDStyle.TextBox.Controls.Add(combo);
            gridTableStyle.GridColumnStyles.Add(LogicIDStyle);

            //Argument 01
            DataGridTextBox argument1 = new DataGridTextBox();
            argument1.MappingName = "Argument1";
            // ReadOnly stops direct typing in the cell, so the value arrives only through the
            // up-down box.
            argument1.ReadOnly = true;
            argument1.HeaderText = "Argument-01";
            argument1.Alignment = HorizontalAlignment.Center;
            argument1.Width = m_colArgumentWidth;
            argument1.DataGridDisableCell += new DataGridDisableCellHandler(SetEnableValues);
            NumericUpDown numericUpDownArgs1 = new NumericUpDown();
            numericUpDownArgs1.TextAlign = HorizontalAlignment.Center;
            numericUpDownArgs1.Width = m_colArgumentWidth - 2; ;
            numericUpDownArgs1.Cursor = Cursors.Arrow;
            // The value is committed to the cell only on LostFocus, using the row and column
            // recorded in the control's Tag by Edit.
            numericUpDownArgs1.LostFocus += new EventHandler(DomainupDownArgs_LostFocus);
            argument1.TextBox.Controls.Add(numericUpDownArgs1);
            gridTableStyle.GridColumnStyles.Add(argument1);

            //Argument 02
            DataGridTextBox argument2 = new DataGridTextBox();
            argument2.MappingName = "Argument2";
            argument2.ReadOnly = true;
            argument2.HeaderText = "Argument-02";
            argument2.Alignment = HorizontalAlignment.Center;
            argument2.Width = m_colArgumentWidth;
            argument2.DataGridDisableCell += new DataGridDisableCellHandler(SetEnableValues);
            // Wired like the first argument column. All three up-down boxes share one LostFocus
            // handler and are told apart only by their Tag.
            NumericUpDown numericUpDownArgs = new NumericUpDown();
            numericUpDownArgs.TextAlign = HorizontalAlignment.Center;
            numericUpDownArgs.Width = m_colArgumentWidth - 2; 
            numericUpDownArgs.Cursor = Cursors.Arrow;
            numericUpDownArgs.LostFocus += new EventHandler(DomainupDownArgs_LostFocus);
            argument2.TextBox.Controls.Add(numericUpDownArgs);
            gridTableStyle.GridColumnStyles.Add(argument2);

            //Argument 03
            DataGridTextBox argument3 = new DataGridTextBox();
            argument3.MappingName = "Argument3";
            argument3.ReadOnly = true;
            argument3.HeaderText = "Argument-03";
            argument3.Alignment = HorizontalAlignment.Center;
            argument3.Width = m_colArgumentWidth;
            argument3.DataGridDisableCell += new DataGridDisableCellHandler(SetEnableValues);
            NumericUpDown numericUpDownArgs2 = new NumericUpDown();
            numericUpDownArgs2.TextAlign = HorizontalAlignment.Center;
            numericUpDownArgs2.Width = m_colArgumentWidth - 2;  
            numericUpDownArgs2.Cursor = Cursors.Arrow;
            numericUpDownArgs2.LostFocus += new EventHandler(DomainupDownArgs_LostFocus);
            argument3.TextBox.Controls.Add(numericUpDownArgs2);
            gridTableStyle.GridColumnStyles.Add(argument3);

            //Comment
            DataGridTextBoxColumn Description = new DataGridTextBoxColumn();
            Description.MappingName = "Description";
            Description.HeaderText = "Description";
            Description.Alignment = HorizontalAlignment.Left;
            Description.Width = m_colCommentWidth;
            gridTableStyle.GridColumnStyles.Add(Description);

            this.TableStyles.Add(gridTableStyle);
        }

        /// <summary>
        /// Replaces every row with one row per statement whose first token is a known mnemonic; a
        /// statement with an unknown mnemonic gets no row. Unused argument columns hold "NA".
        /// </summary>
        private void FillLogicDataTable()
        {
            DataRow row;
            LogicPrimitive primitive = null;

            LogicDataTable.Rows.Clear();

            // The first pass turns each period, comma and whitespace run into a space, and the
            // second collapses the resulting runs to one space. Example: "AND  3 . 4" becomes "AND
            // 3   4" and then "AND 3 4".
            string swapClose = "[.,]|\\s+|(\\s+[.,]\\s+)";
            string swapOPen = "\\s+";

            // This rewrites CodeSection on the caller's own statement objects.
            foreach (LogicStatement item in m_LogicStatementList)
            {
                if (item.CodeSection.Length != 0)
                {
                    item.CodeSection = System.Text.RegularExpressions.Regex.Replace(item.CodeSection, swapClose, " ");
                    item.CodeSection = System.Text.RegularExpressions.Regex.Replace(item.CodeSection, swapOPen, " ");
                }
            }
            
            foreach (LogicStatement LS in m_LogicStatementList)
            {
                if (LS.CodeSection.Length != 0 || !LS.CodeSection.StartsWith("LOGIC_ID"))
                {
                    // Tokens[0] is the mnemonic and Tokens[1..n] are the arguments; the split
                    // relies on the single spaces left by the passes above.
                    string[] Tokens = LS.CodeSection.Split(' ');
                    
                    primitive = new LogicPrimitive();
                    primitive.Schema = LogicHelper.LogicPrimitiveSchemas[Tokens[0]];
                    if (primitive.Schema != null)
                    {
                        for (int i = 1, count = primitive.Schema.NumberOfArguments ; i <= count; i++)
                        {
                            // A missing token, a non-number or a value above 65535 throws here.
                            // Nothing in this method catches it, so the exception leaves the
                            // LogicStatementList setter.
                            ushort argumentValue = UInt16.Parse(Tokens[i]);
                            primitive.Arguments[i-1] = argumentValue;
                        }

                        row = LogicDataTable.NewRow();
                        row["Mnemonics"] = primitive.Schema.Mnemonic;
                        int argumentCount = primitive.Schema.NumberOfArguments; 

                        // A count of 0 or above 3 matches no branch and leaves all three argument
                        // cells null.
                        if (argumentCount == 1)
                        {
                            row["Argument1"] = primitive.Arguments[0];
                            row["Argument2"] = "NA";
                            row["Argument3"] = "NA";
                        }
                        else if (argumentCount == 2)
                        {
                            row["Argument1"] = primitive.Arguments[0];
                            row["Argument2"] = primitive.Arguments[1];
                            row["Argument3"] = "NA";
                        }
                        else if (argumentCount == 3)
                        {
                            row["Argument1"] = primitive.Arguments[0];
                            row["Argument2"] = primitive.Arguments[1];
                            row["Argument3"] = primitive.Arguments[2];
                        }

                        row["Description"] = LS.CommentSection;

                        LogicDataTable.Rows.Add(row);
                    }


                }
            }

            // The same table object is rebound on every fill, so the style mapped to its name
            // keeps applying.
            this.DataSource = LogicDataTable;
        }

        /// <summary>
        /// Rebuilds the statement list from the rows in table order, numbering lines from 1.
        /// Example: a row AND, 3, 4, NA with description "x" joins to "AND 3 4 NA"; every NA text
        /// is then removed, and "//x" is appended. LogicStatement trims and splits "AND 3 4 //x"
        /// into code "AND 3 4" and comment "x".
        /// </summary>
        private void UpdateLogicStatementList()
        {
            // Clearing first lets the getter return the same list instance with fresh contents.
            m_LogicStatementList.Clear();

            LogicStatement stmt ;
            uint lineNumber = 1;

            foreach (DataRow row in LogicDataTable.Rows)
            {
                string statement = (row["Mnemonics"].ToString()
                                    + " " + row["Argument1"].ToString()
                                    + " " + row["Argument2"].ToString()
                                    + " " + row["Argument3"].ToString()).Replace("NA", "");
              
                string comment;

                // A whitespace-only description adds no comment. Otherwise the untrimmed text
                // follows the // marker.
                if (row["Description"].ToString().Trim().Length > 0)
                    comment = "//" + row["Description"].ToString();
                else
                    comment = "";

                stmt = new LogicStatement(statement + comment);
                stmt.LineNumber = lineNumber;

                lineNumber++;

                m_LogicStatementList.Add(stmt);
            }
        }

        /// <summary>
        /// Decides whether Edit may open a cell, where column 0 is the mnemonic and columns 1 to 3
        /// the arguments. A known mnemonic disables the argument columns beyond its argument count:
        /// with 0 arguments columns 1 to 3, with 1 columns 2 and 3, with 2 column 3. An unknown
        /// mnemonic leaves every cell enabled, except LOGIC_ID (compared ignoring case), which
        /// leaves only column 1 open among columns 0 to 3.
        /// </summary>
        public void SetEnableValues(object sender, DataGridDisableCellEventArgs e)
        {
            try
            {
                // A DBNull mnemonic cell fails this cast, and the catch below reports it with its
                // stack trace.
                string mnemonic = (string)this[e.Row, 0];
                
                LogicPrimitiveSchema schema = LogicHelper.LogicPrimitiveSchemas[mnemonic];

                //if LOGIC_ID do not populate mnemonic, argument 2 and argument 3
                if (schema == null)
                {
                    if (String.Compare(mnemonic, "LOGIC_ID", true) == 0)
                    {
                        if (e.Column == 0 || e.Column == 2 || e.Column == 3) //mnemonic and argument2 and argument 3
                            e.EnableValue = false;
                        else
                            e.EnableValue = true;                       
                    }

                    return;
                }

                int numOfArgs = schema.NumberOfArguments;

                //if number of args = 0 do not populate argument 1,argument 2, argument 3
                if ( numOfArgs == 0 )
                {
                    if (e.Column == 1 || e.Column == 2 || e.Column == 3)
                        e.EnableValue = false;
                    else 
                        e.EnableValue = true;
                }

                //if number of args = 1 do not populate argument 2, argument 3
                else if (numOfArgs == 1) 
                {
                    if (e.Column == 2 || e.Column == 3 )
                        e.EnableValue = false;
                    else
                        e.EnableValue = true;
                }

                //if number of args = 2 do not populate argument 3
                else if (numOfArgs == 2) 
                {
                    if (e.Column == 3 )
                        e.EnableValue = false;
                    else
                        e.EnableValue = true;
                }
                else
                    e.EnableValue = true;
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Moving to another cell commits the table: AcceptChanges ends any row still in edit mode
        /// and marks every row unchanged. The commit is skipped while the combo handler fills
        /// arguments, so a cell change raised during that update does not commit a half-filled row.
        /// </summary>
        private void LogicPrimitivesDatagrid_CurrentCellChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (!m_bSettingCellVal)
                    LogicDataTable.AcceptChanges();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Records the clicked cell for the menu and combo handlers. A click on a row header (row
        /// found, no column) gives the grid its context menu; a click anywhere else removes the
        /// grid's menu. For row 0 the insert-above and delete items are hidden, leaving only
        /// insert-below.
        /// </summary>
        private void LogicPrimitivesDatagrid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                HitTestInfo hittest = HitTest(e.X, e.Y);

                m_currentColumn = hittest.Column;
                m_currentRow = hittest.Row;

                if ((m_currentRow > -1) && (m_currentColumn <0))
                {
                    this.ContextMenu = this.gridcontextMenu;
                    if (m_currentRow == 0)
                    {
                        this.ContextMenu.MenuItems[0].Visible = false;
                        this.ContextMenu.MenuItems[2].Visible = false;
                    }
                    else
                    {
                        this.ContextMenu.MenuItems[0].Visible = true;
                        this.ContextMenu.MenuItems[2].Visible = true;
                    }
                }
                else
                    this.ContextMenu = null;

                // Clicks on headers or empty space stop here; only real cells go on to the combo
                // sync.
                if (m_currentRow < 0 || m_currentColumn < 0)
                    return;

                if (this.TableStyles.Count > 0)
                {
                    DataGridColumnStyle ccs = this.TableStyles[0].GridColumnStyles[m_currentColumn];

                    //Mnemonics
                    if (hittest.Column == 0)
                    {
                        if (this[m_currentRow, 0] != null)
                        {
                            m_bSettingcomboVal = true;
                            // Any failure while setting the text is ignored, and the combo keeps
                            // its previous item.
                            try
                            {
                                ((DataGridTextBoxColumn)ccs).TextBox.Controls[0].Text = this[m_currentRow, 0].ToString();
                            }
                            catch { }
                            m_bSettingcomboVal = false;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Applies a mnemonic picked in the combo to the row recorded by the last mouse-down and
        /// writes it to column 0. For a known schema it then sets unused argument cells to "NA" and
        /// fills used but unset cells with that argument's schema minimum, keeping values already
        /// present. Example: switching a row holding 5, NA, NA to a two-argument mnemonic keeps 5
        /// and puts Arguments[1].Minimum in column 2.
        /// </summary>
        private void CmbMnemonics_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_currentRow < 0 || m_bSettingcomboVal)
                return;

            // Column 0's style, whose text box hosts the combo as Controls[0].
            DataGridColumnStyle ccs = this.TableStyles[0].GridColumnStyles[0];

            string selectedValue = ((ComboBox)((DataGridTextBoxColumn)ccs).TextBox.Controls[0]).SelectedValue.ToString();
            LogicDataTable.Rows[m_currentRow][0] = selectedValue ;

            LogicPrimitiveSchema schema = LogicHelper.LogicPrimitiveSchemas[selectedValue];

            LogicDataTable.AcceptChanges();
            BeginEdit(ccs, m_currentRow);

            if (schema != null)
            {
                m_bSettingCellVal = true ;
                int numArgs = schema.NumberOfArguments;
                if (numArgs == 0)
                {
                    this[m_currentRow, 1] = "NA";
                    this[m_currentRow, 2] = "NA";
                    this[m_currentRow, 3] = "NA";
                }
                else if (numArgs == 1)
                {
                    // Null cells, such as those of a zero-argument row, count as "NA".
                    if (IsUnsetArgument(this[m_currentRow, 1]))
                        this[m_currentRow, 1] = schema.Arguments[0].Minimum;

                    this[m_currentRow, 2] = "NA";
                    this[m_currentRow, 3] = "NA";
                }
                else if (numArgs == 2)
                {
                    if (IsUnsetArgument(this[m_currentRow, 1]))
                        this[m_currentRow, 1] = schema.Arguments[0].Minimum;

                    if (IsUnsetArgument(this[m_currentRow, 2]))
                        this[m_currentRow, 2] = schema.Arguments[1].Minimum;

                    this[m_currentRow, 3] = "NA";
                }
                else
                {
                    if (IsUnsetArgument(this[m_currentRow, 1]))
                        this[m_currentRow, 1] = schema.Arguments[0].Minimum;

                    if (IsUnsetArgument(this[m_currentRow, 2]))
                        this[m_currentRow, 2] = schema.Arguments[1].Minimum;

                    if (IsUnsetArgument(this[m_currentRow, 3]))
                        this[m_currentRow, 3] = schema.Arguments[2].Minimum;
                }

                // Closes the edit opened above without aborting it and commits the filled row
                // before the flag lets CurrentCellChanged commit again.
                EndEdit(ccs, m_currentRow, false);
                LogicDataTable.AcceptChanges();
                m_bSettingCellVal = false;
            }
        }

        /// <summary>
        /// Only null, DBNull or the text NA count as unset. Any other value, such as a number left
        /// from the previous mnemonic, is kept.
        /// </summary>
        private static bool IsUnsetArgument(object value)
        {
            return value == null || value == DBNull.Value || value.ToString() == "NA";
        }

        /// <summary>
        /// Returns the index of the combo item equal to sMnemonics, ignoring case, or 0 when none
        /// matches. It takes the combo from the column under the last mouse-down, so
        /// m_currentColumn must be the mnemonic column when this is called.
        /// </summary>
        private int SetComboMenonicsText(string sMnemonics)
        {
            ComboBox cmbMenonics = (ComboBox)(this.TableStyles[0].GridColumnStyles[m_currentColumn] as
                                    DataGridTextBoxColumn).TextBox.Controls[0];

            for (int i = 0; i < cmbMenonics.Items.Count; i++)
            {
                if (String.Compare(cmbMenonics.Items[i].ToString(), sMnemonics, true) == 0)
                    return i;
            }
            
            return 0;
        }

        /// <summary>
        /// Inserts a default row at NewRowIndex, or one past it when IsRowBelow is set. Nothing
        /// happens when the last click found no row (-1). Example: with 3 rows and row 2 clicked,
        /// insert-below uses index 3, which appends the row at the end.
        /// </summary>
        private void AddNewRow(int NewRowIndex, bool IsRowBelow)
        {
            // GetType is called on DataSource, so the grid must already be bound; only a plain
            // DataTable binding, as FillLogicDataTable sets, passes.
            if (DataSource.GetType() == typeof(DataTable) && NewRowIndex >= 0)
            {
                //only move below the current row if it still lies within the table
                if (IsRowBelow == true)
                {
                    if (NewRowIndex + 1 <= LogicDataTable.Rows.Count)
                        NewRowIndex++;
                }

                DataGridColumnStyle ccs = this.TableStyles[0].GridColumnStyles[0];

                DataRow row = LogicDataTable.NewRow();
                // The new row's mnemonic is the combo's second item, at index 1, so the schema
                // list needs at least two entries.
                row[0] = ((ComboBox)((DataGridTextBoxColumn)ccs).TextBox.Controls[0]).Items[1].ToString() ;
                row[1] = "";
                row[2] = "NA";
                row[3] = "";
                row[4] = "";

               
                LogicDataTable.Rows.InsertAt(row, NewRowIndex);
                // EndEdit and AcceptChanges leave the new row committed like every other row.
                LogicDataTable.Rows[NewRowIndex].EndEdit();

                LogicDataTable.AcceptChanges();
            }

        }

        /// <summary>
        /// Insert-above uses the clicked row's own index, which pushes that row down by one.
        /// </summary>
        private void Insertabovemenuitem_Click(object sender, System.EventArgs e)
        {
            AddNewRow(m_currentRow, false);
        }

        private void Insertbelowmenuitem_Click(object sender, System.EventArgs e)
        {
            AddNewRow(m_currentRow, true);
        }

        /// <summary>
        /// Deletes the row under the last mouse-down after a Yes answer. The index check keeps a
        /// stale or -1 row from reaching Rows[].
        /// </summary>
        private void deletemenuitem_Click(object sender, System.EventArgs e)
        {
            if ((DataSource.GetType() == typeof(DataTable)) && 
                (MessageBox.Show("Do you want to delete the instruction?", "CustomLogic", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                                                                        == DialogResult.Yes))
            {
                if (m_currentRow >= 0 && m_currentRow < LogicDataTable.Rows.Count)
                {
                    DataRow row = LogicDataTable.Rows[m_currentRow];

                    if (row != null)
                    {
                        LogicDataTable.Rows.Remove(row);
                        LogicDataTable.AcceptChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the up-down value to the cell the control was last opened on, as recorded in
        /// its Tag by Edit.
        /// </summary>
        private void DomainupDownArgs_LostFocus(object sender, System.EventArgs e)
        {
            try
            {
                NumericUpDown domainUpDown = sender as NumericUpDown;

                // Tag holds Point(column, row), so X is the column and Y the row. Before Edit has
                // opened this box its Tag is null, the unboxing throws, and the catch shows the
                // error.
                Point editedCell = (Point)domainUpDown.Tag;
                this[editedCell.Y, editedCell.X] = domainUpDown.Value;
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        #endregion
    }

    #region DataGridDisableCellEventArgs
    /// <summary>
    /// Carries the row and column that Edit is about to open. EnableValue starts true, so a handler
    /// that sets nothing leaves the cell editable.
    /// </summary>
    public class DataGridDisableCellEventArgs : EventArgs
    {
        private int _column;
        private int _row;
        private bool _enablevalue = true;

        public DataGridDisableCellEventArgs(int row, int col)
        {
            _row = row;
            _column = col;
        }

        public int Column
        {
            get { return _column; }
            set { _column = value; }
        }

        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }

        public bool EnableValue
        {
            get { return _enablevalue; }
            set { _enablevalue = value; }
        }
    }
    #endregion

    #region DataGridTextBox
    /// <summary>
    /// Column style whose text box hosts one input control as Controls[0]. It opens a cell through
    /// the base editor only when its DataGridDisableCell handler allows it, and greys cells that
    /// the row's mnemonic does not use.
    /// </summary>
    public class DataGridTextBox : System.Windows.Forms.DataGridTextBoxColumn
    {
        /// <summary>
        /// Raised by Edit for each cell it may open. The grid subscribes SetEnableValues on all
        /// four of its DataGridTextBox columns.
        /// </summary>
        public event DataGridDisableCellHandler DataGridDisableCell;

        public DataGridTextBox()
            : base()
        {
        }

        /// <summary>
        /// Prepares the hosted control before the cell opens. The early branch opens the plain
        /// editor directly for a column above 1 without an up-down box, for column 0 on any row but
        /// 0, and for column 4. Every other case goes through range setup and the disable check. In
        /// this grid the combo column therefore opens freely except on row 0, while the argument
        /// columns always pass through the check.
        /// </summary>
        protected override void Edit(System.Windows.Forms.CurrencyManager source, int rowNum, System.Drawing.Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            // To catch cell values of Invalid Argument exception
            int columnIndex = DataGridTableStyle.GridColumnStyles.IndexOf(this);
            try
            {
                // To give the width of textbox
                TextBox.Controls[0].Width = Width - 2;

                if ((columnIndex > 1 && TextBox.Controls[0].GetType() != typeof(NumericUpDown)) 
                    ||((columnIndex == 0 && rowNum != 0 )
                    || columnIndex == 4))
                {
                    // To stimatiate the  base class Edit() method for validating 
                    // the cell of possible Invalid exception.
                    base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
                    return;

                }

                DataGridDisableCellEventArgs disableargs = null;

                string mnemonic = (string)this.DataGridTableStyle.DataGrid[rowNum, 0];
                
                LogicPrimitiveSchema schema = LogicHelper.LogicPrimitiveSchemas[mnemonic];

                if (TextBox.Controls[0].GetType() == typeof(System.Windows.Forms.NumericUpDown))
                {                                                        
                    System.Windows.Forms.NumericUpDown numericupdown = (System.Windows.Forms.NumericUpDown)TextBox.Controls[0];
                    // Records which cell this box was opened on, so DomainupDownArgs_LostFocus can
                    // write the value back to that cell.
                    numericupdown.Tag = new Point(columnIndex, rowNum);

                    if (schema != null)
                    {
                        // Column 1 maps to schema argument 0. When the column lies beyond the
                        // argument count, the range from the previous opening stays.
                        if (columnIndex <= schema.NumberOfArguments)
                        {
                            numericupdown.Maximum = schema.Arguments[columnIndex - 1].Maximum;
                            numericupdown.Minimum = schema.Arguments[columnIndex - 1].Minimum;
                        }
                    }
                    else
                    {
                        // Without a schema, the upper limit is UInt16's maximum, 65535.
                        numericupdown.Maximum = UInt16.MaxValue;
                        numericupdown.Minimum = UInt16.MinValue + 100; //minimum value for the configuration byte is 100
                    }

                    // An empty or NA cell starts at the minimum; otherwise the stored number is
                    // clamped into range. Example: with range 0 to 10, a cell holding 15 opens at
                    // 10. Text that is not an unsigned number throws into the catch's message box,
                    // and the cell does not open.
                    if (this.DataGridTableStyle.DataGrid[rowNum, columnIndex].ToString().Length == 0 
                        || this.DataGridTableStyle.DataGrid[rowNum, columnIndex].ToString()  == "NA")
                    {
                        numericupdown.Value = numericupdown.Minimum;
                    }
                    else
                    {
                        if (UInt32.Parse(this.DataGridTableStyle.DataGrid[rowNum, columnIndex].ToString()) < numericupdown.Minimum)
                            numericupdown.Value = numericupdown.Minimum;
                        else if (UInt32.Parse(this.DataGridTableStyle.DataGrid[rowNum, columnIndex].ToString()) > numericupdown.Maximum)
                            numericupdown.Value = numericupdown.Maximum;
                        else
                            numericupdown.Value = UInt32.Parse(this.DataGridTableStyle.DataGrid[rowNum, columnIndex].ToString());

                    }
                }
 



                //Enable/Disable Cells
                if (DataGridDisableCell != null)
                {
                    disableargs = new DataGridDisableCellEventArgs(rowNum, this.DataGridTableStyle.GridColumnStyles.IndexOf(this));
                    DataGridDisableCell(this, disableargs);
                }

                // When the handler answers false, base.Edit is not called and the cell stays
                // closed.
                if (disableargs.EnableValue)
                {
                    // To stimatiate the  base class Edit() method for validating 
                    // the cell of possible Invalid exception.
                    base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
                }           
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }           
        }


        public void DoPaint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {

            base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);

            g.DrawString("//Jane Doe, Springfield ", new Font("Tahoma", 8, FontStyle.Bold), new SolidBrush(Color.Green), bounds);
        }

        /// <summary>
        /// Paints the argument cells that the row's mnemonic does not use with a light grey
        /// background and white text, by the same column rules SetEnableValues uses for a known
        /// schema. For an unknown mnemonic, only LOGIC_ID (ignoring case) greys columns 2 and 3.
        /// Greyed cells still show their value.
        /// </summary>
        protected override void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum, System.Drawing.Brush backBrush, System.Drawing.Brush foreBrush, bool alignToRight)
        {
            int columnIndex = DataGridTableStyle.GridColumnStyles.IndexOf(this);
            object cellValue = this.DataGridTableStyle.DataGrid[rowNum, columnIndex];

            bool  disableCellPaint = false;

            string mnemonic = (string)this.DataGridTableStyle.DataGrid[rowNum, 0];

            LogicPrimitiveSchema schema = LogicHelper.LogicPrimitiveSchemas[mnemonic];

            if (schema != null)
            {
                int numArgs = schema.NumberOfArguments;
                if (numArgs == 0)
                {
                    if (columnIndex == 1 || columnIndex == 2 || columnIndex == 3 )
                        disableCellPaint = true;
                }
                else if (numArgs == 1)
                {
                    if (columnIndex == 2 || columnIndex == 3)
                        disableCellPaint = true;
                }
                else if (numArgs == 2)
                {
                    if (columnIndex == 3 )
                        disableCellPaint = true;
                }

                else
                {
                    disableCellPaint = false;
                }
            }
            else  
            {
                if (String.Compare(mnemonic, "LOGIC_ID", true) == 0)
                {
                    if (columnIndex == 2 || columnIndex == 3 )
                        disableCellPaint = true ;//argument2 and argument 3
                }
            }

            if (disableCellPaint == true)
            {
                backBrush = Brushes.LightGray;
                foreBrush = Brushes.White;
            }

            base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
        }
    }
    #endregion

}
