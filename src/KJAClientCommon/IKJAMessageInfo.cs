/*
 * Declares the contracts between the MDI main window, its child chart windows and the tools. The
 * enums name tool commands, child window kinds and sent-data kinds. The delegate lets the main
 * window broadcast a tool command tagged with a window name. One interface holds what tools and
 * children may call on the main window, and a second one adds child registration for the main
 * application only. A child exposes its name, its type and a tool-control object that reaches its
 * picture box, drawing template, sensor codes and drawing calls.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace IXVOTEC.TELVOZO.KJAClientCommon
{
    /// <summary>
    /// 内置工具类型
    /// </summary>
    public enum enuBaseTool
    {
        KJA_SEARCH
    }
    /// <summary>
    /// 子窗体类型
    /// </summary>
    public enum enuKJAFormType
    {
        KJA_ACESSDISPFORM,
        KJA_NETPALYBACKFORM,
        KJA_WAVEForm
    }
    /// <summary>
    /// 发送数据的对象类型
    /// </summary>
    public enum KJAColObj
    {
    }
    /// <summary>
    /// 主窗体向工具和子窗体发送工具消息
    /// </summary>
    public delegate void KJAMainFormSendToolMessageHandler(enuBaseTool ToolType, string strFormName);

    /// <summary>
    /// 主窗体提供给工具和子窗体的消息接口
    /// </summary>
    public interface IKJAMessageInfoForToolAndChild
    {
        event KJAMainFormSendToolMessageHandler m_KJAMainFormToolSendEvent;
        void SendDataValue(SortedList SensorValueCol, KJAColObj ObjType, string strFrmName, string strSensorCode);
        /// <summary>
        /// 子窗体关闭时从主窗体中移除
        /// </summary>
        void FunReMoveForm(string strFormName);
    }
    /// <summary>
    /// 主窗体(MDI)的消息接口
    /// </summary>
    public interface IKJAMessageInfoForMainApp : IKJAMessageInfoForToolAndChild
    {
        /// <summary>
        /// 加入子窗体
        /// </summary>
        void FunAddForm(IKJAChildFormInfo pChildForm);
    }
    /// <summary>
    /// 子窗体信息
    /// </summary>
    public interface IKJAChildFormInfo
    {
        void FunCreatForm(Form ParentForm);
        /// <summary>
        /// FrmKJAMain matches this name in FunReMoveForm and in the search event, so two open
        /// children should not share it.
        /// </summary>
        string ProGetThisFormName
        {
            get;
        }
        IKJAChildFormToolControl ProFrmToolControl
        {
            get;
        }
        enuKJAFormType ProFrmType
        {
            get;
        }
    }
    /// <summary>
    /// 子窗体的工具控制
    /// </summary>
    public interface IKJAChildFormToolControl
    {
        PictureBox ProPicDisp
        {
            get;
        }
        IKJADrawingTemplate ProThisFormTemplateInfo
        {
            get;
        }
        /// <summary>
        /// FrmKJAMain reads element 0 as text and keeps the part after its last '#'.
        /// </summary>
        ArrayList ProSensorCodeCol
        {
            get;
        }
        void FunDrawCoordinate(DateTime OrginTime);
        void FunDrawLine(DataTable AcessDataTable, DateTime MinTime, DateTime MaxTime);
        void FunSetBaseTool(enuBaseTool pBaseTool);
    }
    /// <summary>
    /// 实时数据显示窗体
    /// </summary>
    public interface IKJARealDataDispForm
    {
        /// <summary>
        /// 释放远程连接
        /// </summary>
        void FunReomotingRelaseConn();
    }
}
