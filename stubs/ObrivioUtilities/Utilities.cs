// Stand-in for the maker's utility library (ObrivioUtilities, also imported as NetrUtilities),
// which was not shipped. Only the members the project calls, written from their callers.
using System;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace ObrivioUtilities
{
    /// <summary>
    /// Text bound to an enum field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; }
    }

    public static class Utilities
    {
        /// <summary>
        /// Bytes as upper-case two-digit hex separated by single spaces ("FF FF FF").
        /// </summary>
        public static string ConvertByteArrayToStr(byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;
            return string.Join(" ", bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Hex text to bytes: spaces are ignored, digits are read in pairs and a last lone digit
        /// is a byte of its own, so half-typed text converts too. Empty or null text gives byte[0].
        /// </summary>
        public static byte[] ConvertStrToByteArray(string text)
        {
            string digits = (text ?? string.Empty).Replace(" ", string.Empty);
            byte[] bytes = new byte[(digits.Length + 1) / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(digits.Substring(2 * i, Math.Min(2, digits.Length - 2 * i)), 16);
            return bytes;
        }

        /// <summary>
        /// CRC-16/CCITT (polynomial 0x1021, initial value 0xFFFF).
        /// </summary>
        public static UInt16 CalcCRC(byte[] bytes)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in bytes)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        public static bool CompareByteArrays(byte[] first, byte[] second)
        {
            return first != null && second != null && first.SequenceEqual(second);
        }

        /// <summary>
        /// The machine's network interfaces: Name and IP (its IP addresses joined by ';').
        /// </summary>
        public static DataTable GetNICTable()
        {
            DataTable table = new DataTable("NIC");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("IP", typeof(string));
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                var addresses = nic.GetIPProperties().UnicastAddresses
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork || a.Address.AddressFamily == AddressFamily.InterNetworkV6)
                    .Select(a => a.Address.ToString());
                table.Rows.Add(nic.Name, string.Join(";", addresses));
            }
            return table;
        }
    }
}
