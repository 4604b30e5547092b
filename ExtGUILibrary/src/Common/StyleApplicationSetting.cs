/*
 * Builds one style application entry from a configuration parameter. The parameter's template id
 * picks the application type. Its attributes supply the style value, the linked style definition
 * from the supplied dictionary, and a target: a column, a group bar, or a node with an area
 * number. All reading happens once in the constructor, and afterwards the object only exposes
 * read-only properties. CompareTo orders entries by Id, ignoring case, and takes either another
 * entry or a bare id string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ExtGUILibrary.Common
{
    /// <summary>
    /// Collection of style application properties.
    /// </summary>
    public sealed class StyleApplicationSetting : IComparable
    {
        //**********************************
        #region Enumeration

        /// <summary>
        /// All possible type of styles applications.
        /// </summary>
        public enum eStyleApplicationType
        {
            /// <summary>
            /// Cell style application.
            /// </summary>
            CellStyleApplication = 0,

            /// <summary>
            /// Column group bar style application.
            /// </summary>
            GroupBarStyleApplication = 1,

            /// <summary>
            /// Tree node style application.
            /// </summary>
            NodeStyleApplication = 2,
        }
        #endregion

        //**********************************
        #region Fields

        private string m_strId = string.Empty;
        /// <summary>
        /// This default never survives construction, because the constructor either assigns the
        /// parsed type or throws.
        /// </summary>
        private eStyleApplicationType m_eStyleApplicationType = eStyleApplicationType.CellStyleApplication;
        /// <summary>
        /// Taken from StyleElementValue, or from StylePropertyValue when the first attribute is
        /// absent; it stays null when neither attribute exists.
        /// </summary>
        private string m_strStyleElementValue;
        /// <summary>
        /// Stays null when there is no StyleId attribute or its value is not a key of the supplied
        /// dictionary.
        /// </summary>
        private StyleDefinitionSetting m_StyleDefinitionSetting;
        /// <summary>
        /// Only the target id that matches the application type is filled; the other two stay null.
        /// </summary>
        private string m_strColumnId;
        private string m_strGroupBarId;
        private string m_strNodeId;
        /// <summary>
        /// Read only for node applications; it stays 0 when the attribute is absent, not numeric,
        /// or outside the int range.
        /// </summary>
        private int m_iAreaNumber;

        #endregion

        //**********************************
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="styleApplicationParam">Style application parameter.</param>
        /// <param name="styleDefSettingDict">Dictionary of style definition setting.</param>
        public StyleApplicationSetting(
            ParametersManager.Valorizations.Parameters.IParameter styleApplicationParam,
            Dictionary<string, StyleDefinitionSetting> styleDefSettingDict)
        {
            m_strId = styleApplicationParam.Id;

            try
            {
                // The template id must name a member, or give its number, exactly; for example
                // "NodeStyleApplication" and "2" both give NodeStyleApplication.
                m_eStyleApplicationType = (StyleApplicationSetting.eStyleApplicationType)
                    Enum.Parse(typeof(StyleApplicationSetting.eStyleApplicationType),
                    styleApplicationParam.TemplateId);
            }
            catch (Exception ex)
            {
                // Any parse failure, including a null or empty template id, is rethrown with the
                // template id and the original message, so construction stops here.
                throw new ExtGUILibraryException(
                    "StyleApplicationSetting::StyleApplicationSetting()",
                    "The '%1' template cannot be parsed! (%2)",
                    styleApplicationParam.TemplateId,
                    ex.Message);
            }

            ParametersManager.Valorizations.Attributes.IExtendedAttribute attribute;
            // StyleElementValue takes precedence. StylePropertyValue is consulted only when the
            // first attribute does not exist at all, not when its value is empty.
            attribute = styleApplicationParam.GetAttribute("StyleElementValue");
            if (attribute != null)
            {
                m_strStyleElementValue = attribute.AsString();
            }
            else
            {
                attribute = styleApplicationParam.GetAttribute("StylePropertyValue");
                if (attribute != null)
                {
                    m_strStyleElementValue = attribute.AsString();
                }
            }
            attribute = styleApplicationParam.GetAttribute("StyleId");
            if (attribute != null)
            {
                // A style id without a matching definition is ignored and raises no error, which
                // leaves Style null.
                if (styleDefSettingDict.ContainsKey(attribute.AsString()))
                {
                    m_StyleDefinitionSetting = styleDefSettingDict[attribute.AsString()];
                }
            }
            // Target attributes are read by type; for example, a GroupBarStyleApplication ignores
            // any ColumnId or NodeId attribute present on the parameter.
            if (m_eStyleApplicationType == eStyleApplicationType.CellStyleApplication)
            {
                attribute = styleApplicationParam.GetAttribute("ColumnId");
                if (attribute != null)
                {
                    m_strColumnId = attribute.AsString();
                }
            }
            else if (m_eStyleApplicationType == eStyleApplicationType.GroupBarStyleApplication)
            {
                attribute = styleApplicationParam.GetAttribute("GroupBarId");
                if (attribute != null)
                {
                    m_strGroupBarId = attribute.AsString();
                }
            }
            else if (m_eStyleApplicationType == eStyleApplicationType.NodeStyleApplication)
            {
                attribute = styleApplicationParam.GetAttribute("NodeId");
                if (attribute != null)
                {
                    m_strNodeId = attribute.AsString();
                }
                attribute = styleApplicationParam.GetAttribute("AreaNumber");
                if (attribute != null)
                {
                    try
                    {
                        // Parsed as a plain invariant-culture integer, so " 3" or "-3" parse,
                        // while "3.0" raises FormatException. Both caught failures leave the area
                        // number at 0.
                        m_iAreaNumber = int.Parse(
                            attribute.AsString(),
                            NumberStyles.Integer,
                            CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }
            }
        }
        #endregion

        //**********************************
        #region Functions

        /// <summary>
        /// Compare with other <see cref="StyleApplicationSetting"/> object or
        /// with other <see cref="string"/> Id value.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result;
            // Two entries compare by their ids, case-insensitively under the invariant culture;
            // for example, "Abc" and "ABC" give 0.
            if (obj is StyleApplicationSetting)
            {
                result = string.Compare(m_strId,
                    (obj as StyleApplicationSetting).m_strId,
                    true,
                    CultureInfo.InvariantCulture);
            }
            else if (obj.GetType() == typeof(string))
            {
                // A string argument is treated as an id, so an entry can be compared directly with
                // an id value using the same case-insensitive rule.
                result = string.Compare(m_strId,
                    (string)obj,
                    true,
                    CultureInfo.InvariantCulture);
            }
            else
            {
                // Any other argument type raises an ExtGUILibraryException that names the type.
                throw new ExtGUILibraryException(
                    "StyleApplicationSetting::CompateTo()",
                    "The object type '%1' is not supported!",
                    obj.GetType().ToString());
            }
            return result;
        }
        #endregion

        //**********************************
        #region Properties

        /// <summary>
        /// Gets the style application identifier.
        /// </summary>
        public string Id { get { return m_strId; } }

        /// <summary>
        /// Gets the style application type.
        /// </summary>
        public eStyleApplicationType Type { get { return m_eStyleApplicationType; } }

        /// <summary>
        /// Gets the style element value.
        /// </summary>
        public string StyleElementValue
        {
            get
            {
                return m_strStyleElementValue;
            }
        }

        /// <summary>
        /// Gets the style definition setting.
        /// </summary>
        public StyleDefinitionSetting Style { get { return m_StyleDefinitionSetting; } }

        /// <summary>
        /// Gets the column identifier.
        /// </summary>
        public string ColumnId
        {
            get { return m_strColumnId; }
        }

        /// <summary>
        /// Gets the group bar identifier.
        /// </summary>
        public string GroupBarId
        {
            get { return m_strGroupBarId; }
        }

        /// <summary>
        /// Gets the node identifier.
        /// </summary>
        public string NodeId { get { return m_strNodeId; } }

        /// <summary>
        /// Gets the area number.
        /// </summary>
        public int AreaNumber { get { return m_iAreaNumber; } }
        
        #endregion
    }
}
