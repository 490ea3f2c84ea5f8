namespace Ext_Upgrade
{
    partial class MetadataSpy
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbObject;
        private System.Windows.Forms.Button btSearch;
        private System.Windows.Forms.DataGridView gridTables;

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
            label1 = new System.Windows.Forms.Label();
            tbObject = new System.Windows.Forms.TextBox();
            btSearch = new System.Windows.Forms.Button();
            gridTables = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(gridTables)).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 15);
            label1.Name = "label1";
            label1.TabIndex = 0;
            label1.Text = "Object:";
            // 
            // tbObject
            // 
            tbObject.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbObject.Location = new System.Drawing.Point(70, 12);
            tbObject.Name = "tbObject";
            tbObject.Size = new System.Drawing.Size(321, 20);
            tbObject.TabIndex = 1;
            // 
            // btSearch
            // 
            btSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btSearch.Location = new System.Drawing.Point(397, 10);
            btSearch.Name = "btSearch";
            btSearch.Size = new System.Drawing.Size(75, 23);
            btSearch.TabIndex = 2;
            btSearch.Text = "Search";
            btSearch.UseVisualStyleBackColor = true;
            btSearch.Click += this.btSearch_Click;
            // 
            // gridTables
            // 
            gridTables.AllowUserToAddRows = false;
            gridTables.AllowUserToDeleteRows = false;
            gridTables.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gridTables.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            gridTables.Location = new System.Drawing.Point(12, 42);
            gridTables.Name = "gridTables";
            gridTables.ReadOnly = true;
            gridTables.Size = new System.Drawing.Size(460, 307);
            gridTables.TabIndex = 3;
            // 
            // MetadataSpy
            // 
            AcceptButton = btSearch;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(484, 361);
            Controls.Add(gridTables);
            Controls.Add(btSearch);
            Controls.Add(tbObject);
            Controls.Add(label1);
            Name = "MetadataSpy";
            Text = "Metadata spy";
            ((System.ComponentModel.ISupportInitialize)(gridTables)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
