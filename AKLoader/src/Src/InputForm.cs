/*
 * Asks the user for one value in a modal dialog and returns the dialog's result together with the
 * input control's text. Show fills a drop-down list with the given strings and hands it to Ask.
 * Ask wraps any control with an optional prompt and OK and Cancel buttons, sizes the window to fit
 * them, and shows it.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace AKLoader.Src
{
	/// <summary>
	/// Dialog that asks the user for one input: an item of a list, or a text
	/// </summary>
	public class InputForm : Form
	{
		/// <summary>
		/// Asks the user to choose one item of the list
		/// </summary>
		public static InputBoxResult Show(List<string> list, string title)
		{
			ComboBox comboBox = new ComboBox();
			// DropDownList keeps the choice to the listed items, so the returned text is one of
			// them, or empty when the list is empty.
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox.Items.AddRange(list.ToArray());
			if (comboBox.Items.Count > 0)
				comboBox.SelectedIndex = 0;
			// A null prompt means no label is added and no height is reserved for one.
			return Ask(title, null, comboBox);
		}

		internal static InputBoxResult Ask(string title, string prompt, Control input)
		{
			using (InputForm form = new InputForm())
			{
				form.Text = title;
				form.Width = 500;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;

				Button ok = new Button();
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				Button cancel = new Button();
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				FlowLayoutPanel buttons = new FlowLayoutPanel();
				buttons.FlowDirection = FlowDirection.RightToLeft;
				buttons.Dock = DockStyle.Bottom;
				buttons.Height = 32;
				buttons.Controls.AddRange(new Control[] { cancel, ok });

				input.Dock = DockStyle.Top;
				form.Controls.Add(input);
				if (prompt != null)
				{
					Label label = new Label();
					label.Text = prompt;
					label.Dock = DockStyle.Top;
					// The label is added after the input, so it docks to the top edge first and
					// the input sits just below it.
					form.Controls.Add(label);
				}
				form.Controls.Add(buttons);
				// For example, a 21-pixel input with a prompt gives a height of 21 + 23 + 32 + 8 =
				// 84.
				form.ClientSize = new System.Drawing.Size(form.ClientSize.Width, input.Height + (prompt != null ? 23 : 0) + buttons.Height + 8);
				// Enter and Esc then close the dialog with OK or Cancel.
				form.AcceptButton = ok;
				form.CancelButton = cancel;

				InputBoxResult result = new InputBoxResult();
				result.ReturnCode = form.ShowDialog();
				// The text is read inside the using block, before the form disposes the input
				// along with its other child controls.
				result.Text = input.Text;
				return result;
			}
		}
	}
}
