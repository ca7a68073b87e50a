/*
 * Holds a network setup of seven IPv4 addresses, a name cut to 15 characters and a DHCP switch,
 * and converts it to and from a fixed 45-byte table. The Bytes getter writes the fields in a set
 * order and its setter, used by the byte constructor, reads them back in the same order, so the
 * two must change together. The address properties copy through GetAddressBytes on the way in and
 * out. Clone uses the copy constructor; Equals, GetHashCode and the operators cover the same nine
 * fields.
 */
using System;
using System.Net;
using System.IO;

namespace TormeRa.Devices.MZ2
{
	public class BatchfikConfigInterface : ICloneable
	{
		#region Private Members
		private IPAddress	mIPAddressIP;
		private IPAddress	mIPAddressMask;
		private IPAddress	mIPAddressGateway;
		private IPAddress	mIPAddressDNS1;
		private IPAddress	mIPAddressDNS2;
		private IPAddress	mIPAddressDefaultIP;
		private IPAddress	mIPAddressDefaultMask;
		
		/// <summary>
		/// Width of the name slot in the byte table; shorter names are padded to it with spaces.
		/// </summary>
		public const int NETBIOSNAME_LENGTH_MAX = 15;
		/// <summary>
		/// 7 addresses x 4 bytes + 15 name bytes + 1 zero byte + 1 DHCP byte = 45. The Bytes setter
		/// rejects any other length.
		/// </summary>
		public const int BYTETAB_CONFIG_LENGTH = 45;
		private string	mStrNetbiosName = "BATCHFIK";
		
		private bool 	mBoolDHCPEnabled = true;
		#endregion
		
		#region Constructors
		/// <summary>
		/// Fills every address field. The properties, Bytes, Equals and GetHashCode dereference
		/// these fields, so an object needs them from here, from a copy or from a full 45-byte
		/// table.
		/// </summary>
		public BatchfikConfigInterface()
		{
			mIPAddressIP = IPAddress.Parse( "10.0.0.205" );
			mIPAddressMask = IPAddress.Parse( "255.255.255.0" );
			mIPAddressGateway = IPAddress.Parse( "10.0.0.1" );
			mIPAddressDNS1 = IPAddress.Parse( "10.0.0.1" );
			mIPAddressDNS2 = IPAddress.Parse( "10.0.0.1" );
			mIPAddressDefaultIP = IPAddress.Parse( "10.0.0.205" );
			mIPAddressDefaultMask = IPAddress.Parse( "255.255.255.0" );
		}
		
		public BatchfikConfigInterface( BatchfikConfigInterface tBATCHFIKConfigInterface )
		{
			// Rebuilds each address from its bytes so the copy holds no IPAddress instance of the
			// source. The string and the bool are assigned directly.
			mIPAddressIP = new IPAddress( tBATCHFIKConfigInterface.mIPAddressIP.GetAddressBytes() );
			mIPAddressMask = new IPAddress( tBATCHFIKConfigInterface.mIPAddressMask.GetAddressBytes() );
			mIPAddressGateway = new IPAddress( tBATCHFIKConfigInterface.mIPAddressGateway.GetAddressBytes() );
			mIPAddressDNS1 = new IPAddress( tBATCHFIKConfigInterface.mIPAddressDNS1.GetAddressBytes() );
			mIPAddressDNS2 = new IPAddress( tBATCHFIKConfigInterface.mIPAddressDNS2.GetAddressBytes() );
			mIPAddressDefaultIP = new IPAddress( tBATCHFIKConfigInterface.mIPAddressDefaultIP.GetAddressBytes() );
			mIPAddressDefaultMask = new IPAddress( tBATCHFIKConfigInterface.mIPAddressDefaultMask.GetAddressBytes() );
			
			mStrNetbiosName = tBATCHFIKConfigInterface.mStrNetbiosName;
			
			mBoolDHCPEnabled = tBATCHFIKConfigInterface.mBoolDHCPEnabled;
		}
		
		/// <summary>
		/// Expects a 45-byte array: a wrong length throws, and a null leaves the address fields
		/// unset.
		/// </summary>
		public BatchfikConfigInterface( byte[] tByteTab )
		{
			Bytes = tByteTab; 
		}
		#endregion
		
		#region Public Methods
		
		public bool DHCPEnabled
		{
			get { return mBoolDHCPEnabled; }
			set { mBoolDHCPEnabled = value; }
		}

		public IPAddress IP
		{
			// Returns a new IPAddress on every get, so changing the returned object does not alter
			// this configuration. On set, a null value throws from GetAddressBytes.
			get { return new IPAddress( mIPAddressIP.GetAddressBytes() ); }
			set { mIPAddressIP = new IPAddress( value.GetAddressBytes() ); }
		}

		public IPAddress Mask
		{
			get { return new IPAddress( mIPAddressMask.GetAddressBytes() ); }
			set { mIPAddressMask = new IPAddress( value.GetAddressBytes() ); }
		}

		public IPAddress Gateway
		{
			get { return new IPAddress( mIPAddressGateway.GetAddressBytes() ); }
			set { mIPAddressGateway = new IPAddress( value.GetAddressBytes() ); }
		}

		public IPAddress DNS1
		{
			get { return new IPAddress( mIPAddressDNS1.GetAddressBytes() ); }
			set { mIPAddressDNS1 = new IPAddress( value.GetAddressBytes() ); }
		}

		public IPAddress DNS2
		{
			get { return new IPAddress( mIPAddressDNS2.GetAddressBytes() ); }
			set { mIPAddressDNS2 = new IPAddress( value.GetAddressBytes() ); }
		}
		
		public IPAddress DefaultIP
		{
			get { return new IPAddress( mIPAddressDefaultIP.GetAddressBytes() ); }
			set { mIPAddressDefaultIP = new IPAddress( value.GetAddressBytes() ); }
		}

		public IPAddress DefaultMask
		{
			get { return new IPAddress( mIPAddressDefaultMask.GetAddressBytes() ); }
			set { mIPAddressDefaultMask = new IPAddress( value.GetAddressBytes() ); }
		}

		public string NetBiosName
		{
			get { return mStrNetbiosName; }
			set { 
				// Truncates before upper-casing, so "workgroup-server01" (18 characters) becomes
				// "WORKGROUP-SERVE". A null value throws.
				if( value.Length > NETBIOSNAME_LENGTH_MAX )
					mStrNetbiosName = value.Substring( 0, NETBIOSNAME_LENGTH_MAX ).ToUpper(); 
				else
					mStrNetbiosName = value.ToUpper(); 
			}
		}
		
		public byte[] Bytes
		{
			get
			{
				MemoryStream	tMemoryStream = new MemoryStream();
				int 			tIntIndex = 0;
				
				// Each address gives exactly its first four bytes. An IPv4 setup fills offsets
				// 0-27 in this order: IP, mask, gateway, DNS1, DNS2, default IP, default mask.
				tMemoryStream.Write( mIPAddressIP.GetAddressBytes(), 0, 4 );
				tMemoryStream.Write( mIPAddressMask.GetAddressBytes(), 0, 4 );
				tMemoryStream.Write( mIPAddressGateway.GetAddressBytes(), 0, 4 );
				tMemoryStream.Write( mIPAddressDNS1.GetAddressBytes(), 0, 4 );
				tMemoryStream.Write( mIPAddressDNS2.GetAddressBytes(), 0, 4 );
				tMemoryStream.Write( mIPAddressDefaultIP.GetAddressBytes(), 0, 4 );
				tMemoryStream.Write( mIPAddressDefaultMask.GetAddressBytes(), 0, 4 );
				
				// The name is ASCII-encoded, one byte per character, then padded with spaces (32)
				// up to 15 bytes. The default "BATCHFIK" takes 8 bytes plus 7 spaces at offsets
				// 28-42.
				byte[] tByteArray = System.Text.Encoding.ASCII.GetBytes( mStrNetbiosName );
				tMemoryStream.Write( tByteArray, 0, tByteArray.Length );
				for( tIntIndex = tByteArray.Length; tIntIndex < NETBIOSNAME_LENGTH_MAX; tIntIndex ++ )
				{
					tMemoryStream.WriteByte( 32 );		
				}
				
				// Offset 43 is written as zero and offset 44 holds 1 or 0 for DHCP, bringing the
				// table to 45 bytes.
				tMemoryStream.WriteByte( 0 );
				tMemoryStream.WriteByte( mBoolDHCPEnabled == true ? (byte)1: (byte)0  );
				
				byte[] tResult = tMemoryStream.ToArray();
				return tResult;
			}
			set
			{
				if( value != null )
				{
					// Only the exact layout length is accepted, and the check runs before any
					// field is changed.
					if( value.Length != BYTETAB_CONFIG_LENGTH )
						throw new Exception( "Inappropiate data table." );
					
					int		tIntIndex = 0;
					// One 4-byte buffer is refilled for each address, while tIntIndex walks the
					// table so the reads follow the order the getter writes.
					byte[]	tIP = new byte[4];
					
					for( int i = 0; i < 4; i ++ )
						tIP[i] = value[tIntIndex ++];
					mIPAddressIP = new IPAddress( tIP );
					
					for( int i = 0; i < 4; i ++ )
						tIP[i] = value[tIntIndex ++];
					mIPAddressMask = new IPAddress( tIP );

					for( int i = 0; i < 4; i ++ )
						tIP[i] = value[tIntIndex ++];
					mIPAddressGateway = new IPAddress( tIP );

					
					for( int i = 0; i < 4; i ++ )
						tIP[i] = value[tIntIndex ++];
					mIPAddressDNS1 = new IPAddress( tIP );

					for( int i = 0; i < 4; i ++ )
						tIP[i] = value[tIntIndex ++];
					mIPAddressDNS2 = new IPAddress( tIP );
					
					

					for( int i = 0; i < 4; i ++ )
						tIP[i] = value[tIntIndex ++];
					mIPAddressDefaultIP = new IPAddress( tIP );

					for( int i = 0; i < 4; i ++ )
						tIP[i] = value[tIntIndex ++];
					mIPAddressDefaultMask = new IPAddress( tIP );
					
					
					// Reads the fixed 15-byte slot and trims the space padding. Unlike
					// NetBiosName, this path neither upper-cases nor length-checks the name.
					mStrNetbiosName = System.Text.Encoding.ASCII.GetString( value, tIntIndex, NETBIOSNAME_LENGTH_MAX ).Trim();
					tIntIndex += NETBIOSNAME_LENGTH_MAX;
					
					// Steps over the zero byte at offset 43 so the DHCP flag is read from offset
					// 44; any non-zero value counts as enabled.
					tIntIndex ++;
					
					mBoolDHCPEnabled = (value[tIntIndex ++] == 0 ? false : true);
				}		
			}
		}
		#region ICloneable implementation
		public object Clone()
		{
			return new BatchfikConfigInterface( this );
		}
		
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			BatchfikConfigInterface	tBATCHFIKConfigInterface = obj as BatchfikConfigInterface;

			if ((object)tBATCHFIKConfigInterface == null)
				return false;

			return Equals(tBATCHFIKConfigInterface);
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:BATCHFIKConfigInterface"/> is equal to the current
		/// <see cref="T:BATCHFIKConfigInterface"/>.
		/// </summary>
		/// <param name="obj">
		/// The <see cref="T:BATCHFIKConfigInterface"/> to compare with the current <see
		/// cref="T:BATCHFIKConfigInterface"/>.
		/// </param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="T:BATCHFIKConfigInterface"/> is equal to the current
		/// <see cref="T:BATCHFIKConfigInterface"/>; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(BatchfikConfigInterface tBATCHFIKConfigInterface)
		{
			// Compares the name and DHCP flag first, then each address by value through
			// IPAddress.Equals.
			if ((object)tBATCHFIKConfigInterface == null)
				return false;

			if (tBATCHFIKConfigInterface.mStrNetbiosName != mStrNetbiosName)
				return false;
			
			if (tBATCHFIKConfigInterface.mBoolDHCPEnabled != mBoolDHCPEnabled)
				return false;

			if (tBATCHFIKConfigInterface.mIPAddressIP.Equals(mIPAddressIP) == false)
				return false;

			if (tBATCHFIKConfigInterface.mIPAddressMask.Equals(mIPAddressMask) == false)
				return false;

			if (tBATCHFIKConfigInterface.mIPAddressGateway.Equals(mIPAddressGateway) == false)
				return false;

			if (tBATCHFIKConfigInterface.mIPAddressDNS1.Equals(mIPAddressDNS1) == false)
				return false;

			if (tBATCHFIKConfigInterface.mIPAddressDNS2.Equals(mIPAddressDNS2) == false)
				return false;

			if (tBATCHFIKConfigInterface.mIPAddressDefaultIP.Equals(mIPAddressDefaultIP) == false)
				return false;

			if (tBATCHFIKConfigInterface.mIPAddressDefaultMask.Equals(mIPAddressDefaultMask) == false)
				return false;

			return true;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		public override int GetHashCode()
		{
			// Folds all nine fields in with the multiply-by-31 pattern. unchecked lets the
			// arithmetic wrap instead of throwing, and covering the same fields as Equals keeps
			// equal objects hashing alike.
			unchecked
			{
				int tIntHash = mStrNetbiosName.GetHashCode();
				tIntHash = tIntHash * 31 + mBoolDHCPEnabled.GetHashCode();
				tIntHash = tIntHash * 31 + mIPAddressIP.GetHashCode();
				tIntHash = tIntHash * 31 + mIPAddressMask.GetHashCode();
				tIntHash = tIntHash * 31 + mIPAddressGateway.GetHashCode();
				tIntHash = tIntHash * 31 + mIPAddressDNS1.GetHashCode();
				tIntHash = tIntHash * 31 + mIPAddressDNS2.GetHashCode();
				tIntHash = tIntHash * 31 + mIPAddressDefaultIP.GetHashCode();
				tIntHash = tIntHash * 31 + mIPAddressDefaultMask.GetHashCode();
				return tIntHash;
			}
		}
		/// <summary>
		/// Equals to the specified x and y.
		/// </summary>
		public static bool operator == (BatchfikConfigInterface x, BatchfikConfigInterface y)
		{
			// The reference check covers the same instance and two nulls. The object casts below
			// compare references without calling this operator again.
			if (Object.ReferenceEquals(x, y))
				return true;
			
			if (((object)x == null) || ((object)y == null))
				return false;
			
			return x.Equals(y);
		}
		
		/// <summary>
		/// Differences the specified x and y.
		/// </summary>
		public static bool operator != (BatchfikConfigInterface x, BatchfikConfigInterface y)
		{
			return !(x == y);
		}
		#endregion
		#endregion
	}
}
