using System;
using System.Drawing;
using System.Globalization;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ExtGUILibrary.Common
{
    #region Delegates for call-Up functions from Library
    /// <summary>
    /// This delegate is used to provide a mean for retrieving the full path on the file system of the
    /// file which contains the actual Bitmap image from its relative path value specified in an attribute
    /// of a StyleDefinition.
    /// The StyleDefinitionSetting class automatically reads from the ParametersManager the Bitmap
    /// definitions but it doesn't know the absolute path of the matching files because of the generic
    /// concept of the ParametersManager function. Instead, the caller of this class will provide the
    /// function that will provide the absolute path of a file of the file system from its relative path
    /// (for instance, relative the 'data definition files subfolder inside the local environment folder
    /// structure)
    /// </summary>
    /// <param name="bitmapRelativePath">Relative to some PIECES folder location, e.g. the absolute or
    /// relative path of the Bitmap to return</param>
    /// <returns>The absolute path of a file</returns>
    public delegate string KernelGetFullAbsoluteBitmapsPath(string bitmapRelativePath);
    #endregion

    /// <summary>
    /// Style read from one configuration parameter; its template id picks the kind of style and so
    /// which attributes are read. Sorting compares ids case-insensitively.
    /// </summary>
    public sealed class StyleDefinitionSetting : IComparable
    {
        #region Enumerations
        public enum eStyleType
        {
            TextStyle,
            BmpStyle,
            CheckBoxStyle,
        }

        public enum eBitmapDisplayMode
        {
            Center,
            Normal,
            Stretch,
        }
        #endregion

        /// <summary>
        /// Defaults are set before parsing so a missing or unparsable attribute leaves the default:
        /// width 16, centred display.
        /// </summary>
        public StyleDefinitionSetting(IParameter styleDefinitionParam)
        {
            m_strId = styleDefinitionParam.Id;
            m_iDisplayWidth = DEFAULTS_BMP_DISPLAY_WIDTH;
            m_eBitmapDisplayMode = eBitmapDisplayMode.Center;
            try
            {
                // Enum.Parse is case-sensitive here, so the template id must match a member name
                // exactly; any failure, including a null id, becomes an ExtGUILibraryException.
                m_eStyleType = (eStyleType)(Enum.Parse(typeof(eStyleType), styleDefinitionParam.TemplateId));
            }
            catch (Exception exception)
            {
                throw new ExtGUILibraryException("StyleDefinitionSetting::StyleDefinitionSetting()", "The '%1' template cannot be parsed! (%2)",
                    styleDefinitionParam.TemplateId, exception.Message);
            }

            // A CheckBoxStyle reads no attributes and keeps only its id and type.
            if (m_eStyleType == eStyleType.TextStyle)
            {
                IExtendedAttribute FontNamePar = styleDefinitionParam.GetAttribute("FontName");
                if (FontNamePar != null)
                    m_strFontName = FontNamePar.AsString();

                IExtendedAttribute BoldPar = styleDefinitionParam.GetAttribute("Bold");
                if (BoldPar != null)
                {
                    try
                    {
                        // An invalid value is ignored and Bold stays false; bool.Parse accepts
                        // "true" or "false" in any case.
                        m_bBold = bool.Parse(BoldPar.AsString());
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }

                IExtendedAttribute ItalicPar = styleDefinitionParam.GetAttribute("Italic");
                if (ItalicPar != null)
                {
                    try
                    {
                        m_bItalic = bool.Parse(ItalicPar.AsString());
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }

                IExtendedAttribute FontSizePar = styleDefinitionParam.GetAttribute("FontSize");
                if (FontSizePar != null)
                {
                    try
                    {
                        // Invariant culture keeps parsing independent of the machine locale; a
                        // value outside the short range or not a number leaves the size at 0.
                        m_iFontSize = short.Parse(FontSizePar.AsString(), CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }

                IExtendedAttribute FontColorPar = styleDefinitionParam.GetAttribute("FontColor");
                if (FontColorPar != null)
                    m_cFontColor = Color.FromName(FontColorPar.AsString());

                IExtendedAttribute BackColorPar = styleDefinitionParam.GetAttribute("BackColor");
                if (BackColorPar != null)
                    m_cBackColor = Color.FromName(BackColorPar.AsString());
            }
            else if (m_eStyleType == eStyleType.BmpStyle)
            {
                IExtendedAttribute BmpPathPar = styleDefinitionParam.GetAttribute("BmpPath");
                if (BmpPathPar != null)
                    m_strBitmapPath = BmpPathPar.AsString();

                IExtendedAttribute BmpDisplayWidthPar = styleDefinitionParam.GetAttribute("BmpDisplayWidth");
                if (BmpDisplayWidthPar != null)
                {
                    try
                    {
                        // Same rule as the font size: a bad value keeps the 16 pixel default.
                        m_iDisplayWidth = short.Parse(BmpDisplayWidthPar.AsString(), CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }

                IExtendedAttribute BmpDisplayModePar = styleDefinitionParam.GetAttribute("BmpDisplayMode");
                if (BmpDisplayModePar != null)
                {
                    try
                    {
                        // Every exception is swallowed, so an unknown mode name leaves Center.
                        m_eBitmapDisplayMode = (eBitmapDisplayMode)(Enum.Parse(typeof(eBitmapDisplayMode), BmpDisplayModePar.AsString()));
                    }
                    catch
                    {
                    }
                }
            }
        }

        #region Internal Methods
        public int CompareTo(object obj)
        {
            if (obj is StyleDefinitionSetting)
            {
                // Lets a sorted list of settings be searched directly with a plain id string.
                return (string.Compare(m_strId, (obj as StyleDefinitionSetting).m_strId, true, CultureInfo.InvariantCulture));
            }
            else if (obj.GetType() == typeof(string))
            {
                return (string.Compare(m_strId, obj as string, true, CultureInfo.InvariantCulture));
            }
            else
                throw new ExtGUILibraryException("StyleDefinitionSetting::CompateTo()",
                    "The object type '%1' is not supported!", obj.GetType().ToString());
        }
        #endregion

        #region Properties
        public string Id
        {
            get { return m_strId; }
        }

        public eStyleType Type
        {
            get { return m_eStyleType; }
        }

        public string FontName
        {
            set { m_strFontName = value; }
            get { return m_strFontName; }
        }

        public bool Bold
        {
            get { return m_bBold; }
            set { m_bBold = value; }
        }

        public bool Italic
        {
            get { return m_bItalic; }
            set { m_bItalic = value; }
        }

        public short FontSize
        {
            get { return m_iFontSize; }
            set { m_iFontSize = value; }
        }

        public Color FontColor
        {
            get { return m_cFontColor; }
            set { m_cFontColor = value; }
        }

        public Color BackColor
        {
            get { return m_cBackColor; }
            set { m_cBackColor = value; }
        }

        public string BitmapPath
        {
            get { return m_strBitmapPath; }
            set { m_strBitmapPath = value; }
        }

        public int BitmapDisplayWidth
        {
            get { return m_iDisplayWidth; }
            // The cast drops high bits without checking, so 70000 is stored as 4464.
            set { m_iDisplayWidth = (short)value; }
        }

        public eBitmapDisplayMode BitmapDisplayMode
        {
            get { return m_eBitmapDisplayMode; }
            set { m_eBitmapDisplayMode = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The image is loaded once and cached, so later calls ignore the delegate passed in. A
        /// missing file gives the exclamation icon and an unreadable image the error icon, so the
        /// caller always gets an image for those failures. The loaded file stays locked while the
        /// image lives.
        /// </summary>
        public Image GetBitmapImage(KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath)
        {
            if (m_BitmapImage == null)
            {
                try
                {
                    m_BitmapImage = Image.FromFile(getFullAbsoluteBitmapsPath(m_strBitmapPath));
                }
                catch (OutOfMemoryException)
                {
                    m_BitmapImage = Bitmap.FromHicon(SystemIcons.Error.Handle);
                }
                catch (System.IO.FileNotFoundException)
                {
                    m_BitmapImage = Bitmap.FromHicon(SystemIcons.Exclamation.Handle);
                }
                catch (ArgumentException)
                {
                    m_BitmapImage = Bitmap.FromHicon(SystemIcons.Error.Handle);
                }
            }

            return m_BitmapImage;
        }

        /// <summary>
        /// Returns the cell-selection background color as a mix of the cellBackColor and gray color, to display
        /// the selection only with small background color change, but keeping a relatively high readability
        /// </summary>
        public static Color _GetSelectionBackColor(Color cellBackColor)
        {
            // Weighted two thirds toward the cell colour. Example: white cell (255) with a
            // highlight channel of 0 gives (510 + 0) / 3 = 170. Alpha is always 255.
            return Color.FromArgb((cellBackColor.R * 2 + SystemColors.Highlight.R) / 3, (cellBackColor.G * 2 + SystemColors.Highlight.G) / 3, (cellBackColor.B * 2 + SystemColors.Highlight.B) / 3);
        }
        #endregion

        #region Constants
        private const short DEFAULTS_BMP_DISPLAY_WIDTH = 16; // 16 pixels
        #endregion

        #region Attributes
        // Style that is currently taken into account for the display of a DataDefinition
        private string m_strId = string.Empty;

        private eStyleType m_eStyleType = eStyleType.TextStyle;

        // Parameters related to a Text StyleType
        private string m_strFontName;
        private bool m_bBold;
        private bool m_bItalic;
        private short m_iFontSize;
        private Color m_cFontColor;
        private Color m_cBackColor;

        // Parameters related to a Bitmap StyleType
        private string m_strBitmapPath = string.Empty;
        private short m_iDisplayWidth;
        private Image m_BitmapImage;
        private eBitmapDisplayMode m_eBitmapDisplayMode;
        #endregion
    }
}
