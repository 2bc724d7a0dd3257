/*
 * Lets the user pick an Access .mdb file and a sensor in it, then opens a child window showing
 * that sensor's data inside the main application. All of the work happens in the constructor: a
 * file dialog, then a sensor list dialog built from the chosen path, then the display form, which
 * is handed to the main-app message object for tracking. Cancelling either dialog stops the chain,
 * and later fields keep their empty defaults. The properties expose what the constructor captured,
 * and every setter except the file path's ignores assignments.
 */
using System;
using IXVOTEC.TELVOZO.KJAClientCommon;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using IXVOTEC.TELVOZO.KJASystemInfo;
using System.Data.OleDb;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    /// <summary>
    /// The Access-file opening tool adds sensor, mine and group codes, the file path, and the
    /// loaded line and table to the common tool members.
    /// </summary>
    public interface IKJAOpenAcessFileTool : IKJATool
    {
        /// <summary>
        /// 传感器编码
        /// </summary>
        string ProSensorCode
        {
            get;
            set;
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
        /// 打开的文件路径
        /// </summary>
        string ProAcessFilePath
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
        /// 获取从access文件中得到的line
        /// </summary>
        IKJALine ProGetAcessDataLine
        {
            get;
            set;
        }
        /// <summary>
        /// 获取从access表中得到的datatable
        /// </summary>
        DataTable ProGetAcessDataTable
        {
            get;
            set;
        }
    }
    public class KJAOpenAcessFileTool : IKJAOpenAcessFileTool
    {
        /// <summary>
        /// Full path picked in the file dialog; the property setter can also overwrite it after
        /// construction.
        /// </summary>
        private string m_strAcessFilePath = "";
        private string m_strSensorCode = "";
        private string m_strGroupCode = "";
        private string m_strMineCode = "";
        private string m_strToolName = "ToolOpenAcessFile";
        private string m_strSensorAddress = "";
        /// <summary>
        /// Returned by ProToolNum; nothing assigns it, so it stays -1.
        /// </summary>
        private int m_ToolNum = -1;
        private IKJALine m_AcessLine;
        private DataTable m_AcessDataTable;
        private string m_strToolCaption = "打开access文件";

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

        #region IKJAOpenAcessFileTool 成员

        public string ProAcessFilePath
        {
            get
            {
                return m_strAcessFilePath;
            }
            set
            {
                m_strAcessFilePath = value;
            }
        }


        public IKJALine ProGetAcessDataLine
        {
            get
            {
                return m_AcessLine;
            }
            set
            {
            }
        }

        public DataTable ProGetAcessDataTable
        {
            get
            {
                return m_AcessDataTable;
            }
            set
            {
            }
        }
        #endregion
        #region IKJATool Members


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

        public int ProToolNum
        {
            get
            {
                return m_ToolNum;
            }
            set
            {
            }
        }

        #endregion
        #region IKJAOpenAcessFileTool 成员

        /// <summary>
        /// The setter ignores assignments, so the value is the sensor chosen in the constructor's
        /// list dialog, or empty.
        /// </summary>
        public string ProSensorCode
        {
            get
            {
                return m_strSensorCode;
            }
            set
            {
            }
        }

        public string ProMineCode
        {
            get
            {
                return m_strMineCode;
            }
            set
            {
            }
        }

        public string ProGroupCode
        {
            get
            {
                return m_strGroupCode;
            }
            set
            {
            }
        }
        #endregion
        /// <summary>
        /// Main-application messaging object from the constructor; the display form receives it and
        /// is then registered with it through FunAddForm.
        /// </summary>
        private IKJAMessageInfoForMainApp m_MessageInfo;

        #region IKJATool Members

        /// <summary>
        /// Empty; the dialogs the constructor opens are already disposed by their using blocks.
        /// </summary>
        public void FunDeactiveTool()
        {
        }

        #endregion

        public KJAOpenAcessFileTool(string strMineCode, string strGroupCode, IKJAMessageInfoForMainApp pMainFormMessage, Form ParentForm)
        {
            string pCurrentPath = System.AppDomain.CurrentDomain.BaseDirectory;
            m_MessageInfo = pMainFormMessage;

            using (OpenFileDialog pOpenFileDialog = new OpenFileDialog())
            {
                pOpenFileDialog.InitialDirectory = pCurrentPath;
                pOpenFileDialog.Filter = "Acess 文件(*.mdb)|*.mdb";

                // Any result other than OK ends construction before the mine and group codes are
                // stored, so they remain empty.
                if (pOpenFileDialog.ShowDialog() == DialogResult.OK)
                {
                    m_strAcessFilePath = pOpenFileDialog.FileName;
                    if (m_strAcessFilePath == "")
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;
            // The sensor list is read from the chosen file; an OK result supplies both the sensor
            // address and the code.
            using (FrmAcessSensorList pSensorList = new FrmAcessSensorList(m_strAcessFilePath))
            {
                if (pSensorList.ShowDialog() == DialogResult.OK)
                {
                    m_strSensorAddress = pSensorList.ProGetSensorAddress;
                    m_strSensorCode = pSensorList.ProGetSensorCode;
                }
            }

            // An empty code means no sensor was picked, so no data window is opened.
            if (m_strSensorCode != "")
            {
                IKJAChildFormInfo pChildForm = new FrmAcessDataDisp(m_MessageInfo, m_strAcessFilePath,
                    m_strSensorCode, m_strMineCode, m_strGroupCode);

                // The form is first created under ParentForm and then registered so the main
                // application can track it.
                pChildForm.FunCreatForm(ParentForm);
                m_MessageInfo.FunAddForm(pChildForm);

            }
        }

    }
}
