/*
 * Supplies the backup tools with their settings: the database, owner and table that hold backup
 * records, and the backup folder. Each value is read from appSettings on every access.
 */
using System.Configuration;

namespace IXVOTEC.TELVOZO.KJASystemInfo
{
    /// <summary>
    /// 系统参数设置(备份信息所在的数据库、表和备份路径)
    /// </summary>
    public class KJASystemParameterSetting
    {
        private string m_strMineCode;
        private string m_strGroupCode;

        public KJASystemParameterSetting(string strMineCode, string strGroupCode)
        {
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;
        }
        /// <summary>
        /// 备份记录所在数据库
        /// </summary>
        public string ProKJABakInfoDBName
        {
            // A missing key gives null.
            get { return ConfigurationManager.AppSettings["KJABakInfoDBName"]; }
        }
        /// <summary>
        /// 备份记录表的所有者
        /// </summary>
        public string ProKJABakInfoDBOwner
        {
            get { return ConfigurationManager.AppSettings["KJABakInfoDBOwner"]; }
        }
        /// <summary>
        /// 备份记录表
        /// </summary>
        public string ProKJABakInfoTaleName
        {
            // The property name and the key differ: this reads 'KJABakInfoTableName'.
            get { return ConfigurationManager.AppSettings["KJABakInfoTableName"]; }
        }
        /// <summary>
        /// 备份文件路径(以/结尾)
        /// </summary>
        public string ProKJABakPath
        {
            get { return ConfigurationManager.AppSettings["KJABakPath"]; }
        }
    }
}
