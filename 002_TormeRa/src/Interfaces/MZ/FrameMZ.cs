using System;

namespace TormeRa.Interfaces.MZ
{
    /// <summary>
    /// This class represents a XMCTS data frame version 2.0 and the byte
    /// representation of this frame.
    /// </summary>
    /// <version>2.0</version>
    public class FrameMZ : Frame, ICloneable
    {
        #region Public constants.

        /// <summary>
        /// Minimum number of bytes composing a XMCTS protocol frame.
        /// </summary>
        public const int LENGTH_FRAME_MIN = 5;

        /// <summary>
        /// Maximum number of bytes composing a XMCTS protocol frame.
        /// </summary>
        public const int LENGTH_FRAME_MAX = 96;

        /// <summary>
        /// Minimum number of bytes composing a XMCTS protocol command frame.
        /// </summary>
        public const int LENGTH_FRAME_COMMAND_MIN = 5;

        /// <summary>
        /// Minimum number of bytes composing a XMCTS protocol answer frame.
        /// </summary>
        public const int LENGTH_FRAME_ANSWER_MIN = 6;

        /// <summary>
        /// Maximum number of bytes in data field.
        /// </summary>
        public const int LENGTH_DATA_MAX = 90;

        /// <summary>
        /// Index of field COMMAND in frame.
        /// </summary>
        public const int INDEX_COMMAND = 1;

        /// <summary>
        /// Index of field DATA_LENGTH in frame.
        /// </summary>
        public const int INDEX_DATA_LENGTH = 2;

        /// <summary>
        /// Index of field ID in frame.
        /// </summary>
        public const int INDEX_ID = 3;

        /// <summary>
        /// Index of field DATA in frame.
        /// </summary>
        public const int INDEX_DATA = 5;

        /// <summary>
        /// This flag if activated indentify the frame as an answer frame.
        /// </summary>
        public const int FLAG_ANSWER = 0x80;

        /// <summary>
        /// Mask for access the effective command (that decreases the command code corresponding to 
        /// the FLAG_ANSWER).
        /// </summary>
        public const int MASK_COMMAND = 0x7F;

        /// <summary>
        /// This value is used at byte zero to identify
        /// the beginning (start) of a new frame.
        /// </summary>
        public const byte IAC = 0xFF;

        #endregion

        #region Public enums.

        /// <summary>
        /// Ennumerates avaible commands in this protocol version.
        /// </summary>
        public enum CommandCode {
            /// <summary>
            /// Codes must stay below MASK_COMMAND (0x7F); the Command setter ignores 127.
            /// </summary>
            Echo = 0,
            FirmwareVersion = 1,
         }

        /// <summary>
        /// Ennumerates all operation status codes used to identify the result 
        /// of a command execution in the frame.
        /// </summary>
        public enum OperationCode
        {
            Success = 0,
            UnknownCommand = 1,
            SyntaxError = 2,
            ParametersError = 3,
            TxBufferFull = 4,
            BufferError = 5
        }

        #endregion

        #region Internal variables.

        /// <summary>
        /// This variable internally holds the current
        /// frame count to generate.
        /// </summary>
        private int m_frameID;

        /// <summary>
        /// Shared generator used for all frame IDs.
        /// </summary>
        private static readonly Random s_random = new Random();

        #endregion

        #region Constructors.

        /// <summary>
        /// New empty frame.
        /// </summary>
        public FrameMZ()
        {
            mIntCommand = 0;
            mByteStatus = 0;
            // Each new frame gets a random ID that is not zero and has no IAC byte.
            RegenerateFrameID();
        }

        /// <summary>
        /// New frame that is a copy of the source.
        /// </summary>
        /// <param name="frame">Source frame to copy attributed from.</param>
        public FrameMZ(FrameMZ frame)
            : base(frame)
        {
            this.m_frameID = frame.m_frameID;
        }

        /// <summary>
        /// New frame created from array of bytes
        /// according McSP default byte structure.
        /// </summary>
        /// <param name="bytes">Array of bytes (frame)</param>
        public FrameMZ(byte[] bytes)
            : base(bytes)
        {
            // Test basic frame configuration...
            if ((bytes.Length < FrameMZ.LENGTH_FRAME_MIN)
                || (bytes[0] != FrameMZ.IAC)
                || (bytes.Length > FrameMZ.LENGTH_FRAME_MAX)
                || (bytes[3] == FrameMZ.IAC)
                || (bytes[4] == FrameMZ.IAC)
                || ((bytes[1] & FrameMZ.FLAG_ANSWER) == 0 && bytes.Length < FrameMZ.LENGTH_FRAME_COMMAND_MIN)
                || ((bytes[1] & FrameMZ.FLAG_ANSWER) != 0 && bytes.Length < FrameMZ.LENGTH_FRAME_ANSWER_MIN)
                || (bytes[2] > FrameMZ.LENGTH_DATA_MAX)
               )
            {
                throw new FrameParseException();
            }

            if ((FrameMZ.FLAG_ANSWER & bytes[1]) != 0)
            {
                this.mBoolIsAnswer = true; // This bit indentify frame as an Answer...
            }
            this.mIntCommand = (byte)(FrameMZ.MASK_COMMAND & bytes[1]); // Command embended in the frame...
            // The ID is big-endian: bytes 0x12, 0x34 give 0x1234.
            this.m_frameID = (bytes[3] << 8) | bytes[4];

            int tDataFieldLen = bytes[2];
            this.mByteTabData = new byte[tDataFieldLen];
            int i = 0;
            int j = 0;
            for (; i < tDataFieldLen; i++)
            {
                // Declared length larger than the bytes present gives FrameParseException rather
                // than IndexOutOfRange.
                if ((FrameMZ.INDEX_DATA + j) >= bytes.Length)
                {
                    throw new FrameParseException();
                }

                this.mByteTabData[i] = bytes[FrameMZ.INDEX_DATA + j++];

                // Processing frame overhead byte 0xFF. The kind of byte cannot be sent without overhead
                // in all fields in the frame. The procedure fix the current index of data in array.
                if (this.mByteTabData[i] == FrameMZ.IAC)
                {
                    if (((5 + j) >= bytes.Length) || (bytes[5 + j++] != FrameMZ.IAC))
                    {
                        throw new FrameParseException();
                    }
                }
            }

            // In an answer the last decoded data byte is the status byte, which is removed from
            // Data.
            if (this.mBoolIsAnswer)
            {
                // An answer with length 0 has no status byte and is rejected.
                if (tDataFieldLen == 0)
                {
                    throw new FrameParseException();
                }

                tDataFieldLen--;
                this.mByteStatus = this.mByteTabData[tDataFieldLen];

                // Truncates data.
                byte[] tData = new byte[tDataFieldLen];
                System.Buffer.BlockCopy(this.mByteTabData, 0, tData, 0, tDataFieldLen);
                this.mByteTabData = tData;
            }
        }

        #endregion

        #region Implementation of abstract properties and methods from Frame.

        /// <summary>
        /// Sets or gets the given command.
        /// </summary>
        public override int Command
        {
            set
            {
                // Only commands 0–126 are accepted; 127 and above after masking are ignored.
                if ((FrameMZ.MASK_COMMAND & value) < FrameMZ.MASK_COMMAND)
                {
                    this.mIntCommand = FrameMZ.MASK_COMMAND & value;
                }
            }

            get { return this.mIntCommand; }
        }

        /// <summary>
        /// Accepts up to LENGTH_DATA_MAX (90) positions of data in this frame.
        /// </summary>
        public override byte[] Data
        {
            set
            {
                int i;
                // Longer input is cut to 90 bytes rather than rejected.
                int len = value.Length;
                if (len > FrameMZ.LENGTH_DATA_MAX)
                {
                    len = FrameMZ.LENGTH_DATA_MAX;
                }

                this.mByteTabData = new byte[len];
                for (i = 0; i < len; i++)
                {
                    this.mByteTabData[i] = value[i];
                }
            }

            get { return this.mByteTabData; }
        }

        /// <summary>
        /// Returns frame byte content according protocol map.
        /// </summary>
        override public byte[] Bytes
        {
            get
            {
                // Header is 5 bytes; eos adds one byte for each IAC that must be doubled.
                int cc = this.DataLength + 5;
                int eos = 0;
                for (int i=0; i < this.mByteTabData.Length; i++)
                {
                    if (this.mByteTabData[i] == FrameMZ.IAC)
                    {
                        eos++;
                    }
                }
                // The status byte is counted for escaping even when it is not written, because it
                // is written only for answers.
                if (this.mByteStatus == FrameMZ.IAC)
                {
                    eos++;
                }

                byte[] b = new byte[cc + eos];

                b[0] = FrameMZ.IAC;
                // The answer flag is put back in the high bit of the command byte.
                b[1] = (byte)(this.mIntCommand | (this.mBoolIsAnswer? FrameMZ.FLAG_ANSWER : 0));
                // The length field holds the decoded length; the doubled IAC bytes are not
                // included.
                b[2] = (byte)this.DataLength;
                int i2 = 3;
                b[i2++] = (byte)((this.m_frameID >> 8) & 0xFF);
                b[i2++] = (byte)(this.m_frameID & 0xFF);
                for (int i = 0; i < this.mByteTabData.Length; i++)
                {
                    b[i2++] = this.mByteTabData[i];

                    // This if is to upper layer processing to frame bytes and do not depend on the protocol definition
                    // beira IAC...
                    if (this.mByteTabData[i] == FrameMZ.IAC)
                    {
                        b[i2++] = FrameMZ.IAC;
                    }
                }
                if (this.mBoolIsAnswer)
                {
                    b[i2++] = this.mByteStatus;

                    // This if is to upper layer processing to frame bytes and do not depend on the protocol definition
                    // beira IAC...
                    if (this.mByteStatus == FrameMZ.IAC)
                    {
                        b[i2++] = FrameMZ.IAC;
                    }
               }
                return b;
            }
        }

        /// <summary>
        /// Gets and sets the actual frame identification which support synchronism
        /// between asynchronous transmission/reception.
        /// </summary>
        public int FrameID
        {
            get
            {
                return this.m_frameID;
            }
            set
            {
                // Only 0 is accepted; any other value is ignored, so the ID can only be cleared,
                // not chosen.
                if (value == 0)
                {
                    this.m_frameID = 0;
                }
            }
        }

        #endregion

        #region Implementation of interface methods.

        /// <summary>
        /// Generate a new instance of this frame as a clone of the source
        /// instance object.
        /// </summary>
        /// <returns>A clone of the current object.</returns>
        public override object Clone()
        {
            return new FrameMZ(this);
        }

        #endregion

        /// <summary>
        /// Regenerates the actual frame ID.
        /// </summary>
        public void RegenerateFrameID()
        {
            // One shared generator is used so that frames made close in time get different IDs.
            lock (s_random)
            {
                // Generate consistent identification...
                do
                {
                    // The range is 0–65534; 0 and any value with an 0xFF byte are drawn again.
                    this.m_frameID = s_random.Next(65535);
                }
                while ((this.m_frameID == 0)
                    || ((byte)((this.m_frameID >> 8) & 0xFF) == FrameMZ.IAC)
                    || ((byte)((this.m_frameID) & 0xFF) == FrameMZ.IAC)
                    );
            }
        }
    }
}
