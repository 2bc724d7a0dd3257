/*
 * Turns sensor readings into pixel points on a drawing template and draws them as one blue
 * polyline. Each KJAPoint2 fixes its pixel position once, when it is constructed, from the
 * template's search start and scale. Points must therefore be rebuilt after either of those
 * changes. KJALine only collects points in order and, when drawing, clips to the template's plot
 * area.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace IXVOTEC.TELVOZO.KJAClientCommon
{
    /// <summary>
    /// 曲线
    /// </summary>
    public interface IKJALine
    {
        void FunClearAllVerticPoint();
        void FunAddPoint(KJAPoint2 pPoint);
        void FunDrawLine(Graphics DC);
    }

    /// <summary>
    /// 一个传感器数据的曲线
    /// </summary>
    public class KJALine : IKJALine
    {
        private IKJADrawingTemplate m_TemplateInfo;
        private string m_strSensorCode;
        private List<KJAPoint2> m_PointCol = new List<KJAPoint2>();

        public KJALine(IKJADrawingTemplate pTemplate, string strSensorCode)
        {
            m_TemplateInfo = pTemplate;
            m_strSensorCode = strSensorCode;
        }
        /// <summary>
        /// 由数据表(RecTime,DataValue)生成曲线
        /// </summary>
        public KJALine(IKJADrawingTemplate pTemplate, string strSensorCode, DataTable SensorDataTable)
            : this(pTemplate, strSensorCode)
        {
            // Each row needs RecTime and DataValue values convertible to DateTime and float. Rows
            // are added in table order, which is the order the polyline joins them.
            foreach (DataRow pRow in SensorDataTable.Rows)
            {
                FunAddPoint(new KJAPoint2(Convert.ToDateTime(pRow["RecTime"]), Convert.ToSingle(pRow["DataValue"]), pTemplate));
            }
        }

        public void FunClearAllVerticPoint()
        {
            m_PointCol.Clear();
        }

        public void FunAddPoint(KJAPoint2 pPoint)
        {
            m_PointCol.Add(pPoint);
        }

        public void FunDrawLine(Graphics DC)
        {
            if (m_PointCol.Count == 0)
            {
                return;
            }
            // Points keep their insertion order; nothing sorts them by time.
            PointF[] pPoints = new PointF[m_PointCol.Count];
            for (int i = 0; i < m_PointCol.Count; i++)
            {
                pPoints[i] = new PointF(m_PointCol[i].ProX, m_PointCol[i].ProY);
            }
            //只在坐标系内绘制
            DC.SetClip(new Rectangle(KJADrawingTemplate.m_XOrgin, KJADrawingTemplate.m_YOrgin - KJADrawingTemplate.m_YLong,
                KJADrawingTemplate.m_XLong + 1, KJADrawingTemplate.m_YLong + 1));
            Pen pPen = new Pen(Color.Blue, 2);
            // DrawLines needs at least two points, so a lone reading is drawn as a 2 by 2 circle
            // around its position.
            if (pPoints.Length == 1)
            {
                DC.DrawEllipse(pPen, pPoints[0].X - 1, pPoints[0].Y - 1, 2, 2);
            }
            else
            {
                DC.DrawLines(pPen, pPoints);
            }
            // Resetting the clip keeps later drawing on the same Graphics from being confined to
            // the plot.
            DC.ResetClip();
            pPen.Dispose();
        }
    }

    /// <summary>
    /// 曲线上的一个点:时间和数值在模板坐标系中的位置
    /// </summary>
    public class KJAPoint2
    {
        private float m_X;
        private float m_Y;

        public KJAPoint2(DateTime Time, float Value, IKJADrawingTemplate pTemplate)
        {
            // X is the seconds since the search start divided by the seconds per pixel. With a
            // scale of 2, a reading 120 s after the start lands at 60 + 60 = 120. Readings before
            // the search start get an x below 60 and are clipped.
            m_X = KJADrawingTemplate.m_XOrgin + (float)((Time - pTemplate.ProSearchMinTime).TotalSeconds / (pTemplate.ProXValueUnit / pTemplate.ProXUnit));
            // For example, a value of 50 gives y = 370 - 50 × 310 / 100 = 215, so larger values
            // sit higher on the image.
            m_Y = KJADrawingTemplate.m_YOrgin - (Value - KJADrawingTemplate.m_YMinValue) * KJADrawingTemplate.m_YLong
                / (KJADrawingTemplate.m_YMaxValue - KJADrawingTemplate.m_YMinValue);
        }

        public float ProX
        {
            get { return m_X; }
        }
        public float ProY
        {
            get { return m_Y; }
        }
    }
}
