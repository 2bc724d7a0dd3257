/*
 * Restores the main KJA SQL Server database from a backup the user picks in a list. The
 * constructor builds a connection string to the backup-information database named by
 * KJASystemParameterSetting and reads that database's backup table. Each row's file name, path and
 * time are shown in the list view, and the row itself is kept in the item's Tag. On OK, after a
 * Yes/No confirmation, the restore ends every session that uses the database, takes it offline,
 * runs the KJARestore_pubs stored procedure on the selected file and brings the database back
 * online. The dialog closes with OK only after a successful restore.
 */
using System;
using System.Windows.Forms;
using IXVOTEC.TELVOZO.KJASystemInfo;
using System.Data;
using System.Data.SqlClient;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public partial class FrmReStoreDB : Form
    {
        string m_strKJARestoreConnectInfo = "";
        string m_strMineCode = "";
        string m_strGroupCode = "";
        private KJASystemInfo.KJASystemParameterSetting m_SysParaInfo;
        private System.Data.DataTable m_BakInfoTable;
        public FrmReStoreDB(string strMineCode,string strGroupCode)
        {
            InitializeComponent();
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;
            m_SysParaInfo = new KJASystemInfo.KJASystemParameterSetting(strMineCode, strGroupCode);
            // The connection points at the backup-information database, not at the one being
            // restored. It uses SQL login credentials and a 600-second connection timeout.
            m_strKJARestoreConnectInfo = "SERVER=" + KJASystemInfo.MSRPKJAConnInfo.ProKJAServerName + ";DATABASE=" + m_SysParaInfo.ProKJABakInfoDBName + ";UID=" + KJASystemInfo.MSRPKJAConnInfo.ProKJAUid + ";PWD=" + KJASystemInfo.MSRPKJAConnInfo.ProKJASQLPwd + ";Integrated Security=false;Connection Timeout=600;Connection LifeTime=0";
            m_BakInfoTable = FunGetBakInfoTable();
            InitCtrl();
        }
        bool InitCtrl()
        {
            this.LblInfo.Text = "信息提示:数据库在恢复过程中会断开其他连接,请注意.\n如果需要恢复,请选择需要恢复的备份文件,然后点击确定.";
            LvwBakInfo.View = System.Windows.Forms.View.Details;
            LvwBakInfo.Items.Clear();
            LvwBakInfo.Columns.Clear();
            LvwBakInfo.FullRowSelect = true;
            LvwBakInfo.GridLines = true;
            LvwBakInfo.MultiSelect = false;
            LvwBakInfo.Columns.Add("FileName", "文件名称", 100);
            LvwBakInfo.Columns.Add("FilePath", "文件路径", 180);
            LvwBakInfo.Columns.Add("BakTime", "备份时间", 160);
            // The loaded table must have FileName, FilePath and BakTime columns, or no items are
            // shown.
            FunAddTableToLvw(this.LvwBakInfo, m_BakInfoTable);
            return true;
        }

        System.Data.DataTable FunGetBakInfoTable()
        {
            try
            {
                System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(m_strKJARestoreConnectInfo);  //建立连接
                // The table is addressed by a three-part name, database.owner.table, and all three
                // parts come from the system parameter setting.
                string strSQL = "SELECT * FROM " + m_SysParaInfo.ProKJABakInfoDBName + "." + m_SysParaInfo.ProKJABakInfoDBOwner
                    + "." + m_SysParaInfo.ProKJABakInfoTaleName;
                DataSet dats = new DataSet();
                using (con)
                {
                    System.Data.SqlClient.SqlDataAdapter sqlDap = new SqlDataAdapter(strSQL, con);
                    con.Open();
                    sqlDap.Fill(dats, "BakInfo");
                    con.Close();
                }
                System.Data.DataTable BakInfoTable = dats.Tables["BakInfo"];
                return BakInfoTable;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "KJA提示" + ex.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return null;
            }
            
        }

        /// <summary>
        /// A null table or a missing column throws inside the loop and is reported only as false,
        /// keeping any items already added. Each item's Tag holds its DataRow so the restore can
        /// later rebuild the file path.
        /// </summary>
        bool FunAddTableToLvw(System.Windows.Forms.ListView pListView, System.Data.DataTable pTable)
        {
            try
            {
                pListView.Items.Clear();
                DataRow pRow;
                ListViewItem oItem;
                for (int i = 0; i < pTable.Rows.Count; i++)
                {
                    pRow = pTable.Rows[i];
                    oItem = new ListViewItem(pRow["FileName"].ToString());
                    oItem.SubItems.Add(pRow["FilePath"].ToString());
                    oItem.SubItems.Add(pRow["BakTime"].ToString());
                    oItem.Tag = pRow;
                    pListView.Items.Add(oItem);
                }
                return true;
            }
            catch { return false; }
        }
        bool FunRestore()
        {
            // Answering No returns false, which BtnOK_Click reports in the same way as a failed
            // restore.
            if (MessageBox.Show("恢复数据库将覆盖现有数据库,可能会造成数据丢失,您确定需要恢复吗", "KJA系统提示",
                MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
            {
                return false;
            }
            try
            {
                return FunRestoreSelectedBak();
            }
            catch
            {
                return false;
            }
        }

        bool FunRestoreSelectedBak()
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(m_strKJARestoreConnectInfo);  //建立连接
            try
            {
                System.Data.SqlClient.SqlCommand sqlCmd = con.CreateCommand();  //创建sql命令
                System.Data.SqlClient.SqlDataReader sqldr;
                string strSQL = "";
                System.Collections.ArrayList pArraySpid = new System.Collections.ArrayList(0);
                // The name is captured before the connection opens, so the online step in the
                // finally block uses the same name as the session scan and the offline step.
                string strDBName = MSRPKJAConnInfo.SetKJADBName;
                // With nothing selected, false is returned before any session is touched.
                if (this.LvwBakInfo.SelectedItems.Count == 0)
                {
                    return false;
                }
                ListViewItem pItem = this.LvwBakInfo.SelectedItems[0];
                string strDiskPath;
                strSQL = "sp_who";
                // The limit is 900 seconds, because the same command object is reused for the
                // restore itself.
                sqlCmd.CommandTimeout = 900;
                sqlCmd.CommandText = strSQL;
                con.Open();
                sqldr = sqlCmd.ExecuteReader();
                // sp_who returns one row per session. Only the sessions whose dbname equals the
                // target database name are collected.
                while (sqldr.Read())
                {
                    if (sqldr["dbname"].ToString() == MSRPKJAConnInfo.SetKJADBName)
                    {
                        pArraySpid.Add(sqldr["spid"].ToString());
                    }
                }
                // The spids are buffered and the reader is closed first, because the connection
                // cannot run the KILL commands while the reader is still open.
                sqldr.Close();

                foreach (string strEachSpid in pArraySpid)
                {
                    strSQL = "KILL " + strEachSpid;
                    sqlCmd.CommandText = strSQL;
                    sqlCmd.ExecuteNonQuery();
                }
                // This is the offline step. If it throws, the restore and the online step are both
                // skipped, and the outer catch reports the error.
                strSQL = "EXEC sp_dboption @DBName, 'offline', 'TRUE' ";
                sqlCmd.CommandText = strSQL;
                sqlCmd.Parameters.Add("@DBName", System.Data.SqlDbType.NVarChar).Value = MSRPKJAConnInfo.SetKJADBName;
                sqlCmd.ExecuteNonQuery();
                try
                {
                    // The parameters are cleared because the same command object is reused;
                    // otherwise @DBName would also be sent to the stored procedure.
                    sqlCmd.Parameters.Clear();

                    DataRow pRow = (DataRow)pItem.Tag;
                    // Path and name are joined with no separator, so FilePath must end with one;
                    // for example, Bak\ plus kja.bak gives Bak\kja.bak.
                    strDiskPath = pRow["FilePath"].ToString() + pRow["FileName"].ToString();
                    sqlCmd.Parameters.Add("@DiskPath", System.Data.SqlDbType.VarChar).Value = strDiskPath;
                    sqlCmd.CommandType = System.Data.CommandType.StoredProcedure;
                    sqlCmd.CommandText = "KJARestore_pubs";
                    sqlCmd.ExecuteNonQuery();
                }
                finally
                {
                    //恢复失败时数据库也要重新联机
                    sqlCmd.CommandType = System.Data.CommandType.Text;
                    // CommandType is reset to Text first, otherwise the EXEC batch would be sent
                    // as a stored-procedure name.
                    sqlCmd.Parameters.Clear();
                    strSQL = "EXEC sp_dboption @DBName, 'offline', 'FALSE' ";
                    sqlCmd.CommandText = strSQL;
                    sqlCmd.Parameters.Add("@DBName", System.Data.SqlDbType.NVarChar).Value = strDBName;
                    sqlCmd.ExecuteNonQuery();
                }
                con.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure lands here, including one from the online step, and the outer
                // finally then closes the connection.
                MessageBox.Show("恢复备份失败:" + ex.Message, "KJA提示" + ex.Source, System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            }
            finally
            {
                con.Close();
            }
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // BtnOK has DialogResult None in the designer, so only the assignment below closes the
            // modal form.
            if (FunRestore())
            {
                MessageBox.Show("恢复数据库成功,请重新登陆.", "KJA提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.DialogResult = DialogResult.OK;//失败时留在窗体中,可以重新选择
            }
            else
            {
                MessageBox.Show("恢复数据库失败,请与管理员联系", "KJA提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        
    }
}
