using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RemObjects.SDK;
using ScaleServer;
using SeltaTro;
using Unattended;
using Xunit;

namespace Zendadex.Tests
{
    [Collection("Service")]
    public class ScaleTests
    {
        private readonly ServiceFixture fixture;

        public ScaleTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TheWeightIsBroadcastToLoggedInKiosks()
        {
            using (TestKiosk kiosk = new TestKiosk())
            {
                kiosk.Service.Login("Weight1");
                ScaleState.Apply("12.6 kg");
                // 12.6 kg reaches kiosks as "13 kg", so the broadcast weight is rounded to a whole
                // number.
                Assert.NotNull(kiosk.Next("OnWeightChange 13 kg"));
            }
            // After a restart the weight comes from the scale that Start registered again.
            fixture.Server.Stop();
            fixture.Server.Start();
            using (TestKiosk kiosk = new TestKiosk())
            {
                kiosk.Service.Login("Weight2");
                ScaleState.Apply("7 kg");
                Assert.NotNull(kiosk.Next("OnWeightChange 7 kg"));
            }
        }

        [Fact]
        public void ReadBtekTakesSignUnitsAndStatusAndIgnoresBadFrames()
        {
            // Port 0 lets the OS choose a free port. The Scale then connects to it as a client,
            // and the test accepts that connection as the indicator.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Scale scale = new Scale { Host = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
            scale.Start();
            try
            {
                using (NetworkStream indicator = listener.AcceptTcpClient().GetStream())
                {
                    Action<string> send = frame =>
                    {
                        // Each frame is STX, then the frame text, then CR LF. The sleep gives the
                        // scale's reader time to parse the frame before the next assertion.
                        byte[] bytes = Encoding.ASCII.GetBytes("\u0002" + frame + "\r\n");
                        indicator.Write(bytes, 0, bytes.Length);
                        Thread.Sleep(300);
                    };
                    // Frame layout: a sign, the right-aligned weight, two unit letters (L for lb,
                    // K for kg) and a status character. A space is steady, M means motion, O
                    // overload and U underload.
                    send("-   12.5LG ");
                    Assert.Equal(-12.5, scale.Weight);
                    Assert.Equal("lb", scale.Units);
                    Assert.False(scale.Motion);
                    send("    10.0KNM");
                    Assert.Equal(10, scale.Weight);
                    Assert.Equal("kg", scale.Units);
                    Assert.True(scale.Motion);
                    send("    99.0KGO");
                    Assert.True(scale.OverLoad);
                    // An overload frame also sets the weight to 0.
                    Assert.Equal(0, scale.Weight);
                    send("    99.0KGU");
                    Assert.True(scale.UnderLoad);
                    // Each new frame replaces the previous status, so the underload frame clears
                    // the overload flag.
                    Assert.False(scale.OverLoad);
                    send("     5.0KG ");
                    // These frames are short by one character, have a '+' sign, have a bad first
                    // or second unit letter, or carry an unknown status. Each is ignored, so the
                    // weight stays at the 5 from the last valid frame.
                    send("   77.0KG ");
                    send("+   77.0KG ");
                    send("    77.0XG ");
                    send("    77.0KX ");
                    send("    77.0KGQ");
                    Assert.Equal(5, scale.Weight);
                    Assert.False(scale.UnderLoad);
                    // A decimal point, whatever the machine's culture.
                    CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
                    send("    12.5KG ");
                    Assert.Equal(12.5, scale.Weight);
                }
            }
            finally
            {
                // Runs in finally so a failed assertion cannot leave the German culture set for
                // later tests.
                CultureInfo.DefaultThreadCurrentCulture = null;
                scale.Stop();
                listener.Stop();
            }
        }

        [Fact]
        public void SeltaTroProxiesCallTheScaleService()
        {
            // Gross 12500. A tare of 100 gives net 12400. AutoTare takes the current gross as the
            // tare, so net becomes 0. The async tare of 300 then gives 12200.
            ScaleState.Apply("12500 kg");
            using (SuperTcpClientChannel channel = new SuperTcpClientChannel("127.0.0.1", 18195))
            {
                IScaleService scale = CoScaleService.Create(new BinMessage(), channel);
                scale.SetTare("Scale", 100);
                Assert.Equal(12400, scale.GetNet("Scale"));
                scale.AutoTare("Scale");
                Assert.Equal(0, scale.GetNet("Scale"));
                // An unknown scale name fails the call with a message containing "Unknown scale".
                // The async test below checks that EndGetGross raises the same error.
                Assert.Contains("Unknown scale", Assert.ThrowsAny<Exception>(() => scale.GetGross("Nope")).Message);

                IScaleService_Async async = new ScaleService_AsyncProxy(new BinMessage(), channel);
                async.EndSetTare(async.BeginSetTare("Scale", 300, null, null));
                Assert.Equal(12200, async.EndGetNet(async.BeginGetNet("Scale", null, null)));
                Assert.Contains("Unknown scale", Assert.ThrowsAny<Exception>(() => async.EndGetGross(async.BeginGetGross("Nope", null, null))).Message);
                scale.Reboot();
            }
        }
    }
}
