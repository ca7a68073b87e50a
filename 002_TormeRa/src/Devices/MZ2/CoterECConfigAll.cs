namespace TormeRa.Devices.MZ2
{
	/// <summary>
	/// Container class for all configuration that is specific to Coterie-XCS devices.
	/// </summary>
	public class CoterECConfigAll : System.ICloneable
	{
		/// <summary>
		/// Defines maximum number of filters used by some Coterie CAN device.
		/// </summary>
		public const int COTER_MAX_FILTERS_COUNT = (7);

		/// <summary>
		/// Defines maximum number of masks used by some Coterie CAN device.
		/// </summary>
		public const int COTER_MAX_MASKS_COUNT = (3);

		#region Public vars
		/// <summary>
		/// Array of masks.
		/// </summary>
		public CoterECConfigMask[]      mCoterECConfigMaskTab;
		/// <summary>
		/// Array of filters.
		/// </summary>
		public CoterECConfigFilter[]    mCoterECConfigFilterTab;
		/// <summary>
		/// Frame type that indicates if listenning mode is entered.
		/// </summary>
		protected bool                  mBoolListenOnly;
		#endregion

		#region Protected vars
		/// <summary>
		/// Supported CAN bus speeds.
		/// </summary>
		public enum CanBaudrates
		{
			/// <summary>
			/// Unknown Speed.
			/// </summary>
			UNKNOWN         = 0xFF,

			/// <summary>
			/// 1 Mbps.
			/// </summary>
			BPS_1M          =        0,
			/// <summary>
			/// 500 kbps.
			/// </summary>
			BPS_500K        =        1,
			/// <summary>
			/// 250 kbps.
			/// </summary>
			BPS_250K        =        2,
			/// <summary>
			/// 125 kbps.
			/// </summary>
			BPS_125K        =        3,
			/// <summary>
			/// 100 kbps.
			/// </summary>
			BPS_100K        =        4,
			/// <summary>
			/// 50 kbps.
			/// </summary>
			BPS_50K         =        5,
			/// <summary>
			/// 20 kbps.
			/// </summary>
			BPS_20K         =        6,
		}

		/// <summary>
		/// CAN speed @ Coterie-XCS.
		/// </summary>
		protected CanBaudrates  mCanBaudrate = CanBaudrates.BPS_250K;

		/// <summary>
		/// Indicates if device will interpret frames in CANN-X format or in standard CAN2.0B format.
		/// </summary>
		protected bool          mBoolSupportFramesCANNX = true;
        
		#endregion
        
		#region Constructors section
		/// <summary>
		/// Constructs Coterie-XCS CAN config.
		/// </summary>
		public CoterECConfigAll()
		{
			// Always 7 filters and 3 masks. The copy constructor and Equals index both arrays up
			// to these constants, so the public arrays must not be replaced with shorter ones.
			mCoterECConfigFilterTab = new CoterECConfigFilter[COTER_MAX_FILTERS_COUNT];
			mCoterECConfigMaskTab   = new CoterECConfigMask[COTER_MAX_MASKS_COUNT];

			for(int nIndex = 0;nIndex < COTER_MAX_FILTERS_COUNT;nIndex++)
				mCoterECConfigFilterTab[nIndex] = new CoterECConfigFilter();

			for(int nIndex = 0;nIndex < mCoterECConfigMaskTab.Length;nIndex++)
				mCoterECConfigMaskTab[nIndex] = new CoterECConfigMask();

			// Filter 0 starts enabled, for extended frames and bound to the first mask, in line
			// with the filter class note that filter 0 sets the extended identifier for
			// communication.
			mCoterECConfigFilterTab[0].Exide = true;
			mCoterECConfigFilterTab[0].Enabled = true;
			mCoterECConfigFilterTab[0].MaskAssigned =  CoterECConfigFilter.CANMask.CAN_MASK_1;
		}

		/// <summary>
		/// Clones origin config.
		/// </summary>
		/// <param name="config"></param>
		public CoterECConfigAll(CoterECConfigAll config)
		{
			mCoterECConfigFilterTab = new CoterECConfigFilter[COTER_MAX_FILTERS_COUNT];

			for(int nIndex = 0;nIndex < COTER_MAX_FILTERS_COUNT;nIndex++)
			{
				// Deep copy: each filter and mask is cloned, so changing the copy leaves the
				// source unchanged. A null entry in the source throws.
				mCoterECConfigFilterTab[nIndex] = (CoterECConfigFilter)config.mCoterECConfigFilterTab[nIndex].Clone();
			}
   
			mCoterECConfigMaskTab = new CoterECConfigMask[COTER_MAX_MASKS_COUNT];

			for(int nIndex = 0;nIndex < mCoterECConfigMaskTab.Length;nIndex++)
			{
				mCoterECConfigMaskTab[nIndex] = (CoterECConfigMask)config.mCoterECConfigMaskTab[nIndex].Clone();
			}

			this.mCanBaudrate               = config.mCanBaudrate;
			this.mBoolSupportFramesCANNX    = config.mBoolSupportFramesCANNX;
			this.mBoolListenOnly            = config.mBoolListenOnly;
		}
		#endregion

		#region Public properties section

		/// <summary>
		/// Gets/Sets current baudrate settings.
		/// </summary>
		public CanBaudrates Baudrate
		{
			get
			{
				return mCanBaudrate;
			}
			set
			{
				mCanBaudrate = value;
			}
		}

		/// <summary>
		/// Gets/Sets indication if the devices supports CANNX frames or CAN 2.0B protocol frames.
		/// </summary>
		public bool SupportFramesCANNX
		{
			get
			{
				return mBoolSupportFramesCANNX;
			}
			set
			{
				mBoolSupportFramesCANNX = value;
			}
		}

		/// <summary>
		/// Gets/Sets flag that indicates that listen only mode is enabled.
		/// </summary>
		public bool ListenOnly
		{
			get{return mBoolListenOnly;}
			set
			{
				mBoolListenOnly = value;
			}
		}
		#endregion

		#region ICloneable and IEquatable Members
		public object Clone()
		{
			return new CoterECConfigAll(this);
		}	

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			CoterECConfigAll config = obj as CoterECConfigAll;
			if ((object)config == null)
			{
				return false;
			}

			return Equals(config);
		}

		public bool Equals(CoterECConfigAll x)
		{
			// If parameter is null return false:
			if ((object)x == null)
			{
				return false;
			}

			for(int i=0;i<COTER_MAX_MASKS_COUNT;i++)
			{
				// Uses the overloaded operators, so entries are compared by value, and two null
				// entries count as equal.
				if(x.mCoterECConfigMaskTab[i] != this.mCoterECConfigMaskTab[i])
					return false;
			}

			for(int i=0;i<COTER_MAX_FILTERS_COUNT;i++)
			{
				if(x.mCoterECConfigFilterTab[i] != this.mCoterECConfigFilterTab[i])
					return false;
			}

			if(x.mCanBaudrate != this.mCanBaudrate)
				return false;


			if(x.mBoolSupportFramesCANNX != this.mBoolSupportFramesCANNX)
				return false;

			if(x.mBoolListenOnly != this.mBoolListenOnly)
				return false;
			
			return true;
		}

		public override int GetHashCode()
		{
			// Built from the scalar fields that Equals compares; masks and filters are left out.
			return ((int)mCanBaudrate << 2) ^ ((mBoolSupportFramesCANNX ? 1 : 0) << 1) ^ (mBoolListenOnly ? 1 : 0);
		}

		public static bool operator ==(CoterECConfigAll x, CoterECConfigAll y)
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

		public static bool operator !=(CoterECConfigAll x, CoterECConfigAll y)
		{
			return !(x == y);
		}
		#endregion
	}
}
