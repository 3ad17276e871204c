// Stand-in for SQL Server, which can't be had here. It speaks as much TDS as Mono's SqlClient needs
// for a SQL login without encryption, holds the tables of a DataSet XML file (schema inline), and
// answers the statements the kiosk service sends. Each statement is printed with its row count.
// Usage: mono SqlServer.exe <port> <data file>
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: SqlServer.exe <port> <data file>");
                return;
            }
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("Serving {0} on 127.0.0.1:{1}", args[1], args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on the loopback port; each connection is served on its own thread.</summary>
        public static TcpListener Start(int port, string dataFile)
        {
            Database database = new Database(dataFile);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => new TdsSession(client, database).Run()) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            return listener;
        }
    }
}
