/*
 * Restore tool that opens the FrmReStoreDB dialog for the given mine and working face and reports
 * whether the user confirmed it.
 */
using System.Windows.Forms;
using IXVOTEC.TELVOZO.KJAClientCommon;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
	/// <summary>
	/// Summary description for KJARestoreTool.
	/// </summary>
	public class KJARestoreTool:IKJARestoreTool
	{
		private int m_ToolNum=1718;									//工具编号
		/// <summary>
		/// The setters discard assigned values, so number and names stay fixed.
		/// </summary>
		public int ProToolNum
		{ 
			get {return m_ToolNum;}
			set {} 
		}
		private string m_strToolName="DBRestoreTool";				//工具英文名称    
		public string ProToolName
		{ 
			get {return m_strToolName;}
			set {} 
		}
		private string m_strToolCaption="KJA数据库恢复工具";		//工具中文名称    
		public string ProToolNameCn
		{ 
			get {return m_strToolCaption;}
			set {} 
		}

		private string m_strMineCode;
		private string m_strGroupCode;
		public KJARestoreTool(string strMineCode,string strGroupCode)
		{
			m_strMineCode=strMineCode;
			m_strGroupCode=strGroupCode;
		}
		public bool FunRestoreDB()
		{
			// The using block disposes the form after it closes; the result is true only for
			// DialogResult.OK and false for any other way of closing.
			using(FrmReStoreDB pFrmReStore=new FrmReStoreDB(m_strMineCode,m_strGroupCode))
			{
				if(pFrmReStore.ShowDialog()==DialogResult.OK)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

		}
		/// <summary>
		/// 前一工具停止
		/// </summary>
		public void FunDeactiveTool()
		{
			
		}
	}
}
