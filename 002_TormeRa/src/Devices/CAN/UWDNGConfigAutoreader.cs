/*
 * Holds the card-reader settings: three read-enable flags, a conditional-read switch and a
 * one-byte conditional-read time. Bytes turns these into a fixed 4-byte block, which
 * UWDNGConfigAll writes into its serialized form, and parses the same layout back. The copy
 * constructor and Clone make an independent copy, and equality and the hash both use all five
 * fields.
 */
using System;
using ObrivioUtilities;


namespace TormeRa.Devices.CAN
{
    #region UWDNGConfigAutoreader class implementation

    /// <summary>
    /// UWDNGConfigAutoreader class implementation
    /// </summary>
    public class UWDNGConfigAutoreader : ICloneable
    {
        /// <summary>
        /// Defaults are conditional read off, all three read types on and time 100. The
        /// parameterless constructor leaves these initializers in place.
        /// </summary>
        private bool mBoolConditionalReadEnabled = false;
        private bool mBoolReadUnique = true;
        private bool mBoolReadHitag = true;
        private bool mBoolReadHID = true;
        
        private byte mByteConditionalReadTime = 100;

        public UWDNGConfigAutoreader()
        {
        }

        /// <summary>
        /// Copies every field, so the copy compares equal to the source. The source must be
        /// non-null because its fields are read directly.
        /// </summary>
        public UWDNGConfigAutoreader(UWDNGConfigAutoreader tUWDNGConfigAutoreader)
        {
            mBoolReadUnique = tUWDNGConfigAutoreader.mBoolReadUnique;
            mBoolReadHitag = tUWDNGConfigAutoreader.mBoolReadHitag;
            mBoolReadHID = tUWDNGConfigAutoreader.mBoolReadHID;

            mBoolConditionalReadEnabled = tUWDNGConfigAutoreader.mBoolConditionalReadEnabled;
            mByteConditionalReadTime = tUWDNGConfigAutoreader.mByteConditionalReadTime;
        }

        /// <summary>
        /// True if Unique enabled, false otherwise
        /// </summary>
        public bool ReadUnique
        {
            get { return mBoolReadUnique; }
            set { mBoolReadUnique = value; }
        }
        /// <summary>
        /// True if Hitag enabled, false otherwise
        /// </summary>
        public bool ReadHitag
        {
            get { return mBoolReadHitag; }
            set { mBoolReadHitag = value; }
        }
        /// <summary>
        /// True if HID enabled, false otherwise
        /// </summary>
        public bool ReadHID
        {
            get { return mBoolReadHID; }
            set { mBoolReadHID = value; }
        }
        
        /// <summary>
        /// True if Conditional Read enabled, false otherwise
        /// </summary>
        public bool ConditionalReadEnabled
        {
            get { return mBoolConditionalReadEnabled; }
            set { mBoolConditionalReadEnabled = value; }
        }

        /// <summary>
        /// Conditional Read time [100 ms - 25500 ms]
        /// </summary>
        public byte ConditionalReadTime
        {
            get { return mByteConditionalReadTime; }
            set { mByteConditionalReadTime = value; }
        }

        /// <summary>
        /// Converts all Autoreader sub-configuration to byte array, or
        /// converts input byte array to Autoreader sub-configuration
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                // Byte 0 holds the read flags as bits (Unique 1, Hitag 2, HID 4) and byte 1 is 1
                // or 0 for conditional read. Byte 2 is the time and byte 3 is always 0. With the
                // defaults the block is 07 00 64 00.
                byte[] tByteResult = new byte[4];
                tByteResult[0] = (byte)((mBoolReadUnique) ? 1 : 0);
                tByteResult[0] |= (byte)((mBoolReadHitag) ? 2 : 0);
                tByteResult[0] |= (byte)((mBoolReadHID) ? 4 : 0); 
                tByteResult[1] = (byte)((mBoolConditionalReadEnabled) ? 1 : 0);
                tByteResult[2] = mByteConditionalReadTime;
                tByteResult[3] = 0; //Reserved
                return tByteResult;
            }
            set
            {
                // Arrays shorter than 3 bytes are ignored and leave every field unchanged. Byte 3
                // and any later bytes are never read, so a 3-byte array is enough.
                if (value.Length >= 3)
                {
                    // Only bits 0 to 2 of byte 0 are tested and other bits are ignored, so 0x0F
                    // and 0x07 give the same flags.
                    mBoolReadUnique = ((value[0] & 1) == 0) ? false : true;
                    mBoolReadHitag = ((value[0] & 2) == 0) ? false : true;
                    mBoolReadHID = ((value[0] & 4) == 0) ? false : true;
                    // Any nonzero byte 1 turns conditional read on, but the getter writes only 1.
                    // A block read in with byte 1 = 5 is therefore written back with byte 1 = 1.
                    mBoolConditionalReadEnabled = (value[1] > 0) ? true : false;
                    mByteConditionalReadTime = value[2];
                }
            }
        }

        public object Clone()
        {
            return new UWDNGConfigAutoreader(this);
        }

        /// <summary>
        /// Checks the same five fields that Bytes writes, so equal instances always produce
        /// identical blocks.
        /// </summary>
        public bool Equals(UWDNGConfigAutoreader x)
        {
            if (((object)x) == null)
            {
                return false;
            }
            if (x.mBoolReadUnique != mBoolReadUnique)
            {
                return false;
            }
            if (x.mBoolReadHitag != mBoolReadHitag)
            {
                return false;
            }
            if (x.mBoolReadHID != mBoolReadHID)
            {
                return false;
            }
            if ((x.mBoolConditionalReadEnabled != mBoolConditionalReadEnabled) || ((x.mByteConditionalReadTime != mByteConditionalReadTime)))
            {
                return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            UWDNGConfigAutoreader tUWDNGConfigAutoreader = obj as UWDNGConfigAutoreader;
            if ((object)tUWDNGConfigAutoreader == null)
            {
                return false;
            }
            return Equals(tUWDNGConfigAutoreader);
        }

        /// <summary>
        /// Built from the fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            // The flags take bits 0 to 3 and the time takes bits 8 to 15, so no two fields
            // overlap. The defaults give 1 ^ 2 ^ 4 ^ 0 ^ 25600 = 25607.
            return ((mBoolReadUnique) ? 1 : 0) ^ ((mBoolReadHitag) ? 2 : 0) ^ ((mBoolReadHID) ? 4 : 0) ^ ((mBoolConditionalReadEnabled) ? 8 : 0) ^ (mByteConditionalReadTime << 8);
        }

        /// <summary>
        /// ReferenceEquals covers the same-instance and both-null cases. The (object) casts keep
        /// the null checks from calling this operator again.
        /// </summary>
        public static bool operator ==(UWDNGConfigAutoreader x, UWDNGConfigAutoreader y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }
            return x.Equals(y);
        }

        public static bool operator !=(UWDNGConfigAutoreader x, UWDNGConfigAutoreader y)
        {
            return !(x == y);
        }
    }

    #endregion //UWDNGConfigAutoreader class implementation
}
