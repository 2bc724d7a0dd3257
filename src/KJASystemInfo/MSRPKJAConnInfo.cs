/*
 * Reads the KJA database server, login, password and database name from appSettings on every
 * access, and joins them into a SQL Server connection string that uses SQL authentication.
 */
using System.Configuration;

namespace IXVOTEC.TELVOZO.KJASystemInfo
{
    /// <summary>
    /// KJA数据库连接信息(读取主程序.config的appSettings)
    /// </summary>
    public static class MSRPKJAConnInfo
    {
        /// <summary>
        /// 数据库服务器
        /// </summary>
        public static string ProKJAServerName
        {
            get { return ConfigurationManager.AppSettings["KJAServerName"]; }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        public static string ProKJAUid
        {
            get { return ConfigurationManager.AppSettings["KJAUid"]; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public static string ProKJASQLPwd
        {
            get { return ConfigurationManager.AppSettings["KJAPwd"]; }
        }
        /// <summary>
        /// KJA数据库名称
        /// </summary>
        public static string SetKJADBName
        {
            // KJAZipClassName also uses this value as the prefix of table names, so the
            // connection's database and the names in queries come from one key.
            get { return ConfigurationManager.AppSettings["KJADBName"]; }
        }
        /// <summary>
        /// KJA数据库连接字符串
        /// </summary>
        public static string KJAConnString
        {
            get
            {
                // With server S1, database KJA, user u and password p, this gives
                // 'SERVER=S1;DATABASE=KJA;UID=u;PWD=p;Integrated Security=false'. A missing key
                // leaves nothing after its '='.
                return "SERVER=" + ProKJAServerName + ";DATABASE=" + SetKJADBName + ";UID=" + ProKJAUid
                    + ";PWD=" + ProKJASQLPwd + ";Integrated Security=false";
            }
        }
    }
}
