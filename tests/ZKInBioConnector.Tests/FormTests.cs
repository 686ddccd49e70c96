namespace ZKInBioConnector.Tests
{
    using System.Linq;
    using Xunit;

    public class FormTests
    {
        [Fact]
        public void FormHostsTheDeviceControlAndItsTimer()
        {
            using (ZKInBioConnectorForm form = new ZKInBioConnectorForm(ConnectorTests.NewConnector("127.0.2.1")))
            {
                form.SetTimerInterval(500);
                form.EnableTimer();
                form.DisableTimer();

                Assert.Contains(form.ZkInBioDevice, form.Controls.Cast<System.Windows.Forms.Control>());
            }
        }
    }
}
