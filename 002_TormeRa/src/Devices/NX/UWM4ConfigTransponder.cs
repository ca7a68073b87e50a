/*
 * Keeps the transponder gain setting, a single byte, and converts it to and from a one-byte
 * configuration block. The Gain property limits the value to GAIN_MIN..GAIN_MAX. Bytes writes the
 * gain as byte 0 and reads byte 0 back. Clone copies the gain, and equality, the hash and the
 * operators compare only the gain.
 */
using System;

namespace TormeRa.Devices.NX
{
    public class UWM4ConfigTransponder : ICloneable
    {
        public enum TranspondersTypes
        {
            S50         = 0x50,
            S70         = 0x70,
            ULTRA_LIGHT = 0x10,
            DES_FIRE    = 0xdf
        }

        public const int GAIN_MIN   = 0x00;
        public const int GAIN_MAX   = 0x03;

        #region Defaults
        /// <summary>
        /// Starts at 1, which lies inside the 0..3 gain range.
        /// </summary>
        private byte mByteGain      = 1;
        #endregion

        #region Constructors
        public UWM4ConfigTransponder()
        {
        }

        /// <summary>
        /// Runs the Bytes setter, so a null or empty array leaves the default gain of 1.
        /// </summary>
        public UWM4ConfigTransponder(byte[] tByteTab)
        {
            Bytes       = tByteTab;
        }

        public UWM4ConfigTransponder(UWM4ConfigTransponder tUWM4ConfigTransponder)
        {
            mByteGain       = tUWM4ConfigTransponder.mByteGain;
        }
        #endregion

        #region Properties
        public byte Gain
        {
            get { return mByteGain; }
            set
            {
                // Example: assigning 5 stores GAIN_MAX, which is 3. Values 0 to 3 are kept as they
                // are.
                mByteGain = value;
                // Gain range limits (0..3)
                if (mByteGain < UWM4ConfigTransponder.GAIN_MIN)
                {
                    mByteGain = UWM4ConfigTransponder.GAIN_MIN;
                }
                else if (mByteGain > UWM4ConfigTransponder.GAIN_MAX)
                {
                    mByteGain = UWM4ConfigTransponder.GAIN_MAX;
                }
            }
        }

        public byte[] Bytes
        {
            get 
            {
                byte[] tTab = new byte[1];
                tTab[0] = mByteGain;
                return tTab;
            }
            set 
            {
                // A null or empty array leaves the gain unchanged, and bytes after the first are
                // not read.
                if (value != null && value.Length >= 1)
                {
                    // The byte is stored directly, without the 0..3 limit that the Gain property
                    // applies.
                    mByteGain = value[0];
                }
            }
        }
        #endregion

        #region Methods
        public object Clone()
        {
            return new UWM4ConfigTransponder(this);
        }

        public bool Equals(UWM4ConfigTransponder x)
        {
            // Nulls not accepted here
            if ((object)x == null) return false;

            if (x.mByteGain != mByteGain) return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            // Nulls do not accepted
            if (obj == null) return false;

            // Try case it against its relative class
            UWM4ConfigTransponder x = obj as UWM4ConfigTransponder;
            if ((object)x == null) return false;

            return Equals(x);
        }

        public override int GetHashCode()
        {
            // Built from the field that Equals compares.
            return mByteGain;
        }

        public static bool operator ==(UWM4ConfigTransponder x, UWM4ConfigTransponder y)
        {
            if (Object.ReferenceEquals(x, y)) return true;

            if ((object)x == null || (object)y == null) return false;

            return x.Equals(y);
        }

        public static bool operator !=(UWM4ConfigTransponder x, UWM4ConfigTransponder y)
        {
            return (!(x == y));
        }
        #endregion
    }
}
