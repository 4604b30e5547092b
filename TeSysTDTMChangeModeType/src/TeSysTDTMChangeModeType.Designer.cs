namespace TeSysTDTMChangeModeType.src
{
	public partial class TeSysTDTMChangeModeType : GUILibraryInterfaces.DialogBox.PSDialogBoxStandard
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public TeSysTDTMChangeModeType()
		{
			InitializeComponent();
		}

		public override void SetUserData(params object[] userData)
		{
			if ((bool)userData[0])
			{
				radioBtnStandard.Checked = true;
			}
			else
			{
				radioBtnExpert.Checked = true;
			}

			base.SetUserData(userData);
		}


		protected override bool ValidateDialog()
		{
			//By Default False
			bool result = false;

			//Toggle the IsStandard from user
			if ((this.radioBtnStandard.Checked == true) && (this.radioBtnExpert.Checked == false))
			{
				result = true;
			}

			((object[])this.Result)[0] = result;


			// Either mode closes the dialog; the chosen mode is the result.
			return true;
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.radioBtnStandard = new System.Windows.Forms.RadioButton();
			this.radioBtnExpert = new System.Windows.Forms.RadioButton();
			this.labelStandard = new System.Windows.Forms.Label();
			this.labelExpert = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// radioBtnStandard
			// 
			this.radioBtnStandard.Location = new System.Drawing.Point(3, 3);
			this.radioBtnStandard.Name = "radioBtnStandard";
			this.radioBtnStandard.Size = new System.Drawing.Size(104, 24);
			this.radioBtnStandard.TabIndex = 2;
			this.radioBtnStandard.TabStop = true;
			this.radioBtnStandard.UseVisualStyleBackColor = true;
			// 
			// radioBtnExpert
			// 
			this.radioBtnExpert.Location = new System.Drawing.Point(3, 44);
			this.radioBtnExpert.Name = "radioBtnExpert";
			this.radioBtnExpert.Size = new System.Drawing.Size(104, 24);
			this.radioBtnExpert.TabIndex = 1;
			this.radioBtnExpert.TabStop = true;
			this.radioBtnExpert.UseVisualStyleBackColor = true;
			// 
			// labelStandard
			// 
			this.labelStandard.AutoSize = true;
			this.labelStandard.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
				0);
			this.labelStandard.Location = new System.Drawing.Point(30, 10);
			this.labelStandard.Name = "labelStandard";
			this.labelStandard.Size = new System.Drawing.Size(105, 17);
			this.labelStandard.TabIndex = 3;
			this.labelStandard.Text = "Standard Mode";
			// 
			// labelExpert
			// 
			this.labelExpert.AutoSize = true;
			this.labelExpert.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.labelExpert.Location = new System.Drawing.Point(30, 48);
			this.labelExpert.Name = "labelExpert";
			this.labelExpert.Size = new System.Drawing.Size(87, 17);
			this.labelExpert.TabIndex = 4;
			this.labelExpert.Text = "Expert Mode";
			// 
			// TeSysTDTMChangeModeType
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelExpert);
			this.Controls.Add(this.labelStandard);
			this.Controls.Add(this.radioBtnExpert);
			this.Controls.Add(this.radioBtnStandard);
			this.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.OkCancel;
			this.Name = "TeSysUDTMChangeModeType";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.Controls.SetChildIndex(this.radioBtnStandard, 0);
			this.Controls.SetChildIndex(this.radioBtnExpert, 0);
			this.Controls.SetChildIndex(this.labelStandard, 0);
			this.Controls.SetChildIndex(this.labelExpert, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.RadioButton radioBtnStandard;
		private System.Windows.Forms.RadioButton radioBtnExpert;
		private System.Windows.Forms.Label labelStandard;
		private System.Windows.Forms.Label labelExpert;
	}
}
