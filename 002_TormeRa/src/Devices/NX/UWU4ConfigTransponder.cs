using System;
using ObrivioUtilities;

namespace TormeRa.Devices.NX
{
	/// <summary>
	/// Konfigurace rozhrani cteni cipu
	/// </summary>
	public class UWU4ConfigTransponder : ICloneable
	{
		/// <summary>
		/// Typy cipu
		/// </summary>
		public enum TranspondersTypes
        {
            /// <summary>
            /// jednoznacnost
            /// </summary>
            UNIQUE = 1
        }

		//hodnota

		private byte mByteGain = 1;

		//limity
		/// <summary>
		/// zesileni minimum
		/// </summary>
		public const int GAIN_MIN = 0;
		/// <summary>
		/// zesileni maximum
		/// </summary>
		public const int GAIN_MAX = 3;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public UWU4ConfigTransponder()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="tByteTab"></param>
		public UWU4ConfigTransponder(byte[] tByteTab)
		{
			// A null or empty array leaves the default gain of 1.
			Bytes = tByteTab;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="tUWU4ConfigTransponder">kopie</param>
		public UWU4ConfigTransponder(UWU4ConfigTransponder tUWU4ConfigTransponder)
		{
			mByteGain = tUWU4ConfigTransponder.mByteGain;
		}

		/// <summary>
		/// zesileni
		/// </summary>
		public byte Gain
		{
			set
			{
				mByteGain = value;
				if (mByteGain < GAIN_MIN)
					mByteGain = GAIN_MIN;
				// Values above GAIN_MAX are cut to 3. For example, setting 10 stores 3.
				if (mByteGain > GAIN_MAX)
					mByteGain = GAIN_MAX;
			}
			get
            {
                return mByteGain;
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
					if (value.Length >= 1)
					{
						// The gain byte from the device is stored as is, without the
						// GAIN_MIN..GAIN_MAX clamp that the Gain setter applies. A received 7
						// stays 7.
						mByteGain = value[0];
					}
				}
			}
			get
            {
                // The layout is a single byte holding the gain.
                byte[] tB = new byte[1];

                tB[0] = mByteGain;
				
				return tB;
            }
		}


		/// <summary>
		/// metoda ICloneable
		/// </summary>
		/// <returns>kopie objektu</returns>
		public object Clone()
        {
			return new UWU4ConfigTransponder(this);
        }  

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <returns>je stejny</returns>
		public bool Equals(UWU4ConfigTransponder x)
		{
			if (x == null)
				return false;

			// Gain is the only field, so it alone decides equality.
			if (x.mByteGain != mByteGain)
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

			UWU4ConfigTransponder tUWU4ConfigTransponder = obj as UWU4ConfigTransponder;
          
			if (tUWU4ConfigTransponder == null)
				return false;
			else
				return Equals(tUWU4ConfigTransponder);
		}

		/// <summary>
		/// getHashCode
		/// </summary>
		/// <returns>hashcode</returns>
		public override int GetHashCode()
		{
			// The hash code is derived from the gain, matching Equals.
			return mByteGain.GetHashCode();
		}

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <param name="y">objekt</param>
		/// <returns>rovnost</returns>
		public static bool operator ==(UWU4ConfigTransponder x, UWU4ConfigTransponder y)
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
		public static bool operator !=(UWU4ConfigTransponder x, UWU4ConfigTransponder y)
		{
			return !(x == y);
		}
	}
}
