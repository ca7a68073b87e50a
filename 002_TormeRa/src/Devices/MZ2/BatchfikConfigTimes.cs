using System;

namespace TormeRa.Devices.MZ2
{
	/// <summary>
	/// Two device time limits kept in a 4-byte layout: two value bytes followed by two 0xff bytes.
	/// </summary>
	public class BatchfikConfigTimes : ICloneable
	{
		#region Private Members
		public const uint TIME_OF_BARREL_RELEASE_MAX = 50;
		public const uint TIME_TO_LOGOUT_MAX = 50;
		
		public const int BYTETAB_CONFIG_LENGTH = 4;
		
		private uint mUIntTimeOfBarrelRelease = 10;
		private uint mUIntTimeToLogout = 50;
		#endregion
		
		#region Constructors
		public BatchfikConfigTimes()
		{
			
		}
		
		public BatchfikConfigTimes( BatchfikConfigTimes tBATCHFIKConfigTimes )
		{
			mUIntTimeOfBarrelRelease = tBATCHFIKConfigTimes.mUIntTimeOfBarrelRelease;
			mUIntTimeToLogout = tBATCHFIKConfigTimes.mUIntTimeToLogout;
		}
		
		public BatchfikConfigTimes( byte[] tByteTab )
		{
			Bytes = tByteTab; 
		}
		#endregion
		
		#region Public Methods

		/// <summary>
		/// Gets or sets the time of barrel release.
		/// </summary>
		public uint TimeOfBarrelRelease
		{
			get { return mUIntTimeOfBarrelRelease; }
			set { 
				mUIntTimeOfBarrelRelease = value; 
				// Values above 50 are clamped, e.g. 70 is stored as 50.
				if( mUIntTimeOfBarrelRelease > TIME_OF_BARREL_RELEASE_MAX )
					mUIntTimeOfBarrelRelease = TIME_OF_BARREL_RELEASE_MAX;
			}	
		}

		/// <summary>
		/// Gets or sets the time to logout.
		/// </summary>
		public uint TimeToLogout
		{
			get { return mUIntTimeToLogout; }
			set { 
				mUIntTimeToLogout = value; 
				// The same clamp applies, capping the logout time at 50.
				if( mUIntTimeToLogout > TIME_TO_LOGOUT_MAX )
					mUIntTimeToLogout = TIME_TO_LOGOUT_MAX;
			}	
		}
		
		public byte[] Bytes
		{
			get
			{
				byte[]	tResult = new byte[BYTETAB_CONFIG_LENGTH]; 
					
				// The byte cast loses nothing for values set through the properties, because those
				// are capped at 50.
				tResult[0] = (byte)mUIntTimeOfBarrelRelease;
				tResult[1] = (byte)mUIntTimeToLogout; 
				// The last two bytes are always written as 0xff.
				tResult[2] = 0xff; 
				tResult[3] = 0xff; 
				
				return tResult;
			}
			set
			{
				// Only the first two bytes are read, and they are not clamped, so values up to 255
				// are taken as they stand. A null table is ignored.
				if( value != null )
				{
					mUIntTimeOfBarrelRelease = value[0];
					mUIntTimeToLogout = value[1];
				}		
			}
		}
		#region ICloneable implementation
		public object Clone()
		{
			return new BatchfikConfigTimes( this );
		}
		
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			BatchfikConfigTimes	tBATCHFIKConfigTimes = obj as BatchfikConfigTimes;

			if ((object)tBATCHFIKConfigTimes == null)
				return false;

			return Equals(tBATCHFIKConfigTimes);
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:BATCHFIKConfigTimes"/> is equal to the current
		/// <see cref="T:BATCHFIKConfigTimes"/>.
		/// </summary>
		/// <param name="obj">
		/// The <see cref="T:BATCHFIKConfigTimes"/> to compare with the current <see
		/// cref="T:BATCHFIKConfigTimes"/>.
		/// </param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="T:BATCHFIKConfigTimes"/> is equal to the current <see
		/// cref="T:BATCHFIKConfigTimes"/>; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(BatchfikConfigTimes tBATCHFIKConfigTimes)
		{
			if ((object)tBATCHFIKConfigTimes == null)
				return false;

			if (tBATCHFIKConfigTimes.mUIntTimeOfBarrelRelease != mUIntTimeOfBarrelRelease)
				return false;

			if (tBATCHFIKConfigTimes.mUIntTimeToLogout != mUIntTimeToLogout)
				return false;
			
			return true;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		public override int GetHashCode()
		{
			return (mUIntTimeOfBarrelRelease.GetHashCode() << 16) ^ mUIntTimeToLogout.GetHashCode();
		}
		/// <summary>
		/// Equals to the specified x and y.
		/// </summary>
		public static bool operator == (BatchfikConfigTimes x, BatchfikConfigTimes y)
		{
			if (Object.ReferenceEquals(x, y))
				return true;
			
			if (((object)x == null) || ((object)y == null))
				return false;
			
			return x.Equals(y);
		}
		
		/// <summary>
		/// Differences the specified x and y.
		/// </summary>
		public static bool operator != (BatchfikConfigTimes x, BatchfikConfigTimes y)
		{
			return !(x == y);
		}
		#endregion
		#endregion
	}
}
