using System;
using System.Data;
using System.Linq;
using TormeRa.Devices.NX;
using Xunit;

namespace SecurityCoder.Tests.TormeRaTests
{
    /// <summary>
    /// Runs under stubs/reader/start.sh (READER_PORT, READER_DIR).
    /// </summary>
    public class DeviceNXTests
    {
        [Fact]
        public void AvailableSerialDeviceTableFindsReader()
        {
            int tIntPort = int.Parse(Environment.GetEnvironmentVariable("READER_PORT") ?? "7");
            string tStrDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Environment.GetEnvironmentVariable("READER_DIR") ?? tStrDirectory;
            try
            {
                DataRow tRow = DeviceNX.AvailableSerialDeviceTable().Rows.Cast<DataRow>().Single(r => (int)r["Port"] == tIntPort);
                Assert.StartsWith("PAC-PU", (string)tRow["Device"]);
            }
            finally
            {
                Environment.CurrentDirectory = tStrDirectory;
            }
        }
    }
}
