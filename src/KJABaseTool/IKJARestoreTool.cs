/*
 * Declares a database restore tool whose single method reports success as a bool.
 */
using IXVOTEC.TELVOZO.KJAClientCommon;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public interface IKJARestoreTool : IKJATool
    {
        /// <summary>
        /// 恢复数据库
        /// </summary>
        /// <returns></returns>
        bool FunRestoreDB();
    }
}
