using System;

namespace TormeRa.Devices.MZ2
{
	/// <summary>
	/// Free-text address field of at most FIELD_SIZE_MAX characters, carried to the device as
	/// ASCII.
	/// </summary>
	public class BatchfikConfigAddressField : ICloneable
	{
		#region Private Members
		public const int FIELD_SIZE_MAX = 119;
		private string mStrField = "Unknown";
		#endregion
		
		#region Constructors
		public BatchfikConfigAddressField()
		{
			
		}
		
		public BatchfikConfigAddressField( BatchfikConfigAddressField tBATCHFIKConfigAddressField )
		{
			mStrField = tBATCHFIKConfigAddressField.mStrField;
		}
		
		public BatchfikConfigAddressField( byte[] tByteTab )
		{
			Bytes = tByteTab;
		}
		#endregion

		#region Public Methods
		
		#region Properties
		/// <summary>
		/// Gets or sets the field.
		/// </summary>
		public string Field
		{
			get{ return mStrField; }
			set{ 
				// Longer text is cut to the first 119 characters. A null value throws on .Length.
				if( value.Length > FIELD_SIZE_MAX )
					mStrField = value.Substring( 0, FIELD_SIZE_MAX ); 
				else
					mStrField = value;
					
			}
		}
		
		/// <summary>
		/// Gets or sets the bytes.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				// ASCII encoding gives one byte per character, with no padding or terminator.
				// Characters outside ASCII become '?'.
				byte[]	tByteTab = System.Text.Encoding.ASCII.GetBytes( mStrField );
				return tByteTab;	
			}	
			set
			{
				// A null table is ignored and the previous text is kept.
				if( value != null )
				{	
					mStrField = System.Text.Encoding.ASCII.GetString( value );

					// Truncation happens after decoding, so a table longer than 119 bytes keeps
					// only its first 119 characters.
					if( mStrField.Length > FIELD_SIZE_MAX )
						mStrField = mStrField.Substring( 0, FIELD_SIZE_MAX );
				}
					
			}
		}

		/// <summary>
		/// Gets the length.
		/// </summary>
		public int Length
		{
			// Character count, which equals the length of the byte table from Bytes.
			get { return mStrField.Length; }
		}
		#endregion
		
		#region ICloneable implementation
		
		public object Clone()
		{
			return new BatchfikConfigAddressField( this );
		}
		
		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see
		/// cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">
		/// The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.
		/// </param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="T:System.Object"/> is equal to the current<see
		/// cref="T:System.Object"/>; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			BatchfikConfigAddressField	tBATCHFIKConfigAddressField = 
				obj as BatchfikConfigAddressField;

			if ((object)tBATCHFIKConfigAddressField == null)
				return false;

			return Equals(tBATCHFIKConfigAddressField);
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:BATCHFIKConfigAddressField"/> is equal to the
		/// current <see cref="T:BATCHFIKConfigAddressField"/>.
		/// </summary>
		/// <param name="obj">
		/// The <see cref="T:BATCHFIKConfigAddressField"/> to compare with the current <see
		/// cref="T:BATCHFIKConfigAddressField"/>.
		/// </param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="T:BATCHFIKConfigAddressField"/> is equal to the current
		/// <see cref="T:BATCHFIKConfigAddressField"/>; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(BatchfikConfigAddressField tBATCHFIKConfigAddressField)
		{
			if ((object)tBATCHFIKConfigAddressField == null)
				return false;

			if (tBATCHFIKConfigAddressField.mStrField != mStrField)
				return false;
			
			return true;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		public override int GetHashCode()
		{
			return mStrField.GetHashCode();
		}
		
		/// <summary>
		/// Equals to the specified x and y.
		/// </summary>
		public static bool operator == (BatchfikConfigAddressField x, BatchfikConfigAddressField y)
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
		public static bool operator != (BatchfikConfigAddressField x, BatchfikConfigAddressField y)
		{
			return !(x == y);
		}
		#endregion
		
		#endregion
	}
}
