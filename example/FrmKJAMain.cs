/*
 * Runs the example client's MDI main window. Its menu handlers start the import, export, open,
 * backup and restore tools with the mine and group codes read from appSettings. The print,
 * preview, save-image and search handlers act on one child chart window, chosen by
 * FunGetActiveChild. FunAddForm and FunReMoveForm keep m_ChildFormCol, the list of registered
 * child windows, which is the fallback when no chart child is active. The search command reaches
 * children only through the m_KJAMainFormToolSendEvent event, which carries the name of the target
 * window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using IXVOTEC.TELVOZO.KJABaseTool;
using IXVOTEC.TELVOZO.KJAClientCommon;

namespace IXVOTEC.TELVOZO.KJAExample
{
    /// <summary>
    /// MDI主窗体:保存子窗体,向当前子窗体发送查询工具消息,菜单启动各个工具
    /// </summary>
    public partial class FrmKJAMain : Form, IKJAMessageInfoForMainApp
    {
        /// <summary>
        /// Both codes are read once, when the form is built. A missing key leaves null, and that
        /// null is passed to every tool.
        /// </summary>
        private string m_strMineCode = ConfigurationManager.AppSettings["KJAMineCode"];
        private string m_strGroupCode = ConfigurationManager.AppSettings["KJAGroupCode"];
        /// <summary>
        /// Children are kept in the order they were added, so the last entry is the most recently
        /// registered one.
        /// </summary>
        private List<IKJAChildFormInfo> m_ChildFormCol = new List<IKJAChildFormInfo>();

        public FrmKJAMain()
        {
            InitializeComponent();
        }

        #region IKJAMessageInfoForMainApp 成员
        /// <summary>
        /// Raised only by MnuSearch_Click. Every subscriber receives each message, so the window
        /// name is the only thing that tells subscribers which window it is for.
        /// </summary>
        public event KJAMainFormSendToolMessageHandler m_KJAMainFormToolSendEvent;

        public void SendDataValue(SortedList SensorValueCol, KJAColObj ObjType, string strFrmName, string strSensorCode)
        {
        }

        public void FunReMoveForm(string strFormName)
        {
            // Removes every entry with that name, so children registered twice under one name all
            // go at once. An unknown name removes nothing.
            m_ChildFormCol.RemoveAll(p => p.ProGetThisFormName == strFormName);
        }

        public void FunAddForm(IKJAChildFormInfo pChildForm)
        {
            // There is no duplicate check, so adding the same child twice keeps two entries.
            m_ChildFormCol.Add(pChildForm);
        }
        #endregion

        /// <summary>
        /// 当前的曲线子窗体
        /// </summary>
        private IKJAChildFormInfo FunGetActiveChild()
        {
            // When no MDI child is open, or the active one is not a chart child, the 'as' cast
            // gives null instead of throwing.
            IKJAChildFormInfo pChild = this.ActiveMdiChild as IKJAChildFormInfo;
            if (pChild == null && m_ChildFormCol.Count > 0)
            {
                // With children A and then B registered and no active chart child, B is used.
                pChild = m_ChildFormCol[m_ChildFormCol.Count - 1];
            }
            if (pChild == null)
            {
                // After this notice the caller gets null and skips its action.
                MessageBox.Show("请先打开Acess文件的曲线图", "KJA提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return pChild;
        }

        private void MnuExport_Click(object sender, EventArgs e)
        {
            // A new tool object is made on each click, so nothing is kept between clicks.
            new KJAExportDataToAcessTool(m_strMineCode, m_strGroupCode).FunExportData();
        }

        private void MnuImport_Click(object sender, EventArgs e)
        {
            new KJAImportAcessData(m_strMineCode, m_strGroupCode).FunImportDataToSQLServer();
        }

        private void MnuOpen_Click(object sender, EventArgs e)
        {
            // The object is discarded right away, so its constructor does the work. This form is
            // passed both as the owner Form and as the message interface.
            new KJAOpenAcessFileTool(m_strMineCode, m_strGroupCode, this, this);
        }

        private void MnuSearch_Click(object sender, EventArgs e)
        {
            IKJAChildFormInfo pChild = FunGetActiveChild();
            // With no subscribers the search request is dropped without notice.
            if (pChild != null && m_KJAMainFormToolSendEvent != null)
            {
                m_KJAMainFormToolSendEvent(enuBaseTool.KJA_SEARCH, pChild.ProGetThisFormName);
            }
        }

        private void MnuBackup_Click(object sender, EventArgs e)
        {
            new KJADBBackupTool(m_strMineCode, m_strGroupCode).FunBackupDB();
        }

        private void MnuRestore_Click(object sender, EventArgs e)
        {
            new KJARestoreTool(m_strMineCode, m_strGroupCode).FunRestoreDB();
        }

        private void MnuPrint_Click(object sender, EventArgs e)
        {
            IKJAChildFormInfo pChild = FunGetActiveChild();
            if (pChild != null)
            {
                // Only constructed, like the open tool. The child's picture box is what gets
                // printed.
                new KJAPrintImageTool(pChild.ProFrmToolControl.ProPicDisp);
            }
        }

        private void MnuPrintView_Click(object sender, EventArgs e)
        {
            IKJAChildFormInfo pChild = FunGetActiveChild();
            if (pChild != null)
            {
                new KJAPrintViewImageTool(pChild.ProFrmToolControl.ProPicDisp);
            }
        }

        private void MnuSaveImage_Click(object sender, EventArgs e)
        {
            IKJAChildFormInfo pChild = FunGetActiveChild();
            if (pChild != null)
            {
                IKJAChildFormToolControl pToolControl = pChild.ProFrmToolControl;
                // Needs at least one sensor code. The text after the last '#' is used:
                // 'C:\a.mdb#1001' gives '1001', and a value with no '#' is kept whole because
                // LastIndexOf gives -1.
                string strSensorCode = pToolControl.ProSensorCodeCol[0].ToString();
                new KJAExportImageTool(pToolControl.ProPicDisp, strSensorCode.Substring(strSensorCode.LastIndexOf('#') + 1),
                    pToolControl.ProThisFormTemplateInfo, m_strGroupCode, m_strMineCode);
            }
        }
    }
}
