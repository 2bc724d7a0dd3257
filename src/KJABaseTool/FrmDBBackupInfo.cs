/*
 * Dialog that backs up the KJA database to a file on the SQL Server side and records each backup
 * in a log table. The constructor loads the backup directory, the log table name and the backup
 * database name from KJASystemParameterSetting, and builds one connection string that every
 * database method here reuses. When focus leaves the file name box, the log is checked for an
 * entry with that name and directory. Clicking OK runs the backup stored procedure on directory
 * plus name and, only if it succeeds, inserts a log row stamped with the server time.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using IXVOTEC.TELVOZO.KJASystemInfo;
namespace IXVOTEC.TELVOZO.KJABaseTool
{
	/// <summary>
	/// Summary description for FrmDBBackupInfo.
	/// </summary>
	public class FrmDBBackupInfo : System.Windows.Forms.Form
	{
		//
		//KJA2008系统变量声明区
		//
		private string m_strMineCode;										//矿井编码
		private string m_strGroupCode;										//工作面编码
		private string m_strFilePath="";									//文件路径
		private string m_strFileName="";									//文件名称
		/// <summary>
		/// Log table name; FunCheckBakExsit reads the same value straight from m_ParaInfo, so the
		/// check and the insert use the same table.
		/// </summary>
		private string m_strBakInfoTableName="";							//记录备份信息的数据表
		private string m_strKJABakConnectString="";							//备份记录所在数据库连接
		private KJASystemParameterSetting m_ParaInfo;						//系统参数设置对象
		/// <summary>
		/// Backup directory currently in use, either as loaded from the parameters or as last
		/// picked by BtnPath_Click.
		/// </summary>
		public string ProFilePath
		{
			get{return m_strFilePath;}
		}
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label LblInfo;
		private System.Windows.Forms.Button BtnOK;
		private System.Windows.Forms.Button BtnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TxtFileName;
		private System.Windows.Forms.ListView LvwBakInfo;
		private System.ComponentModel.IContainer components = null;

		public FrmDBBackupInfo(string strMineCode,string strGroupCode)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_strMineCode=strMineCode;										//矿井编码
			m_strGroupCode=strGroupCode;									//采掘工作面编码
			//存储系统参数
			m_ParaInfo=new KJASystemParameterSetting(strMineCode,strGroupCode);
			//初始化数据连接
			m_strBakInfoTableName=m_ParaInfo.ProKJABakInfoTaleName;
			//备份记录所在数据库连接
			m_strKJABakConnectString=
				"SERVER="+MSRPKJAConnInfo.ProKJAServerName							//数据库服务器 	
				+";DATABASE="+m_ParaInfo.ProKJABakInfoDBName+						//数据库
				";UID="+MSRPKJAConnInfo.ProKJAUid+									//用户名
				";PWD="+MSRPKJAConnInfo.ProKJASQLPwd+								//密码
				";Integrated Security=false;Connection Timeout=900;Connection Lifetime=600";//不需要更改
			//存储备份文件路径
			m_strFilePath=m_ParaInfo.ProKJABakPath;
			// Must run after InitializeComponent, because it writes into LblInfo and TxtFileName.
			FunInitCtl();													//初始化控件
		}

		private bool FunInitCtl()
		{
			LblInfo.Text="提示信息:本工具将备份KJA数据库,这个工作需要在其他用户\n"+
				"断开数据库连接的情况下进行,备份工作将持续十几秒钟到几\n"+
				"十分钟.在此期间程序会出现停滞现象,请不要进行任何操作.";
			// Default name, used as it stands if the user never edits the box.
			TxtFileName.Text="Temp.bak";
			return true;
		}

		private void BtnOK_Click(object sender, System.EventArgs e)
		{
			m_strFileName=TxtFileName.Text.Trim();
			// Directory and name are joined with no separator, so the stored directory must end
			// with one: "D:\Bak\" + "Temp.bak" gives "D:\Bak\Temp.bak".
			string pPath=m_strFilePath+m_strFileName;
			// The log row is written only after the backup procedure returned without error;
			// because BtnOK carries DialogResult.OK, a modal form closes after this handler either
			// way.
			if(FunBakupDB(pPath))
			{
				FunInsertBakInfo(m_strFileName,m_strFilePath);
				MessageBox.Show("备份数据库完成","KJA系统提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show("备份数据库失败,请与数据库管理员联系","KJA系统提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}
		/// <summary>
		/// 备份数据库
		/// </summary>
		/// <param name="strPath">备份存放的全路径</param>
		private bool FunBakupDB(string strPath)
		{
			SqlConnection Conn=new SqlConnection(m_strKJABakConnectString);
			SqlCommand myCommand=Conn.CreateCommand();
			try
			{
				
				using(Conn)
				{
					// 900 seconds, matching the connection timeout, because a backup can run long,
					// as the hint text warns.
					myCommand.CommandTimeout=900;
					myCommand.CommandText="KJABackUp_pubs";
					myCommand.CommandType=CommandType.StoredProcedure;
					// Both procedure parameters receive the same full path.
					myCommand.Parameters.Add("@Device_Name",SqlDbType.VarChar).Value=strPath;
					myCommand.Parameters.Add("DiskPath",SqlDbType.VarChar).Value=strPath;
					Conn.Open();
					myCommand.ExecuteNonQuery();
					Conn.Close();
				}
				// Reached only when nothing threw; any failure, including opening the connection,
				// lands in the catch, which shows the error and returns false.
				return true;
			}
			catch(Exception ex)
			{
				MessageBox.Show("备份错误:"+ex.Message,"KJA提示:"+ex.Source,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				return false;
			}
		}

		/// <summary>
		/// 检查数据单元是否曾经备份
		/// </summary>
		private bool FunCheckBakExsit(string strFilePath,string strFileName)
		{
			SqlConnection Conn=new SqlConnection(m_strKJABakConnectString);
			SqlCommand cmd=Conn.CreateCommand();
			try
			{
				// The table name is assembled as database.owner.table from the parameter settings,
				// so only the filter values go through parameters.
				int intNum=0;							
				//检验语句
				string strCheck="SELECT COUNT(*) AS A FROM "+
					m_ParaInfo.ProKJABakInfoDBName+"."+m_ParaInfo.ProKJABakInfoDBOwner+"."+
					m_ParaInfo.ProKJABakInfoTaleName+" WHERE FileName=@FileName AND FilePath=@FilePath";
				//检查查询语句
				using(Conn)
				{
					cmd.CommandText=strCheck;
					// Null arguments are sent as empty strings, so each parameter always has a
					// value.
					cmd.Parameters.Add("@FileName",SqlDbType.VarChar).Value=strFileName??"";
					cmd.Parameters.Add("@FilePath",SqlDbType.VarChar).Value=strFilePath??"";
					Conn.Open();
					intNum=(int)cmd.ExecuteScalar();
					Conn.Close();
				}
				// Any count above zero, for example two earlier rows with the same name and path,
				// means the backup exists.
				if(intNum>0)
				{
					return true;
				}
				return false;
			}
			catch(Exception ex)
			{
				MessageBox.Show("检查备份错误:"+ex.Message,"KJA提示:"+ex.Source,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				// A failed check shows the error and answers false, so the caller treats the name
				// as unused.
				return false;
			}
		}

		/// <summary>
		/// 插入备份信息
		/// </summary>
		/// <param name="strFileName">备份文件名</param>
		/// <param name="strFilePath">备份文件路径</param>
		private bool FunInsertBakInfo(string strFileName,string strFilePath)
		{
			try
			{
				SqlConnection Conn=new SqlConnection(m_strKJABakConnectString);
				SqlCommand cmd=Conn.CreateCommand();
				// BakTime comes from the server's GetDate(), not from the client clock.
				string strInsert="INSERT INTO "+
					m_ParaInfo.ProKJABakInfoDBName+"."+m_ParaInfo.ProKJABakInfoDBOwner+"."+
					m_strBakInfoTableName+" (FileName,FilePath,BakTime)"+
					"VALUES(@FileName,@FilePath,GetDate())";
				using(Conn)
				{
					cmd.CommandText=strInsert;
					cmd.Parameters.Add("@FileName",SqlDbType.VarChar).Value=strFileName??"";
					cmd.Parameters.Add("@FilePath",SqlDbType.VarChar).Value=strFilePath??"";
					Conn.Open();
					cmd.ExecuteNonQuery();
					Conn.Close();
				}
				return true;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,ex.Source,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				return false;
			}
		}

		/// <summary>
		/// Returns the full file name chosen in the save dialog, or an empty string when the user
		/// cancels.
		/// </summary>
		private string FunGetPath()
		{
			SaveFileDialog pSaveFileDlg=new SaveFileDialog();
			//设置筛选器
			pSaveFileDlg.Filter="SQLServer备份文件(*.bak)|*.bak";
			//设置标题
			pSaveFileDlg.Title="请选择备份路径";
			if(pSaveFileDlg.ShowDialog() == DialogResult.OK)
			{
				return pSaveFileDlg.FileName;
			}
			else
			{
				return "";
			}

		}

		private void BtnPath_Click(object sender, System.EventArgs e)
		{
			// Overwrites the stored directory with the dialog result, which is empty on cancel.
			m_strFilePath=FunGetPath();

		}


		/// <summary>
		/// Validates the name when focus leaves the box: an empty box, or a name already logged for
		/// the current directory, shows a message and pulls focus back.
		/// </summary>
		private void TxtFileName_Leave(object sender, System.EventArgs e)
		{
			//检查是否输入备份文件名
			if(TxtFileName.Text=="")
			{
				MessageBox.Show("请输入备份文件名","KJA提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				TxtFileName.Focus();
			}
			else									//检查是否已经备份
			{
				// The emptiness test above uses the raw text, while this lookup uses the trimmed
				// name, the same form that BtnOK_Click records.
				if(FunCheckBakExsit(m_strFilePath,TxtFileName.Text.Trim()))
				{
					MessageBox.Show("该备份已经存在,请输入其他的备份文件名","KJA提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
					TxtFileName.Focus();
				}
			}
		}
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		/// <summary>
		/// Designer layout; BtnCancel only sets DialogResult.Cancel and has no handler, so the
		/// modal dialog closes without touching the database.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.LblInfo = new System.Windows.Forms.Label();
			this.BtnOK = new System.Windows.Forms.Button();
			this.BtnCancel = new System.Windows.Forms.Button();
			this.TxtFileName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.LvwBakInfo = new System.Windows.Forms.ListView();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.TxtFileName);
			this.groupBox1.Controls.Add(this.LblInfo);
			this.groupBox1.Location = new System.Drawing.Point(1, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(347, 102);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// LblInfo
			// 
			this.LblInfo.AutoSize = true;
			this.LblInfo.Location = new System.Drawing.Point(7, 17);
			this.LblInfo.Name = "LblInfo";
			this.LblInfo.Size = new System.Drawing.Size(35, 12);
			this.LblInfo.TabIndex = 0;
			this.LblInfo.Text = "提示:";
			// 
			// BtnOK
			// 
			this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnOK.Location = new System.Drawing.Point(117, 108);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(98, 26);
			this.BtnOK.TabIndex = 1;
			this.BtnOK.Text = "确定";
			this.BtnOK.UseVisualStyleBackColor = true;
			this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
			// 
			// BtnCancel
			// 
			this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnCancel.Location = new System.Drawing.Point(241, 108);
			this.BtnCancel.Name = "BtnCancel";
			this.BtnCancel.Size = new System.Drawing.Size(98, 26);
			this.BtnCancel.TabIndex = 2;
			this.BtnCancel.Text = "取消";
			this.BtnCancel.UseVisualStyleBackColor = true;
			// 
			// TxtFileName
			// 
			this.TxtFileName.Location = new System.Drawing.Point(100, 63);
			this.TxtFileName.Name = "TxtFileName";
			this.TxtFileName.Size = new System.Drawing.Size(238, 21);
			this.TxtFileName.TabIndex = 1;
			this.TxtFileName.Leave += new System.EventHandler(this.TxtFileName_Leave);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 66);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 12);
			this.label1.TabIndex = 2;
			this.label1.Text = "备份文件名称";
			// 
			// LvwBakInfo
			// 
			this.LvwBakInfo.Location = new System.Drawing.Point(352, 175);
			this.LvwBakInfo.Name = "LvwBakInfo";
			this.LvwBakInfo.Size = new System.Drawing.Size(15, 10);
			this.LvwBakInfo.TabIndex = 3;
			this.LvwBakInfo.UseCompatibleStateImageBehavior = false;
			// 
			// FrmDBBackupInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(351, 148);
			this.Controls.Add(this.LvwBakInfo);
			this.Controls.Add(this.BtnCancel);
			this.Controls.Add(this.BtnOK);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmDBBackupInfo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "KJA数据备份";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
