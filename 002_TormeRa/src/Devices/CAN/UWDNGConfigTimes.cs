using System;

using ObrivioUtilities;


namespace TormeRa.Devices.CAN
{
    #region UWDNGConfigTimes class implementation

    /// <summary>
    /// UWDNGConfigTimes class implementation
    /// </summary>
    public class UWDNGConfigTimes : ICloneable
    {
        /// <summary>
        /// Limits applied by the TimeInformDoorState setter. The maximum is Int16.MaxValue (32767),
        /// not the UInt16 maximum.
        /// </summary>
        public const int INFORM_DOOR_STATE_TIME_MIN = 1;
        public const int INFORM_DOOR_STATE_TIME_MAX = Int16.MaxValue;

        private bool mBoolTreatDoorForcedAsRemoteInput = false;

        /// <summary>
        /// Default is 200, which lies inside the 1 to 32767 range the setter enforces.
        /// </summary>
        private UInt16 mUShortTimeInformDoorState = 200;
        private byte mByteDelayRemotePort = 50;

        public UWDNGConfigTimes()
        {
        }

        /// <summary>
        /// Copies every field of the given instance. The argument must not be null.
        /// </summary>
        public UWDNGConfigTimes(UWDNGConfigTimes tUWDNGConfigTimes)
        {
            mUShortTimeInformDoorState = tUWDNGConfigTimes.mUShortTimeInformDoorState;
            mByteDelayRemotePort = tUWDNGConfigTimes.mByteDelayRemotePort;

            mBoolTreatDoorForcedAsRemoteInput = tUWDNGConfigTimes.mBoolTreatDoorForcedAsRemoteInput;
        }

        /// <summary>
        /// Informs event door state after specified time
        /// </summary>
        /// <remarks>
        /// Restrictions (integer):
        /// Min: 1
        /// Max: 32767
        /// Default: 200
        /// </remarks>
        public UInt16 TimeInformDoorState 
        {
            get 
            { 
                return mUShortTimeInformDoorState; 
            }
            set 
            {
                // Clamps instead of throwing: 0 becomes 1, and anything above 32767 becomes 32767.
                if (value < INFORM_DOOR_STATE_TIME_MIN)
                {
                    mUShortTimeInformDoorState = INFORM_DOOR_STATE_TIME_MIN;
                    return;
                }
                if (value > INFORM_DOOR_STATE_TIME_MAX)
                {
                    mUShortTimeInformDoorState = INFORM_DOOR_STATE_TIME_MAX;
                    return;
                }
                mUShortTimeInformDoorState = value;
            }
        }
        /// <summary>
        /// Timeout for which remote opening output will remain active
        /// Value 0 will activate remote output until next remote card is detected
        /// after default access time
        /// </summary>
        public byte DelayRemotePort 
        {
            get 
            { 
                return mByteDelayRemotePort; 
            }
            set 
            {
                mByteDelayRemotePort = value; 
            }
        }
        /// <summary>
        /// Takes door forced as remote input
        /// </summary>
        /// <remarks>
        /// Affects Output Open Door Lock behavior:
        /// False -> Output will activate before door open, when door starts opening (during access control action)
        /// True -> Output will activate when door forced is detected
        /// </remarks>
        public bool TreatDoorForcedAsRemoteInput
        {
            get { return mBoolTreatDoorForcedAsRemoteInput; }
            set { mBoolTreatDoorForcedAsRemoteInput = value; }
        }

        /// <summary>
        /// Converts all times sub-configuration to byte array, or
        /// converts input byte array to times sub-configuration
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] tByteResult = new byte[4];
                // Stored big-endian, high byte first. For example, 200 (0x00C8) is written as 0x00
                // then 0xC8.
                tByteResult[0] = (byte)((mUShortTimeInformDoorState >> 8) & 0xff);
                tByteResult[1] = (byte)(mUShortTimeInformDoorState & 0xff);
                tByteResult[2] = mByteDelayRemotePort;
                tByteResult[3] = (byte)((mBoolTreatDoorForcedAsRemoteInput) ? 1 : 0);
                return tByteResult;
            }
            set
            {
                // Unlike the Autoreader block, all 4 bytes are needed here, and null is ignored. A
                // short or null array leaves the fields unchanged.
                if((value != null) && (value.Length >= 4))
                {
                    // This rebuilds the big-endian value directly into the field and bypasses the
                    // setter's clamp. Bytes 0xFF 0xFF therefore give 65535, and 0x00 0x00 gives 0.
                    mUShortTimeInformDoorState = (UInt16)value[0];
                    mUShortTimeInformDoorState <<= 8;
                    mUShortTimeInformDoorState |= (UInt16)value[1];
                    mByteDelayRemotePort = value[2];
                    // Any nonzero byte means true, not only the 1 that the getter writes.
                    mBoolTreatDoorForcedAsRemoteInput = (value[3] == 0) ? false : true;
                }
            }
        }

        public object Clone()
        {
            return new UWDNGConfigTimes(this);
        }

        public bool Equals(UWDNGConfigTimes x)
        {
            if (((object)x) == null)
            {
                return false;
            }
            if (x.mUShortTimeInformDoorState != mUShortTimeInformDoorState)
            {
                return false;
            }
            if (x.mByteDelayRemotePort != mByteDelayRemotePort)
            {
                return false;
            }
            if (x.mBoolTreatDoorForcedAsRemoteInput != mBoolTreatDoorForcedAsRemoteInput)
            {
                return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            UWDNGConfigTimes tUWDNGConfigTimes = obj as UWDNGConfigTimes;
            if ((object)tUWDNGConfigTimes == null)
            {
                return false;
            }
            return Equals(tUWDNGConfigTimes);
        }

        /// <summary>
        /// Built from the fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return (mUShortTimeInformDoorState << 16) ^ (mByteDelayRemotePort << 8) ^ ((mBoolTreatDoorForcedAsRemoteInput) ? 1 : 0);
        }

        /// <summary>
        /// Two nulls compare equal, while exactly one null compares unequal.
        /// </summary>
        public static bool operator ==(UWDNGConfigTimes x, UWDNGConfigTimes y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }
            return x.Equals(y);
        }

        public static bool operator !=(UWDNGConfigTimes x, UWDNGConfigTimes y)
        {
            return !(x == y);
        }
    }

    #endregion //UWDNGConfigTimes class implementation
}
