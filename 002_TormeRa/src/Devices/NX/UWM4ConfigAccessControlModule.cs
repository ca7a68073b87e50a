/*
 * Holds a single on/off state for an access control module and converts it to and from a one-byte
 * configuration block. The Bytes getter writes the state as byte 0, and the setter reads byte 0
 * back. The copy constructor and Clone produce separate instances. Equals, GetHashCode and the ==
 * and != operators all work from that one state.
 */
using System;

namespace TormeRa.Devices.NX
{
    public class UWM4ConfigAccessControlModule : ICloneable
    {
        public enum States
        {
            DISABLED    = 0x00,
            ENABLED     = 0x01
        }

        #region Defaults
        /// <summary>
        /// Starts as ENABLED, so a new instance, or one built from a null or empty array, reports
        /// ENABLED.
        /// </summary>
        private States mState = States.ENABLED;
        #endregion

        #region Constructors
        public UWM4ConfigAccessControlModule()
        {
        }

        public UWM4ConfigAccessControlModule(byte[] tByteTab)
        {
            Bytes = tByteTab;
        }

        public UWM4ConfigAccessControlModule(UWM4ConfigAccessControlModule tUWM4ConfigAccessControlModule)
        {
            mState = tUWM4ConfigAccessControlModule.mState;
        }
        #endregion

        #region Properties
        public States State
        {
            get { return mState; }
            set { mState = value; }
        }

        public byte[] Bytes
        {
            get 
            {
                byte[] tTab = new byte[1];
                tTab[0] = (byte)mState;
                return tTab;
            }
            set 
            {
                if (value != null && value.Length >= 1)
                {
                    // The cast does not check the byte, so a value other than 0x00 or 0x01 is
                    // stored as an unnamed States value and written back unchanged by the getter.
                    mState = (States)value[0];
                }
            }
        }
        #endregion

        #region Methods
        public object Clone()
        {
            return new UWM4ConfigAccessControlModule(this);
        }

        public bool Equals(UWM4ConfigAccessControlModule x)
        {
            // Nulls not accepted here
            if ((object)x == null) return false;

            if (x.mState != mState) return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            // Nulls do not accepted
            if (obj == null) return false;

            // Try case it against its relative class
            UWM4ConfigAccessControlModule x = obj as UWM4ConfigAccessControlModule;
            if ((object)x == null) return false;

            return Equals(x);
        }

        public override int GetHashCode()
        {
            // Based on the state value, consistent with Equals.
            return mState.GetHashCode();
        }

        /// <summary>
        /// Two nulls count as equal through the reference check. One null against an instance gives
        /// false before Equals is reached.
        /// </summary>
        public static bool operator ==(UWM4ConfigAccessControlModule x, UWM4ConfigAccessControlModule y)
        {
            if (Object.ReferenceEquals(x, y)) return true;

            if ((object)x == null || (object)y == null) return false;

            return x.Equals(y);
        }

        public static bool operator !=(UWM4ConfigAccessControlModule x, UWM4ConfigAccessControlModule y)
        {
            return (!(x == y));
        }
        #endregion
    }
}
