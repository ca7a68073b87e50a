namespace TormeRa.Devices.MZ2
{
	/// <summary>
	/// Defines a filter used for filtering CAN messages to be received from CAN dedicated to extended IDs. 
	/// There are 7 instances of such filters. Every filter needs to be joined with some of the 3
	/// instances of masks <see cref="TormeRa.Devices.MZ2.CoterECConfigMask"/> defined for the filters. CAN controller defines the way of those filters
	/// are to be used. In the upper layers the filters and masks are used in the way that since the first 
	/// filters serves for setting the extended identifier for the communication, other 6 are used for 
	/// outputing filtered CAN messages.
	/// </summary>
	public class CoterECConfigFilter : System.ICloneable
	{

		#region Public enums

		/// <summary>
		/// Defines the masks availiable for the filter configurations.  
		/// </summary>
		public enum CANMask
		{
			/// <summary>
			/// No mask assigned to device.
			/// </summary>
			CAN_MASK_NONE   = 3,
			/// <summary>
			/// Mask associated with the device is COTER_CAN_MASK.
			/// </summary>
			CAN_MASK_1      = 0,
			/// <summary>
			/// Mask associated with the device is COTER_CAN_MASK.
			/// </summary>
			CAN_MASK_2      = 1,
			/// <summary>
			/// Mask associated with the device is COTER_CAN_MASK.
			/// </summary>
			CAN_MASK_3      = 2,
		}

		#endregion

		#region Private vars		
		private int             mIntID;
		private CANMask         mCANMask;
		private bool            mBoolExide;
		private bool            mBoolRTR;
		private bool            mBoolEnabled;
		private int             mIntRTRMessageLength;
		private byte[]          mByteTabRTRMessage;
		#endregion

		#region Constructors section
		/// <summary>
		/// Constructs CoterECFilterConfig object without initialization.
		/// </summary>
		public CoterECConfigFilter()
		{
			mIntID              = 0x00000000;
			mCANMask            = CANMask.CAN_MASK_NONE;
			mBoolExide          = false;	
			mBoolRTR            = false;
			mBoolEnabled        = false;
			mIntRTRMessageLength= 0;
			mByteTabRTRMessage  = new byte[8];
		}

		/// <summary>
		/// Clones a CoterECFilterConfig object.
		/// </summary>
		/// <param name="config"></param>
		public CoterECConfigFilter(CoterECConfigFilter config)
		{
			mIntID                      = config.mIntID;
			mCANMask                    = config.mCANMask;
			mBoolExide                  = config.mBoolExide;
			mBoolRTR                    = config.mBoolRTR;
			mBoolEnabled                = config.mBoolEnabled;
			mIntRTRMessageLength        = config.mIntRTRMessageLength;
			mByteTabRTRMessage          = new byte[config.mByteTabRTRMessage.Length];
			
			for(int i=0;i<config.mByteTabRTRMessage.Length;i++)
			{
				mByteTabRTRMessage[i] = config.mByteTabRTRMessage[i];
			}
		}

		/// <summary>
		/// Constructs CoterECFilterConfig object with specified byte array representing configuration.
		/// </summary>
		/// <param name="bytes"></param>
		public CoterECConfigFilter(byte[] bytes)
		{
			// The layout needs 14 bytes: ID in bytes 0..3, RTR payload in bytes 4..11, length in
			// byte 12, flags in byte 13. A null array fails at the Length access.
			if(bytes.Length >= 14)
			{
				mByteTabRTRMessage = new byte[8];

				mIntID = (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];

				for(int i=0;i<8;i++)
					mByteTabRTRMessage[i] = bytes[i+4];
                    
				// Taken as read, with no clamp to 8, unlike the RTRMessageLength setter.
				mIntRTRMessageLength = bytes[12];
				// Bits 0..1 of byte 13 hold the mask number. The value 3 maps to CAN_MASK_NONE.
				mCANMask       = (CANMask)(bytes[13] & 0x03);
				// Byte 13 flag bits: 4 is Enabled, 8 is Exide, 16 is RTR.
				mBoolEnabled   = ((bytes[13] & (4)) != 0) ? true : false;
				mBoolExide     = ((bytes[13] & (8)) != 0) ? true : false;
				mBoolRTR       = ((bytes[13] & (16)) != 0) ? true : false;
			}
			else
				throw new System.Exception("CoterECFilterConfig constructor byte array to short.");
		}
		#endregion

		#region Public properties section

		/// <summary>
		/// Gets/Sets flags that indicates that this filter uses mask specific mask.
		/// </summary>
		public CANMask MaskAssigned
		{
			get{return mCANMask;}
			set{mCANMask = value;}
		}

		/// <summary>
		/// Gets/Sets all id filter bits.
		/// </summary>
		public int ID
		{
			get{return mIntID;}
			set{mIntID = 0x1FFFFFFf & ((int)value);}
		}

		/// <summary>
		/// Gets/Sets SID part id filter bits.
		/// </summary>
		public int SID
		{
			get
			{ return (int)((mIntID >> 18) & 0x000007FF);}
			// Unlike the mask class, value is not limited to 11 bits before shifting. Anything
			// above 0x7FF is cut off by the 29-bit mask.
			set
			{ mIntID = 0x1FFFFFFF & ( 0x00003FFFF & mIntID | (value << 18) );}
		}

		/// <summary>
		/// Gets/Sets EID part id filter bits.
		/// </summary>
		public int EID
		{
			get
			{ return (int)(mIntID & 0x0003FFFF);}
			set
			{ mIntID = 0x1FFFFFFF & ((0x1FFC0000 & mIntID) | (0x3FFFF & (int)value)); }
		}

		/// <summary>
		/// Gets/Sets flag that indicates that filter is applied to message in extended format.
		/// </summary>
		public bool Exide
		{
			get{return mBoolExide;}
			set{mBoolExide = value;}
		}

		/// <summary>
		/// Gets/Sets flag that indicates that filter is applied to remote frame.
		/// </summary>
		public bool RTR
		{
			get {return mBoolRTR;}
			set {mBoolRTR = value;}
		}

		/// <summary>
		/// Gets/Sets flag that indicates that filter is enabled and can be applied.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return mBoolEnabled;
			}
			set
			{
				mBoolEnabled = value;
			}
		}

		/// <summary>
		/// Gets/Sets length of RTR frame.
		/// </summary>
		public int RTRMessageLength
		{
			get { return mIntRTRMessageLength; }
			set
			{
				// Lengths above the 8-byte buffer are clamped to 8. Negative values are stored as
				// they are.
				if(value > mByteTabRTRMessage.Length)
				{
					mIntRTRMessageLength = mByteTabRTRMessage.Length;
				}
				else
					mIntRTRMessageLength = value;
			}
		}

		/// <summary>
		///  Gets/Sets RTR message.
		/// </summary>
		public byte[] RTRMessageBytes
		{
			get
			{
				// Returns null, not an empty array, when the length is zero or below.
				if(mIntRTRMessageLength > 0)
				{
					byte[] ret = new byte[mIntRTRMessageLength];
					for(int i=0;i<ret.Length;i++)
						ret[i] = mByteTabRTRMessage[i];

					return ret;
				}
				else
					return null;
			}
			set
			{
				if(value == null)
				{
					mIntRTRMessageLength = 0;
				}
				else
				{
					// Goes through the property so that arrays longer than 8 are clamped. Their
					// extra bytes are dropped by the copy loop below.
					RTRMessageLength = value.Length;
				}

				// Bytes past the new payload are zeroed, so the serialized bytes 4..11 carry no
				// stale data.
				for(int i =0;i< mByteTabRTRMessage.Length;i++)
				{
					if(value != null && (i < value.Length) )
						mByteTabRTRMessage[i] = value[i];
					else
						mByteTabRTRMessage[i] = 0;
				}
			}
		}

		/// <summary>
		/// Gets/Sets byte array constructed from all elements: CanID, CanMask, RTR frame configuration.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				System.Byte[] b = new byte[14];
				b[0] = (byte)(0x000000FF & (mIntID >> 24));
				b[1] = (byte)(0x000000FF & (mIntID >> 16));
				b[2] = (byte)(0x000000FF & (mIntID >> 8));
				b[3] = (byte)(0x000000FF & (mIntID));

				for(int i=0;i<8;i++)
					b[4 + i] = (byte)mByteTabRTRMessage[i];

				b[12] = (byte)mIntRTRMessageLength;

				// The enum value fills bits 0..1, and then the flag bits are ORed in. For example,
				// CAN_MASK_2 with Enabled and RTR set gives 0x01|0x04|0x10 = 0x15.
				b[13] = (byte)mCANMask;

				if(mBoolEnabled == true)
					b[13] |= 4;

				if(mBoolExide == true)
					b[13] |= 8;

				if(mBoolRTR == true)
					b[13] |= 0x10;
					
				return b;
			}
			set
			{
				// Short arrays are ignored without error. A null array throws at the Length
				// access.
				if(value.Length >= 14)
				{
					mIntID = (value[0] << 24) | (value[1] << 16) | (value[2] << 8) | value[3];

					for(int i=0;i<8;i++)
						mByteTabRTRMessage[i] = value[i+4];
                    
					mIntRTRMessageLength = value[12];

					mCANMask	   = (CANMask)(value[13] & 0x03);
					mBoolEnabled   = ((value[13] & (4)) != 0) ? true : false;
					mBoolExide     = ((value[13] & (8)) != 0) ? true : false;
					mBoolRTR       = ((value[13] & (16)) != 0) ? true : false;
				}
			}
		}

		#endregion

		#region ICloneable and IEquatable Members

		public object Clone()
		{
			return new CoterECConfigFilter(this);
		}	

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			CoterECConfigFilter config = obj as CoterECConfigFilter;
			if ((object)config == null)
			{
				return false;
			}

			return Equals(config);
		}

		public bool Equals(CoterECConfigFilter x)
		{
			// If parameter is null return false:
			if ((object)x == null)
			{
				return false;
			}

			if(x.mIntID != this.mIntID )
				return false;

			if(x.mCANMask != this.mCANMask )
				return false;

			if(x.mBoolExide != this.mBoolExide )
				return false;

			if(x.mBoolRTR != this.mBoolRTR )
				return false;

			if(x.mBoolEnabled != this.mBoolEnabled )
				return false;

			if(x.mIntRTRMessageLength != this.mIntRTRMessageLength )
				return false;

			// Only the first RTRMessageLength bytes of the argument are compared, so different
			// padding after the payload still counts as equal.
			if(x.mByteTabRTRMessage != this.mByteTabRTRMessage )
			{
				for(int i=0;i<x.mByteTabRTRMessage.Length;i++)
				{
					if(i >= this.mByteTabRTRMessage.Length)
						break;

					if(i >= x.mIntRTRMessageLength)
						break;

					if(x.mByteTabRTRMessage[i] != this.mByteTabRTRMessage[i])
						return false;
				}
			}

			return true;
		}

		public override int GetHashCode()
		{
			// Built from the scalar fields that Equals compares; the RTR message bytes are left out.
			return mIntID ^ ((int)mCANMask << 24) ^ (mIntRTRMessageLength << 16) ^ ((mBoolExide ? 1 : 0) << 29) ^ ((mBoolRTR ? 1 : 0) << 30) ^ ((mBoolEnabled ? 1 : 0) << 31);
		}

		public static bool operator ==(CoterECConfigFilter x, CoterECConfigFilter y)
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

		public static bool operator !=(CoterECConfigFilter x, CoterECConfigFilter y)
		{
			return !(x == y);
		}

		#endregion
	}
}
