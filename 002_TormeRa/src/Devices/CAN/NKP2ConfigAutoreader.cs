/*
 * Holds three autoreader settings and converts them to and from a four-byte little-endian block
 * through Bytes. Callers either set the properties and then read Bytes, or assign a received block
 * to Bytes and then read the properties. Clone, both Equals overloads, GetHashCode and the
 * operators all work over the same three fields, so a round trip through Bytes yields an object
 * that compares equal to the source.
 */
using System;

namespace TormeRa.Devices.CAN
{
    public class NKP2ConfigAutoreader : ICloneable
    {
        private UInt16 mUShortSubdeviceType;
        private bool mBoolConditionalReadEnabled;
        /// <summary>
        /// Starts at 100 until a setter or Bytes replaces it; the property accepts the full byte
        /// range 0..255.
        /// </summary>
        private byte mByteConditionalReadTime = 100;

        public NKP2ConfigAutoreader() { }

        /// <summary>
        /// Copies every field of the source; Clone builds its new instance through this
        /// constructor.
        /// </summary>
        public NKP2ConfigAutoreader(NKP2ConfigAutoreader tNKP2ConfigAutoreader)
        {
            this.mUShortSubdeviceType = tNKP2ConfigAutoreader.mUShortSubdeviceType;
            this.mBoolConditionalReadEnabled = tNKP2ConfigAutoreader.mBoolConditionalReadEnabled;
            this.mByteConditionalReadTime = tNKP2ConfigAutoreader.mByteConditionalReadTime;
        }

        public ushort SubdeviceType
        {
            get
            {
                return mUShortSubdeviceType;
            }
            set
            {
                mUShortSubdeviceType = value;
            }
        }

        public bool ConditionalReadEnabled
        {
            get
            {
                return mBoolConditionalReadEnabled;
            }
            set
            {
                mBoolConditionalReadEnabled = value;
            }
        }

        public byte ConditionalReadTime
        {
            get
            {
                return mByteConditionalReadTime;
            }
            set
            {
                mByteConditionalReadTime = value;
            }
        }

        public byte[] Bytes
        {
            get
            {
                // Byte 0 holds the low half of SubdeviceType, byte 1 the high half, byte 2 the
                // flag as 1 or 0, and byte 3 ConditionalReadTime. For example, type 0x1234,
                // enabled and time 100 give 0x34, 0x12, 0x01, 0x64.
                byte[] lReturn = new byte[4];

                lReturn[0] = (byte)(mUShortSubdeviceType & 0xFF);
                lReturn[1] = (byte)((mUShortSubdeviceType >> 8) & 0xFF);
                lReturn[2] = (byte)(this.mBoolConditionalReadEnabled ? 1 : 0);
                lReturn[3] = (byte)(mByteConditionalReadTime);

                return lReturn;
            }
            set
            {
                // An array shorter than four bytes is ignored and every field keeps its value;
                // bytes past index 3 are never read.
                if (value.Length >= 4)
                {
                    // Rebuilds the little-endian value: the high byte is stored first and shifted
                    // up eight bits, then the low byte is ORed in.
                    this.mUShortSubdeviceType = value[1];
                    this.mUShortSubdeviceType <<= 8;
                    this.mUShortSubdeviceType |= value[0];

                    // Any nonzero byte counts as enabled, so 0x02 reads back as true and is
                    // written out again as 0x01.
                    this.mBoolConditionalReadEnabled = value[2] > 0 ? true : false;
                    this.mByteConditionalReadTime = value[3]; 

                }
            }
        }

        #region IClone

        public Object Clone()
        {
            return new NKP2ConfigAutoreader(this);
        }
        #endregion IClone

        #region IEquatable

        public bool Equals(NKP2ConfigAutoreader x)
        {
            if (Object.ReferenceEquals(x, null))
            {
                return false;
            }

            if( 
                (x.mUShortSubdeviceType != this.mUShortSubdeviceType) ||
                (x.mBoolConditionalReadEnabled != this.mBoolConditionalReadEnabled) ||
                (x.mByteConditionalReadTime != this.mByteConditionalReadTime)
              )
            {
                return false;
            }

            return true;
        }
        #endregion IEquatable

        #region Object

        public override bool Equals(System.Object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to NKP2ConfigAutoreader return false.
            NKP2ConfigAutoreader p = obj as NKP2ConfigAutoreader;
            if ((object)p == null)
            {
                return false;
            }

            // Return true if the fields match:
            return Equals(p);
        }

        public override int GetHashCode()
        {
            // Each field has its own bits (type in bits 16..31, flag in bit 8, time in bits 0..7),
            // so distinct settings give distinct hashes; type 0x0001, enabled and time 100 give
            // 0x00010164.
            return (mUShortSubdeviceType << 16) | ((mBoolConditionalReadEnabled ? 1 : 0) << 8) | mByteConditionalReadTime;
        }

        #endregion

        #region Operators

        public static bool operator ==(NKP2ConfigAutoreader x, NKP2ConfigAutoreader y)
        {
            // Also returns true when both sides are null; if exactly one side is null the result
            // is false.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }
            return x.Equals(y);
        }

        public static bool operator !=(NKP2ConfigAutoreader x, NKP2ConfigAutoreader y)
        {
            return !(x == y);
        }
        #endregion
    }
}
