using System;
using System.Windows.Forms;

namespace FdtFrame
{
    /// <summary>
    /// Starts the frame with the DTM that the first argument names (its ProgId), "TeSysU" by default.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new FrameForm(args.Length > 0 ? args[0] : "TeSysU"));
        }
    }
}
