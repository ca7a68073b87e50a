using System;

namespace TormeRa.Interfaces.MIWI
{
    /// <summary>
    /// Class representing MIWI frame. Each Miwi frame contains LLA frame.
    /// MIWI frame is organised according to the mockup TP1enFrejm.pdf.
    /// </summary>
    public class FrameMIWI : ICloneable
    {
        #region Constants
        /// <summary>
        /// Minimal size of the frame.
        /// 4 bytes are for device ID.
        /// 1 byte is for command value.
        /// 1 byte is for operation code or answer.
        /// </summary>
        public const int LENGTH_FRAME_MIN = 6;
        /// <summary>
        /// Maximal size of the frame.
        /// 4 bytes are for device ID.
        /// 1 byte is for command value.
        /// 1 byte is for operation code or answer.
        /// 19 bytes are for data.
        /// </summary>
        public const int LENGTH_FRAME_MAX = 25;
        /// <summary>
        /// Maximal size of data in one frame.
        /// </summary>
        public const int LENGTH_DATA_MAX = 19;

        /// <summary>
        /// ID of device.
        /// </summary>
        public const int INDEX_ADDRESS = 0;
        /// <summary>
        /// Command index.
        /// </summary>
        public const int INDEX_CMD = 4;
        /// <summary>
        /// Answer or operation code index.
        /// </summary>
        public const int INDEX_STATUS = 5;
        /// <summary>
        /// Index of data.
        /// </summary>
        public const int INDEX_DATA = 6;

        /// <summary>
        /// Flag for answer.
        /// </summary>
        public const int FLAG_ANSWER = 0x80;
        /// <summary>
        /// Mask for operation code.
        /// </summary>
        public const int MASK_STATUS = 0x7F;
        #endregion

        #region Embedded types
        /// <summary>
        /// Types of commands.
        /// </summary>
        public enum CommandCode
        {
            /// <summary>
            /// Set actual time.
            /// </summary>
            RTCSet = 1,
            /// <summary>
            /// Set zones.
            /// </summary>
            ZonesSet = 2,
            /// <summary>
            /// Black list set.
            /// </summary>
            BlackListSet = 3,
            /// <summary>
            /// Configuration of CRC.
            /// </summary>
            ConfigCRCGet = 4,
            /// <summary>
            /// Set application key.
            /// </summary>
            AplicationKeySet = 5,
            /// <summary>
            /// Event occurred.
            /// </summary>
            EventOccurred = 6,
            /// <summary>
            /// Event pointer.
            /// </summary>
            EventPointerSet = 7,
            /// <summary>
            /// Annoucements.
            /// </summary>
            AnnouncementsSet = 8,
            /// <summary>
            /// Configuration set.
            /// </summary>
            ConfigSet = 9,
            /// <summary>
            /// Buffer control.
            /// </summary>
            BufferCtrl = 10,
            /// <summary>
            /// Read active nodes.
            /// </summary>
            IsAlive = 11,
            /// <summary>
            /// End of transmission.
            /// </summary>
            EndOfTransmission = 82,
            /// <summary>
            /// Echo is used for testing.
            /// </summary>
            Echo = 113
        }

        /// <summary>
        /// Status of command execution.
        /// </summary>
        public enum OperationCode
        {
            /// <summary>
            /// Success flag.
            /// </summary>
            Success = 0,
            /// <summary>
            /// Error flag.
            /// </summary>
            Error = 14,
        }
        #endregion

        #region Declaration

        /// <summary>
        /// Operation code.
        /// </summary>
        protected int mIntOperationCode;

        /// <summary>
        /// Unique ID of device.
        /// </summary>
        protected int mIntAddress;
        
        /// <summary>
        /// Answer.
        /// </summary>
        protected bool mBoolAnswer;
        
        /// <summary>
        /// Actual command.
        /// </summary>
        protected int mIntCmd = 0x71;

        /// <summary>
        /// Data.
        /// </summary>
        protected byte[] mByteTabData;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FrameMIWI()
        {
            mByteTabData = new byte[0];
        }

        /// <summary>
        /// Copy constructor, deep copy.
        /// </summary>
        /// <param name="tFrameMIWI"></param>
        public FrameMIWI(FrameMIWI tFrameMIWI)
        {
            mIntCmd = tFrameMIWI.mIntCmd;
            mIntOperationCode = tFrameMIWI.mIntOperationCode;
            mIntAddress = tFrameMIWI.mIntAddress;
            mBoolAnswer = tFrameMIWI.mBoolAnswer;

            mByteTabData = new byte[tFrameMIWI.mByteTabData.Length];
            for (int i = 0; i < tFrameMIWI.mByteTabData.Length; i++)
            {
                mByteTabData[i] = tFrameMIWI.mByteTabData[i];
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tByteTab">Byte tab with frame.</param>
        public FrameMIWI(byte[] tByteTab)
        {
            // Byte 4 is the command; zero is refused, matching the Command setter.
            if ((tByteTab == null) || (tByteTab.Length < 6) || (tByteTab.Length > LENGTH_FRAME_MAX) ||
                (tByteTab[4] == 0))
            {
                // exception
                throw new FrameParseException();
            }

            // device ID
            mIntAddress = tByteTab[0];
            // Four bytes, most significant first; e.g. 01 02 03 04 gives 0x01020304. A first byte
            // of 0x80 or more gives a negative int.
            mIntAddress <<= 8;
            mIntAddress += tByteTab[1];
            mIntAddress <<= 8;
            mIntAddress += tByteTab[2];
            mIntAddress <<= 8;
            mIntAddress += tByteTab[3];

            // command
            mIntCmd = tByteTab[4];

            // status
            mIntOperationCode = tByteTab[5] & MASK_STATUS;
            // Bit 7 of the status byte is the answer flag and the low seven bits are the op code;
            // e.g. 0x8E gives an answer with op code 14.
            mBoolAnswer = ((tByteTab[5] & FLAG_ANSWER) != 0);

            // data
            mByteTabData = new byte[tByteTab.Length - 6];
            for (int i = 0; i < mByteTabData.Length; i++)
            {
                mByteTabData[i] = tByteTab[6 + i];
            }
        }
        #endregion

        /// <summary>
        /// Answer flag.
        /// </summary>
        public bool IsAnswer
        {
            set
            {
                if (mBoolAnswer != value)
                {
                    mBoolAnswer = value;
                }
            }
            get
            {
                return mBoolAnswer;
            }
        }
        /// <summary>
        /// Command in miwi frame.
        /// </summary>
        public int Command
        {
            set
            {
                // Zero is ignored, so the command is never cleared; the default is 0x71, the Echo
                // command.
                if (value != 0)
                {
                    // set value
                    mIntCmd = value;
                }
            }
            get
            {
                return mIntCmd;
            }
        }
        /// <summary>
        /// Device ID - address in NT.
        /// </summary>
        public int DeviceID
        {
            set
            {
                mIntAddress = value;
            }
            get
            {
                return mIntAddress;
            }
        }
        /// <summary>
        /// Op-code.
        /// </summary>
        public int OpCode
        {
            set
            {
                // Masked to seven bits so it cannot clash with the answer flag in the status byte.
                mIntOperationCode = (value & MASK_STATUS);
            }
            get
            {
                return mIntOperationCode;
            }
        }
        /// <summary>
        /// Length of data.
        /// </summary>
        public int DataLength
        {
            get
            {
                return mByteTabData.Length;
            }
        }
        /// <summary>
        /// Data of frame.
        /// </summary>
        public byte[] Data
        {
            set
            {
                if (value == null)
                {
                    mByteTabData = new byte[0];

                    return;
                }

                int intLength = value.Length;
                    if (intLength > LENGTH_DATA_MAX)
                    {
                        // Longer data is silently cut to 19 bytes, keeping the frame at 25 bytes
                        // or less.
                        intLength = LENGTH_DATA_MAX;
                    }

                mByteTabData = new byte[intLength];
                for (int i = 0; i < intLength; i++)
                {
                    mByteTabData[i] = value[i];
                }
            }
            get
            {
                // Returns the held array itself, so changes to it change this frame.
                return mByteTabData;
            }
        }
        /// <summary>
        /// Bytes of current LLA frame.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                // One leading 0x02 byte ahead of the frame, so every byte sits one place past its
                // INDEX constant; this output cannot be passed back to the byte-array constructor
                // as is.
                byte[] byteTabFrame = new byte[FrameMIWI.LENGTH_FRAME_MIN + mByteTabData.Length + 1]; // STX + Frame

                // STX
                byteTabFrame[0] = 0x02;

                // device ID
                byteTabFrame[1] = (byte)((mIntAddress >> 24) & 0xff);  // MSB
                byteTabFrame[2] = (byte)((mIntAddress >> 16) & 0xff);
                byteTabFrame[3] = (byte)((mIntAddress >> 8) & 0xff);
                byteTabFrame[4] = (byte)(mIntAddress & 0xff);  // LSB

                byteTabFrame[5] = (byte)mIntCmd;        // command
                byteTabFrame[6] = (byte)mIntOperationCode;     // op code or status

                // answer
                if (mBoolAnswer)
                {
                    // Sets only the answer bit; the op code is already limited to seven bits.
                    byteTabFrame[6] |= 0x80;
                }

                // data
                for (int i = 0; i < mByteTabData.Length; i++)
                {
                    byteTabFrame[7 + i] = mByteTabData[i];
                }
                return byteTabFrame;
            }
        }

        /// <summary>
        /// Gets cloned instance of object.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new FrameMIWI(this); 
        }
    }
}
