using Syncfusion.Windows.Forms.Tools;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using System.Windows.Forms;
using GUILibraryInterfaces.LinkerWidgetToPM;


namespace GUILibrary.Controls.Syncfusion
{
    /// <summary>
    /// This class presents the Syncfusion gradient label widget class
    /// </summary>
    public class PSGradientLabel : GradientLabel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PSGradientLabel"/> class.
        /// </summary>
        public PSGradientLabel()
        {
        }

        #endregion Constructor


    }
}
