using System.Data;
using System.IO;
using ScaleServer;
using Xunit;

namespace Zendadex.Tests
{
    [Collection("Service")]
    public class TruckTests
    {
        /// <summary>
        /// The Oid of the ticket the confirmation lists and the tests update.
        /// </summary>
        private const string NewestTruck = "9c0e5b12-47aa-4f3b-8d60-2b9e7f1c5d02";
        private readonly ServiceFixture fixture;

        public TruckTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Reads the data file from disk with its schema, so the column comes back typed as bool.
        /// Returns null if the ticket is not found.
        /// </summary>
        private bool? SampleTaken()
        {
            DataSet data = new DataSet();
            data.ReadXml(fixture.DataFile, XmlReadMode.ReadSchema);
            foreach (DataRow row in data.Tables["Ticket"].Rows)
                if (row["Oid"].ToString() == NewestTruck) return (bool)row["SampleTaken"];
            return null;
        }

        [Fact]
        public void ConfirmationListsTheNewestTruck()
        {
            using (TestKiosk kiosk = new TestKiosk())
            {
                kiosk.Service.Login("Truck1");
                kiosk.Service.CompleteStep("1");
                Assert.Equal("OnConfirm Please Confirm|Created=12/14/26 02:05 PM, Truck=T-207, Hauler=N/A, Axles=6, Gross=39114", kiosk.Next("OnConfirm"));
                // Resets the station so it is not left waiting on the confirmation.
                kiosk.Service.Reset();
            }
        }

        [Fact]
        public void ConfirmMarksTheTicketAndOpensTheGate()
        {
            using (TestKiosk kiosk = new TestKiosk())
            {
                kiosk.Service.Login("Truck2");
                // Records the gate-open point before confirming. The later assertion only requires
                // that it changed.
                bool open = ScaleState.ReadPoint(Garbefen.GateController.GateOpenPoint);
                kiosk.Service.CompleteStep("1");
                kiosk.Service.Confirmed();
                Assert.True(SampleTaken());
                Assert.NotEqual(open, ScaleState.ReadPoint(Garbefen.GateController.GateOpenPoint));
                Assert.NotNull(kiosk.Next("OnStationReset"));
                Assert.NotNull(kiosk.Next("OnMenu"));

                // Choice 2 is "No Sample Taken", so confirming sets the same ticket's SampleTaken
                // back to false.
                kiosk.Service.CompleteStep("2");
                kiosk.Service.Confirmed();
                Assert.False(SampleTaken());
            }
        }

        [Fact]
        public void AnotherEntryWhileConfirmingCancels()
        {
            using (TestKiosk kiosk = new TestKiosk())
            {
                kiosk.Service.Login("Truck3");
                // Snapshot of the file text. Cancelling must leave it unchanged.
                string before = File.ReadAllText(fixture.DataFile);
                kiosk.Service.CompleteStep("1");
                Assert.NotNull(kiosk.Next("OnConfirm"));
                kiosk.Service.CompleteStep("2");
                Assert.NotNull(kiosk.Next("OnStationReset"));
                Assert.NotNull(kiosk.Next("OnMenu"));
                Assert.Equal(before, File.ReadAllText(fixture.DataFile));
            }
        }

        [Fact]
        public void NoTrucksIsAnErrorAndNoChosenTruckUpdatesNothing()
        {
            string settings = File.ReadAllText(LocalSettings.FileName);
            string empty = Path.Combine(fixture.Folder, "Empty.xml");
            DataSet data = new DataSet();
            data.ReadXml(fixture.DataFile, XmlReadMode.ReadSchema);
            data.Tables["Activity"].Clear();
            data.WriteXml(empty, XmlWriteMode.WriteSchema);
            System.Net.Sockets.TcpListener emptyServer = SqlServer.Program.Start(18434, empty);
            using (TestKiosk kiosk = new TestKiosk())
            {
                try
                {
                    kiosk.Service.Login("Truck4");
                    // The settings file is rewritten after login and before the step, so the
                    // step's query goes to the empty server.
                    File.WriteAllText(LocalSettings.FileName, settings.Replace("Port=" + ServiceFixture.SqlPort, "Port=18434"));
                    kiosk.Service.CompleteStep("1");
                    Assert.Equal("OnMessageDialog Error|No trucks found|1=OK", kiosk.Next("OnMessageDialog"));
                }
                finally
                {
                    // Restores the settings and stops the extra server even if the assertion
                    // fails.
                    File.WriteAllText(LocalSettings.FileName, settings);
                    emptyServer.Stop();
                }
                string before = File.ReadAllText(fixture.DataFile);
                // With no truck chosen, Confirmed shows no dialog within 1 s and writes nothing to
                // the data file.
                kiosk.Service.Confirmed();
                Assert.Null(kiosk.Next("OnMessageDialog", 1000));
                Assert.Equal(before, File.ReadAllText(fixture.DataFile));
            }
        }
    }
}
