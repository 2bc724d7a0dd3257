/*
 * Exports the chosen sensors' recorded values from the SQL Server database into an Access file.
 * FunExportData shows a settings dialog for the target file, time range and sensors, then
 * FunExportDataToAcessFile runs four steps in order. It reads each sensor's in-range rows into a
 * DataTable named after its code, loads the sensor definitions, rewrites those sensors'
 * SensorDefine rows in the Access file, and inserts every value row into SensorValue. The two
 * Access steps each show their own error box and return false, while exceptions from the SQL read
 * reach the caller. The tool keeps no activation state.
 */
using System;
using System.Linq;
using IXVOTEC.TELVOZO.KJASystemInfo;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data.OleDb;
using IXVOTEC.TELVOZO.KJAClientCommon;
using System.Collections;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public class KJAExportDataToAcessTool : IKJAExportDataToAcessTool, IKJATool
    {
        public KJAExportDataToAcessTool(string strMineCode,string strGroupCode)
        {
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;
         }

        #region 变量
        /// <summary>
        /// The IKJATool properties return these constants; their setters discard the values they
        /// are given.
        /// </summary>
        private int m_ToolNum = 1120;
        private string m_ToolName = "ToolExportData";
        private string m_ToolNameCn = "导出";

        string m_strMineCode = "";
        string m_strGroupCode = "";
        private ArrayList m_SensorCodeCol = new ArrayList();    //传感器编号
        private string m_FilePath = "";
        private DateTime m_MaxTime;
        private DateTime m_MinTime;
        #endregion

        #region ===========IKJATool接口========
        public int ProToolNum
        {
            get
            {
                return m_ToolNum;
            }
            set{
            }
        }

        public string ProToolName
        {
            get
            {
                return m_ToolName;
            }
            set { }
        }

        public string ProToolNameCn
        {
            get
            {
                return m_ToolNameCn;
            }
            set { }

        }

        public string ProFilePath
        {

            get
            {
                return m_FilePath;
            }
            set
            {
            }
        }

       /// <summary>
       /// Returns true both when the dialog is cancelled and when the export succeeds. It returns
       /// false only when the dialog ends with OK but reports no usable settings, or when the
       /// export fails.
       /// </summary>
       public bool FunExportData()
        {
            //--------------------------打开导出配置界面
            FrmExportDataSetting frmExportSet = new FrmExportDataSetting(m_strMineCode,m_strGroupCode);
            if(frmExportSet.ShowDialog() == DialogResult.OK)
            {
                //--------------------------判断是否获得了相关的信息
                if (frmExportSet.ProIsGetInfoSucess)
                {
                    // These fields are stored before export because the SQL read uses m_MinTime
                    // and m_MaxTime rather than the MinTime and MaxTime parameters.
                    m_FilePath = frmExportSet.ProFilePath;
                    m_MaxTime = frmExportSet.ProDateMaxTime;
                    m_MinTime = frmExportSet.ProDateMinTime;
                    m_SensorCodeCol = frmExportSet.ProSensorCodeCol;
                    if (FunExportDataToAcessFile(m_FilePath, m_MaxTime, m_MinTime, m_SensorCodeCol) == false)
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }
            }

            return true;
       }
#endregion
       private bool FunExportDataToAcessFile(string FilePath, DateTime MaxTime, DateTime MinTime, ArrayList SensorCodeCol)
       {
           //---------------------------First 读取传感器数据

           SqlConnection myConnect = new SqlConnection(MSRPKJAConnInfo.KJAConnString);
           SqlDataAdapter mySqlDataAdapter;
           DataSet myDataSet = new DataSet();
           DataTable mySensorDefineTable;



           using (myConnect)
           {
               myConnect.Open();
               for (int i = 0; i < SensorCodeCol.Count; i++)
               {
                   string strSensorCode = SensorCodeCol[i].ToString();
                   // Each sensor has its own value table, whose name comes from GetFullTableName.
                   // Both comparisons are strict and times are cut to whole seconds, so with a
                   // minimum of 08:00:00 a row stamped exactly 08:00:00 is not exported.
                   string strSQl = "SELECT * FROM " + KJAZipClassName.GetFullTableName(EnumTableName.KJA_SENSORVALUE, m_strMineCode, m_strGroupCode, strSensorCode) + " WHERE RecTime>'" + m_MinTime.ToString("yyyy-MM-dd HH:mm:ss") + "' AND RecTime<'" + m_MaxTime.ToString("yyyy-MM-dd HH:mm:ss") + "' ORDER BY RecTime";
                   mySqlDataAdapter = new SqlDataAdapter(strSQl, myConnect);
                   // Each sensor's rows go into a DataSet table named after its code, which
                   // FunInsertDataToAcess looks up by the same code.
                   mySqlDataAdapter.Fill(myDataSet, strSensorCode);
               }
               myConnect.Close();
           }

           //------------------------Second读取传感器配置信息
           mySensorDefineTable = KJAClientCommonFunDefine.FunGetSensorDefineTable(EnumSensorType.KJA_ALLPARAM, m_strMineCode, m_strGroupCode); 


           //---------------------------Third输出传感器定义
           if (FunSensorDefineToAcessTable(mySensorDefineTable, FilePath, SensorCodeCol) == false)
           {
               return false;
           }

           //---------------------------Fourth 插入表中----------------------------
           if (FunInsertDataToAcess(FilePath, myDataSet, SensorCodeCol) == false)
           {
               return false;
           }
           else
           {
               MessageBox.Show("导出数据完成!", "KJA提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
               return true;
           }


       }

        /// <summary>
        /// For each code, this takes the first matching definition row and skips codes that have
        /// none. It deletes any existing SensorDefine row before inserting, so exporting again
        /// replaces the definition instead of duplicating it. The connection is closed on both the
        /// success and error paths.
        /// </summary>
        private bool FunSensorDefineToAcessTable(DataTable SensorDefineTable, string strAcessFilePath, ArrayList SensorCodeCol)
        {
            OleDbConnection AcessConnect = new OleDbConnection(KJAClientCommonFunDefine.FunGetAcessConnectInfoByFiePath(strAcessFilePath));
            OleDbCommand AcessCommand = AcessConnect.CreateCommand();

            DataRow[] drs;
            DataRow dr;
            string DeleteStr = "";
            string strInsertSensorDefine = "";
            string strSensorCode="";
           

            try
            {
                AcessConnect.Open();
                for (int i = 0; i < SensorCodeCol.Count; i++)
                {
                    strSensorCode = SensorCodeCol[i].ToString();
                    // Doubles single quotes so a code containing ' still matches in the DataTable
                    // filter expression.
                    drs = SensorDefineTable.Select("SensorCode='" + strSensorCode.Replace("'", "''") + "'");
                    if (drs.Length > 0)
                    {
                        dr = drs[0];
                    }
                    else
                    {
                        continue;
                    }


                    DeleteStr = "DELETE FROM SensorDefine WHERE SensorCode=?";
                    AcessCommand.CommandText = DeleteStr;
                    // One command object is reused for the delete and the insert, so its
                    // parameters are cleared before each new text.
                    AcessCommand.Parameters.Clear();
                    AcessCommand.Parameters.AddWithValue("@SensorCode", dr["SensorCode"].ToString());
                    AcessCommand.ExecuteNonQuery();
                    strInsertSensorDefine = "INSERT INTO SensorDefine (SensorCode,SensorType,Adress)VALUES(?,?,?)";
                    AcessCommand.CommandText = strInsertSensorDefine;
                    AcessCommand.Parameters.Clear();
                    AcessCommand.Parameters.AddWithValue("@SensorCode", strSensorCode);
                    AcessCommand.Parameters.AddWithValue("@SensorType", dr["SensorType"].ToString());
                    // The source column Address is written to the Access column Adress.
                    AcessCommand.Parameters.AddWithValue("@Adress", dr["Address"].ToString());
                    AcessCommand.ExecuteNonQuery();
                }
                AcessConnect.Close();
                return true;
            }
            catch (Exception ex)
            {
                AcessConnect.Close();
                MessageBox.Show("传感器数据输出失败:" + ex.Message, "KJA提示:" + ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        /// <summary>
        /// Prepares one insert command with three typed parameters and reuses it for every row,
        /// changing only the values. Jet binds parameters by position, so the order of the Add
        /// calls must match the column order in the INSERT. Rows are inserted one by one with no
        /// transaction, so a failure partway through leaves the earlier rows in the file.
        /// </summary>
        private bool FunInsertDataToAcess(string strFilePath, DataSet DS, ArrayList SensorCodeCol)
        {
            try
            {
                OleDbConnection AcessConnect = new OleDbConnection(KJAClientCommonFunDefine.FunGetAcessConnectInfoByFiePath(strFilePath));
                OleDbCommand AcessCommand = AcessConnect.CreateCommand();
                string strInsertData = "INSERT INTO SensorValue (SensorCode,RecTime,DataValue)VALUES(@SensorCode,@RecTime,@DataValue)";

                AcessCommand.Parameters.Add("@SensorCode", OleDbType.VarChar);
                AcessCommand.Parameters.Add("@RecTime", OleDbType.Date);
                AcessCommand.Parameters.Add("@DataValue", OleDbType.Numeric);

                using (AcessConnect)
                {
                    AcessCommand.CommandText = strInsertData;
                    AcessConnect.Open();
                    for (int i = 0; i < SensorCodeCol.Count; i++)
                    {
                        string strSensorCode = SensorCodeCol[i].ToString();
                        // Relies on step one having filled a table named after each code in the
                        // same list.
                        DataTable dt = DS.Tables[strSensorCode];

                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            DataRow dr = dt.Rows[j];
                            AcessCommand.Parameters["@SensorCode"].Value = strSensorCode;
                            AcessCommand.Parameters["@RecTime"].Value = dr["RecTime"];
                            AcessCommand.Parameters["@DataValue"].Value = dr["DataValue"];

                            AcessCommand.ExecuteNonQuery();
                        }
                    }

                    AcessConnect.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("输出数据出错:" + ex.Message, "KJA提示:" + ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }
       
       #region IKJATool 成员

       /// <summary>
       /// Nothing to release, since the export runs entirely inside FunExportData.
       /// </summary>
       public void FunDeactiveTool()
       {
       }

       #endregion
   }
}
