/*
 * Shared client helpers. They compute a time span in whole seconds, load the sensor definition
 * table for one mine and group from the SQL Server database, and build the Jet OLE DB connection
 * string for an Access file path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using IXVOTEC.TELVOZO.KJASystemInfo;

namespace IXVOTEC.TELVOZO.KJAClientCommon
{
    /// <summary>
    /// 传感器类型
    /// </summary>
    public enum EnumSensorType
    {
        KJA_ALLPARAM = 0,   //所有传感器
        AirWindCross = 1
    }

    /// <summary>
    /// 客户端公共函数
    /// </summary>
    public static class KJAClientCommonFunDefine
    {
        /// <summary>
        /// 计算两个时间之间的间隔(秒)
        /// </summary>
        public static int FunCaculateTimeInterveInSpacing(DateTime MinTime, DateTime MaxTime)
        {
            // Rounds up, ignores the order of the arguments and never returns less than 1. For
            // example, 10:00:00 to 10:00:01.2 gives 2, and equal times give 1.
            return Math.Max(1, (int)Math.Ceiling(Math.Abs((MaxTime - MinTime).TotalSeconds)));
        }

        /// <summary>
        /// 获取传感器定义表(SensorCode,SensorType,Address)
        /// </summary>
        public static DataTable FunGetSensorDefineTable(EnumSensorType SensorType, string strMineCode, string strGroupCode)
        {
            string strSql = "SELECT SensorCode,SensorType,Address FROM "
                + KJAZipClassName.GetFullTableName(EnumTableName.sensorinfo_dat, strMineCode, strGroupCode);
            // KJA_ALLPARAM (0) adds no filter. Any other value filters on its number, so
            // AirWindCross gives "WHERE SensorType=1".
            if (SensorType != EnumSensorType.KJA_ALLPARAM)
            {
                strSql += " WHERE SensorType=" + (int)SensorType;
            }
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection pConnection = new SqlConnection(MSRPKJAConnInfo.KJAConnString))
                {
                    new SqlDataAdapter(strSql, pConnection).Fill(ds, "SensorDefine");
                }
                return ds.Tables["SensorDefine"];
            }
            catch (Exception ex)
            {
                // Any failure, including a connection error, shows a message box and returns null,
                // so callers must check for null.
                MessageBox.Show(ex.Message, "数据库错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Acess文件的连接字符串
        /// </summary>
        public static string FunGetAcessConnectInfoByFiePath(string strFilePath)
        {
            // The path is appended as it is.
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFilePath;
        }
    }
}
