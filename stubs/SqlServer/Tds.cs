// SQL Server 替身: a small stand-in for SQL Server, for this project only. It speaks the part of
// TDS 7.4 that Mono's System.Data.SqlClient uses (PRELOGIN without encryption, LOGIN7, SQL batches,
// RPC) on 127.0.0.1 and keeps each database as a SQLite file (see TSql.cs).
// Start: mono KJASqlServer.exe <data folder> <port> [script.sql ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace KJASqlServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TSql.m_DataPath = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(TSql.m_DataPath);
            File.AppendAllText(Path.Combine(TSql.m_DataPath, "master.db"), "");
            Session pScript = new Session(null);
            for (int i = 2; i < args.Length; i++)
            {
                //脚本按GO行分批执行
                foreach (string strBatch in System.Text.RegularExpressions.Regex.Split(File.ReadAllText(args[i]), @"^\s*GO\s*$",
                    System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    try
                    {
                        TSql.FunExecuteBatch(pScript, strBatch, new Dictionary<string, object>());
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(args[i] + ": " + ex.Message);
                    }
                }
            }
            TcpListener pListener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
            pListener.Start();
            Console.WriteLine("KJASqlServer listening on 127.0.0.1:" + args[1]);
            while (true)
            {
                Session pSession = new Session(pListener.AcceptTcpClient());
                new Thread(pSession.Run) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>
    /// One client connection: its spid, its current database, and the TDS conversation.
    /// </summary>
    public class Session
    {
        public static readonly Dictionary<int, Session> m_Sessions = new Dictionary<int, Session>();
        private static int m_NextSpid = 51;
        private const int m_PacketSize = 4096;

        public int m_Spid;
        public string m_DBName = "master";
        public string m_LoginName = "";
        public string m_HostName = "";
        private TcpClient m_Client;
        private Stream m_Stream;
        private byte m_PacketID;

        public Session(TcpClient pClient)
        {
            m_Client = pClient;
            lock (TSql.m_Lock)
            {
                m_Spid = pClient == null ? 0 : m_NextSpid++;
            }
        }

        public void Kill()
        {
            m_Client.Close();
        }

        public void Run()
        {
            try
            {
                m_Stream = m_Client.GetStream();
                byte type;
                byte[] data;
                while (FunReadMessage(out type, out data))
                {
                    MemoryStream ms = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(ms);
                    switch (type)
                    {
                        case 0x12: FunPreLogin(w); break;
                        case 0x10:
                            if (!FunLogin(w, data))
                            {
                                FunSend(ms.ToArray());
                                return;
                            }
                            break;
                        case 0x01: FunBatch(w, data); break;
                        case 0x03: FunRpc(w, data); break;
                        // An attention is answered with a DONE carrying the attention flag but
                        // cancels nothing, because each batch has already run to its end, unlike
                        // SQL Server, which stops the running request.
                        case 0x06: FunDone(w, 0xFD, 0x20, 0, 0); break;
                        default: throw new InvalidDataException("TDS packet type " + type);
                    }
                    FunSend(ms.ToArray());
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is ObjectDisposedException))
                {
                    Console.Error.WriteLine("spid " + m_Spid + ": " + ex);
                }
            }
            finally
            {
                lock (TSql.m_Lock)
                {
                    m_Sessions.Remove(m_Spid);
                }
                m_Client.Close();
            }
        }

        #region 包的读写
        private bool FunReadMessage(out byte type, out byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!FunReadFull(header, 8))
                {
                    data = null;
                    return false;
                }
                type = header[0];
                byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!FunReadFull(body, body.Length))
                {
                    data = null;
                    return false;
                }
                ms.Write(body, 0, body.Length);
            } while ((header[1] & 0x01) == 0);
            data = ms.ToArray();
            return true;
        }

        private bool FunReadFull(byte[] buf, int count)
        {
            int n = 0;
            while (n < count)
            {
                int r = m_Stream.Read(buf, n, count - n);
                if (r <= 0)
                {
                    return false;
                }
                n += r;
            }
            return true;
        }

        private void FunSend(byte[] data)
        {
            int offset = 0;
            do
            {
                int len = Math.Min(m_PacketSize - 8, data.Length - offset);
                bool last = offset + len >= data.Length;
                byte[] packet = new byte[len + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((len + 8) >> 8);
                packet[3] = (byte)(len + 8);
                packet[4] = (byte)(m_Spid >> 8);
                packet[5] = (byte)m_Spid;
                packet[6] = ++m_PacketID;
                Buffer.BlockCopy(data, offset, packet, 8, len);
                m_Stream.Write(packet, 0, packet.Length);
                offset += len;
            } while (offset < data.Length);
        }
        #endregion

        #region 登录
        private void FunPreLogin(BinaryWriter w)
        {
            //VERSION 13.0, ENCRYPTION=NOT_SUP, INSTOPT, THREADID, MARS=off
            byte[][] options = { new byte[] { 13, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            // ENCRYPTION is always answered as not supported, so the client never negotiates TLS
            // in this stub, unlike SQL Server, which can offer or require encryption at prelogin.
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Write((byte)i);
                FunWriteBE(w, offset);
                FunWriteBE(w, options[i].Length);
                offset += options[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] option in options)
            {
                w.Write(option);
            }
        }

        private static void FunWriteBE(BinaryWriter w, int value)
        {
            w.Write((byte)(value >> 8));
            w.Write((byte)value);
        }

        private static string FunLoginString(byte[] data, int pos)
        {
            return Encoding.Unicode.GetString(data, BitConverter.ToUInt16(data, pos), BitConverter.ToUInt16(data, pos + 2) * 2);
        }

        private bool FunLogin(BinaryWriter w, byte[] data)
        {
            // Only host, login and database are read from LOGIN7, and any user name and password
            // is accepted here, whereas SQL Server authenticates the login and rejects bad
            // credentials.
            m_HostName = FunLoginString(data, 36);
            m_LoginName = FunLoginString(data, 40);
            string strDB = FunLoginString(data, 68);
            try
            {
                lock (TSql.m_Lock)
                {
                    TSql.FunUse(this, strDB == "" ? "master" : strDB);
                    m_Sessions[m_Spid] = this;
                }
            }
            catch (TSqlException ex)
            {
                FunError(w, 4060, "Cannot open database \"" + strDB + "\" requested by the login. " + ex.Message + " The login failed.", 11);
                FunDone(w, 0xFD, 0x02, 0, 0);
                return false;
            }
            FunEnvChange(w, 1, m_DBName, "master");
            //collation SQL_Latin1_General_CP1_CI_AS
            byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + collation.Length));
            w.Write((byte)7);
            w.Write((byte)collation.Length);
            w.Write(collation);
            w.Write((byte)0);
            // The packet size is always 4096 in this stub, whatever the client asked for in
            // LOGIN7, while SQL Server takes the client's requested size within its limits.
            FunEnvChange(w, 4, m_PacketSize.ToString(), m_PacketSize.ToString());
            //LOGINACK TDS 7.4
            string strProg = "KJASqlServer";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + strProg.Length * 2 + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            FunBVarChar(w, strProg);
            w.Write(new byte[] { 13, 0, 0, 0 });
            FunDone(w, 0xFD, 0, 0, 0);
            return true;
        }

        private static void FunEnvChange(BinaryWriter w, byte type, string strNew, string strOld)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + (strNew.Length + strOld.Length) * 2));
            w.Write(type);
            FunBVarChar(w, strNew);
            FunBVarChar(w, strOld);
        }
        #endregion

        #region 请求
        private void FunBatch(BinaryWriter w, byte[] data)
        {
            int pos = BitConverter.ToInt32(data, 0);   //ALL_HEADERS
            string strSql = Encoding.Unicode.GetString(data, pos, data.Length - pos);
            FunRespond(w, strSql, new Dictionary<string, object>(), null);
        }

        private void FunRpc(BinaryWriter w, byte[] data)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(data));
            r.ReadBytes(r.ReadInt32() - 4);   //ALL_HEADERS
            int nameLen = r.ReadUInt16();
            // Of the numbered procedures only ProcID 10 is recognised as sp_executesql and every
            // other ProcID becomes "?", whereas SQL Server also serves the others, such as
            // sp_prepare and sp_execute.
            string strProc = nameLen == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?") : Encoding.Unicode.GetString(r.ReadBytes(nameLen * 2));
            r.ReadUInt16();   //option flags
            List<KeyValuePair<string, object>> pParams = new List<KeyValuePair<string, object>>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string strName = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                r.ReadByte();   //status flags
                pParams.Add(new KeyValuePair<string, object>(strName.StartsWith("@") ? strName : "@" + strName, FunReadValue(r)));
            }
            Dictionary<string, object> pValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            string strSql;
            if (strProc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                //@stmt, @params, 然后是参数值
                strSql = (string)pParams[0].Value;
                pParams.RemoveRange(0, Math.Min(2, pParams.Count));
            }
            else
            {
                strSql = null;
            }
            foreach (KeyValuePair<string, object> p in pParams)
            {
                pValues[p.Key] = p.Value;
            }
            FunRespond(w, strSql, pValues, strProc);
        }

        private static object FunReadValue(BinaryReader r)
        {
            // Only these six parameter types are read here and any other type throws, while SQL
            // Server accepts every TDS data type in RPC parameters.
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26:   //INTN
                case 0x68:   //BITN
                case 0x6D:   //FLTN
                case 0x6F:   //DATETIMEN
                    {
                        r.ReadByte();
                        int len = r.ReadByte();
                        if (len == 0)
                        {
                            return null;
                        }
                        byte[] b = r.ReadBytes(len);
                        if (type == 0x6D)
                        {
                            return len == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                        }
                        if (type == 0x6F)
                        {
                            return len == 4
                                ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
                                : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
                        }
                        long value = 0;
                        for (int i = len - 1; i >= 0; i--)
                        {
                            value = (value << 8) | b[i];
                        }
                        return len == 1 ? value : len == 2 ? (short)value : len == 4 ? (int)value : value;
                    }
                case 0xE7:   //NVARCHAR
                case 0xA7:   //VARCHAR
                    {
                        r.ReadUInt16();
                        r.ReadBytes(5);   //collation
                        int len = r.ReadUInt16();
                        if (len == 0xFFFF)
                        {
                            return null;
                        }
                        byte[] b = r.ReadBytes(len);
                        return type == 0xE7 ? Encoding.Unicode.GetString(b) : Encoding.GetEncoding(1252).GetString(b);
                    }
                default:
                    throw new InvalidDataException("TDS parameter type 0x" + type.ToString("X2"));
            }
        }

        private void FunRespond(BinaryWriter w, string strSql, Dictionary<string, object> pParams, string strProc)
        {
            bool isRpc = strProc != null;
            byte doneToken = isRpc ? (byte)0xFF : (byte)0xFD;
            try
            {
                List<TSqlResult> pResults;
                // One global lock runs the SQL of all sessions one at a time, whereas SQL Server
                // executes sessions concurrently.
                lock (TSql.m_Lock)
                {
                    if (strSql == null)
                    {
                        strSql = TSql.FunGetProcedure(this, strProc);
                    }
                    pResults = TSql.FunExecuteBatch(this, strSql, pParams);
                }
                for (int i = 0; i < pResults.Count; i++)
                {
                    TSqlResult pResult = pResults[i];
                    if (pResult.m_Columns != null)
                    {
                        FunWriteRowSet(w, pResult);
                    }
                    bool more = isRpc || i < pResults.Count - 1;
                    FunDone(w, doneToken, (more ? 0x01 : 0) | (pResult.m_Count >= 0 ? 0x10 : 0),
                        pResult.m_Columns != null ? 0xC1 : 0, Math.Max(0, pResult.m_Count));
                }
                if (pResults.Count == 0 && !isRpc)
                {
                    FunDone(w, 0xFD, 0, 0, 0);
                }
                if (isRpc)
                {
                    w.Write((byte)0x79);   //RETURNSTATUS
                    // The return status is always 0 in this stub, while SQL Server sends the value
                    // the procedure returned.
                    w.Write(0);
                    FunDone(w, 0xFE, 0, 0, 0);
                }
            }
            catch (TSqlException ex)
            {
                // Every failure is reported as error 50000 with severity 16 here, while SQL Server
                // sends the specific error number, state and severity of each error.
                FunError(w, 50000, ex.Message, 16);
                FunDone(w, isRpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
            }
        }
        #endregion

        #region 结果
        private static void FunBVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        private static void FunDone(BinaryWriter w, byte token, int status, int curCmd, long count)
        {
            w.Write(token);
            w.Write((ushort)status);
            w.Write((ushort)curCmd);
            w.Write(count);
        }

        private static void FunError(BinaryWriter w, int number, string strMessage, byte severity)
        {
            if (strMessage.Length > 2000)
            {
                strMessage = strMessage.Substring(0, 2000);
            }
            string strServer = "KJASqlServer";
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + strMessage.Length * 2 + 1 + strServer.Length * 2 + 1 + 4));
            w.Write(number);
            w.Write((byte)1);
            w.Write(severity);
            w.Write((ushort)strMessage.Length);
            w.Write(Encoding.Unicode.GetBytes(strMessage));
            FunBVarChar(w, strServer);
            w.Write((byte)0);
            w.Write(1);
        }

        private static readonly DateTime m_BaseDate = new DateTime(1900, 1, 1);

        private static void FunWriteRowSet(BinaryWriter w, TSqlResult pResult)
        {
            w.Write((byte)0x81);   //COLMETADATA
            w.Write((ushort)pResult.m_Columns.Count);
            for (int i = 0; i < pResult.m_Columns.Count; i++)
            {
                w.Write(0);
                // Every column is described as nullable, and every nvarchar column as 8000 bytes
                // with one fixed collation, whereas SQL Server reports each column's declared
                // type, length, nullability and collation.
                w.Write((ushort)0x0001);   //nullable
                w.Write(pResult.m_Types[i]);
                if (pResult.m_Types[i] == TSql.m_NVarChar)
                {
                    w.Write((ushort)8000);
                    w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                }
                else
                {
                    w.Write((byte)(pResult.m_Types[i] == TSql.m_Int ? 4 : 8));
                }
                FunBVarChar(w, pResult.m_Columns[i]);
            }
            foreach (object[] pRow in pResult.m_Rows)
            {
                w.Write((byte)0xD1);   //ROW
                for (int i = 0; i < pRow.Length; i++)
                {
                    object value = pRow[i];
                    byte type = pResult.m_Types[i];
                    if (type == TSql.m_NVarChar)
                    {
                        if (value == null)
                        {
                            w.Write((ushort)0xFFFF);
                            continue;
                        }
                        byte[] b = Encoding.Unicode.GetBytes((string)value);
                        w.Write((ushort)b.Length);
                        w.Write(b);
                    }
                    else if (value == null)
                    {
                        w.Write((byte)0);
                    }
                    else if (type == TSql.m_Int)
                    {
                        w.Write((byte)4);
                        w.Write((int)value);
                    }
                    else if (type == TSql.m_Float)
                    {
                        w.Write((byte)8);
                        w.Write((double)value);
                    }
                    else
                    {
                        TimeSpan span = (DateTime)value - m_BaseDate;
                        w.Write((byte)8);
                        w.Write(span.Days);
                        w.Write((uint)Math.Round((span - TimeSpan.FromDays(span.Days)).TotalMilliseconds * 0.3));
                    }
                }
            }
        }
        #endregion
    }
}
