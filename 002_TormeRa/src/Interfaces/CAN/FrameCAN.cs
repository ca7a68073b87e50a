using System;
using System.Linq;

namespace TormeRa.Interfaces.CAN
{
    /// <summary>
    /// CAN Frame domain class.
    /// </summary>
    public class FrameCAN : ICloneable
    {
        #region Constants

        /// <summary>
        /// Minimal length of CAN frame.
        /// </summary>
        public const int LENGTH_FRAME_MIN = 6;

        /// <summary>
        /// Maximal length of CAN frame.
        /// </summary>
        public const int LENGTH_FRAME_MAX = LENGTH_FRAME_MIN + LENGTH_DATA_MAX;

        /// <summary>
        /// Maximal legth of CAN fraame data.
        /// </summary>
        public const int LENGTH_DATA_MAX = 8;

        /// <summary>
        /// Index of CAN frame flags.
        /// </summary>
        public const int INDEX_FLAGS = 0;

        /// <summary>
        /// Index of CAN frame data length.
        /// </summary>
        public const int INDEX_LENGTH_DATA = 1;

        /// <summary>
        /// Index of CAN frame ID.
        /// </summary>
        public const int INDEX_ID = 2;

        /// <summary>
        /// Index of CAN data.
        /// </summary>
        public const int INDEX_DATA = 6;

        /// <summary>
        /// Extended frame flag.
        /// </summary>
        public const int FLAG_EXTENDED = 1 << 0;

        /// <summary>
        /// Remote frame flag.
        /// </summary>
        public const int FLAG_REMOTE = 1 << 1;

        /// <summary>
        /// Mask of filter hit bits.
        /// </summary>
        public const int MASK_FILTER_HIT = 0x0f << 4; // 4 bits

        /// <summary>
        /// Mask of standard ID bits.
        /// </summary>
        public const int MASK_ID_SID = 0x07ff; // 11 bits

        /// <summary>
        /// Mask of extended ID bits.
        /// </summary>
        public const int MASK_ID_EID = 0x1fffffff; // 29 bits

        /// <summary>
        /// Offset of filter hit bits.
        /// </summary>
        public const int OFFSET_FILTER_HIT = 4;

        #endregion

        #region Fields

        /// <summary>
        /// Flag set for extended frame.
        /// </summary>
        protected bool m_flagExtended = true;

        /// <summary>
        /// Flag set for remote frame.
        /// </summary>
        protected bool m_flagRemote;

        /// <summary>
        /// Filter hit index.
        /// </summary>
        protected int m_filterHit;

        /// <summary>
        /// ID of this frame.
        /// </summary>
        protected int m_id;

        /// <summary>
        /// Content of this frame.
        /// </summary>
        protected Byte[] m_dataBytes;

        #endregion

        #region Construction

        /// <summary>
        /// CAN frame default constructor.
        /// </summary>
        public FrameCAN()
        {
            // Construction of byte array.
            this.m_dataBytes = new Byte[0];
        }

        /// <summary>
        /// CAN frame copy constructor.
        /// </summary>
        /// <param name="frame">CAN frame.</param>
        public FrameCAN(FrameCAN frame)
        {
            // Initialization.
            this.m_flagExtended = frame.m_flagExtended;
            // The copy keeps the raw ID with all 32 bits; masking to 11 or 29 bits happens only
            // when ID or Bytes is read.
            this.m_flagRemote = frame.m_flagRemote;
            this.m_filterHit = frame.m_filterHit;
            this.m_id = frame.m_id;
            this.m_dataBytes = new Byte[frame.m_dataBytes.Length];

            // Copy of data bytes.
            for (int i = 0; i < frame.m_dataBytes.Length; i++)
            {
                // Each clone gets its own data array, so changing one frame's Data contents never
                // affects the other.
                this.m_dataBytes[i] = frame.m_dataBytes[i];
            }
        }

        /// <summary>
        /// CAN frame constructor.
        /// </summary>
        /// <param name="bytes">Bytes from UWD-NG device buffer.</param>
        /// <exception cref="FrameParseException">Invalid frame may occur.</exception>
        public FrameCAN(byte[] bytes)
        {
            // Construction of buffers.
            this.m_dataBytes = new Byte[0];

            // Correct frame length is required.
            if ((bytes[INDEX_LENGTH_DATA] > LENGTH_DATA_MAX) || (bytes.Length > LENGTH_FRAME_MAX))
            {
                // The data length byte must be at most 8 and the whole buffer at most 14 bytes.
                // The buffer is not checked against the declared length, so a short buffer fails
                // later with an index error.
                throw new FrameParseException();
            }

            // Decoding of frame flags.
            this.m_flagExtended = ((bytes[INDEX_FLAGS] & FLAG_EXTENDED) != 0);
            // Bit 0 marks an extended frame and bit 1 a remote frame. Bits 4 to 7 carry the filter
            // hit, so flags 0x31 gives extended, not remote, and filter hit 3.
            this.m_flagRemote = ((bytes[INDEX_FLAGS] & FLAG_REMOTE) != 0);

            // Decoding of filter hit.
            this.m_filterHit = (bytes[INDEX_FLAGS] & MASK_FILTER_HIT) >> OFFSET_FILTER_HIT;

            // Decoding of ID.
            this.m_id = (bytes[2] << 24) | (bytes[3] << 16) |  (bytes[4] << 8) | bytes[5];

            // Construction of buffers.
            this.m_dataBytes = new Byte[bytes[INDEX_LENGTH_DATA]];

            // Copy of data bytes.
            for (int i = 0; i < bytes[INDEX_LENGTH_DATA]; i++)
            {
                // Data starts right after the 6-byte header, so a length of 8 reads bytes 6 to 13.
                this.m_dataBytes[i] = bytes[INDEX_DATA + i];
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets flag of extended frame.
        /// </summary>
        public bool IsExtended
        {
            get
            {
                return this.m_flagExtended;
            }
            set
            {
                this.m_flagExtended = value;
            }
        }

        /// <summary>
        /// Gets or sets flag of remote frame.
        /// </summary>
        public bool IsRemote
        {
            get
            {
                return this.m_flagRemote;
            }
            set
            {
                this.m_flagRemote = value;
            }
        }

        /// <summary>
        /// Gets read only filter hit.
        /// </summary>
        public int FilterHit
        {
            get
            {
                return this.m_filterHit;
            }
        }

        /// <summary>
        /// Gets or sets CAN frame ID.
        /// </summary>
        public int ID
        {
            get
            {
                // A standard frame exposes only 11 ID bits and an extended frame 29. Switching
                // IsExtended changes what ID returns without changing the stored value.
                return this.m_flagExtended ? this.m_id & MASK_ID_EID : this.m_id & MASK_ID_SID;
            }
            set
            {
                this.m_id = value;
            }
        }

        /// <summary>
        /// Gets read only length of CAN frame data.
        /// </summary>
        public int DataLength
        {
            get
            {
                return this.m_dataBytes.Length;
            }
        }

        /// <summary>
        /// Gets or sets CAN frame data.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return this.m_dataBytes;
            }
            set
            {
                if (value == null)
                {
                    this.m_dataBytes = new byte[0];
                }
                else
                {
                    int length = value.Length;
                    
                    // Limitation of length according to data size limit.
                    if (length > LENGTH_DATA_MAX)
                    {
                        // Data longer than 8 bytes is cut to the first 8 without any error.
                        length = LENGTH_DATA_MAX;
                    }
                    
                    // Construction of buffer.
                    this.m_dataBytes = new byte[length];

                    // Copying of data.
                    for (int i = 0; i < length; i++)
                    {
                        this.m_dataBytes[i] = value[i];
                    }
                }
            }
        }

        /// <summary>
        /// Gets read only Bytes of current CAN frame.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                // Creating final set of bytes.
                byte[] bytes = new byte[LENGTH_FRAME_MIN + this.m_dataBytes.Length];

                // Getting CAN frame flags.
                bytes[INDEX_FLAGS] = 0;
                if (this.m_flagExtended) bytes[INDEX_FLAGS] |= FLAG_EXTENDED;
                // The filter hit is never written back, so a decoded frame's upper flag bits come
                // out as zero.
                if (this.m_flagRemote) bytes[INDEX_FLAGS] |= FLAG_REMOTE;

                // Getting CAN frame data length.
                bytes[INDEX_LENGTH_DATA] = (byte)this.m_dataBytes.Length;

                // Getting ID.
                int id;
                if (this.m_flagExtended)
                {
                    id = this.m_id & MASK_ID_EID;
                }
                else
                {
                    id = this.m_id & MASK_ID_SID;
                }
                bytes[2] = (byte)((id >> 24) & 0xFF);
                bytes[3] = (byte)((id >> 16) & 0xFF);
                bytes[4] = (byte)((id >> 8) & 0xFF);
                // The ID is written big-endian after masking to 11 or 29 bits. For example, a
                // standard frame with ID 0x123 becomes 00 00 01 23.
                bytes[5] = (byte)((id >> 0) & 0xFF);

                // Copying CAN frame data to the final buffer.
                for (int i = 0; i < this.m_dataBytes.Length; i++)
                {
                    bytes[INDEX_DATA + i] = this.m_dataBytes[i];
                }

                // Return final set of bytes.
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
            return (new FrameCAN(this));
        }

        #endregion
    }
}
