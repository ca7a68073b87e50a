/*
 * Reads and writes a PAC-D reader's autoreader settings over the NX frame protocol, and holds
 * PAC-D configuration blocks for transponder, autoreader, output port and buzzer as plain value
 * classes. ReaderNXPACD builds a FrameNX with the device address, a command byte and a six-byte
 * payload, sends it through FrameSend and treats the call as successful only for an answer to the
 * same command with status 0xff. Each configuration class converts its fields to and from a
 * fixed-length byte array through Bytes, duplicates itself through a copy constructor used by
 * Clone, and compares field by field in Equals, GetHashCode and the equality operators.
 */
using System;
using TormeRa.Interfaces.NX;
using TormeRa.Devices;
using TormeRa.Interfaces;


namespace TormeRa.Devices.NX
{
	/// <summary>
	/// Extends the NX reader with PAC-D naming, device type and a sixth autoreader byte selecting
	/// which card types the autoreader reads.
	/// </summary>
	public class ReaderNXPACD : ReaderNX
	{
		/// <summary>
		/// UNIQUE is 1 and the next three follow in order, so Q5 is 2, HITAG 3 and HID 4; UNKNOWN
		/// is -1.
		/// </summary>
		public enum CardsTypes
		{
			UNKNOWN = -1,
			UNIQUE = 1,
			Q5,
			HITAG,
			HID
		}


		public enum AutoreaderReadTypes
		{
			SELECTED_ONLY = 0x00,
			ALL_TYPES = 0xff
		}


		/// <summary>
		/// Starts at ALL_TYPES, so AutoreaderSet sends 0xff in the last payload byte until the
		/// property is changed or AutoreaderGet overwrites it.
		/// </summary>
		protected AutoreaderReadTypes mAutoreaderReadTypes = AutoreaderReadTypes.ALL_TYPES;


		public ReaderNXPACD(
				CommunicationInterfaceConfig tCommunicationInterfaceConfig
				)
			: base(tCommunicationInterfaceConfig)
		{ }


		/// <summary>
		/// Builds the display name from the communication interface name, prefixed with "PAC-D - ".
		/// </summary>
		public override string Name
		{ get { return ("PAC-D - " + mCommunicationInterface.Name); } }


		public override DevicesTypes DeviceType
		{ get { return DevicesTypes.PAC_D; } }


		public AutoreaderReadTypes AutoreaderReadType
		{
			get { return mAutoreaderReadTypes; }
			set { mAutoreaderReadTypes = value; }
		}


		/// <summary>
		/// Sends the inherited autoreader fields together with this class's read-type selection and
		/// reports whether the device acknowledged them.
		/// </summary>
		public override bool AutoreaderSet()
		{
			Frame tFrameRet = null;
			FrameNX tFrameNXSet = new FrameNX();
			tFrameNXSet.Address = mByteDeviceAddress;
			tFrameNXSet.Command = 0x58;
			// Payload order: trigger, timeout, serial-inform mode, combined mode byte,
			// buzzer-inform mode, read type; AutoreaderGet reads the same positions back.
			byte[] tByteTabAutoreaderVal = new Byte[6];
			tByteTabAutoreaderVal[0] = (byte)m_autoreaderTrigger;
			tByteTabAutoreaderVal[1] = m_autoreaderTimeout;
			tByteTabAutoreaderVal[2] = (byte)m_autoreaderInformSerial;
			// Merges three settings into one byte by OR; AutoreaderGet separates them again with
			// masks 0x0e, 0x21 and 0x50, so each value has to stay within its own bits to survive
			// the round trip.
			tByteTabAutoreaderVal[3] = (byte)((byte)m_autoreaderFlags | (byte)m_autoreaderLineFeed | (byte)m_autoreaderFormat);
			tByteTabAutoreaderVal[4] = (byte)m_autoreaderInformBuzzer;
			tByteTabAutoreaderVal[5] = (byte)mAutoreaderReadTypes;
			tFrameNXSet.Data = tByteTabAutoreaderVal;
			// The reply comes back through tFrameRet, and the checks below treat a null reply as
			// failure.
			FrameSend(tFrameNXSet, out tFrameRet);
			// Success needs all four conditions: a reply exists, it is marked as an answer, it
			// echoes command 0x58 and its status is 0xff; any other outcome returns false.
			if ((tFrameRet != null) && (tFrameRet.IsAnswer) && (tFrameRet.Command == tFrameNXSet.Command) && (tFrameRet.Status == 0xff))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Asks the device for its autoreader settings with command 0x5A and, on an acknowledged
		/// reply, overwrites the inherited autoreader fields and the read type from the six
		/// returned bytes.
		/// </summary>
		public override bool AutoreaderGet()
		{
			Frame tFrameRet = null;
			FrameNX tFrameNXGet = new FrameNX();
			tFrameNXGet.Address = mByteDeviceAddress;
			tFrameNXGet.Command = 0x5A;
			FrameSend(tFrameNXGet, out tFrameRet);
			if ((tFrameRet != null) && (tFrameRet.IsAnswer) && (tFrameRet.Command == tFrameNXGet.Command) && (tFrameRet.Status == 0xff))
			{
				byte[] tByteTab = tFrameRet.Data;
				// A reply with fewer than six data bytes or no data array throws inside this block
				// and the method returns false; fields assigned before the throw keep their new
				// values.
				try
				{
					m_autoreaderTrigger = (AutoreaderTriggerType)tByteTab[0];
					m_autoreaderTimeout = tByteTab[1];
					m_autoreaderInformSerial = (AutoreaderInformType)tByteTab[2];
					// The three masks cover disjoint bits of the mode byte: 0x0e for the flags,
					// 0x21 for the format and 0x50 for the line feed; for example 0x53 splits into
					// flags 0x02, format 0x01 and line feed 0x50.
					m_autoreaderFlags = (AutoreaderModeFlags)(0x0e & tByteTab[3]);
					m_autoreaderFormat = (AutoreaderModeFormat)(0x21 & tByteTab[3]);
					m_autoreaderLineFeed = (AutoreaderModeLineFeed)(0x50 & tByteTab[3]);
					m_autoreaderInformBuzzer = (AutoreaderInformType)tByteTab[4];
					// Stores the raw byte, so values other than 0x00 and 0xff are kept as unnamed
					// enum values.
					mAutoreaderReadTypes = (AutoreaderReadTypes)tByteTab[5];
				}

				catch
				{
					return false;
				}

				return true;
			}

			return false;
		}

	}

	/// <summary>
	/// Two-byte transponder setting: byte 0 is the transponder type and byte 1 the gain.
	/// </summary>
	public class PACDConfigTransponder : ICloneable
	{
		/// <summary>
		/// HITAG takes the value 3 implicitly, following Q5 = 2.
		/// </summary>
		public enum TranspondersTypes
		{
			UNIQUE = 1,
			Q5 = 2,
			HITAG,
			HID = 4
		}


		public const int GAIN_MIN = 0;
		public const int GAIN_MAX = 3;


		private TranspondersTypes mTransponderType = TranspondersTypes.UNIQUE;
		private byte mByteGain = 0;


		public PACDConfigTransponder()
		{ }


		public PACDConfigTransponder(byte[] tByteTab)
		{
			Bytes = tByteTab;
		}


		public PACDConfigTransponder(PACDConfigTransponder tPACDConfigTransponder)
		{
			mTransponderType = tPACDConfigTransponder.mTransponderType;
			mByteGain = tPACDConfigTransponder.mByteGain;
		}


		public TranspondersTypes TransponderType
		{
			get { return mTransponderType; }
			set { mTransponderType = value; }
		}


		public byte Gain
		{
			get { return mByteGain; }
			set
			{
				// Values above GAIN_MAX are cut to 3, so setting 7 stores 3; the Bytes setter
				// stores the received gain byte without this limit.
				mByteGain = value;
				if (mByteGain < 0)
					mByteGain = 0;
				else if (mByteGain > GAIN_MAX)
					mByteGain = GAIN_MAX;
			}
		}


		public byte[] Bytes
		{
			get
			{
				byte[] tByteTab = new byte[2];
				tByteTab[0] = (byte)mTransponderType;
				tByteTab[1] = mByteGain;
				return tByteTab;
			}
			set
			{
				// Input that is null or shorter than two bytes leaves both fields unchanged; extra
				// bytes are ignored.
				if ((value != null) && (value.Length >= 2))
				{
					mTransponderType = (TranspondersTypes)value[0];
					mByteGain = value[1];
				}
			}
		}


		public object Clone()
		{
			return new PACDConfigTransponder(this);
		}


		public bool Equals(PACDConfigTransponder x)
		{
			// If parameter is null, return false.
			if (Object.ReferenceEquals(x, null))
				return false;

			if ((x.mTransponderType != mTransponderType) ||
					(x.mByteGain != mByteGain))
				return false;

			return true;
		}


		public override bool Equals(object obj)
		{
			// If parameter is null, return false.
			if (obj == null)
				return false;

			// If parameter cannot be cast to PACDConfigTransponder, return false.
			PACDConfigTransponder tPACDConfigTransponder = obj as PACDConfigTransponder;
			if ((object)tPACDConfigTransponder == null)
				return false;

			// Return true if the fields match:
			return Equals(tPACDConfigTransponder);
		}


		/// <summary>
		/// Built from the fields that Equals compares.
		/// </summary>
		public override int GetHashCode()
		{
			// Places the type in the second byte and the gain in the low byte; UNIQUE with gain 2
			// gives 0x100 ^ 2 = 0x102.
			return ((int)mTransponderType << 8) ^ mByteGain;
		}


		public static bool operator ==(PACDConfigTransponder x, PACDConfigTransponder y)
		{
			// If both are null, or both are the same instance, return true.
			if (System.Object.ReferenceEquals(x, y))
				return true;

			// If one is null, but not both, return false.
			if (((object)x == null) || ((object)y == null))
				return false;

			// Return true if the fields match:
			return x.Equals(y);
		}


		public static bool operator !=(PACDConfigTransponder x, PACDConfigTransponder y)
		{
			return !(x == y);
		}

	}


	/// <summary>
	/// Six-byte autoreader block in the same byte order that ReaderNXPACD.AutoreaderSet writes,
	/// where byte 3 packs the format, return mode, end-of-line and extra flags together.
	/// </summary>
	public class PACDConfigAutoreader : ICloneable
	{
		public enum TriggerTypes
		{
			PERMANENTLY_OFF = 0,
			PERMANENTLY_ON = 1,
			WHEN_OFFLINE_TIMEOUT_DEVICE = 2,
			WHEN_OFFLINE_TIMEOUT_TRANSPONDER = 3
		}


		public enum InformTypes
		{
			NEVER = 0,
			ONLY_ONCE = 1,
			EACH_TIME = 2
		}


		public enum ReadTypes
		{
			SELECTED_ONLY = 0x00,
			ALL_TYPES = 0xff
		}


		public enum FormatTypes
		{
			NX = 0x00,
			ASCII = 0x01,
			BINARY = 0x20
		}


		[Flags]
		public enum ReturnModeFlags
		{
			NONE = 0x00,
			INVERTED = 0x02,
			EXTENDED = 0x04
		}


		public enum EndOfLineTypes
		{
			NONE = 0x00,
			CR = 0x50,
			CRLF = 0x10
		}


		[Flags]
		public enum ExtraFlags
		{
			NONE = 0x00,
			DECIMAL = 0x80,
			STARTS_WITH_M = 0x08
		}


		public const byte OFFLINE_TIMEOUT_MIN = 0;
		public const byte OFFLINE_TIMEOUT_MAX = 0xff;
		/// <summary>
		/// The four byte-3 masks are disjoint and together cover all eight bits: 0x21 | 0x06 | 0x50
		/// | 0x88 = 0xFF.
		/// </summary>
		public const byte FORMAT_TYPE_MASK = 0x21;
		public const byte RETURN_MODE_FLAGS_MASK = 0x06;
		public const byte END_OF_LINE_MASK = 0x50;
		public const byte EXTRA_FLAGS_MASK = 0x88;


		/// <summary>
		/// With these defaults Bytes gives 02 14 01 04 01 FF: trigger 2, timeout 20 (0x14), serial
		/// inform 1, mode byte 0x04 from EXTENDED alone, buzzer inform 1, all read types.
		/// </summary>
		private TriggerTypes mTriggerType = TriggerTypes.WHEN_OFFLINE_TIMEOUT_DEVICE;
		private byte mByteOfflineTimeout = 20;
		private ReadTypes mReadType = ReadTypes.ALL_TYPES;
		private InformTypes mInformTypeBuzzer = InformTypes.ONLY_ONCE;
		private InformTypes mInformTypeSerial = InformTypes.ONLY_ONCE;
		private FormatTypes mFormatType;
		private ReturnModeFlags mReturnModeFlags = ReturnModeFlags.EXTENDED;
		private EndOfLineTypes mEndOfLineType;
		private ExtraFlags mExtraFlags;


		public PACDConfigAutoreader()
		{ }


		public PACDConfigAutoreader(byte[] tByteTab)
		{
			Bytes = tByteTab;
		}


		public PACDConfigAutoreader(PACDConfigAutoreader tPACDConfigAutoreader)
		{
			mTriggerType = tPACDConfigAutoreader.mTriggerType;
			mByteOfflineTimeout = tPACDConfigAutoreader.mByteOfflineTimeout;
			mReadType = tPACDConfigAutoreader.mReadType;
			mInformTypeBuzzer = tPACDConfigAutoreader.mInformTypeBuzzer;
			mInformTypeSerial = tPACDConfigAutoreader.mInformTypeSerial;
			mFormatType = tPACDConfigAutoreader.mFormatType;
			mReturnModeFlags = tPACDConfigAutoreader.mReturnModeFlags;
			mEndOfLineType = tPACDConfigAutoreader.mEndOfLineType;
			mExtraFlags = tPACDConfigAutoreader.mExtraFlags;
		}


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
				if (mByteOfflineTimeout < 0)
					mByteOfflineTimeout = 0;
				else if (mByteOfflineTimeout > 0xff)
					mByteOfflineTimeout = 0xff;
			}
		}


		public ReadTypes ReadType
		{
			get { return mReadType; }
			set { mReadType = value; }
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
		/// Sets or clears only the INVERTED bit and leaves EXTENDED as it is; INVERTED is 0x02 in
		/// this class, unlike 0x04 in the keyboard configuration.
		/// </summary>
		public bool ReturnModeInverted
		{
			get
			{
				if ((mReturnModeFlags & ReturnModeFlags.INVERTED) != 0)
					return true;
				else
					return false;
			}

			set
			{
				if (value)
					mReturnModeFlags |= ReturnModeFlags.INVERTED;
				else
					mReturnModeFlags &= ~ReturnModeFlags.INVERTED;
			}
		}


		public bool ReturnModeExtended
		{
			get
			{
				if ((mReturnModeFlags & ReturnModeFlags.EXTENDED) != 0)
					return true;
				else
					return false;
			}

			set
			{
				if (value)
					mReturnModeFlags |= ReturnModeFlags.EXTENDED;
				else
					mReturnModeFlags &= ~ReturnModeFlags.EXTENDED;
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


		/// <summary>
		/// Sets or clears only bit 0x80 of the extra flags, leaving STARTS_WITH_M (0x08) untouched.
		/// </summary>
		public bool ExtraDecimal
		{
			get
			{
				if ((mExtraFlags & ExtraFlags.DECIMAL) != 0)
					return true;
				else
					return false;
			}

			set
			{
				if (value)
					mExtraFlags |= ExtraFlags.DECIMAL;
				else
					mExtraFlags &= ~ExtraFlags.DECIMAL;
			}
		}


		public bool ExtraStartsWithM
		{
			get
			{
				if ((mExtraFlags & ExtraFlags.STARTS_WITH_M) != 0)
					return true;
				else
					return false;
			}

			set
			{
				if (value)
					mExtraFlags |= ExtraFlags.STARTS_WITH_M;
				else
					mExtraFlags &= ~ExtraFlags.STARTS_WITH_M;
			}
		}


		public byte[] Bytes
		{
			get
			{
				byte[] tByteTab = new byte[6];
				tByteTab[0] = (byte)mTriggerType;
				tByteTab[1] = (byte)mByteOfflineTimeout;
				tByteTab[2] = (byte)mInformTypeSerial;
				// The mode byte is an OR of the four fields; ASCII, INVERTED, EXTENDED, CRLF and
				// DECIMAL give 0x01 | 0x06 | 0x10 | 0x80 = 0x97.
				int iVal = 0;
				iVal |= (int)mFormatType;
				iVal |= (int)mReturnModeFlags;
				iVal |= (int)mEndOfLineType;
				iVal |= (int)mExtraFlags;
				tByteTab[3] = (byte)iVal;
				tByteTab[4] = (byte)mInformTypeBuzzer;
				tByteTab[5] = (byte)mReadType;
				return tByteTab;
			}
			set
			{
				// Input that is null or shorter than six bytes leaves every field unchanged.
				if ((value != null) && (value.Length >= 6))
				{
					mTriggerType = (TriggerTypes)value[0];
					mByteOfflineTimeout = value[1];
					mInformTypeSerial = (InformTypes)value[2];
					int iVal = value[3];
					mFormatType = (FormatTypes)(iVal & FORMAT_TYPE_MASK);
					mReturnModeFlags = (ReturnModeFlags)(iVal & RETURN_MODE_FLAGS_MASK);
					mEndOfLineType = (EndOfLineTypes)(iVal & END_OF_LINE_MASK);
					mExtraFlags = (ExtraFlags)(iVal & EXTRA_FLAGS_MASK);
					mInformTypeBuzzer = (InformTypes)value[4];
					// Any nonzero read-type byte becomes ALL_TYPES, so a received 0x01 is stored
					// as ALL_TYPES and written back as 0xff.
					if (value[5] == 0)
						mReadType = ReadTypes.SELECTED_ONLY;
					else
						mReadType = ReadTypes.ALL_TYPES;
				}
			}
		}


		public object Clone()
		{
			return new PACDConfigAutoreader(this);
		}


		public bool Equals(PACDConfigAutoreader x)
		{
			// If parameter is null, return false.
			if (ReferenceEquals(x, null))
				return false;

			if ((x.mTriggerType != mTriggerType) ||
					(x.mByteOfflineTimeout != mByteOfflineTimeout) ||
					(x.mReadType != mReadType) ||
					(x.mInformTypeBuzzer != mInformTypeBuzzer) ||
					(x.mInformTypeSerial != mInformTypeSerial) ||
					(x.mFormatType != mFormatType) ||
					(x.mReturnModeFlags != mReturnModeFlags) ||
					(x.mEndOfLineType != mEndOfLineType) ||
					(x.mExtraFlags != mExtraFlags))
				return false;

			return true;
		}


		public override bool Equals(object obj)
		{
			// If parameter is null, return false.
			if (obj == null)
				return false;

			// If parameter cannot be cast to PACDConfigAutoreader, return false.
			PACDConfigAutoreader tPACDConfigAutoreader = obj as PACDConfigAutoreader;
			if ((object)tPACDConfigAutoreader == null)
				return false;

			// Return true if the fields match:
			return Equals(tPACDConfigAutoreader);
		}


		public override int GetHashCode()
		{
			// unchecked lets the multiply-by-31 chain wrap on overflow instead of throwing when
			// the project compiles with overflow checking enabled.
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
				return tIntHash;
			}
		}


		public static bool operator ==(PACDConfigAutoreader x, PACDConfigAutoreader y)
		{
			// If both are null, or both are the same instance, return true.
			if (System.Object.ReferenceEquals(x, y))
				return true;

			// If one is null, but not both, return false.
			if (((object)x == null) || ((object)y == null))
				return false;

			// Return true if the fields match:
			return x.Equals(y);
		}


		public static bool operator !=(PACDConfigAutoreader x, PACDConfigAutoreader y)
		{
			return !(x == y);
		}

	}


	/// <summary>
	/// Output-port settings carried as six bytes: direction, a combined mode byte, output type, and
	/// the wave hold-up, low and high bytes.
	/// </summary>
	public class PACDConfigPort : ICloneable
	{
		public enum Directions
		{
			OUTPUT = 0x00
		}


		public enum DirectionsAllowed
		{
			OUTPUT = 0x00
		}


		public enum OutputsTypes
		{
			PERMANENT_0 = 0x00,
			PERMANENT_1 = 0x01,
			RS_AUTO_LOW = 0x02,
			RS = 0x03,
			RESERVED = 0x04,
			CARDS = 0x05
		}


		public enum OutputsPolaritiesTypes
		{
			INVERTED = 0,
			DIRECT = 1
		}


		public enum OutputsTriggersTypes
		{
			ON_STATE = 0,
			ON_EDGE = 2
		}


		public enum OutputsSignalTypes
		{
			WAVE = 0,
			DIRECT = 4,
			TOGGLE = 12
		}


		public enum Ports
		{
			LED_RED1 = 0,
			LED_RED2,
			BUZZER
		}


		/// <summary>
		/// Masks for the mode byte: bit 0 is the polarity, bit 1 the trigger, bits 2 and 3 the
		/// signal type.
		/// </summary>
		public const byte OUTPUTS_POLARITIES_TYPES_MASK = 1;
		public const byte OUTPUTS_TRIGGERS_TYPES_MASK = 2;
		public const byte OUTPUTS_SIGNAL_TYPES_MASK = 12;


		private DirectionsAllowed mDirectionAllowed;
		private Directions mDirection;
		/// <summary>
		/// With these defaults the mode byte encodes as DIRECT 1 | ON_STATE 0 | DIRECT 4 = 0x05.
		/// </summary>
		private OutputsPolaritiesTypes mOutputPolarityType = OutputsPolaritiesTypes.DIRECT;
		private OutputsTriggersTypes mOutputTriggerType = OutputsTriggersTypes.ON_STATE;
		private OutputsSignalTypes mOutputSignalType = OutputsSignalTypes.DIRECT;
		private OutputsTypes mOutputType;
		private byte mByteOutputWaveHoldUp = 0;
		private byte mByteOutputWaveLow = 0;
		private byte mByteOutputWaveHigh = 0;


		public PACDConfigPort()
		{ }


		public PACDConfigPort(PACDConfigPort tPACDConfigPort)
		{
			mDirectionAllowed = tPACDConfigPort.mDirectionAllowed;
			mDirection = tPACDConfigPort.mDirection;
			mOutputPolarityType = tPACDConfigPort.mOutputPolarityType;
			mOutputTriggerType = tPACDConfigPort.mOutputTriggerType;
			mOutputSignalType = tPACDConfigPort.mOutputSignalType;
			mOutputType = tPACDConfigPort.mOutputType;
			mByteOutputWaveHoldUp = tPACDConfigPort.mByteOutputWaveHoldUp;
			mByteOutputWaveLow = tPACDConfigPort.mByteOutputWaveLow;
			mByteOutputWaveHigh = tPACDConfigPort.mByteOutputWaveHigh;
		}


		public OutputsPolaritiesTypes OutputPolarityType
		{
			get { return mOutputPolarityType; }
			set { mOutputPolarityType = value; }
		}


		public OutputsTriggersTypes OutputTriggerType
		{
			get { return mOutputTriggerType; }
			set { mOutputTriggerType = value; }
		}


		public OutputsSignalTypes OutputSignalType
		{
			get { return mOutputSignalType; }
			set { mOutputSignalType = value; }
		}


		public OutputsTypes OutputType
		{
			get { return mOutputType; }
			set { mOutputType = value; }
		}


		public byte OutputWaveHoldUp
		{
			get { return mByteOutputWaveHoldUp; }
			set { mByteOutputWaveHoldUp = value; }
		}


		public byte OutputWaveLow
		{
			get { return mByteOutputWaveLow; }
			set { mByteOutputWaveLow = value; }
		}


		public byte OutputWaveHigh
		{
			get { return mByteOutputWaveHigh; }
			set { mByteOutputWaveHigh = value; }
		}


		public byte[] Bytes
		{
			get
			{
				byte[] tByteTab = new byte[6];
				tByteTab[0] = (byte)mDirection;
				// DIRECT polarity, ON_EDGE and TOGGLE give 1 | 2 | 12 = 0x0F; the setter splits
				// 0x0F back into 1, 2 and 12 with the masks above.
				tByteTab[1] = (byte)((int)mOutputPolarityType | (int)mOutputTriggerType | (int)mOutputSignalType);
				tByteTab[2] = (byte)mOutputType;
				tByteTab[3] = (byte)mByteOutputWaveHoldUp;
				tByteTab[4] = (byte)mByteOutputWaveLow;
				tByteTab[5] = (byte)mByteOutputWaveHigh;
				return tByteTab;
			}
			set
			{
				// Input that is null or shorter than six bytes leaves every field unchanged.
				if ((value != null) && (value.Length >= 6))
				{
					mDirection = (Directions)value[0];
					mOutputPolarityType = (OutputsPolaritiesTypes)(value[1] & OUTPUTS_POLARITIES_TYPES_MASK);
					mOutputTriggerType = (OutputsTriggersTypes)(value[1] & OUTPUTS_TRIGGERS_TYPES_MASK);
					mOutputSignalType = (OutputsSignalTypes)(value[1] & OUTPUTS_SIGNAL_TYPES_MASK);
					mOutputType = (OutputsTypes)value[2];
					mByteOutputWaveHoldUp = value[3];
					mByteOutputWaveLow = value[4];
					mByteOutputWaveHigh = value[5];
				}
			}
		}


		public object Clone()
		{
			return new PACDConfigPort(this);
		}


		public bool Equals(PACDConfigPort x)
		{
			// If parameter is null, return false.
			if (Object.ReferenceEquals(x, null))
				return false;

			// Includes mDirectionAllowed, which only the copy constructor assigns and which Bytes
			// neither writes nor reads.
			if ((x.mDirectionAllowed != mDirectionAllowed) ||
					(x.mDirection != mDirection) ||
					(x.mOutputPolarityType != mOutputPolarityType) ||
					(x.mOutputTriggerType != mOutputTriggerType) ||
					(x.mOutputSignalType != mOutputSignalType) ||
					(x.mOutputType != mOutputType) ||
					(x.mByteOutputWaveHoldUp != mByteOutputWaveHoldUp) ||
					(x.mByteOutputWaveLow != mByteOutputWaveLow) ||
					(x.mByteOutputWaveHigh != mByteOutputWaveHigh))
				return false;

			return true;
		}


		public override bool Equals(object obj)
		{
			// If parameter is null, return false.
			if (obj == null)
				return false;

			// If parameter cannot be cast to PACDConfigPort, return false.
			PACDConfigPort tPACDConfigPort = obj as PACDConfigPort;
			if ((object)tPACDConfigPort == null)
				return false;

			// Return true if the fields match:
			return Equals(tPACDConfigPort);
		}


		public override int GetHashCode()
		{
			unchecked
			{
				int tIntHash = (int)mDirectionAllowed;
				tIntHash = tIntHash * 31 + (int)mDirection;
				tIntHash = tIntHash * 31 + (int)mOutputPolarityType;
				tIntHash = tIntHash * 31 + (int)mOutputTriggerType;
				tIntHash = tIntHash * 31 + (int)mOutputSignalType;
				tIntHash = tIntHash * 31 + (int)mOutputType;
				tIntHash = tIntHash * 31 + mByteOutputWaveHoldUp;
				tIntHash = tIntHash * 31 + mByteOutputWaveLow;
				tIntHash = tIntHash * 31 + mByteOutputWaveHigh;
				return tIntHash;
			}
		}


		public static bool operator ==(PACDConfigPort x, PACDConfigPort y)
		{
			// If both are null, or both are the same instance, return true.
			if (System.Object.ReferenceEquals(x, y))
				return true;

			// If one is null, but not both, return false.
			if (((object)x == null) || ((object)y == null))
				return false;

			// Return true if the fields match:
			return x.Equals(y);
		}


		public static bool operator !=(PACDConfigPort x, PACDConfigPort y)
		{
			return !(x == y);
		}

	}


	/// <summary>
	/// Buzzer setting held in a single byte, the volume.
	/// </summary>
	public class PACDConfigBuzzer : ICloneable
	{
		public const int VOLUME_MIN = 0;
		public const int VOLUME_MAX = 15;


		/// <summary>
		/// Starts at 8, inside the 0 to 15 range the Volume setter enforces.
		/// </summary>
		private byte mByteVolume = 8;


		public PACDConfigBuzzer()
		{ }


		public PACDConfigBuzzer(byte[] tByteTab)
		{
			Bytes = tByteTab;
		}


		public PACDConfigBuzzer(PACDConfigBuzzer tPACDConfigBuzzer)
		{
			mByteVolume = tPACDConfigBuzzer.mByteVolume;
		}


		public byte Volume
		{
			get { return mByteVolume; }
			set
			{
				// Values above VOLUME_MAX are cut to 15, so setting 20 stores 15; the Bytes setter
				// copies the received byte without this limit.
				mByteVolume = value;
				if (mByteVolume < 0)
					mByteVolume = 0;
				else if (mByteVolume > VOLUME_MAX)
					mByteVolume = VOLUME_MAX;
			}
		}


		public byte[] Bytes
		{
			get
			{
				byte[] tByteTab = new byte[1];
				tByteTab[0] = mByteVolume;
				return tByteTab;
			}
			set
			{
				// Null or empty input keeps the current volume; any bytes after the first are
				// ignored.
				if ((value != null) && (value.Length >= 1))
				{
					mByteVolume = (byte)value[0];
				}
			}
		}


		public object Clone()
		{
			return new PACDConfigBuzzer(this);
		}


		public bool Equals(PACDConfigBuzzer x)
		{
			// If parameter is null, return false.
			if (Object.ReferenceEquals(x, null))
				return false;

			if (x.mByteVolume != mByteVolume)
				return false;

			return true;
		}


		public override bool Equals(object obj)
		{
			// If parameter is null, return false.
			if (obj == null)
				return false;

			// If parameter cannot be cast to PACDConfigBuzzer, return false.
			PACDConfigBuzzer tPACDConfigBuzzer = obj as PACDConfigBuzzer;
			if ((object)tPACDConfigBuzzer == null)
				return false;

			// Return true if the fields match:
			return Equals(tPACDConfigBuzzer);
		}


		public override int GetHashCode()
		{
			// The hash is the volume itself, consistent with Equals, which compares only the
			// volume.
			return mByteVolume;
		}


		public static bool operator ==(PACDConfigBuzzer x, PACDConfigBuzzer y)
		{
			// If both are null, or both are the same instance, return true.
			if (System.Object.ReferenceEquals(x, y))
				return true;

			// If one is null, but not both, return false.
			if (((object)x == null) || ((object)y == null))
				return false;

			// Return true if the fields match:
			return x.Equals(y);
		}


		public static bool operator !=(PACDConfigBuzzer x, PACDConfigBuzzer y)
		{
			return !(x == y);
		}

	}
}
