/*
 * Tool entry that opens the database backup form for a given mine and group code. Its name,
 * Chinese caption and tool number are fixed values, and their setters ignore any assigned value.
 * FunBackupDB shows FrmDBBackupInfo modally, disposes it once it closes and returns false whatever
 * the user did.
 */
using IXVOTEC.TELVOZO.KJAClientCommon;
using System.Windows.Forms;
using System.Data.SqlClient;
using IXVOTEC.TELVOZO.KJASystemInfo;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public class KJADBBackupTool:IKJADBBackupTool
    {
        string m_strMineCode;
        string m_strGroupCode;

        #region 属性实现
        public string ProToolName
        {
            set { }
            get { return m_strToolName; }
        }


        public string ProToolNameCn
        {
            set { }
            get { return m_strToolCaption; }
        }


        public int ProToolNum
        {
            set { }
            get { return m_ToolNum; }
        }

        #endregion

        private string m_strToolName = "KJADBBackupTool";
        private string m_strToolCaption = "数据备份工具";
        private int m_ToolNum = 1212;

        /// <summary>
        /// The codes are only stored here and are passed on to FrmDBBackupInfo on each FunBackupDB
        /// call.
        /// </summary>
        public KJADBBackupTool(string strMineCode, string strGroupCode)
        {
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;
        }

        /// <summary>
        /// KJA备份数据库方法
        /// </summary>
        /// <returns>显示备份界面后始终返回false</returns>
        public bool FunBackupDB()
        {
            FrmDBBackupInfo frmDBBackInfo = new FrmDBBackupInfo(m_strMineCode,m_strGroupCode);
            frmDBBackInfo.ShowDialog();
            frmDBBackInfo.Dispose();
            return false;
        }

        #region IKJATool 成员

        public void FunDeactiveTool()
        {
        }

        #endregion
    }
}
