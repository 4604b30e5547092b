using System.Windows.Forms;

namespace AKLoader.Src
{
	/// <summary>
	/// What the user answered in an input dialog
	/// </summary>
	public class InputBoxResult
	{
		public DialogResult ReturnCode { get; set; }

		public string Text { get; set; }
	}
}
