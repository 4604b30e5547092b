// Stand-in for the Crownwood Magic tab page (no package serves the library): a Windows Forms tab page whose
// title is its tab text.
namespace Crownwood.Magic.Controls
{
    public class TabPage : System.Windows.Forms.TabPage
    {
        public TabPage(string title) : base(title)
        {
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
