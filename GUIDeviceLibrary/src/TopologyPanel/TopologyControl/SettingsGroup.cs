using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    /// <summary>
    /// A group of device settings shown in a group box: one row per parameter item, then the
    /// group boxes of its sub-groups (the devices nested in this one).
    /// </summary>
    [TypeConverter(typeof(SettingsGroupCollectionConverter))]
    public class SettingsGroup
    {
        private readonly GroupBox groupBox = new GroupBox();
        private readonly TableLayoutPanel layout = new TableLayoutPanel();
        private readonly List<ParameterItem> parameterItemsList = new List<ParameterItem>();
        private readonly List<SettingsGroup> subSettingsGroupsCollection = new List<SettingsGroup>();

        public SettingsGroup()
        {
            this.layout.ColumnCount = 2;
            this.layout.AutoSize = true;
            this.layout.Dock = DockStyle.Fill;
            this.groupBox.AutoSize = true;
            this.groupBox.Controls.Add(this.layout);
        }

        public GroupBox GroupBoxControl
        {
            get { return this.groupBox; }
        }

        public List<ParameterItem> ParameterItemsList
        {
            get { return this.parameterItemsList; }
        }

        public List<SettingsGroup> SubSettingsGroupsCollection
        {
            get { return this.subSettingsGroupsCollection; }
        }

        /// <summary>
        /// Lays the items and the sub-groups out again in the group box.
        /// </summary>
        public void Display()
        {
            this.layout.Controls.Clear();
            int row = 0;
            foreach (ParameterItem parameterItem in this.parameterItemsList)
            {
                this.layout.Controls.Add(parameterItem.LabelControl, 0, row);
                this.layout.Controls.Add(parameterItem.EditControl, 1, row++);
            }

            foreach (SettingsGroup subSettingsGroup in this.subSettingsGroupsCollection)
            {
                subSettingsGroup.Display();
                this.layout.Controls.Add(subSettingsGroup.GroupBoxControl, 0, row);
                this.layout.SetColumnSpan(subSettingsGroup.GroupBoxControl, 2);
                row++;
            }
        }
    }
}
