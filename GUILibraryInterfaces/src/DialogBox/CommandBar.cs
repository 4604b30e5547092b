/*
 * A button strip for dialog boxes. DialogBoxStyle picks which of the five buttons (OK, Cancel,
 * Yes, No, Help) are shown, and OnPaint places the visible ones in a row on every repaint. Clicks
 * and the Return, Escape and F1 keys are turned into a DialogBoxResult value and sent as an int
 * through ButtonClickedEvent. PSDialogBoxStandard subscribes to that event to decide whether to
 * close.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GUILibraryInterfaces.DialogBox
{
	public partial class CommandBar : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// result carries a DialogBoxResult cast to int. sender is the clicked button, or the
		/// sender of KeyDown for keyboard input.
		/// </summary>
		public delegate void CommandBarActionHandler(object sender, int result);

		public event CommandBarActionHandler ButtonClickedEvent;

		/// <summary>
		/// Used until DialogBoxStyle is set; PSDialogBoxStandard's designer code sets the same
		/// value.
		/// </summary>
		private DialogBoxStyle dialogBoxStyle = DialogBoxStyle.OkCancelHelp;
		
		/// <summary>
		/// Gap in pixels between neighbouring buttons.
		/// </summary>
		private int spaceInterButtons = 6;

		public CommandBar()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Layout and visibility are decided here rather than when the style is set, so buttons
		/// move or hide only when the control repaints.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint (e);
			// Draws an etched line one pixel high along the top edge, at y = 1.
			System.Windows.Forms.ControlPaint.DrawBorder3D(e.Graphics,0,1,this.Width, 1,System.Windows.Forms.Border3DStyle.Etched,System.Windows.Forms.Border3DSide.Top);
			// All buttons share one top, centred vertically using the Yes button's height: Height
			// 40 with button height 23 gives (40 - 23 + 2) / 2 = 9.
			buttonOK.Top = buttonCancel.Top = buttonNo.Top = buttonYes.Top = buttonHelp.Top = (this.Height - buttonYes.Height + 2) / 2;
			switch (dialogBoxStyle)
			{
				case DialogBoxStyle.OkHelp:
					this.buttonYes.Visible = false;
					this.buttonNo.Visible = false;
					this.buttonCancel.Visible = false;
					// The gap is not counted when placing the pair: Width 300 with two 75-pixel
					// buttons puts OK at (300 - 150) / 2 = 75 and Help at 150 + 6 = 156.
					this.buttonOK.Left = (this.Width - (this.buttonOK.Width + this.buttonHelp.Width)) / 2;
					this.buttonHelp.Left = this.buttonOK.Right + spaceInterButtons;
					this.buttonOK.Visible = true;
					this.buttonHelp.Visible = true;
					break;
				case DialogBoxStyle.Ok:
					buttonYes.Visible = false;
					buttonNo.Visible = false;
					buttonCancel.Visible = false;
					buttonHelp.Visible = false;
					buttonOK.Left = (Width - buttonOK.Width)/2;
					buttonOK.Visible = true;
					break;
				case DialogBoxStyle.OkCancelHelp:
					buttonYes.Visible = false;
					buttonNo.Visible = false;
					// Width 300 with three 75-pixel buttons puts OK at (300 - 225 + 6) / 2 = 40,
					// Cancel at 115 + 6 = 121 and Help at 196 + 6 = 202.
					buttonOK.Left = (Width - (buttonOK.Width + buttonCancel.Width + buttonHelp.Width) + spaceInterButtons)/2;
					buttonCancel.Left = buttonOK.Right + spaceInterButtons;
					buttonHelp.Left = buttonCancel.Right + spaceInterButtons;
					buttonHelp.Top = buttonCancel.Top = buttonOK.Top;
					buttonOK.Visible = true;
					buttonCancel.Visible = true;
					buttonHelp.Visible = true;
					break;
				case DialogBoxStyle.OkCancel:
					buttonYes.Visible = false;
					buttonNo.Visible = false;
					buttonHelp.Visible = false;
					buttonOK.Left = (Width - (buttonOK.Width + buttonCancel.Width))/2;
					buttonCancel.Left = buttonOK.Right + spaceInterButtons;
					buttonCancel.Top = buttonOK.Top;
					buttonOK.Visible = true;
					buttonCancel.Visible = true;
					break;
				case DialogBoxStyle.YesNoHelp:
					buttonOK.Visible = false;
					buttonCancel.Visible = false;
					buttonYes.Left = (Width - (buttonYes.Width + buttonNo.Width + buttonHelp.Width) + spaceInterButtons)/2;
					buttonNo.Left = buttonYes.Right + spaceInterButtons;
					buttonHelp.Left = buttonNo.Right + spaceInterButtons;
					buttonHelp.Top = buttonNo.Top = buttonYes.Top;
					buttonYes.Visible = true;
					buttonNo.Visible = true;
					buttonHelp.Visible = true;
					break;
				case DialogBoxStyle.YesNo:
					this.buttonOK.Visible = false;
					this.buttonCancel.Visible = false;
					this.buttonHelp.Visible = false;
					this.buttonYes.Left = (this.Width - (this.buttonYes.Width + this.buttonNo.Width))/2;
					this.buttonNo.Left = this.buttonYes.Right + spaceInterButtons;
					this.buttonNo.Top = this.buttonYes.Top;
					this.buttonYes.Visible = true;
					this.buttonNo.Visible = true;
					break;
			}
		}

		[Description("Predefined DialogResult Box")]
		public DialogBoxStyle DialogBoxStyle 
		{
			get 
			{
				return this.dialogBoxStyle;
			}
			set
			{
				this.dialogBoxStyle = value;
				// Refresh repaints at once, which runs OnPaint and applies the new layout.
				this.Refresh();
			}
		}

		private void OnClick(System.Object sender, System.EventArgs e)
		{
			System.Windows.Forms.Button button = (System.Windows.Forms.Button)sender;

			// This starting value also covers a sender that is none of the five buttons.
			DialogBoxResult result = DialogBoxResult.CancelOrNo;
			if ((button == this.buttonYes) || (button == this.buttonOK))
			{
				result = DialogBoxResult.YesOrOK;
			}
			else if ((button == this.buttonNo) || (button == this.buttonCancel))
			{
				result = DialogBoxResult.CancelOrNo;
			}
			else if (button == this.buttonHelp)
			{
				result = DialogBoxResult.Help;
			}
			RaiseButtonClicked(sender, (int)result);
		}

		private void RaiseButtonClicked(object sender, int result)
		{
			// Copying the delegate first means that a handler removed between the null check and
			// the call cannot lead to a call on null.
			CommandBarActionHandler handler = this.ButtonClickedEvent;
			if (handler != null)
			{
				handler(sender, result);
			}
		}

		/// <summary>
		/// Wired to this control's KeyDown in the designer code. Each key is checked separately,
		/// and the incoming sender is passed on rather than a button.
		/// </summary>
		public void OnKeyDown(Object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ((e.KeyCode == System.Windows.Forms.Keys.Return) || (e.KeyCode == System.Windows.Forms.Keys.Return))
            {
				RaiseButtonClicked(sender, (int)DialogBoxResult.YesOrOK);
			}
			if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
				RaiseButtonClicked(sender, (int)DialogBoxResult.CancelOrNo);
			}
			if (e.KeyCode == System.Windows.Forms.Keys.F1)
            {
				RaiseButtonClicked(sender, (int)DialogBoxResult.Help);
			}
		}
	}
}
