// Stand-in for SQL Server: one client connection, served by its own MariaDB connection.
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

namespace SqlServer;

sealed class Session(TcpClient client)
{
    readonly Stream net = client.GetStream();
    int packetSize = 4096;
    MySqlConnection db;
    long transaction;

    public void Run()
    {
        try
        {
            for (byte[] data; (data = TdsWriter.Read(net, out byte type)) != null;)
            {
                var w = new TdsWriter();
                try
                {
                    switch (type)
                    {
                        case 0x12: w.PreLogin(); break;
                        case 0x10: Login(data, w); break;
                        case 0x01: Execute(Encoding.Unicode.GetString(data[BitConverter.ToInt32(data)..]), [], w, 0xFD); break;
                        case 0x03: Rpc(data, w); break;
                        case 0x0E: Transaction(data, w); break;
                        default: throw new NotSupportedException($"TDS message type 0x{type:X2}");
                    }
                }
                catch (Exception e)
                {
                    w.Clear();
                    w.Error(e is MySqlException m ? m.Number : 50000, e.Message);
                    w.Done(0xFD, 2, 0);
                }
                w.Send(net, packetSize);
            }
        }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally
        {
            db?.Dispose();
            client.Dispose();
        }
    }

    void Login(byte[] data, TdsWriter w)
    {
        // This stub ignores the user name, password and database in the login record and always
        // opens the configured database, unlike SQL Server, which checks credentials and rejects
        // bad ones.
        db = Program.Open(Program.Database);
        int size = BitConverter.ToInt32(data, 8);
        w.EnvChange(1, Program.Database, "master");
        w.EnvChange(7, TdsWriter.Collation, []);
        w.EnvChange(4, size.ToString(), packetSize.ToString());
        w.LoginAck();
        w.Done(0xFD, 0, 0);
        packetSize = size;
    }

    // Runs a batch after translation; each result set or row count ends with a DONE token.
    void Execute(string tsql, MySqlParameter[] parameters, TdsWriter w, byte done)
    {
        using var cmd = new MySqlCommand(TSql.Translate(tsql), db);
        cmd.Parameters.AddRange(parameters);
        using MySqlDataReader r = cmd.ExecuteReader();
        bool more;
        do
        {
            long rows = r.FieldCount > 0 ? w.Rows(r) : -1;
            more = r.NextResult();
            w.Done(done, (more || done != 0xFD ? 1 : 0) | 0x10, rows >= 0 ? rows : r.RecordsAffected);
        } while (more);
    }

    // sp_executesql (proc id 10): @stmt, @params, then the named nvarchar values.
    void Rpc(byte[] d, TdsWriter w)
    {
        int p = BitConverter.ToInt32(d);
        // This stub refuses any RPC other than sp_executesql, whereas SQL Server runs any stored
        // procedure called this way.
        if (BitConverter.ToUInt16(d, p) != 0xFFFF || BitConverter.ToUInt16(d, p + 2) != 10)
            throw new NotSupportedException("only sp_executesql is served");
        p += 6;
        var values = new List<(string Name, object Value)>();
        while (p < d.Length)
        {
            int nameLength = d[p++] * 2;
            string name = Encoding.Unicode.GetString(d, p, nameLength);
            p += nameLength + 1;
            values.Add((name, NVarChar(d, ref p)));
        }
        var parameters = values.Skip(2).Select(v => new MySqlParameter(v.Name, v.Value ?? DBNull.Value)).ToArray();
        Execute((string)values[0].Value, parameters, w, 0xFF);
        w.ReturnStatus(0);
        w.Done(0xFE, 0, 0);
    }

    static string NVarChar(byte[] d, ref int p)
    {
        // This stub reads only nvarchar parameters, while SQL Server accepts every parameter type.
        if (d[p] != 0xE7) throw new NotSupportedException($"parameter type 0x{d[p]:X2}");
        ushort max = BitConverter.ToUInt16(d, p + 1);
        p += 8;
        if (max != 0xFFFF)
        {
            int length = BitConverter.ToUInt16(d, p);
            p += 2;
            if (length == 0xFFFF) return null;
            p += length;
            return Encoding.Unicode.GetString(d, p - length, length);
        }
        ulong total = BitConverter.ToUInt64(d, p);
        p += 8;
        if (total == ulong.MaxValue) return null;
        var text = new MemoryStream();
        for (int n; (n = BitConverter.ToInt32(d, p)) != 0; p += 4 + n) text.Write(d, p + 4, n);
        p += 4;
        return Encoding.Unicode.GetString(text.ToArray());
    }

    // Transaction manager: 5 begin, 7 commit, 8 rollback, each answered with its ENVCHANGE.
    void Transaction(byte[] d, TdsWriter w)
    {
        byte[] id = BitConverter.GetBytes(transaction);
        switch (BitConverter.ToUInt16(d, BitConverter.ToInt32(d)))
        {
            case 5:
                Program.Run(db, "start transaction");
                w.EnvChange(8, BitConverter.GetBytes(++transaction), []);
                break;
            case 7:
                Program.Run(db, "commit");
                w.EnvChange(9, [], id);
                break;
            case 8:
                Program.Run(db, "rollback");
                w.EnvChange(10, [], id);
                break;
            default: throw new NotSupportedException("transaction request");
        }
        w.Done(0xFD, 0, 0);
    }
}
