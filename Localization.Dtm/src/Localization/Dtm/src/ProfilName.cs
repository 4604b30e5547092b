/*
 * Dialog that asks for a profile name; profilName keeps "newProfil" unless Ok is clicked.
 */
using System;
using System.Windows.Forms;

namespace Localization.Dtm.src
{
    public partial class ProfilName : Form
    {
        public String profilName = "newProfil";

        public ProfilName()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            this.profilName = this.txtProfilName.Text;
            // Replaces the Cancel result set by the button, so a click reports OK.
            this.DialogResult = DialogResult.OK;
        }
    }
}
