/*
 * Exercises the kiosk service end to end through TestKiosk clients connected to the one shared
 * ServiceFixture server. Each test logs in under a station name no other test uses, because all
 * tests share the same running server. The tests then call service methods and read the pushed
 * events back as text lines. Most tests call Drain or Next with a prefix to step over events they
 * don't check, such as the menu sent at login. One test changes the server's private session
 * timeout through reflection and puts it back afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using RemObjects.SDK.Server;
using ScaleServer;
using Unattended;
using Xunit;

namespace Zendadex.Tests
{
    [Collection("Service")]
    public class KioskServiceTests
    {
        /// <summary>
        /// Common start of the menu line as TestKiosk formats it. Item 3 changes with the gate
        /// state, so tests append it or match only this prefix.
        /// </summary>
        private const string Menu = "OnMenu 1=Sample Taken, 2=No Sample Taken, ";
        private readonly ServiceFixture fixture;

        public KioskServiceTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void PingStationListAndLogOut()
        {
            using (TestKiosk kiosk = new TestKiosk())
            {
                Assert.True(kiosk.Service.Ping());
                kiosk.Service.Login("Channel1");
                Assert.Contains("Channel1", kiosk.Service.GetStationList());
                kiosk.Service.LogOut();
                Assert.DoesNotContain("Channel1", kiosk.Service.GetStationList());
            }
        }

        [Fact]
        public void LoginShowsTheMenuAndAnEmptyStationIsRefused()
        {
            using (TestKiosk kiosk = new TestKiosk())
            using (TestKiosk nameless = new TestKiosk())
            {
                Assert.True(kiosk.Service.Login("Menu1"));
                // After a successful login the menu arrives as an event. Next skips any other
                // events until one starts with OnMenu.
                Assert.Equal(Menu + "3=Disable Gate", kiosk.Next("OnMenu"));
                // An empty station name is refused. The assertion on the next line checks that the
                // refusal also left no empty entry in the station list.
                Assert.False(nameless.Service.Login(""));
                Assert.DoesNotContain("", kiosk.Service.GetStationList());
            }
        }

        [Fact]
        public void KeysReachTheOtherKiosksOfTheStationOnly()
        {
            using (TestKiosk sender = new TestKiosk())
            using (TestKiosk sameStation = new TestKiosk())
            using (TestKiosk otherStation = new TestKiosk())
            {
                sender.Service.Login("Keys1");
                sameStation.Service.Login("Keys1");
                otherStation.Service.Login("Keys2");
                sender.Service.SendKeys("123");
                Assert.Equal("OnKeys 123", sameStation.Next("OnKeys"));
                // The sender must not get its own keys. The test waits 500 ms for them before
                // accepting null.
                Assert.Null(sender.Next("OnKeys", 500));
                // Only 100 ms is needed here, because the 500 ms wait above has already given the
                // event time to arrive.
                Assert.Null(otherStation.Next("OnKeys", 100));
            }
        }

        [Fact]
        public void ResetSendsStationResetThenTheMenu()
        {
            using (TestKiosk kiosk = new TestKiosk())
            {
                kiosk.Service.Login("Reset1");
                // Discards the login menu. Otherwise the "On" prefix below would match that menu
                // instead of the reset.
                kiosk.Drain();
                kiosk.Service.Reset();
                // The prefix "On" matches every event, so this checks that OnStationReset is the
                // very first event after Reset.
                Assert.Equal("OnStationReset", kiosk.Next("On"));
                Assert.StartsWith(Menu, kiosk.Next("OnMenu"));
            }
        }

        [Fact]
        public void GateToggleFollowsTheMenu()
        {
            using (TestKiosk kiosk = new TestKiosk())
            {
                kiosk.Service.Login("Gate1");
                kiosk.Drain();
                kiosk.Service.CompleteStep("3");
                Assert.Equal(Menu + "3=Enable Gate", kiosk.Next("OnMenu"));
                Assert.True(ScaleState.ReadPoint(Garbefen.GateController.GateDisabledPoint));
                kiosk.Service.CompleteStep("3");
                Assert.Equal(Menu + "3=Disable Gate", kiosk.Next("OnMenu"));
                Assert.False(ScaleState.ReadPoint(Garbefen.GateController.GateDisabledPoint));
            }
        }

        [Fact]
        public void ServerPushesGoToTheNamedStation()
        {
            using (TestKiosk kiosk = new TestKiosk())
            {
                kiosk.Service.Login("Push1");
                // A push from the server reaches the kiosk logged in as Push1. Its buttons are
                // formatted as Value=Caption, giving "1=OK".
                fixture.Server.MessageDialog("Push1", "Note", "Hello", new[] { new MenuItem { Caption = "OK", Value = "1" } });
                Assert.Equal("OnMessageDialog Note|Hello|1=OK", kiosk.Next("OnMessageDialog"));
            }
        }

        [Fact]
        public void SignatureIsSavedAsAPngForTheStation()
        {
            using (TestKiosk kiosk = new TestKiosk())
            using (MemoryStream png = new MemoryStream())
            {
                kiosk.Service.Login("Sign1");
                using (Bitmap drawn = new Bitmap(200, 80)) drawn.Save(png, ImageFormat.Png);
                kiosk.Service.SaveSignature(new RemObjects.SDK.Types.Binary(png.ToArray()));
                // The saved file name starts with the station name and a space. Assert.Single
                // checks that exactly one such PNG exists.
                string[] saved = Directory.GetFiles(Path.Combine(fixture.Folder, "Signatures"), "Sign1 *.png");
                Assert.Single(saved);
                using (Image read = Image.FromFile(saved[0])) Assert.Equal(new Size(200, 80), read.Size);
            }
        }

        [Fact]
        public void AnUntouchedSessionTimesOutAndDropsItsKiosk()
        {
            // Reads the private static session manager of Server through reflection so the test
            // can shorten the timeout.
            MemorySessionManager sessions = (MemorySessionManager)typeof(Server).GetField("sessionManager", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            using (TestKiosk kiosk = new TestKiosk())
            {
                kiosk.Service.Login("Timeout1");
                try
                {
                    // The short timeout plus the 3 s sleep lets the untouched session expire. The
                    // finally block restores 600 so later tests on the shared server keep their
                    // sessions.
                    sessions.Timeout = 1;
                    Thread.Sleep(3000);
                }
                finally
                {
                    sessions.Timeout = 600;
                }
                Assert.DoesNotContain("Timeout1", kiosk.Service.GetStationList());
            }
        }
    }
}
