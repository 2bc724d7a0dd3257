/*
 * Starts the client by running FrmKJAMain as the application's message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace IXVOTEC.TELVOZO.KJAExample
{
    static class Program
    {
        /// <summary>
        /// KJA客户端主窗体的示例:只做主窗体对KJABaseTool的那部分工作
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmKJAMain());
        }
    }
}
