// Stand-in for the Syncfusion grid library: the style of a grid cell (type, value, colours, font, borders,
// alignment, choice list) as the cell models draw and edit it.
using System.Collections.Specialized;
using System.Drawing;
using Syncfusion.Drawing;
using Syncfusion.Styles;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridStyleInfo : StyleInfoBase
    {
        private GridFontInfo font;
        private GridBordersInfo borders;

        public string CellType { get { return Get("CellType", GridCellTypeName.TextBox); } set { Set("CellType", value); } }
        public object CellValue { get { return Get<object>("CellValue", null); } set { Set("CellValue", value); } }
        /// <summary>
        /// Text here is only CellValue.ToString(), and setting it stores the string itself as
        /// CellValue; the library's GridStyleInfo instead formats and parses the text through the
        /// style's Format and CellValueType.
        /// </summary>
        public string Text
        {
            get { object value = CellValue; return value == null ? string.Empty : value.ToString(); }
            set { CellValue = value; }
        }
        public object Tag { get { return Get<object>("Tag", null); } set { Set("Tag", value); } }
        public string Description { get { return Get("Description", string.Empty); } set { Set("Description", value); } }
        public bool ReadOnly { get { return Get("ReadOnly", false); } set { Set("ReadOnly", value); } }
        public bool Enabled { get { return Get("Enabled", true); } set { Set("Enabled", value); } }
        public Color TextColor { get { return Get("TextColor", SystemColors.WindowText); } set { Set("TextColor", value); } }
        public BrushInfo Interior { get { return Get<BrushInfo>("Interior", null); } set { Set("Interior", value); } }
        public Image BackgroundImage { get { return Get<Image>("BackgroundImage", null); } set { Set("BackgroundImage", value); } }
        public Color BackColor
        {
            get { BrushInfo interior = Interior; return interior == null ? SystemColors.Window : interior.BackColor; }
            set { Interior = new BrushInfo(value); }
        }
        public GridHorizontalAlignment HorizontalAlignment { get { return Get("HorizontalAlignment", GridHorizontalAlignment.Left); } set { Set("HorizontalAlignment", value); } }
        public GridVerticalAlignment VerticalAlignment { get { return Get("VerticalAlignment", GridVerticalAlignment.Middle); } set { Set("VerticalAlignment", value); } }
        public StringCollection ChoiceList { get { return Get<StringCollection>("ChoiceList", null); } set { Set("ChoiceList", value); } }
        public GridDropDownStyle DropDownStyle { get { return Get("DropDownStyle", GridDropDownStyle.Editable); } set { Set("DropDownStyle", value); } }

        public System.Windows.Forms.RightToLeft RightToLeft { get { return Get("RightToLeft", System.Windows.Forms.RightToLeft.Inherit); } set { Set("RightToLeft", value); } }
        public GridTextAlign TextAlign { get { return Get("TextAlign", GridTextAlign.Default); } set { Set("TextAlign", value); } }
        public System.Drawing.Text.HotkeyPrefix HotkeyPrefix { get { return Get("HotkeyPrefix", System.Drawing.Text.HotkeyPrefix.None); } set { Set("HotkeyPrefix", value); } }
        public StringTrimming Trimming { get { return Get("Trimming", StringTrimming.EllipsisCharacter); } set { Set("Trimming", value); } }
        public bool WrapText { get { return Get("WrapText", false); } set { Set("WrapText", value); } }

        /// <summary>The cell this style was made for.</summary>
        public GridStyleInfoIdentity CellIdentity { get; set; }

        public GridFontInfo ReadOnlyFont
        {
            get { return Font; }
        }

        public GridFontInfo Font
        {
            get
            {
                if (font == null)
                {
                    font = new GridFontInfo(this);
                }
                return font;
            }
        }

        public GridBordersInfo Borders
        {
            get
            {
                if (borders == null)
                {
                    borders = new GridBordersInfo(this);
                }
                return borders;
            }
        }

        /// <summary>The font to draw with, from the facename, size, bold and italic set on the style.</summary>
        public Font GdipFont
        {
            get
            {
                FontStyle style = (Font.Bold ? FontStyle.Bold : FontStyle.Regular) | (Font.Italic ? FontStyle.Italic : FontStyle.Regular)
                    | (Font.Underline ? FontStyle.Underline : FontStyle.Regular);
                return new Font(Font.Facename, Font.Size, style);
            }
        }

        internal T GetValue<T>(string name, T defaultValue)
        {
            return Get(name, defaultValue);
        }

        internal void SetValue(string name, object value)
        {
            Set(name, value);
        }
    }

    /// <summary>The font part of a cell style.</summary>
    public class GridFontInfo
    {
        private readonly GridStyleInfo owner;

        internal GridFontInfo(GridStyleInfo owner)
        {
            this.owner = owner;
        }

        public string Facename { get { return owner.GetValue("Font.Facename", System.Windows.Forms.Control.DefaultFont.Name); } set { owner.SetValue("Font.Facename", value); } }
        public float Size { get { return owner.GetValue("Font.Size", System.Windows.Forms.Control.DefaultFont.Size); } set { owner.SetValue("Font.Size", value); } }
        public bool Bold { get { return owner.GetValue("Font.Bold", false); } set { owner.SetValue("Font.Bold", value); } }
        public bool Italic { get { return owner.GetValue("Font.Italic", false); } set { owner.SetValue("Font.Italic", value); } }
        public bool Underline { get { return owner.GetValue("Font.Underline", false); } set { owner.SetValue("Font.Underline", value); } }
        public int Orientation { get { return owner.GetValue("Font.Orientation", 0); } set { owner.SetValue("Font.Orientation", value); } }

        /// <summary>Bold, Italic and Underline together.</summary>
        public System.Drawing.FontStyle FontStyle
        {
            get { return (Bold ? System.Drawing.FontStyle.Bold : 0) | (Italic ? System.Drawing.FontStyle.Italic : 0) | (Underline ? System.Drawing.FontStyle.Underline : 0); }
            set { Bold = (value & System.Drawing.FontStyle.Bold) != 0; Italic = (value & System.Drawing.FontStyle.Italic) != 0; Underline = (value & System.Drawing.FontStyle.Underline) != 0; }
        }
    }

    /// <summary>The row and column of the cell a style was made for.</summary>
    public class GridStyleInfoIdentity
    {
        public GridStyleInfoIdentity(int rowIndex, int colIndex)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
        }

        public int RowIndex { get; }

        public int ColIndex { get; }
    }

    /// <summary>The four borders of a cell style.</summary>
    public class GridBordersInfo
    {
        private readonly GridStyleInfo owner;

        internal GridBordersInfo(GridStyleInfo owner)
        {
            this.owner = owner;
        }

        public GridBorder Left { get { return owner.GetValue<GridBorder>("Borders.Left", null); } set { owner.SetValue("Borders.Left", value); } }
        public GridBorder Right { get { return owner.GetValue<GridBorder>("Borders.Right", null); } set { owner.SetValue("Borders.Right", value); } }
        public GridBorder Top { get { return owner.GetValue<GridBorder>("Borders.Top", null); } set { owner.SetValue("Borders.Top", value); } }
        public GridBorder Bottom { get { return owner.GetValue<GridBorder>("Borders.Bottom", null); } set { owner.SetValue("Borders.Bottom", value); } }
    }

    /// <summary>One border line of a cell.</summary>
    public class GridBorder
    {
        public GridBorder(GridBorderStyle style, Color color)
        {
            Style = style;
            Color = color;
        }

        public GridBorderStyle Style { get; }

        public Color Color { get; }
    }

    public enum GridBorderStyle { None, Solid, Dashed, Dotted }

    public enum GridHorizontalAlignment { Left, Center, Right }

    public enum GridVerticalAlignment { Top, Middle, Bottom }

    public enum GridTextAlign { Default, Left, Right }

    public enum GridDropDownStyle { Editable, Exclusive, AutoComplete }

    public enum GridShowCurrentCellBorder { AlwaysVisible, HideAlways, WhenGridActive, ThickBorder }

    public enum GridScrollbarMode { Disabled, Enabled, Automatic, Shared }

    /// <summary>The names of the built-in cell types.</summary>
    public sealed class GridCellTypeName
    {
        public const string TextBox = "TextBox";
        public const string Static = "Static";
        public const string CheckBox = "CheckBox";
        public const string ComboBox = "ComboBox";
        public const string NumericUpDown = "NumericUpDown";
        public const string Header = "Header";
        public const string ColumnHeaderCell = "ColumnHeaderCell";

        private GridCellTypeName()
        {
        }
    }
}
