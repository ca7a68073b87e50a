using System.Data;
using System.Linq;
using TormeRa.Devices.NX;
using Xunit;

namespace SecurityCoder.Tests.TormeRaTests
{
    public class DeviceNXTests : ReaderTest
    {
        [Fact]
        public void AvailableSerialDeviceTableFindsReader()
        {
            DataRow tRow = DeviceNX.AvailableSerialDeviceTable().Rows.Cast<DataRow>().Single(r => (int)r["Port"] == Port);
            Assert.StartsWith("PAC-PU", (string)tRow["Device"]);
        }
    }
}
