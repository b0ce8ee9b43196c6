// Stand-in for SQL Server: a small TDS server on loopback that hands every T-SQL statement
// to a local MariaDB. At start it loads the schema file into a fresh database.
using System.Net;
using System.Net.Sockets;
using MySqlConnector;

namespace SqlServer;

static class Program
{
    static readonly int Port = int.Parse(Setting("TDS_PORT", "14330"));
    static readonly string Socket = Setting("DB_SOCKET", "run/mariadb.sock");
    public static readonly string Database = Setting("DB_NAME", "caltalor");
    static readonly string Schema = Setting("DB_SCHEMA", "Caltalor/sql/schema.sql");

    static string Setting(string name, string fallback) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : fallback;

    static void Main()
    {
        LoadSchema();
        var listener = new TcpListener(IPAddress.Loopback, Port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{Port}, database {Database} on MariaDB at {Socket}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
        }
    }

    // One MariaDB connection, in the SQL mode that takes [brackets], N'' and backslashes as SQL Server does.
    public static MySqlConnection Open(string database)
    {
        var conn = new MySqlConnection($"Server={Socket};Protocol=Unix;User ID=root;Pooling=false;AllowUserVariables=true;Database={database}");
        conn.Open();
        Run(conn, "set session sql_mode='MSSQL,NO_BACKSLASH_ESCAPES'");
        return conn;
    }

    public static void Run(MySqlConnection conn, string sql)
    {
        using var cmd = new MySqlCommand(sql, conn);
        cmd.ExecuteNonQuery();
    }

    static void LoadSchema()
    {
        using MySqlConnection conn = Open("");
        Run(conn, $"drop database if exists {Database}");
        Run(conn, $"create database {Database} character set utf8mb4");
        conn.ChangeDatabase(Database);
        foreach (string statement in TSql.Split(File.ReadAllText(Schema)))
        {
            string sql = TSql.Translate(statement);
            if (sql.Trim().Length > 0) Run(conn, sql);
        }
    }
}
