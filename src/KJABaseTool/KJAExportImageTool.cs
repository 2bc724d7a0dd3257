/*
 * Tool that exports the chart shown in a PictureBox to an image file with a two-line title.
 * Constructing it with a PictureBox does all the work at once. It looks up the sensor address by
 * code for the mine and working face, then copies the chart onto a fresh white bitmap. It draws
 * the address and the template's displayed time range on top, then asks where to save and in which
 * format. The parameterless constructor does none of this.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using IXVOTEC.TELVOZO.KJAClientCommon;
using IXVOTEC.TELVOZO.KJASystemInfo;
namespace IXVOTEC.TELVOZO.KJABaseTool
{
	/// <summary>
	/// Summary description for KJAExportImageTool.
	/// </summary>
	public class KJAExportImageTool:IKJAExportImageTool
	{
		#region 工具属性
		private int m_ToolNum=1105;								//工具编号
		/// <summary>
		/// Both the Chinese name and the caption return m_strToolCaption; the setters of these tool
		/// properties discard what is assigned, so the values stay fixed.
		/// </summary>
		public string ProToolNameCn
		{
			get{return m_strToolCaption;}
			set {}
		}
		public string ProToolCaption
		{
			get{return m_strToolCaption;}
			set{}
		}
		public int ProToolNum
		{
			get{return m_ToolNum;}
			set{}
		}
		private string m_strToolName="ExportImage";
		public string ProToolName
		{
			get{return m_strToolName;}
			set {}
		}
		#endregion

		#region 对象声明
		private System.Windows.Forms.PictureBox m_pPictureBox;
		//传感器编码
		private string m_strSensorCode;
		//传感器名称(类型)
		private string m_strSensorName;
		//传感器位置
		private string m_strSensorAdress;
		//工作面编码
		private string m_strGroupCode;
		private string m_strMineCode;
		/// <summary>
		/// Supplies the displayed minimum and maximum times printed in the second title line.
		/// </summary>
		private IKJADrawingTemplate  m_pTemplateInfo;					//模板信息
		private string m_strToolCaption="导出图像";
		#endregion

		public KJAExportImageTool()
		{}
		/// <summary>
		/// Order matters: the address must be fetched before FunExportImage, because FunAddFont
		/// prints it in the first title line; an empty address still exports, with only the fixed
		/// text.
		/// </summary>
		public KJAExportImageTool(System.Windows.Forms.PictureBox pPictureBox,string strSensorCode,IKJADrawingTemplate pTemplateInfo,string pGroupCode,string pMineCode)
		{
			m_pPictureBox=pPictureBox;
			m_strSensorCode=strSensorCode;
			m_strGroupCode=pGroupCode;
			m_strMineCode=pMineCode;
			m_pTemplateInfo=pTemplateInfo;
			//根据传感器编码查找传感器位置
			m_strSensorAdress=FunGetSensorDetailInfo();
			//执行导出
			FunExportImage();

		}
		
		/// <summary>
		/// 添加文字
		/// </summary>
		/// <param name="DC"></param>
		private void FunAddFont(Graphics DC,System.Drawing.Image pImg)
		{
			string strDrawText=m_strSensorAdress+" 实测数据模拟曲线图";
			Font pFont=new Font("宋体",10,FontStyle.Regular);
			// Each line is centred on the source image width: for a 400-pixel image and a
			// 200-pixel text, x is (400-200)/2 = 100.
			SizeF pSize=DC.MeasureString(strDrawText,pFont);
			//绘制第一行
			float x=(pImg.Width-pSize.Width)/2;
			float y=10;
			DC.DrawString(strDrawText,pFont,Brushes.Black,new PointF(x,y));
			//绘制第二行
			strDrawText="开始时间:"+m_pTemplateInfo.ProGetDispMinTime.ToString("yyyy年MM月dd日 HH:mm:ss")+
				" 结束时间:"+m_pTemplateInfo.ProGetDispMaxTime.ToString("yyyy年MM月dd日 HH:mm:ss");
		    pSize=DC.MeasureString(strDrawText,pFont);
			x=(pImg.Width-pSize.Width)/2;
			// The second line starts one line height below the first, using the height measured
			// for the second line's text.
			y+=pSize.Height;
			DC.DrawString(strDrawText,pFont,Brushes.Black,new PointF(x,y));
			// Only the font is released here; the Graphics belongs to FunExportImage.
			pFont.Dispose();
		}
		/// <summary>
		/// 获取传感器详细信息
		/// </summary>
		private string FunGetSensorDetailInfo()
		{
			string strInfo="";
			try
			{
				SqlConnection myConn=new SqlConnection(MSRPKJAConnInfo.KJAConnString);
				// Joins the sensor table for this mine and working face with the sensor type table
				// on SensorType; only Address is read back, although the type name is also
				// selected.
				string strSQLSelect="SELECT SensorTypeChName,Address FROM "
					+KJAZipClassName.GetFullTableName(EnumTableName.sensorinfo_dat,m_strMineCode,m_strGroupCode)+
					" AS A,"+
					KJAZipClassName.GetFullTableName(EnumTableName.sensortype)+
					" AS B "+
					" WHERE A.SensorType=B.SensorType and A.SensorCode=@SensorCode";
				using(myConn)
				{
					myConn.Open();
					SqlCommand cmd=new SqlCommand(strSQLSelect,myConn);
					cmd.Parameters.Add("@SensorCode",SqlDbType.VarChar).Value=m_strSensorCode??"";
					SqlDataReader myReader=cmd.ExecuteReader();
					// If several rows match, the last row's address wins; no match leaves the
					// empty string.
					while(myReader.Read())
					{
						strInfo=myReader["Address"].ToString();
					}
					myConn.Close();
				}
				return strInfo;
			}
			catch
			{
				// Any database error is swallowed and yields an empty address.
				return "";
			}
		}
		/// <summary>
		/// 导出图像
		/// </summary>
		private void FunExportImage()
		{
			System.Windows.Forms.PictureBox pPicNew=FunInitNewPic();
			System.Drawing.Image pImg=m_pPictureBox.Image;
			// Draws onto the new white bitmap, not onto the displayed chart, so the image on
			// screen is left unchanged.
			System.Drawing.Graphics gpx=Graphics.FromImage(pPicNew.Image);
			gpx.DrawImage(pImg,0,0);
			FunAddFont(gpx,pImg);
			pPicNew.Refresh();
			SaveFileDialog SaveDialog = new SaveFileDialog();
			try
			{
				// Normal setup
				SaveDialog.DefaultExt = "bmp";
				SaveDialog.Filter = "位图文件(*.bmp)|*.bmp|JPEG文件(*.jpg;*.jpeg)|*.jpg|GIF文件(*.gif)|*.gif|PNG文件(*.png)|*.png";
				SaveDialog.FileName= "传感器监测数据曲线图";
				// The dialog result is not checked; on cancel FileName keeps the default relative
				// name, which the IsPathRooted test below turns into an early return.
				SaveDialog.ShowDialog();
				string strFileName;
				strFileName=SaveDialog.FileName;
				System.Drawing.Imaging.ImageFormat format = null;

				// FilterIndex is 1-based and follows the order of the filter entries: 1 BMP, 2
				// JPEG, 3 GIF, 4 PNG.
				switch(SaveDialog.FilterIndex) 
				{
					case 1:
						format = System.Drawing.Imaging.ImageFormat.Bmp;
						break;

					case 2:
						format = System.Drawing.Imaging.ImageFormat.Jpeg;
						break;

					case 3:
						format = System.Drawing.Imaging.ImageFormat.Gif;
						break;

					case 4:
						format = System.Drawing.Imaging.ImageFormat.Png;
						break;
				}
				if(!System.IO.Path.IsPathRooted(strFileName))
				{
					// Returning here still runs the finally block, so the Graphics, the bitmap and
					// the dialog are released.
					return;
				}
				pPicNew.Image.Save(strFileName,format);
				System.Windows.Forms.MessageBox.Show("图片已经保存成功");
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show("输出错误");
					
			}
			finally
			{
				gpx.Dispose();
				pPicNew.Image.Dispose();
				pPicNew.Dispose();
				SaveDialog.Dispose();
			}
		}

		/// <summary>
		/// 初始化一个新的PictureBox对象
		/// </summary>
		private System.Windows.Forms.PictureBox FunInitNewPic()
		{
			System.Windows.Forms.PictureBox pPictureNew=new PictureBox();
			pPictureNew.Width=m_pPictureBox.Width;
			pPictureNew.Height=m_pPictureBox.Height;
			pPictureNew.Controls.Clear();
			Image image=new Bitmap(pPictureNew.Width,pPictureNew.Height);
			Graphics gp=Graphics.FromImage(image);
			gp.Clear(Color.White);
			// The PictureBox gets a clone, so disposing the original bitmap and its Graphics right
			// after does not affect it; FunExportImage disposes the clone.
			pPictureNew.Image=(Bitmap)image.Clone();
			gp.Dispose();
			image.Dispose();
			return pPictureNew;
		}
		/// <summary>
		/// 前一工具停止
		/// </summary>
		public void FunDeactiveTool()
		{
			// Dispose has an empty body, so deactivating releases nothing.
			Dispose();
		}
		public void Dispose()
		{
			
		}


	}
}
