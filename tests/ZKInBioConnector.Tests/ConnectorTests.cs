namespace ZKInBioConnector.Tests
{
    using System;
    using System.Collections;
    using DeviceConnections;
    using AccessUtils;
    using Xunit;

    public class ConnectorTests
    {
        internal static ZKInBioConnector NewConnector(String ip, bool isC3 = false, int inbioEventTrigger = -1, bool needSentTwoCards = false, int numberToAddTwoCards = 0, bool realTimeMovs = false)
        {
            return new ZKInBioConnector("7", "Panel " + ip, "Hall", 0, ip, 4370, true, 1, "", isC3, false, true, false, new PushServer.PushServer(),
                false, inbioEventTrigger, false, false, needSentTwoCards, numberToAddTwoCards, false, 0, 0, 0, false, false, 0, realTimeMovs);
        }

        [Fact]
        public void UnsupportedOperationFailsAndReportsTheError()
        {
            ZKInBioConnector connector = NewConnector("127.0.0.1");
            DeviceConnErrorEventArgs error = null;
            connector.OnErrorConnectingDevice += (sender, e) => error = e;

            Assert.False(connector.ReadCard());

            Assert.NotNull(error);
            Assert.Equal("7", error.IdDevice);
            Assert.Equal("Panel 127.0.0.1", error.Name);
            Assert.Equal("127.0.0.1", error.Ip);
            Assert.Contains("ConnectCOM", error.LastErrorString);
        }

        [Fact]
        public void TimezoneStringCodesEachBlockAndZeroesTheRest()
        {
            ArrayList monday = new ArrayList();
            monday.Add(new DayScheduleBlock { StartTime = new TimeSpan(8, 30, 0), EndTime = new TimeSpan(12, 0, 0) });
            monday.Add(new DayScheduleBlock { StartTime = new TimeSpan(13, 0, 0), EndTime = new TimeSpan(18, 45, 0) });
            Hashtable week = new Hashtable();
            week[DayOfWeek.Monday] = monday;

            String tz = new DayScheduleBlock().GetTZStringZKInBio(week);

            Assert.StartsWith("SunTime1=0\tSunTime2=0\tSunTime3=0\tMonTime1=" + ((830 << 16) + 1200) + "\tMonTime2=" + ((1300 << 16) + 1845) + "\tMonTime3=0\tTueTime1=0\t", tz);
            Assert.EndsWith("SatTime3=0\t", tz);
            Assert.Equal(21, tz.Split('\t').Length - 1);
        }
    }
}
