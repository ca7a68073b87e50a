/*
 * Models one keyboard-mode configuration byte for the device, keeping state, output format and
 * return-mode flags as separate fields and packing them into or out of a single byte through
 * Bytes. Instances are mutable value holders: Clone and the copy constructor duplicate all three
 * fields, and Equals, GetHashCode and the operators compare those same fields.
 */
using System;


namespace TormeRa.Devices.NX
{
	public class PACDConfigKeyboard : ICloneable
	{
		public enum StatesTypes
		{
			DISABLED = 0x00,
			ENABLED = 0x01
		}


		[Flags]
		public enum ReturnModeFlags
		{
			NONE = 0x00,
			INVERTED = 0x04,
			SIMULATE_ENTER = 0x02
		}


		public enum FormatTypes
		{
			HEX = 0x08,
			DECIMAL = 0x00
		}


		/// <summary>
		/// The three masks split one byte without overlap: bit 0 is the state, bits 1 and 2 the
		/// return-mode flags, bit 3 the format; any other bits are dropped on decode.
		/// </summary>
		public const byte STATE_TYPE_MASK = 0x01;
		public const byte RETURN_MODE_FLAGS_MASK = 0x06;
		public const byte FORMAT_TYPE_MASK = 0x08;


		private StatesTypes mStateType;
		private ReturnModeFlags mReturnModeFlags;
		/// <summary>
		/// Defaults to HEX, so a new instance given no bytes encodes as 0x08 (DISABLED 0, NONE 0,
		/// HEX 8).
		/// </summary>
		private FormatTypes mFormatType = FormatTypes.HEX;


		public PACDConfigKeyboard()
		{ }


		public PACDConfigKeyboard(byte[] tByteTab)
		{
			Bytes = tByteTab;
		}


		public PACDConfigKeyboard(PACDConfigKeyboard tPACDConfigKeyboard)
		{
			mStateType = tPACDConfigKeyboard.mStateType;
			mFormatType = tPACDConfigKeyboard.mFormatType;
			mReturnModeFlags = tPACDConfigKeyboard.mReturnModeFlags;
		}


		public StatesTypes StateType
		{
			get { return mStateType; }
			set { mStateType = value; }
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
		public bool ReturnModeSimulateEnter
		{
			get
			{
				if ((mReturnModeFlags & ReturnModeFlags.SIMULATE_ENTER) != 0)
					return true;
				else
					return false;
			}

			set
			{
				if (value)
					mReturnModeFlags |= ReturnModeFlags.SIMULATE_ENTER;
				else
					mReturnModeFlags &= ~ReturnModeFlags.SIMULATE_ENTER;
			}
		}


		public byte[] Bytes
		{
			get
			{
				// Builds the byte by OR-ing the enum values, which works because each occupies its
				// own bits; for example ENABLED, HEX and SIMULATE_ENTER give 0x01 | 0x08 | 0x02 =
				// 0x0B.
				byte[] tByteTab = new byte[1];
				int iVal = 0;
				iVal |= (int)mStateType;
				iVal |= (int)mFormatType;
				iVal |= (int)mReturnModeFlags;
				tByteTab[0] = (byte)iVal;
				return tByteTab;
			}
			set
			{
				// Null or empty input leaves every field unchanged; only the first byte is read
				// and any further bytes are ignored.
				if ((value != null) && (value.Length >= 1))
				{
					int iVal = value[0];
					// Decoding 0x0B yields state 0x01, format 0x08 and flags 0x02, the same values
					// that produced it.
					mStateType = (StatesTypes)(iVal & STATE_TYPE_MASK);
					mFormatType = (FormatTypes)(iVal & FORMAT_TYPE_MASK);
					mReturnModeFlags = (ReturnModeFlags)(iVal & RETURN_MODE_FLAGS_MASK);
				}
			}
		}


		public object Clone()
		{
			return new PACDConfigKeyboard(this);
		}


		public bool Equals(PACDConfigKeyboard x)
		{
			// If parameter is null, return false.
			if (Object.ReferenceEquals(x, null))
				return false;

			if ((x.mStateType != mStateType) ||
					(x.mFormatType != mFormatType) ||
					(x.mReturnModeFlags != mReturnModeFlags))
				return false;

			return true;
		}


		public override bool Equals(object obj)
		{
			// If parameter is null, return false.
			if (obj == null)
				return false;

			// If parameter cannot be cast to PACDConfigKeyboard, return false.
			PACDConfigKeyboard tPACDConfigKeyboard = obj as PACDConfigKeyboard;
			if ((object)tPACDConfigKeyboard == null)
				return false;

			// Return true if the fields match:
			return Equals(tPACDConfigKeyboard);
		}


		/// <summary>
		/// Combines the fields that Equals compares, so equal instances give the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			// Shifts each field into its own byte before XOR-ing; ENABLED, HEX and INVERTED give 1
			// ^ 0x800 ^ 0x40000 = 0x40801.
			return (int)mStateType ^ ((int)mFormatType << 8) ^ ((int)mReturnModeFlags << 16);
		}


		public static bool operator ==(PACDConfigKeyboard x, PACDConfigKeyboard y)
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


		public static bool operator !=(PACDConfigKeyboard x, PACDConfigKeyboard y)
		{
			return !(x == y);
		}

	}
}
