/*
 * Modal dialog that asks for a profile name. When Ok is clicked, the text box content is copied
 * into the public profilName field and the dialog result becomes OK. If the dialog closes any
 * other way, profilName keeps "newProfil", so the caller should check the result before reading
 * it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Localization.Dtm.src
{
	public class ProfilName : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtProfilName;
		private System.Windows.Forms.Button Ok;
		public string profilName="newProfil";
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ProfilName()
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();
		}

		private void Ok_Click(object sender, System.EventArgs e)
		{
			profilName=txtProfilName.Text;
			// Setting DialogResult closes the modal dialog. This handler runs after the button has
			// applied its own Cancel value, so the caller sees OK.
			DialogResult=DialogResult.OK;
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur Windows Forms
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.txtProfilName = new System.Windows.Forms.TextBox();
			this.Ok = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(22, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(89, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "New profil name :";
			// 
			// txtProfilName
			// 
			this.txtProfilName.Location = new System.Drawing.Point(117, 23);
			this.txtProfilName.Name = "txtProfilName";
			this.txtProfilName.Size = new System.Drawing.Size(127, 20);
			this.txtProfilName.TabIndex = 1;
			// 
			// Ok
			// 
			this.Ok.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Ok.Location = new System.Drawing.Point(99, 55);
			this.Ok.Name = "Ok";
			this.Ok.Size = new System.Drawing.Size(75, 23);
			this.Ok.TabIndex = 2;
			this.Ok.Text = "Ok";
			this.Ok.UseVisualStyleBackColor = true;
			this.Ok.Click += new System.EventHandler(this.Ok_Click);
			// 
			// ProfilName
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(273, 90);
			this.Controls.Add(this.Ok);
			this.Controls.Add(this.txtProfilName);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProfilName";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Profil Name";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
