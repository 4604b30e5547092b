using System.Windows.Forms;

namespace AKLoader.Src
{
	/// <summary>
	/// Asks the user for a text
	/// </summary>
	public static class InputBox
	{
		public static InputBoxResult Show(string prompt, string title)
		{
			TextBox textBox = new TextBox();
			textBox.Multiline = true;
			textBox.AcceptsReturn = true;
			textBox.ScrollBars = ScrollBars.Both;
			textBox.Height = 150;
			return InputForm.Ask(title, prompt, textBox);
		}
	}
}
