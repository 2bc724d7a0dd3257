namespace IXVOTEC.TELVOZO.KJABaseTool
{
    partial class FrmExportDataSetting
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
            this.BtnOK = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.DTPMaxTime = new System.Windows.Forms.DateTimePicker();
            this.DTPMinTime = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.TvwSensorList = new System.Windows.Forms.TreeView();
            this.BtnNew = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.BtnPath = new System.Windows.Forms.Button();
            this.TxtPath = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnOK
            // 
            this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOK.Location = new System.Drawing.Point(233, 403);
            this.BtnOK.Name = "BtnOK";
            this.BtnOK.Size = new System.Drawing.Size(88, 26);
            this.BtnOK.TabIndex = 4;
            this.BtnOK.Text = "确定";
            this.BtnOK.UseVisualStyleBackColor = true;
            this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(347, 403);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(98, 26);
            this.BtnCancel.TabIndex = 6;
            this.BtnCancel.Text = "取消";
            this.BtnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.DTPMaxTime);
            this.groupBox1.Controls.Add(this.DTPMinTime);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.TvwSensorList);
            this.groupBox1.Controls.Add(this.BtnNew);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.BtnPath);
            this.groupBox1.Controls.Add(this.TxtPath);
            this.groupBox1.Location = new System.Drawing.Point(1, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(450, 392);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            // 
            // DTPMaxTime
            // 
            this.DTPMaxTime.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            this.DTPMaxTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DTPMaxTime.Location = new System.Drawing.Point(138, 322);
            this.DTPMaxTime.Name = "DTPMaxTime";
            this.DTPMaxTime.Size = new System.Drawing.Size(177, 21);
            this.DTPMaxTime.TabIndex = 18;
            // 
            // DTPMinTime
            // 
            this.DTPMinTime.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            this.DTPMinTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DTPMinTime.Location = new System.Drawing.Point(138, 288);
            this.DTPMinTime.Name = "DTPMinTime";
            this.DTPMinTime.Size = new System.Drawing.Size(176, 21);
            this.DTPMinTime.TabIndex = 17;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 326);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(113, 12);
            this.label4.TabIndex = 16;
            this.label4.Text = "输出数据的最大时间";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 292);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 12);
            this.label3.TabIndex = 15;
            this.label3.Text = "输出数据的最小时间";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(137, 12);
            this.label2.TabIndex = 14;
            this.label2.Text = "请选择需要输出的传感器";
            // 
            // TvwSensorList
            // 
            this.TvwSensorList.CheckBoxes = true;
            this.TvwSensorList.Location = new System.Drawing.Point(3, 37);
            this.TvwSensorList.Name = "TvwSensorList";
            this.TvwSensorList.Size = new System.Drawing.Size(441, 239);
            this.TvwSensorList.TabIndex = 13;
            // 
            // BtnNew
            // 
            this.BtnNew.Location = new System.Drawing.Point(368, 361);
            this.BtnNew.Name = "BtnNew";
            this.BtnNew.Size = new System.Drawing.Size(72, 22);
            this.BtnNew.TabIndex = 12;
            this.BtnNew.Text = "新建";
            this.BtnNew.UseVisualStyleBackColor = true;
            this.BtnNew.Click += new System.EventHandler(this.BtnNew_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 364);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "输出到:";
            // 
            // BtnPath
            // 
            this.BtnPath.Location = new System.Drawing.Point(320, 361);
            this.BtnPath.Name = "BtnPath";
            this.BtnPath.Size = new System.Drawing.Size(31, 21);
            this.BtnPath.TabIndex = 10;
            this.BtnPath.Text = "...";
            this.BtnPath.UseVisualStyleBackColor = true;
            this.BtnPath.Click += new System.EventHandler(this.BtnPath_Click);
            // 
            // TxtPath
            // 
            this.TxtPath.Location = new System.Drawing.Point(59, 361);
            this.TxtPath.Name = "TxtPath";
            this.TxtPath.Size = new System.Drawing.Size(255, 21);
            this.TxtPath.TabIndex = 8;
            // 
            // FrmExportDataSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 441);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmExportDataSetting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "输出数据设置";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button BtnOK;
        private System.Windows.Forms.Button BtnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TreeView TvwSensorList;
        private System.Windows.Forms.Button BtnNew;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button BtnPath;
        private System.Windows.Forms.TextBox TxtPath;
        private System.Windows.Forms.DateTimePicker DTPMaxTime;
        private System.Windows.Forms.DateTimePicker DTPMinTime;
    }
}
