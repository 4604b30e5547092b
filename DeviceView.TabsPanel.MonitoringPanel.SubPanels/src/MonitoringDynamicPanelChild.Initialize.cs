/*
 * Builds the monitoring child's content for one parameter. Each allowed widget description yields
 * three things: a hidden control in the container, one link per mapping registered with the
 * linker, and a combo box entry that pairs the description's label with the control. Each link is
 * keyed by a path built from the parameter and an attribute id. The kernel supplies the linker,
 * and its internal service runner is stored in a field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ArchitectureLayer.Architecture;
using GUILibrary.Panels;
using GUILibraryInterfaces.LinkerWidgetToPM;
using ParametersManager.Valorizations.Parameters;

namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
    public partial class MonitoringDynamicPanelChild
    {
        /// <summary>
        /// Makes one widget per allowed description, links each mapped PS property to the
        /// parameter's attribute (or to a property of it), and lists the widgets in the view combo
        /// box; the first one is shown. PSHidden mappings act on the child itself.
        /// </summary>
        private void InitializeComponent2(IParameter parameterToDisplay, IList<WidgetDescription> allowedWidgets, IKernel kernel)
        {
            linker = new Linker.Linker(this, kernel);
            m_ExecuteInternalService = kernel.ServicesManager.ExecuteInternalService;

            cmbView.Items.Clear();
            foreach (WidgetDescription description in allowedWidgets)
            {
                // The widget type needs a public parameterless constructor and must derive from
                // Control, or this throws.
                Control widget = (Control)Activator.CreateInstance(description.WidgetType);
                widget.Visible = false;
                pnContainer.Controls.Add(widget);

                foreach (WidgetMapping mapping in description.MappingList)
                {
                    // For example, attribute "Min" gives "ATB#Min", and with property "Unit" it
                    // becomes "ATB#Min|PPT#Unit".
                    string attributeId = "ATB#" + mapping.Attribute;
                    RegisteredBaseItem item;
                    if (mapping.PropertyName == _PSHIDDEN_PROPERTY_NAME)
                    {
                        item = new RegisteredBaseItem();
                    }
                    else
                    {
                        // The cast requires the widget type to implement IWidgetControl. Only
                        // mappings that are not PSHidden reach this cast.
                        item = new RegisteredItem { Widget = (IWidgetControl)widget, RelatedAttribute = parameterToDisplay.GetAttribute(mapping.Attribute) };
                    }
                    if (mapping.IsProperty)
                    {
                        attributeId += "|PPT#" + mapping.Property;
                        // A property mapping carries no attribute object, so only the path string
                        // identifies what it targets.
                        item.RelatedAttribute = null;
                    }
                    item.PsPropertyName = mapping.PropertyName;
                    linker.RegisterLink(item, BuildCompletePath(parameterToDisplay, attributeId));
                }

                cmbView.Items.Add(new CmbViewItem { Label = description.Label, Widget = widget });
            }

            CaptionTitle = CommonUtils.BuildParameterLabel(parameterToDisplay);
            if (cmbView.Items.Count > 0)
            {
                // Selecting the first entry raises the combo box's SelectedIndexChanged event.
                cmbView.SelectedIndex = 0;
            }
        }
    }
}
