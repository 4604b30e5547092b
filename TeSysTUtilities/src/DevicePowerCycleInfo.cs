/*
 * Small fixed dialog with a marquee progress bar and no control box; the constructor builds it,
 * then sets a localized title and a wait message.
 */
using System.Text;
using System.Windows.Forms;
using TeSysTResources.Properties;
using System.Threading;

namespace TeSysTUtilities
{
    public partial class DevicePowerCycleInfo : Form
    {
        public DevicePowerCycleInfo()
        {
            InitializeComponent();
            UpdateStringForLocalization();

        }

        private void UpdateStringForLocalization()
        {
            this.Text = Resources.ResourceManager.GetString("MENUID_COMMANDSEND", Thread.CurrentThread.CurrentUICulture);
            lblInfoMsg.Text = "Please wait...";
        }

    }
}
