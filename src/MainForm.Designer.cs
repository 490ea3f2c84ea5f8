namespace Ext_Upgrade
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disconnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.developmentPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.viewUnpublishedAppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadAppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deployToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.publishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.publishFormFilesymbolsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadSymbolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadLicenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.textToALToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.metadataSpyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.byDalneRoHttpsevdetorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.extList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.tbLog = new System.Windows.Forms.TextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusServer = new System.Windows.Forms.ToolStripStatusLabel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.publishToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.installToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.unpublishToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.syncToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.syncforceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cleanToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.upgradeToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadRuntimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.checkToolStripMenuItem,
            this.deployToolStripMenuItem,
            this.byDalneRoHttpsevdetorToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(983, 24);
            this.menuStrip1.TabIndex = 22;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.disconnectToolStripMenuItem,
            this.developmentPathToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            this.connectToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.connectToolStripMenuItem.Text = "Connect...";
            this.connectToolStripMenuItem.Click += new System.EventHandler(this.connectToolStripMenuItem_Click);
            // 
            // disconnectToolStripMenuItem
            // 
            this.disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            this.disconnectToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.disconnectToolStripMenuItem.Text = "Disconnect";
            this.disconnectToolStripMenuItem.Click += new System.EventHandler(this.disconnectToolStripMenuItem_Click);
            // 
            // developmentPathToolStripMenuItem
            // 
            this.developmentPathToolStripMenuItem.Name = "developmentPathToolStripMenuItem";
            this.developmentPathToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.developmentPathToolStripMenuItem.Text = "Development path";
            this.developmentPathToolStripMenuItem.Click += new System.EventHandler(this.developmentPathToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearLogToolStripMenuItem,
            this.refreshToolStripMenuItem,
            this.toolStripMenuItem6,
            this.viewUnpublishedAppToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // clearLogToolStripMenuItem
            // 
            this.clearLogToolStripMenuItem.Name = "clearLogToolStripMenuItem";
            this.clearLogToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.clearLogToolStripMenuItem.Text = "Clear log";
            this.clearLogToolStripMenuItem.Click += new System.EventHandler(this.clearLogToolStripMenuItem_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(188, 6);
            // 
            // viewUnpublishedAppToolStripMenuItem
            // 
            this.viewUnpublishedAppToolStripMenuItem.CheckOnClick = true;
            this.viewUnpublishedAppToolStripMenuItem.Name = "viewUnpublishedAppToolStripMenuItem";
            this.viewUnpublishedAppToolStripMenuItem.Size = new System.Drawing.Size(191, 22);
            this.viewUnpublishedAppToolStripMenuItem.Text = "View unpublished app";
            this.viewUnpublishedAppToolStripMenuItem.Click += new System.EventHandler(this.viewUnpublishedAppToolStripMenuItem_Click);
            // 
            // checkToolStripMenuItem
            // 
            this.checkToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadAppToolStripMenuItem});
            this.checkToolStripMenuItem.Name = "checkToolStripMenuItem";
            this.checkToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.checkToolStripMenuItem.Text = "Check";
            // 
            // downloadAppToolStripMenuItem
            // 
            this.downloadAppToolStripMenuItem.Name = "downloadAppToolStripMenuItem";
            this.downloadAppToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.downloadAppToolStripMenuItem.Text = "Download app...";
            this.downloadAppToolStripMenuItem.Click += new System.EventHandler(this.downloadAppToolStripMenuItem_Click);
            // 
            // deployToolStripMenuItem
            // 
            this.deployToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.publishToolStripMenuItem,
            this.publishFormFilesymbolsOnlyToolStripMenuItem,
            this.downloadSymbolsToolStripMenuItem,
            this.uploadLicenseToolStripMenuItem,
            this.toolStripMenuItem3,
            this.textToALToolStripMenuItem,
            this.metadataSpyToolStripMenuItem});
            this.deployToolStripMenuItem.Name = "deployToolStripMenuItem";
            this.deployToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.deployToolStripMenuItem.Text = "Deploy";
            // 
            // publishToolStripMenuItem
            // 
            this.publishToolStripMenuItem.Name = "publishToolStripMenuItem";
            this.publishToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
            this.publishToolStripMenuItem.Text = "Publish from file...";
            this.publishToolStripMenuItem.Click += new System.EventHandler(this.publishToolStripMenuItem_Click);
            // 
            // publishFormFilesymbolsOnlyToolStripMenuItem
            // 
            this.publishFormFilesymbolsOnlyToolStripMenuItem.Name = "publishFormFilesymbolsOnlyToolStripMenuItem";
            this.publishFormFilesymbolsOnlyToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
            this.publishFormFilesymbolsOnlyToolStripMenuItem.Text = "Publish form file (symbols only)...";
            this.publishFormFilesymbolsOnlyToolStripMenuItem.Click += new System.EventHandler(this.publishFormFilesymbolsOnlyToolStripMenuItem_Click);
            // 
            // downloadSymbolsToolStripMenuItem
            // 
            this.downloadSymbolsToolStripMenuItem.Name = "downloadSymbolsToolStripMenuItem";
            this.downloadSymbolsToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
            this.downloadSymbolsToolStripMenuItem.Text = "Download symbols...";
            this.downloadSymbolsToolStripMenuItem.Click += new System.EventHandler(this.downloadSymbolsToolStripMenuItem_Click);
            // 
            // uploadLicenseToolStripMenuItem
            // 
            this.uploadLicenseToolStripMenuItem.Name = "uploadLicenseToolStripMenuItem";
            this.uploadLicenseToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
            this.uploadLicenseToolStripMenuItem.Text = "Upload license...";
            this.uploadLicenseToolStripMenuItem.Click += new System.EventHandler(this.uploadLicenseToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(248, 6);
            // 
            // textToALToolStripMenuItem
            // 
            this.textToALToolStripMenuItem.Name = "textToALToolStripMenuItem";
            this.textToALToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
            this.textToALToolStripMenuItem.Text = "Text to AL";
            this.textToALToolStripMenuItem.Click += new System.EventHandler(this.textToALToolStripMenuItem_Click);
            // 
            // metadataSpyToolStripMenuItem
            // 
            this.metadataSpyToolStripMenuItem.Name = "metadataSpyToolStripMenuItem";
            this.metadataSpyToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
            this.metadataSpyToolStripMenuItem.Text = "Metadata spy...";
            this.metadataSpyToolStripMenuItem.Click += new System.EventHandler(this.metadataSpyToolStripMenuItem_Click);
            // 
            // byDalneRoHttpsevdetorToolStripMenuItem
            // 
            this.byDalneRoHttpsevdetorToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("byDalneRoHttpsevdetorToolStripMenuItem.Image")));
            this.byDalneRoHttpsevdetorToolStripMenuItem.Name = "byDalneRoHttpsevdetorToolStripMenuItem";
            this.byDalneRoHttpsevdetorToolStripMenuItem.Size = new System.Drawing.Size(211, 20);
            this.byDalneRoHttpsevdetorToolStripMenuItem.Text = "by Fenlenex https://www.vendor.example";
            this.byDalneRoHttpsevdetorToolStripMenuItem.Click += new System.EventHandler(this.byDalneRoHttpsevdetorToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.extList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tbLog);
            this.splitContainer1.Size = new System.Drawing.Size(983, 431);
            this.splitContainer1.SplitterDistance = 225;
            this.splitContainer1.TabIndex = 23;
            // 
            // extList
            // 
            this.extList.AllowColumnReorder = true;
            this.extList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.extList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader3,
            this.columnHeader2,
            this.columnHeader6,
            this.columnHeader7});
            this.extList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.extList.FullRowSelect = true;
            this.extList.HideSelection = false;
            this.extList.Location = new System.Drawing.Point(0, 0);
            this.extList.Name = "extList";
            this.extList.Size = new System.Drawing.Size(983, 225);
            this.extList.TabIndex = 12;
            this.extList.UseCompatibleStateImageBehavior = false;
            this.extList.View = System.Windows.Forms.View.Details;
            this.extList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.extList_ColumnClick);
            this.extList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.extList_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 109;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Publisher";
            this.columnHeader4.Width = 126;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Version";
            this.columnHeader5.Width = 90;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Status";
            this.columnHeader3.Width = 141;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "ID";
            this.columnHeader2.Width = 140;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Package";
            this.columnHeader6.Width = 150;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Dependencies";
            this.columnHeader7.Width = 107;
            // 
            // tbLog
            // 
            this.tbLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbLog.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbLog.Location = new System.Drawing.Point(0, 0);
            this.tbLog.Multiline = true;
            this.tbLog.Name = "tbLog";
            this.tbLog.ReadOnly = true;
            this.tbLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbLog.Size = new System.Drawing.Size(983, 202);
            this.tbLog.TabIndex = 19;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusServer});
            this.statusStrip1.Location = new System.Drawing.Point(0, 457);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(983, 22);
            this.statusStrip1.TabIndex = 24;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // statusServer
            // 
            this.statusServer.AutoSize = false;
            this.statusServer.Name = "statusServer";
            this.statusServer.Size = new System.Drawing.Size(300, 17);
            this.statusServer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.publishToolStripMenuItem2,
            this.installToolStripMenuItem1,
            this.toolStripMenuItem4,
            this.unpublishToolStripMenuItem1,
            this.uninstallToolStripMenuItem1,
            this.toolStripMenuItem5,
            this.syncToolStripMenuItem,
            this.syncforceToolStripMenuItem,
            this.dataUpgradeToolStripMenuItem,
            this.cleanToolStripMenuItem1,
            this.toolStripMenuItem2,
            this.upgradeToolStripMenuItem1,
            this.downloadRuntimeToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(183, 242);
            // 
            // publishToolStripMenuItem2
            // 
            this.publishToolStripMenuItem2.Name = "publishToolStripMenuItem2";
            this.publishToolStripMenuItem2.Size = new System.Drawing.Size(182, 22);
            this.publishToolStripMenuItem2.Text = "Publish";
            this.publishToolStripMenuItem2.Click += new System.EventHandler(this.publishToolStripMenuItem2_Click);
            // 
            // installToolStripMenuItem1
            // 
            this.installToolStripMenuItem1.Name = "installToolStripMenuItem1";
            this.installToolStripMenuItem1.Size = new System.Drawing.Size(182, 22);
            this.installToolStripMenuItem1.Text = "Install";
            this.installToolStripMenuItem1.Click += new System.EventHandler(this.installToolStripMenuItem1_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(179, 6);
            // 
            // unpublishToolStripMenuItem1
            // 
            this.unpublishToolStripMenuItem1.Name = "unpublishToolStripMenuItem1";
            this.unpublishToolStripMenuItem1.Size = new System.Drawing.Size(182, 22);
            this.unpublishToolStripMenuItem1.Text = "Unpublish";
            this.unpublishToolStripMenuItem1.Click += new System.EventHandler(this.unpublishToolStripMenuItem1_Click);
            // 
            // uninstallToolStripMenuItem1
            // 
            this.uninstallToolStripMenuItem1.Name = "uninstallToolStripMenuItem1";
            this.uninstallToolStripMenuItem1.Size = new System.Drawing.Size(182, 22);
            this.uninstallToolStripMenuItem1.Text = "Uninstall";
            this.uninstallToolStripMenuItem1.Click += new System.EventHandler(this.uninstallToolStripMenuItem1_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(179, 6);
            // 
            // syncToolStripMenuItem
            // 
            this.syncToolStripMenuItem.Name = "syncToolStripMenuItem";
            this.syncToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.syncToolStripMenuItem.Text = "Sync";
            this.syncToolStripMenuItem.Click += new System.EventHandler(this.syncToolStripMenuItem_Click);
            // 
            // syncforceToolStripMenuItem
            // 
            this.syncforceToolStripMenuItem.Name = "syncforceToolStripMenuItem";
            this.syncforceToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.syncforceToolStripMenuItem.Text = "Sync (force)";
            this.syncforceToolStripMenuItem.Click += new System.EventHandler(this.syncforceToolStripMenuItem_Click);
            // 
            // dataUpgradeToolStripMenuItem
            // 
            this.dataUpgradeToolStripMenuItem.Name = "dataUpgradeToolStripMenuItem";
            this.dataUpgradeToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.dataUpgradeToolStripMenuItem.Text = "Data upgrade";
            this.dataUpgradeToolStripMenuItem.Click += new System.EventHandler(this.dataUpgradeToolStripMenuItem_Click);
            // 
            // cleanToolStripMenuItem1
            // 
            this.cleanToolStripMenuItem1.Name = "cleanToolStripMenuItem1";
            this.cleanToolStripMenuItem1.Size = new System.Drawing.Size(182, 22);
            this.cleanToolStripMenuItem1.Text = "Clean";
            this.cleanToolStripMenuItem1.Click += new System.EventHandler(this.cleanToolStripMenuItem1_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(179, 6);
            // 
            // upgradeToolStripMenuItem1
            // 
            this.upgradeToolStripMenuItem1.Name = "upgradeToolStripMenuItem1";
            this.upgradeToolStripMenuItem1.ShortcutKeys = System.Windows.Forms.Keys.F9;
            this.upgradeToolStripMenuItem1.Size = new System.Drawing.Size(182, 22);
            this.upgradeToolStripMenuItem1.Text = "App upgrade";
            this.upgradeToolStripMenuItem1.Click += new System.EventHandler(this.upgradeToolStripMenuItem1_Click);
            // 
            // downloadRuntimeToolStripMenuItem
            // 
            this.downloadRuntimeToolStripMenuItem.Name = "downloadRuntimeToolStripMenuItem";
            this.downloadRuntimeToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.downloadRuntimeToolStripMenuItem.Text = "Download runtime...";
            this.downloadRuntimeToolStripMenuItem.Click += new System.EventHandler(this.downloadRuntimeToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(983, 479);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "Fenlenex BC Ext Upgrade";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disconnectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem developmentPathToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deployToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem publishToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView extList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.TextBox tbLog;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem publishToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem installToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem unpublishToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem uninstallToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem syncToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cleanToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem upgradeToolStripMenuItem1;
        private System.Windows.Forms.ToolStripStatusLabel statusServer;
        private System.Windows.Forms.ToolStripMenuItem dataUpgradeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem textToALToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadRuntimeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem byDalneRoHttpsevdetorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadSymbolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem viewUnpublishedAppToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem metadataSpyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uploadLicenseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem publishFormFilesymbolsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem syncforceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadAppToolStripMenuItem;
    }
}
