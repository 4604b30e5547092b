using System.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.ComponentModel;
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Clase que extiende el drawButtonFace y contiene la informacion
    /// de las cosas que deben de mostrarse
    /// </summary>
    internal sealed class GridDrawButtonFaceEventArgs : SyncfusionHandledEventArgs
    {
        private Graphics m_graphics;
        private GridStyleInfo m_style;
        private int m_rowIndex, m_colIndex;
        NodeButtonStaticCellButton m_button;

        /// <summary>
        /// Initializes a new instance of the GridDrawButtonFaceEventArgs class.
        /// </summary>
        public GridDrawButtonFaceEventArgs(NodeButtonStaticCellButton Button, Graphics Graphics, GridStyleInfo Style, int RowIndex, int ColIndex)
        {
            // Values are fixed at construction; the event args expose them read-only.
            m_graphics = Graphics;
            m_style = Style;
            m_rowIndex = RowIndex;
            m_colIndex = ColIndex;
            m_button = Button;
        }

        /// <summary>
        /// Gets a base implementation of GridButton for rendering the button.
        /// </summary>
        [
        TracePropertyAttribute(true)]
        public NodeButtonStaticCellButton Button
        {
            get { return m_button; }
        }

        /// <summary>
        /// Gets the <see cref="Graphics"/> used to draw the button face.
        /// </summary>
        [
        TracePropertyAttribute(true)]
        public Graphics Graphics
        {
            get { return m_graphics; }
        }


        /// <summary>
        /// Gets the <see cref="GridStyleInfo"/> which contains the invariant properties of a cell
        /// used to display the multi column dropdown list..
        /// </summary>
        [
        TracePropertyAttribute(true)]
        public GridStyleInfo Style
        {
            get { return m_style; }
        }

        /// <summary>
        /// Gets the four-byte signed integer that represents the 0-based row index.
        /// </summary>
        [
        TracePropertyAttribute(true)]
        public int RowIndex
        {
            get { return m_rowIndex; }
        }

        /// <summary>
        /// Gets the four-byte signed integer that represents the 0-based column index.
        /// </summary>
        [
        TracePropertyAttribute(true)]
        public int ColIndex
        {
            get { return m_colIndex; }
        }
    }
}
