namespace Ext_Upgrade
{
    partial class PathForm
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox tbPath;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbTxt2AlPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbUpgradePfx;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PathForm));
            tbPath = new System.Windows.Forms.TextBox();
            btOK = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            tbTxt2AlPath = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            tbUpgradePfx = new System.Windows.Forms.TextBox();
            SuspendLayout();
            // 
            // tbPath
            // 
            tbPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbPath.Location = new System.Drawing.Point(92, 12);
            tbPath.Multiline = true;
            tbPath.Name = "tbPath";
            tbPath.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            tbPath.Size = new System.Drawing.Size(409, 244);
            tbPath.TabIndex = 1;
            // 
            // btOK
            // 
            btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btOK.Location = new System.Drawing.Point(426, 361);
            btOK.Name = "btOK";
            btOK.Size = new System.Drawing.Size(75, 23);
            btOK.TabIndex = 19;
            btOK.Text = "OK";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += this.btOK_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 15);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(73, 13);
            label1.TabIndex = 20;
            label1.Text = "Development:";
            // 
            // tbTxt2AlPath
            // 
            tbTxt2AlPath.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbTxt2AlPath.Location = new System.Drawing.Point(92, 262);
            tbTxt2AlPath.Name = "tbTxt2AlPath";
            tbTxt2AlPath.Size = new System.Drawing.Size(409, 20);
            tbTxt2AlPath.TabIndex = 21;
            // 
            // label2
            // 
            label2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(12, 265);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(50, 13);
            label2.TabIndex = 22;
            label2.Text = "Txt 2 AL:";
            // 
            // label4
            // 
            label4.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(12, 291);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(68, 13);
            label4.TabIndex = 26;
            label4.Text = "Upgrade pfx:";
            // 
            // tbUpgradePfx
            // 
            tbUpgradePfx.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbUpgradePfx.Location = new System.Drawing.Point(92, 288);
            tbUpgradePfx.Name = "tbUpgradePfx";
            tbUpgradePfx.Size = new System.Drawing.Size(409, 20);
            tbUpgradePfx.TabIndex = 25;
            // 
            // PathForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(513, 396);
            Controls.Add(label4);
            Controls.Add(tbUpgradePfx);
            Controls.Add(label2);
            Controls.Add(tbTxt2AlPath);
            Controls.Add(label1);
            Controls.Add(btOK);
            Controls.Add(tbPath);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Name = "PathForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Path";
            FormClosed += this.PathForm_FormClosed;
            Load += this.PathForm_Load;
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
