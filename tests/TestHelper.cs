/*
 * Test helpers for a WinForms tool running under Mono. Ui runs test code on one background STA
 * thread and answers the modal dialogs it opens by polling the open forms from a timer. Data
 * creates test sensors and their readings in a SQL Server database and in .mdb copies opened
 * through SQLite, reads single values back, and checks rendered curve images for the curve's blue.
 * Data's shared mine tables are created on the first FunMakeSensor call, and a static flag keeps
 * later calls from creating them again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IXVOTEC.TELVOZO.KJASystemInfo;
using Mono.Data.Sqlite;

namespace IXVOTEC.TELVOZO.KJABaseTool.Tests
{
    /// <summary>
    /// Runs every test's UI on one thread and answers the modal dialogs that open, in order, from a
    /// System.Windows.Forms.Timer that looks at Application.OpenForms.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Work items for the UI thread. Run blocks its caller until its own item finishes, so
        /// items from different callers run one after another.
        /// </summary>
        private static readonly BlockingCollection<Action> m_Queue = new BlockingCollection<Action>();
        /// <summary>
        /// The message list of the Run being executed, set at the start of each item so Message
        /// steps, which only receive the form, can record into it.
        /// </summary>
        private static List<string> m_Messages;

        static Ui()
        {
            // One thread drains the queue for the life of the process; STA is needed for WinForms
            // dialogs, and IsBackground lets the process exit while the thread waits.
            Thread pThread = new Thread(() => { foreach (Action a in m_Queue.GetConsumingEnumerable()) a(); });
            pThread.SetApartmentState(ApartmentState.STA);
            pThread.IsBackground = true;
            pThread.Start();
        }

        /// <summary>
        /// Runs start on the UI thread; each step answers the next modal form (returns false when the form is not its own).
        /// Returns the texts of the message boxes answered; fails when a step was not reached.
        /// </summary>
        public static List<string> Run(Action start, params Func<Form, bool>[] steps)
        {
            Exception error = null;
            // Index of the next step to try; it only advances past steps that accepted a form.
            int next = 0;
            List<string> pMessages = new List<string>();
            ManualResetEventSlim done = new ManualResetEventSlim();
            m_Queue.Add(() =>
            {
                m_Messages = pMessages;
                Stopwatch watch = Stopwatch.StartNew();
                // A Forms timer ticks through this thread's message loop, which keeps pumping
                // while a modal dialog opened by start is shown, so polling continues during
                // dialogs.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                HashSet<Form> pDispatched = new HashSet<Form>();
                timer.Tick += (s, e) =>
                {
                    // The topmost visible modal form is taken as the last one in OpenForms. Forms
                    // already handed to a step are skipped, so one form is not dispatched twice
                    // while its step is pending.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                    if (top == null || pDispatched.Contains(top))
                    {
                        return;
                    }
                    // Once a run has lasted 60 seconds, a new modal form is recorded as unanswered
                    // and cancelled instead of going to a step, so a stuck test still ends.
                    if (watch.Elapsed.TotalSeconds > 60)
                    {
                        pMessages.Add("unanswered: " + top.GetType().Name + " " + FunMessageText(top));
                        top.DialogResult = DialogResult.Cancel;
                        return;
                    }
                    //Mono不在Tick中再次触发同一个Timer:步骤在消息循环中执行,其中打开的对话框由后面的步骤回答
                    pDispatched.Add(top);
                    top.BeginInvoke((Action)(() =>
                    {
                        // The step index is claimed before the step runs, so a dialog opened
                        // inside step i goes to step i+1. If the step declines the form, or no
                        // steps remain, the index is returned and the form is retried on a later
                        // tick. For example, with steps Message then File, a file dialog shown
                        // first is declined and retried every 100 ms until the 60-second limit
                        // cancels it.
                        int i = next++;
                        if (i >= steps.Length || !steps[i](top))
                        {
                            next--;
                            pDispatched.Remove(top);
                        }
                    }));
                };
                timer.Start();
                try
                {
                    // Runs synchronously on the UI thread; any dialog it shows blocks here while
                    // the timer answers it.
                    start();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                // The timer is disposed before the caller is released, so it cannot fire during a
                // later run.
                timer.Dispose();
                done.Set();
            });
            done.Wait();
            if (error != null)
            {
                // Errors from start are rethrown on the test thread, with the original as the
                // inner exception.
                throw new Exception("UI thread: " + error.Message, error);
            }
            // Fewer accepted forms than steps is a failure. For example, three steps with two
            // answered forms report "dialog step 2 not reached", followed by the recorded
            // messages.
            if (next < steps.Length)
            {
                throw new Exception("dialog step " + next + " not reached; messages: " + string.Join(" | ", pMessages));
            }
            return pMessages;
        }

        /// <summary>
        /// Runs an action on the UI thread (no dialogs expected).
        /// </summary>
        public static void Do(Action action)
        {
            // With no steps, the check on next passes, and any modal form that opens is only
            // cancelled by the 60-second limit.
            Run(action);
        }

        public static T Find<T>(Control root, string strName) where T : Control
        {
            // Searches every descendant by Name and casts the first match; no match throws on the
            // index, and a wrong type throws on the cast.
            return (T)root.Controls.Find(strName, true)[0];
        }

        /// <summary>
        /// Depth-first: each control is yielded before its own children.
        /// </summary>
        private static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T)
                {
                    yield return (T)c;
                }
                foreach (T child in All<T>(c))
                {
                    yield return child;
                }
            }
        }

        private static string FunMessageText(Form f)
        {
            // Uses the private msgbox_text field when the form has one; otherwise it falls back to
            // the form's caption.
            FieldInfo field = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? f.Text : (string)field.GetValue(f);
        }

        /// <summary>A form of type T: act on it (the action closes it).</summary>
        public static Func<Form, bool> Form<T>(Action<T> act) where T : Form
        {
            return f =>
            {
                // Other form types return false, so Run offers the same form to this step again on
                // a later tick.
                if (!(f is T))
                {
                    return false;
                }
                act((T)f);
                return true;
            };
        }

        /// <summary>Mono's MessageBox: its text is kept, then it is answered.</summary>
        public static Func<Form, bool> Message(DialogResult answer = DialogResult.OK)
        {
            return f =>
            {
                // Matched by runtime type name, so no reference to the form's class is needed.
                if (f.GetType().Name != "MessageBoxForm")
                {
                    return false;
                }
                m_Messages.Add(FunMessageText(f));
                // Setting DialogResult on a modal form closes it and ends its ShowDialog.
                f.DialogResult = answer;
                return true;
            };
        }

        /// <summary>Mono's Open/Save file dialog: the full path (and filter) typed in, then Open/Save.</summary>
        public static Func<Form, bool> File(string strPath, int filterIndex = 0)
        {
            return f =>
            {
                // Only a DialogForm that contains an editable (DropDown) combo box is taken; the
                // path is typed into that box.
                if (f.GetType().Name != "DialogForm" || !All<ComboBox>(f).Any(c => c.DropDownStyle == ComboBoxStyle.DropDown))
                {
                    return false;
                }
                // filterIndex is 1-based, and 0 keeps the current filter. For example, 2 selects
                // item 1 of the first exact-ComboBox drop-down list; derived combo box types are
                // skipped by the type check.
                if (filterIndex > 0)
                {
                    All<ComboBox>(f).First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = filterIndex - 1;
                }
                All<ComboBox>(f).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = strPath;
                // Whichever of Open or Save is present is pressed.
                Click(f, "Open", "Save");
                return true;
            };
        }

        /// <summary>A common dialog (PrintDialog): press the button with this text.</summary>
        public static Func<Form, bool> Button(string strText)
        {
            return f =>
            {
                if (f.GetType().Name != "DialogForm")
                {
                    return false;
                }
                Click(f, strText);
                return true;
            };
        }

        private static void Click(Form f, params string[] texts)
        {
            // The & mnemonic marker is removed so "&Open" matches "Open"; First throws when no
            // button matches.
            All<System.Windows.Forms.Button>(f).First(b => texts.Contains(b.Text.Replace("&", ""))).PerformClick();
        }
    }

    /// <summary>
    /// Test data on the SQL Server stand-in and in Access (.mdb) files.
    /// </summary>
    public static class Data
    {
        public const string m_strMine = "T01";
        public const string m_strGroup = "TG1";
        public static readonly DateTime m_Start = new DateTime(2026, 11, 2, 8, 0, 0);
        private static bool m_IsMineMade;

        public static object Sql(string strSql)
        {
            // Opens a new connection for each call and returns the first column of the first row,
            // or null when there are no rows.
            using (SqlConnection pConn = new SqlConnection(MSRPKJAConnInfo.KJAConnString))
            {
                pConn.Open();
                return new SqlCommand(strSql, pConn).ExecuteScalar();
            }
        }

        /// <summary>
        /// An AirWindCross sensor of the test mine/group, with its data table and one reading a minute from start.
        /// </summary>
        public static void FunMakeSensor(string strCode, string strAddress, DateTime start, params double[] values)
        {
            // With the constants this gives "_T01_TG1", for example sensorinfo_dat_T01_TG1.
            string strSuffix = "_" + m_strMine + "_" + m_strGroup;
            string strTable = KJAZipClassName.GetFullTableName(EnumTableName.KJA_SENSORVALUE, m_strMine, m_strGroup, strCode);
            if (!m_IsMineMade)
            {
                m_IsMineMade = true;
                Sql("CREATE TABLE KJA.dbo.sensorinfo_dat" + strSuffix + " (SensorCode NVARCHAR(50), SensorType INT, Address NVARCHAR(100));"
                    + "CREATE TABLE KJA.dbo.RecentAverageSensorData" + strSuffix + " (SensorCode NVARCHAR(50), RecentDataTable NVARCHAR(200));"
                    + "INSERT INTO KJA.dbo.sensortype (SensorType, SensorTypeChName) VALUES (1, N'风速')");
            }
            // Each sensor gets a definition row, a row naming its value table, and that table
            // itself.
            Sql("INSERT INTO KJA.dbo.sensorinfo_dat" + strSuffix + " VALUES ('" + strCode + "', 1, N'" + strAddress + "');"
                + "INSERT INTO KJA.dbo.RecentAverageSensorData" + strSuffix + " VALUES ('" + strCode + "', '" + strTable + "');"
                + "CREATE TABLE " + strTable + " (SensorCode NVARCHAR(50), DataValue FLOAT, RecTime DATETIME)");
            for (int i = 0; i < values.Length; i++)
            {
                // Reading i is stamped at start plus i minutes; values {3, 4} at 08:00 give
                // 08:00:00 and 08:01:00.
                Sql("INSERT INTO " + strTable + " (SensorCode, DataValue, RecTime) VALUES ('" + strCode + "', " + values[i]
                    + ", '" + start.AddMinutes(i).ToString("yyyy-MM-dd HH:mm:ss") + "')");
            }
        }

        /// <summary>
        /// A copy of KJADataMode.mdb holding one sensor with one reading a minute from start.
        /// </summary>
        public static string FunMakeMdb(string strCode, string strAddress, DateTime start, params double[] values)
        {
            string strPath = FunTempPath(".mdb");
            // A new file copied from the template next to the test binaries, so each test writes
            // its own copy.
            System.IO.File.Copy(AppDomain.CurrentDomain.BaseDirectory + "KJADataMode.mdb", strPath);
            using (SqliteConnection pConn = new SqliteConnection("Data Source=" + strPath))
            {
                pConn.Open();
                // All inserts are joined into one batch and run by a single command.
                string strSql = "INSERT INTO SensorDefine VALUES ('" + strCode + "', '1', '" + strAddress + "');";
                for (int i = 0; i < values.Length; i++)
                {
                    strSql += "INSERT INTO SensorValue VALUES ('" + strCode + "', '" + start.AddMinutes(i).ToString("yyyy-MM-dd HH:mm:ss") + "', " + values[i] + ");";
                }
                new SqliteCommand(strSql, pConn).ExecuteNonQuery();
            }
            return strPath;
        }

        public static object Mdb(string strPath, string strSql)
        {
            using (SqliteConnection pConn = new SqliteConnection("Data Source=" + strPath))
            {
                pConn.Open();
                return new SqliteCommand(strSql, pConn).ExecuteScalar();
            }
        }

        public static string FunTempPath(string strExtension)
        {
            // The "N" GUID format gives 32 hex digits without dashes, making the file name unique
            // for each call.
            return Path.Combine(Path.GetTempPath(), "kja-test-" + Guid.NewGuid().ToString("N") + strExtension);
        }

        /// <summary>
        /// True when the curve (blue) passes by the reading's place in the 751x410 plot of [min, max] and 0..100.
        /// </summary>
        public static bool FunIsOnCurve(Bitmap pImage, DateTime min, DateTime max, DateTime time, double value)
        {
            // The plot spans x from 60 to 720 over [min, max] and y from 370 (value 0) up to 60
            // (value 100). For example, a time halfway through gives x = 60 + 330 = 390, and a
            // value of 50 gives y = 370 - 155 = 215.
            int x = 60 + (int)Math.Round((time - min).TotalSeconds / (max - min).TotalSeconds * 660);
            int y = 370 - (int)Math.Round(value * 310 / 100);
            // A 5x5 square around the point absorbs rounding and line thickness.
            for (int dx = -2; dx <= 2; dx++)
            {
                for (int dy = -2; dy <= 2; dy++)
                {
                    if (FunIsBlue(pImage.GetPixel(x + dx, y + dy)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>The curve's blue.</summary>
        public static bool FunIsBlue(Color c)
        {
            // Strong blue with low red and green; anti-aliased edge pixels may fall outside these
            // bounds.
            return c.B > 180 && c.R < 90 && c.G < 90;
        }

        /// <summary>How many pixels of a page are the curve's blue.</summary>
        public static int FunBluePixels(Image pPage)
        {
            // Copies the page into a Bitmap so GetPixel can be used on any Image, and disposes the
            // copy afterwards.
            using (Bitmap pImage = new Bitmap(pPage))
            {
                int count = 0;
                for (int y = 0; y < pImage.Height; y++)
                {
                    for (int x = 0; x < pImage.Width; x++)
                    {
                        count += FunIsBlue(pImage.GetPixel(x, y)) ? 1 : 0;
                    }
                }
                return count;
            }
        }
    }
}
