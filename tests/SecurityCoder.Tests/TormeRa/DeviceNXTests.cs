/*
 * Tests that talk to a real reader on the serial port given by ReaderTest's Port. One finds that
 * port in the device table; the other checks that the SL1 card init returns false once
 * Field("remove") has run.
 */
using System.Data;
using System.Linq;
using TormeRa.Devices.NX;
using TormeRa.Interfaces;
using Xunit;

namespace SecurityCoder.Tests.TormeRaTests
{
    public class DeviceNXTests : ReaderTest
    {
        [Fact]
        public void AvailableSerialDeviceTableFindsReader()
        {
            // Single throws when no row, or more than one row, has this port, so the test also
            // fails on a missing or duplicated reader.
            DataRow tRow = DeviceNX.AvailableSerialDeviceTable().Rows.Cast<DataRow>().Single(r => (int)r["Port"] == Port);
            Assert.StartsWith("PAC-PU", (string)tRow["Device"]);
        }

        // a new card's SL1 init with no card in the field fails with false
        [Fact]
        public void InitCardSL1WithNoCardFails()
        {
            Field("remove");
            PACPL tPACPL = new PACPL(new CommunicationInterfaceConfigSerial { PortNum = Port });
            Assert.True(tPACPL.Connect());
            try
            {
                byte[] tByteTabKey = new byte[16];
                Assert.False(tPACPL.InitCardSL1(tByteTabKey, tByteTabKey, tByteTabKey, tByteTabKey, tByteTabKey));
            }
            finally
            {
                // Disconnect runs in finally, so the port is released even when an assertion
                // throws.
                tPACPL.Disconnect();
            }
        }
    }
}
