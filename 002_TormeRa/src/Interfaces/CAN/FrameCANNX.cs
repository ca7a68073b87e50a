using System;
using System.Linq;

namespace TormeRa.Interfaces.CAN
{
    /// <summary>
    /// BRARODOR CAN frame domain class.
    /// </summary>
    public class FrameCANNX : ICloneable
    {

        #region Constants

        /// <summary>
        /// Minimal length of frame buffer.
        /// </summary>
        public const int LENGTH_FRAME_MIN = 6;

        /// <summary>
        /// Minimal length of commnad frame.
        /// </summary>
        public const int LENGTH_FRAME_COMMAND_MIN = 6;

        /// <summary>
        /// Minimal length of answer frame.
        /// </summary>
        public const int LENGTH_FRAME_ANSWER_MIN = 7;

        /// <summary>
        /// Maximal length of CAN frame data.
        /// </summary>
        public const int LENGTH_DATA_MAX = 63;

        /// <summary>
        /// Index of data length in NX frame buffer.
        /// </summary>
        public const int INDEX_LENGTH_DATA = 0;

        /// <summary>
        /// Index of ID in NX frame buffer.
        /// </summary>
        public const int INDEX_ID = 2;

        /// <summary>
        /// Index of data in NX frame buffer.
        /// </summary>
        public const int INDEX_DATA = 6;

        /// <summary>
        /// Bit pattern of direction flag.
        /// </summary>
        public const int FLAG_COMMAND = 1 << 27;

        /// <summary>
        /// Number of bits needed to get direction flag.
        /// </summary>
        public const int OFFSET_COMMAND_FLAG = 27;

        /// <summary>
        /// Bit pattern of device id.
        /// </summary>
        public const int MASK_DEVICE_ID = 0x3FFFF; // 18 bits

        /// <summary>
        /// Bit pattern of command ID.
        /// </summary>
        public const int MASK_COMMAND = 0x1FF; // 9 bits

        /// <summary>
        /// Device ID offset.
        /// </summary>
        public const int OFFSET_DEVICE_ID = 0;

        /// <summary>
        /// Command offset.
        /// </summary>
        public const int OFFSET_COMMAND = 18;

        /// <summary>
        /// Broadcast address.
        /// </summary>
        public const int ADDRESS_BROADCAST = 0;

        #endregion

        /// <summary>
        /// BRARODOR CAN commands.
        /// </summary>
        public enum CommandCode
        {
            // Common commands.
            LockFragTransmission = 0x0000,
            Echo = 0x0001,
            RtcGet = 0x0002,
            RtcSet = 0x0003,
            KeepOnline = 0x0005,

            // M-CAN-IN commands.
            ConfigMasterTimestampGet = 0x0010,
            ConfigMasterTimestampSet = 0x0011,
            ConfigMasterDataSet = 0x0012,

            // UWD-NG commands.
            ConfigDeviceTimestampGet = 0x0013,
            ConfigDeviceTimestampSet = 0x0014,
            ConfigDeviceDataSet = 0x0015,
            ConfigDeviceAutoReaderSet = 0x0016,
            ConfigDeviceIOSet = 0x0017,
            ConfigDeviceLEDAnnouncementSet = 0x0018,
            ConfigDeviceTimesSet = 0x0019,
            ConfigDeviceTransponderTypeSet = 0x001A,

            // UWD-NG miscellaneous commands.
            CANToUARTDataReceive = 0x00C0,
            CANToUARTDataSend = 0x00C1,

            // UWD-NG event commands.
            EventOccured = 0x00E0,
            EventCardRead = 0x00E1,
            EventFrontButton = 0x00E2,
            EventsParamGet = 0x00EC,
            EventGet = 0x00ED,
            EventExecute = 0x00EE,

            // UWD-NG bootloader commands.
            BootloaderRun = 0x00F0,
            BootloaderBoundariesGet = 0x00F1,
            BootloaderAddrSet = 0x00F2,
            BootloaderDataSet = 0x00F3,

            // Management commands.
            SerialNumGet = 0x00FB,
            SerialNumSet = 0x00FC,
            Reset = 0x00FD,
            FirmwareVersion = 0x00FE,

            // Restricted.
            Restricted = 0x1FF
        }
        
        /// <summary>
        /// BRARODOR CAN frame operation codes.
        /// </summary>
        public enum OperationCode
        {
            Error = 0x00,
            ParityError = 0x01,
            LengthError = 0x03,
            ParameterError = 0x04,
            Busy = 0x05,
            CANBusy = 0x06,
            CommandUnknown = 0x07,
            WrongPassword = 0x09,
            TimeOut = 0x16,
            FrameError = 0x19,
            NoAnswer = 0x1F,
            UnknownError = 0x31,
            Success = 0xFF
        }

        #region Fields

        /// <summary>
        /// Flag of answer.
        /// </summary>
        private Boolean mBoolAnswer;

        /// <summary>
        /// Command code.
        /// </summary>
        private Int32 mIntCommand = 1;
        
        /// <summary>
        /// Address.
        /// </summary>
        private int mIntAddress;

        /// <summary>
        /// Operation code.
        /// </summary>
        private byte mByteOperationCode;

        /// <summary>
        /// Data bytes.
        /// </summary>
        private byte[] mByetTabData;

        #endregion
        
        #region Construction.

        /// <summary>
        /// BRARODOR CAN frame default constructor.
        /// </summary>
        public FrameCANNX()
        {
            // We must have at least an empty array.
            this.mByetTabData = new byte[0];
        }
        
        /// <summary>
        /// BRARODOR CAN frame copy constructor.
        /// </summary>
        /// <param name="frame">BRARODOR CAN frame instance.</param>
        public FrameCANNX(FrameCANNX frame)
        {
            this.mBoolAnswer = frame.mBoolAnswer;
            this.mIntCommand = frame.mIntCommand;
            this.mIntAddress = frame.mIntAddress;
            this.mByteOperationCode = frame.mByteOperationCode;
            this.mByetTabData = new byte[frame.mByetTabData.Length];

            // Copy of data bytes.
            for (int i = 0; i < frame.mByetTabData.Length; i++)
            {
                this.mByetTabData[i] = frame.mByetTabData[i];
            }
        }
        
        /// <summary>
        /// BRARODOR CAN frame constructor.
        /// </summary>
        /// <param name="bytes">Buffer of BRARODOR CAN frame instance.</param>
        /// <exception cref="FrameParseException">Parsing error occurred.</exception>
        public FrameCANNX(byte[] bytes)
        {
            // We must have at least an empty array.
            this.mByetTabData = new byte[0];

            // Length of CAN frame must be sufficient.
            if ((bytes == null) || (bytes.Length < LENGTH_FRAME_MIN))
            {
                throw new FrameParseException();
            }

            // Get length.
            int length = 0;
            // The first two bytes hold a big-endian data length. In an answer frame this length
            // includes the trailing op code.
            length |= (int)bytes[0] << 8;
            length |= (int)bytes[1] << 0;

            // Length of data must be sufficient.
            if (length + LENGTH_FRAME_MIN > bytes.Length)
            {
                // The buffer must hold the 6-byte header plus the declared length. Extra trailing
                // bytes are ignored.
                throw new FrameParseException();
            }

            // Get ID.
            int id = 0;
            id |= (int)bytes[2] << 24;
            id |= (int)bytes[3] << 16;
            id |= (int)bytes[4] << 8;
            id |= (int)bytes[5] << 0;

            // Extract flag of CAN frame.
            if ((id & FLAG_COMMAND) == 0)
            {
                // Bit 27 set marks a command. When it is clear the frame is treated as an answer.
                mBoolAnswer = true;
            }

            // Extract command.
            this.mIntCommand = (id >> OFFSET_COMMAND) & 0x1FF;

            // Extract device ID from bits [0..17].
            this.mIntAddress = id & MASK_DEVICE_ID;

            // Copy data to CAN buffer.
            if (this.mBoolAnswer)
            {
                // Check length of frame buffer.
                if (length <= 0 || length > LENGTH_DATA_MAX)
                {
                    // An answer needs at least one byte for the op code, so a length of 0 is
                    // rejected.
                    throw new FrameParseException();
                }

                // The op code is the last declared byte. The bytes before it become Data, so a
                // length of 3 gives 2 data bytes.
                this.mByteOperationCode = bytes[LENGTH_FRAME_MIN + length - 1];

                // Construction of buffers.
                this.mByetTabData = new byte[length - 1];

                // Copy of data bytes.
                for (int i = 0; i < this.mByetTabData.Length; i++)
                {
                    this.mByetTabData[i] = bytes[LENGTH_FRAME_MIN + i];
                }
                
                return;
            }

            // Check length of frame buffer.
            if (length < 0 || length > LENGTH_DATA_MAX)
            {
                throw new FrameParseException();
            }

            // Construction of buffers.
            mByetTabData = new byte[length];

            // Copy of data bytes.
            for (int i = 0; i < length; i++)
            {
                this.mByetTabData[i] = bytes[LENGTH_FRAME_MIN + i];
            }
        }

        /// <summary>
        /// BRARODOR CAN frame constructor.
        /// </summary>
        /// <param name="frame">CAN frame.</param>
        /// <exception cref="FrameParseException">Invalid frame data.</exception>
        public FrameCANNX(FrameCAN frame)
        {
            // We must have at least an empty array.
            this.mByetTabData = new byte[0];

            // Extract device ID from bits [0..17].
            this.mIntAddress = frame.ID & MASK_DEVICE_ID;

            // Extract flag of CAN frame.
            if ((frame.ID & FLAG_COMMAND) == 0)
            {
                // Bit 27 set marks a command. When it is clear the frame is treated as an answer,
                // and the branch below takes the trailing op code, as the byte[] constructor does.
                mBoolAnswer = true;
            }

            // Extract command.
            this.mIntCommand = (frame.ID >> OFFSET_COMMAND) & 0x1FF;

            if (this.mBoolAnswer)
            {
                if (frame.Data.Length <= 0)
                {
                    throw new FrameParseException();
                }

                this.mByteOperationCode = frame.Data[frame.Data.Length - 1];

                // Construction of buffers.
                this.mByetTabData = new byte[frame.Data.Length - 1];

                // Copy of data bytes.
                byte[] bytesData = frame.Data;
                for(int i =0;i < this.mByetTabData.Length; i++)
                {
                    this.mByetTabData[i] = bytesData[i];
                }
            }
            else
            {
                // Construction of buffers.
                this.mByetTabData = new byte[frame.Data.Length];

                // Copy of data bytes.
                byte[] bytesData = frame.Data;
                for (int i = 0; i < this.mByetTabData.Length; i++)
                {
                    this.mByetTabData[i] = bytesData[i];
                }
            }
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Gets or sets flag of answer frame.
        /// </summary>
        public Boolean IsAnswer
        {
            get
            {
                return this.mBoolAnswer;
            }
            set
            {
                // Switching the direction changes whether DataLength and Bytes append an op code.
                // The Data contents stay the same.
                if (this.mBoolAnswer != value) {
                    this.mBoolAnswer = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets command code.
        /// </summary>
        public Int32 Command
        {
            get
            {
                return this.mIntCommand;
            }
            set
            {
                // The command is masked to 9 bits, so 0x200 becomes 0.
                this.mIntCommand = value & MASK_COMMAND;
            }
        }

        /// <summary>
        /// Gets or sets address of target.
        /// </summary>
        public Int32 Address
        {
            get
            {
                return this.mIntAddress;
            }
            set
            {
                // The address is masked to 18 bits. 0 is the broadcast address.
                this.mIntAddress = value & MASK_DEVICE_ID;
            }
        }

        /// <summary>
        /// Gets or sets operation code.
        /// </summary>
        public Byte OpCode
        {
            get
            {
                return this.mByteOperationCode;
            }
            set
            {
                this.mByteOperationCode = value;
            }
        }

        /// <summary>
        /// Gets read only length of data in CAN frame.
        /// </summary>
        public int DataLength
        {
            get
            {
                // For answers the length counts the op code on top of Data, so 4 data bytes give
                // 5.
                if (this.mBoolAnswer)
                {
                    // +OpCode
                    return this.mByetTabData.Length + 1;
                }
                else
                {
                    return this.mByetTabData.Length;
                }
            }
        }

        /// <summary>
        /// Gets or sets data of CAN frame.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return this.mByetTabData;
            }
            set
            {
                if (value == null)
                {
                    mByetTabData = new byte[0];
                }
                else
                {
                    int length = value.Length;

                    // Limitation of length according to data size limit.
                    if (length > LENGTH_DATA_MAX)
                    {
                        // Data longer than 63 bytes is cut without any error. The op code is
                        // stored separately and does not count toward this limit.
                        length = LENGTH_DATA_MAX;
                    }

                    // Construction of buffer.
                    this.mByetTabData = new byte[length];

                    // Copying of data.
                    for (int i = 0; i < length; i++)
                    {
                        this.mByetTabData[i] = value[i];
                    }
                }
            }
        }

        /// <summary>
        /// Gets read only buffer of this CAN frame.
        /// </summary>
        public Byte[] Bytes
        {
            get
            {
                // An answer needs one more byte than a command, for the op code at the end. For
                // example, 2 data bytes give 9 bytes for an answer and 8 for a command.
                int length = this.mByetTabData.Length + (this.mBoolAnswer ? LENGTH_FRAME_ANSWER_MIN : LENGTH_FRAME_COMMAND_MIN);

                // Creating BRARODOR CAN frame buffer.
                Byte[] bytes = new Byte[length];

                // Creating 32-bit ID of BRARODOR CAN frame.
                int id = 0;
                if (!this.mBoolAnswer)
                {
                    id |= FLAG_COMMAND;
                }
                id |= (MASK_COMMAND & this.mIntCommand) << OFFSET_COMMAND;
                // Bit 27 for commands, command bits 18 to 26 and address bits 0 to 17. For
                // example, command Echo to address 5 gives 0x08040005.
                id |= MASK_DEVICE_ID & this.mIntAddress;

                // Creating CAN frame.
                bytes[0] = (byte)(0xFF & (this.DataLength) >> 8);
                bytes[1] = (byte)(0xFF & (this.DataLength) >> 0);
                bytes[2] = (byte)(0xFF & id >> 24);
                bytes[3] = (byte)(0xFF & id >> 16);
                bytes[4] = (byte)(0xFF & id >> 8);
                bytes[5] = (byte)(0xFF & id >> 0);

                // Copy of data bytes.
                for (int i = 0; i < this.mByetTabData.Length; i++)
                {
                    bytes[LENGTH_FRAME_MIN + i] = this.mByetTabData[i];
                }
                
                // Adding op code for answer frame.
                if (this.mBoolAnswer)
                {
                    // The op code goes in the last position, after Data, which matches where the
                    // byte[] constructor reads it.
                    bytes[length - 1] = this.mByteOperationCode;
                }

                return bytes;
            }
        }

        #endregion

        #region ICloneable interface

        /// <summary>
        /// ICloneable interace implemenation.
        /// </summary>
        public object Clone()
        {
            return (new FrameCANNX(this));
        }

        #endregion
    }
}
