namespace DeviceView.CommandPanel.Commands.Generic.GraphicalInterface
{
	partial class CommandBaseGraphicalInterface
	{
		/// <summary> 
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel controlsPanel;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTitleBar;
		private System.Windows.Forms.PictureBox titlePictureBox;
		private System.Windows.Forms.Panel titlePicturePanel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;

		/// <summary> 
		/// Nettoyage des ressources utilisées.
		/// </summary>
		/// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) { components.Dispose(); }
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.controlsPanel = new System.Windows.Forms.Panel();
			this.tableLayoutPanelTitleBar = new System.Windows.Forms.TableLayoutPanel();
			this.titleLabel = new System.Windows.Forms.Label();
			this.titlePicturePanel = new System.Windows.Forms.Panel();
			this.titlePictureBox = new System.Windows.Forms.PictureBox();
			this.tableLayoutPanel.SuspendLayout();
			this.tableLayoutPanelTitleBar.SuspendLayout();
			this.titlePicturePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Inset;
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.controlsPanel, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.tableLayoutPanelTitleBar, 0, 0);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 2;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(108, 108);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// controlsPanel
			// 
			this.controlsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlsPanel.Location = new System.Drawing.Point(2, 25);
			this.controlsPanel.Margin = new System.Windows.Forms.Padding(0);
			this.controlsPanel.Name = "controlsPanel";
			this.controlsPanel.Size = new System.Drawing.Size(104, 81);
			this.controlsPanel.TabIndex = 1;
			// 
			// tableLayoutPanelTitleBar
			// 
			this.tableLayoutPanelTitleBar.ColumnCount = 2;
			this.tableLayoutPanelTitleBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelTitleBar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelTitleBar.Controls.Add(this.titleLabel, 1, 0);
			this.tableLayoutPanelTitleBar.Controls.Add(this.titlePicturePanel, 0, 0);
			this.tableLayoutPanelTitleBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelTitleBar.Location = new System.Drawing.Point(2, 2);
			this.tableLayoutPanelTitleBar.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanelTitleBar.Name = "tableLayoutPanelTitleBar";
			this.tableLayoutPanelTitleBar.RowCount = 1;
			this.tableLayoutPanelTitleBar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelTitleBar.Size = new System.Drawing.Size(104, 21);
			this.tableLayoutPanelTitleBar.TabIndex = 2;
			// 
			// titleLabel
			// 
			this.titleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.titleLabel.Location = new System.Drawing.Point(21, 0);
			this.titleLabel.Margin = new System.Windows.Forms.Padding(0);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(86, 21);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "Title";
			this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// titlePicturePanel
			// 
			this.titlePicturePanel.Controls.Add(this.titlePictureBox);
			this.titlePicturePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.titlePicturePanel.Location = new System.Drawing.Point(0, 0);
			this.titlePicturePanel.Margin = new System.Windows.Forms.Padding(0);
			this.titlePicturePanel.Name = "titlePicturePanel";
			this.titlePicturePanel.Size = new System.Drawing.Size(21, 21);
			this.titlePicturePanel.TabIndex = 1;
			// 
			// titlePictureBox
			// 
			this.titlePictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.titlePictureBox.Location = new System.Drawing.Point(0, 0);
			this.titlePictureBox.Margin = new System.Windows.Forms.Padding(0);
			this.titlePictureBox.Name = "titlePictureBox";
			this.titlePictureBox.Size = new System.Drawing.Size(21, 21);
			this.titlePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.titlePictureBox.TabIndex = 1;
			this.titlePictureBox.TabStop = false;
			// 
			// CommandBaseGraphicalInterface
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "CommandBaseGraphicalInterface";
			this.Size = new System.Drawing.Size(108, 108);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanelTitleBar.ResumeLayout(false);
			this.titlePicturePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
