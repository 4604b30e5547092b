using System;
using System.Xml.Serialization;
using ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout;

namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    /// <summary>
    /// Adds two image paths and a layout to the column settings inherited from ColumnSetting. Both
    /// paths are null until assigned.
    /// </summary>
    [Serializable]
    public class ImageColumnSetting : ColumnSetting
    {
        /* DataGrid Column Settings */

        public ImageLayout ImageLayout { get; set; }

        /// <summary>
        /// Image to be shown to user when the DataSource value is equals to TRUE
        /// </summary>
        public string StatusTrueImgPath { get; set; }

        /// <summary>
        /// Image to be shown to user when the DataSource value is equals to FALSE
        /// </summary>
        public string StatusFalseImgPath { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ImageColumnSetting()
        {
        }
    }
}
