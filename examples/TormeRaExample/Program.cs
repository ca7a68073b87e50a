using System;
using System.Data;
using TormeRa.Devices.NX;
using TormeRa.Interfaces;

namespace TormeRaExample
{
    /// <summary>
    /// Lists the serial ports with the device answering on each, then reads the firmware of the
    /// PAC-P reader on the port given as argument (default: the first port that answered).
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            int tIntPort = -1;
            foreach (DataRow tRow in DeviceNX.AvailableSerialDeviceTable().Rows)
            {
                Console.WriteLine("COM " + tRow["Port"] + " - " + tRow["Device"]);
                if (tIntPort < 0 && (string)tRow["Device"] != "")
                {
                    tIntPort = (int)tRow["Port"];
                }
            }
            if (args.Length > 0)
            {
                tIntPort = int.Parse(args[0]);
            }
            if (tIntPort < 0)
            {
                Console.WriteLine("No reader found.");
                return 1;
            }

            CommunicationInterfaceConfigSerial tConfig = new CommunicationInterfaceConfigSerial();
            tConfig.PortNum = tIntPort;
            PACPL tPACPL = new PACPL(tConfig);
            string tStrFirmwareVersion = null;
            if (tPACPL.Connect())
            {
                tStrFirmwareVersion = tPACPL.FirmwareVersionGet();
                tPACPL.Disconnect();
            }
            Console.WriteLine("PAC-P firmware on COM " + tIntPort + ": " + (tStrFirmwareVersion ?? "no answer"));
            return tStrFirmwareVersion == null ? 1 : 0;
        }
    }
}
