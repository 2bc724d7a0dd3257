namespace IXVOTEC.TELVOZO.KJAExample
{
    partial class FrmKJAMain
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.MainMenu = new System.Windows.Forms.MenuStrip();
            this.MnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuExport = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuImport = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuTool = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuPrintView = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuSaveImage = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuDB = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.MnuRestore = new System.Windows.Forms.ToolStripMenuItem();
            this.MainMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuFile,
            this.MnuTool,
            this.MnuDB});
            this.MainMenu.Location = new System.Drawing.Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new System.Drawing.Size(800, 25);
            this.MainMenu.TabIndex = 0;
            // 
            // MnuFile
            // 
            this.MnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuExport,
            this.MnuImport,
            this.MnuOpen});
            this.MnuFile.Name = "MnuFile";
            this.MnuFile.Text = "文件";
            // 
            // MnuExport
            // 
            this.MnuExport.Name = "MnuExport";
            this.MnuExport.Text = "导出数据到Acess文件";
            this.MnuExport.Click += new System.EventHandler(this.MnuExport_Click);
            // 
            // MnuImport
            // 
            this.MnuImport.Name = "MnuImport";
            this.MnuImport.Text = "导入Acess数据";
            this.MnuImport.Click += new System.EventHandler(this.MnuImport_Click);
            // 
            // MnuOpen
            // 
            this.MnuOpen.Name = "MnuOpen";
            this.MnuOpen.Text = "打开Acess文件";
            this.MnuOpen.Click += new System.EventHandler(this.MnuOpen_Click);
            // 
            // MnuTool
            // 
            this.MnuTool.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuSearch,
            this.MnuPrint,
            this.MnuPrintView,
            this.MnuSaveImage});
            this.MnuTool.Name = "MnuTool";
            this.MnuTool.Text = "工具";
            // 
            // MnuSearch
            // 
            this.MnuSearch.Name = "MnuSearch";
            this.MnuSearch.Text = "查询";
            this.MnuSearch.Click += new System.EventHandler(this.MnuSearch_Click);
            // 
            // MnuPrint
            // 
            this.MnuPrint.Name = "MnuPrint";
            this.MnuPrint.Text = "打印";
            this.MnuPrint.Click += new System.EventHandler(this.MnuPrint_Click);
            // 
            // MnuPrintView
            // 
            this.MnuPrintView.Name = "MnuPrintView";
            this.MnuPrintView.Text = "打印预览";
            this.MnuPrintView.Click += new System.EventHandler(this.MnuPrintView_Click);
            // 
            // MnuSaveImage
            // 
            this.MnuSaveImage.Name = "MnuSaveImage";
            this.MnuSaveImage.Text = "保存图像";
            this.MnuSaveImage.Click += new System.EventHandler(this.MnuSaveImage_Click);
            // 
            // MnuDB
            // 
            this.MnuDB.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuBackup,
            this.MnuRestore});
            this.MnuDB.Name = "MnuDB";
            this.MnuDB.Text = "数据库";
            // 
            // MnuBackup
            // 
            this.MnuBackup.Name = "MnuBackup";
            this.MnuBackup.Text = "备份数据库";
            this.MnuBackup.Click += new System.EventHandler(this.MnuBackup_Click);
            // 
            // MnuRestore
            // 
            this.MnuRestore.Name = "MnuRestore";
            this.MnuRestore.Text = "恢复数据库";
            this.MnuRestore.Click += new System.EventHandler(this.MnuRestore_Click);
            // 
            // FrmKJAMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 560);
            this.Controls.Add(this.MainMenu);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.MainMenu;
            this.Name = "FrmKJAMain";
            this.Text = "KJA客户端示例";
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip MainMenu;
        private System.Windows.Forms.ToolStripMenuItem MnuFile;
        private System.Windows.Forms.ToolStripMenuItem MnuExport;
        private System.Windows.Forms.ToolStripMenuItem MnuImport;
        private System.Windows.Forms.ToolStripMenuItem MnuOpen;
        private System.Windows.Forms.ToolStripMenuItem MnuTool;
        private System.Windows.Forms.ToolStripMenuItem MnuSearch;
        private System.Windows.Forms.ToolStripMenuItem MnuPrint;
        private System.Windows.Forms.ToolStripMenuItem MnuPrintView;
        private System.Windows.Forms.ToolStripMenuItem MnuSaveImage;
        private System.Windows.Forms.ToolStripMenuItem MnuDB;
        private System.Windows.Forms.ToolStripMenuItem MnuBackup;
        private System.Windows.Forms.ToolStripMenuItem MnuRestore;
    }
}
