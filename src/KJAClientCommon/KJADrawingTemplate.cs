/*
 * Sets up a fixed pixel coordinate system for the chart and draws its background.
 * KJADrawingTemplate keeps a search time range, a display start and a seconds-per-pixel scale.
 * KJALine and KJAPoint2 read its constants and its search start to place their points.
 * FunDrawCoordinateToDC clears the surface, records the display start and draws a dashed 5 by 5
 * grid with time and value labels. The displayed end time is never stored: it is derived from the
 * display start, the scale and the 660-pixel axis. Because drawing clears the surface, the grid
 * must be drawn before any curve.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IXVOTEC.TELVOZO.KJAClientCommon
{
    /// <summary>
    /// 绘图模板(坐标系)
    /// </summary>
    public interface IKJADrawingTemplate
    {
        string ProMineCode
        {
            get;
        }
        string ProGroupCode
        {
            get;
        }
        /// <summary>
        /// 查询(绘制)的起始时间
        /// </summary>
        DateTime ProSearchMinTime
        {
            get;
            set;
        }
        /// <summary>
        /// 查询(绘制)的结束时间
        /// </summary>
        DateTime ProSearchMaxTime
        {
            get;
            set;
        }
        /// <summary>
        /// 当前显示的起始时间
        /// </summary>
        DateTime ProGetDispMinTime
        {
            get;
        }
        /// <summary>
        /// 当前显示的结束时间
        /// </summary>
        DateTime ProGetDispMaxTime
        {
            get;
        }
        /// <summary>
        /// X轴时间单位(秒)
        /// </summary>
        float ProXUnit
        {
            get;
        }
        /// <summary>
        /// X轴长度(像素)
        /// </summary>
        int ProXCoordinateLong
        {
            get;
        }
        /// <summary>
        /// 每像素代表的时间
        /// </summary>
        float ProXValueUnit
        {
            get;
            set;
        }
        Color ProCoordinateBackColor
        {
            get;
            set;
        }
        /// <summary>
        /// 清除当前显示的数据
        /// </summary>
        void FunClearSession();
        /// <summary>
        /// 绘制坐标系
        /// </summary>
        void FunDrawCoordinateToDC(Graphics DC, DateTime OrginTime);
    }

    /// <summary>
    /// Places the plot area in image pixels with its origin at (60, 370), where Y grows downward.
    /// The time axis is 660 px long, and the 310 px value axis maps onto 0 to 100. The internal
    /// constants are shared with KJALine and KJAPoint2, so changing one of them moves where curves
    /// land and where they are clipped.
    /// </summary>
    public class KJADrawingTemplate : IKJADrawingTemplate
    {
        //坐标系位置:按照FrmAcessDataDisp的751x410图片设计
        internal const int m_XOrgin = 60;
        /// <summary>
        /// The Y origin is the bottom edge, so the top of the plot is 370 - 310 = 60 and the X axis
        /// ends at 60 + 660 = 720.
        /// </summary>
        internal const int m_YOrgin = 370;
        internal const int m_XLong = 660;
        internal const int m_YLong = 310;
        //Y轴数值范围
        internal const float m_YMinValue = 0;
        /// <summary>
        /// Values outside 0 to 100 map above or below the plot and are cut off by the clip in
        /// KJALine.FunDrawLine.
        /// </summary>
        internal const float m_YMaxValue = 100;

        private string m_strMineCode;
        private string m_strGroupCode;
        /// <summary>
        /// All three times start at the construction moment until a caller sets them. The display
        /// start changes only in FunClearSession and FunDrawCoordinateToDC.
        /// </summary>
        private DateTime m_SearchMinTime = DateTime.Now;
        private DateTime m_SearchMaxTime = DateTime.Now;
        private DateTime m_DispMinTime = DateTime.Now;
        /// <summary>
        /// Seconds per pixel. With the default of 1, the axis spans 660 seconds, which is 11
        /// minutes.
        /// </summary>
        private float m_XValueUnit = 1;
        private Color m_BackColor = Color.White;

        /// <summary>
        /// The mine and group codes are only stored and returned. Nothing else in this class reads
        /// them.
        /// </summary>
        public KJADrawingTemplate(string strMineCode, string strGroupCode)
        {
            m_strMineCode = strMineCode;
            m_strGroupCode = strGroupCode;
        }

        public string ProMineCode
        {
            get { return m_strMineCode; }
        }
        public string ProGroupCode
        {
            get { return m_strGroupCode; }
        }
        public DateTime ProSearchMinTime
        {
            get { return m_SearchMinTime; }
            set { m_SearchMinTime = value; }
        }
        public DateTime ProSearchMaxTime
        {
            get { return m_SearchMaxTime; }
            set { m_SearchMaxTime = value; }
        }
        public DateTime ProGetDispMinTime
        {
            get { return m_DispMinTime; }
        }
        public DateTime ProGetDispMaxTime
        {
            // Display start plus ProXValueUnit / ProXUnit × 660 seconds. For example, a scale of 2
            // gives an end 1320 seconds, or 22 minutes, after the start.
            get { return m_DispMinTime.AddSeconds(m_XValueUnit / ProXUnit * m_XLong); }
        }
        public float ProXUnit
        {
            // Always 1, so the divisions by ProXUnit elsewhere leave the scale unchanged.
            get { return 1; }
        }
        public int ProXCoordinateLong
        {
            get { return m_XLong; }
        }
        public float ProXValueUnit
        {
            get { return m_XValueUnit; }
            set { m_XValueUnit = value; }
        }
        public Color ProCoordinateBackColor
        {
            get { return m_BackColor; }
            set { m_BackColor = value; }
        }

        /// <summary>
        /// Moves the display start back to the search start. It does not touch the scale and does
        /// not redraw.
        /// </summary>
        public void FunClearSession()
        {
            m_DispMinTime = m_SearchMinTime;
        }

        public void FunDrawCoordinateToDC(Graphics DC, DateTime OrginTime)
        {
            // Recording the origin here is what makes ProGetDispMinTime and ProGetDispMaxTime
            // report the range just drawn.
            m_DispMinTime = OrginTime;
            // Clearing erases everything already on the surface, so curves must be drawn after
            // this call.
            DC.Clear(m_BackColor);
            Font pFont = new Font("宋体", 8);
            Pen pGridPen = new Pen(Color.LightGray);
            pGridPen.DashStyle = DashStyle.Dash;
            Brush pBrush = Brushes.Black;
            // Total seconds across the axis, computed the same way as ProGetDispMaxTime, so the
            // last time label equals that end time.
            float fSpan = m_XValueUnit / ProXUnit * m_XLong;
            //网格和刻度:X轴6个时间刻度,Y轴6个数值刻度
            for (int i = 0; i <= 5; i++)
            {
                // Steps of 132 px and 62 px divide exactly. x runs 60, 192, 324, 456, 588, 720,
                // and y runs 370, 308, 246, 184, 122, 60.
                int x = m_XOrgin + m_XLong * i / 5;
                int y = m_YOrgin - m_YLong * i / 5;
                DC.DrawLine(pGridPen, x, m_YOrgin, x, m_YOrgin - m_YLong);
                DC.DrawLine(pGridPen, m_XOrgin, y, m_XOrgin + m_XLong, y);
                string strTime = OrginTime.AddSeconds(fSpan * i / 5).ToString("MM-dd HH:mm:ss");
                SizeF pSize = DC.MeasureString(strTime, pFont);
                DC.DrawString(strTime, pFont, pBrush, x - pSize.Width / 2, m_YOrgin + 5);
                // Gives 0, 20, 40, 60, 80, 100. Each value label is right-aligned 4 px left of the
                // Y axis and centred on its grid line.
                string strValue = (m_YMinValue + (m_YMaxValue - m_YMinValue) * i / 5).ToString();
                pSize = DC.MeasureString(strValue, pFont);
                DC.DrawString(strValue, pFont, pBrush, m_XOrgin - pSize.Width - 4, y - pSize.Height / 2);
            }
            //坐标轴
            DC.DrawLine(Pens.Black, m_XOrgin, m_YOrgin, m_XOrgin + m_XLong, m_YOrgin);
            DC.DrawLine(Pens.Black, m_XOrgin, m_YOrgin, m_XOrgin, m_YOrgin - m_YLong);
            // The font and pen are made on every call and released here. Brushes.Black and
            // Pens.Black are shared stock objects and are not disposed.
            pFont.Dispose();
            pGridPen.Dispose();
        }
    }
}
