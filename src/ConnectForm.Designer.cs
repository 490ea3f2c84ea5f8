namespace Ext_Upgrade
{
    partial class ConnectForm
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ComboBox cbProfile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbServer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbDatabase;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbUser;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbInstance;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbPort;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbRtcPath;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btConnect;
        private System.Windows.Forms.Button btCancel;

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
            cbProfile = new System.Windows.Forms.ComboBox();
            label2 = new System.Windows.Forms.Label();
            tbServer = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            tbDatabase = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            tbUser = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            tbPassword = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            tbInstance = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            tbPort = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            tbRtcPath = new System.Windows.Forms.TextBox();
            btConnect = new System.Windows.Forms.Button();
            btCancel = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 18);
            label1.Name = "label1";
            label1.TabIndex = 0;
            label1.Text = "Profile:";
            // 
            // cbProfile
            // 
            cbProfile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            cbProfile.Location = new System.Drawing.Point(110, 15);
            cbProfile.Name = "cbProfile";
            cbProfile.Size = new System.Drawing.Size(300, 20);
            cbProfile.TabIndex = 1;
            cbProfile.SelectedIndexChanged += this.cbProfile_SelectedIndexChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(12, 44);
            label2.Name = "label2";
            label2.TabIndex = 2;
            label2.Text = "SQL server:";
            // 
            // tbServer
            // 
            tbServer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbServer.Location = new System.Drawing.Point(110, 41);
            tbServer.Name = "tbServer";
            tbServer.Size = new System.Drawing.Size(300, 20);
            tbServer.TabIndex = 3;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(12, 70);
            label3.Name = "label3";
            label3.TabIndex = 4;
            label3.Text = "Database:";
            // 
            // tbDatabase
            // 
            tbDatabase.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbDatabase.Location = new System.Drawing.Point(110, 67);
            tbDatabase.Name = "tbDatabase";
            tbDatabase.Size = new System.Drawing.Size(300, 20);
            tbDatabase.TabIndex = 5;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(12, 96);
            label4.Name = "label4";
            label4.TabIndex = 6;
            label4.Text = "User:";
            // 
            // tbUser
            // 
            tbUser.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbUser.Location = new System.Drawing.Point(110, 93);
            tbUser.Name = "tbUser";
            tbUser.Size = new System.Drawing.Size(300, 20);
            tbUser.TabIndex = 7;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(12, 122);
            label5.Name = "label5";
            label5.TabIndex = 8;
            label5.Text = "Password:";
            // 
            // tbPassword
            // 
            tbPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbPassword.Location = new System.Drawing.Point(110, 119);
            tbPassword.Name = "tbPassword";
            tbPassword.Size = new System.Drawing.Size(300, 20);
            tbPassword.TabIndex = 9;
            tbPassword.PasswordChar = '*';
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(12, 148);
            label6.Name = "label6";
            label6.TabIndex = 10;
            label6.Text = "Server instance:";
            // 
            // tbInstance
            // 
            tbInstance.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbInstance.Location = new System.Drawing.Point(110, 145);
            tbInstance.Name = "tbInstance";
            tbInstance.Size = new System.Drawing.Size(300, 20);
            tbInstance.TabIndex = 11;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(12, 174);
            label7.Name = "label7";
            label7.TabIndex = 12;
            label7.Text = "Developer port:";
            // 
            // tbPort
            // 
            tbPort.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbPort.Location = new System.Drawing.Point(110, 171);
            tbPort.Name = "tbPort";
            tbPort.Size = new System.Drawing.Size(300, 20);
            tbPort.TabIndex = 13;
            tbPort.KeyPress += this.tbPort_KeyPress;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(12, 200);
            label8.Name = "label8";
            label8.TabIndex = 14;
            label8.Text = "RTC folder:";
            // 
            // tbRtcPath
            // 
            tbRtcPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tbRtcPath.Location = new System.Drawing.Point(110, 197);
            tbRtcPath.Name = "tbRtcPath";
            tbRtcPath.Size = new System.Drawing.Size(300, 20);
            tbRtcPath.TabIndex = 15;
            // 
            // btConnect
            // 
            btConnect.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btConnect.Location = new System.Drawing.Point(254, 230);
            btConnect.Name = "btConnect";
            btConnect.Size = new System.Drawing.Size(75, 23);
            btConnect.TabIndex = 16;
            btConnect.Text = "Connect";
            btConnect.UseVisualStyleBackColor = true;
            btConnect.Click += this.btConnect_Click;
            // 
            // btCancel
            // 
            btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btCancel.Location = new System.Drawing.Point(335, 230);
            btCancel.Name = "btCancel";
            btCancel.Size = new System.Drawing.Size(75, 23);
            btCancel.TabIndex = 17;
            btCancel.Text = "Cancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // ConnectForm
            // 
            AcceptButton = btConnect;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btCancel;
            ClientSize = new System.Drawing.Size(422, 265);
            Controls.Add(label1);
            Controls.Add(cbProfile);
            Controls.Add(label2);
            Controls.Add(tbServer);
            Controls.Add(label3);
            Controls.Add(tbDatabase);
            Controls.Add(label4);
            Controls.Add(tbUser);
            Controls.Add(label5);
            Controls.Add(tbPassword);
            Controls.Add(label6);
            Controls.Add(tbInstance);
            Controls.Add(label7);
            Controls.Add(tbPort);
            Controls.Add(label8);
            Controls.Add(tbRtcPath);
            Controls.Add(btConnect);
            Controls.Add(btCancel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConnectForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Connect";
            Load += this.ConnectForm_Load;
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
