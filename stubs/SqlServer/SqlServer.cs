// Stand-in for SQL Server, for running and testing SqlServerHelp on a machine without one. It
// speaks the part of TDS 7.4 that Mono's System.Data.SqlClient uses (PRELOGIN without TLS,
// LOGIN7, SQL batches, RPC sp_executesql with NVARCHAR parameters) and hands the SQL to SQLite
// through Mono.Data.Sqlite, which does the real work.
// Usage: mono SqlServer.exe <port> <sqlite file> <schema file>
// The database file is created from the schema when it does not exist.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

public static class SqlServerStandIn
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static SqliteConnection db;

    public static void Main(string[] args)
    {
        bool create = !File.Exists(args[1]);
        SqliteFunction.RegisterFunction(typeof(TsqlAdd));
        db = new SqliteConnection("Data Source=" + args[1]);
        db.Open();
        if (create)
            using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(args[2]), db)) cmd.ExecuteNonQuery();
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + args[0] + ", database " + args[1]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            // Each client gets its own background thread, but every session works on the one
            // shared SQLite connection.
            new Thread(() => new Session(client.GetStream()).Run()) { IsBackground = true }.Start();
        }
    }

    /// <summary>One client connection: TDS messages in, token streams out.</summary>
    class Session
    {
        readonly Stream stream;
        int packetSize = 4096;

        public Session(Stream stream) { this.stream = stream; }

        public void Run()
        {
            try
            {
                byte type;
                byte[] msg;
                while ((msg = Read(out type)) != null)
                {
                    MemoryStream output = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(output);
                    int negotiated = packetSize;
                    switch (type)
                    {
                        case 0x12: // PRELOGIN: version, encryption NOT_SUP, instance ok, no MARS
                            w.Write(new byte[] { 0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF,
                                11, 0, 0, 0, 0, 0, 0x02, 0x00, 0x00 });
                            break;
                        // The user name and password in LOGIN7 are never read, so any login is
                        // accepted. SQL Server checks them and answers a wrong one with a login
                        // error.
                        case 0x10: // LOGIN7
                            negotiated = BitConverter.ToInt32(msg, 8);
                            string database = Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, 68), BitConverter.ToUInt16(msg, 70) * 2);
                            Token(w, 0xE3, b => { b.Write((byte)1); BVarChar(b, database); BVarChar(b, ""); });
                            Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)5); b.Write(Collation); b.Write((byte)0); });
                            Token(w, 0xE3, b => { b.Write((byte)4); BVarChar(b, negotiated.ToString()); BVarChar(b, packetSize.ToString()); });
                            Token(w, 0xAD, b => { b.Write((byte)1); b.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(b, "SQL Server stand-in"); b.Write(new byte[] { 11, 0, 0, 0 }); });
                            Done(w, 0, 0, 0);
                            break;
                        case 0x01: // SQL batch: ALL_HEADERS, then the text
                            int start = BitConverter.ToInt32(msg, 0);
                            Execute(w, Encoding.Unicode.GetString(msg, start, msg.Length - start), new List<KeyValuePair<string, object>>());
                            break;
                        case 0x03:
                            Rpc(w, msg);
                            break;
                        case 0x06: // attention: the request has already been answered
                            Done(w, 0x20, 0, 0);
                            break;
                        default:
                            // SQL Server handles more TDS message types than these. Here any other
                            // type gets an error token in reply.
                            Error(w, "TDS message type " + type + " is not supported by the stand-in");
                            break;
                    }
                    Send(output.ToArray());
                    packetSize = negotiated;
                }
            }
            catch (IOException) { }
            finally { stream.Dispose(); }
        }

        /// <summary>Reads one message, joining its packets; null when the client has gone.</summary>
        byte[] Read(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                if (!ReadFull(header)) { type = 0; return null; }
                type = header[0];
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFull(body)) return null;
                message.Write(body, 0, body.Length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        bool ReadFull(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
            return true;
        }

        /// <summary>Sends a tabular result, split into packets of the negotiated size.</summary>
        void Send(byte[] payload)
        {
            int max = packetSize - 8;
            byte id = 1;
            int offset = 0;
            do
            {
                int n = Math.Min(max, payload.Length - offset);
                bool last = offset + n == payload.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 }, 0, 8);
                stream.Write(payload, offset, n);
                offset += n;
            } while (offset < payload.Length);
        }
    }

    /// <summary>RPC sp_executesql: the statement, the parameter list, then the named values.</summary>
    static void Rpc(BinaryWriter w, byte[] msg)
    {
        try
        {
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            int pos = BitConverter.ToInt32(msg, 0);
            ushort nameLength = BitConverter.ToUInt16(msg, pos);
            string proc = nameLength == 0xFFFF ? (BitConverter.ToUInt16(msg, pos + 2) == 10 ? "sp_executesql" : "")
                : Encoding.Unicode.GetString(msg, pos + 2, nameLength * 2);
            pos += (nameLength == 0xFFFF ? 4 : 2 + nameLength * 2) + 2;
            // Only sp_executesql is run. SQL Server can call any stored procedure by RPC, but here
            // any other name ends in the error token below.
            if (proc != "sp_executesql") throw new NotSupportedException("procedure " + proc + " is not supported by the stand-in");
            while (pos < msg.Length)
            {
                string name = Encoding.Unicode.GetString(msg, pos + 1, msg[pos] * 2);
                pos += 1 + msg[pos] * 2 + 1;
                object value;
                if (msg[pos] == 0x63) // NTEXT, which the client sends for a long statement
                {
                    pos += 10;
                    value = ReadText(msg, ref pos, 4);
                }
                else if (msg[pos] == 0xE7) // NVARCHAR, or NVARCHAR(MAX) sent in chunks
                {
                    bool max = BitConverter.ToUInt16(msg, pos + 1) == 0xFFFF;
                    pos += 8;
                    value = max ? ReadPlp(msg, ref pos) : ReadText(msg, ref pos, 2);
                }
                else throw new NotSupportedException("parameter type " + msg[pos] + " is not supported by the stand-in");
                values.Add(new KeyValuePair<string, object>(name, value));
            }
            Execute(w, (string)values[0].Value, values.Skip(2).ToList());
        }
        catch (Exception e)
        {
            Error(w, e.Message);
        }
    }

    /// <summary>A value behind a length of two or four bytes, all ones for NULL.</summary>
    static object ReadText(byte[] msg, ref int pos, int width)
    {
        long length = width == 2 ? BitConverter.ToUInt16(msg, pos) : BitConverter.ToUInt32(msg, pos);
        pos += width;
        if (length == (width == 2 ? 0xFFFF : 0xFFFFFFFF)) return DBNull.Value;
        pos += (int)length;
        return Encoding.Unicode.GetString(msg, pos - (int)length, (int)length);
    }

    static object ReadPlp(byte[] msg, ref int pos)
    {
        bool isNull = BitConverter.ToUInt64(msg, pos) == ulong.MaxValue;
        pos += 8;
        if (isNull) return DBNull.Value;
        MemoryStream text = new MemoryStream();
        for (int chunk; (chunk = BitConverter.ToInt32(msg, pos)) != 0; pos += chunk)
            text.Write(msg, pos += 4, chunk);
        pos += 4;
        return Encoding.Unicode.GetString(text.ToArray());
    }

    /// <summary>Runs a batch on SQLite and writes its result sets and row count as tokens.</summary>
    static void Execute(BinaryWriter w, string sql, List<KeyValuePair<string, object>> parameters)
    {
        // The lock runs one batch at a time across all sessions. SQL Server runs sessions side by
        // side, each with its own transaction state.
        lock (db)
        {
            try
            {
                using (SqliteCommand cmd = new SqliteCommand(Translate(sql), db))
                {
                    foreach (KeyValuePair<string, object> p in parameters) cmd.Parameters.AddWithValue(p.Key, p.Value);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        bool results = false;
                        do
                        {
                            if (reader.FieldCount > 0) results = WriteResult(w, reader);
                        } while (reader.NextResult());
                        // as SQL Server, no row count for a batch of SELECTs alone
                        int affected = reader.RecordsAffected;
                        Done(w, (ushort)(affected > 0 || !results ? 0x10 : 0), 0, Math.Max(affected, 0));
                    }
                }
            }
            catch (Exception e)
            {
                Error(w, e.Message);
            }
        }
    }

    /// <summary>COLMETADATA, ROWs and DONE: integers as bigint, reals as float, the rest as nvarchar(max).</summary>
    static bool WriteResult(BinaryWriter w, SqliteDataReader reader)
    {
        int count = reader.FieldCount;
        List<object[]> rows = new List<object[]>();
        while (reader.Read())
        {
            object[] row = new object[count];
            reader.GetValues(row);
            rows.Add(row);
        }
        char[] kinds = new char[count];
        for (int i = 0; i < count; i++)
        {
            foreach (object[] row in rows)
            {
                object v = row[i];
                char kind = v is DBNull ? '\0' : v is long || v is int || v is short || v is byte || v is bool ? 'b'
                    : v is double || v is float || v is decimal ? 'f' : 's';
                if (kind > kinds[i]) kinds[i] = kind; // bigint < float < nvarchar
            }
            if (kinds[i] == '\0') kinds[i] = 's';
        }

        w.Write((byte)0x81);
        w.Write((ushort)count);
        for (int i = 0; i < count; i++)
        {
            w.Write(0u);
            w.Write((ushort)1); // nullable
            if (kinds[i] == 's') { w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); }
            else w.Write(new byte[] { (byte)(kinds[i] == 'b' ? 0x26 : 0x6D), 8 });
            BVarChar(w, reader.GetName(i));
        }
        foreach (object[] row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < count; i++)
            {
                object v = row[i];
                if (kinds[i] == 's')
                {
                    if (v is DBNull) { w.Write(ulong.MaxValue); continue; }
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                    w.Write((long)text.Length);
                    if (text.Length > 0) { w.Write(text.Length); w.Write(text); }
                    w.Write(0);
                }
                else if (v is DBNull) w.Write((byte)0);
                else
                {
                    w.Write((byte)8);
                    if (kinds[i] == 'b') w.Write(Convert.ToInt64(v)); else w.Write(Convert.ToDouble(v));
                }
            }
        }
        Done(w, 0x11, 0xC1, rows.Count); // more results follow; a SELECT's count
        return true;
    }

    static void Error(BinaryWriter w, string message)
    {
        Token(w, 0xAA, b =>
        {
            // Every error gets number 50000, state 1 and class 16, whatever went wrong. SQL Server
            // sends a number and severity that fit the error.
            b.Write(50000);
            b.Write((byte)1);
            b.Write((byte)16);
            b.Write((ushort)message.Length);
            b.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(b, "stand-in");
            BVarChar(b, "");
            b.Write(1);
        });
        Done(w, 0x02, 0, 0);
    }

    static void Done(BinaryWriter w, ushort status, ushort command, long count)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write(command);
        w.Write(count);
    }

    static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
    {
        MemoryStream data = new MemoryStream();
        body(new BinaryWriter(data));
        w.Write(token);
        w.Write((ushort)data.Length);
        w.Write(data.ToArray());
    }

    static void BVarChar(BinaryWriter w, string value)
    {
        w.Write((byte)value.Length);
        w.Write(Encoding.Unicode.GetBytes(value));
    }

    // An operand of T-SQL's "+": a name, a parameter, a number or a string literal. String
    // literals that stand alone are matched too, so that a "+" inside one is left alone.
    const string Operand = @"(?:[\w.@\[\]]+|'(?:[^']|'')*')";
    static readonly Regex Plus = new Regex(@"(?<![*/%-]\s*)(" + Operand + @")\s*\+\s*(" + Operand + @")(?!\s*[*/%])|'(?:[^']|'')*'");

    /// <summary>T-SQL reads "+" between strings as concatenation: it becomes tsql_add(a, b).</summary>
    static string Translate(string sql)
    {
        return Plus.Replace(sql, m => m.Groups[1].Success ? "tsql_add(" + m.Groups[1].Value + "," + m.Groups[2].Value + ")" : m.Value);
    }

    [SqliteFunction(Name = "tsql_add", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class TsqlAdd : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull || args[1] is DBNull) return DBNull.Value;
            if (args[0] is string && args[1] is string) return (string)args[0] + (string)args[1];
            if (args[0] is long && args[1] is long) return (long)args[0] + (long)args[1];
            // Mixed operands, such as a string and an integer, are both turned into double here.
            // SQL Server converts by data type precedence, so its result type can differ.
            return Convert.ToDouble(args[0], CultureInfo.InvariantCulture) + Convert.ToDouble(args[1], CultureInfo.InvariantCulture);
        }
    }
}
