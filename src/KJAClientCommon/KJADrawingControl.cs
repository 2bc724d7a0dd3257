/*
 * KJADrawingControl only stores the template, picture box and name it is given. The empty
 * IKJADrawingControl interface it implements exposes none of them.
 */
using System.Windows.Forms;

namespace IXVOTEC.TELVOZO.KJAClientCommon
{
    /// <summary>
    /// 绘图控制
    /// </summary>
    public interface IKJADrawingControl
    {
    }

    /// <summary>
    /// 绘图控制:保存子窗体的模板和图片框
    /// </summary>
    public class KJADrawingControl : IKJADrawingControl
    {
        private IKJADrawingTemplate m_TemplateInfo;
        private PictureBox m_PicDisplay;
        private string m_strName;

        /// <summary>
        /// The ref parameter is only read. The caller's variable is never reassigned.
        /// </summary>
        public KJADrawingControl(IKJADrawingTemplate pTemplate, ref PictureBox PicDisplay, string strName)
        {
            m_TemplateInfo = pTemplate;
            m_PicDisplay = PicDisplay;
            m_strName = strName;
        }
    }
}
