/*
 * Shows sets of attributes in a virtual-mode grid, with one row per outer dictionary entry and one
 * column per distinct attribute id, and an Id column placed first. FillAttributesGrid builds the
 * columns, then a row-to-column map of attributes, then loads an AttributeCache that answers the
 * grid's value requests and writes edits back. On a click, the same map gives the attribute under
 * the cell, which is passed to AttributeSelectedEvent and kept for the context menu's copy
 * commands. Until FillAttributesGrid has run, these lookups find nothing.
 */
using ParametersManager.Valorizations.Attributes;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ModelViewerControl.Dialog
{
    /// <summary>
    /// AttributesList
    /// </summary>
    public partial class AttributesList : UserControl
    {
        /// <summary>
        /// Holds the grid's cell values, indexed by the same row and column numbers as
        /// displayedAttributes.
        /// </summary>
        private readonly AttributeCache attributeCache;

        /// <summary>
        /// This handler is called when an attribute select event happen.
        /// </summary>
        public AttributeSelected AttributeSelectedEvent;

        /// <summary>
        /// Attribute under the last mouse click, or null when that cell had none; the copy menu
        /// items read it.
        /// </summary>
        private IAttribute cellClickedRelatedAttribute;

        /// <summary>
        /// Row index to (column index to attribute); a cell with no attribute has no entry.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, IAttribute>> displayedAttributes = new Dictionary<int, Dictionary<int, IAttribute>>();

        /// <summary>
        /// Attribute id to the index of the grid column created for it in FillGridHeader.
        /// </summary>
        private readonly Dictionary<string, int> columnsByAttributeId = new Dictionary<string, int>();

        /// <summary>
        /// Every attribute id that gets a column; columns are added in the order its keys
        /// enumerate.
        /// </summary>
        readonly Dictionary<string, IAttribute> displayableAttributes = new Dictionary<string, IAttribute>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributesList"/> class.
        /// </summary>
        public AttributesList()
        {
            InitializeComponent();
            // The cache reads the grid's default fore colour and UpdateCellValue when Datagrid is
            // set, so this must follow InitializeComponent.
            attributeCache = new AttributeCache {Datagrid = attributesGrid};
        }

        /// <summary>
        /// Gets the dataGridView control.
        /// </summary>
        public DataGridView Grid => attributesGrid;

        /// <summary>
        /// Gets the cache.
        /// </summary>
        public AttributeCache Cache => attributeCache;

        /// <summary>
        /// Fills the attributes grid.
        /// </summary>
        /// <param name="attributes">The configuration element Id, current Dictionary of the attributes.</param>
        public void FillAttributesGrid(Dictionary<string, Dictionary<string, IAttribute>> attributes)
        {
            // Both are emptied first so the column indexes recorded in columnsByAttributeId start
            // again at 0.
            attributesGrid.Columns.Clear();
            attributesGrid.Rows.Clear();
            FillGridHeader(attributes);
            LoadAttributes(attributes);
        }

        void FillGridHeader(Dictionary<string, Dictionary<string, IAttribute>> attributesSets)
        {
            displayableAttributes.Clear();

            var stringType = new ParametersManager.Descriptors.DataTypes.StringType();
            var idAttributeName = "Id";
            var idAttribute = new StringAttribute(stringType, idAttributeName, false, "");
            // Entered before any set is read, so Id becomes the first column and a set's own Id
            // key is skipped by the check below.
            displayableAttributes[idAttributeName] = idAttribute;

            foreach (var attributesSet in attributesSets.Values)
                foreach (var attribute in attributesSet)
                {
                    var id = attribute.Key;
                    // The first occurrence of an id wins. For sets with keys {a, b} and {b, c},
                    // the ids are Id, a, b, c.
                    if (!displayableAttributes.ContainsKey(id))
                        displayableAttributes[id] = attribute.Value;
                }

            columnsByAttributeId.Clear();
            foreach (var id in displayableAttributes.Keys)
            {
                var nameColumn = new DataGridViewTextBoxColumn {Name = id, HeaderText = id, MinimumWidth = 10};
                nameColumn.Width = nameColumn.MinimumWidth;
                attributesGrid.Columns.Add(nameColumn);
                // The index is read after Add so that it is the one the grid assigned.
                columnsByAttributeId.Add(id, attributesGrid.Columns.IndexOf(nameColumn));
            }
        }

        void LoadAttributes(Dictionary<string, Dictionary<string, IAttribute>> attributesSets)
        {
            displayedAttributes.Clear();
            // Rows are numbered from 0 in the order the sets enumerate, which matches the grid's
            // virtual row indexes.
            var row = 0;
            foreach (var set in attributesSets)
            {
                var attributeName = set.Key;
                var attributes = set.Value;

                var displayedAttributesForTheRow = new Dictionary<int, IAttribute>();

                foreach (var elementId in displayableAttributes.Keys)
                {
                    var attribute = _FindAttributeFromId(attributes, elementId);
                    if (attribute != null)
                        displayedAttributesForTheRow.Add(columnsByAttributeId[elementId], attribute);
                    else if (elementId == "Id")
                    {
                        var stringType = new ParametersManager.Descriptors.DataTypes.StringType();
                        var idAttribute = new StringAttribute(stringType, "Id", false, attributeName);
                        displayedAttributesForTheRow.Add(columnsByAttributeId[elementId], idAttribute);
                    }
                }
                displayedAttributes.Add(row, displayedAttributesForTheRow);
                row++;
            }

            // Cells never set stay null, and the cache's GetValue shows them empty, grey and
            // read-only.
            attributeCache.SetSize(displayedAttributes.Count, attributesGrid.Columns.Count);
            foreach (var setInfo in displayedAttributes)
            {
                row = setInfo.Key;
                foreach (var attribute in setInfo.Value)
                {
                    var column=attribute.Key;
                    // SetAttribute also subscribes the cache to the attribute's ValueChanged
                    // event.
                    attributeCache.SetAttribute(row, column, attribute.Value);
                }
            }
            // Set last so that the virtual grid's value requests for the new rows find the cache
            // already filled.
            attributesGrid.RowCount = displayedAttributes.Count;
        }

        static IAttribute _FindAttributeFromId(IDictionary<string,IAttribute> attributes, string searchedAttributeId)
        {
            // Returns null when the set has no attribute with that id.
            if (attributes.TryGetValue(searchedAttributeId, out var attribute))
            {
                return attribute;
            }

            return null;
        }

        private void attributesGrid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // In virtual mode the grid stores no values and asks the cache for each cell's text.
            attributeCache.GetValue(e);
        }

        private void attributesGrid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            // The edited text is passed through the cache to the attribute's ChangeFromString.
            attributeCache.SetValue(e);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // The cache's GetValue treats a null array as locked, empty cells.
            attributeCache.Clear();
            attributesGrid.Rows.Clear();
            attributesGrid.Columns.Clear();
        }

        private void attributesGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Nothing is looked up when no handler is attached.
            if (AttributeSelectedEvent != null)
            {
                IAttribute attribute = null;
                if (displayedAttributes.ContainsKey(e.RowIndex))
                {
                    var attributesForTheRow = displayedAttributes[e.RowIndex];
                    if (attributesForTheRow.ContainsKey(e.ColumnIndex))
                    {
                        attribute = attributesForTheRow[e.ColumnIndex];
                    }
                }
                // Passes null for a header click (row index -1) or for a cell with no attribute,
                // so handlers must accept null.
                AttributeSelectedEvent(attribute);
            }
        }

        private void attributesGrid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Reset on every click so the copy commands never act on an attribute from an earlier
            // click.
            cellClickedRelatedAttribute = null;
            if (displayedAttributes.ContainsKey(e.RowIndex))
            {
                var attributesForTheRow = displayedAttributes[e.RowIndex];
                if (attributesForTheRow.ContainsKey(e.ColumnIndex))
                {
                    cellClickedRelatedAttribute = attributesForTheRow[e.ColumnIndex];
                }
            }
            if (cellClickedRelatedAttribute != null)
            {
                // The menu is shown only for a right click on a cell that has an attribute.
                if (e.Button == MouseButtons.Right)
                {
                    attributesGrid.ContextMenuStrip.Show(e.Location);
                }
            }
        }

        private void copyFullPathToClipboard_Click(object sender, EventArgs e)
        {
            if (cellClickedRelatedAttribute != null)
            {
                // For an attribute without a Parent nothing is copied and the clipboard is left as
                // it was.
                if (cellClickedRelatedAttribute.Parent != null)
                {
                    Clipboard.Clear();
                    Clipboard.SetText(cellClickedRelatedAttribute.Path);
                }
            }
        }

        private void copyGlobalPathToClipboard_Click(object sender, EventArgs e)
        {
            if (cellClickedRelatedAttribute != null)
            {
                if (cellClickedRelatedAttribute.Parent != null)
                {
                    Clipboard.Clear();
                    // The copied text is PMId, then a vertical bar, then Path.
                    Clipboard.SetText(cellClickedRelatedAttribute.PMId + "|" + cellClickedRelatedAttribute.Path);
                }
            }
        }
    }
}
