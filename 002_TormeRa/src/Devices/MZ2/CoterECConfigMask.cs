namespace TormeRa.Devices.MZ2
{
	/// <summary>
	/// Defines a mask used for filtering CAN messages to be received from CAN dedicated to extended IDs. 
	/// </summary>
	public class CoterECConfigMask : System.ICloneable
	{
		private int     mIntID;
		private bool    mBoolMide;

		/// <summary>
		/// Constructs CoterECConfigMask object without initialization.
		/// </summary>
		public CoterECConfigMask()
		{
			mIntID = 0;
			mBoolMide = false;
		}

		/// <summary>
		/// Constructs a CoterECMaskConfig based on byte array.
		/// </summary>
		/// <param name="bytes"></param>
		public CoterECConfigMask(byte[] bytes)
		{
			if (bytes.Length >= 5)
			{
				// Packs bytes 0..3 big-endian into the ID, e.g. 1F FF FF FF gives 0x1FFFFFFF.
				// Unlike the ID setter, no 29-bit clamp is applied here, so a high first byte can
				// leave bits 29..31 set.
				mIntID = (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
				// Only bit 0 of byte 4 is read; the other bits of that byte are ignored.
				mBoolMide = ((bytes[4] & (1)) != 0) ? true : false;
			}
			else
				throw new System.Exception("CoterECMaskConfig constructor byte array to short.");
		}

		/// <summary>
		/// Clones a CoterECMaskConfig object.
		/// </summary>
		/// <param name="config"></param>
		public CoterECConfigMask(CoterECConfigMask config)
		{
			this.mIntID = config.mIntID;
			this.mBoolMide = config.mBoolMide;
		}

		/// <summary>
		/// Gets/Sets all mask filter bits.
		/// </summary>
		public int ID
		{
			get { return this.mIntID; }
			// Keeps only the low 29 bits, the width of an extended CAN identifier.
			set { this.mIntID = 0x1FFFFFFF & ((int)value);}
		}

		/// <summary>
		/// Gets/Sets SID part mask filter bits.
		/// </summary>
		public int SID
		{
			// SID is the top 11 bits of the 29-bit ID (bits 18..28), e.g. ID 0x1FFC0000 gives SID
			// 0x7FF.
			get
			{ return (int)((mIntID >> 18) & 0x000007FF);}	// bits of SID (0x1FFC0000)
			// Replaces bits 18 and up while keeping the 18 EID bits. SID values above 0x7FF are
			// cut off by the final 29-bit mask, not rejected.
			set
			{ this.mIntID = (0x1FFFFFFF & ((((int)value) << 18) | (mIntID & (0x0003FFFF)) ));	/*0x1FFC0000*/}
		}

		/// <summary>
		/// Gets/Sets EID part mask filter bits value (max 0x3FFFF).
		/// </summary>
		public int EID
		{
			// EID is the low 18 bits, range 0..0x3FFFF.
			get
			{ return (int)(mIntID & (0x0003FFFF));}
			set
			{ this.mIntID = (0x1FFFFFFF & ( (mIntID & (0x1FFC0000)) | (0x0003FFFF & (int)value)));}
		}

		/// <summary>
		/// true - match only if extended ID messages : false - match only if standard ID messages;
		/// </summary>
		public bool MIDE
		{
			get { return this.mBoolMide; }
			set { this.mBoolMide = value; }
		}

		/// <summary>
		/// Gets/Sets byte array constructed from all elements: ID,mIde.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				// Five-byte layout: ID big-endian in bytes 0..3, then byte 4 with the MIDE flag in
				// bit 0. The byte-array constructor and the setter read this same layout.
				System.Byte[] b = new byte[5];
				b[0] = (byte)(0x000000FF & (mIntID >> 24));
				b[1] = (byte)(0x000000FF & (mIntID >> 16));
				b[2] = (byte)(0x000000FF & (mIntID >> 8));
				b[3] = (byte)(0x000000FF & (mIntID));

				b[4] = (byte)((mBoolMide) ? 0x01 : 0x00);
				
				return b;
			}
			set
			{
				// A null or short array is ignored without error, while the byte-array constructor
				// throws in that case.
				if(value != null && value.Length >= 5)
				{
					mIntID = (value[0] << 24) | (value[1] << 16) | (value[2] << 8) | value[3];
					mBoolMide = ((value[4] & (1)) != 0) ? true : false;
				}
			}
		}

		public object Clone()
		{
			return new CoterECConfigMask(this);
		}	

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			CoterECConfigMask config = obj as CoterECConfigMask;
			if ((object)config == null)
			{
				return false;
			}

			return Equals(config);
		}

		public bool Equals(CoterECConfigMask x)
		{
			// If parameter is null return false:
			if ((object)x == null)
			{
				return false;
			}

			if (x.mBoolMide != this.mBoolMide)
				return false;

			if (x.mIntID != this.mIntID)
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			// Combines the ID with the MIDE flag, so two masks that compare equal
			// give the same hash code.
			return this.mIntID.GetHashCode() ^ this.mBoolMide.GetHashCode();
		}

		public static bool operator ==(CoterECConfigMask x, CoterECConfigMask y)
		{
			// If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(x, y))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((object)x == null) || ((object)y == null))
			{
				return false;
			}

			// Return true if the fields match:
			return x.Equals(y);
		}

		public static bool operator !=(CoterECConfigMask x, CoterECConfigMask y)
		{
			return !(x == y);
		}
	}
}
