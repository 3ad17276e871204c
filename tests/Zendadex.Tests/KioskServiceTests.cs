using System;
using Xunit;

namespace Zendadex.Tests
{
    [Collection("Service")]
    public class KioskServiceTests
    {
        [Fact]
        public void PingAndStationListGoThroughTheChannel()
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
    }
}
