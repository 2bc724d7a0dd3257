/*
 * Declares a tool that exports data to an Access file at a settable path and reports success as a
 * bool.
 */
using IXVOTEC.TELVOZO.KJAClientCommon;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public interface IKJAExportDataToAcessTool : IKJATool
    {
        /// <summary>
        /// 导出文件路径
        /// </summary>
        string ProFilePath
        {
            set;
            get;
        }
        /// <summary>
        /// 进行数据的导出
        /// </summary>
        /// <returns></returns>
       bool FunExportData();
    }
}
