/*
 * Holds an announcement pattern for a red LED, a green LED and a buzzer, together with an enable
 * flag, a cyclic pattern length and a cycle divider, and packs them into an eight-byte block
 * through Bytes. The length and divider setters clamp their input, so both values always fit the
 * bit fields that Bytes gives them. Decoding a block through Bytes fills the same fields and
 * cannot produce a length or divider outside those ranges. Clone, Equals, GetHashCode and the
 * operators all work over the same six fields.
 */
using System;

namespace TormeRa.Devices.CAN
{
    public class NKP2ConfigLEDAnnouncement : ICloneable
    {
        /// <summary>
        /// Largest value of the four-bit length field; the decoder also uses it as the nibble mask.
        /// </summary>
        private const int PATERN_LEN_MAX = 15;
        /// <summary>
        /// Largest value of the one-byte divider field; Bytes also uses it as the 0xFF mask when it
        /// splits the 16-bit patterns.
        /// </summary>
        private const int DIVIDER_MAX = 255;
        
        private bool mBoolEnabled;
        private int mIntCyclicPaternLen;
        private int mIntCycleDivider;
        private ushort mUShortPaternLEDRed;
        private ushort mUShortPaternLEDGreen;
        private ushort mUShortPaternBuzzer;

        public NKP2ConfigLEDAnnouncement() { }

        public NKP2ConfigLEDAnnouncement(NKP2ConfigLEDAnnouncement tNKP2ConfigLEDAnnouncement)
        {
            this.mBoolEnabled = tNKP2ConfigLEDAnnouncement.mBoolEnabled;
            this.mIntCyclicPaternLen = tNKP2ConfigLEDAnnouncement.mIntCyclicPaternLen;
            this.mIntCycleDivider = tNKP2ConfigLEDAnnouncement.mIntCycleDivider;
            this.mUShortPaternLEDRed = tNKP2ConfigLEDAnnouncement.mUShortPaternLEDRed;
            this.mUShortPaternLEDGreen = tNKP2ConfigLEDAnnouncement.mUShortPaternLEDGreen;
            this.mUShortPaternBuzzer = tNKP2ConfigLEDAnnouncement.mUShortPaternBuzzer;
        }

        public bool Enabled
        {
            get
            {
                return mBoolEnabled;
            }
            set
            {
                mBoolEnabled = value;
            }
        }

        public int CyclicPaternLen
        {
            get
            {
                return mIntCyclicPaternLen;
            }
            set
            {
                // Clamps to 0..15 rather than failing: -3 stores 0 and 20 stores 15.
                if (value < 0)
                {
                    mIntCyclicPaternLen = 0;
                }
                else if (value > PATERN_LEN_MAX)
                {
                    mIntCyclicPaternLen = PATERN_LEN_MAX;
                }
                else
                {
                    mIntCyclicPaternLen = value;
                }
            }
        }

        public int CycleDivider
        {
            get
            {
                return mIntCycleDivider;
            }
            set
            {
                // Clamps to 0..255 so the value fits byte 1 of Bytes: 300 stores 255 and -1 stores
                // 0.
                if (value < 0)
                {
                    mIntCycleDivider = 0;
                }
                else if (value > DIVIDER_MAX)
                {
                    mIntCycleDivider = DIVIDER_MAX;
                }
                else
                {
                    mIntCycleDivider = value;
                }
            }
        }

        public ushort PaternLEDRed
        {
            get
            {
                return mUShortPaternLEDRed;
            }
            set
            {
                mUShortPaternLEDRed = value;
            }
        }

        public ushort PaternLEDGreen
        {
            get
            {
                return mUShortPaternLEDGreen;
            }
            set
            {
                mUShortPaternLEDGreen = value;
            }
        }

        public ushort PaternBuzzer
        {
            get
            {
                return mUShortPaternBuzzer;
            }
            set
            {
                mUShortPaternBuzzer = value;
            }
        }

        public byte[] Bytes
        {
            get
            {
                byte[] lReturn = new byte[8];

                // Byte 0 carries the flag in bit 0 and the length in bits 4..7, and bits 1..3 stay
                // zero. For example, enabled with length 5 gives 0x51.
                lReturn[0] = (this.mBoolEnabled ? (byte)(1) : (byte)(0));
                lReturn[0] |= (byte)(this.mIntCyclicPaternLen << 4);
                lReturn[1] = (byte)(this.mIntCycleDivider);
                // Each pattern is written low byte first, so red 0xABCD puts 0xCD in byte 2 and
                // 0xAB in byte 3. The green and buzzer patterns follow the same order in bytes
                // 4..7.
                lReturn[2] = (byte)(this.mUShortPaternLEDRed & DIVIDER_MAX);
                lReturn[3] = (byte)((this.mUShortPaternLEDRed >> 8) & DIVIDER_MAX);
                lReturn[4] = (byte)((this.mUShortPaternLEDGreen) & DIVIDER_MAX);
                lReturn[5] = (byte)((this.mUShortPaternLEDGreen >> 8) & DIVIDER_MAX);
                lReturn[6] = (byte)((this.mUShortPaternBuzzer) & DIVIDER_MAX);
                lReturn[7] = (byte)((this.mUShortPaternBuzzer >> 8) & DIVIDER_MAX);

                return lReturn;
            }
            set
            {
                // An array shorter than eight bytes is ignored and all fields stay unchanged.
                if (value.Length >= 8)
                {
                    // Only bit 0 sets the flag and only the upper nibble sets the length, so bits
                    // 1..3 of byte 0 are dropped; 0x5F decodes to enabled with length 5.
                    this.mBoolEnabled = (value[0] & 0x01) != 0;
                    this.mIntCyclicPaternLen = (int)((value[0] >> 4) & PATERN_LEN_MAX);
                    this.mIntCycleDivider = value[1];
                    // Reassembles each pattern from its low byte and the byte after it, which
                    // reverses the getter's split.
                    this.mUShortPaternLEDRed = (UInt16)(value[3] << 8 | value[2]);
                    this.mUShortPaternLEDGreen = (UInt16)(value[5] << 8 | value[4]);
                    this.mUShortPaternBuzzer = (UInt16)(value[7] << 8 | value[6]);
                }
            }
        }

        #region IClone

        public Object Clone()
        {
            return new NKP2ConfigLEDAnnouncement(this);
        }
        #endregion IClone

        #region IEquatable

        public bool Equals(NKP2ConfigLEDAnnouncement x)
        {
            if (Object.ReferenceEquals(x, null))
            {
                return false;
            }

            if (x.mBoolEnabled != this.mBoolEnabled)
            {
                return false;
            }
            if (x.mIntCyclicPaternLen != this.mIntCyclicPaternLen)
            {
                return false;
            }
            if (x.mIntCycleDivider != this.mIntCycleDivider)
            {
                return false;
            }
            if (x.mUShortPaternLEDRed != this.mUShortPaternLEDRed)
            {
                return false;
            }
            if (x.mUShortPaternLEDGreen != this.mUShortPaternLEDGreen)
            {
                return false;
            }
            if (x.mUShortPaternBuzzer != this.mUShortPaternBuzzer)
            {
                return false;
            }
            return true;
        }
        #endregion IEquatable

        #region Object
        
        public override bool Equals(System.Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            NKP2ConfigLEDAnnouncement p = obj as NKP2ConfigLEDAnnouncement;
            if ((object)p == null)
            {
                return false;
            }

            return Equals(p);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Folds the six fields with the 17 and 31 multiply-and-add scheme; unchecked lets
                // the arithmetic wrap on overflow instead of throwing in a checked context.
                int hash = 17;
                hash = hash * 31 + this.mBoolEnabled.GetHashCode();
                hash = hash * 31 + this.mIntCyclicPaternLen;
                hash = hash * 31 + this.mIntCycleDivider;
                hash = hash * 31 + this.mUShortPaternLEDRed;
                hash = hash * 31 + this.mUShortPaternLEDGreen;
                hash = hash * 31 + this.mUShortPaternBuzzer;
                return hash;
            }
        }

        #endregion

        #region Operators

        public static bool operator ==(NKP2ConfigLEDAnnouncement x, NKP2ConfigLEDAnnouncement y)
        {
            // Treats two null operands as equal; a single null operand gives false.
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

        public static bool operator !=(NKP2ConfigLEDAnnouncement x, NKP2ConfigLEDAnnouncement y)
        {
            return !(x == y);
        }
        #endregion
    }
}
