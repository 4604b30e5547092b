/*
 * Entry point: runs Form1 as the main window on an STA thread, with visual styles.
 */
using System;
using System.Windows.Forms;

namespace DtmLocalization
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Form1());
        }
    }
}
