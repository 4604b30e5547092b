/*
 * Holds the active and inactive images for a filter header together with the DataTable it belongs
 * to, all set at construction and read-only afterward, plus the _ALL_VALUE string constant.
 */
using System.Drawing;
using System.Data;
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
	public sealed class FilterHeaderSetting
	{
		public const string _ALL_VALUE = "<...>";
		private DataTable m_parentDataTable;
		private Image m_imgActive;
		private Image m_imgInactive;
		public FilterHeaderSetting(Image imgActive, Image imgInactive, DataTable parentDataTable)
		{
			this.m_imgActive = imgActive;
			this.m_imgInactive = imgInactive;
			this.m_parentDataTable = parentDataTable;
		}
		public Image ActiveImage
		{
			get
			{
				return this.m_imgActive;
			}
		}
		public Image InactiveImage
		{
			get
			{
				return this.m_imgInactive;
			}
		}
		public DataTable ParentDataTable
		{
			get
			{
				return this.m_parentDataTable;
			}
		}
	}
}
