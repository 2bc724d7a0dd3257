/*
 * Links a picture box, a drawing template and a list of sensor keys into the drawing and tool
 * state of one chart form. Construction creates one KJALine per key in a SortedList keyed by that
 * key, and wraps the picture box in a KJADrawingControl. All drawing goes through the picture
 * box's Image. FunDrawCoordinate swaps in a fresh bitmap with axes, while both FunDrawLine
 * overloads draw onto whatever image is already there, so axes come first. There is a single
 * current tool: switching deactivates the old one and reports the new tool's display name through
 * OnSendName.
 */
using System;
using System.Collections.Generic;
using IXVOTEC.TELVOZO.KJAClientCommon;
using IXVOTEC.TELVOZO.KJASystemInfo;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Data;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public class KJAChildFormToolControl : IKJAChildFormToolControl
    {
        public KJAChildFormToolControl(PictureBox PicDisplay, ArrayList SensorCodeCol, IKJADrawingTemplate pTemplate, IKJAChildFormInfo pChildForm)
        {
            m_TemplateInfo = pTemplate;
            m_PicDisplay = PicDisplay;
            // Copies the picture box background into the template, so axes and lines are drawn
            // against the same color the box shows.
            pTemplate.ProCoordinateBackColor = PicDisplay.BackColor;    //背景颜色
            m_SensorCodeCol = SensorCodeCol;
            m_ChildFormInfo = pChildForm;

            m_FormType = pChildForm.ProFrmType;
            m_DrawingControl = new KJADrawingControl(m_TemplateInfo, ref PicDisplay, "TT");
            // Adds one KJALine per key. SortedList.Add throws ArgumentException if the same key
            // appears twice in SensorCodeCol.
            for (int i = 0; i < SensorCodeCol.Count; i++)
            {
                string strSensorCode = SensorCodeCol[i].ToString();
                IKJALine NewLineInfo = new KJALine(pTemplate, strSensorCode);
                m_LineInfoCol.Add(strSensorCode, NewLineInfo);
            }
            
        }

        public delegate void SendToolNameHandler(string pToolName);

        /// <summary>
        /// Raised with the Chinese display name of the newly chosen tool, or with "" when the tool
        /// is cleared.
        /// </summary>
        public event SendToolNameHandler OnSendName;

        #region 变量
        private PictureBox m_PicDisplay;

        private SortedList m_LineInfoCol = new SortedList();
        private IKJADrawingTemplate m_TemplateInfo;
        private IKJATool m_CurrentTool;
        private ArrayList m_SensorCodeCol;
        private enuKJAFormType m_FormType;
        private IKJAChildFormInfo m_ChildFormInfo;  //当改变工具后，波形窗体需重新设置工具
        IKJADrawingControl m_DrawingControl;
        #endregion 变量

        #region IKJAChildFormToolControl 成员
        public SortedList ProGetLineCol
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
        /// 获取当前的工具
        /// </summary>
        public IKJATool ProGetCurrentTool
        {
            get { return m_CurrentTool; }
        }

        public IKJADrawingTemplate ProThisFormTemplateInfo
        {
            get { return m_TemplateInfo; }
            set { m_TemplateInfo = value; }
        }

        public PictureBox ProPicDisp
        {
            get { return m_PicDisplay; }
            set { m_PicDisplay = value; }
        }

        public IKJADrawingControl ProDrawingControl
        {
            get { return m_DrawingControl; }
            set { m_DrawingControl = value; }
        }

        public ArrayList ProSensorCodeCol
        {
            get
            {
                return m_SensorCodeCol;
            }
            set
            { }
        }


        public enuKJAFormType ProFrmType
        {
            get { return m_FormType; }
            set { m_FormType = value; }
        }

        /// <summary>
        /// The old tool is deactivated in every case. For Access display forms the method returns
        /// right after that, so m_CurrentTool keeps the deactivated tool and no name is sent. Wave
        /// forms must implement IKJARealDataDispForm, or the cast throws InvalidCastException; they
        /// release their remoting connection before switching. A null pTool fails when its name is
        /// read, and at least one OnSendName subscriber is required.
        /// </summary>
        public void FunSetCurrentTool(IKJATool pTool)
        {
            if (m_CurrentTool != null)
            {
                m_CurrentTool.FunDeactiveTool();
            }

            //开始波形窗体不能放大工具
            if (m_ChildFormInfo.ProFrmType == enuKJAFormType.KJA_ACESSDISPFORM)
            {
                return;
            }
            else if (m_ChildFormInfo.ProFrmType == enuKJAFormType.KJA_NETPALYBACKFORM)
            {
                
            }
            else if (m_ChildFormInfo.ProFrmType == enuKJAFormType.KJA_WAVEForm)
            {
                IKJARealDataDispForm pDataDispFrm = ((IKJARealDataDispForm)m_ChildFormInfo);
                pDataDispFrm.FunReomotingRelaseConn();
            }
            //结束
            
            m_CurrentTool = pTool;
            this.OnSendName(m_CurrentTool.ProToolNameCn);
        }

        /// <summary>
        /// Works when no tool is active, and always sends "" so listeners clear the displayed tool
        /// name.
        /// </summary>
        public void FunDeactiveCurrentTool()
        {
            if (m_CurrentTool != null)
            {
                m_CurrentTool.FunDeactiveTool();
            }
            m_CurrentTool = null;

            this.OnSendName("");
        }

        /// <summary>
        /// 激活内置工具,需要转换位置
        /// </summary>
        /// <param name="pBaseTool"></param>
        public void FunSetBaseTool(enuBaseTool pBaseTool)
        {
            //--------------------------工具去激活
            if (m_CurrentTool != null)
            {
                m_CurrentTool.FunDeactiveTool();
            }
            //--------------------------根据激活工具类型激活
            if (pBaseTool == enuBaseTool.KJA_SEARCH)   //查询工具
            {
                // Only KJA_SEARCH is handled; any other value just deactivates the current tool.
                // The search runs on the first key only.
                IKJASearchTool searchTool = new KJASearchTool(m_PicDisplay, m_TemplateInfo, m_SensorCodeCol[0].ToString());
                // If the search tool reports ProIsExitUnSafe, or returns no line, the existing
                // chart and line list are left as they are.
                if (!(searchTool != null && searchTool.ProIsExitUnSafe == false))
                    return;
                IKJALine SearchResultLine = searchTool.FunGetSearchResult();
                if (SearchResultLine == null)
                {
                    return;
                }
                //------------------绘制查询到的线
                m_TemplateInfo.FunClearSession();//清除数据Session

                //画板更换
                Image OldImgDp = m_PicDisplay.Image;
                // Keeps the old image so it can be disposed after the swap. The new bitmap gets
                // its axes, drawn from the search's start time, and the result line before it is
                // assigned, so the box never shows a half-drawn image.
                m_PicDisplay.Image = null;

                Image imgDp = new Bitmap(m_PicDisplay.Width, m_PicDisplay.Height);//初始化PICTUREMAIN
                Graphics g = Graphics.FromImage(imgDp);
                m_TemplateInfo.FunDrawCoordinateToDC(g, searchTool.ProMinTime);//绘制坐标系

                m_TemplateInfo.ProCoordinateBackColor = m_PicDisplay.BackColor;
                SearchResultLine.FunDrawLine(g);//绘制波形

                // After a search the list holds only the result line, under the first key; lines
                // for any other keys are dropped.
                m_LineInfoCol.Clear();
                m_LineInfoCol.Add(m_SensorCodeCol[0].ToString(), SearchResultLine);    //存储位置

                m_PicDisplay.Image = imgDp;
                g.Dispose();
                if (OldImgDp != null)
                {
                    OldImgDp.Dispose();
                }

                searchTool = null;
             
            }
        }
 #endregion
        /// <summary>
        /// 重新显示线条时间 2010－03－11
        /// </summary>
        /// <param name="MinTime"></param>
        /// <param name="MaxTime"></param>
        public void FunDrawLine(DateTime MinTime,DateTime MaxTime)
        {
            // Draws onto the current image without clearing it, so call FunDrawCoordinate first. A
            // null Image makes Graphics.FromImage throw. Note that the range is passed to
            // KJASearchTool as (MaxTime, MinTime).
            Image OldImgDp = m_PicDisplay.Image;
            Graphics g = Graphics.FromImage(OldImgDp);
            IKJASearchTool searchTool;
            IKJALine pLine;
            string strSensorCode;
            for (int i = 0; i < m_SensorCodeCol.Count; i++)
            {
                strSensorCode = m_SensorCodeCol[i].ToString();
                searchTool = new KJASearchTool(m_PicDisplay, m_TemplateInfo, strSensorCode,MaxTime,MinTime);
                // A key whose search reports ProIsExitUnSafe is skipped and keeps its earlier line
                // in the list.
                if (searchTool.ProIsExitUnSafe)
                {
                    continue;
                }
                pLine = searchTool.FunGetSearchResult();
                if (pLine != null)
                {
                    // The indexer replaces the stored line, or adds one if the key is missing.
                    m_LineInfoCol[strSensorCode] = pLine;
                    pLine.FunDrawLine(g);
                }
            }
            g.Dispose();
        }

        /// <summary>
        /// 导出到acess文档时重画线条
        /// </summary>
        /// <param name="AcessDataTable"></param>
        /// <param name="MinTime"></param>
        /// <param name="MaxTime"></param>
        public void FunDrawLine(DataTable AcessDataTable, DateTime MinTime, DateTime MaxTime)
        {


            Image OldImgDp = m_PicDisplay.Image;
            Graphics g = Graphics.FromImage(OldImgDp);
            // Sets the template's search range before the lines are built, so each KJALine made
            // from the table uses this min..max window.
            m_TemplateInfo.ProSearchMaxTime = MaxTime;
            m_TemplateInfo.ProSearchMinTime = MinTime;
            IKJALine pLine;
            string strSensorCode;
            for (int i = 0; i < m_SensorCodeCol.Count; i++)
            {
                strSensorCode = m_SensorCodeCol[i].ToString();
                // Builds each key's line from the Access data table instead of querying the
                // database.
                pLine = new KJALine(m_TemplateInfo, strSensorCode, AcessDataTable);
                if (pLine != null)
                {
                    m_LineInfoCol[strSensorCode] = pLine;
                    pLine.FunDrawLine(g);
                }
            }
            m_PicDisplay.Image = OldImgDp;
            g.Dispose();


        }

        /// <summary>
        /// 绘制坐标
        /// </summary>
        /// <param name="OrginTime"></param>
        public void FunDrawCoordinate(DateTime OrginTime)
        {
            // Makes a new bitmap at the box's current size each call, so all lines drawn earlier
            // are discarded. The old image is disposed only after the box points at the new one.
            Image ImgDp = new Bitmap(m_PicDisplay.Width, m_PicDisplay.Height);
            Graphics g = Graphics.FromImage(ImgDp);
            Image OldImgDp = m_PicDisplay.Image;
            
            m_TemplateInfo.FunDrawCoordinateToDC(g, OrginTime);
            m_PicDisplay.Image = ImgDp;
            g.Dispose();
            if (OldImgDp != null)
            {
                OldImgDp.Dispose();
            }
        }
    }
}
