/*
 * A TableLayoutPanel subclass with an empty constructor that adds no members of its own.
 */
using System.Windows.Forms;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Architecture;

namespace GUILibrary.Controls.WindowsForms
{
    public class PSTableLayout : TableLayoutPanel
    {
        public PSTableLayout()
        {            
        }        
    }
}
