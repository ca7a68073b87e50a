using System;

namespace TormeRa.Interfaces.NX
{
    /// <summary>
    /// NX serial protocol frame. Wire layout:
    ///   request: FF LEN ADDR CMD DATA... CHK
    ///   answer:  FF LEN ADDR CMD|0x01 STATUS DATA... CHK
    /// FF is the start byte; LEN is the total frame length in bytes, FF and CHK included (so at
    /// most 255 bytes, no escaping); ADDR is the device address (the device answers with the
    /// address it was asked with); CMD is even in requests and the answer carries CMD | 0x01
    /// (Command gives the bare even code, IsAnswer tells answers apart); STATUS is only in answers
    /// (StatusCodes); CHK is the XOR of every byte before it, FF included.
    /// DataLength counts the status byte for answers (a 16-byte block read gives 17).
    /// </summary>
    public class FrameNX : Frame
    {
        #region Public constants

        /// <summary>
        /// Start byte of every frame.
        /// </summary>
        public const byte START = 0xFF;

        /// <summary>
        /// Bit of the command byte that marks an answer.
        /// </summary>
        public const byte FLAG_ANSWER = 0x01;

        /// <summary>
        /// Bytes around the data of a request: FF, LEN, ADDR, CMD and CHK.
        /// </summary>
        public const int LENGTH_FRAME_COMMAND_MIN = 5;

        /// <summary>
        /// Answer status codes (Frame.Status).
        /// </summary>
        public static class StatusCodes
        {
            public const byte SUCCESS = 0xFF;
            public const byte NOT_ALLOWED = 0x09;
            public const byte ERROR = 0x01;
        }

        /// <summary>
        /// Answer status codes as compared with (int) casts.
        /// </summary>
        public enum DataInfosCodes
        {
            RESPONSE_OPERATION_SUCCESS = StatusCodes.SUCCESS,
            RESPONSE_INVALID_REGISTER = StatusCodes.ERROR
        }

        #endregion

        protected byte mByteAddress;

        #region Constructors

        /// <summary>
        /// Empty request frame.
        /// </summary>
        public FrameNX()
            : base()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public FrameNX(FrameNX frame)
            : base(frame)
        {
            mByteAddress = frame.mByteAddress;
        }

        /// <summary>
        /// Frame parsed from received bytes; throws FrameParseException when the start byte, the
        /// length, the checksum or the size do not fit the layout.
        /// </summary>
        public FrameNX(byte[] bytes)
            : base()
        {
            if (bytes == null || bytes.Length < LENGTH_FRAME_COMMAND_MIN || bytes[0] != START || bytes[1] != bytes.Length
                || ((bytes[3] & FLAG_ANSWER) != 0 && bytes.Length < LENGTH_FRAME_COMMAND_MIN + 1))
            {
                throw new FrameParseException();
            }

            byte tByteCheckSum = 0;
            for (int i = 0; i < bytes.Length - 1; i++)
            {
                tByteCheckSum ^= bytes[i];
            }
            if (tByteCheckSum != bytes[bytes.Length - 1])
            {
                throw new FrameParseException();
            }

            mByteAddress = bytes[2];
            mBoolIsAnswer = (bytes[3] & FLAG_ANSWER) != 0;
            mIntCommand = bytes[3] & ~FLAG_ANSWER;

            int tIntDataIndex = 4;
            if (mBoolIsAnswer)
            {
                mByteStatus = bytes[tIntDataIndex++];
            }
            mByteTabData = new byte[bytes.Length - 1 - tIntDataIndex];
            Buffer.BlockCopy(bytes, tIntDataIndex, mByteTabData, 0, mByteTabData.Length);
        }

        #endregion

        /// <summary>
        /// Device address.
        /// </summary>
        public byte Address
        {
            get { return mByteAddress; }
            set { mByteAddress = value; }
        }

        /// <summary>
        /// Frame in its wire form.
        /// </summary>
        public override byte[] Bytes
        {
            get
            {
                int tIntLength = LENGTH_FRAME_COMMAND_MIN + DataLength;
                byte[] tByteTab = new byte[tIntLength];
                int tIntIndex = 0;

                tByteTab[tIntIndex++] = START;
                tByteTab[tIntIndex++] = (byte)tIntLength;
                tByteTab[tIntIndex++] = mByteAddress;
                tByteTab[tIntIndex++] = (byte)(mIntCommand | (mBoolIsAnswer ? FLAG_ANSWER : 0));
                if (mBoolIsAnswer)
                {
                    tByteTab[tIntIndex++] = mByteStatus;
                }
                Buffer.BlockCopy(mByteTabData, 0, tByteTab, tIntIndex, mByteTabData.Length);

                for (int i = 0; i < tIntLength - 1; i++)
                {
                    tByteTab[tIntLength - 1] ^= tByteTab[i];
                }
                return tByteTab;
            }
        }

        /// <summary>
        /// Returns a copy of this frame.
        /// </summary>
        public override object Clone()
        {
            return new FrameNX(this);
        }
    }
}
