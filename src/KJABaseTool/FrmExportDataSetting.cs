/*
 * Lets the user set up a data export: which sensors, a time range, and a target Access .mdb file.
 * The constructor loads the sensor definitions into a flat tree of check boxes. BtnPath picks an
 * existing file and BtnNew picks a new one. When OK is clicked, a new file is first created from a
 * template, then the checked codes and the ordered time range are stored. The caller reads all
 * results through the Pro* properties once the dialog closes.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using IXVOTEC.TELVOZO.KJAClientCommon;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public partial class FrmExportDataSetting : Form
    {
        public FrmExportDataSetting(string strMineCode, string strGroupCode)
        {
            InitializeComponent();
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;
            // A false result means FunInitTvw has already shown an error box. The form still
            // opens, with an empty or partly filled tree.
            if (FunInitCtrl() == false)
            {
            }
        }

        /// <summary>
        /// Fetches the sensor definition rows for this mine and group code pair and turns them into
        /// tree nodes. The path box is cleared only when that succeeds.
        /// </summary>
        private bool FunInitCtrl()
        {
            DataTable dtbSensorDefine;
            bool IsSucess;
            dtbSensorDefine = KJAClientCommonFunDefine.FunGetSensorDefineTable(EnumSensorType.AirWindCross, m_strMineCode, m_strGroupCode);
            IsSucess = FunInitTvw(dtbSensorDefine);
            if (IsSucess == false)
            {
                return false;
            }
            TxtPath.Text = "";
            return true;
        }
        

        private bool FunInitTvw(DataTable SensorDefineTable)
        {
            TreeNode tvwNode;
            DataRow dlSensorDefine;
            try
            {
                // Clearing first means the tree only ever holds nodes from this one table. A null
                // table throws here or at Rows and ends in the catch below.
                TvwSensorList.Nodes.Clear();
                for (int i = 0; i < SensorDefineTable.Rows.Count; i++)
                {
                    dlSensorDefine = SensorDefineTable.Rows[i];
                    // Rows with an empty Address get no node, so those sensors can never be
                    // selected.
                    if (dlSensorDefine["Address"].ToString() == "")
                    {
                        continue;
                    }
                    tvwNode = new TreeNode();
                    // The node Name carries the sensor code, and FunGetSelectItems returns it. For
                    // example, Address "A1" with code "101" shows as "A1 (编码:101)" and yields
                    // "101".
                    tvwNode.Name = dlSensorDefine["SensorCode"].ToString();
                    tvwNode.Text = dlSensorDefine["Address"].ToString() + " (编码:" + tvwNode.Name + ")";
                    TvwSensorList.Nodes.Add(tvwNode);//加入结点
                }
                return true;
            }
            catch (System.Exception fe)
            {
                MessageBox.Show("在初始化树形控件中发生错误:" + fe.Message, fe.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// BtnOK has DialogResult OK in the designer, so the form closes after this handler
        /// returns, even after the early return below. Callers must check ProIsGetInfoSucess.
        /// </summary>
        private void BtnOK_Click(object sender, EventArgs e)
        {
            DateTime dtTemp;
            // The flag is reset on every click, so only the outcome of the latest attempt is
            // reported.
            m_IsCreatSuccess = true;
            if (m_IsCreatNew == true)
            {
                // A new file is created only when the current path came from BtnNew. A path chosen
                // through BtnPath is used as it is.
                if (FunCreatAcessDB(m_strFilePath) == false)
                {
                    MessageBox.Show("创建Acess文件出错");
                    // On a failed copy, the path is cleared and the flag turned off. The
                    // selections and times are then left at their earlier values.
                    m_strFilePath = "";
                    m_IsCreatSuccess = false;
                    return;
                }
            }

            m_SensorCodeCol = FunGetSelectItems();
            this.m_MaxTime = DTPMaxTime.Value;
            this.m_MinTime = DTPMinTime.Value;

            // The two pickers may be set in either order. A minimum of 10:00 and a maximum of
            // 08:00 are swapped, giving 08:00 to 10:00.
            if (m_MaxTime < m_MinTime)
            {
                dtTemp = this.m_MaxTime;
                this.m_MaxTime = this.m_MinTime;
                this.m_MinTime = dtTemp;
            }
        }

        /// <summary>
        /// Only top-level nodes are read, which covers every node because FunInitTvw builds a flat
        /// list. Nothing checked gives an empty list, not null.
        /// </summary>
        private ArrayList FunGetSelectItems()
        {
            TreeNode TvwNode;
            ArrayList aryCol = new ArrayList(0);
            for (int i = 0; i < TvwSensorList.Nodes.Count; i++)
            {
                TvwNode = TvwSensorList.Nodes[i];
                if (TvwNode.Checked == true)
                {
                    aryCol.Add(TvwNode.Name);
                }
            }
            return aryCol;
        }

        /// <summary>
        /// Whichever of BtnPath or BtnNew was used last sets both the path and whether OK must
        /// create the file.
        /// </summary>
        private void BtnPath_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofdPath = new OpenFileDialog();
            ofdPath.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            ofdPath.Filter = "Acess个人数据库文件(*.mdb)|*.mdb";
            if (ofdPath.ShowDialog() == DialogResult.OK)
            {
                m_strFilePath = ofdPath.FileName;
                TxtPath.Text = m_strFilePath;
                m_IsCreatNew = false;
            }
        }

        private void BtnNew_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "新建Acess数据库文件";
            sfd.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            sfd.Filter = "Acess个人数据库文件(*.mdb)|*.mdb";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                m_strFilePath = sfd.FileName;
                TxtPath.Text = m_strFilePath;
                m_IsCreatNew = true;
            }
        }

        /// <summary>
        /// Copies the template KJADataMode.mdb from the application folder and overwrites any file
        /// already at the target. Any exception, such as a missing template, returns false.
        /// </summary>
        private bool FunCreatAcessDB(string strFileName)
        {
            try
            {
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + "KJADataMode.mdb", strFileName, true);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        private string m_strFileName = "";
        private string m_strFilePath = "";
        /// <summary>
        /// Filled with checked sensor codes on each OK click.
        /// </summary>
        private ArrayList m_SensorCodeCol = new ArrayList(0);
        private bool m_IsCreatNew = false;
        private bool m_IsCreatSuccess = true;
        private string m_strMineCode;
        private string m_strGroupCode;
        private DateTime m_MaxTime;
        private DateTime m_MinTime;

        public string ProFileName
        {
            get
            {
                return m_strFileName;
            }
        }

        public string ProFilePath
        {
            get
            {
                return m_strFilePath;
            }
        }

        public ArrayList ProSensorCodeCol
        {
            get 
            {
                return m_SensorCodeCol;
            }
        }
        public DateTime ProDateMaxTime
        {
            get
            {
                return m_MaxTime;
            }
        }

        public DateTime ProDateMinTime
        {
            get
            {
                return m_MinTime;
            }
        }

       /// <summary>
       /// False only after creating a new file failed during the latest OK click.
       /// </summary>
       public bool ProIsGetInfoSucess
        {
            get
            {
                return m_IsCreatSuccess;
            }
        }
       
    }

}
