/*
 * Holds the context that a filtering column header needs and passes it to its renderer. The
 * constructor stores the owning grouping control, the grid descriptor and the filter setting.
 * CreateRenderer gives the model itself to a GridFilterHeaderCellRenderer, which reads those three
 * objects back through the read-only properties to draw the filter image, place its drop-down list
 * and apply record filters.
 */
using Syncfusion.Windows.Forms.Grid;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// GridFilterHeaderCellModel
    /// </summary>
    internal sealed class GridFilterHeaderCellModel : GridTableColumnHeaderCellModel
    {
        #region Member variable
        /// <summary>
        /// Source and target of record filters: the renderer reads the collection from this
        /// descriptor, changes it and writes it back.
        /// </summary>
        private BaseGridDescriptor m_gridDescriptor;
        /// <summary>
        /// Supplies the active and inactive images and the data table whose rows fill the value
        /// list.
        /// </summary>
        private FilterHeaderSetting m_filterHeaderSetting;

        /// <summary>
        /// The renderer adds its drop-down list box to this control's Controls and listens to its
        /// TableControl for cell activation.
        /// </summary>
        private GridGroupingControl m_gridControl;
        #endregion

        #region Initialize
        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="gridModel"></param>
        /// <param name="gridControl"></param>
        /// <param name="gridDescriptor"></param>
        /// <param name="filterHeaderSetting"></param>
        public GridFilterHeaderCellModel(GridModel gridModel, GridGroupingControl gridControl, BaseGridDescriptor gridDescriptor, FilterHeaderSetting filterHeaderSetting)
            : base(gridModel)
        {
            m_gridControl = gridControl;
            m_gridDescriptor = gridDescriptor;
            m_filterHeaderSetting = filterHeaderSetting;
        }
        #endregion

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridFilterHeaderCellRenderer(control, this);
        }

        #region Property
        public FilterHeaderSetting FilterHeaderSetting
        {
            get { return m_filterHeaderSetting; }
        }

        public GridGroupingControl ParentGridControl
        {
            get { return m_gridControl; }
        }

        public BaseGridDescriptor ParentGridDescriptor
        {
            get { return m_gridDescriptor; }
        }
        #endregion
    }
}
