/*
 * Holds three door timing settings and encodes them as a four-byte little-endian block through
 * Bytes. TimeInformDoorState is clamped to a fixed range when set through its property, while the
 * other two values accept their type's full range. Clone, Equals, GetHashCode and the operators
 * all cover the same three fields.
 */
using System;

namespace TormeRa.Devices.CAN
{
    public class NKP2ConfigTimes : ICloneable
    {
        /// <summary>
        /// Bounds applied by the TimeInformDoorState setter; 32767 is the largest value of a signed
        /// 16-bit integer.
        /// </summary>
        public const int INFORM_DOOR_STATE_TIME_MIN = 1;
        public const int INFORM_DOOR_STATE_TIME_MAX = 32767;

        private bool mBoolTreatDoorForcedAsRemoteInput;
        /// <summary>
        /// The defaults of 200 and 50 apply until a setter or Bytes replaces them, and the flag
        /// starts false.
        /// </summary>
        private ushort mUShortTimeInformDoorState = 200;
        private byte mByteDelayRemotePort = 50;

        public NKP2ConfigTimes() { }

        public NKP2ConfigTimes(NKP2ConfigTimes tNKP2ConfigTimes)
        {
            this.mUShortTimeInformDoorState = tNKP2ConfigTimes.mUShortTimeInformDoorState;
            this.mByteDelayRemotePort = tNKP2ConfigTimes.mByteDelayRemotePort;
            this.mBoolTreatDoorForcedAsRemoteInput = tNKP2ConfigTimes.mBoolTreatDoorForcedAsRemoteInput;
        }

        public ushort TimeInformDoorState
        {
            get
            {
                return mUShortTimeInformDoorState;
            }
            set
            {
                // Clamps rather than failing: 0 stores 1 and 40000 stores 32767.
                if (value < INFORM_DOOR_STATE_TIME_MIN)
                {
                    mUShortTimeInformDoorState = INFORM_DOOR_STATE_TIME_MIN;
                }
                else if (value > INFORM_DOOR_STATE_TIME_MAX)
                {
                    mUShortTimeInformDoorState = INFORM_DOOR_STATE_TIME_MAX;
                }
                else
                {
                    mUShortTimeInformDoorState = value;
                }
            }
        }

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

        public bool TreatDoorForcedAsRemoteInput 
        {
            get
            {
                return mBoolTreatDoorForcedAsRemoteInput;
            }
            set
            {
                mBoolTreatDoorForcedAsRemoteInput = value;
            }
        }

        public byte[] Bytes
        {
            get
            {
                byte[] lReturn = new byte[4];

                // Bytes 0 and 1 hold TimeInformDoorState low byte first, byte 2 holds the remote
                // port delay, and byte 3 holds the flag as 1 or 0. The defaults give 0xC8, 0x00,
                // 0x32, 0x00.
                lReturn[0] = (byte)(mUShortTimeInformDoorState & 0xFF);
                lReturn[1] = (byte)((mUShortTimeInformDoorState >> 8) & 0xFF);
                lReturn[2] = (byte)(mByteDelayRemotePort);
                lReturn[3] = (byte)(mBoolTreatDoorForcedAsRemoteInput ? 1 : 0);

                return lReturn;
            }
            set
            {
                // A null array or one shorter than four bytes is ignored and all fields stay
                // unchanged.
                if (value != null && value.Length >= 4)
                {
                    // The time is assembled directly into the field rather than through the
                    // property, so the 1..32767 clamp is not applied; bytes 0xFF, 0xFF store
                    // 65535.
                    this.mUShortTimeInformDoorState = value[1];
                    this.mUShortTimeInformDoorState <<= 8;
                    this.mUShortTimeInformDoorState |= value[0];
                    this.mByteDelayRemotePort = value[2];
                    // Any nonzero byte counts as true, and the getter writes it back as 1.
                    this.mBoolTreatDoorForcedAsRemoteInput = (value[3] != 0);
                }
            }
        }

        #region IClone

        public Object Clone()
        {
            return new NKP2ConfigTimes(this);
        }
        #endregion IClone

        #region IEquatable
  
        public bool Equals(NKP2ConfigTimes x)
        {
            //If parameter is null, return false.
            if (Object.ReferenceEquals(x, null))
            {
                return false;
            }

            if (x.mUShortTimeInformDoorState != this.mUShortTimeInformDoorState)
            {
                return false;
            }
            if (x.mByteDelayRemotePort != this.mByteDelayRemotePort)
            {
                return false;
            }
            if (x.mBoolTreatDoorForcedAsRemoteInput != this.mBoolTreatDoorForcedAsRemoteInput)
            {
                return false;
            }

            return true;
        }
        #endregion IEquatable

        #region Object

        public override bool Equals(System.Object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to NKP2ConfigTimes return false.
            NKP2ConfigTimes p = obj as NKP2ConfigTimes;
            if ((object)p == null)
            {
                return false;
            }

            // Return true if the fields match:
            return Equals(p);
        }

        public override int GetHashCode()
        {
            // The fields occupy separate bits (time in bits 16..31, delay in bits 8..15, flag in
            // bit 0), so the XORs never overlap and act like OR. The defaults give 0x00C83200.
            return (this.mUShortTimeInformDoorState << 16) ^ (this.mByteDelayRemotePort << 8) ^ (this.mBoolTreatDoorForcedAsRemoteInput ? 1 : 0);
        }

        #endregion

        #region Operatos 
        public static bool operator ==(NKP2ConfigTimes x, NKP2ConfigTimes y)
        {
            // Two null references compare equal; if only one side is null the result is false.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }
            return x.Equals(y);
        }

        public static bool operator !=(NKP2ConfigTimes x, NKP2ConfigTimes y)
        {
            return !(x == y);
        }
        #endregion

    }
}
