/*
 * Declares a database backup tool whose single method reports success as a bool.
 */
using IXVOTEC.TELVOZO.KJAClientCommon;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public interface IKJADBBackupTool:IKJATool
    {
        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <returns></returns>
        bool FunBackupDB();
    }
}
