using System;
using ObrivioUtilities;

namespace TormeRa.Devices.NX
{
	/// <summary>
	/// Konfigurace rozhrani cteni cipu
	/// </summary>
	public class UWU4ConfigAutoreader : ICloneable
	{
		/// <summary>
		/// Typy trigerovani
		/// </summary>
		public enum TriggerTypes
        {
			/// <summary>
			/// trvale vypnuto
			/// </summary>
			PERMANENTLY_OFF = 0,
			/// <summary>
			/// trvale zapnuto
			/// </summary>
			PERMANENTLY_ON = 1,
			/// <summary>
			/// pri offline cteni cipu
			/// </summary>
			WHEN_OFFLINE_TIMEOUT_DEVICE = 2,
			/// <summary>
			/// pri offline cteni cipu v rozsahu zesileni transponderu
			/// </summary>
			WHEN_OFFLINE_TIMEOUT_TRANSPONDER = 3
        }

		/// <summary>
		/// Typy informovani
		/// </summary>
		public enum InformTypes
        {
            /// <summary>
            /// Neinformovat vubec
            /// </summary>
            NEVER = 0,
            /// <summary>
            /// Informovat jen jednou
            /// </summary>
            ONLY_ONCE = 1,
			/// <summary>
			/// Inforbovat pokazde
			/// </summary>
			EACH_TIME = 2
        }
		
		/// <summary>
		/// Typy formatu informace o cipu, ktery je cten
		/// </summary>
		public enum FormatTypes
        {
            /// <summary>
            /// format standardni NX
            /// </summary>
            NX = 0x00,
            /// <summary>
			/// format ASCII
			/// </summary>
			ASCII = 0x01
        }

		/// <summary>
		/// mask formatu informace o cipu, ktery je cten
		/// </summary>
		public const byte FORMAT_MASK = 0x01;

		/// <summary>
		/// flagi s vyuzitim invertovaneho, extended rezimu
		/// </summary>
		[FlagsAttribute]
		public enum ReturnModeFlags
		{
			/// <summary>
			/// ne
			/// </summary>
			NONE = 0x00,
			/// <summary>
			/// invertovany rezim
			/// </summary>
			INVERTED = 0x02,
			/// <summary>
			/// extended rezim
			/// </summary>
			EXTENDED = 0x04
		}

		/// <summary>
		/// mask s vyuzitim invertovaneho, extended rezimu
		/// </summary>
		public const byte RETURN_MODE_FLAGS_MASK = 0x06;

		/// <summary>
		/// typy end of line
		/// </summary>
		public enum EndOfLineTypes
        {
			/// <summary>
			/// ne
			/// </summary>
			NONE = 0x00,
			/// <summary>
			/// CRLF
			/// </summary>
			CRLF = 0x10
        }

		/// <summary>
		/// mask delka end of line
		/// </summary>
		public const byte END_OF_LINE_MASK = 0x10;

		/// <summary>
		/// dalsi priznaky
		/// </summary>
		[FlagsAttribute]
		public enum ExtraFlags
		{
			/// <summary>
			/// ne
			/// </summary>
			NONE = 0x00,
            /// <summary>
            /// se znakem M na zacatku
            /// </summary>
            STARTS_WITH_M = 0x80,
		}

		/// <summary>
		/// mask dalsich priznaku
		/// </summary>
		public const byte EXTRA_FLAGS_MASK = 0x80;
		
		//hodnota

		private TriggerTypes mTriggerType = TriggerTypes.WHEN_OFFLINE_TIMEOUT_DEVICE;
		//vychozi - offline timeout, neopouzdrovat ctecku do doby sejmuti cipu
		private byte mByteOfflineTimeout = 20;
		//informovat do seriove linky
		private InformTypes mInformTypeSerial = InformTypes.ONLY_ONCE;
		//format
		private FormatTypes mFormatType = 0;
		//invertovany, extended rezim
		private ReturnModeFlags mReturnModeFlags = ReturnModeFlags.EXTENDED;
		//end of line
		private EndOfLineTypes mEndOfLineType = 0;
		//extra
		private ExtraFlags mExtraFlags = 0;

		//informovat pipakem
		private InformTypes mInformTypeBuzzer = InformTypes.ONLY_ONCE;

		//limity
		/// <summary>
		/// cas trvani offline stavu pred trigerem minimum
		/// </summary>
		public const byte OFFLINE_TIMEOUT_MIN = 0;
		/// <summary>
		/// cas trvani offline stavu pred trigerem maximum
		/// </summary>
		public const byte OFFLINE_TIMEOUT_MAX = 255;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public UWU4ConfigAutoreader()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="tByteTab"></param>
		public UWU4ConfigAutoreader(byte[] tByteTab)
		{
			// Goes through the Bytes setter. A null or short array keeps the defaults:
			// offline-device trigger, timeout 20, inform once, EXTENDED mode.
			Bytes = tByteTab;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="tUWU4ConfigAutoreader">kopie</param>
		public UWU4ConfigAutoreader(UWU4ConfigAutoreader tUWU4ConfigAutoreader)
		{
			mTriggerType = tUWU4ConfigAutoreader.mTriggerType;
			mByteOfflineTimeout = tUWU4ConfigAutoreader.mByteOfflineTimeout;
			mInformTypeSerial = tUWU4ConfigAutoreader.mInformTypeSerial;
			mFormatType = tUWU4ConfigAutoreader.mFormatType;
			mReturnModeFlags = tUWU4ConfigAutoreader.mReturnModeFlags;
			mEndOfLineType = tUWU4ConfigAutoreader.mEndOfLineType;
			mExtraFlags = tUWU4ConfigAutoreader.mExtraFlags;
			mInformTypeBuzzer = tUWU4ConfigAutoreader.mInformTypeBuzzer;
		}

		/// <summary>
		/// typ trigerovani
		/// </summary>
		public TriggerTypes TriggerType
		{
			set
			{
				mTriggerType = value;
			}
			get
            {
                return mTriggerType;
            }
		}

		/// <summary>
		/// cas trvani offline stavu pred trigerem
		/// </summary>
		public byte OfflineTimeout
		{
			set
			{
				mByteOfflineTimeout = value;
				// Because the field is a byte, it already lies within 0..255, so these bounds
				// never change the value.
				if (mByteOfflineTimeout < OFFLINE_TIMEOUT_MIN)
					mByteOfflineTimeout = OFFLINE_TIMEOUT_MIN;
				if (mByteOfflineTimeout > OFFLINE_TIMEOUT_MAX)
					mByteOfflineTimeout = OFFLINE_TIMEOUT_MAX;
			}
			get
            {
                return mByteOfflineTimeout;
            }
		}

		/// <summary>
		/// informovat do seriove linky
		/// </summary>
		public InformTypes InformTypeSerial
		{
			set
			{
				mInformTypeSerial = value;
			}
			get
            {
                return mInformTypeSerial;
            }
		}

		/// <summary>
		/// typ formatu informace o cipu
		/// </summary>
		public UWU4ConfigAutoreader.FormatTypes FormatType
		{
			set
			{
				mFormatType = value;
			}
			get
            {
                return mFormatType;
            }
		}

		/// <summary>
		/// rezim returnu
		/// </summary>
		public ReturnModeFlags ReturnMode
		{
			set
			{
				mReturnModeFlags = value;
			}
			get
            {
                return mReturnModeFlags;
            }
		}

		/// <summary>
		/// rezim returnu invertovany
		/// </summary>
		public bool ReturnModeInverted
		{
			set
			{
				if (value)
				{
					// Only the INVERTED bit is changed here. EXTENDED keeps its current state.
					mReturnModeFlags |= ReturnModeFlags.INVERTED;
				}
				else
				{
					mReturnModeFlags &= ~ReturnModeFlags.INVERTED;
				}
			}
			get
            {
                if ((mReturnModeFlags & ReturnModeFlags.INVERTED) != 0)
                    return true;
                else
                    return false;
            }
		}

		/// <summary>
		/// rezim returnu extended
		/// </summary>
		public bool ReturnModeExtended
		{
			set
			{
				if (value)
				{
					// Only the EXTENDED bit is changed here. INVERTED keeps its current state.
					mReturnModeFlags |= ReturnModeFlags.EXTENDED;
				}
				else
				{
					mReturnModeFlags &= ~ReturnModeFlags.EXTENDED;
				}
			}
			get
            {
                if ((mReturnModeFlags & ReturnModeFlags.EXTENDED) != 0)
                    return true;
                else
                    return false;
            }
		}

		/// <summary>
		/// typ end of line
		/// </summary>
		public EndOfLineTypes EndOfLineType
		{
			set
			{
				mEndOfLineType = value;
			}
			get
            {
                return mEndOfLineType;
            }
		}

		/// <summary>
		/// extra flags
		/// </summary>
		public ExtraFlags Extra
		{
			set
			{
				mExtraFlags = value;
			}
			get
            {
                return mExtraFlags;
            }
		}

		/// <summary>
		/// pridat na zacatek znak M (rezim ASCII)
		/// </summary>
		public bool ExtraStartsWithM
		{
			set
			{
				if (value)
				{
					// This sets or clears only STARTS_WITH_M, leaving any other bits in the extra
					// flags as they are.
					mExtraFlags |= ExtraFlags.STARTS_WITH_M;
				}
				else
				{
					mExtraFlags &= ~ExtraFlags.STARTS_WITH_M;
				}
			}
			get
            {
                if ((mExtraFlags & ExtraFlags.STARTS_WITH_M) != 0)
                    return true;
                else
                    return false;
            }
		}

		/// <summary>
		/// informovat pipakem
		/// </summary>
		public InformTypes InformTypeBuzzer
		{
			set
			{
				mInformTypeBuzzer = value;
			}
			get
            {
                return mInformTypeBuzzer;
            }
		}

		/// <summary>
		/// hodnota parametru v byte[]
		/// </summary>
		public byte[] Bytes
		{
			set
			{
				if (value != null)
				{
					// Fewer than 5 bytes, or null, leaves every field unchanged. Bytes past index
					// 4 are ignored.
					if (value.Length >= 5)
					{
						// The enum casts do not check the values. A byte with no matching member
						// is kept and written back unchanged.
						mTriggerType = (TriggerTypes)value[0];
						mByteOfflineTimeout = value[1];
						mInformTypeSerial = (InformTypes)value[2];
						// Byte 3 packs several settings into separate bits. Bit 0 is the format,
						// bits 1 and 2 are the return mode, bit 4 is the end of line, and the
						// remaining bits are read through EXTRA_FLAGS_MASK.
						byte tByte = (byte)value[3];
						mFormatType = (FormatTypes)(tByte & FORMAT_MASK);
						mReturnModeFlags = (ReturnModeFlags)(tByte & RETURN_MODE_FLAGS_MASK);
						mEndOfLineType = (EndOfLineTypes)(tByte & END_OF_LINE_MASK);
						// Only the bits selected by EXTRA_FLAGS_MASK (0x80) are kept here. A bit
						// outside that mask in byte 3 is dropped on reading.
						mExtraFlags = (ExtraFlags)(tByte & EXTRA_FLAGS_MASK);
						mInformTypeBuzzer = (InformTypes)value[4];
					}
				}
			}
			get
            {
                // The layout is 5 bytes: trigger, offline timeout, serial inform, packed
                // format/mode byte, buzzer inform.
                byte[] tB = new byte[5];

                tB[0] = (byte)mTriggerType;
                tB[1] = mByteOfflineTimeout;
                tB[2] = (byte)mInformTypeSerial;
				// The packed byte is built by OR-ing the four fields. For example, ASCII (0x01)
				// with EXTENDED (0x04) and CRLF (0x10) gives 0x15.
				Int32 tMix = 0x00;
				tMix |= (int)mFormatType;
				tMix |= (int)mReturnModeFlags;
				tMix |= (int)mEndOfLineType;
				tMix |= (int)mExtraFlags;
                // The value is truncated to a byte, so only the low 8 bits of the combined flags
                // reach the device.
                tB[3] = (byte)tMix;
                tB[4] = (byte)mInformTypeBuzzer;
				
				return tB;
            }
		}

		/// <summary>
		/// metoda ICloneable
		/// </summary>
		/// <returns>kopie objektu</returns>
		public object Clone()
        {
			return new UWU4ConfigAutoreader(this);
        }  

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <returns>je stejny</returns>
		public bool Equals(UWU4ConfigAutoreader x)
		{
			if (x == null)
				return false;

			// Every field that is sent to the device takes part, so equal objects serialize to the
			// same 5 bytes.
			if (x.mTriggerType != mTriggerType ||
				x.mByteOfflineTimeout != mByteOfflineTimeout ||
				x.mInformTypeBuzzer != mInformTypeBuzzer ||
				x.mInformTypeSerial != mInformTypeSerial ||
                x.mFormatType != mFormatType ||
                x.mReturnModeFlags != mReturnModeFlags ||
                x.mEndOfLineType != mEndOfLineType ||
                x.mExtraFlags != mExtraFlags)
				return false;

			return true;
		}
		
		/// <summary>
		/// equals
		/// </summary>
		/// <param name="obj">objekt</param>
		/// <returns>je stejny</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			UWU4ConfigAutoreader tUWU4ConfigAutoreader = obj as UWU4ConfigAutoreader;

			if (tUWU4ConfigAutoreader == null)
				return false;
			else
				return Equals(tUWU4ConfigAutoreader);
		}

		/// <summary>
		/// getHashCode
		/// </summary>
		/// <returns>hashcode</returns>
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

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <param name="y">objekt</param>
		/// <returns>rovnost</returns>
		public static bool operator ==(UWU4ConfigAutoreader x, UWU4ConfigAutoreader y)
		{
			// Two nulls compare equal here. One null compares unequal.
			if (Object.ReferenceEquals(x, y))
				return true;

			//null
			if ((object)x == null || (object)y == null)
				return false;

			return x.Equals(y);
		}

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <param name="y">objekt</param>
		/// <returns>rozdilnost</returns>
		public static bool operator !=(UWU4ConfigAutoreader x, UWU4ConfigAutoreader y)
		{
			return !(x == y);
		}
	}
}
