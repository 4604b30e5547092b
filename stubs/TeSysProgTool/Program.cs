// Stand-in for TeSysProgTool.exe, the outside TeSysT firmware programmer that the "Launch firmware updater" function
// (LaunchFirmwareUpdater) starts from bin/TeSysProgrammer; that program is not on this machine. It opens a window that says what it
// stands in for and lists the arguments it was started with. It programs no firmware.
using System;
using System.Windows.Forms;

namespace TeSysProgTool
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "TeSysProgTool (stand-in)";
            form.Width = 520;
            form.Height = 220;
            Label text = new Label();
            text.Dock = DockStyle.Fill;
            text.Padding = new Padding(8);
            text.Text = "Stand-in for TeSysProgTool, the TeSysT firmware programmer. It programs no firmware." + Environment.NewLine
                + Environment.NewLine + "Started with " + args.Length + " argument(s)" + (args.Length > 0 ? ":" : ".");
            foreach (string arg in args)
            {
                text.Text += Environment.NewLine + arg;
            }
            form.Controls.Add(text);
            Application.Run(form);
        }
    }
}
