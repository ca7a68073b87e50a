/*
 * Holds the transponder type and reader gain of an NX device and converts them to and from a
 * two-byte record, with the type first and the gain second.
 */
using System;
using TormeRa.Devices.CAN;

namespace TormeRa.Devices.NX
{
	public class PACPConfigTransponder : ICloneable
	{
		public enum TranspondersTypes
		{
			S50 = 0x50,
			S70 = 0x70,
			ULTRA_LIGHT = 0x10,
			DES_FIRE = 0xDF,
			/// <summary>
			/// MIFARE_PLUS takes 0x00, so a zero type byte reads back as MIFARE_PLUS, even though
			/// the default is S50.
			/// </summary>
			MIFARE_PLUS = 0x00
		}

		public const int GAIN_MIN = 0;
		public const int GAIN_MAX = 3;

		private TranspondersTypes mTransponderType = TranspondersTypes.S50;
		private byte mByteGain = 0;

		public PACPConfigTransponder()
		{
		}
		public PACPConfigTransponder(Byte[] tByteTab)
		{
			Bytes = tByteTab;
		}
		public PACPConfigTransponder(PACPConfigTransponder tPACPConfigTransponder)
		{
			this.mTransponderType = tPACPConfigTransponder.mTransponderType;
			this.mByteGain = tPACPConfigTransponder.mByteGain;
		}
		public TranspondersTypes TransponderType
		{
			get { return mTransponderType; }
			set { mTransponderType = value; }
		}
		/// <summary>
		/// Clamps the gain to GAIN_MIN..GAIN_MAX, so 7 becomes 3. A byte is never below 0, so only
		/// the upper bound can apply. The Bytes setter stores the gain byte without this clamp.
		/// </summary>
		public Byte Gain
		{
			get { return mByteGain; }
			set
			{
				mByteGain = value;
				if (mByteGain < GAIN_MIN)
					mByteGain = GAIN_MIN;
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
				// A null or one-byte array is ignored and keeps the current values. The type byte
				// is cast unchecked, so it may name no TranspondersTypes member.
				if (value == null)
					return;
				if (value.Length < 2)
					return;
				mTransponderType = (TranspondersTypes)value[0];
				mByteGain = value[1];
			}
		}
		public object Clone()
		{
			return new PACPConfigTransponder(this);
		}

		public bool Equals(PACPConfigTransponder x)
		{
			if ((object)x == null)
				return false;
			if (x.mTransponderType != this.mTransponderType)
				return false;
			if (x.mByteGain != this.mByteGain)
				return false;
			return true;
		}
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			PACPConfigTransponder objAsSocketSettings = obj as PACPConfigTransponder;
			if (objAsSocketSettings == null) return false;
			else return Equals(objAsSocketSettings);
		}
		public override int GetHashCode()
		{
			// Puts the type in the upper byte and the gain in the low byte. For example, S70 with
			// gain 2 gives 0x7000 ^ 2 = 0x7002.
			return ((int)mTransponderType << 8) ^ mByteGain;
		}
		public static bool operator ==(PACPConfigTransponder x, PACPConfigTransponder y)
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
		public static bool operator !=(PACPConfigTransponder x, PACPConfigTransponder y)
		{
			return !(x == y);
		}
	}
}
