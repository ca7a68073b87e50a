/*
 * Describes the serial interface block of the device configuration: interface type, RS-485 device
 * address and RS-485 baud rate. Bytes turns these into three bytes in that order and reads them
 * back. The setter only takes a block whose first byte names RS485 (0x01). The address is held to
 * 1..254 when set through its property, and equality and the hash cover the same three fields.
 */
using System;

using NRInterface = TormeRa.Interfaces.CommunicationInterfaceConfigSerial;

namespace TormeRa.Devices.NX
{
    public class UWM4ConfigInterface : ICloneable
    {
        public enum InterfacesTypes
        {
            RS485           = 0x01
        }

        #region Defaults
        /// <summary>
        /// RS485 is the only interface type defined, and InterfaceType has no setter, so this field
        /// changes only through Bytes.
        /// </summary>
        private InterfacesTypes mInterfaceType          = InterfacesTypes.RS485;
        private byte            mByteDeviceAddressRS485 = 1;
        private NRInterface.Baudrates mBaudrateRS485    = NRInterface.Baudrates.BPS_9600;
        #endregion

        #region Constructors
        public UWM4ConfigInterface()
        {
        }

        public UWM4ConfigInterface(byte[] tByteTab)
        {
            Bytes   = tByteTab;
        }

        /// <summary>
        /// Copies the three value fields, so the clone is independent of its source.
        /// </summary>
        public UWM4ConfigInterface(UWM4ConfigInterface tUWM4ConfigInterface)
        {
            mInterfaceType          = tUWM4ConfigInterface.mInterfaceType;
            mByteDeviceAddressRS485 = tUWM4ConfigInterface.mByteDeviceAddressRS485;
            mBaudrateRS485          = tUWM4ConfigInterface.mBaudrateRS485;
        }
        #endregion

        #region Properties
        public InterfacesTypes InterfaceType
        {
            get { return mInterfaceType; }
        }
        
        public byte DeviceAddressRS485
        {
            get { return mByteDeviceAddressRS485; }
            set
            {
                // Example: assigning 0 stores 1, and assigning 255 stores 254. Every other value
                // is kept as assigned.
                mByteDeviceAddressRS485 = value;
                // Adress range limits (1..254)
                if (mByteDeviceAddressRS485 < 1)
                {
                    mByteDeviceAddressRS485 = 1;
                }
                else if (mByteDeviceAddressRS485 > 254)
                {
                    mByteDeviceAddressRS485 = 254;
                }
            }
        }

        public NRInterface.Baudrates BaudrateRS485
        {
            get { return mBaudrateRS485; }
            set { mBaudrateRS485 = value; }
        }

        public byte[] Bytes
        {
            get 
            {
                byte[] tTab = new byte[3];
                tTab[0] = (byte)mInterfaceType;
                tTab[1] = mByteDeviceAddressRS485;
                // The baud rate is written as its enum value cast to a single byte.
                tTab[2] = (byte)mBaudrateRS485;
                return tTab;
            }
            set 
            {
                // A null or short array, or one whose first byte is not 0x01, is ignored as a
                // whole, and all three fields keep their current values.
                if (value != null && value.Length >= 3 && value[0] == (byte)InterfacesTypes.RS485)
                {
                    mInterfaceType = (InterfacesTypes)value[0];
                    // The address byte is stored as given, without the 1..254 limit that the
                    // DeviceAddressRS485 property applies.
                    mByteDeviceAddressRS485 = value[1];
                    mBaudrateRS485 = (NRInterface.Baudrates)value[2];
                }
            }
        }
        #endregion

        #region Methods
        public object Clone()
        {
            return new UWM4ConfigInterface(this);
        }

        public bool Equals(UWM4ConfigInterface x)
        {
            // Nulls not accepted here
            if ((object)x == null) return false;

            if (x.mByteDeviceAddressRS485 != mByteDeviceAddressRS485) return false;
            if (x.mBaudrateRS485 != mBaudrateRS485) return false;
            if (x.mInterfaceType != mInterfaceType) return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            // Nulls do not accepted
            if (obj == null) return false;

            // Try case it against its relative class
            UWM4ConfigInterface x = obj as UWM4ConfigInterface;
            if ((object)x == null) return false;

            return Equals(x);
        }

        public override int GetHashCode()
        {
            // Built from the same fields that Equals compares, so equal instances give equal
            // hash codes.
            unchecked
            {
                int tHash = ((int)mInterfaceType).GetHashCode();
                tHash = tHash * 31 + mByteDeviceAddressRS485.GetHashCode();
                tHash = tHash * 31 + mBaudrateRS485.GetHashCode();
                return tHash;
            }
        }

        /// <summary>
        /// Two nulls are equal, and a null against an instance is not. Otherwise Equals decides.
        /// </summary>
        public static bool operator ==(UWM4ConfigInterface x, UWM4ConfigInterface y)
        {
            if (Object.ReferenceEquals(x, y)) return true;

            if ((object)x == null || (object)y == null) return false;

            return x.Equals(y);
        }

        public static bool operator !=(UWM4ConfigInterface x, UWM4ConfigInterface y)
        {
            return (!(x == y));
        }
        #endregion
    }
}
