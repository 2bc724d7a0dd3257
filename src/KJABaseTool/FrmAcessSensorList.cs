/*
 * Lets the user pick one sensor from an Access database file and hands its address and code back
 * to the caller. The constructor opens the file through the Jet OLE DB provider, loads the
 * SensorDefine rows whose Adress is not empty and whose SensorType is '1', sorted by Adress, and
 * fills the combo box with those addresses. When OK is clicked, the chosen address is looked up
 * again in the loaded table and its SensorCode is stored. The caller reads both values through the
 * two read-only properties after the dialog closes.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    /// <summary>
    /// KJA选取Acess中通道界面
    /// </summary>
    public partial class FrmAcessSensorList : Form
    {
        DataTable m_SensorDefineTable;
        string m_OLEConnInfo = "";
        string m_strSensorCode = "";
        string m_strSensorAddress = "";
        public FrmAcessSensorList(string strFileName)
        {
            InitializeComponent();
            // If opening or querying fails, an error box is shown and the table is null.
            // FunInitCtrl then fails inside its try and leaves the combo box empty.
            m_SensorDefineTable = FunOpenAcessTable(strFileName);
            FunInitCtrl(m_SensorDefineTable);
        }

        System.Data.DataTable FunOpenAcessTable(string strFilePath)
        {
            m_OLEConnInfo = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFilePath;
            System.Data.OleDb.OleDbConnection con = new System.Data.OleDb.OleDbConnection(m_OLEConnInfo);

            System.Data.OleDb.OleDbDataAdapter oleDa;
            System.Data.DataSet dataset = new System.Data.DataSet();
            try
            {
                System.Data.DataTable SensorDefineTable;
                string strSQL = "SELECT * FROM SensorDefine WHERE Adress<>'' AND SensorType='1' ORDER BY Adress";
                using (con)
                {
                    con.Open();
                    oleDa = new System.Data.OleDb.OleDbDataAdapter(strSQL, con);
                    oleDa.Fill(dataset, "SensorDefine");
                    SensorDefineTable = dataset.Tables["SensorDefine"];
                    con.Close();
                }
                return SensorDefineTable;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "获得Acess传感器定义出错:" + ex.Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return null;
            }
        }
        /// <summary>
        /// Returns false on any exception, including a null table. Index 0 is selected only when
        /// rows exist, so an empty table leaves the combo box with no selection.
        /// </summary>
        bool FunInitCtrl(DataTable SensorDefineTable)
        {
            try
            {
                CmbSensorSelect.Items.Clear();
                DataRow pRow;
                for (int i = 0; i < SensorDefineTable.Rows.Count; i++)
                {
                    pRow = SensorDefineTable.Rows[i];
                    CmbSensorSelect.Items.Add(pRow["Adress"]);
                }
                if (SensorDefineTable.Rows.Count > 0)
                {
                    CmbSensorSelect.SelectedIndex = 0;
                }
                return true;
            }
            catch { return false; }
        }

        public string ProGetSensorCode 
        {
            get { return m_strSensorCode; }
        }
        public string ProGetSensorAddress 
        {
            get { return m_strSensorAddress; }
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            // With no table loaded, both properties keep their empty strings. The dialog still
            // closes with OK, because BtnOK carries DialogResult.OK in the designer.
            if (m_SensorDefineTable == null)
            {
                return;
            }
            m_strSensorAddress = CmbSensorSelect.Text;
            // Single quotes are doubled so the address is a valid DataTable.Select literal; for
            // example, A'1 becomes the filter Adress='A''1'. Text typed into the box that matches
            // no row leaves the stored code as it was.
            DataRow[] pRows = m_SensorDefineTable.Select("Adress='" + m_strSensorAddress.Replace("'", "''") + "'");
            if (pRows.Length > 0)
            {
                m_strSensorCode = pRows[0]["SensorCode"].ToString();
            }
           
        }      
    }
}
