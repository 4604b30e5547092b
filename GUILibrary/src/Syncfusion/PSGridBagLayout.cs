using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;
using System.ComponentModel;

namespace GUILibrary.Controls.Syncfusion
{
    /// <summary>
    /// Represents the PSGridBagLayout UI element. 
    /// </summary>
    public class PSGridBagLayout : GridBagLayout
    {
        /// <summary>
        /// Initializes a new instance of the PSGridBagLayout class. 
        /// </summary>		
        public PSGridBagLayout()
        {

        }

        /// <summary>
        /// Initializes a new instance of the PSGridBagLayout class. 
        /// </summary>		
        /// <param name="container">Specifies the control which is the owner of the PSGridBagLayout control.</param>
        public PSGridBagLayout(Control container)
            : base(container)
        {

        }

        /// <summary>
        /// Initializes a new instance of the PSGridBagLayout class. 
        /// </summary>		
        /// <param name="container">Specifies the IContainer that contains the component.</param>
        public PSGridBagLayout(IContainer container)
            : base(container)
        {

        }
    }
}
