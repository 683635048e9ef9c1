// Part of the SQL Server stand-in: one client connection, spoken in TDS 7.4.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed class TdsSession
{
    const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
    const ushort CmdSelect = 0xC1, CmdOther = 0xC3;
    const ushort SpExecuteSql = 10;
    // Latin1_General_CI_AS: LCID 0x0409, case-insensitive, accent-sensitive
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly Database database;
    int packetSize = 4096;
    byte packetId;

    public TdsSession(TcpClient client, Database database)
    {
        this.client = client;
        this.database = database;
        stream = client.GetStream();
    }

    public void Run()
    {
        try
        {
            while (Read(out byte type, out byte[] message))
            {
                switch (type)
                {
                    case PreLogin: SendPreLogin(); break;
                    case Login7: SendLoginAck(message); break;
                    case SqlBatch: Answer(message, false); break;
                    case Rpc: Answer(message, true); break;
                    // Attention is answered at once with a DONE carrying the attention flag, and
                    // nothing is cancelled, because each batch has already run to its end before
                    // the next message is read; SQL Server instead stops the request that is
                    // running.
                    case Attention: Send(w => Done(w, 0xFD, DoneAttention, 0, 0)); break;
                    default: Send(w => Error(w, 0xFD, "TDS message type " + type + " is not supported by the stand-in")); break;
                }
            }
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        finally
        {
            client.Close();
        }
    }

    /// <summary>Reads one message, which may span several packets.</summary>
    bool Read(out byte type, out byte[] message)
    {
        var body = new MemoryStream();
        var header = new byte[8];
        type = 0;
        message = null;
        while (true)
        {
            if (!ReadExactly(header)) return false;
            type = header[0];
            var data = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadExactly(data)) return false;
            body.Write(data);
            if ((header[1] & 0x01) != 0) break;
        }
        message = body.ToArray();
        return true;
    }

    bool ReadExactly(byte[] buffer)
    {
        int done = 0;
        while (done < buffer.Length)
        {
            int n = stream.Read(buffer, done, buffer.Length - done);
            if (n == 0) return false;
            done += n;
        }
        return true;
    }

    /// <summary>Sends one reply, cut into packets of the agreed size.</summary>
    void Send(Action<TokenWriter> write)
    {
        var w = new TokenWriter();
        write(w);
        byte[] data = w.ToArray();
        int chunk = packetSize - 8, offset = 0;
        do
        {
            int n = Math.Min(chunk, data.Length - offset);
            var packet = new byte[n + 8];
            packet[0] = Reply;
            packet[1] = (byte)(offset + n >= data.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(4), 51);
            packet[6] = ++packetId;
            Array.Copy(data, offset, packet, 8, n);
            stream.Write(packet);
            offset += n;
        } while (offset < data.Length);
    }

    /// <summary>
    /// The reply is the same whatever the client's PRELOGIN asked for, and encryption is always
    /// refused, whereas SQL Server can negotiate TLS with the client.
    /// </summary>
    void SendPreLogin()
    {
        // options: VERSION, ENCRYPTION (not supported), INSTOPT, MARS; then their data
        byte[][] options =
        {
            new byte[] { 15, 0, 0x07, 0xD0, 0, 0 },
            new byte[] { 0x02 },
            new byte[] { 0x00 },
            new byte[] { 0x00 }
        };
        byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
        Send(w =>
        {
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Byte(tokens[i]);
                w.UShortBigEndian(offset);
                w.UShortBigEndian(options[i].Length);
                offset += options[i].Length;
            }
            w.Byte(0xFF);
            foreach (var option in options) w.Bytes(option);
        });
    }

    /// <summary>
    /// The user name and password in the login are never checked, and the requested database is
    /// echoed back without being looked up, unlike SQL Server, which refuses a wrong login or an
    /// unknown database.
    /// </summary>
    void SendLoginAck(byte[] login)
    {
        var r = new Reader(login);
        r.Position = 8;
        int requested = (int)r.UInt();
        r.Position = 68;
        int dbOffset = r.UShort(), dbLength = r.UShort();
        string databaseName = dbLength > 0 ? Encoding.Unicode.GetString(login, dbOffset, dbLength * 2) : "master";
        string size = Math.Clamp(requested, 512, 32767).ToString();
        Send(w =>
        {
            w.EnvChange(1, databaseName, "master");
            w.Byte(0xE3);
            w.UShort(3 + Collation.Length);
            w.Byte(7);
            w.Byte(Collation.Length);
            w.Bytes(Collation);
            w.Byte(0);
            string program = "Microsoft SQL Server";
            w.Byte(0xAD);
            w.UShort(1 + 4 + 1 + program.Length * 2 + 4);
            w.Byte(1);
            w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.BVarChar(program);
            w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            w.EnvChange(4, size, packetSize.ToString());
            Done(w, 0xFD, 0, 0, 0);
        });
        packetSize = int.Parse(size);
    }

    /// <summary>A SQL batch, or an RPC call of sp_executesql with its parameters.</summary>
    void Answer(byte[] message, bool rpc)
    {
        var r = new Reader(message);
        r.Position = (int)r.UInt();
        byte doneToken = rpc ? (byte)0xFF : (byte)0xFD;
        List<Result> results;
        try
        {
            string sql;
            Dictionary<string, object> parameters = null;
            if (rpc)
            {
                int nameLength = r.UShort();
                string name = nameLength == 0xFFFF ? null : r.Chars(nameLength);
                int procId = nameLength == 0xFFFF ? r.UShort() : 0;
                r.UShort();
                // Only sp_executesql can be called, by name or by its procedure id; SQL Server
                // runs any stored procedure sent as an RPC.
                if (procId != SpExecuteSql && !string.Equals(name, "sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new NotSupportedException("Only sp_executesql is supported by the stand-in");
                var values = new List<KeyValuePair<string, object>>();
                while (r.Position < message.Length)
                {
                    string parameter = r.Chars(r.Byte());
                    r.Byte();
                    values.Add(new KeyValuePair<string, object>(parameter, r.Value()));
                }
                sql = (string)values[0].Value;
                parameters = values.Skip(2).ToDictionary(v => v.Key.StartsWith("@") ? v.Key : "@" + v.Key, v => v.Value);
            }
            else
            {
                sql = Encoding.Unicode.GetString(message, r.Position, message.Length - r.Position);
            }
            results = database.Execute(sql, parameters);
        }
        catch (Exception e) when (e is SqliteException || e is NotSupportedException || e is InvalidOperationException || e is FormatException)
        {
            Send(w =>
            {
                Error(w, doneToken, e.Message);
                if (rpc) Done(w, 0xFE, DoneError, 0, 0);
            });
            return;
        }
        Send(w =>
        {
            for (int i = 0; i < results.Count; i++)
            {
                ushort more = (ushort)(rpc || i < results.Count - 1 ? DoneMore : 0);
                Result result = results[i];
                if (result.Names == null)
                {
                    Done(w, doneToken, (ushort)(more | (result.Affected >= 0 ? DoneCount : 0)), CmdOther, Math.Max(result.Affected, 0));
                    continue;
                }
                ResultSet(w, result);
                Done(w, doneToken, (ushort)(more | DoneCount), CmdSelect, result.Rows.Count);
            }
            if (rpc)
            {
                w.Byte(0x79);
                w.Int(0);
                Done(w, 0xFE, 0, 0, 0);
            }
            else if (results.Count == 0)
            {
                Done(w, 0xFD, 0, 0, 0);
            }
        });
    }

    static void Done(TokenWriter w, byte token, ushort status, ushort command, long count)
    {
        w.Byte(token);
        w.UShort(status);
        w.UShort(command);
        w.Long(count);
    }

    /// <summary>
    /// Every error goes out as number 50000, class 16, state 1, from server "standin", whereas SQL
    /// Server sends each error's own number, class and state and its own server name.
    /// </summary>
    static void Error(TokenWriter w, byte doneToken, string text)
    {
        string server = "standin";
        w.Byte(0xAA);
        w.UShort(4 + 1 + 1 + 2 + text.Length * 2 + 1 + server.Length * 2 + 1 + 4);
        w.Int(50000);
        w.Byte(1);
        w.Byte(16);
        w.UShort(text.Length);
        w.Bytes(Encoding.Unicode.GetBytes(text));
        w.BVarChar(server);
        w.BVarChar("");
        w.Int(1);
        Done(w, doneToken, DoneError, 0, 0);
    }

    static void ResultSet(TokenWriter w, Result result)
    {
        int columns = result.Names.Length;
        var plp = new bool[columns];
        w.Byte(0x81);
        w.UShort(columns);
        for (int i = 0; i < columns; i++)
        {
            w.Int(0);
            w.UShort(0x0001);
            // Columns are described only as int, bigint, float, datetime or nvarchar, with every
            // other type sent as nvarchar; SQL Server describes each column by its real type.
            switch (result.Types[i])
            {
                case ColumnType.Int: w.Byte(0x26); w.Byte(4); break;
                case ColumnType.BigInt: w.Byte(0x26); w.Byte(8); break;
                case ColumnType.Float: w.Byte(0x6D); w.Byte(8); break;
                case ColumnType.DateTime: w.Byte(0x6F); w.Byte(8); break;
                default:
                    plp[i] = result.Rows.Any(row => row[i] is string s && s.Length > 4000);
                    w.Byte(0xE7);
                    w.UShort(plp[i] ? 0xFFFF : 8000);
                    w.Bytes(Collation);
                    break;
            }
            w.BVarChar(result.Names[i]);
        }
        foreach (var row in result.Rows)
        {
            w.Byte(0xD1);
            for (int i = 0; i < columns; i++)
            {
                object v = row[i];
                switch (result.Types[i])
                {
                    case ColumnType.Int:
                        if (v == null) w.Byte(0); else { w.Byte(4); w.Int((int)v); }
                        break;
                    case ColumnType.BigInt:
                        if (v == null) w.Byte(0); else { w.Byte(8); w.Long((long)v); }
                        break;
                    case ColumnType.Float:
                        if (v == null) w.Byte(0); else { w.Byte(8); w.Long(BitConverter.DoubleToInt64Bits((double)v)); }
                        break;
                    case ColumnType.DateTime:
                        if (v == null) { w.Byte(0); break; }
                        var d = (DateTime)v;
                        w.Byte(8);
                        w.Int((d.Date - new DateTime(1900, 1, 1)).Days);
                        w.Int((int)Math.Min(Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3), 300L * 86400 - 1));
                        break;
                    default:
                        byte[] text = v == null ? null : Encoding.Unicode.GetBytes((string)v);
                        if (plp[i])
                        {
                            if (text == null) { w.Long(-1); break; }
                            w.Long(text.Length);
                            if (text.Length > 0) { w.Int(text.Length); w.Bytes(text); }
                            w.Int(0);
                        }
                        else if (text == null) w.UShort(0xFFFF);
                        else { w.UShort(text.Length); w.Bytes(text); }
                        break;
                }
            }
        }
    }

    sealed class TokenWriter
    {
        readonly MemoryStream buffer = new MemoryStream();
        public void Byte(int v) => buffer.WriteByte((byte)v);
        public void Bytes(byte[] v) => buffer.Write(v);
        public void UShort(int v) { Byte(v); Byte(v >> 8); }
        public void UShortBigEndian(int v) { Byte(v >> 8); Byte(v); }
        public void Int(int v) { UShort(v & 0xFFFF); UShort((v >> 16) & 0xFFFF); }
        public void Long(long v) { Int((int)v); Int((int)(v >> 32)); }
        public void BVarChar(string s) { Byte(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void EnvChange(int type, string now, string before)
        {
            Byte(0xE3);
            UShort(1 + 1 + now.Length * 2 + 1 + before.Length * 2);
            Byte(type);
            BVarChar(now);
            BVarChar(before);
        }
        public byte[] ToArray() => buffer.ToArray();
    }

    /// <summary>Reads the client's messages: little-endian numbers, UCS-2 text and typed RPC values.</summary>
    sealed class Reader
    {
        readonly byte[] data;
        public int Position;
        public Reader(byte[] data) { this.data = data; }

        public byte Byte() => data[Position++];
        public byte[] Bytes(int n) { var b = data.AsSpan(Position, n).ToArray(); Position += n; return b; }
        public ushort UShort() { var v = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(Position)); Position += 2; return v; }
        public uint UInt() { var v = BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(Position)); Position += 4; return v; }
        public ulong ULong() { var v = BinaryPrimitives.ReadUInt64LittleEndian(data.AsSpan(Position)); Position += 8; return v; }
        public string Chars(int n) => Encoding.Unicode.GetString(Bytes(n * 2));

        /// <summary>TYPE_INFO followed by the value; null for SQL NULL.</summary>
        public object Value()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x26: // INTN
                {
                    Byte();
                    int n = Byte();
                    return n switch { 0 => null, 1 => (long)Byte(), 2 => (long)(short)UShort(), 4 => (long)(int)UInt(), _ => (long)ULong() };
                }
                case 0x68: // BITN
                {
                    Byte();
                    return Byte() == 0 ? null : Byte() != 0;
                }
                case 0x6D: // FLTN
                {
                    Byte();
                    int n = Byte();
                    return n == 0 ? null : n == 4 ? BitConverter.Int32BitsToSingle((int)UInt()) : BitConverter.Int64BitsToDouble((long)ULong());
                }
                case 0x6F: // DATETIMN
                {
                    Byte();
                    int n = Byte();
                    if (n == 0) return null;
                    if (n == 4) return new DateTime(1900, 1, 1).AddDays(UShort()).AddMinutes(UShort());
                    int days = (int)UInt();
                    return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(UInt() / 0.3));
                }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                {
                    Byte();
                    Byte();
                    int scale = Byte();
                    int n = Byte();
                    if (n == 0) return null;
                    bool positive = Byte() == 1;
                    var magnitude = new BigInteger(Bytes(n - 1), isUnsigned: true);
                    decimal value = (decimal)magnitude / (decimal)Math.Pow(10, scale);
                    return positive ? value : -value;
                }
                case 0x28: // DATEN
                {
                    int n = Byte();
                    return n == 0 ? null : Date();
                }
                case 0x2A: // DATETIME2N
                {
                    int scale = Byte();
                    int n = Byte();
                    if (n == 0) return null;
                    var time = new BigInteger(Bytes(n - 3), isUnsigned: true);
                    return Date().AddTicks((long)(time * BigInteger.Pow(10, 7 - scale)));
                }
                case 0x24: // GUIDN
                {
                    Byte();
                    int n = Byte();
                    return n == 0 ? null : new Guid(Bytes(16));
                }
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                case 0xA7: // VARCHAR
                case 0xAF: // CHAR
                case 0xA5: // VARBINARY
                case 0xAD: // BINARY
                {
                    int max = UShort();
                    bool text = type != 0xA5 && type != 0xAD;
                    if (text) Bytes(5);
                    byte[] bytes;
                    if (max == 0xFFFF)
                    {
                        ulong total = ULong();
                        if (total == ulong.MaxValue) return null;
                        var all = new MemoryStream();
                        for (uint chunk = UInt(); chunk != 0; chunk = UInt()) all.Write(Bytes((int)chunk));
                        bytes = all.ToArray();
                    }
                    else
                    {
                        int n = UShort();
                        if (n == 0xFFFF) return null;
                        bytes = Bytes(n);
                    }
                    if (!text) return bytes;
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
                }
                // Any other parameter type, such as money, datetimeoffset or xml, fails here,
                // though SQL Server accepts them.
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in");
            }
        }

        DateTime Date()
        {
            var b = Bytes(3);
            return new DateTime(1, 1, 1).AddDays(b[0] | (b[1] << 8) | (b[2] << 16));
        }
    }
}
