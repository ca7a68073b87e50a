using System;
using TormeRaInterfaces = TormeRa.Interfaces;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Object holding all sConfig Interface
    /// </summary>
    public class MWD7ConfigInterface : ICloneable
    {
        /// <summary>
        /// The wiegand length minimum
        /// </summary>
        public const int WIEGAND_LENGTH_MIN = 26;
        /// <summary>
        /// The wiegand length maximum
        /// </summary>
        public const int WIEGAND_LENGTH_MAX = 48;

        /// <summary>
        /// Enum representing all interfaces types
        /// </summary>
        public enum InterfacesTypes
        {
            /// <summary>
            /// RS-232
            /// </summary>
            RS232 = 0,
            /// <summary>
            /// RS-485
            /// </summary>
            RS485 = 1,
            /// <summary>
            /// One-wire
            /// </summary>
            ONE_WIRE = 2,
            /// <summary>
            /// Wiegand
            /// </summary>
            WIEGAND = 3
        };

        /// <summary>
        /// Selector sent with GetInterfaceConfig
        /// </summary>
        public enum GetTypes
        {
            /// <summary>
            /// All interfaces settings
            /// </summary>
            GET_ALL = 0xFF
        };

        #region Attributes

        /// <summary>
        /// Represent device family (1-wire)
        /// </summary>
        private byte mByteDeviceFamilyOneWire;
        /// <summary>
        /// Represent device address (RS232)
        /// </summary>
        private byte mByteDeviceAddressRS232 = 0x01;
        /// <summary>
        /// Represent device baudrate (RS232)
        /// </summary>
        private TormeRaInterfaces.CommunicationInterfaceConfigSerial.Baudrates mBaudrateRS232 = TormeRaInterfaces.CommunicationInterfaceConfigSerial.Baudrates.BPS_9600;
        /// <summary>
        /// Represent device address (RS485)
        /// </summary>
        private byte mByteDeviceAddressRS485 = 0x01;
        /// <summary>
        /// Represent device baudrate (RS485)
        /// </summary>
        private TormeRaInterfaces.CommunicationInterfaceConfigSerial.Baudrates mBaudrateRS485 = TormeRaInterfaces.CommunicationInterfaceConfigSerial.Baudrates.BPS_9600;
        /// <summary>
        /// Represent device address (1-wire)
        /// </summary>
        private byte mByteDeviceAddressOneWire = 0x25;
        /// <summary>
        /// Represent wiegand byte number
        /// </summary>
        private int mIntWiegandLength = 26;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigInterface"/> class.
        /// </summary>
        public MWD7ConfigInterface()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigInterface"/> class.
        /// </summary>
        /// <param name="tByteTab">Bytes</param>
        public MWD7ConfigInterface(byte[] tByteTab)
        {
            // Routes through the Bytes setter, so a null, short or unmarked array leaves every
            // field at its declared default rather than throwing.
            Bytes = tByteTab;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigInterface"/> class.
        /// </summary>
        /// <param name="tMWD7ConfigInterface">Original object</param>
        public MWD7ConfigInterface(MWD7ConfigInterface tMWD7ConfigInterface)
            : this()
        {
            // Copies every field straight across, bypassing the clamping setters, so the copy
            // matches the source exactly even if the source holds an out-of-range value.
            mByteDeviceAddressRS232 = tMWD7ConfigInterface.mByteDeviceAddressRS232;
            mBaudrateRS232 = tMWD7ConfigInterface.mBaudrateRS232;
            mByteDeviceAddressRS485 = tMWD7ConfigInterface.mByteDeviceAddressRS485;
            mBaudrateRS485 = tMWD7ConfigInterface.mBaudrateRS485;
            mByteDeviceAddressOneWire = tMWD7ConfigInterface.mByteDeviceAddressOneWire;
            mByteDeviceFamilyOneWire = tMWD7ConfigInterface.mByteDeviceFamilyOneWire;
            mIntWiegandLength = tMWD7ConfigInterface.mIntWiegandLength;
        }

        #endregion

        #region Properties (public)

        /// <summary>
        /// Gets or sets the device address for RS232.
        /// </summary>
        /// <value>
        /// The device address for RS232.
        /// </value>
        public byte DeviceAddressRS232
        {
            set
            {
                mByteDeviceAddressRS232 = value;
                // A byte can never be below zero, so this only catches 0 and turns it into 1; the
                // usable address range is 1 to 254.
                if (mByteDeviceAddressRS232 < (byte)1)
                {
                    mByteDeviceAddressRS232 = 1;
                    return;
                }
                // Only 255 reaches this branch and is stored as 254, so 0 and 255 can never be set
                // through this property.
                if (mByteDeviceAddressRS232 > (byte)254)
                {
                    mByteDeviceAddressRS232 = 254;
                    return;
                }
            }
            get { return mByteDeviceAddressRS232; }
        }

        /// <summary>
        /// Gets or sets the device baudrate for RS232.
        /// </summary>
        /// <value>
        /// The device baudrate for RS232.
        /// </value>
        public TormeRaInterfaces.CommunicationInterfaceConfigSerial.Baudrates BaudrateRS232
        {
            set { mBaudrateRS232 = value; }
            get { return mBaudrateRS232; }
        }


        /// <summary>
        /// Gets or sets the device address for RS485.
        /// </summary>
        /// <value>
        /// The device address for RS485.
        /// </value>
        public byte DeviceAddressRS485
        {
            set
            {
                mByteDeviceAddressRS485 = value;
                // Same clamp as RS232: 0 becomes 1 and 255 becomes 254, so the address always
                // stays within 1 to 254 when set here.
                if (mByteDeviceAddressRS485 < (byte)1)
                {
                    mByteDeviceAddressRS485 = 1;
                    return;
                }
                if (mByteDeviceAddressRS485 > (byte)254)
                {
                    mByteDeviceAddressRS485 = 254;
                    return;
                }
            }
            get { return mByteDeviceAddressRS485; }
        }

        /// <summary>
        /// Gets or sets the device baudrate for RS485.
        /// </summary>
        /// <value>
        /// The device baudrate for RS485.
        /// </value>
        public TormeRaInterfaces.CommunicationInterfaceConfigSerial.Baudrates BaudrateRS485
        {
            set { mBaudrateRS485 = value; }
            get { return mBaudrateRS485; }
        }


        /// <summary>
        /// Gets or sets the device address for 1-wire.
        /// </summary>
        /// <value>
        /// The device address for 1-wire.
        /// </value>
        public byte DeviceAddressOneWire
        {
            // Unlike the serial addresses, the 1-wire address is stored unclamped, so any byte
            // value including 0 and 255 is kept.
            set { mByteDeviceAddressOneWire = value; }
            get { return mByteDeviceAddressOneWire; }
        }

        /// <summary>
        /// Gets or sets the device family for 1-wire.
        /// </summary>
        /// <value>
        /// The device family for 1-wire.
        /// </value>
        public byte DeviceFamilyOneWire
        {
            set { mByteDeviceFamilyOneWire = value; }
            get { return mByteDeviceFamilyOneWire; }
        }

        /// <summary>
        /// Gets or sets the Wiegand output length.
        /// </summary>
        /// <value>
        /// The Wiegand output length.
        /// </value>
        public int WiegandLength
        {
            set
            {
                mIntWiegandLength = value;
                // Clamps to 26..48, so a request of 20 stores 26 and a request of 64 stores 48;
                // the stored value always fits in one byte for the Bytes getter.
                if (mIntWiegandLength < WIEGAND_LENGTH_MIN)
                {
                    mIntWiegandLength = WIEGAND_LENGTH_MIN;
                    return;
                }
                if (mIntWiegandLength > WIEGAND_LENGTH_MAX)
                {
                    mIntWiegandLength = WIEGAND_LENGTH_MAX;
                    return;
                }
            }
            get { return mIntWiegandLength; }
        }


        /// <summary>
        /// Gets or sets the bytes content.
        /// </summary>
        /// <value>
        /// The bytes content.
        /// </value>
        public byte[] Bytes
        {
            set
            {
                // The block is exactly 9 bytes; anything shorter is ignored silently and leaves
                // the current values untouched, with no error reported.
                if ((value == null) || (value.Length < 9)) return;
                // Byte 0 must be the 0xFF marker that the getter writes; without it the whole
                // block is ignored, so a buffer that is not an interface block cannot overwrite
                // the fields.
                if (value[0] != 0xFF) return;
                // The addresses are stored raw here, bypassing the 1..254 clamp of the public
                // setters, so 0 or 255 read from the device survives a round trip.
                mByteDeviceAddressRS232 = value[1];
                // The baud rate byte is cast without a range check, so an unknown code becomes an
                // enum value with no named member.
                mBaudrateRS232 = (TormeRaInterfaces.CommunicationInterfaceConfigSerial.Baudrates)value[2];
                mByteDeviceAddressRS485 = value[3];
                mBaudrateRS485 = (TormeRaInterfaces.CommunicationInterfaceConfigSerial.Baudrates)value[4];
                mByteDeviceAddressOneWire = value[5];
                mByteDeviceFamilyOneWire = value[6];
                // Goes through the property so the Wiegand length is clamped to 26..48; a device
                // byte of 0 reads back as 26.
                WiegandLength = value[7];
            }
            get
            {
                // Layout: [0]=0xFF marker, [1..2] RS232 address and baud, [3..4] RS485 address and
                // baud, [5] 1-wire address, [6] 1-wire family, [7] Wiegand length, [8] always
                // 0x00.
                byte[] tByteTabReturn = new byte[9];
                tByteTabReturn[0] = 0xFF;
                tByteTabReturn[1] = mByteDeviceAddressRS232;
                tByteTabReturn[2] = (byte)mBaudrateRS232;
                tByteTabReturn[3] = mByteDeviceAddressRS485;
                tByteTabReturn[4] = (byte)mBaudrateRS485;
                tByteTabReturn[5] = mByteDeviceAddressOneWire;
                tByteTabReturn[6] = mByteDeviceFamilyOneWire;
                tByteTabReturn[7] = (byte)mIntWiegandLength;
                tByteTabReturn[8] = 0x00;
                return tByteTabReturn;
            }
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Clones the current object.
        /// </summary>
        /// <returns>
        /// Cloned object.
        /// </returns>
        public object Clone()
        {
            // Uses the copy constructor, so the clone shares no state with this instance; every
            // field is a value type.
            return new MWD7ConfigInterface(this);
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="x">Object to be compared.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public bool Equals(MWD7ConfigInterface x)
        {
            // All seven fields take part; two objects parsed from identical device bytes compare
            // equal.
            if ((object)x == null) return false;
            if (x.mByteDeviceAddressRS232 != mByteDeviceAddressRS232) return false;
            if (x.mBaudrateRS232 != mBaudrateRS232) return false;
            if (x.mByteDeviceAddressRS485 != mByteDeviceAddressRS485) return false;
            if (x.mBaudrateRS485 != mBaudrateRS485) return false;
            if (x.mByteDeviceAddressOneWire != mByteDeviceAddressOneWire) return false;
            if (x.mByteDeviceFamilyOneWire != mByteDeviceFamilyOneWire) return false;
            if (x.mIntWiegandLength != mIntWiegandLength) return false;
            return true;
        }

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="obj">Object to be compared.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            MWD7ConfigInterface tMWD7ConfigInterface = obj as MWD7ConfigInterface;
            if ((object)tMWD7ConfigInterface == null) return false;
            return Equals(tMWD7ConfigInterface);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Built from the fields that Equals compares.
            unchecked
            {
                int tIntHash = mByteDeviceAddressRS232;
                tIntHash = tIntHash * 31 + (int)mBaudrateRS232;
                tIntHash = tIntHash * 31 + mByteDeviceAddressRS485;
                tIntHash = tIntHash * 31 + (int)mBaudrateRS485;
                tIntHash = tIntHash * 31 + mByteDeviceAddressOneWire;
                tIntHash = tIntHash * 31 + mByteDeviceFamilyOneWire;
                tIntHash = tIntHash * 31 + mIntWiegandLength;
                return tIntHash;
            }
        }

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="x">First object.</param>
        /// <param name="y">Second object.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public static bool operator ==(MWD7ConfigInterface x, MWD7ConfigInterface y)
        {
            // The reference check first makes two nulls equal; the casts to object in the next
            // check keep == from calling itself recursively.
            if (Object.ReferenceEquals(x, y)) return true;
            if (((object)x == null) || ((object)y == null)) return false;
            return x.Equals(y);
        }

        /// <summary>
        /// Not equal to overload.
        /// </summary>
        /// <param name="x">First object.</param>
        /// <param name="y">Second object.</param>
        /// <returns>
        /// True if not equal
        /// </returns>
        public static bool operator !=(MWD7ConfigInterface x, MWD7ConfigInterface y)
        {
            return !(x == y);
        }

        #endregion
    }
}
