/*
 * Holds one user entry (name, master flag, digit-only card UID and PIN) and converts the last
 * three to a fixed 20-byte record. CardUID and Pin check their input and left-pad it with zeros,
 * while the Bytes setter copies strings from the record without those checks. The name is kept and
 * compared but is not in the record, so an object built from bytes keeps the default name. Clone
 * uses the copy constructor; Equals compares all four fields.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace TormeRa.Devices.MZ2
{
	public class BatchfikConfigUser : ICloneable
	{
		#region Private Members
		/// <summary>
		/// CARD_UID_LENGTH_MAX is the UID slot width in the record, and CARD_UID_LENGTH_MIN is the
		/// width the setters zero-pad to.
		/// </summary>
		public const int CARD_UID_LENGTH_MIN = 4;
		public const int CARD_UID_LENGTH_MAX = 11;
		
		public const int USER_PIN_LENGTH_MIN = 4;
		public const int USER_PIN_LENGTH_MAX = 6;
		
		private string mStrUserName = "Unknown";
		
		private bool mBoolIsMaster;
		
		/// <summary>
		/// The defaults fill the whole UID and PIN slots, so a new user serializes with no 0xFF
		/// padding.
		/// </summary>
		private string mStrCardUID = "00000000000";
		private string mStrPin = "000000";
		#endregion
		
		#region Constructors
		public BatchfikConfigUser()
		{
			
		}
		
		public BatchfikConfigUser( BatchfikConfigUser tBATCHFIKConfigUser )
		{
			mStrUserName = tBATCHFIKConfigUser.mStrUserName;
			
			mBoolIsMaster = tBATCHFIKConfigUser.mBoolIsMaster;
			
			mStrCardUID = tBATCHFIKConfigUser.mStrCardUID;
			mStrPin = tBATCHFIKConfigUser.mStrPin;
		}
		
		public BatchfikConfigUser( byte[] tByteTab )
		{
			Bytes = tByteTab; 
		}
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Gets or sets the user name.
		/// </summary>
		public string Name
		{
			get { return mStrUserName; }
			set { mStrUserName = value; }			
		}

		/// <summary>
		/// Gets or sets the is master.
		/// </summary>
		public bool IsMaster
		{
			get { return mBoolIsMaster; }
			set { mBoolIsMaster = value; }
		}

		/// <summary>
		/// Gets or sets the card UID.
		/// </summary>
		public string CardUID
		{
			get { return mStrCardUID; }
			set {
				// Rejects any non-digit character, then any value longer than 11. Shorter values
				// are left-padded with '0' to at least four characters: "12" is stored as "0012"
				// and an empty string as "0000". A null value throws.
				foreach( Char c in value.ToCharArray() )
					if( Char.IsDigit(c) == false )
						throw new Exception( "Inappropriate card uid." );
				
				if( value.Length > CARD_UID_LENGTH_MAX )
					throw new Exception( "Inappropriate card uid." );				
				
					StringBuilder tStringBuilder = new StringBuilder();
					while( tStringBuilder.Length < CARD_UID_LENGTH_MIN - value.Length )
						tStringBuilder.Append( '0' );
					tStringBuilder.Append( value );
					mStrCardUID = tStringBuilder.ToString();
			}
		}

		public string Pin
		{
			get { return mStrPin; }
			set {
				// Same rules as CardUID with a six-character maximum. Padding also stops at four
				// characters, so "7" becomes "0007" and a six-digit PIN is kept as is.
				foreach( Char c in value.ToCharArray() )
					if( Char.IsDigit(c) == false )
						throw new Exception( "Inappropriate user pin." );
				
				if( value.Length > USER_PIN_LENGTH_MAX )
					throw new Exception( "Inappropriate user pin." );				
				
					StringBuilder tStringBuilder = new StringBuilder();
					while( tStringBuilder.Length < CARD_UID_LENGTH_MIN - value.Length )
						tStringBuilder.Append( '0' );
					tStringBuilder.Append( value );
					mStrPin = tStringBuilder.ToString();
			}
		}
						
		/// <summary>
		/// Gets the bytes.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				MemoryStream	tMemoryStream = new MemoryStream();
				
				// Layout: offset 0 holds the UID length, 1-11 the UID padded with 0xFF, 12 the PIN
				// length, 13-18 the PIN padded with 0xFF, and 19 the master flag, 20 bytes in all
				// as Length reports. For UID "1234", PIN "0007" and master: 04 '1' '2' '3' '4',
				// seven FF, 04 '0' '0' '0' '7', FF FF, 01.
				tMemoryStream.WriteByte( (byte)mStrCardUID.Length );
				tMemoryStream.Write( System.Text.Encoding.ASCII.GetBytes( mStrCardUID ), 0, mStrCardUID.Length );
				for( int i = mStrCardUID.Length; i < CARD_UID_LENGTH_MAX; i ++ )
					tMemoryStream.WriteByte( 0xff );

				tMemoryStream.WriteByte( (byte)mStrPin.Length );
				tMemoryStream.Write( System.Text.Encoding.ASCII.GetBytes( mStrPin ), 0, mStrPin.Length );
				for( int i = mStrPin.Length; i < USER_PIN_LENGTH_MAX; i ++ )
					tMemoryStream.WriteByte( 0xff );
				
				tMemoryStream.WriteByte( mBoolIsMaster == true ? (byte)1 : (byte)0 );
				
				byte[] tResult = tMemoryStream.ToArray();
				return tResult;
			}
			
			set
			{
				if( value != null )
				{
					// Reads each string using the length byte in front of its slot, so the 0xFF
					// padding is never decoded. The values are not checked for digits or length,
					// and the name is left unchanged.
					mStrCardUID = System.Text.Encoding.ASCII.GetString( value, 1, value[0] );
					
					mStrPin = System.Text.Encoding.ASCII.GetString( value, CARD_UID_LENGTH_MAX + 2, value[CARD_UID_LENGTH_MAX + 1] );
					
					// Reads offset 19; any non-zero byte makes the user a master.
					if( value[CARD_UID_LENGTH_MAX + USER_PIN_LENGTH_MAX + 2] > 0 )
						mBoolIsMaster = true;
					else
						mBoolIsMaster = false;
				}
					
			}
		}
		
		public int Length
		{
			get { return CARD_UID_LENGTH_MAX + USER_PIN_LENGTH_MAX + 1 + 2; }	// data + master flag + lengths
		}
		#region ICloneable implementation
		public object Clone()
		{
			return new BatchfikConfigUser( this );
		}
		
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			BatchfikConfigUser	tBATCHFIKConfigUser = obj as BatchfikConfigUser;

			if ((object)tBATCHFIKConfigUser == null)
				return false;

			return Equals(tBATCHFIKConfigUser);
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:BATCHFIKConfigUser"/> is equal to the current
		/// <see cref="T:BATCHFIKConfigUser"/>.
		/// </summary>
		/// <param name="obj">
		/// The <see cref="T:BATCHFIKConfigUser"/> to compare with the current <see
		/// cref="T:BATCHFIKConfigUser"/>.
		/// </param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="T:BATCHFIKConfigUser"/> is equal to the current <see
		/// cref="T:BATCHFIKConfigUser"/>; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(BatchfikConfigUser tBATCHFIKConfigUser)
		{
			if ((object)tBATCHFIKConfigUser == null)
				return false;

			if (tBATCHFIKConfigUser.mStrUserName != mStrUserName)
				return false;

			if (tBATCHFIKConfigUser.mBoolIsMaster != mBoolIsMaster)
				return false;

			if (tBATCHFIKConfigUser.mStrCardUID != mStrCardUID)
				return false;

			if (tBATCHFIKConfigUser.mStrPin != mStrPin)
				return false;

			return true;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		public override int GetHashCode()
		{
			// Leaves out the name, which Equals does compare. Objects that are equal still share
			// UID, PIN and flag, so they hash alike.
			return mStrCardUID.GetHashCode() ^ mStrPin.GetHashCode() ^ (mBoolIsMaster ? 1 : 0);
		}
		/// <summary>
		/// Equals to the specified x and y.
		/// </summary>
		public static bool operator == (BatchfikConfigUser x, BatchfikConfigUser y)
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
		public static bool operator != (BatchfikConfigUser x, BatchfikConfigUser y)
		{
			return !(x == y);
		}
		#endregion
		#endregion
	}
}
