/*
 * Holds a grid's settings. LoadConfiguration fills them from the "Grid" configuration of a model,
 * and Release clears them again for the next load. The load reads the boolean options, then the
 * styles, then the style applications that refer to those styles. It then builds the group bars
 * and columns, which look up those applications. The mode is set last, and a change of mode is
 * reported through GridModeChanged. Theme methods set the colours and visual styles apart from the
 * configuration. The constructor applies the blue theme, so these colours start filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
    /// <summary>
    /// Settings of a grid, read from its configuration model: the "Grid" configuration holds the
    /// grid options as attributes (GridMode, MultiSelection, HideNodeWithNoChild,
    /// OptimizedRootDataSourceId, ShowParameterTableBorders) and the sub-configurations
    /// "Grid.Styles", "Grid.StylesApplications", "Grid.GroupBars" and "Grid.Columns", one
    /// parameter per style, style application, node type and column. The colours and fonts of the
    /// bars are set by the themes.
    /// </summary>
    public sealed class PSGridSetting
    {
        public delegate void GridModeChangedEventHandler(eGridMode oldMode, eGridMode newMode);

        /// <summary>
        /// Id of the configuration that LoadConfiguration looks up, and the first part of each
        /// sub-configuration id.
        /// </summary>
        public const string _CONFIG_GRID = "Grid";
        private const string _SUBCONFIGID_SEPARATOR = ".";

        /// <summary>
        /// Starts uninitialized, so the first mode set by a load differs from it and raises
        /// GridModeChanged.
        /// </summary>
        private eGridMode m_eGridMode = eGridMode.Uninitialized;
        private readonly List<ColumnSetting> m_columnSettings = new List<ColumnSetting>();
        private readonly GroupBarDictionary m_groupBarSettings = new GroupBarDictionary();

        public event GridModeChangedEventHandler GridModeChanged;

        /// <summary>
        /// Uses the control default font and black text.
        /// </summary>
        public PSGridSetting() : this(Control.DefaultFont, Color.Black)
        {
        }

        public PSGridSetting(Font defaultFont, Color defaultTextColor)
        {
            DefaultFont = defaultFont;
            DefaultTextColor = defaultTextColor;
            DefaultReadonlyBackColor = Color.FromArgb(217, 217, 217);
            ReadOnlyCellBackColor = DefaultReadonlyBackColor;
            ReadOnlyColumnBackColor = DefaultReadonlyBackColor;
            // The default allows multi-selection until the configuration says otherwise.
            MultiSelection = true;
            DoEventsEnabled = false;
            SetDefaultBlueTheme();
        }

        #region Configuration

        /// <summary>
        /// Reads the settings from the model; a model without a "Grid" configuration leaves the
        /// grid uninitialized.
        /// </summary>
        public void LoadConfiguration(IModel configModel)
        {
            IConfiguration gridConfig = configModel.GetConfiguration(_CONFIG_GRID);
            if (gridConfig == null)
            {
                // Without a grid configuration, nothing is read and every current value stays as
                // it was.
                return;
            }

            // The current value serves as the default, so a missing or unparsable attribute leaves
            // the option unchanged.
            MultiSelection = ReadBoolean(gridConfig, "MultiSelection", MultiSelection);
            HideNodeWithNoChild = ReadBoolean(gridConfig, "HideNodeWithNoChild", HideNodeWithNoChild);
            ShowParameterTableBorders = ReadBoolean(gridConfig, "ShowParameterTableBorders", ShowParameterTableBorders);
            IAttribute attribute = gridConfig.GetAttribute("OptimizedRootDataSourceId");
            if (attribute != null)
            {
                OptimizedRootDataSourceId = attribute.AsString();
            }

            // Styles are collected first because the style applications refer to them. A later
            // style with the same id replaces an earlier one.
            Dictionary<string, StyleDefinitionSetting> styles = new Dictionary<string, StyleDefinitionSetting>();
            foreach (IParameter styleParam in GetSubConfigParameters(gridConfig, "Styles"))
            {
                StyleDefinitionSetting style = new StyleDefinitionSetting(styleParam);
                styles[style.Id] = style;
            }
            // Style applications are built next so that the group bars and columns below can look
            // theirs up.
            Dictionary<string, StyleApplicationSetting> styleApplications = new Dictionary<string, StyleApplicationSetting>();
            foreach (IParameter styleAppParam in GetSubConfigParameters(gridConfig, "StylesApplications"))
            {
                StyleApplicationSetting styleApplication = new StyleApplicationSetting(styleAppParam, styles);
                styleApplications[styleApplication.Id] = styleApplication;
            }
            // Group bars and columns are added to the existing lists. A second load without
            // Release therefore keeps the first load's entries.
            foreach (IParameter groupBarParam in GetSubConfigParameters(gridConfig, "GroupBars"))
            {
                m_groupBarSettings.Add(groupBarParam.Id, new GroupBarSetting(groupBarParam, styleApplications));
            }
            foreach (IParameter columnParam in GetSubConfigParameters(gridConfig, "Columns"))
            {
                m_columnSettings.Add(new ColumnSetting(columnParam, styleApplications));
            }
            // Columns are shown in the order of their ColNumber.
            m_columnSettings.Sort();

            attribute = gridConfig.GetAttribute("GridMode");
            eGridMode gridMode = eGridMode.Flat;
            if (attribute != null)
            {
                try
                {
                    // Enum.Parse is case-sensitive. Text that names no member throws
                    // ArgumentException, which leaves the mode at Flat.
                    gridMode = (eGridMode)Enum.Parse(typeof(eGridMode), attribute.AsString());
                }
                catch (ArgumentException)
                {
                }
            }
            // Set last, once the columns exist, because a change of mode rebuilds the grid.
            GridMode = gridMode;
        }

        /// <summary>
        /// Forgets the loaded configuration, so that another one can be loaded.
        /// </summary>
        public void Release()
        {
            // Resets only the lists, the mode and the root id. The boolean options, the filter
            // header and the colours keep their values.
            m_columnSettings.Clear();
            m_groupBarSettings.Clear();
            // Writes the field directly, so no GridModeChanged is raised.
            m_eGridMode = eGridMode.Uninitialized;
            OptimizedRootDataSourceId = null;
        }

        private static bool ReadBoolean(IConfiguration config, string attributeName, bool defaultValue)
        {
            bool value = defaultValue;
            IAttribute attribute = config.GetAttribute(attributeName);
            // TryParse accepts "true" or "false" in any case. On failure it sets value to false,
            // so the default is restored. For example, "yes" keeps the default.
            if (attribute != null && !bool.TryParse(attribute.AsString(), out value))
            {
                value = defaultValue;
            }
            return value;
        }

        private static IList<IParameter> GetSubConfigParameters(IConfiguration gridConfig, string subConfigName)
        {
            // With a configuration id of "Grid", asking for "Columns" looks up "Grid.Columns".
            IConfiguration subConfig = gridConfig.GetSubConfiguration(gridConfig.Id + _SUBCONFIGID_SEPARATOR + subConfigName);
            IList<IParameter> parameters = (subConfig != null) ? subConfig.GetParameters() : null;
            // An empty list is returned in place of null, so callers can loop without a check.
            return parameters ?? new List<IParameter>();
        }

        #endregion

        #region Grid options

        public eGridMode GridMode
        {
            get { return m_eGridMode; }
            set
            {
                eGridMode oldMode = m_eGridMode;
                // The field is stored before the event is raised, so a handler that reads GridMode
                // sees the new mode.
                m_eGridMode = value;
                if (oldMode != value && GridModeChanged != null)
                {
                    GridModeChanged(oldMode, value);
                }
            }
        }

        public List<ColumnSetting> ColumnSettings
        {
            get { return m_columnSettings; }
        }

        /// <summary>
        /// The setting of a column id, or null.
        /// </summary>
        public ColumnSetting GetColumnSetting(string columnId)
        {
            // Returns the first match in the sorted list, or null if none matches.
            return m_columnSettings.Find(column => column.Id == columnId);
        }

        public int GetVisibleColumnCount()
        {
            // Counts the columns whose Hidden flag is false.
            return m_columnSettings.FindAll(column => !column.Hidden).Count;
        }

        public GroupBarDictionary GroupBarSettings
        {
            get { return m_groupBarSettings; }
        }

        public FilterHeaderSetting FilterHeaderSetting { get; set; }

        /// <summary>
        /// Id of the group or configuration used as the root of the data source, or null for the
        /// whole model.
        /// </summary>
        public string OptimizedRootDataSourceId { get; set; }

        public bool MultiSelection { get; set; }

        public bool HideNodeWithNoChild { get; set; }

        public bool ShowParameterTableBorders { get; set; }

        public bool DoEventsEnabled { get; set; }

        #endregion

        #region Styles

        public Font DefaultFont { get; set; }

        public Color DefaultTextColor { get; set; }

        public Color DefaultReadonlyBackColor { get; private set; }

        public Color ReadOnlyCellBackColor { get; set; }

        public Color ReadOnlyColumnBackColor { get; set; }

        public GridVisualStyles HeaderBarStyle { get; private set; }

        public Office2007ColorScheme ScrollBarStyle { get; private set; }

        public Color GroupBarMainColor { get; private set; }

        public Color GroupBarDarkColor { get; private set; }

        public Color GridBackColor { get; private set; }

        public Color GridLineColor { get; private set; }

        /// <summary>
        /// Border drawn around the parameter tables, in the dark colour of the group bars.
        /// </summary>
        public GridBorder GridBorder
        {
            // A new border is built on each read, so it follows the current theme's dark colour.
            get { return new GridBorder(GridBorderStyle.Solid, GroupBarDarkColor); }
        }

        /// <summary>
        /// Only stores the six values and raises nothing. Grids already drawn pick them up only
        /// when they read them again.
        /// </summary>
        public void SetGeneralStyles(GridVisualStyles headerBarStyle, Office2007ColorScheme scrollBarStyle,
                                     Color groupBarMainColor, Color groupBarDarkColor,
                                     Color gridBackColor, Color gridLineColor)
        {
            HeaderBarStyle = headerBarStyle;
            ScrollBarStyle = scrollBarStyle;
            GroupBarMainColor = groupBarMainColor;
            GroupBarDarkColor = groupBarDarkColor;
            GridBackColor = gridBackColor;
            GridLineColor = gridLineColor;
        }

        /// <summary>
        /// Applied by the constructor, so a new setting always has a full set of colours.
        /// </summary>
        public void SetDefaultBlueTheme()
        {
            SetGeneralStyles(GridVisualStyles.Office2007Blue, Office2007ColorScheme.Blue,
                             Color.FromArgb(191, 219, 255), Color.FromArgb(101, 147, 207),
                             Color.White, Color.FromArgb(208, 215, 229));
        }

        /// <summary>
        /// Pairs the Silver visual style and scroll bar scheme with orange bar colours.
        /// </summary>
        public void SetDefaultOrangeTheme()
        {
            SetGeneralStyles(GridVisualStyles.Office2007Silver, Office2007ColorScheme.Silver,
                             Color.FromArgb(255, 213, 140), Color.FromArgb(255, 162, 75),
                             Color.White, Color.FromArgb(221, 221, 221));
        }

        #endregion
    }
}
