/*
 * Models a five-byte autoreader configuration block: trigger mode, offline timeout, serial inform
 * mode, a packed flags byte and buzzer inform mode. Each field is exposed as a typed property, and
 * boolean helpers set or clear single bits in the return mode and extra flag sets. The Bytes
 * getter assembles the block in that order. The setter splits it back, using the mask constants to
 * pull the format, return mode, end-of-line and extra bits out of byte 3. Clone, Equals,
 * GetHashCode and the operators all work over the same eight fields.
 */
using System;

namespace TormeRa.Devices.NX
{
    public class UWM4ConfigAutoreader : ICloneable
    {
        public enum TriggerTypes
        {
            PERMANENTLY_OFF                 = 0x00,
            PERMANENTLY_ON                  = 0x01,
            WHEN_OFFLINE_TIMEOUT_DEVICE     = 0x02,
            WHEN_OFFLINE_TIMEOUT_TRANSPONDER= 0x03
        }

        public enum InformTypes
        {
            NEVER                           = 0x00,
            ONLY_ONCE                       = 0x01,
            EACH_TIME                       = 0x02
        }

        public enum FormatTypes
        {
            NX                              = 0x00,
            ASCII                           = 0x01
        }

        /// <summary>
        /// Only bits 1 and 2 are used, so these flags fit RETURN_MODE_FLAGS_MASK (0x06) and share
        /// byte 3 with the format bit without overlapping it.
        /// </summary>
        [Flags]
        public enum ReturnModeFlags
        {
            INVERTED                        = 0x02,
            EXTENDED                        = 0x04,
            NONE                            = 0x00
        }

        public enum EndOfLineTypes
        {
            NONE                            = 0x00,
            CRLF                            = 0x10
        }

        [Flags]
        public enum ExtraFlags
        {
            STARTS_WITH_M                   = 0x80,
            NONE                            = 0x00
        }

        public const byte OFFLINE_TIMEOUT_MIN       = 0x00;
        public const byte OFFLINE_TIMEOUT_MAX       = 0xff;

        /// <summary>
        /// Bit layout of byte 3: format in bit 0, return mode in bits 1 and 2, end of line in bit
        /// 4, extra in bit 7. Bits 3, 5 and 6 are not mapped and are dropped when a block is read.
        /// </summary>
        public const byte FORMAT_MASK               = 0x01;
        public const byte RETURN_MODE_FLAGS_MASK    = 0x06;
        public const byte END_OF_LINE_MASK          = 0x10;
        public const byte EXTRA_FLAGS_MASK          = 0x80;

        #region Defaults
        /// <summary>
        /// With these defaults Bytes yields 0x02, 20, 0x01, 0x04, 0x01. The flags byte is 0x04
        /// because only EXTENDED is set, while the format, end-of-line and extra fields start at 0.
        /// </summary>
        private TriggerTypes        mTriggerType                    = TriggerTypes.WHEN_OFFLINE_TIMEOUT_DEVICE;
        private byte                mByteOfflineTimeout             = 20;
        private InformTypes         mInformTypeSerial               = InformTypes.ONLY_ONCE;
        private FormatTypes         mFormatType;
        private ReturnModeFlags     mReturnModeFlags                = ReturnModeFlags.EXTENDED;
        private EndOfLineTypes      mEndOfLineType;
        private ExtraFlags          mExtraFlags;
        private InformTypes         mInformTypeBuzzer               = InformTypes.ONLY_ONCE;
        #endregion

        #region Constructors
        public UWM4ConfigAutoreader()
        {
        }

        /// <summary>
        /// A null array, or one shorter than five bytes, leaves all the defaults in place.
        /// </summary>
        public UWM4ConfigAutoreader(byte[] tByteTab)
        {
            Bytes               = tByteTab;
        }

        /// <summary>
        /// Copies every field, and all of them are value types, so a clone shares no state with its
        /// source.
        /// </summary>
        public UWM4ConfigAutoreader(UWM4ConfigAutoreader tUWM4ConfigAutoreader)
        {
            mTriggerType        = tUWM4ConfigAutoreader.mTriggerType;
            mByteOfflineTimeout = tUWM4ConfigAutoreader.mByteOfflineTimeout;
            mInformTypeSerial   = tUWM4ConfigAutoreader.mInformTypeSerial;
            mFormatType         = tUWM4ConfigAutoreader.mFormatType;
            mReturnModeFlags    = tUWM4ConfigAutoreader.mReturnModeFlags;
            mEndOfLineType      = tUWM4ConfigAutoreader.mEndOfLineType;
            mExtraFlags         = tUWM4ConfigAutoreader.mExtraFlags;
            mInformTypeBuzzer   = tUWM4ConfigAutoreader.mInformTypeBuzzer;
        }
        #endregion

        #region Properties
        public TriggerTypes TriggerType
        {
            get { return mTriggerType; }
            set { mTriggerType = value; }
        }

        public byte OfflineTimeout
        {
            get { return mByteOfflineTimeout; }
            set 
            {
                mByteOfflineTimeout = value;
                // Timeout range limits (0..255)
                if (mByteOfflineTimeout < OFFLINE_TIMEOUT_MIN)
                {
                    mByteOfflineTimeout = OFFLINE_TIMEOUT_MIN;
                }
                else if (mByteOfflineTimeout > OFFLINE_TIMEOUT_MAX)
                {
                    mByteOfflineTimeout = OFFLINE_TIMEOUT_MAX;
                }
            }
        }

        public InformTypes InformTypeSerial
        {
            get { return mInformTypeSerial; }
            set { mInformTypeSerial = value; }
        }

        public FormatTypes FormatType
        {
            get { return mFormatType; }
            set { mFormatType = value; }
        }

        public ReturnModeFlags ReturnMode
        {
            get { return mReturnModeFlags; }
            set { mReturnModeFlags = value; }
        }

        public bool ReturnModeInverted
        {
            get 
            {
                // Tests only the INVERTED bit and leaves EXTENDED as it is. The setter likewise
                // ORs in or masks out just this bit, so the other return mode bit keeps its value.
                if ((mReturnModeFlags & ReturnModeFlags.INVERTED) != 0x00) return true;
                return false;
            }
            set 
            {
                if (value) mReturnModeFlags |= ReturnModeFlags.INVERTED;
                else mReturnModeFlags &= ~ReturnModeFlags.INVERTED;
            }
        }

        public bool ReturnModeExtended
        {
            get
            {
                if ((mReturnModeFlags & ReturnModeFlags.EXTENDED) != 0x00) return true;
                return false;
            }
            set
            {
                if (value) mReturnModeFlags |= ReturnModeFlags.EXTENDED;
                else mReturnModeFlags &= ~ReturnModeFlags.EXTENDED;
            }
        }

        public EndOfLineTypes EndOfLineType
        {
            get { return mEndOfLineType; }
            set { mEndOfLineType = value; }
        }

        public ExtraFlags Extra
        {
            get { return mExtraFlags; }
            set { mExtraFlags = value; }
        }

        public bool ExtraStartsWithM
        {
            get
            {
                if ((mExtraFlags & ExtraFlags.STARTS_WITH_M) != 0x00) return true;
                return false;
            }
            set
            {
                if (value) mExtraFlags |= ExtraFlags.STARTS_WITH_M;
                else mExtraFlags &= ~ExtraFlags.STARTS_WITH_M;
            }
        }

        public InformTypes InformTypeBuzzer
        {
            get { return mInformTypeBuzzer; }
            set { mInformTypeBuzzer = value; }
        }

        public byte[] Bytes
        {
            get
            {
                byte[] tTab = new byte[5];
                tTab[0] = (byte)mTriggerType;
                tTab[1] = mByteOfflineTimeout;
                tTab[2] = (byte)mInformTypeSerial;
                // Each field already sits at its own bit position, so ORing them gives the packed
                // byte directly. For example, ASCII (0x01), INVERTED (0x02), CRLF (0x10) and
                // STARTS_WITH_M (0x80) give 0x93.
                int tByteFlags = 0x0000;
                tByteFlags |= (int)mFormatType;
                tByteFlags |= (int)mReturnModeFlags;
                tByteFlags |= (int)mEndOfLineType;
                // STARTS_WITH_M is 0x80, matching EXTRA_FLAGS_MASK, so this bit is written out
                // and kept again when the block is read back.
                tByteFlags |= (int)mExtraFlags;
                tTab[3] = (byte)tByteFlags;
                tTab[4] = (byte)mInformTypeBuzzer;
                return tTab;
            }
            set
            {
                // A null or short array is ignored, and every field keeps its current value. Bytes
                // past the fifth are not read.
                if (value != null && value.Length >= 5)
                {
                    // Enum casts accept any byte, so values outside the named members are stored
                    // and written back as they are.
                    mTriggerType = (TriggerTypes)value[0];
                    mByteOfflineTimeout = value[1];
                    mInformTypeSerial = (InformTypes)value[2];
                    int tByteFlags = value[3];
                    // Reading 0x93 back gives 0x01 (ASCII), 0x02 (INVERTED), 0x10 (CRLF) and 0x80
                    // (STARTS_WITH_M), so the earlier example round-trips exactly.
                    mFormatType = (FormatTypes)(tByteFlags & FORMAT_MASK);
                    mReturnModeFlags = (ReturnModeFlags)(tByteFlags & RETURN_MODE_FLAGS_MASK);
                    mEndOfLineType = (EndOfLineTypes)(tByteFlags & END_OF_LINE_MASK);
                    mExtraFlags = (ExtraFlags)(tByteFlags & EXTRA_FLAGS_MASK);
                    mInformTypeBuzzer = (InformTypes)value[4];
                }
            }
        }
        #endregion

        #region Methods
        public object Clone()
        {
            return new UWM4ConfigAutoreader(this);
        }

        /// <summary>
        /// Compares all eight fields one at a time and returns false at the first difference.
        /// </summary>
        public bool Equals(UWM4ConfigAutoreader x)
        {
            // Nulls not accepted here
            if ((object)x == null) return false;

            if (x.mTriggerType != mTriggerType) return false;
            if (x.mByteOfflineTimeout != mByteOfflineTimeout) return false;
            if (x.mInformTypeBuzzer != mInformTypeBuzzer) return false;
            if (x.mInformTypeSerial != mInformTypeSerial) return false;
            if (x.mFormatType != mFormatType) return false;
            if (x.mReturnModeFlags != mReturnModeFlags) return false;
            if (x.mEndOfLineType != mEndOfLineType) return false;
            if (x.mExtraFlags != mExtraFlags) return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            // Nulls do not accepted
            if (obj == null) return false;

            // Try case it against its relative class
            UWM4ConfigAutoreader x = obj as UWM4ConfigAutoreader;
            if ((object)x == null) return false;

            return Equals(x);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-31 chain wrap on overflow instead of throwing. The
            // hash covers the same eight fields as Equals, so equal instances hash alike.
            unchecked
            {
                int tIntHash = (int)mTriggerType;
                tIntHash = tIntHash * 31 + mByteOfflineTimeout;
                tIntHash = tIntHash * 31 + (int)mInformTypeBuzzer;
                tIntHash = tIntHash * 31 + (int)mInformTypeSerial;
                tIntHash = tIntHash * 31 + (int)mFormatType;
                tIntHash = tIntHash * 31 + (int)mReturnModeFlags;
                tIntHash = tIntHash * 31 + (int)mEndOfLineType;
                tIntHash = tIntHash * 31 + (int)mExtraFlags;
                return tIntHash;
            }
        }

        public static bool operator ==(UWM4ConfigAutoreader x, UWM4ConfigAutoreader y)
        {
            if (Object.ReferenceEquals(x, y)) return true;

            if ((object)x == null || (object)y == null) return false;

            return x.Equals(y);
        }

        public static bool operator !=(UWM4ConfigAutoreader x, UWM4ConfigAutoreader y)
        {
            return (!(x == y));
        }
        #endregion
    }
}
