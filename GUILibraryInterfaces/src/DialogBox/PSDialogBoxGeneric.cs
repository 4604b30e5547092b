/*
 * A base dialog panel that keeps its results in an object array. Slot 0 holds the dialog result,
 * which BuildLayout sets to NO_DIALOG_RESULT, and any data passed to SetUserData follows from slot
 * 1. CloseDialogBox closes the panel through RequestToUnload. Title and ShowTitleBar are plain
 * stored values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GUILibraryInterfaces.DialogBox
{
	public class PSDialogBoxGeneric : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel, Common.IPSDialogBox
	{
		private object[] resultTab;
		public const int NO_DIALOG_RESULT = 0;

		private string title = "";
		private bool showTitleBar = true;

		private System.ComponentModel.IContainer components = null;

		public PSDialogBoxGeneric()
		{
			this.resultTab = new object[1];
			InitializeComponent();
		}

		/// <summary>
		/// Returns the live array, not a copy, so callers and subclasses write slot 0 directly.
		/// </summary>
		public object[] Result
		{
			get
			{
				return this.resultTab;
			}
		}

		public override void BuildLayout(string context)
		{
			base.BuildLayout(context);
			// Runs after the base layout, so every rebuild starts with no result recorded.
			this.resultTab[0] = NO_DIALOG_RESULT; 
		}

		protected virtual void CloseDialogBox()
		{
			this.RequestToUnload();
		}
		/// <summary>
		/// SetUserData("a", 5) gives [null, "a", 5], and slot 0 stays null until BuildLayout or a
		/// click fills it. A null or empty call leaves a single empty slot.
		/// </summary>
		public virtual void SetUserData(params object[] userData)
		{
			if ((userData == null) || (userData.Length == 0))
			{
				this.resultTab = new object[1];
			}
			else
			{
				resultTab = new object[userData.Length + 1];
				userData.CopyTo(resultTab, 1);
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}
		public bool ShowTitleBar
		{
			get
			{
				return this.showTitleBar;
			}
			set
			{
				this.showTitleBar = value;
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
			this.SuspendLayout();
			// 
			// PSDialogBoxGeneric
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "PSDialogBoxGeneric";
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.Size = new System.Drawing.Size(617, 419);
			this.ResumeLayout(false);
		}
	}
}
