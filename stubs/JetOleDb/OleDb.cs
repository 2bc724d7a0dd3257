// Jet OLEDB 替身: stands in for the Microsoft.Jet.OLEDB.4.0 provider, which Mono lacks
// (its System.Data.OleDb throws NotImplementedException). Compiled into KJABaseTool when not
// building on Windows. An "Access file" here is a SQLite database (Mono.Data.Sqlite) named by
// "Data Source=" in the connection string; Jet SQL markers ? and @name bind by position.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        VarChar,
        Date,
        Numeric
    }

    public class OleDbParameter
    {
        public string ParameterName;
        public OleDbType OleDbType;
        public object Value;
    }

    public class OleDbParameterCollection
    {
        internal List<OleDbParameter> m_Items = new List<OleDbParameter>();

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            OleDbParameter p = new OleDbParameter { ParameterName = parameterName, Value = value };
            m_Items.Add(p);
            return p;
        }

        public OleDbParameter Add(string parameterName, OleDbType oleDbType)
        {
            OleDbParameter p = new OleDbParameter { ParameterName = parameterName, OleDbType = oleDbType };
            m_Items.Add(p);
            return p;
        }

        public void Clear()
        {
            m_Items.Clear();
        }

        public OleDbParameter this[string parameterName]
        {
            // A name that is not in the list gives null in this stub, unlike System.Data.OleDb,
            // which throws IndexOutOfRangeException.
            get { return m_Items.Find(p => p.ParameterName == parameterName); }
        }
    }

    public class OleDbConnection : IDisposable
    {
        private string m_FilePath;
        internal SqliteConnection m_Sqlite;

        public OleDbConnection(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                int i = part.IndexOf('=');
                if (i > 0 && part.Substring(0, i).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    m_FilePath = part.Substring(i + 1).Trim();
                }
            }
        }

        public void Open()
        {
            // Here a missing file throws FileNotFoundException and a non-database file throws
            // InvalidOperationException, whereas the Jet provider throws OleDbException for both.
            if (!File.Exists(m_FilePath))
            {
                throw new FileNotFoundException("Could not find file '" + m_FilePath + "'.", m_FilePath);
            }
            m_Sqlite = new SqliteConnection("Data Source=" + m_FilePath);
            m_Sqlite.Open();
            try
            {
                //不是数据库文件时,Jet报告无法识别的数据库格式
                new SqliteCommand("SELECT COUNT(*) FROM sqlite_master", m_Sqlite).ExecuteScalar();
            }
            catch (SqliteException)
            {
                Close();
                throw new InvalidOperationException("Unrecognized database format '" + m_FilePath + "'.");
            }
        }

        public void Close()
        {
            if (m_Sqlite != null)
            {
                m_Sqlite.Dispose();
                m_Sqlite = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }
    }

    public class OleDbCommand
    {
        private OleDbConnection m_Connection;
        public string CommandText;
        public OleDbParameterCollection Parameters = new OleDbParameterCollection();

        internal OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            m_Connection = connection;
        }

        //? 与 @name 标记按位置绑定(引号内的不算)
        private SqliteCommand FunToSqlite()
        {
            StringBuilder sql = new StringBuilder();
            SqliteCommand cmd = new SqliteCommand(m_Connection.m_Sqlite);
            int n = 0;
            bool inQuote = false;
            for (int i = 0; i < CommandText.Length; i++)
            {
                char c = CommandText[i];
                if (c == '\'')
                {
                    inQuote = !inQuote;
                }
                if (!inQuote && (c == '?' || c == '@'))
                {
                    while (c == '@' && i + 1 < CommandText.Length && (char.IsLetterOrDigit(CommandText[i + 1]) || CommandText[i + 1] == '_'))
                    {
                        i++;
                    }
                    object value = Parameters.m_Items[n].Value;
                    if (value is DateTime)
                    {
                        value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    cmd.Parameters.AddWithValue("@p" + n, value ?? DBNull.Value);
                    sql.Append("@p" + n++);
                    continue;
                }
                sql.Append(c);
            }
            cmd.CommandText = sql.ToString();
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            return FunToSqlite().ExecuteNonQuery();
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(FunToSqlite().ExecuteReader());
        }

        internal DataTable FunFill(string tableName)
        {
            DataTable dt = new DataTable(tableName);
            using (SqliteDataReader reader = FunToSqlite().ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                }
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    dt.Rows.Add(values);
                }
            }
            return dt;
        }
    }

    public class OleDbDataReader
    {
        private SqliteDataReader m_Reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            m_Reader = reader;
        }

        public bool Read()
        {
            return m_Reader.Read();
        }

        public object this[string name]
        {
            get { return m_Reader[name]; }
        }
    }

    public class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            // Unlike DbDataAdapter.Fill, this does not open a closed connection. It always adds a
            // new table, so a second fill under the same name throws instead of merging rows into
            // the existing table.
            DataTable dt = SelectCommand.FunFill(srcTable);
            dataSet.Tables.Add(dt);
            return dt.Rows.Count;
        }
    }
}
