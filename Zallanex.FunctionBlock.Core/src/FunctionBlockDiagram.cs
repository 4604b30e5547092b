using System.Drawing;
using Netron.GraphLib.UI;

namespace Zallanex.FunctionBlock.Core
{
    /// <summary>
    /// The function-block canvas: it offers the blocks of this assembly and of the function-block library beside it.
    /// </summary>
    public class FunctionBlockDiagram : GraphControl
    {
        public FunctionBlockDiagram()
        {
            AddLibrary(typeof(FunctionBlockDiagram).Assembly.Location);
            AddLibrary("Zallanex.FunctionBlock.Libraries.dll");
        }

        public bool GridShown
        {
            get { return ShowGrid; }
            set { ShowGrid = value; }
        }

        public void CreateNewFunctionalBlockDiagram()
        {
            Abstract.Shapes.Clear();
            Abstract.Connections.Clear();
            FileName = null;
            Invalidate();
        }

        /// <summary>
        /// Saves the diagram as it is shown, as a PNG image.
        /// </summary>
        public void SaveImage2(string fileName)
        {
            using (Bitmap image = new Bitmap(Width, Height))
            {
                DrawToBitmap(image, ClientRectangle);
                image.Save(fileName);
            }
        }
    }
}
