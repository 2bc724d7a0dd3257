/*
 * Shows one sensor's recorded values from an Access file as a line chart in a picture box, inside
 * an MDI child form. The constructor reads, through OLE DB, every row for the sensor in time order
 * plus its earliest and latest record times. It then hands the picture box, a one-entry key list
 * and a drawing template to a KJAChildFormToolControl, which draws the axes and then the line. The
 * key "path#sensorCode" also serves as the form's name and sensor code for the message hub, and
 * the hub sends tool choices back through FunGetToolMessage. Closing the form removes it from the
 * hub and detaches that handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IXVOTEC.TELVOZO.KJAClientCommon;
using IXVOTEC.TELVOZO.KJASystemInfo;
using System.Data.OleDb;
using System.Collections;
using System.Data.SqlClient;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public partial class FrmAcessDataDisp : Form, IKJAChildFormInfo
    {
        public FrmAcessDataDisp(IKJAMessageInfoForToolAndChild pMessageInfo, string strFilePath, string strSensorCode, string strMineCode, string strGroupCode)
        {
            InitializeComponent();
            // Gives the picture box a blank bitmap of its own size, so it holds an image before
            // the tool control and drawing control are built over it.
            Image imgDp = new Bitmap(PicDisplay.Width, PicDisplay.Height);//初始化PICTUREMAIN
            PicDisplay.Image = imgDp;

            m_MessageInfo = pMessageInfo;
            m_strFilePath = strFilePath;
            m_strAcessConnectInfo = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFilePath;
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;

            // Joins the file path and sensor code with '#', for example "D:\\x.mdb" and "S01" give
            // "D:\\x.mdb#S01". This joined string, not the bare code, becomes the KJALine key in
            // the tool control. It is also what the three key properties return and what
            // FunGetToolMessage compares against.
            string SensorCodeAndPath = strFilePath + "#" + strSensorCode;

            //-------------------------获取传感器数据并显示
            m_SensorCodeCol.Clear();
            m_SensorCodeCol.Add(SensorCodeAndPath);
            m_DrawingTemplate = new KJADrawingTemplate(strMineCode, strGroupCode);
            m_FrmToolControl = new KJAChildFormToolControl(PicDisplay, m_SensorCodeCol, m_DrawingTemplate, this);
            // On failure the constructor returns at once, after the error box has already been
            // shown. No axes or line are drawn, and the tool-message handler is not attached.
            if (FunGetAcessDataInfo(strSensorCode) == false)
            {
                return;//读取失败已经提示
            }

            // Derives the value per X unit from the data's time span. The shared helper turns the
            // min..max span into an interval count, then ProXUnit * interval / ProXCoordinateLong
            // is computed left to right. For example, 10 * 600 / 300 gives 20.
            int iTimeInterve = KJAClientCommonFunDefine.FunCaculateTimeInterveInSpacing(m_MinTime, m_MaxTime);
            m_DrawingTemplate.ProXValueUnit = m_DrawingTemplate.ProXUnit * iTimeInterve / m_DrawingTemplate.ProXCoordinateLong;
            m_DrawingTemplate.ProSearchMinTime = m_MinTime;
            m_DrawingTemplate.ProSearchMaxTime = m_MaxTime;
            // Axes go first because FunDrawCoordinate replaces the image with a fresh bitmap;
            // FunDrawLine then draws onto that bitmap. Drawing them in the other order would erase
            // the line.
            m_FrmToolControl.FunDrawCoordinate(m_MinTime);
            m_FrmToolControl.FunDrawLine(m_SensorDataTable, m_MinTime, m_MaxTime);


            m_MessageInfo.m_KJAMainFormToolSendEvent += new KJAMainFormSendToolMessageHandler(FunGetToolMessage);

        }

        /// <summary>
        /// Fills m_SensorDataTable with all SensorValue rows for the code, sorted by RecTime, then
        /// reads the latest and earliest RecTime into m_MaxTime and m_MinTime. Any exception,
        /// including a missing file or table, shows a message box and returns false. When the
        /// sensor has no rows, MAX and MIN come back as DBNull. DBNull.ToString() gives "", and
        /// Convert.ToDateTime("") throws FormatException, so that case also ends in the error box.
        /// </summary>
        private bool FunGetAcessDataInfo(string strSensorCode)
        {
            OleDbConnection AcessConnect = new OleDbConnection(m_strAcessConnectInfo);
            OleDbCommand AcessCommand = AcessConnect.CreateCommand();
            OleDbDataReader myReader;
            OleDbDataAdapter myDataAdapter;
            DataSet myDataSet = new DataSet();
            string strGetSensorValue = "SELECT * FROM SensorValue WHERE SensorCode=? ORDER BY RecTime";
            string strGetMinTimeForThisSensor = "SELECT MAX(RecTime) AS A,MIN(RecTime) AS B FROM SensorValue WHERE SensorCode=?";
            try
            {
                using (AcessConnect)
                {
                    AcessConnect.Open();
                    myDataAdapter = new OleDbDataAdapter(strGetSensorValue,AcessConnect);
                    // OLE DB binds '?' placeholders by position, so the parameter name is only a
                    // label. A null code is sent as an empty string, which matches no rows.
                    myDataAdapter.SelectCommand.Parameters.AddWithValue("@SensorCode", strSensorCode ?? "");
                    myDataAdapter.Fill(myDataSet, "SensorDataTable");

                    m_SensorDataTable = myDataSet.Tables["SensorDataTable"];

                    AcessCommand.CommandText = strGetMinTimeForThisSensor;
                    AcessCommand.Parameters.AddWithValue("@SensorCode", strSensorCode ?? "");
                    myReader = AcessCommand.ExecuteReader();
                    // The aggregate query returns a single row, so this loop assigns the two times
                    // once.
                    while (myReader.Read())
                    {
                        m_MaxTime = Convert.ToDateTime(myReader["A"].ToString());
                        m_MinTime = Convert.ToDateTime(myReader["B"].ToString());
                    }

                    AcessConnect.Close();

                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Acess文件读取时错误或者没有找到传感器的值:" + ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }



        }


        /// <param name="ParentForm">主窗体的句柄</param>
        public void FunCreatForm(Form ParentForm)
        {
            // Makes the form an MDI child of the given form before showing it; the title shows the
            // source file path.
            this.MdiParent = ParentForm;
            this.Name = m_strFormName;
            this.Text = "个人数据库文件:'" + m_strFilePath + "'中的数据.";
            this.Show();
        }

        public void FunSendMessage(SortedList SensorValueCol, KJAColObj ObjType, string strFrmName, string strSensorCode)
        {
            m_MessageInfo.SendDataValue(SensorValueCol, ObjType, strFrmName, strSensorCode);
        }

        /// <summary>
        /// The main form broadcasts each tool choice to every child. Only the form whose key equals
        /// strFormName passes it on to its tool control; all other forms ignore it.
        /// </summary>
        public void FunGetToolMessage(enuBaseTool ToolType, string strFormName)
        {
            if (strFormName != m_SensorCodeCol[0].ToString())
            {
                return;
            }

            m_FrmToolControl.FunSetBaseTool(ToolType);
        }
        public void FunSetThisActive()
        {

        }
        #region IKJAChildFormInfo 成员

        /// <summary>
        /// 获取传感器编码
        /// </summary>
        public string ProSensorCodeValue
        {
            // Returns the joined "path#code" key rather than the bare sensor code, and returns ""
            // if the list is empty. The setter discards its value.
            get
            {
                if (m_SensorCodeCol.Count > 0)
                {
                    return m_SensorCodeCol[0].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                
            }
        }

        /// <summary>
        /// 获取窗体的名称
        /// </summary>
        public string ProGetThisFormName
        {
            // The message hub identifies this form by the same joined key, which ReMoveMe uses
            // when it unregisters the form.
            get
            {
                if (m_SensorCodeCol.Count > 0)
                {
                    return m_SensorCodeCol[0].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            { }
        }

        public bool ProIsFormActive
        {
            get { return m_IsFrmActive; }
            set { m_IsFrmActive = value; }
        }

        /// <summary>
        /// This list is separate from the tool control's own ProGetLineCol list, which holds the
        /// drawn lines.
        /// </summary>
        public SortedList ProGetFrmLineCol
        {
            get
            {
                return m_LineInfoCol;
            }
            set
            {
                m_LineInfoCol = value;
            }
        }

        
        /// <summary>
        /// 获取工具栏控制
        /// </summary>
        public IKJAChildFormToolControl ProFrmToolControl
        {
            get { return m_FrmToolControl; }
            set { m_FrmToolControl = value; }
        }

        public enuKJAFormType ProFrmType
        {
            get
            {
                // Always reports KJA_ACESSDISPFORM. KJAChildFormToolControl.FunSetCurrentTool
                // checks this value and refuses to switch tools for this form.
                return enuKJAFormType.KJA_ACESSDISPFORM;
            }
            set
            {
                
            }
        }

        public string ProSensorCodeValueCn
        {
            get
            {
                if (m_SensorCodeCol.Count > 0)
                {
                    return m_SensorCodeCol[0].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                 
            }
        }

        public void ReMoveMe()
        {
            m_MessageInfo.FunReMoveForm(this.ProGetThisFormName);
        }
        #endregion
        #region 变量
        private string m_strFilePath = "";
        private string m_strAcessConnectInfo = "";//Acess连接字符串
        private string m_strFormName = "";


        private bool m_IsFrmActive = false;
        private SortedList m_LineInfoCol = new SortedList();
        private IKJAChildFormToolControl m_FrmToolControl;

        private string m_strMineCode = "";
        private string m_strGroupCode = "";

        private ArrayList m_SensorCodeCol = new ArrayList();    //传感器编号
        private IKJADrawingTemplate m_DrawingTemplate;
        private IKJAMessageInfoForToolAndChild m_MessageInfo;

        #endregion

        /// <summary>
        /// Set by FunGetAcessDataInfo; both stay at default(DateTime) if the read fails.
        /// </summary>
        private DateTime m_MaxTime;
        private DateTime m_MinTime;
        DataTable m_SensorDataTable;
        private void FrmAcessDataDisp_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Unregisters the form and then detaches the handler. Removing a new delegate instance
        /// works because delegates compare equal by target and method.
        /// </summary>
        private void FrmAcessDataDisp_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.ReMoveMe();
            m_MessageInfo.m_KJAMainFormToolSendEvent -= new KJAMainFormSendToolMessageHandler(FunGetToolMessage);
        }
    }
}
