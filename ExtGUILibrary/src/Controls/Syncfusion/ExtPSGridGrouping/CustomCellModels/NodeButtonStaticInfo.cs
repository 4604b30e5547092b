using Syncfusion.Windows.Forms.Grid;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Class in charge of preserve the properties of the button
    /// </summary>
    internal sealed class NodeButtonStaticInfo
    {
        // Propiedades:
        #region Properties

        private bool m_IsLeft;
        /// <summary>
        /// Gets and sets whether the button is aligned to the left or right.
        /// </summary>
        public bool IsLeft
        {
            get { return m_IsLeft; }
            set { m_IsLeft = value; }
        }

        private int m_Width;
        /// <summary>
        /// Gets and sets to the width of the button.
        /// </summary>
        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        private int m_Indent;
        /// <summary>
        /// Gets and sets to the indent to determine the distance from the text
        /// </summary>
        public int Indent
        {
            get { return m_Indent; }
            set { m_Indent = value; }
        }

        private string m_Text;
        /// <summary>
        /// Gets and sets to the text of the button.
        /// </summary>
        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        private Color m_TextColor;
        /// <summary>
        /// Gets and sets the text color.
        /// </summary>
        public Color TextColor
        {
            get { return m_TextColor; }
            set { m_TextColor = value; }
        }

        private bool m_Enabled;
        /// <summary>
        /// Gets and sets whether the button is availble or not.
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        private Color m_BackColor;
        /// <summary>
        /// Gets and sets the background color.
        /// </summary>
        public Color BackColor
        {
            get { return m_BackColor; }
            set { m_BackColor = value; }
        }

        private bool m_ForceBackColor;
        /// <summary>
        /// Gets and sets whether to apply always the back color.
        /// </summary>
        public bool ForceBackColor
        {
            get { return m_ForceBackColor; }
            set { m_ForceBackColor = value; }
        }

        private GridVerticalAlignment m_TextVerticalAlignment;
        /// <summary>
        /// Gets and sets the vertical text alignment.
        /// </summary>
        public GridVerticalAlignment VerticalAlignment
        {
            get { return m_TextVerticalAlignment; }
            set { m_TextVerticalAlignment = value; }
        }

        private GridHorizontalAlignment m_TextHorizontalAlignment;
        /// <summary>
        /// Gets and sets the horizontal text alignment.
        /// </summary>
        public GridHorizontalAlignment HorizontalAlignment
        {
            get { return m_TextHorizontalAlignment; }
            set { m_TextHorizontalAlignment = value; }
        }

        private bool m_FlatStyle;
        /// <summary>
        /// Gets and sets the flat style.
        /// </summary>
        public bool FlatStyle
        {
            get { return m_FlatStyle; }
            set { m_FlatStyle = value; }
        }

        private Image m_ButtonImage;
        /// <summary>
        /// Gets and sets the image shown for the button.
        /// </summary>
        public Image ButtonImage
        {
            get { return m_ButtonImage; }
            set { m_ButtonImage = value; }
        }

        #endregion

        /// <summary>
        /// Also the button height the renderer centres the button on.
        /// </summary>
        public const int _BUTTON_DEFAULT_SIZE = 20;

        /// <summary>
        /// Constructor
        /// </summary>
        public NodeButtonStaticInfo()
        {
            // Defaults: a 20 pixel left button, no indent, no text, enabled, black text on the
            // control's default back colour, centred.
            m_IsLeft = true;
            m_Width = _BUTTON_DEFAULT_SIZE;
            m_Indent = 0;
            m_Text = null;
            m_TextColor = Color.Black;
            m_Enabled = true;
            m_BackColor = Control.DefaultBackColor;
            m_ForceBackColor = false;
            m_TextHorizontalAlignment = GridHorizontalAlignment.Center;
            m_TextVerticalAlignment = GridVerticalAlignment.Middle;
            m_FlatStyle = false;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public static NodeButtonStaticInfo _Default()
        {
            // A new instance on every call, so callers may change the result without affecting
            // others.
            return new NodeButtonStaticInfo();
        }
    }
}
