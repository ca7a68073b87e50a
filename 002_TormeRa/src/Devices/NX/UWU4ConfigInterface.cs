using System;

using ObrivioUtilities;

using TormeRa.Interfaces;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Konfigurace rozhrani cteni cipu
    /// </summary>
    public class UWU4ConfigInterface : ICloneable
    {
        /// <summary>
        /// Typy rozhrani pro ctecku
        /// </summary>
        public enum InterfacesTypes
        {
            /// <summary>
            /// RS485
            /// </summary>
            RS485 = 1
        }

        private InterfacesTypes mInterfaceType = InterfacesTypes.RS485;			//RS485
        private byte mByteDeviceAddressRS485 = 1;							//adresa defaultne 1
        private CommunicationInterfaceConfigSerial.Baudrates mBaudrateRS485 = CommunicationInterfaceConfigSerial.Baudrates.BPS_9600;	//9600bps

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UWU4ConfigInterface()
        {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="tByteTab"></param>
        public UWU4ConfigInterface(byte[] tByteTab)
        {
            // This goes through the Bytes setter, so a null or rejected array leaves the defaults
            // (RS485, address 1, 9600 bps).
            Bytes = tByteTab;
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="tUWU4ConfigInterface">kopie</param>
		public UWU4ConfigInterface(UWU4ConfigInterface tUWU4ConfigInterface)
		{
			mInterfaceType = tUWU4ConfigInterface.mInterfaceType;
			mByteDeviceAddressRS485 = tUWU4ConfigInterface.mByteDeviceAddressRS485;
			mBaudrateRS485 = tUWU4ConfigInterface.mBaudrateRS485;
		}

		/// <summary>
		/// Typ rozhrani pro ctecku
		/// </summary>
		public InterfacesTypes InterfaceType
        {
            get { return mInterfaceType; }
        }

        /// <summary>
        /// RS485: adresa ctecky
        /// </summary>
        public byte DeviceAddressRS485
        {
            set
            {
                mByteDeviceAddressRS485 = value;
                // Addresses are kept within 1..254. For example, 0 is stored as 1 and 255 is
                // stored as 254.
                if (mByteDeviceAddressRS485 < 1)
                    mByteDeviceAddressRS485 = 1;
                else if (mByteDeviceAddressRS485 > 254)
                    mByteDeviceAddressRS485 = 254;
            }
			get
            {
                return mByteDeviceAddressRS485;
            }
        }

        /// <summary>
        /// RS485: rychlost sber. linky
        /// </summary>
        public CommunicationInterfaceConfigSerial.Baudrates BaudrateRS485
        {
            set
            {
                mBaudrateRS485 = value;
            }
			get
            {
                return mBaudrateRS485;
            }
        }

        /// <summary>
        /// hodnota parametru v byte[]
        /// </summary>
        public byte[] Bytes
        {
            set
            {
                if (value != null)
                {
                    if (value.Length >= 3)
                    {
						// Only an interface type byte of RS485 is accepted. Any other type, a null
						// array or one shorter than 3 bytes leaves every field unchanged.
						if (value[0] == (byte)InterfacesTypes.RS485)			//RS485
						{
							mInterfaceType = (InterfacesTypes)value[0];
							// The address is taken as sent and is not clamped to 1..254 as the
							// DeviceAddressRS485 setter does, so a device value of 0 or 255 is
							// kept.
							mByteDeviceAddressRS485 = value[1];
							// The raw byte is cast straight to the enum. A byte with no matching
							// Baudrates member is still stored and is written back unchanged by
							// the getter.
							mBaudrateRS485 = (CommunicationInterfaceConfigSerial.Baudrates)value[2];
						}
                    }
                }
            }
            get
            {
                // The layout is always 3 bytes: [0] interface type, [1] device address, [2] baud
                // rate code. It mirrors the setter, so a round trip keeps all three values.
                byte[] tB = new byte[3];

                tB[0] = (byte)mInterfaceType;
                tB[1] = mByteDeviceAddressRS485;
                tB[2] = (byte)mBaudrateRS485;

                return tB;
            }
        }

        /// <summary>
        /// metoda ICloneable
        /// </summary>
        /// <returns>kopie objektu</returns>
        public object Clone()
        {
            return new UWU4ConfigInterface(this);
        }

        /// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <returns>je stejny</returns>
		public bool Equals(UWU4ConfigInterface x)
		{
			if (x == null)
				return false;

			// Equality compares field values, not references, so two separately built objects with
			// the same settings are equal.
			if (x.mByteDeviceAddressRS485 != mByteDeviceAddressRS485 ||
				x.mBaudrateRS485 != mBaudrateRS485 ||
				x.mInterfaceType != mInterfaceType)
				return false;

			return true;
		}
		
		/// <summary>
		/// equals
		/// </summary>
		/// <param name="obj">objekt</param>
		/// <returns>je stejny</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			UWU4ConfigInterface tUWU4ConfigInterface = obj as UWU4ConfigInterface;

			if (tUWU4ConfigInterface == null)
				return false;
			else
				return Equals(tUWU4ConfigInterface);
		}

		/// <summary>
		/// getHashCode
		/// </summary>
		/// <returns>hashcode</returns>
		public override int GetHashCode()
		{
			// The hash code is built from the same fields that Equals compares.
			return ((int)mInterfaceType << 16) ^ (mByteDeviceAddressRS485 << 8) ^ ((int)mBaudrateRS485).GetHashCode();
		}

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <param name="y">objekt</param>
		/// <returns>rovnost</returns>
		public static bool operator ==(UWU4ConfigInterface x, UWU4ConfigInterface y)
		{
			// This also covers both operands being null, which count as equal. After it, exactly
			// one null gives false.
			if (Object.ReferenceEquals(x, y))
				return true;

			//null
			if ((object)x == null || (object)y == null)
				return false;

			return x.Equals(y);
		}

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <param name="y">objekt</param>
		/// <returns>rozdilnost</returns>
		public static bool operator !=(UWU4ConfigInterface x, UWU4ConfigInterface y)
		{
			return !(x == y);
		}
	}
}
