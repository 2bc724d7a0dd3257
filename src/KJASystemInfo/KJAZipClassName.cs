/*
 * Builds qualified table names in the KJA database from a table enum value and a list of codes.
 */
namespace IXVOTEC.TELVOZO.KJASystemInfo
{
    /// <summary>
    /// KJA数据库中的表
    /// </summary>
    public enum EnumTableName
    {
        sensortype,
        sensorinfo_dat,
        RecentAverageSensorData,
        KJA_SENSORVALUE,
        enumRealTimeLastDataOfSensor
    }

    /// <summary>
    /// 表名称的组合
    /// </summary>
    public static class KJAZipClassName
    {
        /// <summary>
        /// 获取表的全名:数据库.dbo.表名_矿代码_通道代码_传感器编码
        /// </summary>
        /// <param name="TableName">表</param>
        /// <param name="strCodes">矿代码,通道代码,传感器编码(文件路径#编码时取#后的编码)</param>
        public static string GetFullTableName(EnumTableName TableName, params string[] strCodes)
        {
            string strName;
            switch (TableName)
            {
                // Both of these enum values map to the same base table, SensorValue. Every other
                // value uses its own enum name.
                case EnumTableName.KJA_SENSORVALUE:
                case EnumTableName.enumRealTimeLastDataOfSensor:
                    strName = "SensorValue";
                    break;
                default:
                    strName = TableName.ToString();
                    break;
            }
            // The prefix is the configured database name followed by the dbo owner.
            strName = MSRPKJAConnInfo.SetKJADBName + ".dbo." + strName;
            foreach (string strCode in strCodes)
            {
                // Each code adds '_' plus its text after the last '#'. With database KJA,
                // sensorinfo_dat and codes '01' and '02', the result is
                // 'KJA.dbo.sensorinfo_dat_01_02', and a code 'D:\a.mdb#1001' adds '_1001'. A null
                // code, such as a missing appSettings key, throws here.
                strName += "_" + strCode.Substring(strCode.LastIndexOf('#') + 1);
            }
            return strName;
        }
    }
}
