/*
 * Shows a print preview of a PictureBox image on a landscape page, scaled to the printable area.
 * Constructing the tool with a PictureBox creates a PrintDocument, hooks FunPrintImg to PrintPage
 * and opens a modal PrintPreviewDialog on that document. The preview raises PrintPage to render
 * the page, and printing from the preview runs the same handler again. The name, caption and
 * number properties are fixed and ignore assigned values.
 */
using System;
using IXVOTEC.TELVOZO.KJAClientCommon;
using System.Drawing.Printing;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace IXVOTEC.TELVOZO.KJABaseTool
{
    public class KJAPrintViewImageTool : IKJAPrintViewImageTool
    {
        #region 成员属性
        public string ProToolName
        {
            set { }
            get { return m_strToolName; }
        }
        public int ProToolNum
        {
            set { }
            get { return m_ToolNum; }
        }

        public string ProToolCaption
        {
            set { }
            get { return m_strToolCaption; }
        }
        public string ProToolNameCn
        {
            set { }
            get { return m_strToolCaption; }
        }
        #endregion
        private string m_strToolName = "PrintPreView";
        private int m_ToolNum = 1107;
        private string m_strToolCaption = "打印预览";

        private PictureBox m_pPictureBox;
        private PrintDocument m_PrintDoc;
        
        public KJAPrintViewImageTool()
        {

        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        /// <param name="pPictureBox"></param>
        public KJAPrintViewImageTool(PictureBox pPictureBox)
        {
            m_pPictureBox = pPictureBox;
            FunInitImage();
            FunPrintPreView();
        }

        #region 初始化打印文档，设置打印事件
        private void FunInitImage()
        {
            m_PrintDoc = new PrintDocument();
            m_PrintDoc.PrintPage += new PrintPageEventHandler(FunPrintImg);
        }
        /// <summary>
        /// Runs each time the page is rendered, so a fresh clone of the picture box image is taken
        /// and disposed every time. A box with no image makes Clone throw.
        /// </summary>
        private void FunPrintImg(object sender, PrintPageEventArgs e)
        {
            float results_width;
            float results_hight;
            Image img = (Bitmap)m_pPictureBox.Image.Clone();
            results_width = m_PrintDoc.DefaultPageSettings.PaperSize.Width - m_PrintDoc.DefaultPageSettings.Margins.Left - m_PrintDoc.DefaultPageSettings.Margins.Right;
            results_hight = m_PrintDoc.DefaultPageSettings.PaperSize.Height - m_PrintDoc.DefaultPageSettings.Margins.Top - m_PrintDoc.DefaultPageSettings.Margins.Bottom;//纸张可打印区域的高度和宽度
            float img_width_new, img_height_new;
            img_width_new = m_pPictureBox.Width;
            img_height_new = m_pPictureBox.Height;//需要打印的图片的高度和宽度
            float per;
            // The smaller of two ratios is kept, so the scaled image fits both printable
            // dimensions, with the box width matched against the printable height. For example,
            // with a printable area 627 wide by 969 high and an 800 by 200 box, 627/200 ≈ 3.14
            // exceeds 969/800 ≈ 1.21, so the first branch gives a width of 969 and a height of
            // 1.21 × 200 ≈ 242.
            if ((results_width / img_height_new) > (results_hight / img_width_new))
            {
                per = (results_hight / img_width_new);
                img_width_new = results_hight;
                img_height_new = per * img_height_new;
            }
            else
            {
                per = (results_width / img_height_new);
                img_height_new = results_width;
                img_width_new = per * img_width_new;
            }//调整图片打印的尺寸，以能适合纸张的大小
            // The X offset comes from the top margin and the Y offset from the left margin, and
            // the sizes are cut to integers.
            Rectangle rect = new Rectangle(m_PrintDoc.DefaultPageSettings.Margins.Top, m_PrintDoc.DefaultPageSettings.Margins.Left, (int)img_width_new, (int)img_height_new);//定义打印的矩形区域
            e.Graphics.DrawImage(img, rect);
            img.Dispose();
        }
        #endregion

        #region 接口实现
        void FunPrintPreView()
        {
            PrintPreviewDialog prtDlg = new PrintPreviewDialog();
            // Landscape is set before the document is attached, so the preview renders the page
            // with that orientation.
            m_PrintDoc.DefaultPageSettings.Landscape = true;
            prtDlg.Document = m_PrintDoc;
            prtDlg.ShowDialog();
        }

        public void FunDeactiveTool()
        {
            this.Dispose();
        }
        #endregion
        #region IDisposable 成员

        public void Dispose()
        {
        }
        #endregion
    }
}
