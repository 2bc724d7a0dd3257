/*
 * Exercises the tools end to end and asserts on the returned message texts, the files written and
 * the rows in SQL Server tables. The tools covered are Access export and import, the MDI plot
 * window with its search, print, preview and save-image menu items, and database backup and
 * restore. Each test uses its own day offset from Data.m_Start and its own sensor code, so
 * readings from different tests do not meet. The expected numbers rest on readings one minute
 * apart, as the assertions show. Printing needs PDFs appearing under $HOME/PDF and the pdftoppm
 * command; backup and restore read the KJABakPath setting.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IXVOTEC.TELVOZO.KJAClientCommon;
using IXVOTEC.TELVOZO.KJAExample;
using IXVOTEC.TELVOZO.KJASystemInfo;
using Xunit;

namespace IXVOTEC.TELVOZO.KJABaseTool.Tests
{
    /// <summary>
    /// Export to and import from Access files.
    /// </summary>
    public class AcessDataTests
    {
        /// <summary>
        /// Confirms a dialog by clicking its BtnOK button.
        /// </summary>
        private static void FunOK(Form f)
        {
            Ui.Find<Button>(f, "BtnOK").PerformClick();
        }

        [Fact]
        public void Export_writes_the_ticked_sensors_readings_inside_the_range_to_a_new_file()
        {
            // Day 1 after the common start keeps these readings apart from the other tests' data.
            DateTime start = Data.m_Start.AddDays(1);
            Data.FunMakeSensor("X1", "导出一", start, 11, 12, 13, 14, 15);
            Data.FunMakeSensor("X2", "导出二", start, 21, 22, 23);
            string strFile = Data.FunTempPath(".mdb");
            // Captured inside the dialog callback so the tree label can be checked after the run
            // returns.
            string strNodeText = null;
            List<string> messages = Ui.Run(() => new KJAExportDataToAcessTool(Data.m_strMine, Data.m_strGroup).FunExportData(),
                Ui.Form<FrmExportDataSetting>(f =>
                {
                    TreeView tvw = Ui.Find<TreeView>(f, "TvwSensorList");
                    strNodeText = tvw.Nodes["X1"].Text;
                    tvw.Nodes["X1"].Checked = true;
                    // A window from 30 s to 210 s after start keeps only X1's readings at minutes
                    // 1, 2 and 3, with values 12, 13 and 14. That gives the three rows summing to
                    // 39, the earliest at minute 1, asserted below.
                    Ui.Find<DateTimePicker>(f, "DTPMinTime").Value = start.AddSeconds(30);
                    Ui.Find<DateTimePicker>(f, "DTPMaxTime").Value = start.AddSeconds(210);
                    Ui.Find<Button>(f, "BtnNew").PerformClick();
                    FunOK(f);
                }),
                Ui.File(strFile), Ui.Message());
            // The tree labels a sensor with its address followed by its code.
            Assert.Equal("导出一 (编码:X1)", strNodeText);
            Assert.Equal(new[] { "导出数据完成!" }, messages);
            // Only the ticked sensor is defined in the file. X2 was left unticked and has no row.
            Assert.Equal("导出一", Data.Mdb(strFile, "SELECT Adress FROM SensorDefine WHERE SensorCode='X1' AND SensorType='1'"));
            Assert.Equal(0L, Data.Mdb(strFile, "SELECT COUNT(*) FROM SensorDefine WHERE SensorCode='X2'"));
            Assert.Equal(3L, Data.Mdb(strFile, "SELECT COUNT(*) FROM SensorValue"));
            Assert.Equal(39.0, Data.Mdb(strFile, "SELECT SUM(DataValue) FROM SensorValue WHERE SensorCode='X1'"));
            Assert.Equal(start.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss"), Data.Mdb(strFile, "SELECT MIN(RecTime) FROM SensorValue"));

            //模板文件不在时新建失败:提示后不导出
            string strTemplate = AppDomain.CurrentDomain.BaseDirectory + "KJADataMode.mdb";
            string strNoTemplate = Data.FunTempPath(".mdb");
            bool isExported = true;
            // The template is moved aside and always moved back in finally, so a failure here
            // cannot leave later exports without it.
            File.Move(strTemplate, strTemplate + ".away");
            try
            {
                messages = Ui.Run(() => isExported = new KJAExportDataToAcessTool(Data.m_strMine, Data.m_strGroup).FunExportData(),
                    Ui.Form<FrmExportDataSetting>(f =>
                    {
                        Ui.Find<TreeView>(f, "TvwSensorList").Nodes["X1"].Checked = true;
                        Ui.Find<Button>(f, "BtnNew").PerformClick();
                        FunOK(f);
                    }),
                    Ui.File(strNoTemplate), Ui.Message());
            }
            finally
            {
                File.Move(strTemplate + ".away", strTemplate);
            }
            // A creation failure gives exactly one message, makes FunExportData return false and
            // leaves no file at the chosen path.
            Assert.Equal(new[] { "创建Acess文件出错" }, messages);
            Assert.False(isExported);
            Assert.False(File.Exists(strNoTemplate));
        }

        [Fact]
        public void Import_inserts_the_files_readings_into_the_sensors_table()
        {
            // Day 2. The sensor is created on the server with no readings, so the import has a
            // known, empty target.
            DateTime start = Data.m_Start.AddDays(2);
            Data.FunMakeSensor("I1", "导入点", start);
            string strFile = Data.FunMakeMdb("I1", "导入点", start, 31, 32, 33);
            List<string> messages = Ui.Run(() => new KJAImportAcessData(Data.m_strMine, Data.m_strGroup).FunImportDataToSQLServer(),
                Ui.File(strFile), Ui.Form<FrmAcessSensorList>(FunOK), Ui.Message());
            Assert.Equal(new[] { "导入数据成功" }, messages);
            // Readings land in a per-sensor value table whose name GetFullTableName builds from
            // the mine, group and sensor codes.
            string strTable = KJAZipClassName.GetFullTableName(EnumTableName.KJA_SENSORVALUE, Data.m_strMine, Data.m_strGroup, "I1");
            Assert.Equal(3, Data.Sql("SELECT COUNT(*) FROM " + strTable + " WHERE SensorCode='I1'"));
            // 31 + 32 + 33 = 96, and 33, the third reading, is stamped two minutes after start.
            Assert.Equal(96.0, Data.Sql("SELECT SUM(DataValue) FROM " + strTable));
            Assert.Equal(start.AddMinutes(2), Data.Sql("SELECT RecTime FROM " + strTable + " WHERE DataValue=33"));
        }

        [Fact]
        public void Import_refuses_an_unknown_sensor_and_a_range_that_already_has_data()
        {
            DateTime start = Data.m_Start.AddDays(3);
            // Four server readings at minutes 0 to 3 already cover the file's minutes 0 to 2.
            Data.FunMakeSensor("I2", "已有点", start, 1, 2, 3, 4);
            string strTable = KJAZipClassName.GetFullTableName(EnumTableName.KJA_SENSORVALUE, Data.m_strMine, Data.m_strGroup, "I2");

            string strKnown = Data.FunMakeMdb("I2", "已有点", start, 5, 6, 7);
            List<string> messages = Ui.Run(() => new KJAImportAcessData(Data.m_strMine, Data.m_strGroup).FunImportDataToSQLServer(),
                Ui.File(strKnown), Ui.Form<FrmAcessSensorList>(FunOK), Ui.Message());
            // The overlap makes the whole import fail, and the table still holds only its original
            // four rows.
            Assert.Equal(new[] { "导入数据失败" }, messages);
            Assert.Equal(4, Data.Sql("SELECT COUNT(*) FROM " + strTable));

            // I9 was never created on the server, so the import is refused before anything is
            // written.
            string strUnknown = Data.FunMakeMdb("I9", "未知点", start, 8);
            messages = Ui.Run(() => new KJAImportAcessData(Data.m_strMine, Data.m_strGroup).FunImportDataToSQLServer(),
                Ui.File(strUnknown), Ui.Form<FrmAcessSensorList>(FunOK), Ui.Message());
            Assert.Equal(new[] { "没有找到相关的传感器,数据不能导入." }, messages);
        }
    }

    /// <summary>
    /// The plot of an Access file in the example's MDI main window, searched, printed and saved.
    /// </summary>
    public class PlotTests
    {
        /// <summary>
        /// PDFs are looked for under $HOME/PDF, or under /root/PDF when HOME is unset.
        /// </summary>
        private static readonly string m_strPdfPath = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "/root", "PDF");

        /// <summary>
        /// Creates and shows a fresh main window for each test. Each test closes it at its end.
        /// </summary>
        private static FrmKJAMain FunHost()
        {
            FrmKJAMain pHost = null;
            Ui.Do(() =>
            {
                pHost = new FrmKJAMain();
                pHost.Show();
            });
            return pHost;
        }

        /// <summary>
        /// Opens strFile through KJAOpenAcessFileTool with the main window passed as both host
        /// arguments, and confirms the sensor list. It then takes the newest MDI child as the plot
        /// just opened.
        /// </summary>
        private static FrmAcessDataDisp FunOpenPlot(FrmKJAMain pHost, string strFile)
        {
            Ui.Run(() => new KJAOpenAcessFileTool(Data.m_strMine, Data.m_strGroup, pHost, pHost),
                Ui.File(strFile), Ui.Form<FrmAcessSensorList>(f => Ui.Find<Button>(f, "BtnOK").PerformClick()));
            FrmAcessDataDisp pChild = null;
            Ui.Do(() => pChild = pHost.MdiChildren.OfType<FrmAcessDataDisp>().Last());
            return pChild;
        }

        private static Bitmap FunPicture(IKJAChildFormInfo pChild)
        {
            Bitmap pImage = null;
            // Copies the displayed image, so later redraws of the child do not alter the returned
            // bitmap.
            Ui.Do(() => pImage = new Bitmap(pChild.ProFrmToolControl.ProPicDisp.Image));
            return pImage;
        }

        private static void FunMenu(FrmKJAMain pHost, string strName)
        {
            // Finds a second-level menu item by name across all top-level menus and clicks it.
            pHost.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(p => p.DropDownItems.Cast<ToolStripItem>())
                .First(p => p.Name == strName).PerformClick();
        }

        [Fact]
        public void OpenAcessFile_plots_the_sensors_curve_in_an_MDI_child_that_leaves_on_close()
        {
            // Five readings one minute apart, so the plot covers start to start plus 4 minutes.
            double[] values = { 20, 40, 60, 80, 50 };
            DateTime start = Data.m_Start;
            FrmKJAMain pHost = FunHost();
            FrmAcessDataDisp pChild = FunOpenPlot(pHost, Data.FunMakeMdb("P1", "绘图点", start, values));
            Bitmap pImage = FunPicture(pChild);
            for (int i = 0; i < values.Length; i++)
            {
                Assert.True(Data.FunIsOnCurve(pImage, start, start.AddMinutes(4), start.AddMinutes(i), values[i]), "reading " + i);
            }
            // At minute 2 the curve passes through 60, so a point there with value 10 must be off
            // it.
            Assert.False(Data.FunIsOnCurve(pImage, start, start.AddMinutes(4), start.AddMinutes(2), 10));
            //关闭子窗体后主窗体不再有曲线图
            List<string> messages = Ui.Run(() =>
            {
                // With the only plot closed, Print shows a prompt to open an Access file plot
                // first instead of printing.
                pChild.Close();
                FunMenu(pHost, "MnuPrint");
            }, Ui.Message());
            Assert.Equal(new[] { "请先打开Acess文件的曲线图" }, messages);
            Ui.Do(pHost.Close);
        }

        [Fact]
        public void Search_redraws_the_plot_from_the_servers_readings_and_cancel_leaves_it()
        {
            // The file holds flat 10s an hour before the server's alternating 30 and 70 readings
            // for the same sensor, so the two sources can be told apart by value.
            DateTime start = Data.m_Start.AddDays(4);
            DateTime serverStart = start.AddHours(1);
            Data.FunMakeSensor("Q1", "查询点", serverStart, 30, 70, 30, 70, 30);
            FrmKJAMain pHost = FunHost();
            FrmAcessDataDisp pChild = FunOpenPlot(pHost, Data.FunMakeMdb("Q1", "查询点", start, 10, 10, 10, 10, 10));
            DateTime shownMin = DateTime.MinValue, shownMax = DateTime.MinValue;
            DateTime min = serverStart.AddMinutes(-1), max = serverStart.AddMinutes(5);
            Ui.Run(() => FunMenu(pHost, "MnuSearch"), Ui.Form<FrmKJAToolTimeSelector>(f =>
            {
                shownMin = Ui.Find<DateTimePicker>(f, "DTPMinTime").Value;
                shownMax = Ui.Find<DateTimePicker>(f, "DTPMaxTime").Value;
                Ui.Find<DateTimePicker>(f, "DTPMinTime").Value = min;
                Ui.Find<DateTimePicker>(f, "DTPMaxTime").Value = max;
                Ui.Find<Button>(f, "BtnOK").PerformClick();
            }));
            // The selector opens on the range of the plot now shown, which is the file's five
            // minutes.
            Assert.Equal(start, shownMin);
            Assert.Equal(start.AddMinutes(4), shownMax);
            Bitmap pImage = FunPicture(pChild);
            for (int i = 0; i < 5; i++)
            {
                // After OK the plot shows the server's readings in the chosen range: 30 at even
                // minutes and 70 at odd ones.
                Assert.True(Data.FunIsOnCurve(pImage, min, max, serverStart.AddMinutes(i), i % 2 == 0 ? 30 : 70), "reading " + i);
            }
            // The file's value of 10 just before the server readings no longer appears.
            Assert.False(Data.FunIsOnCurve(pImage, min, max, serverStart.AddMinutes(-1), 10));

            Ui.Run(() => FunMenu(pHost, "MnuSearch"), Ui.Form<FrmKJAToolTimeSelector>(f => Ui.Find<Button>(f, "BtnCancel").PerformClick()));
            Bitmap pAfterCancel = FunPicture(pChild);
            // Cancel leaves the picture unchanged. The pixel compared lies 110 px right of the
            // origin, at the height of value 70: 370 - 70 × 310 / 100 = 153.
            Assert.Equal(pImage.GetPixel(60 + 110, 370 - 217), pAfterCancel.GetPixel(60 + 110, 370 - 217));
            Assert.True(Data.FunIsOnCurve(pAfterCancel, min, max, serverStart.AddMinutes(1), 70));

            //子窗体工具控制按时间重画服务器上的曲线
            DateTime min2 = serverStart.AddMinutes(-4), max2 = serverStart.AddMinutes(8);
            // FunDrawLine on the child's tool control redraws the server curve for a new range
            // directly, without the menu or dialog.
            Ui.Do(() => ((KJAChildFormToolControl)pChild.ProFrmToolControl).FunDrawLine(min2, max2));
            Assert.True(Data.FunIsOnCurve(FunPicture(pChild), min2, max2, serverStart.AddMinutes(3), 70));
            Ui.Do(pHost.Close);
        }

        [Fact]
        public void Print_sends_the_plot_to_the_default_printer()
        {
            FrmKJAMain pHost = FunHost();
            FunOpenPlot(pHost, Data.FunMakeMdb("D1", "打印点", Data.m_Start, 50, 60));
            // PDFs already present are recorded so only the file this print creates is picked up.
            string[] before = Directory.Exists(m_strPdfPath) ? Directory.GetFiles(m_strPdfPath, "*.pdf") : new string[0];
            Ui.Run(() => FunMenu(pHost, "MnuPrint"), Ui.Button("OK"));
            Ui.Do(pHost.Close);
            //cups-pdf写完PDF后才能转成图片
            string strPng = Data.FunTempPath("");
            Bitmap pPage = null;
            // Polls every 200 ms for up to 300 tries, about a minute, until a new PDF converts.
            // pdftoppm writes one page at 60 dpi to strPng plus .png.
            for (int i = 0; i < 300 && pPage == null; i++)
            {
                Thread.Sleep(200);
                string strPdf = Directory.Exists(m_strPdfPath) ? Directory.GetFiles(m_strPdfPath, "*.pdf").Except(before).FirstOrDefault() : null;
                if (strPdf != null)
                {
                    Process p = Process.Start(new ProcessStartInfo("pdftoppm", "-png -r 60 -singlefile \"" + strPdf + "\" " + strPng) { UseShellExecute = false, RedirectStandardError = true });
                    p.WaitForExit();
                    pPage = p.ExitCode == 0 ? new Bitmap(strPng + ".png") : null;
                }
            }
            Assert.True(pPage != null, "no PDF in " + m_strPdfPath);
            // The page must be landscape and must carry pixels from the curve's blue pen.
            Assert.True(pPage.Width > pPage.Height, "portrait page");
            Assert.True(Data.FunBluePixels(pPage) > 100, "no curve on the page");
        }

        [Fact]
        public void PrintPreview_shows_the_plot_on_a_landscape_page()
        {
            FrmKJAMain pHost = FunHost();
            FunOpenPlot(pHost, Data.FunMakeMdb("W1", "预览点", Data.m_Start, 50, 60));
            PreviewPageInfo[] pages = null;
            bool isLandscape = false;
            Ui.Run(() => FunMenu(pHost, "MnuPrintView"), Ui.Form<PrintPreviewDialog>(f =>
            {
                //对话框的文档生成的页面
                PreviewPrintController pController = new PreviewPrintController();
                // A PreviewPrintController renders the document's pages to images instead of a
                // printer, so the dialog's document can be inspected directly.
                f.Document.PrintController = pController;
                f.Document.Print();
                pages = pController.GetPreviewPageInfo();
                isLandscape = f.Document.DefaultPageSettings.Landscape;
                f.Close();
            }));
            // Exactly one page is expected, carrying the curve, with landscape set in the
            // document's page settings.
            Assert.Equal(1, pages.Length);
            Assert.True(Data.FunBluePixels(pages[0].Image) > 100, "no curve on the page");
            Assert.True(isLandscape);
            Ui.Do(pHost.Close);
        }

        [Fact]
        public void SaveImage_writes_the_plot_with_its_titles_in_the_chosen_format()
        {
            // Six hours into day 5. The assertion below expects the displayed start to fall in
            // hour 14, which a 12-hour clock would print differently.
            DateTime start = Data.m_Start.AddDays(5).AddHours(6);
            string strAddress = "保存图像的测点";
            // The address also exists on the server, and the first title line must include it.
            Data.FunMakeSensor("V1", strAddress, start);
            FrmKJAMain pHost = FunHost();
            FrmAcessDataDisp pChild = FunOpenPlot(pHost, Data.FunMakeMdb("V1", strAddress, start, 40, 45));
            Bitmap pPlot = FunPicture(pChild);
            Size size = pPlot.Size;
            string strFile = Data.FunTempPath(".png");
            List<string> messages = Ui.Run(() => FunMenu(pHost, "MnuSaveImage"), Ui.File(strFile, 4), Ui.Message());
            Assert.Equal(new[] { "图片已经保存成功" }, messages);
            using (Bitmap pImage = new Bitmap(strFile))
            {
                // The chosen format must come out as PNG at the plot's own size.
                Assert.Equal(ImageFormat.Png.Guid, pImage.RawFormat.Guid);
                Assert.Equal(size, pImage.Size);
                //第一行标题(地点 + 实测数据模拟曲线图)的宽度包括服务器上的地点
                int left = pImage.Width, right = 0;
                for (int y = 10; y < 22; y++)
                {
                    for (int x = 0; x < pImage.Width; x++)
                    {
                        if (pImage.GetPixel(x, y).GetBrightness() < 0.5)
                        {
                            left = Math.Min(left, x);
                            right = Math.Max(right, x);
                        }
                    }
                }
                // Measures in the same 10-point font to bound that width. It must be at least the
                // title without the address plus half the address, and at most the full text plus
                // 10 px.
                using (Graphics g = Graphics.FromImage(new Bitmap(10, 10)))
                {
                    Font pFont = new Font("宋体", 10);
                    float withoutAddress = g.MeasureString(" 实测数据模拟曲线图", pFont).Width;
                    float address = g.MeasureString(strAddress, pFont).Width;
                    Assert.InRange(right - left, withoutAddress + address / 2, withoutAddress + address + 10);
                }
                //第二行标题:下午的开始和结束时间按24小时制
                IKJADrawingTemplate pTemplate = pChild.ProFrmToolControl.ProThisFormTemplateInfo;
                Assert.Equal(14, pTemplate.ProGetDispMinTime.Hour);
                string strTimes = "开始时间:" + pTemplate.ProGetDispMinTime.ToString("yyyy年MM月dd日 HH:mm:ss")
                    + " 结束时间:" + pTemplate.ProGetDispMaxTime.ToString("yyyy年MM月dd日 HH:mm:ss");
                // Draws the expected second line onto the test's own copy of the plot, centred one
                // text height below y = 10. The rows it covers are then compared pixel by pixel
                // with the saved file.
                using (Graphics g = Graphics.FromImage(pPlot))
                {
                    Font pFont = new Font("宋体", 10);
                    SizeF pSize = g.MeasureString(strTimes, pFont);
                    g.DrawString(strTimes, pFont, Brushes.Black, new PointF((pPlot.Width - pSize.Width) / 2, 10 + pSize.Height));
                    for (int y = 10 + (int)pSize.Height; y < 10 + 2 * (int)pSize.Height; y++)
                    {
                        for (int x = 0; x < pImage.Width; x++)
                        {
                            Assert.True(pPlot.GetPixel(x, y).ToArgb() == pImage.GetPixel(x, y).ToArgb(), "second title line differs at " + x + "," + y);
                        }
                    }
                }
            }
            Ui.Do(pHost.Close);
        }
    }

    /// <summary>
    /// Database backup and restore.
    /// </summary>
    public class DBBackupTests
    {
        /// <summary>
        /// Backup paths are formed by plain concatenation with the file name, so this setting must
        /// end with a path separator.
        /// </summary>
        private static readonly string m_strBakPath = ConfigurationManager.AppSettings["KJABakPath"];

        /// <summary>
        /// Starts a backup, types strName into the info dialog, confirms, and returns the resulting
        /// message list.
        /// </summary>
        private static List<string> FunBackup(string strName)
        {
            return Ui.Run(() => new KJADBBackupTool(Data.m_strMine, Data.m_strGroup).FunBackupDB(), Ui.Form<FrmDBBackupInfo>(f =>
            {
                Ui.Find<TextBox>(f, "TxtFileName").Text = strName;
                Ui.Find<Button>(f, "BtnOK").PerformClick();
            }), Ui.Message());
        }

        [Fact]
        public void Backup_writes_the_file_and_its_BakInfo_row()
        {
            string strPreset = null;
            // Closing the dialog without OK only reads the preset name and writes nothing.
            Ui.Run(() => new KJADBBackupTool(Data.m_strMine, Data.m_strGroup).FunBackupDB(),
                Ui.Form<FrmDBBackupInfo>(f => { strPreset = Ui.Find<TextBox>(f, "TxtFileName").Text; f.Close(); }));
            Assert.Equal("Temp.bak", strPreset);
            // A GUID in N format makes every backup name unique, so the already-backed-up check
            // cannot trip.
            string strName = "b" + Guid.NewGuid().ToString("N") + ".bak";
            Assert.Equal(new[] { "备份数据库完成" }, FunBackup(strName));
            Assert.True(new FileInfo(m_strBakPath + strName).Length > 0);
            // Each backup records its file name and folder in KJABak.dbo.BakInfo.
            Assert.Equal(1, Data.Sql("SELECT COUNT(*) FROM KJABak.dbo.BakInfo WHERE FileName='" + strName + "' AND FilePath='" + m_strBakPath + "'"));
        }

        [Fact]
        public void Backup_name_prompts_when_empty_or_already_backed_up()
        {
            string strName = "b" + Guid.NewGuid().ToString("N") + ".bak";
            FunBackup(strName);
            List<string> messages = Ui.Run(() => new KJADBBackupTool(Data.m_strMine, Data.m_strGroup).FunBackupDB(), Ui.Form<FrmDBBackupInfo>(f =>
            {
                TextBox txt = Ui.Find<TextBox>(f, "TxtFileName");
                Button cancel = Ui.Find<Button>(f, "BtnCancel");
                // Prompts come when focus leaves the box. Empty text gives the first message and a
                // name already backed up gives the second. A fresh name gives none, so exactly two
                // messages are expected.
                txt.Focus();
                txt.Text = "";
                cancel.Focus();
                txt.Text = strName;
                cancel.Focus();
                //还没有备份的文件名不提示
                txt.Focus();
                txt.Text = "b" + Guid.NewGuid().ToString("N") + ".bak";
                cancel.Focus();
                cancel.PerformClick();
            }), Ui.Message(), Ui.Message());
            Assert.Equal(2, messages.Count);
            Assert.Equal("请输入备份文件名", messages[0]);
            Assert.StartsWith("该备份已经存在", messages[1]);
        }

        [Fact]
        public void Restore_brings_back_the_data_of_the_backup()
        {
            DateTime start = Data.m_Start.AddDays(6);
            Data.FunMakeSensor("R1", "恢复点", start, 1, 2, 3);
            string strTable = KJAZipClassName.GetFullTableName(EnumTableName.KJA_SENSORVALUE, Data.m_strMine, Data.m_strGroup, "R1");
            string strName = "r" + Guid.NewGuid().ToString("N") + ".bak";
            // The backup holds three readings. The fourth row, inserted after the backup, must be
            // gone once it is restored.
            FunBackup(strName);
            Data.Sql("INSERT INTO " + strTable + " (SensorCode, DataValue, RecTime) VALUES ('R1', 4, '2026-11-08 09:00:00')");
            List<string> listed = null;
            // The restore list shows each backup as its name and folder. The new backup is
            // selected and the confirmation is answered Yes, so the second message reports
            // success.
            List<string> messages = Ui.Run(() => new KJARestoreTool(Data.m_strMine, Data.m_strGroup).FunRestoreDB(), Ui.Form<FrmReStoreDB>(f =>
            {
                ListView lvw = Ui.Find<ListView>(f, "LvwBakInfo");
                listed = lvw.Items.Cast<ListViewItem>().Select(p => p.Text + "|" + p.SubItems[1].Text).ToList();
                lvw.Items.Cast<ListViewItem>().First(p => p.Text == strName).Selected = true;
                Ui.Find<Button>(f, "BtnOK").PerformClick();
            }), Ui.Message(DialogResult.Yes), Ui.Message());
            // Pooled connections opened before the restore are dropped, so the count below runs on
            // a fresh connection.
            SqlConnection.ClearAllPools();
            Assert.Contains(strName + "|" + m_strBakPath, listed);
            Assert.Equal("恢复数据库成功,请重新登陆.", messages[1]);
            Assert.Equal(3, Data.Sql("SELECT COUNT(*) FROM " + strTable));
        }

        [Fact]
        public void Restore_does_nothing_without_a_selection_or_a_yes()
        {
            DateTime start = Data.m_Start.AddDays(7);
            Data.FunMakeSensor("R2", "不恢复点", start, 1, 2);
            string strTable = KJAZipClassName.GetFullTableName(EnumTableName.KJA_SENSORVALUE, Data.m_strMine, Data.m_strGroup, "R2");
            string strName = "n" + Guid.NewGuid().ToString("N") + ".bak";
            FunBackup(strName);
            Data.Sql("INSERT INTO " + strTable + " (SensorCode, DataValue, RecTime) VALUES ('R2', 3, '2026-11-09 08:02:00')");
            // The restore helper selects or deselects strBak, clicks OK and then Cancel, and
            // answers the following prompts with answers in order.
            Func<string, bool, Func<Form, bool>[], List<string>> restore = (strBak, select, answers) => Ui.Run(
                () => new KJARestoreTool(Data.m_strMine, Data.m_strGroup).FunRestoreDB(),
                new[] { Ui.Form<FrmReStoreDB>(f =>
                {
                    ListView lvw = Ui.Find<ListView>(f, "LvwBakInfo");
                    lvw.Items.Cast<ListViewItem>().First(p => p.Text == strBak).Selected = select;
                    Ui.Find<Button>(f, "BtnOK").PerformClick();
                    Ui.Find<Button>(f, "BtnCancel").PerformClick();
                }) }.Concat(answers).ToArray());
            // No selection with Yes, and a selection with No, both end on the general failure
            // message.
            Assert.Equal("恢复数据库失败,请与管理员联系", restore(strName, false, new[] { Ui.Message(DialogResult.Yes), Ui.Message() })[1]);
            Assert.Equal("恢复数据库失败,请与管理员联系", restore(strName, true, new[] { Ui.Message(DialogResult.No), Ui.Message() })[1]);
            //备份文件不存在时恢复失败,数据库回到在线
            string strMissing = "m" + Guid.NewGuid().ToString("N") + ".bak";
            // A BakInfo row whose file was never written makes the restore itself fail: a specific
            // error comes first, then the general one.
            Data.Sql("INSERT INTO KJABak.dbo.BakInfo (FileName, FilePath, BakTime) VALUES ('" + strMissing + "', '" + m_strBakPath + "', GetDate())");
            List<string> messages = restore(strMissing, true, new[] { Ui.Message(DialogResult.Yes), Ui.Message(), Ui.Message() });
            Assert.StartsWith("恢复备份失败:", messages[1]);
            Assert.Equal("恢复数据库失败,请与管理员联系", messages[2]);
            // Pooled connections are dropped before the final count, as after the successful
            // restore.
            SqlConnection.ClearAllPools();
            //备份之后插入的读数还在
            Assert.Equal(3, Data.Sql("SELECT COUNT(*) FROM " + strTable));
        }
    }
}
