/*
 * Represents one MZ2 protocol frame and converts it to and from its wire form. A frame starts with
 * the IAC byte 0xFF, then the command, a status byte whose top bit marks an answer, a two-byte
 * frame ID and a two-byte length field, both high byte first. The data follows, with every 0xFF
 * byte sent twice. The byte-array constructor parses and unescapes this layout, and Bytes rebuilds
 * it. RegenerateFrameID picks IDs with no 0xFF byte, so the ID bytes never equal IAC.
 */
using System;
using System.IO;

namespace TormeRa.Interfaces.MZ2
{
    public class FrameMZ2 : Frame, ICloneable
    {
        public enum OperationsCodes
        {
            Success = 0x00,
            UnknownCommand = 0x01,
            SyntaxError = 0x02,
            ParametersError = 0x03,
            TxBufferFull = 0x04,
            BufferError = 0x05,
        }

        public enum CommandsCodes
        {
            Echo = 0x00,
            FirmwareVersion = 0x01,
            RunBootloader = 0xFD,
            Reset = 0xFE,
        }

        public const int LENGTH_FRAME_MIN = 6;       // min frame length
        public const int LENGTH_FRAME_MAX = 512;      // max frame length
        public const int LENGTH_DATA_MAX = 506;      // max data length

        /// <summary>
        /// Byte offsets within the wire frame. The length field spans offsets 5 and 6, so data
        /// starts at 7.
        /// </summary>
        public const int INDEX_COMMAND = 1;      // index to frame command
        public const int INDEX_STATUS = 2;      // index to frame status
        public const int INDEX_ID = 3;      // index to frame id
        public const int INDEX_DATA_LENGTH = 5;      // index to payload length
        public const int INDEX_DATA = 7;      // start index to frame data

        /// <summary>
        /// Bit 7 of the status byte marks an answer, and the low seven bits hold the status value.
        /// </summary>
        public const int FLAG_ANSWER = 0x80;      // command/answer flag
        public const int MASK_STATUS = 0x7F;      // status mask

        public const byte IAC = 0xFF;    // IAC flag

        private int mIntFrameID;
        protected static System.Random mRandom;
        /// <summary>
        /// The last issued ID is static and shared by all frames, so two consecutively generated
        /// IDs always differ.
        /// </summary>
        private static int mIntFrameIDLast = 0;

        /// <summary>
        /// New frames start with command 0, status 0 and a freshly generated ID.
        /// </summary>
        public FrameMZ2() : base()
        {
            mIntCommand = 0;
            mByteStatus = 0;
            // gen id
            RegenerateFrameID();
        }

        /// <summary>
        /// Copies keep the same FrameID, so a clone still matches answers to the original request.
        /// </summary>
        public FrameMZ2(FrameMZ2 frame) : base(frame)
        {
            mIntFrameID = frame.mIntFrameID;
        }

        /// <summary>
        /// Parses a received frame. It requires the leading IAC, a total of 7 to 513 bytes and no
        /// IAC in the status, ID or length bytes. It then halves the length field to get the data
        /// length and rejects anything above LENGTH_DATA_MAX; for example, length bytes 00 14 give
        /// 20, so 10 data bytes.
        /// </summary>
        public FrameMZ2(byte[] bytes) : base(bytes)
        {
            if (bytes[0] != IAC) throw new FrameParseException();
            if ((bytes.Length < 7) || (bytes.Length > 513)) throw new FrameParseException();

            // checking the IAC in header bytes
            if ((bytes[2] == IAC) || (bytes[6] == IAC) || (bytes[5] == IAC) || (bytes[4] == IAC) || (bytes[3] == IAC)) throw new FrameParseException();

            int payloadLength = bytes[5];
            payloadLength <<= 8;
            payloadLength |= bytes[6];
            // two byte as one
            payloadLength /= 2;
            // check data length
            if ((payloadLength > LENGTH_DATA_MAX)) throw new FrameParseException();

            // check if it is an answer frame
            if ((FLAG_ANSWER & bytes[2]) != 0)
            {
                mBoolIsAnswer = true;
            }

            mIntCommand = bytes[1];

            // status from answer frame
            mByteStatus = (byte)(MASK_STATUS & bytes[2]);

            // two bytes created id
            mIntFrameID = bytes[3];
            mIntFrameID <<= 8;
            mIntFrameID |= bytes[4];

            //copy data and remove IAC when received
            mByteTabData = new byte[payloadLength];
            // copying from the source
            int iDest = 0;
            // iSource counts wire bytes and moves one further ahead of iDest for each escaped IAC.
            // For example, wire data 41 FF FF 42 with data length 3 gives 41 FF 42, while an FF
            // followed by any other byte throws FrameParseException.
            int iSource = 0;
            for (; iDest < payloadLength; iDest++)
            {
                // copying from source to destination
                mByteTabData[iDest] = bytes[INDEX_DATA + iSource];
                iSource++;
                // value is ok?
                if (mByteTabData[iDest] == IAC)
                {
                    // IAC must have second one
                    if (bytes[INDEX_DATA + iSource] != IAC)
                        throw new FrameParseException();
                    iSource++;
                }
            }
        }

        public override int Command
        {
            get
            {
                return mIntCommand;
            }
            set
            {
                mIntCommand = value;
            }
        }

        public override byte[] Data
        {
            get
            {
                return mByteTabData;
            }
            // Longer input is cut to LENGTH_DATA_MAX bytes. The array is copied, so later changes
            // to the caller's array do not affect the frame.
            set
            {
                int tLength = value.Length;
                if (tLength > LENGTH_DATA_MAX)
                    tLength = LENGTH_DATA_MAX;
                mByteTabData = new byte[tLength];
                for (int i = 0; i < tLength; i++)
                {
                    mByteTabData[i] = value[i];
                }
            }
        }

        public override byte Status
        {
            get
            {
                return mByteStatus;
            }
            // Only the low seven bits are kept. A non-zero status also marks the frame as an
            // answer, while zero leaves the answer flag as it was.
            set
            {
                mByteStatus = (byte)(MASK_STATUS & value);
                if ((MASK_STATUS & value) != 0) 
                {
                    mBoolIsAnswer = true;
                }
            }
        }

        /// <summary>
        /// Unlike the base class, this counts only the data bytes, with no extra byte for answers.
        /// </summary>
        public override int DataLength
        {
            get
            {
                return mByteTabData.Length;
            }
        }

		/// <summary>
		/// Serialises the frame: the status byte is ORed with the answer flag, and each 0xFF data
		/// byte is doubled. The output can therefore be longer than 7 plus the data length, while
		/// the length field still counts unescaped bytes.
		/// </summary>
		public override byte[] Bytes
        {
            get
            {
                // store in array but IAC replicate 
                MemoryStream tMemoryStream = new MemoryStream();
                tMemoryStream.WriteByte(IAC);
                tMemoryStream.WriteByte((byte)mIntCommand);
                tMemoryStream.WriteByte((byte)((mByteStatus) | (mBoolIsAnswer ? FLAG_ANSWER : 0)));
                tMemoryStream.WriteByte((byte)((mIntFrameID >> 8) & 0xFF));
                tMemoryStream.WriteByte((byte)(mIntFrameID & 0xFF));
                // The two bytes hold length*2, high byte first. For example, 10 bytes gives 00 14.
                tMemoryStream.WriteByte((byte)(((mByteTabData.Length * 2) >> 8) & 0xFF));
                tMemoryStream.WriteByte((byte)((mByteTabData.Length * 2) & 0xFF));

                for (int i = 0; i < mByteTabData.Length; i++)
                {
                    tMemoryStream.WriteByte(mByteTabData[i]);
                    if (mByteTabData[i] == IAC) tMemoryStream.WriteByte((byte)IAC);
                }

                byte[] tTabByte = tMemoryStream.ToArray();
                return tTabByte;
            }
		}

        public int FrameID
        {
            get
            {
                return mIntFrameID;
            }
            // Only 0 is stored; any other value leaves the ID unchanged. Non-zero IDs therefore
            // come only from RegenerateFrameID, the parser or a copy.
            set
            {
                if (value == 0) mIntFrameID = 0;
			}
		}

        public override object Clone()
        {
            return new FrameMZ2(this);
        }

        /// <summary>
        /// Draws from a shared Random seeded from the clock on first use; Next(0xFFFF) yields 0 to
        /// 0xFFFE. A repeat of the last ID is replaced by last*2+123, reduced modulo 0xFFFF if it
        /// exceeds 0xFFFF; for example, last 0x1234 gives 0x24E3. The loop retries until the ID is
        /// non-zero, differs from the last one and has neither byte equal to 0xFF, which matches
        /// the parser's IAC check on the ID bytes.
        /// </summary>
        public void RegenerateFrameID()
        {
            if (mRandom == null)
                mRandom = new System.Random((int)System.DateTime.Now.Ticks);
            do
            {
                mIntFrameID = mRandom.Next(0xFFFF);
                if (mIntFrameID == mIntFrameIDLast)
                {
                    mIntFrameID = (mIntFrameIDLast * 2) + 123;
                    if (mIntFrameID > 0xFFFF)
                    {
                        mIntFrameID = mIntFrameID % 0xFFFF;
                    }
                }
            } while ((mIntFrameID == 0) || (mIntFrameID == mIntFrameIDLast) || ((byte)((mIntFrameID >> 8) & 0xFF) == 0xFF) || ((byte)(mIntFrameID & 0xFF) == 0xFF));
            mIntFrameIDLast = mIntFrameID;
        }
    }
}
