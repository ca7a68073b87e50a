/*
 * Holds the autoreader settings of an NX device and converts them to and from a five-byte record.
 * Four settings share byte 3: the format, return-mode, end-of-line and extra values each own
 * separate bits. The getter ORs them together, and the setter separates them again with the
 * matching masks. Instances come from defaults, from a byte record through the Bytes setter, or
 * from another instance by field copy, and they compare field by field.
 */
using System;
using TormeRa.Devices.CAN;

namespace TormeRa.Devices.NX
{
	public class PACPConfigAutoreader : ICloneable
	{
		public enum TriggerTypes
		{
			PERMANENTLY_OFF = 0x00,
			PERMANENTLY_ON = 0x01,
			WHEN_OFFLINE_TIMEOUT_DEVICE = 0x02,
			WHEN_OFFLINE_TIMEOUT_TRANSPONDER = 0x03
		}

		public enum InformTypes
		{
			NEVER = 0x00,
			ONLY_ONCE = 0x01,
			EACH_TIME = 0x02
		}

		public enum FormatTypes
		{
			NX = 0x00,
			ASCII = 0x01,
			BINARY = 0x20
		}

		public enum EndOfLineTypes
		{
			NONE = 0x00,
			CRLF = 0x10,
			LF = 0x50,
			CR = 0x40
		}

		[Flags]
		public enum ExtraFlags
		{
			NONE                = 0x00,
			STARTS_WITH_M       = 0x08

		}

		[Flags]
		public enum ReturnModeFlags
		{
			NONE = 0x00,
			INVERTED = 0x02,
			EXTENDED = 0x04
		}

		public const byte OFFLINE_TIMEOUT_MIN = 0;
		public const byte OFFLINE_TIMEOUT_MAX = 255;
		/// <summary>
		/// Each mask covers the bits of its enum: 0x21 holds ASCII (0x01) and BINARY (0x20); 0x06
		/// holds the two return-mode flags; 0x50 holds CRLF (0x10), CR (0x40) and LF (0x50); 0x08
		/// holds STARTS_WITH_M. Together they cover 0x7F, so bit 0x80 of byte 3 is dropped on read.
		/// A byte with both format bits set reads as 0x21, which names no FormatTypes member.
		/// </summary>
		public const byte FORMAT_TYPE_MASK = 0x21;
		public const byte RETURN_MODE_FLAGS_MASK = 0x06;
		public const byte END_OF_LINE_MASK = 0x50;
		public const byte EXTRA_FLAGS_MASK = 0x08;

		/// <summary>
		/// Both flag fields start at NONE (0), while the fields below start at explicit defaults.
		/// </summary>
		private ReturnModeFlags mReturnModeFlags;
		private ExtraFlags mExtraFlags;

		private TriggerTypes mTriggerType = TriggerTypes.WHEN_OFFLINE_TIMEOUT_DEVICE;
		private byte mByteOfflineTimeout = 20;
		private InformTypes mInformTypeBuzzer = InformTypes.ONLY_ONCE;
		private InformTypes mInformTypeSerial = InformTypes.ONLY_ONCE;
		private FormatTypes mFormatType = FormatTypes.ASCII;
		private EndOfLineTypes mEndOfLineType = EndOfLineTypes.CRLF;

		public PACPConfigAutoreader()
		{
		}
		/// <summary>
		/// A null array, or one shorter than five bytes, leaves every field at its default, because
		/// the Bytes setter returns early.
		/// </summary>
		public PACPConfigAutoreader(Byte[] tByteTab)
		{
			Bytes = tByteTab;
		}
		public PACPConfigAutoreader(PACPConfigAutoreader tPACPConfigAutoreader)
		{
			this.mTriggerType = tPACPConfigAutoreader.mTriggerType;
			this.mByteOfflineTimeout = tPACPConfigAutoreader.mByteOfflineTimeout;
			this.mInformTypeBuzzer = tPACPConfigAutoreader.mInformTypeBuzzer;
			this.mInformTypeSerial = tPACPConfigAutoreader.mInformTypeSerial;
			this.mFormatType = tPACPConfigAutoreader.mFormatType;
			this.mReturnModeFlags = tPACPConfigAutoreader.mReturnModeFlags;
			this.mEndOfLineType = tPACPConfigAutoreader.mEndOfLineType;
			this.mExtraFlags = tPACPConfigAutoreader.mExtraFlags;
		}
		public TriggerTypes TriggerType
		{
			get { return mTriggerType; }
			set { mTriggerType = value; }
		}
		/// <summary>
		/// The limits span the whole byte range, so the clamp keeps every value as given.
		/// </summary>
		public Byte OfflineTimeout
		{
			get { return mByteOfflineTimeout; }
			set
			{
				mByteOfflineTimeout = value;
				if (mByteOfflineTimeout < OFFLINE_TIMEOUT_MIN)
					mByteOfflineTimeout = OFFLINE_TIMEOUT_MIN;
				else if (mByteOfflineTimeout > OFFLINE_TIMEOUT_MAX)
					mByteOfflineTimeout = OFFLINE_TIMEOUT_MAX;
			}
		}
		public InformTypes InformTypeBuzzer
		{
			get { return mInformTypeBuzzer; }
			set { mInformTypeBuzzer = value; }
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
		/// <summary>
		/// Sets or clears only the INVERTED bit and leaves EXTENDED as it was. ReturnModeExtended
		/// and ExtraStartsWithM work the same way on their own bits.
		/// </summary>
		public bool ReturnModeInverted
		{
			get { if ((mReturnModeFlags & ReturnModeFlags.INVERTED) != 0) return true; else return false; }
			set
			{
				if (value) mReturnModeFlags |= ReturnModeFlags.INVERTED;
				else mReturnModeFlags &= ~ReturnModeFlags.INVERTED;
			}
		}
		public bool ReturnModeExtended
		{
			get { if ((mReturnModeFlags & ReturnModeFlags.EXTENDED) != 0) return true; else return false; }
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
			get { if ((mExtraFlags & ExtraFlags.STARTS_WITH_M) != 0) return true; else return false; }
			set
			{
				if (value) mExtraFlags |= ExtraFlags.STARTS_WITH_M;
				else mExtraFlags &= ~ExtraFlags.STARTS_WITH_M;
			}
		}

		/// <summary>
		/// Layout: [0] trigger, [1] offline timeout, [2] serial inform type, [3] packed flags, [4]
		/// buzzer inform type. For example, ASCII, INVERTED, CRLF and STARTS_WITH_M give 0x01 |
		/// 0x02 | 0x10 | 0x08 = 0x1B in byte 3.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				byte[] tByteTab = new byte[5];
				tByteTab[0] = (byte)mTriggerType;
				tByteTab[1] = mByteOfflineTimeout;
				tByteTab[2] = (byte)mInformTypeSerial;
				int tFlags = 0;
				tFlags |= (int)mFormatType;
				tFlags |= (int)mReturnModeFlags;
				tFlags |= (int)mEndOfLineType;
				tFlags |= (int)mExtraFlags;
				tByteTab[3] = (byte)tFlags;
				tByteTab[4] = (byte)mInformTypeBuzzer;
				return tByteTab;
			}
			set
			{
				// A null array or one under five bytes is ignored without error and keeps the
				// current values; bytes past index 4 are ignored. Bytes 0, 2 and 4 are cast to
				// their enums unchecked. Reading 0x1B back: 0x1B & 0x21 = 0x01 (ASCII), & 0x06 =
				// 0x02 (INVERTED), & 0x50 = 0x10 (CRLF), and & 0x08 = 0x08.
				if (value == null)
					return;
				if (value.Length < 5)
					return;
				mTriggerType = (TriggerTypes)value[0];
				mByteOfflineTimeout = value[1];
				mInformTypeSerial = (InformTypes)value[2];
				int tFlags = value[3];
				mFormatType = (FormatTypes)(tFlags & FORMAT_TYPE_MASK);
				mReturnModeFlags = (ReturnModeFlags)(tFlags & RETURN_MODE_FLAGS_MASK);
				mEndOfLineType = (EndOfLineTypes)(tFlags & END_OF_LINE_MASK);
				mExtraFlags = (ExtraFlags)(tFlags & EXTRA_FLAGS_MASK);
				mInformTypeBuzzer = (InformTypes)value[4];
			}
		}
		public object Clone()
		{
			return new PACPConfigAutoreader(this);
		}

		public bool Equals(PACPConfigAutoreader x)
		{
			if ((object)x == null)
				return false;
			if (x.mTriggerType != this.mTriggerType)
				return false;
			if (x.mByteOfflineTimeout != this.mByteOfflineTimeout)
				return false;
			if (x.mInformTypeBuzzer != this.mInformTypeBuzzer)
				return false;
			if (x.mInformTypeSerial != this.mInformTypeSerial)
				return false;
			if (x.mFormatType != this.mFormatType)
				return false;
			if (x.mReturnModeFlags != this.mReturnModeFlags)
				return false;
			if (x.mEndOfLineType != this.mEndOfLineType)
				return false;
			if (x.mExtraFlags != this.mExtraFlags)
				return false;

			return true;
		}
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			PACPConfigAutoreader objAsSocketSettings = obj as PACPConfigAutoreader;
			if (objAsSocketSettings == null) return false;
			else return Equals(objAsSocketSettings);
		}
		/// <summary>
		/// Folds all eight fields with the multiply-by-31 pattern, in the same order as Equals.
		/// unchecked lets the value wrap instead of throwing in checked builds.
		/// </summary>
		public override int GetHashCode()
		{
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
		public static bool operator ==(PACPConfigAutoreader x, PACPConfigAutoreader y)
		{
			if (Object.ReferenceEquals(x, y))
			{
				return true;
			}
			if (((object)x == null) || ((object)y == null))
			{
				return false;
			}
			return x.Equals(y);
		}
		public static bool operator !=(PACPConfigAutoreader x, PACPConfigAutoreader y)
		{
			return !(x == y);
		}
	}
}
