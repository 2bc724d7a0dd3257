/*
 * Queries a sensor's stored readings between two times from SQL Server and turns them into a line
 * on a drawing template. One constructor takes the time range directly, while the other asks for
 * it in a time-selector dialog, and both copy it onto the template's search bounds. Cancelling
 * that dialog sets ProIsExitUnSafe. FunGetSearchResult loads rows through the static
 * FunGetSensorDataVlue, keeps them in ProGetSearchTable, rescales the template's X unit to the
 * range and adds one point per row. Errors are shown in message boxes and reported as null.
 */
using System;
using IXVOTEC.TELVOZO.KJAClientCommon;
using System.Windows.Forms;
using IXVOTEC.TELVOZO.KJACommon;
using IXVOTEC.TELVOZO.KJASystemInfo;
using System.Data;
using System.Data.SqlClient;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    /// <summary>
    /// The search tool adds a time window, a sensor code, the queried table and the ProIsExitUnSafe
    /// flag to the common tool members, plus the method that builds the result line.
    /// </summary>
    public interface IKJASearchTool : IKJATool
    {
        /// <summary>
        /// 查询结束时间
        /// </summary>
        DateTime ProMaxTime
        {
            get;
            set;
        }
        /// <summary>
        /// 查询起始时间
        /// </summary>
        DateTime ProMinTime
        {
            get;
            set;
        }
        /// <summary>
        /// 专项地点编码
        /// </summary>
        string ProSensorCodeValue
        {
            get;
            set;
        }
        /// <summary>
        /// 获取查询出来的datatable
        /// </summary>
        DataTable ProGetSearchTable
        {
            get;
            set;
        }
        bool ProIsExitUnSafe
        {
            get;
        }
        IKJALine FunGetSearchResult();
    }
    public class KJASearchTool : IKJASearchTool, IDisposable
    {
        private string m_strToolCaption = "查询工具";
        private const string m_strToolName = "TOOL_SEARCH";
        /// <summary>
        /// Bounds of the query window; the SQL filter treats both as exclusive.
        /// </summary>
        private DateTime m_MaxTime, m_MinTime;
        private string m_strMineCode;
        private string m_strGroupCode;
        private string m_strSensorCode;
        /// <summary>
        /// Returned by ProToolIndexInLib; the setter ignores assignments, so it stays 1.
        /// </summary>
        private int m_ToolLibIndex = 1;
        private IKJADrawingTemplate m_TemplateInfo;
        /// <summary>
        /// Set only when the time-selector dialog is cancelled; the time fields then keep their
        /// default DateTime values.
        /// </summary>
        private bool m_ExitUnsafe = false;
        private DataTable m_SearchTable;
        /// <summary>
        /// 获取查询结果的矿代码
        /// </summary>
        public string ProGetMineCode
        {
            get { return m_strMineCode; }
        }
        /// <summary>
        /// 获取查询结果的通道代码
        /// </summary>
        public string ProGetGroupCode
        {
            get { return m_strGroupCode; }
        }

        #region IKJASearchTool 成员

        public string ProSensorCodeValue
        {
            get { return m_strSensorCode; }
            set { m_strSensorCode = value; }
        }

        #endregion

        #region IKJATool Members

        public string ProToolNameCn
        {
            get
            {
                return m_strToolCaption;
            }
            set
            {
            }
        }

        #endregion
        #region IKJASearchTool 成员
        public DateTime ProMaxTime
        {
            get
            {
                return m_MaxTime;
            }
            set
            {
                m_MaxTime = value;
            }
        }
        public DateTime ProMinTime
        {
            get
            {
                return m_MinTime;
            }
            set
            {
                m_MinTime = value;
            }
        }

        #endregion

        #region IKJATool Members

        public KJAToolEnum ProToolType
        {
            get
            {
                return KJAToolEnum.enumTOOL_Search;
            }
            set
            {
            }
        }

        public int ProToolNum
        {
            get
            {
                return (int)KJAToolEnum.enumTOOL_Search;
            }
            set
            {
            }
        }

        public string ProToolName
        {
            get
            {
                return m_strToolName;
            }
            set
            {
            }
        }

        #endregion

        #region IKJASearchTool 成员


        public DataTable ProGetSearchTable
        {
            get
            {
                return m_SearchTable;
            }
            set
            {
                m_SearchTable = value;
            }
        }

        #endregion


        #region IKJATool 成员


        public int ProToolIndexInLib
        {
            get
            {
                return m_ToolLibIndex;
            }
            set
            {
            }
        }
        #endregion

        public bool ProIsExitUnSafe
        {
            get
            {
                return m_ExitUnsafe;
            }
        }

        /// <summary>
        /// Takes the range from the caller without any dialog, so ProIsExitUnSafe stays false, and
        /// writes it to the template's search bounds.
        /// </summary>
        public KJASearchTool(PictureBox PicDisplay, IKJADrawingTemplate pTemplateInfo, string strSensorCode, DateTime MaxTime, DateTime MinTime)
        {
            m_TemplateInfo = pTemplateInfo;
            m_strSensorCode = strSensorCode;
            m_strMineCode = pTemplateInfo.ProMineCode;
            m_strGroupCode = pTemplateInfo.ProGroupCode;
            m_MaxTime = MaxTime;
            m_MinTime = MinTime;
            pTemplateInfo.ProSearchMaxTime = MaxTime;
            pTemplateInfo.ProSearchMinTime = MinTime;
        }

        public KJASearchTool(PictureBox PicDisplay, IKJADrawingTemplate pTemplateInfo, string strSensorCode)
        {
            // The selector is seeded with the template's current display range.
            FrmKJAToolTimeSelector pTimeSelect = new FrmKJAToolTimeSelector(pTemplateInfo.ProGetDispMinTime, pTemplateInfo.ProGetDispMaxTime);
            m_TemplateInfo = pTemplateInfo;
            m_strSensorCode = strSensorCode;
            m_strMineCode = pTemplateInfo.ProMineCode;
            m_strGroupCode = pTemplateInfo.ProGroupCode;
            // Only an OK result copies the chosen range into the fields and the template; any
            // other result leaves both untouched and raises the exit flag.
            if (pTimeSelect.ShowDialog() == DialogResult.OK)
            {
                m_MaxTime = pTimeSelect.ProGetMaxTime;
                m_MinTime = pTimeSelect.ProGetMinTime;
                pTemplateInfo.ProSearchMaxTime = m_MaxTime;
                pTemplateInfo.ProSearchMinTime = m_MinTime;
                
            }
            else
            {
                m_ExitUnsafe = true;
            }
            pTimeSelect.Dispose();
        }
        /// <summary>
        /// Rebuilds pLine from a table: it clears the existing points, then adds one point per row
        /// in row order, with the time from RecTime and the value from DataValue. Each cell is
        /// converted through its string form, so an empty or non-numeric cell throws, and
        /// FunGetSearchResult catches that. Example: a row with RecTime 10:00:05 and DataValue 3.2
        /// becomes a point at (10:00:05, 3.2f) tied to m_TemplateInfo.
        /// </summary>
        private void FunAddPointToLineByTable(System.Data.DataTable SensorDataTable,ref IKJALine pLine)
        {
            pLine.FunClearAllVerticPoint();
            KJAPoint2 tmpPoint;
            DataRow pTmpRow;
            float valueT;
            DateTime TimeT;
            for (int i = 0; i < SensorDataTable.Rows.Count; i++)
            {
                pTmpRow = SensorDataTable.Rows[i];
                TimeT = Convert.ToDateTime(pTmpRow["RecTime"].ToString());
                valueT = (float)Convert.ToDouble(pTmpRow["DataValue"].ToString());
                tmpPoint = new KJAPoint2(TimeT, valueT, m_TemplateInfo);
                pLine.FunAddPoint(tmpPoint);
            }
        }
        /// <summary>
        /// A null result covers both a failed query, whose message box is already shown, and any
        /// exception while building the line, which is shown here. On success m_SearchTable holds
        /// the rows and the template's X value unit has been rescaled.
        /// </summary>
        public IKJALine FunGetSearchResult()
        {
            try
            {
                    int iTimeInterve;
                    IKJALine pLineS = new KJALine(m_TemplateInfo, m_strSensorCode);
                    DataTable dtbSensorData = FunGetSensorDataVlue(m_strSensorCode, m_strMineCode, m_strGroupCode, m_MaxTime, m_MinTime);
                    if (dtbSensorData == null)
                    {
                        return null;//数据库错误已经提示
                    }
                    m_SearchTable = dtbSensorData;
                    // Number of spacing steps for the range; the value unit becomes the X unit
                    // times that count divided by the axis length. For example, an X unit of 10, a
                    // count of 60 and an axis length of 600 give 10*60/600 = 1.
                    iTimeInterve = KJAClientCommonFunDefine.FunCaculateTimeInterveInSpacing(m_MinTime, m_MaxTime);
                    m_TemplateInfo.ProXValueUnit = m_TemplateInfo.ProXUnit * iTimeInterve / m_TemplateInfo.ProXCoordinateLong;
                    FunAddPointToLineByTable(m_SearchTable, ref pLineS);
                    return pLineS;
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "查询工具出错", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Static so it can be called without a tool instance. The table name is built from the
        /// mine, group and sensor codes, and the times go in as parameters. Both bounds are
        /// exclusive, so a row stamped exactly at MinTime or MaxTime is left out, and rows come
        /// back oldest first. Returns null after showing a database error box.
        /// </summary>
        public static DataTable FunGetSensorDataVlue(string strSensorCode, string strMineCode, string strGroupCode, DateTime MaxTime, DateTime MinTime)
        {
            SqlConnection pConnection = new SqlConnection(MSRPKJAConnInfo.KJAConnString);

            SqlDataAdapter sqlDa;
            DataSet ds = new DataSet();
            DataTable dtbRecent;
            string strSql;
            strSql = "SELECT * FROM " + KJAZipClassName.GetFullTableName(EnumTableName.enumRealTimeLastDataOfSensor, strMineCode, strGroupCode, strSensorCode)
                + " WHERE RecTime>@MinTime AND RecTime<@MaxTime ORDER BY RecTime";
            
            
            try
            {
                // The using block disposes the connection even when Open or Fill throws.
                using (pConnection)
                {
                    pConnection.Open();
                    sqlDa = new SqlDataAdapter(strSql, pConnection);
                    sqlDa.SelectCommand.Parameters.AddWithValue("@MinTime", MinTime);
                    sqlDa.SelectCommand.Parameters.AddWithValue("@MaxTime", MaxTime);
                    sqlDa.Fill(ds, "RecentData");
                    dtbRecent = ds.Tables["RecentData"];
                    pConnection.Close();
                }
                return dtbRecent;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "数据库错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
        /// <summary>
        /// Returns the earliest RecTime in the sensor's table. An empty table gives a NULL minimum,
        /// which becomes an empty string that fails to convert. That case, like any connection
        /// error, ends in the catch and returns DateTime.Now.
        /// </summary>
        public static DateTime FunGetRecentDateMinTime(string strSensorCode, string strMineCode, string strGroupCode)
        {
            SqlConnection pConnection = new SqlConnection(MSRPKJAConnInfo.KJAConnString);
            SqlCommand pCommand = pConnection.CreateCommand();
            string strSql = "SELECT MIN(RecTime) FROM " + KJAZipClassName.GetFullTableName(EnumTableName.enumRealTimeLastDataOfSensor, strMineCode, strGroupCode, strSensorCode);
            string strRtn = "";
            try
            {
                using (pConnection)
                {
                    pConnection.Open();
                    pCommand.CommandText = strSql;
                    strRtn = pCommand.ExecuteScalar().ToString();
                }

                DateTime Rtn = Convert.ToDateTime(strRtn);
                return Rtn;
            }
            catch
            {
                return DateTime.Now;
            }

        }

        #region IKJATool Members

        /// <summary>
        /// Deactivating the tool calls Dispose, which has an empty body.
        /// </summary>
        public void FunDeactiveTool()
        {
            this.Dispose();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
          
        }

        #endregion
    }
}
