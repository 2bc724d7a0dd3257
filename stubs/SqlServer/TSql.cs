// SQL Server 替身: runs the T-SQL this project sends through SQLite (Mono.Data.Sqlite). Each database
// is <data folder>/<name>.db; db.owner.table names are attached per statement; DATETIME values are kept
// as 'yyyy-MM-dd HH:mm:ss' text. CREATE DATABASE, USE, CREATE PROCEDURE, BACKUP/RESTORE DATABASE, sp_who,
// KILL and sp_dboption 'offline' are carried here, as SQLite has none of them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace KJASqlServer
{
    public class TSqlException : Exception
    {
        public TSqlException(string strMessage) : base(strMessage)
        {
        }
    }

    /// <summary>
    /// One statement's outcome: a row set (columns, TDS types, rows) and/or a row count (-1: none).
    /// </summary>
    public class TSqlResult
    {
        public List<string> m_Columns;
        public byte[] m_Types;
        public List<object[]> m_Rows = new List<object[]>();
        public int m_Count = -1;
    }

    public static class TSql
    {
        public static readonly object m_Lock = new object();
        public static string m_DataPath;
        public const byte m_Int = 0x26, m_Float = 0x6D, m_DateTime = 0x6F, m_NVarChar = 0xE7;
        private const string m_DateFormat = "yyyy-MM-dd HH:mm:ss";
        private static readonly Dictionary<string, string> m_Procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> m_Offline = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private const RegexOptions m_Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        private static string FunDBPath(string strDB)
        {
            return Path.Combine(m_DataPath, strDB + ".db");
        }

        /// <summary>
        /// 数据库存在并且在线
        /// </summary>
        private static void FunCheckDB(string strDB)
        {
            FunCheckExists(strDB);
            if (m_Offline.Contains(strDB))
            {
                throw new TSqlException("Database '" + strDB + "' cannot be opened because it is offline.");
            }
        }

        public static void FunUse(Session pSession, string strDB)
        {
            FunCheckDB(strDB);
            pSession.m_DBName = strDB;
        }

        public static string FunGetProcedure(Session pSession, string strProc)
        {
            string strBody;
            if (!m_Procedures.TryGetValue(pSession.m_DBName + "." + strProc, out strBody))
            {
                throw new TSqlException("Could not find stored procedure '" + strProc + "'.");
            }
            return strBody;
        }

        /// <summary>
        /// 按引号外的分号拆分语句并逐条执行
        /// </summary>
        public static List<TSqlResult> FunExecuteBatch(Session pSession, string strBatch, Dictionary<string, object> pParams)
        {
            List<TSqlResult> pResults = new List<TSqlResult>();
            string[] parts = strBatch.Split('\'');
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < parts.Length; i++)
            {
                if (i % 2 == 1)
                {
                    sb.Append('\'').Append(parts[i]).Append('\'');
                    continue;
                }
                // Each piece between semicolons runs as its own statement, while SQL Server
                // compiles the whole batch as one unit.
                string[] pieces = Regex.Replace(parts[i], "--[^\n]*", "").Split(';');
                for (int j = 0; j < pieces.Length; j++)
                {
                    if (j > 0)
                    {
                        FunAddResult(pResults, pSession, sb.ToString(), pParams);
                        sb.Clear();
                    }
                    sb.Append(pieces[j]);
                }
            }
            FunAddResult(pResults, pSession, sb.ToString(), pParams);
            return pResults;
        }

        private static void FunAddResult(List<TSqlResult> pResults, Session pSession, string strSql, Dictionary<string, object> pParams)
        {
            strSql = strSql.Trim();
            if (strSql != "")
            {
                pResults.Add(FunExecute(pSession, strSql, pParams));
            }
        }

        /// <summary>
        /// @参数或'字符串'的值
        /// </summary>
        private static string FunArgValue(string strArg, Dictionary<string, object> pParams)
        {
            strArg = strArg.Trim();
            object value;
            if (strArg.StartsWith("@"))
            {
                if (!pParams.TryGetValue(strArg, out value))
                {
                    throw new TSqlException("Must declare the scalar variable \"" + strArg + "\".");
                }
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return strArg.Trim('\'', 'N');
        }

        private static TSqlResult FunExecute(Session pSession, string strSql, Dictionary<string, object> pParams)
        {
            TSqlResult pResult = new TSqlResult();
            Match m;
            if ((m = Regex.Match(strSql, @"^USE\s+\[?(\w+)\]?$", m_Options)).Success)
            {
                FunUse(pSession, m.Groups[1].Value);
            }
            else if ((m = Regex.Match(strSql, @"^CREATE\s+DATABASE\s+\[?(\w+)\]?$", m_Options)).Success)
            {
                if (File.Exists(FunDBPath(m.Groups[1].Value)))
                {
                    throw new TSqlException("Database '" + m.Groups[1].Value + "' already exists. Choose a different database name.");
                }
                File.WriteAllBytes(FunDBPath(m.Groups[1].Value), new byte[0]);
            }
            else if ((m = Regex.Match(strSql, @"^CREATE\s+PROC(EDURE)?\s+(dbo\.)?(\w+)\b.*?\bAS\s+(.+)$", m_Options)).Success)
            {
                // Redefining a procedure silently replaces the stored body, where SQL Server
                // rejects CREATE PROCEDURE for a name that already exists. Bodies live only in
                // this process's memory.
                m_Procedures[pSession.m_DBName + "." + m.Groups[3].Value] = m.Groups[4].Value;
            }
            else if (Regex.IsMatch(strSql, @"^(EXEC(UTE)?\s+)?sp_who$", m_Options))
            {
                // Lists only the sessions this stub tracks. SQL Server's sp_who also lists its own
                // system processes.
                pResult.m_Columns = new List<string> { "spid", "ecid", "status", "loginame", "hostname", "blk", "dbname", "cmd", "request_id" };
                pResult.m_Types = new byte[] { m_Int, m_Int, m_NVarChar, m_NVarChar, m_NVarChar, m_NVarChar, m_NVarChar, m_NVarChar, m_Int };
                foreach (Session s in Session.m_Sessions.Values)
                {
                    pResult.m_Rows.Add(new object[] { s.m_Spid, 0, s == pSession ? "runnable" : "sleeping", s.m_LoginName, s.m_HostName,
                        "0", s.m_DBName, s == pSession ? "SELECT" : "AWAITING COMMAND", 0 });
                }
                pResult.m_Count = pResult.m_Rows.Count;
            }
            else if ((m = Regex.Match(strSql, @"^KILL\s+(\d+)$", m_Options)).Success)
            {
                int spid = int.Parse(m.Groups[1].Value);
                Session pTarget;
                if (spid == pSession.m_Spid)
                {
                    throw new TSqlException("Cannot use KILL to kill your own process.");
                }
                if (!Session.m_Sessions.TryGetValue(spid, out pTarget))
                {
                    throw new TSqlException("Process ID " + spid + " is not an active process ID.");
                }
                pTarget.Kill();
                Session.m_Sessions.Remove(spid);
            }
            else if ((m = Regex.Match(strSql, @"^EXEC(UTE)?\s+sp_dboption\s+([^,]+),\s*'offline'\s*,\s*'(TRUE|FALSE)'$", m_Options)).Success)
            {
                string strDB = FunArgValue(m.Groups[2].Value, pParams);
                FunCheckExists(strDB);
                if (m.Groups[3].Value.ToUpper() == "TRUE")
                {
                    // The offline flag is held in memory only and is lost when the process ends,
                    // while SQL Server keeps a database's offline state across restarts.
                    m_Offline.Add(strDB);
                }
                else
                {
                    m_Offline.Remove(strDB);
                }
            }
            else if ((m = Regex.Match(strSql, @"^BACKUP\s+DATABASE\s+\[?(\w+)\]?\s+TO\s+DISK\s*=\s*(.+)$", m_Options)).Success)
            {
                FunCheckDB(m.Groups[1].Value);
                // A plain file copy that overwrites the target. SQL Server BACKUP writes its own
                // backup format and by default appends a new backup set to an existing file.
                FunCopy(FunDBPath(m.Groups[1].Value), FunArgValue(m.Groups[2].Value, pParams));
            }
            else if ((m = Regex.Match(strSql, @"^RESTORE\s+DATABASE\s+\[?(\w+)\]?\s+FROM\s+DISK\s*=\s*(.+?)(\s+WITH\s+REPLACE)?$", m_Options)).Success)
            {
                // The database must already exist here, whereas SQL Server RESTORE can create it.
                // The WITH REPLACE clause is matched but has no effect, since the file is
                // overwritten either way.
                FunCheckExists(m.Groups[1].Value);
                FunCopy(FunArgValue(m.Groups[2].Value, pParams), FunDBPath(m.Groups[1].Value));
            }
            else
            {
                return FunSqlite(pSession, strSql, pParams);
            }
            return pResult;
        }

        private static void FunCheckExists(string strDB)
        {
            if (!File.Exists(FunDBPath(strDB)))
            {
                throw new TSqlException("Database '" + strDB + "' does not exist. Make sure that the name is entered correctly.");
            }
        }

        private static void FunCopy(string strFrom, string strTo)
        {
            try
            {
                File.Copy(strFrom, strTo, true);
            }
            catch (Exception ex)
            {
                throw new TSqlException("Cannot open backup device '" + strTo + "'. " + ex.Message);
            }
        }

        /// <summary>
        /// 其余语句交给SQLite:db.owner.table改为附加的数据库,GetDate()改为当前时间
        /// </summary>
        private static TSqlResult FunSqlite(Session pSession, string strSql, Dictionary<string, object> pParams)
        {
            FunCheckDB(pSession.m_DBName);
            List<string> pAttach = new List<string>();
            string[] parts = strSql.Split('\'');
            for (int i = 0; i < parts.Length; i += 2)
            {
                parts[i] = Regex.Replace(parts[i], @"\b(\w+)\.(\w*)\.(\w+)\b", delegate (Match m)
                {
                    string strDB = m.Groups[1].Value;
                    if (strDB.Equals(pSession.m_DBName, StringComparison.OrdinalIgnoreCase))
                    {
                        return "main." + m.Groups[3].Value;
                    }
                    FunCheckDB(strDB);
                    if (!pAttach.Contains(strDB))
                    {
                        pAttach.Add(strDB);
                    }
                    return strDB + "." + m.Groups[3].Value;
                });
                parts[i] = Regex.Replace(parts[i], @"\bN$", "");   //N'...'
                // Gives text to the whole second, while SQL Server GETDATE() returns a datetime
                // with fractions of a second.
                parts[i] = Regex.Replace(parts[i], @"\bGetDate\(\)", "strftime('%Y-%m-%d %H:%M:%S','now','localtime')", RegexOptions.IgnoreCase);
            }
            strSql = string.Join("'", parts);
            TSqlResult pResult = new TSqlResult();
            using (SqliteConnection pConn = new SqliteConnection("Data Source=" + FunDBPath(pSession.m_DBName)))
            {
                pConn.Open();
                foreach (string strDB in pAttach)
                {
                    new SqliteCommand("ATTACH DATABASE '" + FunDBPath(strDB).Replace("'", "''") + "' AS " + strDB, pConn).ExecuteNonQuery();
                }
                SqliteCommand pCmd = new SqliteCommand(strSql, pConn);
                Dictionary<string, string> pDateColumns = FunGetInsertDateColumns(pConn, strSql);
                foreach (Match m in Regex.Matches(strSql, @"@\w+"))
                {
                    object value;
                    if (pCmd.Parameters.Contains(m.Value) || !pParams.TryGetValue(m.Value, out value))
                    {
                        continue;
                    }
                    if (value is string && pDateColumns.ContainsKey(m.Value))
                    {
                        //字符串插入DATETIME列时按SQL Server的方式(月/日/年)转换
                        DateTime dt;
                        if (!DateTime.TryParse((string)value, new CultureInfo("en-US"), DateTimeStyles.None, out dt))
                        {
                            throw new TSqlException("Conversion failed when converting date and/or time from character string.");
                        }
                        value = dt;
                    }
                    if (value is DateTime)
                    {
                        value = ((DateTime)value).ToString(m_DateFormat);
                    }
                    pCmd.Parameters.AddWithValue(m.Value, value ?? DBNull.Value);
                }
                try
                {
                    using (SqliteDataReader reader = pCmd.ExecuteReader())
                    {
                        if (reader.FieldCount == 0)
                        {
                            pResult.m_Count = reader.RecordsAffected;
                            return pResult;
                        }
                        pResult.m_Columns = new List<string>();
                        pResult.m_Types = new byte[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            pResult.m_Columns.Add(reader.GetName(i));
                        }
                        while (reader.Read())
                        {
                            object[] values = new object[reader.FieldCount];
                            for (int i = 0; i < values.Length; i++)
                            {
                                values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                                if (pResult.m_Types[i] == 0 && values[i] != null)
                                {
                                    pResult.m_Types[i] = FunTdsType(reader.GetDataTypeName(i), values[i]);
                                }
                            }
                            pResult.m_Rows.Add(values);
                        }
                        for (int i = 0; i < pResult.m_Types.Length; i++)
                        {
                            if (pResult.m_Types[i] == 0)
                            {
                                pResult.m_Types[i] = FunTdsType(reader.GetDataTypeName(i), null);
                            }
                        }
                        foreach (object[] values in pResult.m_Rows)
                        {
                            for (int i = 0; i < values.Length; i++)
                            {
                                values[i] = FunConvert(values[i], pResult.m_Types[i]);
                            }
                        }
                        pResult.m_Count = pResult.m_Rows.Count;
                    }
                }
                catch (SqliteException ex)
                {
                    throw new TSqlException(ex.Message.Replace(Environment.NewLine, " "));
                }
            }
            return pResult;
        }

        /// <summary>
        /// INSERT INTO t (列) VALUES (@参数): 插入到DATETIME列的参数
        /// </summary>
        private static Dictionary<string, string> FunGetInsertDateColumns(SqliteConnection pConn, string strSql)
        {
            Dictionary<string, string> pDateParams = new Dictionary<string, string>();
            Match m = Regex.Match(strSql, @"^INSERT\s+INTO\s+(?:(\w+)\.)?(\w+)\s*\(([^)]*)\)\s*VALUES\s*\(([^)]*)\)$", m_Options);
            if (!m.Success)
            {
                return pDateParams;
            }
            HashSet<string> pDateColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            string strSchema = m.Groups[1].Success ? m.Groups[1].Value : "main";
            using (SqliteDataReader reader = new SqliteCommand("PRAGMA " + strSchema + ".table_info(" + m.Groups[2].Value + ")", pConn).ExecuteReader())
            {
                while (reader.Read())
                {
                    if (Convert.ToString(reader["type"]).ToUpper().Contains("DATE"))
                    {
                        pDateColumns.Add(Convert.ToString(reader["name"]));
                    }
                }
            }
            string[] columns = m.Groups[3].Value.Split(',');
            string[] values = m.Groups[4].Value.Split(',');
            for (int i = 0; i < columns.Length && i < values.Length; i++)
            {
                if (pDateColumns.Contains(columns[i].Trim()) && values[i].Trim().StartsWith("@"))
                {
                    pDateParams[values[i].Trim()] = columns[i].Trim();
                }
            }
            return pDateParams;
        }

        /// <summary>
        /// 结果列的类型:按声明类型,否则按值的类型
        /// </summary>
        private static byte FunTdsType(string strDeclType, object value)
        {
            strDeclType = (strDeclType ?? "").ToUpper();
            if (strDeclType == "" && value != null)
            {
                strDeclType = value is long || value is int ? "INT" : value is double ? "FLOAT" : "";
            }
            if (strDeclType.Contains("INT"))
            {
                return m_Int;
            }
            if (strDeclType.Contains("FLOAT") || strDeclType.Contains("REAL") || strDeclType.Contains("DOUBLE"))
            {
                return m_Float;
            }
            if (strDeclType.Contains("DATE"))
            {
                return m_DateTime;
            }
            return m_NVarChar;
        }

        private static object FunConvert(object value, byte type)
        {
            if (value == null)
            {
                return null;
            }
            switch (type)
            {
                case m_Int:
                    return Convert.ToInt32(value);
                case m_Float:
                    return Convert.ToDouble(value);
                case m_DateTime:
                    return value is DateTime ? value : DateTime.Parse(Convert.ToString(value), CultureInfo.InvariantCulture);
                default:
                    return value is DateTime ? ((DateTime)value).ToString(m_DateFormat) : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
