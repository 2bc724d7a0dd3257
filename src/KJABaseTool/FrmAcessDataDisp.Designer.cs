namespace IXVOTEC.TELVOZO.KJABaseTool
{
    partial class FrmAcessDataDisp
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAcessDataDisp));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.PicDisplay = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PicDisplay)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.PicDisplay);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(757, 430);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Acess数据显示";
            // 
            // PicDisplay
            // 
            this.PicDisplay.BackColor = System.Drawing.Color.White;
            this.PicDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PicDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PicDisplay.Location = new System.Drawing.Point(3, 17);
            this.PicDisplay.Name = "PicDisplay";
            this.PicDisplay.Size = new System.Drawing.Size(751, 410);
            this.PicDisplay.TabIndex = 1;
            this.PicDisplay.TabStop = false;
            // 
            // FrmAcessDataDisp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(757, 430);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FrmAcessDataDisp";
            this.Text = "Acess数据图形显示";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmAcessDataDisp_FormClosed);
            this.Load += new System.EventHandler(this.FrmAcessDataDisp_Load);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PicDisplay)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox PicDisplay;
    }
}
