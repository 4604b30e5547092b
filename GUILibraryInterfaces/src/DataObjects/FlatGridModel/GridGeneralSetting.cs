using System;
using System.Drawing;
using System.Xml.Serialization;

namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    /// <summary>
    /// Plain settings holder that validates nothing. SelectionMode takes any int, even outside 0–4,
    /// and colours are free strings parsed elsewhere. Font sizes are ushort, so they cannot be
    /// negative, and they start at 0. The bools start false, and DeleteAction starts at its enum's
    /// zero value. Fonts, colours and OptimizedRootDataSourceId are null until set.
    /// </summary>
    [Serializable]
    public class GridGeneralSetting
    {
        /// <summary>
        /// Defines selection mode of Grid
        /// 0 : No selection
        /// 1 : Cell selection
        /// 2 : Full row selection
        /// 3 : Row with exception cells not selectable selection
        /// 4 : Full row selection when clicking on line
        /// </summary>
        public int SelectionMode { get; set; }

        /// <summary>
        /// Show raw header or not
        /// </summary>
        public bool RowHeadersVisible { get; set; }

        /// <summary>
        /// Allow the user to select multiple cells at the same time
        /// </summary>
        public bool MultiSelection { get; set; }

        /// <summary>
        /// Color of the Grid Back Color
        /// Exemple of possible values: blue/BlueViolet/white/black/#FAFAD2/ffBFBF
        /// </summary>
        public string DefaultBackColor { get; set; }

        /// <summary>
        /// Color of the cell when mouse is passing over it
        /// Exemple of possible values: blue/BlueViolet/white/black/#FAFAD2/ffBFBF
        /// </summary>
        public string DefaultForeColor { get; set; }

        /// <summary>
        /// Selection Color of the Grid Back Color
        /// Exemple of possible values: blue/BlueViolet/white/black/#FAFAD2/ffBFBF
        /// </summary>
        public string DefaultSelectionBackColor { get; set; }

        /// <summary>
        /// Selection Color of the cell when mouse is passing over it
        /// Exemple of possible values: blue/BlueViolet/white/black/#FAFAD2/ffBFBF
        /// /!\ DefaultSelectionForeColor is equivalent to Fore Color of the cell + the actual color of selection mode
        /// therefore if we use green/blue/red/yellow in Fore Color of the cell,
        /// the cell will also be displayed in this color but with the selectionMode color.
        /// </summary>
        public string DefaultSelectionForeColor { get; set; }

        /// <summary>
        /// Police Name Used Into the Grid
        /// </summary>
        public string DefaultFontFamily { get; set; }

        /// <summary>
        /// Police Size Used Into the Grid
        /// </summary>
        public ushort DefaultFontSize { get; set; }

        /// <summary>
        /// Column Header Back Color
        /// Exemple of possible values: blue/BlueViolet/white/black/#FAFAD2/ffBFBF
        /// </summary>
        public string ColHeaderBackColor { get; set; }

        /// <summary>
        /// Column Header Fore Color
        /// Exemple of possible values: blue/BlueViolet/white/black/#FAFAD2/ffBFBF
        /// </summary>
        public string ColHeaderForeColor { get; set; }

        /// <summary>
        /// Column Header Police Name
        /// </summary>
        public string ColHeaderFontFamily { get; set; }

        /// <summary>
        /// Column Header Police Size
        /// </summary>
        public ushort ColHeaderFontSize { get; set; }

        /// <summary>
        /// Column Header Font style Italic, bold,
        /// </summary>
        public FontStyle ColHeaderFontStyle { get; set; }

        /// <summary>
        /// Null until set; no default is supplied here.
        /// </summary>
        public string AlternateBackColor { get; set; }

        /// <summary>
        /// Id of the Data of the RootDataSource, required in multiple grids architecture to maximize performance
        /// </summary>
        public string OptimizedRootDataSourceId { get; set; }

        /// <summary>
        /// Defines if control contextMenu is handled by Project1 or Handled by the Grid
        /// </summary>
        public bool HandleContextMenu { get; set; }

        /// <summary>
        /// Defines if control copy/paste is handled by Project1 or Handled by the Grid
        /// </summary>
        public bool HandleEnterKey { get; set; }

        /// <summary>
        /// Defines if control delete action is handled by Project1 or Handled by the Grid
        /// </summary>
        public bool HandleDeleteKey { get; set; }

        /// <summary>
        /// Define delete behaviour
        /// 0 : DataObject is removed from the DataSource
        /// 1 : One of the grid columns is changed to status +':UNDEFINED' DataSource is unchanged
        /// </summary>
        public DeleteActions DeleteAction { get; set; }

        /// <summary>
        /// Starts false, like the other bool settings.
        /// </summary>
        public bool ReadOnly { get; set; }
    }
}
