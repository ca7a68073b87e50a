using System;


namespace TormeRa.Devices.CAN
{
    /// <summary>
    /// LED and buzzer announcement domain class.
    /// </summary>
    public class UWDNGConfigLEDAnnouncement : ICloneable
    {
        #region constants

        /// <summary>
        /// Maximal volume value.
        /// </summary>
        private const int VOLUME_MAX = 7;

        /// <summary>
        /// Maximal cyclic patern length value.
        /// </summary>
        private const int PATERN_LEN_MAX = 15;

        /// <summary>
        /// Maximal divider value.
        /// </summary>
        private const int DIVIDER_MAX = 255;

        #endregion


        #region Fields

        /// <summary>
        /// Flag of enabled announcement.
        /// </summary>
        private bool mBoolEnabled;

        /// <summary>
        /// Volume used for the announcement.
        /// </summary>
        private int mIntVolume = 1;

        /// <summary>
        /// Lenght of the cyclic patern.
        /// </summary>
        private Int32 mIntCyclicPaternLen;

        /// <summary>
        /// Cycle divider.
        /// </summary>
        private Int32 mIntCycleDivider;

        /// <summary>
        /// Red LED patern bitfield.
        /// </summary>
        private UInt16 mUShortPaternLEDRed;

        /// <summary>
        /// Green LED patern bitfield.
        /// </summary>
        private UInt16 mUShortPaternLEDGreen;

        /// <summary>
        /// Blue LED patern bitfield.
        /// </summary>
        private UInt16 mUShortPaternLEDBlue;

        /// <summary>
        /// Buzzer patern bitfield.
        /// </summary>
        private UInt16 mUShortPaternBuzzer;

        #endregion

        #region Construction

        /// <summary>
        /// LED and buzzer announcement default constructor.
        /// </summary>
        public UWDNGConfigLEDAnnouncement()
        {
        }


        /// <summary>
        /// LED and buzzer announcement copy constructor.
        /// </summary>
        public UWDNGConfigLEDAnnouncement(UWDNGConfigLEDAnnouncement tUWDNGConfigLEDAnnouncement)
        {
            this.mBoolEnabled = tUWDNGConfigLEDAnnouncement.mBoolEnabled;
            this.mIntVolume = tUWDNGConfigLEDAnnouncement.mIntVolume;
            this.mIntCyclicPaternLen = tUWDNGConfigLEDAnnouncement.mIntCyclicPaternLen;
            this.mIntCycleDivider = tUWDNGConfigLEDAnnouncement.mIntCycleDivider;
            this.mUShortPaternLEDRed = tUWDNGConfigLEDAnnouncement.mUShortPaternLEDRed;
            this.mUShortPaternLEDGreen = tUWDNGConfigLEDAnnouncement.mUShortPaternLEDGreen;
            this.mUShortPaternLEDBlue = tUWDNGConfigLEDAnnouncement.mUShortPaternLEDBlue;
            this.mUShortPaternBuzzer = tUWDNGConfigLEDAnnouncement.mUShortPaternBuzzer;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets enabled flag.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return (this.mBoolEnabled);
            }
            set
            {
                this.mBoolEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets volume.
        /// </summary>
        public int Volume
        {
            get
            {
                return (this.mIntVolume);
            }
            set
            {
                // Volume is limited to 0 to 7 because it fills a 3-bit field in byte 0.
                if (value < 0)
                {
                    this.mIntVolume = 0;
                }
                else if (value > VOLUME_MAX)
                {
                    this.mIntVolume = VOLUME_MAX;
                }
                else
                {
                    this.mIntVolume = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets cyclic patern length.
        /// </summary>
        public Int32 CyclicPaternLen
        {
            get
            {
                return (this.mIntCyclicPaternLen);
            }
            set
            {
                // The pattern length is limited to 0 to 15 because it fills the upper 4 bits of
                // byte 0.
                if (value < 0)
                {
                    this.mIntCyclicPaternLen = 0;
                }
                else if (value > PATERN_LEN_MAX)
                {
                    this.mIntCyclicPaternLen = PATERN_LEN_MAX;
                }
                else
                {
                    this.mIntCyclicPaternLen = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets cyclic divider.
        /// </summary>
        public Int32 CycleDivider
        {
            get
            {
                return (this.mIntCycleDivider);
            }
            set
            {
                // The divider is limited to 0 to 255 because it fills byte 1.
                if (value < 0)
                {
                    this.mIntCycleDivider = 0;
                }
                else if (value > DIVIDER_MAX)
                {
                    this.mIntCycleDivider = DIVIDER_MAX;
                }
                else
                {
                    this.mIntCycleDivider = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets LED Red patern bitfield.
        /// </summary>
        public UInt16 PaternLEDRed
        {
            get
            {
                return (this.mUShortPaternLEDRed);
            }
            set
            {
                this.mUShortPaternLEDRed = value;
            }
        }

        /// <summary>
        /// Gets or sets LED Green patern bitfield.
        /// </summary>
        public UInt16 PaternLEDGreen
        {
            get
            {
                return (this.mUShortPaternLEDGreen);
            }
            set
            {
                this.mUShortPaternLEDGreen = value;
            }
        }

        /// <summary>
        /// Gets or sets LED Blue patern bitfield.
        /// </summary>
        public UInt16 PaternLEDBlue
        {
            get
            {
                return (this.mUShortPaternLEDBlue);
            }
            set
            {
                this.mUShortPaternLEDBlue = value;
            }
        }

        /// <summary>
        /// Gets or sets buzzer patern bitfield.
        /// </summary>
        public UInt16 PaternBuzzer
        {
            get
            {
                return (this.mUShortPaternBuzzer);
            }
            set
            {
                this.mUShortPaternBuzzer = value;
            }
        }

        /// <summary>
        /// Gets or sets array of Bytes of LED announcement.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                // The block is 12 bytes. Byte 0 holds enabled in bit 0, volume in bits 1 to 3 and
                // pattern length in bits 4 to 7; byte 1 holds the divider. Four 16-bit patterns
                // follow big-endian in red, green, blue, buzzer order, and bytes 10 and 11 are
                // always zero. For example, enabled, volume 3 and length 15 give 0xF7.
                Byte[] bytes = new Byte[12];
                bytes[0] = (Byte)(this.mBoolEnabled ? 0x01 : 0);
                bytes[0] |= (Byte)(this.mIntVolume << 1);
                bytes[0] |= (Byte)(this.mIntCyclicPaternLen << 4);
                bytes[1] = (Byte)this.mIntCycleDivider;
                bytes[2] = (Byte)(((int)(this.mUShortPaternLEDRed) >> 8) & 0xFF);
                bytes[3] = (Byte)((int)this.mUShortPaternLEDRed & 0xFF);
                bytes[4] = (Byte)(((int)(this.mUShortPaternLEDGreen) >> 8) & 0xFF);
                bytes[5] = (Byte)((int)this.mUShortPaternLEDGreen & 0xFF);
                bytes[6] = (Byte)(((int)(this.mUShortPaternLEDBlue) >> 8) & 0xFF);
                bytes[7] = (Byte)((int)this.mUShortPaternLEDBlue & 0xFF);
                bytes[8] = (Byte)(((int)(this.mUShortPaternBuzzer) >> 8) & 0xFF);
                bytes[9] = (Byte)((int)this.mUShortPaternBuzzer & 0xFF);
                bytes[10] = 0;
                bytes[11] = 0;
                return (bytes);
            }
            set
            {
                // At least 10 bytes are needed; shorter input is ignored. A null value throws,
                // unlike the port configuration setter.
                if (value.Length >= 10)
                {
                    this.mBoolEnabled = ((value[0] & 0x01) != 0);
                    this.mIntVolume = ((value[0] >> 1) & 0x07);
                    this.mIntCyclicPaternLen = ((value[0] >> 4) & 0x0f);
                    this.mIntCycleDivider = value[1];
                    // Each pattern is read big-endian, so 0x12 and 0x34 give 0x1234.
                    this.mUShortPaternLEDRed = (UInt16)(value[2] << 8 | value[3]);
                    this.mUShortPaternLEDGreen = (UInt16)(value[4] << 8 | value[5]);
                    this.mUShortPaternLEDBlue = (UInt16)(value[6] << 8 | value[7]);
                    this.mUShortPaternBuzzer = (UInt16)(value[8] << 8 | value[9]);
                }
            }
        }

        #endregion

        #region ICloneable interface

        /// <summary>
        /// ICloneable interace implemenation.
        /// </summary>
        public object Clone()
        {
            return (new UWDNGConfigLEDAnnouncement(this));
        }

        #endregion

        #region Equality

        /// <summary>
        /// Tests equality.
        /// </summary>
        /// <param name="x">Instance tot test.</param>
        /// <returns>True, if equals.</returns>
        public bool Equals(UWDNGConfigLEDAnnouncement x)
        {
            //  Test "null" reference.
            if (x == null) return false;

            // Test properties.
            if (x.mBoolEnabled != mBoolEnabled) return false;
            if (x.mIntVolume != mIntVolume) return false;
            if (x.mIntCyclicPaternLen != mIntCyclicPaternLen) return false;
            // All fields are compared, even when the announcement is disabled.
            if (x.mIntCycleDivider != mIntCycleDivider) return false;
            if (x.mUShortPaternLEDRed != mUShortPaternLEDRed) return false;
            if (x.mUShortPaternLEDGreen != mUShortPaternLEDGreen) return false;
            if (x.mUShortPaternLEDBlue != mUShortPaternLEDBlue) return false;
            if (x.mUShortPaternBuzzer != mUShortPaternBuzzer) return false;
             
            // The same!
            return true;
        }


        /// <summary>
        /// Tests equality.
        /// </summary>
        /// <param name="obj">Instance to test.</param>
        /// <returns>True, if equals.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            UWDNGConfigLEDAnnouncement configAnnouncement = obj as UWDNGConfigLEDAnnouncement;
            if (configAnnouncement == null) return false;
            return Equals(configAnnouncement);
        }

        /// <summary>
        /// Extends base class functionality.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the fields that Equals compares.
            return (mBoolEnabled ? 1 : 0) ^ (mIntVolume << 1) ^ (mIntCyclicPaternLen << 4) ^ (mIntCycleDivider << 8) ^ mUShortPaternLEDRed ^ (mUShortPaternLEDGreen << 16) ^ (mUShortPaternLEDBlue << 8) ^ (mUShortPaternBuzzer << 24);
        }

        /// <summary>
        /// Equals operator.
        /// </summary>
        /// <param name="x">Left side operand.</param>
        /// <param name="y">Right side operand.</param>
        /// <returns>Result of operation.</returns>
        public static bool operator ==(UWDNGConfigLEDAnnouncement x, UWDNGConfigLEDAnnouncement y)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(x, y)) return true;

            // if one is null, but not both, return false.
            if ((object)x == null | (object)y == null) return false;

            // Return true if the fields match:
            return x.Equals(y);
        }

        /// <summary>
        /// Not-equals operator.
        /// </summary>
        /// <param name="x">Left side operand.</param>
        /// <param name="y">Right side operand.</param>
        /// <returns>Result of operation.</returns>
        public static bool operator !=(UWDNGConfigLEDAnnouncement x, UWDNGConfigLEDAnnouncement y)
        {
            return !(x == y);
        }

        #endregion
    }
}
