// Stand-in for SQL Server: TDS 7.4 messages and tokens, as far as Mono's SqlClient needs them.
using System.Text;
using MySqlConnector;

namespace SqlServer;

// Builds one response message (a token stream) and sends it in packets of the agreed size.
sealed class TdsWriter
{
    // SQL_Latin1_General_CP1_CI_AS
    public static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];

    readonly MemoryStream buffer = new();
    readonly BinaryWriter w;

    public TdsWriter() => w = new BinaryWriter(buffer);

    // Reads one request message, joining its packets; null when the client has gone.
    public static byte[] Read(Stream s, out byte type)
    {
        var message = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        do
        {
            if (!Fill(s, header)) return null;
            type = header[0];
            byte[] body = new byte[((header[2] << 8) | header[3]) - 8];
            if (!Fill(s, body)) return null;
            message.Write(body);
        } while ((header[1] & 1) == 0);
        return message.ToArray();
    }

    static bool Fill(Stream s, byte[] b)
    {
        try { s.ReadExactly(b); return true; }
        catch (Exception e) when (e is EndOfStreamException or IOException) { return false; }
    }

    public void Send(Stream s, int packetSize)
    {
        byte[] data = buffer.ToArray();
        int offset = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(packetSize - 8, data.Length - offset), length = n + 8;
            byte status = (byte)(offset + n == data.Length ? 1 : 0);
            s.Write([0x04, status, (byte)(length >> 8), (byte)length, 0, 0, id++, 0]);
            s.Write(data, offset, n);
            offset += n;
        } while (offset < data.Length);
    }

    public void Clear() => buffer.SetLength(0);

    // VERSION, ENCRYPTION = not supported, INSTOPT, THREADID (empty), MARS off.
    public void PreLogin()
    {
        w.Write([0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF]);
        w.Write([15, 0, 0x07, 0xD0, 0, 0, 0x02, 0, 0]);
    }

    public void LoginAck()
    {
        const string name = "SQL Server stand-in";
        w.Write((byte)0xAD);
        w.Write((ushort)(10 + name.Length * 2));
        w.Write((byte)1);
        w.Write([0x74, 0, 0, 4]);
        BVarChar(name);
        w.Write([15, 0, 0x07, 0xD0]);
    }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(3 + (newValue.Length + oldValue.Length) * 2));
        w.Write(type);
        BVarChar(newValue);
        BVarChar(oldValue);
    }

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(3 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write((byte)newValue.Length);
        w.Write(newValue);
        w.Write((byte)oldValue.Length);
        w.Write(oldValue);
    }

    // DONE (0xFD), DONEPROC (0xFE), DONEINPROC (0xFF); status 1 more, 2 error, 0x10 count valid.
    public void Done(byte token, int status, long count)
    {
        w.Write(token);
        w.Write((ushort)status);
        w.Write((ushort)0);
        w.Write(count);
    }

    public void ReturnStatus(int value)
    {
        w.Write((byte)0x79);
        w.Write(value);
    }

    // Class 16, so that the client throws SqlException.
    public void Error(int number, string message)
    {
        const string server = "localhost";
        w.Write((byte)0xAA);
        w.Write((ushort)(14 + (message.Length + server.Length) * 2));
        w.Write(number);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        BVarChar(server);
        BVarChar("");
        // State 1, class 16 and a line number of 1 are always sent, with an empty procedure name,
        // unlike SQL Server, which reports each error's own severity, state and line.
        w.Write(1);
    }

    // COLMETADATA and a ROW per record: int, bigint, datetime, float, bit; all else nvarchar(max).
    public long Rows(MySqlDataReader r)
    {
        int n = r.FieldCount;
        var kinds = new TypeCode[n];
        w.Write((byte)0x81);
        w.Write((ushort)n);
        for (int i = 0; i < n; i++)
        {
            // Columns are cut down to five wire types, so decimal, float and real arrive as float,
            // unsigned 64-bit values as bigint and every other type as nvarchar(max), unlike SQL
            // Server, which describes each column with its own type, precision and scale.
            kinds[i] = Type.GetTypeCode(r.GetFieldType(i)) switch
            {
                TypeCode.Byte or TypeCode.SByte or TypeCode.Int16 or TypeCode.UInt16 or TypeCode.Int32 => TypeCode.Int32,
                TypeCode.UInt32 or TypeCode.Int64 or TypeCode.UInt64 => TypeCode.Int64,
                TypeCode.Single or TypeCode.Double or TypeCode.Decimal => TypeCode.Double,
                TypeCode.DateTime => TypeCode.DateTime,
                TypeCode.Boolean => TypeCode.Boolean,
                _ => TypeCode.String,
            };
            w.Write(0);
            w.Write((ushort)1);
            w.Write(kinds[i] switch
            {
                TypeCode.Int32 => [0x26, 4],
                TypeCode.Int64 => [0x26, 8],
                TypeCode.Double => [0x6D, 8],
                TypeCode.DateTime => [0x6F, 8],
                TypeCode.Boolean => [0x68, 1],
                _ => [0xE7, 0xFF, 0xFF, .. Collation],
            });
            BVarChar(r.GetName(i));
        }
        long rows = 0;
        for (; r.Read(); rows++)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < n; i++) Value(kinds[i], r.IsDBNull(i) ? null : r.GetValue(i));
        }
        return rows;
    }

    void Value(TypeCode kind, object v)
    {
        if (v == null)
        {
            if (kind == TypeCode.String) w.Write(ulong.MaxValue);
            else w.Write((byte)0);
            return;
        }
        switch (kind)
        {
            case TypeCode.Int32: w.Write((byte)4); w.Write(Convert.ToInt32(v)); break;
            case TypeCode.Int64: w.Write((byte)8); w.Write(Convert.ToInt64(v)); break;
            case TypeCode.Double: w.Write((byte)8); w.Write(Convert.ToDouble(v)); break;
            case TypeCode.Boolean: w.Write((byte)1); w.Write((bool)v); break;
            case TypeCode.DateTime:
                var d = (DateTime)v;
                w.Write((byte)8);
                w.Write((d.Date - new DateTime(1900, 1, 1)).Days);
                w.Write((uint)(d.TimeOfDay.Ticks * 3 / 100000));
                break;
            default: // PLP: total length, one chunk, terminator
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                w.Write((ulong)text.Length);
                if (text.Length > 0) { w.Write(text.Length); w.Write(text); }
                w.Write(0);
                break;
        }
    }

    void BVarChar(string s)
    {
        w.Write((byte)s.Length);
        w.Write(Encoding.Unicode.GetBytes(s));
    }
}
