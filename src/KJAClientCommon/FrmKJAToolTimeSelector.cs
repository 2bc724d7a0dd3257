/*
 * Dialog that presets a start and an end time in two date-time pickers and hands back the user's
 * choices through two read-only properties.
 */
using System;
using System.Windows.Forms;

namespace IXVOTEC.TELVOZO.KJAClientCommon
{
    /// <summary>
    /// 查询时间选择界面
    /// </summary>
    public partial class FrmKJAToolTimeSelector : Form
    {
        public FrmKJAToolTimeSelector(DateTime MinTime, DateTime MaxTime)
        {
            InitializeComponent();
            // DateTimePicker throws if a value lies outside its MinDate..MaxDate range. Nothing
            // here orders the two values.
            DTPMinTime.Value = MinTime;
            DTPMaxTime.Value = MaxTime;
        }
        /// <summary>
        /// 查询起始时间
        /// </summary>
        public DateTime ProGetMinTime
        {
            get { return DTPMinTime.Value; }
        }
        /// <summary>
        /// 查询结束时间
        /// </summary>
        public DateTime ProGetMaxTime
        {
            get { return DTPMaxTime.Value; }
        }
    }
}
