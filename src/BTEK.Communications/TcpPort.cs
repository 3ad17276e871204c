using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BTEK.Communications
{
    public delegate void DataReceivedEventHandler(object Sender, string Data);

    /// <summary>
    /// A TCP client that raises OnDataReceived with each piece of text that arrives. Active is set
    /// by a successful Connect and cleared only by Disconnect, so a link the other side drops stays
    /// Active, silent, until its owner disconnects it.
    /// </summary>
    public class TcpPort
    {
        private TcpClient client;

        public event DataReceivedEventHandler OnDataReceived;

        public string Host { get; set; }

        public int Port { get; set; }

        public bool Active { get; private set; }

        public void Connect()
        {
            Disconnect();
            TcpClient connecting = new TcpClient();
            connecting.Connect(Host, Port);
            client = connecting;
            Active = true;
            Thread reader = new Thread(() => ReadLoop(connecting));
            reader.IsBackground = true;
            reader.Start();
        }

        public void Disconnect()
        {
            Active = false;
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }

        private void ReadLoop(TcpClient connection)
        {
            byte[] buffer = new byte[1024];
            try
            {
                NetworkStream stream = connection.GetStream();
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    DataReceivedEventHandler handler = OnDataReceived;
                    if (handler != null)
                        handler(this, Encoding.ASCII.GetString(buffer, 0, count));
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }
    }
}
