/*
 * Imports one sensor's readings from an Access .mdb file into its SQL Server data table.
 * FunImportDataToSQLServer runs the whole sequence. The user picks the file, then a sensor in
 * FrmAcessSensorList. The sensor's target table name is looked up in SQL Server, the Access rows
 * and their earliest and latest RecTime are read, and the rows are inserted. The insert is skipped
 * if the target already holds any row in that time span. Each helper reports its own errors or
 * returns null or false, and every failure ends the run with false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using IXVOTEC.TELVOZO.KJASystemInfo;
using IXVOTEC.TELVOZO.KJAClientCommon;
using System.Data.OleDb; 

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public class KJAImportAcessData : IKJAImportAcessDataTool, IKJATool
    {
        public KJAImportAcessData(string strMineCode, string strGroupCode)
        {
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;
        }

        public bool FunImportDataToSQLServer()
        {
            string strTableName;//要导入的SQLServer表
            DateTime MaxTime;
            DateTime MinTime;
            OpenFileDialog ofdPath = new OpenFileDialog();
            try
            {
                ofdPath.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
                ofdPath.Filter = "Acess 文件(*.mdb)|*.mdb";

                if (ofdPath.ShowDialog() == DialogResult.OK)
                {
                    m_strFilePath = ofdPath.FileName;
                }
                else
                {
                    return false;
                }

                // The sensor list dialog is given the chosen file path. Its selected code becomes
                // both the source code and the code written to the target table.
                using (FrmAcessSensorList acessSensorList = new FrmAcessSensorList(m_strFilePath))//显示
                {
                    if (acessSensorList.ShowDialog() == DialogResult.OK)
                    {
                        m_strSensorCode = acessSensorList.ProGetSensorCode;
                        m_ImportToSensorCode = m_strSensorCode;
                    }
                    else
                    {
                        return false;
                    }
                }
                // The two failure values differ: null means the lookup threw and already showed
                // its error, while "" means no matching sensor row was found.
                strTableName = FunGetSensorTableNameInSQLServer(m_strSensorCode, m_strMineCode, m_strGroupCode);
                if (strTableName == null)
                {
                    return false;
                }
                if (strTableName == "")
                {
                    MessageBox.Show("没有找到相关的传感器,数据不能导入.", "KJA提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // The full row set is read before the time span. Both use the same file and sensor
                // code.
                m_SensorData = FunGetAcessSensorDataTable(m_strFilePath, m_strSensorCode);
                if (m_SensorData == null)
                {
                    MessageBox.Show("获得Acess数据失败", "KJA提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                if ((FunGetAcessDataMaxAndMinTime(m_strFilePath, m_strSensorCode, out MaxTime, out MinTime)) == false)
                {
                    MessageBox.Show("获得Acess数据时间点发生错误", "KJA提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // MaxTime and MinTime come from the Access data itself, so the overlap check
                // covers exactly the range being imported.
                if (FunImportData(m_SensorData, strTableName, m_strSensorCode, MaxTime, MinTime) == false)
                {
                    MessageBox.Show("导入数据失败", "KJA提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                MessageBox.Show("导入数据成功", "KJA提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            catch (System.Exception fe)
            {
                MessageBox.Show("KJA在导入Acess数据时发生错误:" + fe.Message, "错误:" + fe.Source,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                ofdPath.Dispose();
            }
        }


        /// <summary>
        /// Reads the RecentDataTable column from the mine and group specific recent-average table
        /// for rows with this sensor code. With several matching rows, the last one read wins. With
        /// none, it returns "".
        /// </summary>
        private string FunGetSensorTableNameInSQLServer(string strSensorCode, string strMineCode, string strGroupCode)
        {
            string strSQLTableName = "";
            SqlConnection connFormMain = new SqlConnection(MSRPKJAConnInfo.KJAConnString);
            SqlCommand cmdFormMain = connFormMain.CreateCommand();
            try
            {
                string sql = "SELECT * FROM " + KJAZipClassName.GetFullTableName(EnumTableName.RecentAverageSensorData, strMineCode, strGroupCode)
                    + " WHERE SensorCode=@SensorCode";

                using (connFormMain)
                {
                    cmdFormMain.CommandText = sql;
                    // A null code is sent as DBNull, so the WHERE clause matches no rows and the
                    // result is "".
                    cmdFormMain.Parameters.AddWithValue("@SensorCode", (object)strSensorCode ?? DBNull.Value);
                    connFormMain.Open();

                    SqlDataReader dlrCurrTable = cmdFormMain.ExecuteReader();
                    while (dlrCurrTable.Read())
                    {
                        strSQLTableName = dlrCurrTable["RecentDataTable"].ToString();
                    }
                    connFormMain.Close();
                }
                return strSQLTableName;
            }
            catch (System.Exception fe)
            {
                MessageBox.Show("KJA在查找传感器数据表时发生错误:" + fe.Message, "错误:" + fe.Source,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// The import is all or nothing with respect to existing data: any stored row in the span
        /// blocks it. All values are converted before the first insert, so a DataValue that cannot
        /// be parsed as a double stops the import before anything is written.
        /// </summary>
        private bool FunImportData(DataTable AcessTable, string strTableName, string strSensorCode, DateTime MaxTime, DateTime MinTime)
        {
            if (FunIsNeedAddAcessDate(strTableName, MaxTime, MinTime) == false)
            {
                return false;
            }
            SqlConnection connFormMain = new SqlConnection(MSRPKJAConnInfo.KJAConnString);
            SqlCommand cmdFormMain = connFormMain.CreateCommand();
            List<string> recTimeCol = new List<string>();
            List<double> dataValueCol = new List<double>();
            try
            {
                
                for (int i = 0; i < AcessTable.Rows.Count; i++)
                {
                   
                    DataRow dlAcessTable = AcessTable.Rows[i];
                    string strRecTime = dlAcessTable["RecTime"].ToString();
                    double dataValue = System.Convert.ToDouble(dlAcessTable["DataValue"].ToString());
                    recTimeCol.Add(strRecTime);
                    dataValueCol.Add(dataValue);
                }
                // A table with no rows is treated as a failed import, not an empty success.
                if (recTimeCol.Count == 0)
                {
                    return false;
                }
                // One command is reused, with only the value and time parameters changing per row.
                // Each row is a separate ExecuteNonQuery call, so rows inserted before a failure
                // stay in the table.
                cmdFormMain.CommandText = "INSERT INTO " + strTableName
                    + "(SensorCode,DataValue,RecTime) VALUES(@SensorCode,@DataValue,@RecTime)";
                cmdFormMain.Parameters.AddWithValue("@SensorCode", (object)strSensorCode ?? DBNull.Value);
                SqlParameter prmDataValue = cmdFormMain.Parameters.Add("@DataValue", SqlDbType.Float);
                // RecTime is passed as the text read from Access, up to 64 characters, not as a
                // DateTime.
                SqlParameter prmRecTime = cmdFormMain.Parameters.Add("@RecTime", SqlDbType.NVarChar, 64);
                using (connFormMain)
                {                   
                    connFormMain.Open();
                    for (int i = 0; i < recTimeCol.Count; i++)
                    {
                        prmDataValue.Value = dataValueCol[i];
                        prmRecTime.Value = recTimeCol[i];
                        cmdFormMain.ExecuteNonQuery();
                    }
                    connFormMain.Close();
                }
                return true;
            }
            catch (System.Exception fe)
            {
                MessageBox.Show("KJA在导入Acess数据时发生错误:" + fe.Message, "错误:" + fe.Source,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Counts the target table rows whose RecTime lies within MinTime to MaxTime, inclusive,
        /// with both bounds written as yyyy-MM-dd HH:mm:ss. It returns true only when the count is
        /// zero. For a span of 08:00 to 10:00 on one day, one stored row at 09:00 gives a count of
        /// 1 and returns false.
        /// </summary>
        private bool FunIsNeedAddAcessDate(string strSQLTableName, DateTime MaxTime, DateTime MinTime)
        {
            SqlConnection connFormMain = new SqlConnection(MSRPKJAConnInfo.KJAConnString);
            SqlCommand cmdFormMain = connFormMain.CreateCommand();
            string strSQLCmdTemp = "SELECT COUNT(*) AS A FROM " + strSQLTableName + " WHERE RecTime>='" 
                + MinTime.ToString("yyyy-MM-dd HH:mm:ss") + "' AND RecTime<='" + MaxTime.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            int iCount = 0;
            try
            {
                using (connFormMain)
                {
                    cmdFormMain.CommandText = strSQLCmdTemp;
                    connFormMain.Open();
                    // The count comes back as a boxed int, so the direct cast matches it.
                    iCount = (int)cmdFormMain.ExecuteScalar();
                    if (iCount > 0)
                    {
                        return false;
                    }
                    connFormMain.Close();
                }
                return true;
            }
            catch (System.Exception fe)
            {
                MessageBox.Show("KJA在检查已有数据时发生错误:" + fe.Message, "错误:" + fe.Source,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Fills MaxTime and MinTime from the MAX and MIN RecTime of this sensor's rows in the
        /// Access SensorValue table. The out values default to the current time. It returns true
        /// only when both parse.
        /// </summary>
        private bool FunGetAcessDataMaxAndMinTime(string strFilePath, string strSensorCode, out DateTime MaxTime, out DateTime MinTime)
        {
            string strConnct = KJAClientCommonFunDefine.FunGetAcessConnectInfoByFiePath(strFilePath);
            OleDbConnection connOleDB = new OleDbConnection(strConnct);
            OleDbCommand cmdOleDB = connOleDB.CreateCommand();
            

            // OLE DB binds the ? placeholder by position, so the parameter name added below has no
            // effect on binding.
            string strSql = "SELECT MAX(RecTime) AS A,MIN(RecTime) AS B FROM SensorValue WHERE SensorCode=?";
            MaxTime = System.DateTime.Now;
            MinTime = MaxTime;
            try
            {
                using (connOleDB)
                {
                    cmdOleDB.CommandText = strSql;
                    cmdOleDB.Parameters.AddWithValue("@SensorCode", (object)strSensorCode ?? DBNull.Value);
                    connOleDB.Open();
                    OleDbDataReader reader = cmdOleDB.ExecuteReader();
                    while (reader.Read())
                    {
                        // A sensor with no rows makes MAX and MIN null. That gives empty strings,
                        // which Convert.ToDateTime rejects, so the catch returns false.
                        MaxTime = System.Convert.ToDateTime(reader["A"].ToString());
                        MinTime = System.Convert.ToDateTime(reader["B"].ToString());
                        return true;
                    }
                    connOleDB.Close();
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Loads every SensorValue row for the code into a table named SensorData. FunImportData
        /// reads its RecTime and DataValue columns. Any error returns null without a message, and
        /// the caller shows one.
        /// </summary>
        private DataTable FunGetAcessSensorDataTable(string strFilePath, string strSensorCode)
        {
          
            string strConnct = KJAClientCommonFunDefine.FunGetAcessConnectInfoByFiePath(strFilePath);
            OleDbConnection connOleDB = new OleDbConnection(strConnct);

            string strSql = "SELECT * FROM SensorValue WHERE SensorCode=?";

            try
            {
                using (connOleDB)
                {
                    OleDbDataAdapter adpt = new OleDbDataAdapter(strSql, connOleDB);
                    adpt.SelectCommand.Parameters.AddWithValue("@SensorCode", (object)strSensorCode ?? DBNull.Value);
                    DataSet dts = new DataSet();
                    connOleDB.Open();
                    adpt.Fill(dts, "SensorData");
                    DataTable dtb = dts.Tables["SensorData"];
                    connOleDB.Close();
                    return dtb;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// The number, caption and name are fixed values. Their setters below ignore any value
        /// assigned.
        /// </summary>
        private int m_ToolNum = 1015;
        private string m_ToolCaption = "导入Acess数据";
        private string m_ToolName = "ToolImportData";
        /// <summary>
        /// Kept after a run and exposed through ProSensorData. Null after a failed read.
        /// </summary>
        private DataTable m_SensorData;
        private string m_strFilePath;
        private string m_strSensorCode;
        private string m_strMineCode;
        private string m_strGroupCode;

        /// <summary>
        /// Always set to the same code as m_strSensorCode when a sensor is chosen.
        /// </summary>
        private string m_ImportToSensorCode;


        public string ProToolNameCn
        {
            set { }
            get
            {
                return m_ToolCaption;
            }
        }

        public string ProToolName
        {
            set { }
            get
            {
                return m_ToolName;
            }
        }
        public int ProToolNum
        {
            set { }
            get
            {
                return m_ToolNum;
            }
        }

        public DataTable ProSensorData
        {
            get
            {
                return m_SensorData;
            }
        }
        public string ProSensorCode
        {
            get
            {
                return m_strSensorCode;
            }
        }

        public string ProMineCode
        {
            get
            {
                return m_strMineCode;
            }
            set { }
        }

        public string ProGroupCode
        {
            get
            {
                return m_strGroupCode;
            }
            set { }
        }
        public string ProImportToSensorCode
        {
            get
            {
                return m_ImportToSensorCode;
            }
            set { }
        }
        /// <summary>
        /// Deactivating this tool does nothing, since the class holds no open connections or forms
        /// between calls.
        /// </summary>
        public void FunDeactiveTool()
        {
        }
    }
}
