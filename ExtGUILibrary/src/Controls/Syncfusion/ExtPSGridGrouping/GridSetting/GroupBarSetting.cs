/*
 * Builds one group bar's settings from its configuration parameter. The parameter's id becomes the
 * setting's id. Three optional attributes name the linked attribute and the style element's type
 * and name. From all the grid's style applications, it keeps those aimed at this bar to map each
 * element value to a style.
 */
using System.Collections.Generic;
using ExtGUILibrary.Common;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
    /// <summary>
    /// Group bar options of one node type, read from a parameter of the grid configuration: the
    /// attribute that labels the bar, the element that chooses its style and the styles by value.
    /// </summary>
    public sealed class GroupBarSetting
    {
        public GroupBarSetting(IParameter groupBarParam, Dictionary<string, StyleApplicationSetting> styleAppSettingDict)
        {
            Id = groupBarParam.Id;
            ElementValueStyleDictionary = new Dictionary<string, StyleDefinitionSetting>();
            foreach (StyleApplicationSetting styleApplicationSetting in styleAppSettingDict.Values)
            {
                // Keeps only group bar applications for this bar's id that name an element value.
                // Null values are skipped, because a null key would throw.
                if (styleApplicationSetting.Type == StyleApplicationSetting.eStyleApplicationType.GroupBarStyleApplication &&
                    styleApplicationSetting.GroupBarId == Id && styleApplicationSetting.StyleElementValue != null)
                {
                    // Assigning through the indexer means a later application with the same value
                    // replaces an earlier one.
                    ElementValueStyleDictionary[styleApplicationSetting.StyleElementValue] = styleApplicationSetting.Style;
                }
            }
            // Each attribute is optional. Missing ones leave the name null and the element type at
            // its enum default.
            IAttribute attribute = groupBarParam.GetAttribute("LinkedAttributeName");
            if (attribute != null)
            {
                LinkedAttributeName = attribute.AsString();
            }
            IExtendedAttribute styleElementType = groupBarParam.GetAttribute("StyleElementType");
            if (styleElementType != null)
            {
                StyleElementType = ElementType.Parse(styleElementType);
            }
            attribute = groupBarParam.GetAttribute("StyleElementName");
            if (attribute != null)
            {
                StyleElementName = attribute.AsString();
            }
        }

        public string Id { get; private set; }

        public string LinkedAttributeName { get; private set; }

        public eElementType StyleElementType { get; private set; }

        public string StyleElementName { get; private set; }

        public Dictionary<string, StyleDefinitionSetting> ElementValueStyleDictionary { get; private set; }
    }
}
