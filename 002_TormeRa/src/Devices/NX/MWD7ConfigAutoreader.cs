using System;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Object holding all config.
    /// </summary>
    public class MWD7ConfigAutoreader : ICloneable
    {
        /// <summary>
        /// Minimum offline timeout.
        /// </summary>
        public const byte OFFLINE_TIMEOUT_MIN = 0;
        /// <summary>
        /// Maxmimu offline timeout.
        /// </summary>
        public const byte OFFLINE_TIMEOUT_MAX = 255;

        /// <summary>
        /// Enum representing all supported triggers.
        /// </summary>
        public enum TriggerTypes
        {
            /// <summary>
            /// PERMANENTLY_OFF
            /// </summary>
            PERMANENTLY_OFF = 0x00,
            /// <summary>
            /// PERMANENTLY_ON
            /// </summary>
            PERMANENTLY_ON = 0x01,
            /// <summary>
            /// WHEN_OFFLINE_TIMEOUT_DEVICE
            /// </summary>
            WHEN_OFFLINE_TIMEOUT_DEVICE = 0x02,
            /// <summary>
            /// WHEN_OFFLINE_TIMEOUT_TRANSPONDER
            /// </summary>
            WHEN_OFFLINE_TIMEOUT_TRANSPONDER = 0x03
        };

        /// <summary>
        /// Enum representing all supported read types.
        /// </summary>
        public enum ReadTypes
        {
            /// <summary>
            /// SELECTED_ONLY
            /// </summary>
            SELECTED_ONLY = 0x00,
            /// <summary>
            /// ALL_TYPES
            /// </summary>
            ALL_TYPES = 0xFF
        };

        /// <summary>
        /// Enum representing all supported informs.
        /// </summary>
        public enum InformTypes
        {
            /// <summary>
            /// NEVER
            /// </summary>
            NEVER = 0x00,
            /// <summary>
            /// ONLY_ONCE
            /// </summary>
            ONLY_ONCE = 0x01,
            /// <summary>
            /// EACH_TIME
            /// </summary>
            EACH_TIME = 0x02
        };

        #region Attributes

        /// <summary>
        /// Represent trigger type.
        /// </summary>
        private TriggerTypes mTriggerType = TriggerTypes.WHEN_OFFLINE_TIMEOUT_DEVICE;
        /// <summary>
        /// Represent offline timeout.
        /// </summary>
        private byte mByteOfflineTimeout = 20;
        /// <summary>
        /// Represent read type.
        /// </summary>
        private ReadTypes mReadType = ReadTypes.ALL_TYPES;
        /// <summary>
        /// Represent inform type (buzzer).
        /// </summary>
        private InformTypes mInformTypeBuzzer = InformTypes.ONLY_ONCE;
        /// <summary>
        /// Represent inform type (sconfig interface).
        /// </summary>
        private InformTypes mInformTypeSerial = InformTypes.ONLY_ONCE;

        /// <summary>
        /// Valeur mask pour le format .
        /// </summary>
        public const byte FORMAT_TYPE_MASK = 0x30;
        /// <summary>
        /// Enum representing mformat types.
        /// </summary>
        public enum FormatTypes
        {
            /// <summary>
            /// Value nx.
            /// </summary>
            NX = 0x00,
            /// <summary>
            /// Value ascii
            /// </summary>
            ASCII = 0x10,
            /// <summary>
            /// Value hex.
            /// </summary>
            HEX = 0x20,
        };
        /// <summary>
        /// Represent format type.
        /// </summary>
        private FormatTypes mFormatType;

        /// <summary>
        /// Valeur mask pour les return mode
        /// </summary>
        public const byte RETURN_MODE_FLAGS_MASK = 0xC0;
        /// <summary>
        /// Enum representing all supported return modes.
        /// </summary>
        [Flags]
        public enum ReturnModeFlags
        {
            /// <summary>
            /// These occupy the top two bits of the flags byte, matching RETURN_MODE_FLAGS_MASK
            /// 0xC0.
            /// </summary>
            INVERTED = 0x80,
            EXTENDED = 0x40,
            NONE = 0x00
        }
        /// <summary>
        /// Represent return mode.
        /// </summary>
        private ReturnModeFlags mReturnModeFlags = ReturnModeFlags.EXTENDED;

        /// <summary>
        /// Valeur mask pour les sauts de ligne
        /// </summary>
        public const byte END_OF_LINE_MASK = 0x0C;
        /// <summary>
        /// Enum representing all supported end of lines.
        /// </summary>
        public enum EndOfLineTypes
        {
            NONE = 0x00,
            /// <summary>
            /// These values sit in bits 0xC0, the same bits as the return mode flags, not inside
            /// END_OF_LINE_MASK 0x0C.
            /// </summary>
            CR   = 0x40,
            LF   = 0x80,
            CRLF = 0xC0
        }
        /// <summary>
        /// Represent end of line.
        /// </summary>
        private EndOfLineTypes mEndOfLineType;

        /// <summary>
        /// Valeur mask pour les flags
        /// </summary>
        public const byte EXTRA_FLAGS_MASK = 0x02;
        /// <summary>
        /// Enum representing all extra flags
        /// </summary>
        [Flags]
        public enum ExtraFlags
        {
            NONE    = 0x00,
            /// <summary>
            /// DECIMAL is 0x20, which lies outside EXTRA_FLAGS_MASK 0x02 and inside
            /// FORMAT_TYPE_MASK 0x30.
            /// </summary>
            DECIMAL = 0x20
        }
        /// <summary>
        /// Represent extra flags.
        /// </summary>
        private ExtraFlags mExtraFlags;

        /// <summary>
        /// Represent interface source type.
        /// </summary>
        private MWD7ConfigInterface.InterfacesTypes mInterfaceType;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigAutoreader"/> class.
        /// </summary>
        public MWD7ConfigAutoreader()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigAutoreader"/> class.
        /// </summary>
        /// <param name="tByteTab">Bytes.</param>
        public MWD7ConfigAutoreader(byte[] tByteTab)
        {
            // A null array or one shorter than 7 bytes leaves all field defaults in place.
            Bytes = tByteTab;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigAutoreader"/> class.
        /// </summary>
        /// <param name="tMWD7ConfigAutoreader">Original object.</param>
        public MWD7ConfigAutoreader(MWD7ConfigAutoreader tMWD7ConfigAutoreader)
            : this()
        {
            // Fields are copied directly, so the clone keeps the exact flag combinations of the
            // source, including unnamed values.
            mTriggerType = tMWD7ConfigAutoreader.mTriggerType;
            mByteOfflineTimeout = tMWD7ConfigAutoreader.mByteOfflineTimeout;
            mReadType = tMWD7ConfigAutoreader.mReadType;
            mInformTypeBuzzer = tMWD7ConfigAutoreader.mInformTypeBuzzer;
            mInformTypeSerial = tMWD7ConfigAutoreader.mInformTypeSerial;
            mFormatType = tMWD7ConfigAutoreader.mFormatType;
            mReturnModeFlags = tMWD7ConfigAutoreader.mReturnModeFlags;
            mEndOfLineType = tMWD7ConfigAutoreader.mEndOfLineType;
            mExtraFlags = tMWD7ConfigAutoreader.mExtraFlags;
            mInterfaceType = tMWD7ConfigAutoreader.mInterfaceType;
        }

        #endregion

        #region Properties (public)

        /// <summary>
        /// Gets or sets the type of the trigger.
        /// </summary>
        /// <value>
        /// The type of the trigger.
        /// </value>
        public TriggerTypes TriggerType
        {
            set { mTriggerType = value; }
            get { return mTriggerType; }
        }

        /// <summary>
        /// Gets or sets the offline timeout.
        /// </summary>
        /// <value>
        /// The offline timeout.
        /// </value>
        public byte OfflineTimeout
        {
            set
            {
                mByteOfflineTimeout = value;
                // A byte is never below 0 nor above 255, so neither branch can fire and every byte
                // value is accepted as is.
                if (mByteOfflineTimeout < OFFLINE_TIMEOUT_MIN)
                {
                    mByteOfflineTimeout = OFFLINE_TIMEOUT_MIN;
                    return;
                }
                if (mByteOfflineTimeout > OFFLINE_TIMEOUT_MAX)
                {
                    mByteOfflineTimeout = OFFLINE_TIMEOUT_MAX;
                    return;
                }
            }
            get { return mByteOfflineTimeout; }
        }

        /// <summary>
        /// Gets or sets the type of the read.
        /// </summary>
        /// <value>
        /// The type of the read.
        /// </value>
        public ReadTypes ReadType
        {
            set { mReadType = value; }
            get { return mReadType; }
        }

        /// <summary>
        /// Gets or sets the type of the inform type buzzer.
        /// </summary>
        /// <value>
        /// The type of the inform type buzzer.
        /// </value>
        public InformTypes InformTypeBuzzer
        {
            set { mInformTypeBuzzer = value; }
            get { return mInformTypeBuzzer; }
        }

        /// <summary>
        /// Gets or sets the type of the inform type sconfig interface.
        /// </summary>
        /// <value>
        /// The type of the inform type sconfig interface.
        /// </value>
        public InformTypes InformTypeSerial
        {
            set { mInformTypeSerial = value; }
            get { return mInformTypeSerial; }
        }

        /// <summary>
        /// Gets or sets the format type.
        /// </summary>
        /// <value>
        /// The format type.
        /// </value>
        public FormatTypes FormatType
        {
            set { mFormatType = value; }
            get { return mFormatType; }
        }

        /// <summary>
        /// Gets or sets the return mode.
        /// </summary>
        /// <value>
        /// The return mode.
        /// </value>
        public ReturnModeFlags ReturnMode
        {
            set { mReturnModeFlags = value; }
            get { return mReturnModeFlags; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [return mode is inverted].
        /// </summary>
        /// <value>
        /// <c>true</c> if [return mode is inverted]; otherwise, <c>false</c>.
        /// </value>
        public bool ReturnModeInverted
        {
            get
            {
                // HasFlag boxes the enum on each call; INVERTED and EXTENDED are independent, so
                // both can be true at once.
                return (mReturnModeFlags.HasFlag(ReturnModeFlags.INVERTED) ? true : false);
            }
            set
            {
                // Only the INVERTED bit is changed; EXTENDED is kept as it was.
                if (value)
                    mReturnModeFlags |= ReturnModeFlags.INVERTED;
                else
                    mReturnModeFlags &= ~ReturnModeFlags.INVERTED;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [return mode is extended].
        /// </summary>
        /// <value>
        /// <c>true</c> if [return mode is extended]; otherwise, <c>false</c>.
        /// </value>
        public bool ReturnModeExtended
        {
            get
            {
                return (mReturnModeFlags.HasFlag(ReturnModeFlags.EXTENDED) ? true : false);
            }
            set
            {
                // Only the EXTENDED bit is changed; INVERTED is kept as it was.
                if (value)
                    mReturnModeFlags |= ReturnModeFlags.EXTENDED;
                else
                    mReturnModeFlags &= ~ReturnModeFlags.EXTENDED;
            }
        }

        /// <summary>
        /// Gets or sets the type of the end of line.
        /// </summary>
        /// <value>
        /// The type of the end of line.
        /// </value>
        public EndOfLineTypes EndOfLineType
        {
            set { mEndOfLineType = value; }
            get { return mEndOfLineType; }
        }

        /// <summary>
        /// Gets or sets the extra.
        /// </summary>
        /// <value>
        /// The extra.
        /// </value>
        public ExtraFlags Extra
        {
            set { mExtraFlags = value; }
            get { return mExtraFlags; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [extra decimal].
        /// </summary>
        /// <value>
        /// <c>true</c> if [extra decimal]; otherwise, <c>false</c>.
        /// </value>
        public bool ExtraDecimal
        {
            get
            {
                return (mExtraFlags.HasFlag(ExtraFlags.DECIMAL) ? true : false);
            }
            set
            {
                // Only the DECIMAL bit of the extra flags is changed.
                if (value)
                    mExtraFlags |= ExtraFlags.DECIMAL;
                else
                    mExtraFlags &= ~ExtraFlags.DECIMAL;
            }
        }

        /// <summary>
        /// Gets or sets the type of the interface.
        /// </summary>
        /// <value>
        /// The type of the interface.
        /// </value>
        public MWD7ConfigInterface.InterfacesTypes InterfaceType
        {
            set { mInterfaceType = value; }
            get { return mInterfaceType; }
        }

        /// <summary>
        /// Gets or sets the bytes content.
        /// </summary>
        /// <value>
        /// The bytes content.
        /// </value>
        public byte[] Bytes
        {
            set
            {
                // Block layout: [0] trigger, [1] offline timeout, [2] serial inform, [3] packed
                // flags, [4] buzzer inform, [5] read type, [6] interface type.
                if ((value == null) || (value.Length < 7)) return;
                mTriggerType = (TriggerTypes)value[0];
                mByteOfflineTimeout = value[1];
                // The serial inform byte comes before the flags byte, while the buzzer inform
                // comes after it; this order differs from the field order in the class and in
                // Equals.
                mInformTypeSerial = (InformTypes)value[2];
                // Byte 3 packs format, return mode, end of line and extra flags; each field keeps
                // only the bits of its own mask.
                int tIntFlags = (int)value[3];
                // With the flags byte 0x50, format gets 0x10 (ASCII) and return mode gets 0x40
                // (EXTENDED).
                mFormatType = (FormatTypes)(tIntFlags & ((int)FORMAT_TYPE_MASK));
                mReturnModeFlags = (ReturnModeFlags)(tIntFlags & ((int)RETURN_MODE_FLAGS_MASK));
                // The mask 0x0C yields 0x00, 0x04, 0x08 or 0x0C, none of which equals CR, LF or
                // CRLF except NONE.
                mEndOfLineType = (EndOfLineTypes)(tIntFlags & ((int)END_OF_LINE_MASK));
                // The mask 0x02 cannot yield DECIMAL (0x20), so DECIMAL is never read back from
                // the device through this path.
                mExtraFlags = (ExtraFlags)(tIntFlags & ((int)EXTRA_FLAGS_MASK));
                mInformTypeBuzzer = (InformTypes)value[4];
                mReadType = (ReadTypes)value[5];
                mInterfaceType = (MWD7ConfigInterface.InterfacesTypes)value[6];
            }
            get
            {
                byte[] tByteTabReturn = new byte[7];
                tByteTabReturn[0] = (byte)mTriggerType;
                tByteTabReturn[1] = mByteOfflineTimeout;
                tByteTabReturn[2] = (byte)mInformTypeSerial;
                // The four parts are ORed together, so bits they share merge: for example CR
                // (0x40) with no return mode still sets the EXTENDED bit, and DECIMAL (0x20) sets
                // the HEX format bit.
                int tIntFlags = 0;
                tIntFlags |= (int)mFormatType;
                tIntFlags |= (int)mReturnModeFlags;
                tIntFlags |= (int)mEndOfLineType;
                tIntFlags |= (int)mExtraFlags;
                // Casting to byte keeps only the low 8 bits of the combined flags.
                tByteTabReturn[3] = (byte)tIntFlags;
                tByteTabReturn[4] = (byte)mInformTypeBuzzer;
                tByteTabReturn[5] = (byte)mReadType;
                tByteTabReturn[6] = (byte)mInterfaceType;
                return tByteTabReturn;
            }
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Clones the current object.
        /// </summary>
        /// <returns>
        /// Cloned object.
        /// </returns>
        public object Clone()
        {
            return new MWD7ConfigAutoreader(this);
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="x">Object to be compared.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public bool Equals(MWD7ConfigAutoreader x)
        {
            if ((object)x == null) return false;
            if (x.mTriggerType != mTriggerType) return false;
            if (x.mByteOfflineTimeout != mByteOfflineTimeout) return false;
            if (x.mReadType != mReadType) return false;
            if (x.mInformTypeBuzzer != mInformTypeBuzzer) return false;
            if (x.mInformTypeSerial != mInformTypeSerial) return false;
            if (x.mFormatType != mFormatType) return false;
            if (x.mReturnModeFlags != mReturnModeFlags) return false;
            if (x.mEndOfLineType != mEndOfLineType) return false;
            if (x.mExtraFlags != mExtraFlags) return false;
            if (x.mInterfaceType != mInterfaceType) return false;
            return true;
        }

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="obj">Object to be compared.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            MWD7ConfigAutoreader tMWD7ConfigAutoreader = obj as MWD7ConfigAutoreader;
            if ((object)tMWD7ConfigAutoreader == null) return false;
            return Equals(tMWD7ConfigAutoreader);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Built from the fields that Equals compares.
            unchecked
            {
                int tIntHash = (int)mTriggerType;
                tIntHash = tIntHash * 31 + mByteOfflineTimeout;
                tIntHash = tIntHash * 31 + (int)mReadType;
                tIntHash = tIntHash * 31 + (int)mInformTypeBuzzer;
                tIntHash = tIntHash * 31 + (int)mInformTypeSerial;
                tIntHash = tIntHash * 31 + (int)mFormatType;
                tIntHash = tIntHash * 31 + (int)mReturnModeFlags;
                tIntHash = tIntHash * 31 + (int)mEndOfLineType;
                tIntHash = tIntHash * 31 + (int)mExtraFlags;
                tIntHash = tIntHash * 31 + (int)mInterfaceType;
                return tIntHash;
            }
        }

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="x">First object.</param>
        /// <param name="y">Second object.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public static bool operator ==(MWD7ConfigAutoreader x, MWD7ConfigAutoreader y)
        {
            // Two nulls are equal; otherwise the comparison goes through the ten-field Equals.
            if (Object.ReferenceEquals(x, y)) return true;
            if (((object)x == null) || ((object)y == null)) return false;
            return x.Equals(y);
        }

        /// <summary>
        /// Not equal to overload.
        /// </summary>
        /// <param name="x">First object.</param>
        /// <param name="y">Second object.</param>
        /// <returns>
        /// True if not equal
        /// </returns>
        public static bool operator !=(MWD7ConfigAutoreader x, MWD7ConfigAutoreader y)
        {
            return !(x == y);
        }

        #endregion
    }
}
