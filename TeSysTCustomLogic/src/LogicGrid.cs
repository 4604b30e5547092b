using System.Data;
using System.Windows.Forms;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for LogicGrid.
	/// </summary>
	public class LogicGrid:DataGrid
	{
		/// <summary>
		/// Both constructors are empty; the source table is ignored.
		/// </summary>
		public LogicGrid()
		{

		}
		public LogicGrid(DataTable source)
		{

		}
	}
}
