// Stand-in for Microsoft SQL Server (tests and tries only): one client connection speaking TDS 7.4.
// PRELOGIN, LOGIN7 (SQL login), SQL batches and RPC sp_executesql; answers are what SQLite computed.
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

sealed class TdsSession
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General_CI_AS
    static readonly DateTime Epoch = new DateTime(1900, 1, 1);

    readonly TcpClient client;
    readonly NetworkStream net;
    int packetSize = 4096;
    Database db;

    public TdsSession(TcpClient client)
    {
        this.client = client;
        net = client.GetStream();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte[] message = ReadMessage(out byte type);
                if (message == null)
                    return;
                var o = new TokenWriter();
                switch (type)
                {
                    case 0x12: PreLogin(o); break;
                    case 0x10:
                        if (!Login(message, o))
                        {
                            Send(o, 0x04);
                            return;
                        }
                        break;
                    case 0x01: Execute(Encoding.Unicode.GetString(message, SkipHeaders(message), message.Length - SkipHeaders(message)), null, o, false); break;
                    case 0x03: Rpc(message, o); break;
                    case 0x06: o.Done(0xFD, 0x20, 0, 0); break; // attention: nothing is running any more
                    default: return;
                }
                Send(o, 0x04);
            }
        }
        catch (IOException) { }
        finally
        {
            db?.Dispose();
            client.Close();
        }
    }

    byte[] ReadMessage(out byte type)
    {
        var body = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        while (true)
        {
            if (!ReadFull(header, 8))
                return null;
            type = header[0];
            int length = (header[2] << 8) | header[3];
            byte[] part = new byte[length - 8];
            if (!ReadFull(part, part.Length))
                return null;
            body.Write(part);
            if ((header[1] & 0x01) != 0)
                return body.ToArray();
        }
    }

    bool ReadFull(byte[] buffer, int count)
    {
        int done = 0;
        while (done < count)
        {
            int n = net.Read(buffer, done, count - done);
            if (n == 0)
                return false;
            done += n;
        }
        return true;
    }

    void Send(TokenWriter o, byte type)
    {
        byte[] data = o.ToArray();
        int max = packetSize - 8, offset = 0;
        do
        {
            int n = Math.Min(max, data.Length - offset);
            bool last = offset + n == data.Length;
            byte[] packet = new byte[8 + n];
            packet[0] = type;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[6] = 1;
            Array.Copy(data, offset, packet, 8, n);
            net.Write(packet);
            offset += n;
        } while (offset < data.Length);
    }

    static int SkipHeaders(byte[] message) => BitConverter.ToInt32(message, 0);

    static void PreLogin(TokenWriter o)
    {
        // Options VERSION, ENCRYPTION (0x02: not supported, so no TLS), INSTOPT, THREADID, MARS.
        byte[][] values = { new byte[] { 9, 0, 0, 1, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            o.Byte((byte)i);
            o.Byte((byte)(offset >> 8)); o.Byte((byte)offset);
            o.Byte(0); o.Byte((byte)values[i].Length);
            offset += values[i].Length;
        }
        o.Byte(0xFF);
        foreach (byte[] value in values)
            o.Bytes(value);
    }

    bool Login(byte[] m, TokenWriter o)
    {
        string Field(int at, bool password = false)
        {
            int offset = BitConverter.ToUInt16(m, at), length = BitConverter.ToUInt16(m, at + 2) * 2;
            byte[] text = new byte[length];
            Array.Copy(m, offset, text, 0, length);
            if (password)
                for (int i = 0; i < length; i++)
                {
                    int b = text[i] ^ 0xA5;
                    text[i] = (byte)(((b << 4) | (b >> 4)) & 0xFF);
                }
            return Encoding.Unicode.GetString(text);
        }
        int requested = BitConverter.ToInt32(m, 8);
        if (requested >= 512 && requested <= 32767)
            packetSize = requested;
        string user = Field(40), password = Field(44, true), database = Field(68);
        if (database == "")
            database = "master";

        // Both are compared ordinally, so 'SA' fails here, while SQL Server, with the
        // case-insensitive collation it reports, accepts it; the password is case-sensitive in
        // both.
        if (user != Program.User || password != Program.Password)
        {
            o.Error(18456, 14, $"Login failed for user '{user}'.");
            o.Done(0xFD, 0x02, 0, 0);
            return false;
        }
        db = Database.Open(database);
        if (db == null)
        {
            o.Error(4060, 11, $"Cannot open database \"{database}\" requested by the login. The login failed.");
            o.Done(0xFD, 0x02, 0, 0);
            return false;
        }

        o.EnvChange(1, o => { o.BVarChar(db.Name); o.BVarChar("master"); });
        o.EnvChange(7, o => { o.Byte((byte)Collation.Length); o.Bytes(Collation); o.Byte(0); });
        o.EnvChange(4, o => { o.BVarChar(packetSize.ToString(CultureInfo.InvariantCulture)); o.BVarChar("4096"); });
        var ack = new TokenWriter();
        ack.Byte(1);
        ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        ack.BVarChar("Microsoft SQL Server");
        ack.Bytes(new byte[] { 9, 0, 0, 1 });
        o.Byte(0xAD);
        o.UInt16((ushort)ack.Length);
        o.Bytes(ack.ToArray());
        o.Done(0xFD, 0, 0, 0);
        return true;
    }

    // RPC: only sp_executesql (ProcID 10): statement, parameter list, then the parameters.
    void Rpc(byte[] m, TokenWriter o)
    {
        var r = new BinaryReader(new MemoryStream(m));
        r.BaseStream.Position = SkipHeaders(m);
        ushort nameLength = r.ReadUInt16();
        bool executesql = nameLength == 0xFFFF
            ? r.ReadUInt16() == 10
            : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2)).Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
        r.ReadUInt16(); // option flags
        var values = new List<KeyValuePair<string, object>>();
        try
        {
            while (r.BaseStream.Position < m.Length)
            {
                string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                r.ReadByte(); // status
                values.Add(new KeyValuePair<string, object>(name, ReadParameter(r)));
            }
        }
        catch (NotSupportedException ex)
        {
            executesql = false;
            o.Error(8016, 16, ex.Message);
        }
        if (!executesql || values.Count == 0 || values[0].Value is not string statement)
        {
            if (executesql)
                o.Error(2812, 16, "Could not find stored procedure.");
            o.Done(0xFE, 0x02, 0, 0);
            return;
        }
        // The declaration list in the second parameter is skipped, so each value keeps the type it
        // was sent with, rather than being converted to its declared type as SQL Server does.
        Execute(statement, values.Skip(2).Select(v => new SqliteParameter(v.Key, v.Value ?? DBNull.Value)), o, true);
    }

    static object ReadParameter(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0xE7: case 0xA7: case 0xEF: case 0xAF: // (N)VARCHAR, (N)CHAR
                {
                    ushort max = r.ReadUInt16();
                    r.ReadBytes(5);
                    Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                    if (max != 0xFFFF)
                    {
                        ushort length = r.ReadUInt16();
                        return length == 0xFFFF ? null : encoding.GetString(r.ReadBytes(length));
                    }
                    if (r.ReadUInt64() == ulong.MaxValue) // PLP: chunks up to a zero length
                        return null;
                    var text = new MemoryStream();
                    for (uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32())
                        text.Write(r.ReadBytes((int)chunk));
                    return encoding.GetString(text.ToArray());
                }
            case 0x26: case 0x68: case 0x6F: case 0x6D: // INTN, BITN, DATETIMN, FLTN
                {
                    r.ReadByte();
                    byte length = r.ReadByte();
                    if (length == 0)
                        return null;
                    byte[] v = r.ReadBytes(length);
                    switch (type)
                    {
                        case 0x26: return length == 1 ? v[0] : length == 2 ? BitConverter.ToInt16(v) : length == 4 ? BitConverter.ToInt32(v) : BitConverter.ToInt64(v);
                        case 0x68: return v[0] != 0 ? 1 : 0;
                        case 0x6D: return length == 4 ? BitConverter.ToSingle(v) : BitConverter.ToDouble(v);
                        default:
                            DateTime date = length == 4
                                ? Epoch.AddDays(BitConverter.ToUInt16(v)).AddMinutes(BitConverter.ToUInt16(v, 2))
                                : Epoch.AddDays(BitConverter.ToInt32(v)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) / 0.3));
                            return TSql.Text(date);
                    }
                }
            default:
                // Parameters of any other type, such as DECIMAL, VARBINARY, DATE or
                // UNIQUEIDENTIFIER, end here and fail the whole call with error 8016, although SQL
                // Server accepts them.
                throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported by the SQL Server stand-in.");
        }
    }

    // Runs a batch on SQLite and writes every result set, the row count, or the error.
    void Execute(string sql, IEnumerable<SqliteParameter> parameters, TokenWriter o, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        ushort more = rpc ? (ushort)0x01 : (ushort)0x00;
        try
        {
            using SqliteCommand command = db.Command(sql);
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            using SqliteDataReader reader = command.ExecuteReader();
            do
            {
                if (reader.FieldCount == 0)
                    continue;
                var rows = new List<object[]>();
                char[] kinds = null;
                while (reader.Read())
                {
                    kinds ??= Kinds(reader);
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
                kinds ??= Kinds(reader);
                var set = new TokenWriter(); // whole, so that a value that cannot be sent leaves no half result set
                set.ColumnMetadata(Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray(), kinds);
                foreach (object[] row in rows)
                    set.Row(row, kinds);
                set.Done(done, 0x11, 0xC1, rows.Count);
                o.Bytes(set.ToArray());
            } while (reader.NextResult());
            int affected = reader.RecordsAffected;
            o.Done(done, (ushort)((affected >= 0 ? 0x10 : 0) | more), 0, Math.Max(affected, 0));
        }
        catch (Exception ex) when (ex is SqliteException || ex is FormatException || ex is InvalidCastException || ex is OverflowException)
        {
            // Every SQLite failure becomes error 50000 with SQLite's own text, and every
            // conversion or overflow failure becomes 241; SQL Server gives each failure its own
            // number and message, such as 208 for an unknown table or 8115 for arithmetic
            // overflow.
            o.Error(ex is SqliteException ? 50000 : 241, 16, ex.Message);
            o.Done(done, (ushort)(0x02 | more), 0, 0);
        }
        if (rpc)
        {
            o.Byte(0x79); // RETURNSTATUS
            o.Int32(0);
            o.Done(0xFE, 0, 0, 0);
        }
    }

    // Column kinds from the declared column types: i INT, s SMALLINT, l BIGINT, b BIT, d DATETIME, f FLOAT, n NVARCHAR.
    static char[] Kinds(SqliteDataReader reader)
    {
        var kinds = new char[reader.FieldCount];
        for (int i = 0; i < kinds.Length; i++)
        {
            string type = reader.GetDataTypeName(i).ToUpperInvariant();
            // A declared type that matches none of these, DECIMAL or MONEY for instance, is sent
            // as NVARCHAR text, whereas SQL Server sends the column in its own type.
            kinds[i] = type.Contains("SMALLINT") ? 's' : type.Contains("BIGINT") ? 'l' : type.Contains("INT") ? 'i'
                : type == "BIT" ? 'b' : type.Contains("DATE") || type.Contains("TIME") ? 'd'
                : type == "REAL" || type.Contains("FLOA") || type.Contains("DOUB") ? 'f' : 'n';
        }
        return kinds;
    }

    sealed class TokenWriter
    {
        readonly MemoryStream buffer = new MemoryStream();

        public int Length => (int)buffer.Length;
        public byte[] ToArray() => buffer.ToArray();
        public void Byte(byte b) => buffer.WriteByte(b);
        public void Bytes(byte[] b) => buffer.Write(b);
        public void UInt16(ushort v) => Bytes(BitConverter.GetBytes(v));
        public void Int32(int v) => Bytes(BitConverter.GetBytes(v));

        public void BVarChar(string s)
        {
            Byte((byte)s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        public void UsVarChar(string s)
        {
            UInt16((ushort)s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        public void EnvChange(byte type, Action<TokenWriter> values)
        {
            var body = new TokenWriter();
            body.Byte(type);
            values(body);
            Byte(0xE3);
            UInt16((ushort)body.Length);
            Bytes(body.ToArray());
        }

        public void Error(int number, byte severity, string message)
        {
            var body = new TokenWriter();
            body.Int32(number);
            body.Byte(1);
            body.Byte(severity);
            body.UsVarChar(message);
            body.BVarChar("SqlServerStandIn");
            body.BVarChar("");
            body.Int32(1);
            Byte(0xAA);
            UInt16((ushort)body.Length);
            Bytes(body.ToArray());
        }

        public void Done(byte token, ushort status, ushort command, long rows)
        {
            Byte(token);
            UInt16(status);
            UInt16(command);
            Bytes(BitConverter.GetBytes(rows));
        }

        public void ColumnMetadata(string[] names, char[] kinds)
        {
            Byte(0x81);
            UInt16((ushort)names.Length);
            for (int i = 0; i < names.Length; i++)
            {
                Int32(0);      // user type
                UInt16(0x01);  // nullable
                switch (kinds[i])
                {
                    case 'i': Byte(0x26); Byte(4); break;
                    case 's': Byte(0x26); Byte(2); break;
                    case 'l': Byte(0x26); Byte(8); break;
                    case 'b': Byte(0x68); Byte(1); break;
                    case 'd': Byte(0x6F); Byte(8); break;
                    case 'f': Byte(0x6D); Byte(8); break;
                    default: Byte(0xE7); UInt16(8000); Bytes(Collation); break;
                }
                BVarChar(names[i]);
            }
        }

        public void Row(object[] values, char[] kinds)
        {
            Byte(0xD1);
            for (int i = 0; i < values.Length; i++)
            {
                object v = values[i];
                bool isNull = v == null || v is DBNull;
                switch (kinds[i])
                {
                    case 'n':
                        if (isNull)
                        {
                            UInt16(0xFFFF);
                            break;
                        }
                        byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                        // Text longer than 8000 bytes, that is 4000 UTF-16 characters, is cut to
                        // its first 8000 bytes; SQL Server sends the whole value of an
                        // NVARCHAR(MAX) column.
                        UInt16((ushort)Math.Min(text.Length, 8000));
                        buffer.Write(text, 0, Math.Min(text.Length, 8000));
                        break;
                    case 'i': case 's': case 'l':
                        byte size = kinds[i] == 'i' ? (byte)4 : kinds[i] == 's' ? (byte)2 : (byte)8;
                        Byte(isNull ? (byte)0 : size);
                        if (isNull)
                            break;
                        long number = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                        Bytes(size == 2 ? BitConverter.GetBytes(checked((short)number)) : size == 4 ? BitConverter.GetBytes(checked((int)number)) : BitConverter.GetBytes(number));
                        break;
                    case 'b':
                        Byte(isNull ? (byte)0 : (byte)1);
                        if (!isNull) // 'True'/'False' as SQL Server reads them into a BIT
                            Byte(v is string s && bool.TryParse(s, out bool flag) ? (byte)(flag ? 1 : 0) : (byte)(Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0 ? 1 : 0));
                        break;
                    case 'd':
                        Byte(isNull ? (byte)0 : (byte)8);
                        if (isNull)
                            break;
                        DateTime date = TSql.Date(Convert.ToString(v, CultureInfo.InvariantCulture));
                        Int32((date.Date - Epoch).Days);
                        // Ticks are 1/300 s, and 25919999 is the last tick before midnight (24 ×
                        // 3600 × 300 − 1); 23:59:59.999 gives 25919999.7, rounds to 25920000 and
                        // is clamped back into the same day, whereas SQL Server rounds it up to
                        // midnight of the next day.
                        Bytes(BitConverter.GetBytes((uint)Math.Min(Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3), 25919999)));
                        break;
                    default:
                        Byte(isNull ? (byte)0 : (byte)8);
                        if (!isNull)
                            Bytes(BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture)));
                        break;
                }
            }
        }
    }
}
