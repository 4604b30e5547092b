namespace ModelViewerControl.Dialog
{
    partial class AttributesList
    {
        private System.Windows.Forms.DataGridView attributesGrid;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem copyFullPathToClipboard;
        private System.Windows.Forms.ToolStripMenuItem copyGlobalPathToClipboard;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.attributesGrid = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyFullPathToClipboard = new System.Windows.Forms.ToolStripMenuItem();
            this.copyGlobalPathToClipboard = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.attributesGrid)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // attributesGrid
            // 
            this.attributesGrid.AllowUserToAddRows = false;
            this.attributesGrid.AllowUserToDeleteRows = false;
            this.attributesGrid.AllowUserToOrderColumns = true;
            this.attributesGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.attributesGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.attributesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.attributesGrid.ContextMenuStrip = this.contextMenuStrip1;
            this.attributesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.attributesGrid.Location = new System.Drawing.Point(0, 0);
            this.attributesGrid.Name = "attributesGrid";
            this.attributesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.attributesGrid.Size = new System.Drawing.Size(150, 150);
            this.attributesGrid.TabIndex = 0;
            this.attributesGrid.VirtualMode = true;
            this.attributesGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.attributesGrid_CellMouseClick);
            this.attributesGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.attributesGrid_CellValueNeeded);
            this.attributesGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.attributesGrid_CellClick);
            this.attributesGrid.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.attributesGrid_CellValuePushed);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyFullPathToClipboard,
            this.copyGlobalPathToClipboard});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(255, 70);
            // 
            // copyFullPathToClipboard
            // 
            this.copyFullPathToClipboard.Name = "copyFullPathToClipboard";
            this.copyFullPathToClipboard.Size = new System.Drawing.Size(255, 22);
            this.copyFullPathToClipboard.Text = "Copy full path to clipboard";
            this.copyFullPathToClipboard.Click += new System.EventHandler(this.copyFullPathToClipboard_Click);
            // 
            // copyGlobalPathToClipboard
            // 
            this.copyGlobalPathToClipboard.Name = "copyGlobalPathToClipboard";
            this.copyGlobalPathToClipboard.Size = new System.Drawing.Size(254, 22);
            this.copyGlobalPathToClipboard.Text = "Copy global path (PMid + Full Path)";
            this.copyGlobalPathToClipboard.Click += new System.EventHandler(this.copyGlobalPathToClipboard_Click);
            // 
            // AttributesList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.attributesGrid);
            this.Name = "AttributesList";
            ((System.ComponentModel.ISupportInitialize)(this.attributesGrid)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
