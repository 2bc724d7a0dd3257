using IXVOTEC.TELVOZO.KJAClientCommon;
using System.Data;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    /// <summary>
    /// Only the mine and group codes can be set through this interface; the sensor code, sensor
    /// table and target code are read-only.
    /// </summary>
    public interface IKJAImportAcessDataTool : IKJATool
    {
        /// <summary>
        /// 进行数据的导出
        /// </summary>
        /// <returns></returns>
        bool FunImportDataToSQLServer();
        /// <summary>
        /// arcess本地传感器编码
        /// </summary>
        string ProSensorCode
        {
            get;
        }
        /// <summary>
        /// 矿代码
        /// </summary>
        string ProMineCode
        {
            get;  
            set;
        }
        /// <summary>
        /// 通道代码
        /// </summary>
       string ProGroupCode
       {
           get;
           set;
       }
        /// <summary>
       /// 专项地点表数据表
        /// </summary>
       DataTable ProSensorData
       {
           // The table is exposed as a System.Data DataTable.
           get;
       }

       /// <summary>
       /// 将要导入到的专项地点编码
       /// </summary>
       string ProImportToSensorCode
       {
           get;
       }
    }
}
