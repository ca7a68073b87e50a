using System;
using System.Xml.Serialization;


namespace TormeRa.Devices.NX
{
	/// <summary>
	/// Settings for automatic card reading, packed into the 5-byte block the device expects:
	/// trigger, offline timeout, serial inform, a combined format byte, buzzer inform.
	/// </summary>
	public class PACMConfigAutoreader : ICloneable
	{
		public enum TriggerTypes
		{
			PERMANENTLY_OFF		= 0x00,

			PERMANENTLY_ON		= 0x01,

			WHEN_OFFLINE_TIMEOUT_DEVICE	= 0x02,

			WHEN_OFFLINE_TIMEOUT_TRANSPONDER = 0x03
		}

		public enum InformTypes
		{
			NEVER	= 0x00,

			ONLY_ONCE = 0x01,

			EACH_TIME = 0x02
		}

		public enum FormatTypes
		{
			NX		= 0x00,

			ASCII	= 0x01,

			/// <summary>
			/// BINARY shares the format bits with ASCII, so the two are masked together by
			/// FORMAT_TYPE_MASK when a format byte is decoded.
			/// </summary>
			BINARY	= 0x20
		}

		[Flags]
		public enum ReturnModeFlags
		{
			NONE		= 0x00,

			INVERTED	= 0x02,

			EXTENDED	= 0x04
		}

		public enum EndOfLineTypes
		{
			NONE	= 0x00,

			/// <summary>
			/// CRLF, LF and CR all live in bits 0x10 and 0x40 of the format byte; LF is 0x50, the
			/// two bits together.
			/// </summary>
			CRLF	= 0x10,

			LF		= 0x50,

			CR		= 0x40
		}

		[Flags]
		public enum ExtraFlags
		{
			NONE			= 0x00,

			STARTS_WITH_M	= 0x08
		}


		public const byte OFFLINE_TIMEOUT_MIN					= 0;

		public const byte OFFLINE_TIMEOUT_MAX					= 255;

		/// <summary>
		/// The four masks cover disjoint bits of byte 3, so OR-ing the four fields packs them
		/// without collision and AND-ing with each mask recovers them. Example: ASCII | INVERTED |
		/// CRLF = 0x01 | 0x02 | 0x10 = 0x13.
		/// </summary>
		public const byte FORMAT_TYPE_MASK						= 33;	// 0x20 + 0x01

		public const byte RETURN_MODE_FLAGS_MASK				= 6;	// 0x04 + 0x02

		public const byte END_OF_LINE_MASK						= 80;	// 0x10 + 0x40

		public const byte EXTRA_FLAGS_MASK						= 8;	// 0x08

		/// <summary>
		/// Defaults used when no bytes or XML have been applied: timeout 20, inform once on both
		/// buzzer and serial, ASCII with CRLF, no return-mode or extra flags.
		/// </summary>
		private TriggerTypes			mTriggerType			= TriggerTypes.WHEN_OFFLINE_TIMEOUT_DEVICE;
		private byte					mByteOfflineTimeout		= 20;
		private InformTypes				mInformTypeBuzzer		= InformTypes.ONLY_ONCE;
		private InformTypes				mInformTypeSerial		= InformTypes.ONLY_ONCE;
		private FormatTypes				mFormatType				= FormatTypes.ASCII;
		private ReturnModeFlags			mReturnModeFlags		= new ReturnModeFlags();
		private EndOfLineTypes			mEndOfLineType			= EndOfLineTypes.CRLF;
		private ExtraFlags				mExtraFlags				= new ExtraFlags();


		/// <summary>
		/// Default constructor.
		/// </summary>
		public PACMConfigAutoreader()
		{
		}

		/// <summary>
		/// Constructs object from array of bytes.
		/// </summary>
		/// <param name="tByteTab">Array of bytes.</param>
		public PACMConfigAutoreader(byte[] tByteTab)
		{
			Bytes = tByteTab;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="tPACMConfigAutoreader">Object to copy.</param>
		public PACMConfigAutoreader(PACMConfigAutoreader tPACMConfigAutoreader)
		{
			mTriggerType		= tPACMConfigAutoreader.mTriggerType;
			mByteOfflineTimeout	= tPACMConfigAutoreader.mByteOfflineTimeout;
			mInformTypeBuzzer	= tPACMConfigAutoreader.mInformTypeBuzzer;
			mInformTypeSerial	= tPACMConfigAutoreader.mInformTypeSerial;
			mFormatType			= tPACMConfigAutoreader.mFormatType;
			mReturnModeFlags	= tPACMConfigAutoreader.mReturnModeFlags;
			mEndOfLineType		= tPACMConfigAutoreader.mEndOfLineType;
			mExtraFlags			= tPACMConfigAutoreader.mExtraFlags;
		}


		/// <summary>
		/// Get or set trigger type.
		/// </summary>
		public TriggerTypes TriggerType
		{
			set { mTriggerType = value; }
			get { return mTriggerType; }
		}

		/// <summary>
		/// Get or set byte offline timeout.
		/// </summary>
		public byte OfflineTimeout
		{
			set
			{
				mByteOfflineTimeout = value; 
				// A byte can never fall outside 0..255, so with these limits the clamping leaves
				// every value unchanged.
				if (mByteOfflineTimeout < OFFLINE_TIMEOUT_MIN) 
					mByteOfflineTimeout = OFFLINE_TIMEOUT_MIN;
				else if (mByteOfflineTimeout > OFFLINE_TIMEOUT_MAX)
					mByteOfflineTimeout = OFFLINE_TIMEOUT_MAX;
			}
			get { return mByteOfflineTimeout; }
		}

		/// <summary>
		/// Get or set inform type buzzer.
		/// </summary>
		public InformTypes InformTypeBuzzer
		{
			set { mInformTypeBuzzer = value; }
			get { return mInformTypeBuzzer; }
		}

		/// <summary>
		/// Get or set inform type serial.
		/// </summary>
		public InformTypes InformTypeSerial
		{
			set { mInformTypeSerial = value; }
			get { return mInformTypeSerial; }
		}

		/// <summary>
		/// Get or set format type.
		/// </summary>
		public FormatTypes FormatType
		{
			set { mFormatType = value; }
			get { return mFormatType; }
		}

		/// <summary>
		/// Get or set return mode flags.
		/// </summary>
		public ReturnModeFlags ReturnMode
		{
			set { mReturnModeFlags = value; }
			get { return mReturnModeFlags; }
		}

		/// <summary>
		/// Convenience view of a single bit of ReturnMode; setting it leaves the EXTENDED bit
		/// untouched.
		/// </summary>
		public bool ReturnModeInverted
		{
			get
			{
				if (mReturnModeFlags.HasFlag(ReturnModeFlags.INVERTED)) return true;
				return false;
			}
			set
			{
				if (value == true) mReturnModeFlags |= ReturnModeFlags.INVERTED;
				else mReturnModeFlags &= ~ReturnModeFlags.INVERTED;
			}
		}

		public bool ReturnModeExtended
		{
			get
			{
				if (mReturnModeFlags.HasFlag(ReturnModeFlags.EXTENDED)) return true;
				return false;
			}
			set
			{
				if (value == true) mReturnModeFlags |= ReturnModeFlags.EXTENDED;
				else mReturnModeFlags &= ~ReturnModeFlags.EXTENDED;
			}
		}


		/// <summary>
		/// Get or set end of line type.
		/// </summary>
		public EndOfLineTypes EndOfLineType
		{
			set { mEndOfLineType = value; }
			get { return mEndOfLineType; }
		}

		/// <summary>
		/// Get or set extra flags.
		/// </summary>
		public ExtraFlags Extra
		{
			set { mExtraFlags = value; }
			get { return mExtraFlags; }
		}

		/// <summary>
		/// Sets or clears only STARTS_WITH_M, leaving any other bits in Extra as they are.
		/// </summary>
		public bool ExtraStartsWithM
		{
			get
			{
				if (mExtraFlags.HasFlag(ExtraFlags.STARTS_WITH_M)) return true;
				return false;
			}
			set
			{
				if (value == true) mExtraFlags |= ExtraFlags.STARTS_WITH_M;
				else mExtraFlags &= ~ExtraFlags.STARTS_WITH_M;
			}
		}


		/// <summary>
		/// Returns array of bytes representing all object properties .
		/// </summary>
		public byte[] Bytes
		{
			set
			{
				// Arrays that are null or shorter than 5 bytes are ignored and every field keeps
				// its previous value; bytes past index 4 are ignored.
				if (value != null && value.Length >= 5)
				{
					mTriggerType			= (TriggerTypes)value[0];
					mByteOfflineTimeout		= value[1];
					// The byte order puts serial inform at index 2 and buzzer inform at index 4,
					// not in the order the fields are declared.
					mInformTypeSerial		= (InformTypes)value[2];
					ulong tLong				= value[3];
					// Byte 3 is split back into the four fields with their masks; bits outside all
					// masks (0x80) are dropped.
					mFormatType				= (FormatTypes)(tLong & FORMAT_TYPE_MASK);
					mReturnModeFlags		= (ReturnModeFlags)(tLong & RETURN_MODE_FLAGS_MASK);
					mEndOfLineType			= (EndOfLineTypes)(tLong & END_OF_LINE_MASK);
					mExtraFlags				= (ExtraFlags)(tLong & EXTRA_FLAGS_MASK);
					mInformTypeBuzzer		= (InformTypes)value[4];
				}
			}
			get
			{
				byte[] tByteTab	= new byte[5];

				tByteTab[0]		= (byte)mTriggerType;
				tByteTab[1]		= mByteOfflineTimeout;
				tByteTab[2]		= (byte)mInformTypeSerial;

				int tInt	= 0;
				tInt		|= (int)mFormatType;
				tInt		|= (int)mReturnModeFlags;
				tInt		|= (int)mEndOfLineType;
				tInt		|= (int)mExtraFlags;

				// Enum values outside their masks are not filtered here, so an out-of-range value
				// set through a property can spill into another field's bits in this byte.
				tByteTab[3]		= (byte)tInt;
				tByteTab[4]		= (byte)mInformTypeBuzzer;

				return tByteTab;
			}
		}


		// =========================
		// ICloneable implementation
		// =========================

		/// <summary>
		/// Returns cloned object.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public object Clone()
		{
			return new PACMConfigAutoreader(this);
		}
 

		// ===============
		// Equals override
		// ===============

		/// <summary>
		/// Compares two objects.
		/// </summary>
		/// <param name="x">Object to compare with this object.</param>
		/// <returns>True if equal, false otherwise.</returns>
		public bool Equals(PACMConfigAutoreader x)
		{
			// The typed comparison goes through the overloaded ==, which checks for null by
			// reference, so this does not recurse.
			if (x == (PACMConfigAutoreader)null) return false;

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

		/// <summary>
		/// Compares two objects.
		/// </summary>
		/// <param name="obj">Object to compare with this object.</param>
		/// <returns>True if equal, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;

			PACMConfigAutoreader x = obj as PACMConfigAutoreader;
			if ((object)x == null) return false;
		 
			return Equals(x);
		}

		/// <summary>
		/// Returns a hash code for the object.
		/// </summary>
		/// <returns>Object hash code.</returns>
		public override int GetHashCode()
		{
			// Built from the fields that Equals compares.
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



		// ==================
		// Operator overloads
		// ==================

		/// <summary>
		/// Compares two objects for equality.
		/// </summary>
		/// <param name="x">First object to compare.</param>
		/// <param name="y">Second obejct to compare.</param>
		/// <returns>True of equal, false otherwise.</returns>
		public static bool operator == (PACMConfigAutoreader x, PACMConfigAutoreader y)
		{
			if (Object.ReferenceEquals(x, y)) return true;

			if (((object)x == null) || ((object)y == null)) return false;

			return x.Equals(y);
		}

		/// <summary>
		/// Compares two objects for not equality.
		/// </summary>
		/// <param name="x">First object to compare.</param>
		/// <param name="y">Second object to compare.</param>
		/// <returns>False if equal, true otherwise.</returns>
		public static bool operator != (PACMConfigAutoreader x, PACMConfigAutoreader y)
		{
			return !(x == y);
		}
	}
}
