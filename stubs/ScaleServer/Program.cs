// Stand-in for the scale and its scale server, which can't be had here. One scale whose weight an
// operator types on stdin ("12.6 kg", "-40 lb", with M, O or U after it for motion, overload or
// underload). It streams that weight as indicator frames on one port and answers SeltaTro's
// ScaleService on another.
// Usage: mono ScaleServer.exe [weight port, 2101] [ScaleService port, 8095]
using System;
using RemObjects.SDK;
using RemObjects.SDK.Server;

namespace ScaleServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int streamPort = args.Length > 0 ? int.Parse(args[0]) : 2101;
            int servicePort = args.Length > 1 ? int.Parse(args[1]) : 8095;
            Start(streamPort, servicePort);
            Console.WriteLine("Scale \"{0}\": weight on port {1}, ScaleService on port {2}", ScaleState.Name, streamPort, servicePort);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (ScaleState.Apply(line))
                    Console.WriteLine("Weight {0}", ScaleState.Frame().Trim());
                else
                    Console.WriteLine("Type a weight and its units, e.g. \"12.6 kg\" or \"-40 lb M\" (M motion, O overload, U underload)");
            }
        }

        /// <summary>Opens both ports: the weight stream and the ScaleService channel.</summary>
        public static IDisposable Start(int streamPort, int servicePort)
        {
            WeightStream stream = new WeightStream(streamPort);
            IpSuperTcpServerChannel channel = new IpSuperTcpServerChannel();
            channel.Port = servicePort;
            channel.Dispatchers.Add("bin", new BinMessage());
            channel.Active = true;
            stream.Channel = channel;
            return stream;
        }
    }
}
