using System;
using ObrivioUtilities;

namespace TormeRa.Devices.NX
{
	/// <summary>
	/// Konfigurace rozhrani cteni cipu
	/// </summary>
	public class UWU4ConfigAlarm : ICloneable
    {
		//hodnota

		//Entrance
        private byte mByteDelayEntrance = 10;
		//Exit
        private byte mByteDelayExit = 10;

		//limity
		/// <summary>
		/// zpozdeni pritomnosti cipu minimum
		/// </summary>
		public const byte DELAY_MIN = 0;
		/// <summary>
		/// zpozdeni pritomnosti cipu maximum
		/// </summary>
		public const byte DELAY_MAX = 255;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public UWU4ConfigAlarm()
		{
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="tByteTab"></param>
		public UWU4ConfigAlarm(byte[] tByteTab)
		{
			// A null or short array keeps the defaults of 10 for both delays.
			Bytes = tByteTab;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="tUWU4ConfigAlarm">kopie</param>
		public UWU4ConfigAlarm(UWU4ConfigAlarm tUWU4ConfigAlarm)
		{
			mByteDelayEntrance = tUWU4ConfigAlarm.mByteDelayEntrance;
			mByteDelayExit = tUWU4ConfigAlarm.mByteDelayExit;
		}
		
		/// <summary>
		/// cas pritomnosti cipu
		/// </summary>
		public byte DelayEntrance
		{
			set
			{
				// The value is stored without a range check. A byte field already covers
				// DELAY_MIN..DELAY_MAX.
				mByteDelayEntrance = value;
			}
			get
            {
                return mByteDelayEntrance;
            }
		}

		/// <summary>
		/// cas nepritomnosti cipu
		/// </summary>
		public byte DelayExit
		{
			set
			{
				mByteDelayExit = value;
			}
			get
            {
                return mByteDelayExit;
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
					// Both delays need to be present. A null array or one shorter than 2 bytes
					// leaves the current values.
					if (value.Length >= 2)
					{
						mByteDelayEntrance = value[0];
						mByteDelayExit = value[1];
					}
				}
			}
			get
            {
                // The layout is 2 bytes: [0] entrance delay, [1] exit delay.
                byte[] tB = new byte[2];

                tB[0] = mByteDelayEntrance;
                tB[1] = mByteDelayExit;
				
				return tB;
            }
		}


		/// <summary>
		/// metoda ICloneable
		/// </summary>
		/// <returns>kopie objektu</returns>
		public object Clone()
        {
			return new UWU4ConfigAlarm(this);
        }  

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <returns>je stejny</returns>
		public bool Equals(UWU4ConfigAlarm x)
		{
			if (x == null)
				return false;

			// Only the two delays are compared, matching exactly what is serialized.
			if (x.mByteDelayEntrance != mByteDelayEntrance	||
				x.mByteDelayExit != mByteDelayExit)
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

			UWU4ConfigAlarm tUWU4ConfigAlarm = obj as UWU4ConfigAlarm;

			if (tUWU4ConfigAlarm == null)
				return false;
			else
				return Equals(tUWU4ConfigAlarm);
		}

		/// <summary>
		/// getHashCode
		/// </summary>
		/// <returns>hashcode</returns>
		public override int GetHashCode()
		{
			// The hash code comes from the two delays compared in Equals.
			return (mByteDelayEntrance << 8) | mByteDelayExit;
		}

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <param name="y">objekt</param>
		/// <returns>rovnost</returns>
		public static bool operator ==(UWU4ConfigAlarm x, UWU4ConfigAlarm y)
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
		public static bool operator !=(UWU4ConfigAlarm x, UWU4ConfigAlarm y)
		{
			return !(x == y);
		}
	}
}
