// Stand-in for Microsoft SQL Server, for tests and tries only (not part of the product).
// A small TDS server on 127.0.0.1 that hands each statement on to SQLite (Microsoft.Data.Sqlite):
// one SQLite file <name>.db per database in the data folder. It also answers the SQL Server Browser
// lookup on UDP 1434, so "server\instance" connects as well.
//
//   dotnet SqlServerStandIn.dll --data DIR [--port 1433] [--user sa] [--password PW]
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

static class Program
{
    public static string DataDir = "data";
    public static string User = "sa";
    public static string Password = "";
    public static int Port = 1433;

    static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (value == null ? "" : args[i])
            {
                case "--data": DataDir = value; break;
                case "--port": Port = int.Parse(value); break;
                case "--user": User = value; break;
                case "--password": Password = value; break;
                default:
                    Console.Error.WriteLine("usage: SqlServerStandIn --data DIR [--port 1433] [--user sa] [--password PW]");
                    return 2;
            }
        }
        Directory.CreateDirectory(DataDir);

        var listener = new TcpListener(IPAddress.Loopback, Port);
        listener.Start();
        new Thread(AnswerBrowser) { IsBackground = true }.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{Port}, data folder {Path.GetFullPath(DataDir)}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsSession(client).Run()) { IsBackground = true }.Start();
        }
    }

    // SQL Server Browser: 0x04 + instance name asks for the TCP port of that instance.
    static void AnswerBrowser()
    {
        using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
        while (true)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            byte[] request = udp.Receive(ref from);
            if (request.Length < 2 || request[0] != 0x04)
                continue;
            string instance = Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0');
            byte[] text = Encoding.ASCII.GetBytes($"ServerName;{Dns.GetHostName()};InstanceName;{instance.ToUpperInvariant()};IsClustered;No;Version;9.0.1;tcp;{Port};;");
            byte[] answer = new byte[3 + text.Length];
            answer[0] = 0x05;
            BitConverter.TryWriteBytes(answer.AsSpan(1), (ushort)text.Length);
            text.CopyTo(answer, 3);
            udp.Send(answer, answer.Length, from);
        }
    }
}
