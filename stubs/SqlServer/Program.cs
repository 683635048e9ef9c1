// Stand-in for SQL Server, for running and testing WELMETIA on a machine without one.
// It listens on 127.0.0.1 (port from the first argument, 1433 by default), builds the database
// from src/schema.sql (or the file named by the second argument) in SQLite, and speaks the part of
// TDS 7.4 that System.Data.SqlClient uses: PRELOGIN without encryption, LOGIN7 (any login is
// accepted), SQL batches, RPC sp_executesql, result sets, row counts and errors.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        string schema = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "schema.sql");
        var database = new Database(File.ReadAllText(schema));
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsSession(client, database).Run()) { IsBackground = true }.Start();
        }
    }
}
