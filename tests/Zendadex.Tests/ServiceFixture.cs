using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using RemObjects.SDK;
using Unattended;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zendadex.Tests
{
    /// <summary>
    /// One Unattended.Server for the whole run, as the service starts it, with its settings file in
    /// a folder of its own, the scale stand-in it reads the weight and the gate from, and the SQL
    /// stand-in on a copy of its sample data.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Fixed ports are shared with the settings text below and with other tests, so changing
        /// one means changing all of them.
        /// </summary>
        public const int KioskPort = 18185;
        public const int SqlPort = 18433;
        /// <summary>
        /// A fresh, uniquely named folder per run holds the settings file, the copied data and the
        /// saved signatures.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "zendadex-tests-" + Guid.NewGuid().ToString("N"));
        public string DataFile { get { return Path.Combine(Folder, "Sample.xml"); } }
        private readonly System.Net.Sockets.TcpListener sql;
        internal readonly Server Server = new Server { Port = KioskPort };
        private readonly IDisposable scale = ScaleServer.Program.Start(18101, 18195);

        public ServiceFixture()
        {
            Directory.CreateDirectory(Folder);
            // LocalSettings.FileName is static. It is set before Server.Start so the server reads
            // this file and not the default one.
            LocalSettings.FileName = Path.Combine(Folder, "LocalSettings.config");
            File.WriteAllText(LocalSettings.FileName, "[Scale]\nHost=127.0.0.1\nPort=18101\n[Gate]\nHost=127.0.0.1\nPort=18195\n" +
                "[Database]\nServer=127.0.0.1\nPort=" + SqlPort + "\nName=Zendadex\nUser=sa\nPassword=x\n");
            // Tests modify the copy, so the Sample.xml beside the test assembly stays the same
            // between runs.
            File.Copy("Sample.xml", DataFile);
            sql = SqlServer.Program.Start(SqlPort, DataFile);
            Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
            scale.Dispose();
            sql.Stop();
        }
    }

    /// <summary>
    /// Every test class marked [Collection("Service")] shares one ServiceFixture instance. Parallel
    /// runs are turned off for the assembly, so these tests run one at a time against it.
    /// </summary>
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }

    /// <summary>A kiosk over its own channel that records each event it receives as one line.</summary>
    public class TestKiosk : IKioskEventSink, IDisposable
    {
        public readonly BlockingCollection<string> Events = new BlockingCollection<string>();
        public readonly SuperTcpClientChannel Channel = new SuperTcpClientChannel("127.0.0.1", ServiceFixture.KioskPort);
        public readonly IKioskService Service;

        public TestKiosk()
        {
            // The event handler is registered on the channel before the service proxy is created,
            // so events pushed right after login are caught.
            Channel.RegisterEventHandler(this, typeof(IKioskEventSink));
            Service = CoKioskService.Create(new BinMessage(), Channel);
        }

        public Guid Id { get { return Channel.ClientID; } }

        /// <summary>The next event that starts with prefix, skipping others; null after the timeout.</summary>
        public string Next(string prefix, int milliseconds = 5000)
        {
            string line;
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            // The wait left is recomputed on each pass and clamped at 0, because a negative
            // timeout is either rejected or, as -1, waits forever. Non-matching lines are taken
            // and dropped.
            while (Events.TryTake(out line, Math.Max(0, (int)(until - DateTime.Now).TotalMilliseconds)))
                if (line.StartsWith(prefix)) return line;
            return null;
        }

        public void Drain()
        {
            string line;
            // Keeps discarding until no event arrives for 300 ms.
            while (Events.TryTake(out line, 300)) { }
        }

        public void Dispose()
        {
            // A failing LogOut, for example when the session has timed out, is ignored so the
            // channel is still disposed.
            try { Service.LogOut(); } catch (Exception) { }
            Channel.Dispose();
        }

        /// <summary>
        /// Menu items are written as Value=Caption ("1=OK"), list items as Caption=Value
        /// ("Truck=T-207"). A null array gives "".
        /// </summary>
        private static string Join(MenuItem[] items) { return items == null ? "" : string.Join(", ", items.Select(i => i.Value + "=" + i.Caption)); }
        private static string Join(ListItem[] items) { return items == null ? "" : string.Join(", ", items.Select(i => i.Caption + "=" + i.Value)); }

        /// <summary>
        /// Each handler adds one line, starting with the event name, to the queue that Next and
        /// Drain read.
        /// </summary>
        public void OnStationReset() { Events.Add("OnStationReset"); }
        public void OnStringPrompt(string Caption, string DefaultValue) { Events.Add("OnStringPrompt " + Caption + " " + DefaultValue); }
        public void OnNumberPrompt(string Caption, string DefaultValue) { Events.Add("OnNumberPrompt " + Caption + " " + DefaultValue); }
        public void OnGallery(string Caption, GalleryItem[] Items) { Events.Add("OnGallery " + Caption + " " + Items.Length); }
        public void OnMessageDialog(string Caption, string Text, MenuItem[] Buttons) { Events.Add("OnMessageDialog " + Caption + "|" + Text + "|" + Join(Buttons)); }
        public void OnIdle(string Caption) { Events.Add("OnIdle " + Caption); }
        public void OnConfirm(string Caption, ListItem[] Items) { Events.Add("OnConfirm " + Caption + "|" + Join(Items)); }
        public void OnSignature(string Caption) { Events.Add("OnSignature " + Caption); }
        public void OnWeightChange(string Weight) { Events.Add("OnWeightChange " + Weight); }
        public void OnMenu(MenuItem[] Items) { Events.Add("OnMenu " + Join(Items)); }
        public void OnList(string Caption, ListItem[] Items) { Events.Add("OnList " + Caption + "|" + Join(Items)); }
        public void OnKeys(string Keys) { Events.Add("OnKeys " + Keys); }
    }
}
