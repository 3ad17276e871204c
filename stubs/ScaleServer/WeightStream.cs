// Stand-in for the scale (see Program.cs): sends the current frame, CR and LF, to every connected
// client four times a second.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ScaleServer
{
    internal class WeightStream : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly Timer timer;

        public IDisposable Channel;

        public WeightStream(int port)
        {
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            timer = new Timer(state => Send(), null, 0, 250);
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients) clients.Add(client);
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Send()
        {
            byte[] frame = Encoding.ASCII.GetBytes(ScaleState.Frame() + "\r\n");
            lock (clients)
            {
                foreach (TcpClient client in clients.ToArray())
                {
                    try { client.GetStream().Write(frame, 0, frame.Length); }
                    catch (Exception) { client.Close(); clients.Remove(client); }
                }
            }
        }

        public void Dispose()
        {
            timer.Dispose();
            listener.Stop();
            lock (clients) foreach (TcpClient client in clients) client.Close();
            Channel.Dispose();
        }
    }
}
