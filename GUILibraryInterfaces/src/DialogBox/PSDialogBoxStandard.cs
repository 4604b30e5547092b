/*
 * A dialog panel with a CommandBar whose clicks decide closing. Each button result is written to
 * slot 0 of Result. Then Yes/OK asks ValidateDialog, Cancel/No calls CancelOrCloseDialog and
 * closes, and Help calls HelpDialog and stays open. Subclasses override those three hooks; the
 * defaults accept and do nothing.
 */
using System;
using System.ComponentModel;

namespace GUILibraryInterfaces.DialogBox
{
	public class PSDialogBoxStandard : PSDialogBoxGeneric
	{
	
		protected const int WM_SYSKEYDOWN = 0x0104;
		protected const int WM_SYSKEYUP = 0x0105;
		protected const int WM_KEYDOWN = 0x0100;
		protected const int WM_KEYUP = 0x0101;
		protected const int WM_SYSCOMMAND = 0x0112;

		public const int SC_CLOSE = 0xF060;

		public const int BUTTON_DIALOG_CLICKED_INDEX = 0;

		private CommandBar commandBar;

		private System.ComponentModel.IContainer components = null;

		public PSDialogBoxStandard()
		{
			InitializeComponent();
			// Subscribed once, after InitializeComponent has created the bar.
			this.commandBar.ButtonClickedEvent += new DialogBox.CommandBar.CommandBarActionHandler(OnButtonClicked);

		}

		public override void BuildLayout(string context)
		{
			base.BuildLayout (context);
			// Repeats the base class reset of slot 0 after base.BuildLayout has run.
			if (this.Result != null)this.Result[PSDialogBoxStandard.BUTTON_DIALOG_CLICKED_INDEX] = PSDialogBoxGeneric.NO_DIALOG_RESULT;
		}

		[Description("Predefined DialogResult Box"), Category("PSSettings")]
		public DialogBoxStyle DialogBoxStyle
		{
			get
			{
				return this.commandBar.DialogBoxStyle;
			}
			set
			{
				// Passes straight to the bar, whose setter repaints it and lays out the buttons
				// again.
				this.commandBar.DialogBoxStyle = value;
			}
		}

		protected virtual void OnButtonClicked(System.Object sender, int result)
		{
			bool closeDialog = false;

			// Stored before the switch, so ValidateDialog, CancelOrCloseDialog and HelpDialog can
			// already read the clicked result. An int that matches no case is stored but never
			// closes the dialog.
			this.Result[PSDialogBoxStandard.BUTTON_DIALOG_CLICKED_INDEX] = result;
			switch (result)
			{
				case (int)DialogBoxResult.YesOrOK:
					// Yes/OK closes the dialog only when ValidateDialog returns true.
					closeDialog = this.ValidateDialog();
					break;
				case (int)DialogBoxResult.CancelOrNo:
					closeDialog = true;
					// This hook runs before CloseDialogBox.
					this.CancelOrCloseDialog();
					break;
				case (int)DialogBoxResult.Help:
					closeDialog = false;
					this.HelpDialog();
					break;
			}
			if (closeDialog)
			{
				this.CloseDialogBox();
			}

		}
		/// <summary>
		/// The default accepts, so Yes/OK closes unless a subclass returns false.
		/// </summary>
		protected virtual bool ValidateDialog()
		{
			return true;
		}
		protected virtual void CancelOrCloseDialog()
		{
		}
		protected virtual void HelpDialog()
		{
		}

		public CommandBar CommandBar
		{
			get
			{
				return this.commandBar;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PSDialogBoxStandard));
			this.commandBar = new GUILibraryInterfaces.DialogBox.CommandBar();
			this.SuspendLayout();
			// 
			// commandBar
			// 
			this.commandBar.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.OkCancelHelp;
			resources.ApplyResources(this.commandBar, "commandBar");
			this.commandBar.Name = "commandBar";
			// 
			// PSDialogBoxStandard
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.commandBar);
			this.Name = "PSDialogBoxStandard";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}
	}
}
