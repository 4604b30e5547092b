using System.ComponentModel;
using System.Windows.Forms;
using GUILibrary.Controls.WindowsForms;

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    /// <summary>
    /// One device setting: its label and the combo box that chooses its value among the
    /// supported ones.
    /// </summary>
    [TypeConverter(typeof(ParameterItemPropertyConverter))]
    public class ParameterItem
    {
        private readonly Label labelControl = new Label();
        private readonly PSComboBoxAdv editComboBoxControl = new PSComboBoxAdv();

        public ParameterItem()
        {
            this.labelControl.AutoSize = true;
            this.labelControl.Anchor = AnchorStyles.Left;
            this.editComboBoxControl.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public Label LabelControl
        {
            get { return this.labelControl; }
        }

        public PSComboBoxAdv EditComboBoxControl
        {
            get { return this.editComboBoxControl; }
        }

        public Control EditControl
        {
            get { return this.editComboBoxControl; }
        }

        public EditControlType EditControlType
        {
            get { return EditControlType.ComboBox; }
        }

        public string DescriptionName
        {
            get { return this.labelControl.Text; }
        }

        /// <summary>
        /// A device being created starts with no value chosen.
        /// </summary>
        public void SetTopolgyMode(TopologyEditionMode editionMode)
        {
            if (editionMode == TopologyEditionMode.Creation)
            {
                this.editComboBoxControl.SelectedIndex = -1;
            }
        }

        public void Initialize(TopologyEditionMode editionMode)
        {
            this.SetTopolgyMode(editionMode);
        }

        public bool IsValueSelected()
        {
            return this.editComboBoxControl.SelectedIndex >= 0;
        }

        /// <summary>
        /// An item can be edited only while the values of the groups above it are all chosen.
        /// </summary>
        public void UpdateSelectionState(bool state)
        {
            this.labelControl.Enabled = state;
            this.editComboBoxControl.Enabled = state;
        }
    }
}
