/*
 * Holds the numeric codes the MWD7 class puts on the wire and reports to listeners: CommandsCodes
 * gives the command byte of each FrameNX request, and OperationsTypes names the step passed to
 * progress events during a multi-frame operation.
 */
using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;
using ObrivioUtilities;

namespace TormeRa.Devices.NX
{
    public partial class MWD7 : DeviceNX
    {
        /// <summary>
        /// Each value fits in one byte and is cast to byte when stored in FrameNX.Command;
        /// ConfigSIGA, ConfigSIGB and ConfigLED each serve both for reading and for writing
        /// settings.
        /// </summary>
        public enum CommandsCodes : int
        {
            SetInterfaceConfig  = 0x54,
            GetInterfaceConfig  = 0x56,
            SetTransponderType  = 0x02,
            GetTransponderType  = 0x04,
            TurnOnAntennaPower  = 0x10,
            Select              = 0x12,
            UniqueWrite         = 0x08,
            ReadData            = 0x1E,
            WriteData           = 0x1C,
            Halt                = 0x40,
            WriteSourceRSx      = 0x70,
            ReadSource          = 0x72,
            SetIOConfig         = 0x50,
            GetIOConfig         = 0x52,
            ConfigSIGA          = 0x5C,
            ConfigLED           = 0x5E,
            ConfigSIGB          = 0x60,
            LoginUser           = 0xB2,
            ChangeLoginUser     = 0xB4,
            LogoutUser          = 0xD6,
            SetAutoReaderConfig = 0x58,
            GetAutoReaderConfig = 0x5A,
            Reset               = 0xD0,
            FirmwareVersion     = 0xFE,
            RunBootloader       = 0xD2
        }//CommandsCodes

        /// <summary>
        /// Cast to byte for OnProgressStatusChanged; NOP is 0, the value sent in every final
        /// progress event.
        /// </summary>
        public enum OperationsTypes
        {
            NOP,
            CONN_CHECK,
            INTERFACE_CONFIG_READ,
            INTERFACE_CONFIG_WRITE,
            TRANSPONDER_CONFIG_READ,
            TRANSPONDER_CONFIG_WRITE,
            AUTOREADER_CONFIG_READ,
            AUTOREADER_CONFIG_WRITE,
            PORT_CONFIG_READ,
            PORT_CONFIG_WRITE,
            SIGNAL_CONFIG_READ,
            SIGNAL_CONFIG_WRITE,
            CARD_READ,
            COLOURS_CONFIG_READ,
            COLOURS_CONFIG_WRITE
        }//OperationsTypes
    }
}//TormeRa.Devices.NX
