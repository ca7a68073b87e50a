/*
 * Holds the host interface settings of an NX device, where RS232 is the only type, and converts
 * them to and from a three-byte record of interface type, device address and baud rate.
 */
using System;
using TormeRa.Devices.CAN;

namespace TormeRa.Devices.NX
{
	public class PACPConfigInterface : ICloneable
	{
		public enum InterfacesTypes
		{
			RS232 = 0x01
		}

		/// <summary>
		/// InterfaceType has no setter, so this field changes only through the Bytes setter, which
		/// accepts RS232 alone.
		/// </summary>
		private InterfacesTypes mInterfaceType = InterfacesTypes.RS232;
		private byte mByteDeviceAddressRS232 = 0x01;
		private Interfaces.CommunicationInterfaceConfigSerial.Baudrates mBaudrateRS232 = Interfaces.CommunicationInterfaceConfigSerial.Baudrates.BPS_9600;

		public PACPConfigInterface()
		{
		}
		public PACPConfigInterface(Byte[] tByteTab)
		{
			Bytes = tByteTab;
		}
		public PACPConfigInterface(PACPConfigInterface tPACPConfigInterface)
		{
			this.mInterfaceType = tPACPConfigInterface.mInterfaceType;
			this.mByteDeviceAddressRS232 = tPACPConfigInterface.mByteDeviceAddressRS232;
			this.mBaudrateRS232 = tPACPConfigInterface.mBaudrateRS232;
		}
		public InterfacesTypes InterfaceType
		{
			get { return mInterfaceType; }
		}
		/// <summary>
		/// Clamps the address to 1..254: 0 becomes 1 and 255 becomes 254. The Bytes setter stores
		/// the address byte without this clamp.
		/// </summary>
		public Byte DeviceAddressRS232
		{
			get { return mByteDeviceAddressRS232; }
			set
			{
				mByteDeviceAddressRS232 = value;
				if (mByteDeviceAddressRS232 < 1)
					mByteDeviceAddressRS232 = 1;
				else if (mByteDeviceAddressRS232 > 254)
					mByteDeviceAddressRS232 = 254;
			}
		}
		public Interfaces.CommunicationInterfaceConfigSerial.Baudrates BaudrateRS232
		{
			get { return mBaudrateRS232; }
			set { mBaudrateRS232 = value; }
		}
		public Byte[] Bytes
		{
			get
			{
				Byte[] tByteTab = new Byte[3];
				tByteTab[0] = (Byte)mInterfaceType;
				tByteTab[1] = mByteDeviceAddressRS232;
				tByteTab[2] = (Byte)mBaudrateRS232;
				return tByteTab;
			}
			set
			{
				if (value == null)
					return;
				if (value.Length < 3)
					return;
				// A record whose first byte is not RS232 (0x01) is rejected whole and leaves all
				// three fields unchanged, as are null arrays and arrays shorter than three bytes.
				if (value[0] != (Byte)InterfacesTypes.RS232)
					return;
				mInterfaceType = InterfacesTypes.RS232;
				mByteDeviceAddressRS232 = value[1];
				// The baud-rate byte is cast to Baudrates unchecked, and the getter casts it back
				// to a single byte.
				mBaudrateRS232 = (Interfaces.CommunicationInterfaceConfigSerial.Baudrates)value[2];
			}
		}
		public object Clone()
		{
			return new PACPConfigInterface(this);
		}

		public bool Equals(PACPConfigInterface x)
		{
			if ((object)x == null)
				return false;
			if (x.mByteDeviceAddressRS232 != this.mByteDeviceAddressRS232)
				return false;
			if (x.mBaudrateRS232 != this.mBaudrateRS232)
				return false;
			if (x.mInterfaceType != this.mInterfaceType)
				return false;
			return true;
		}
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			PACPConfigInterface objAsSocketSettings = obj as PACPConfigInterface;
			if (objAsSocketSettings == null) return false;
			else return Equals(objAsSocketSettings);
		}
		public override int GetHashCode()
		{
			// Places the type from bit 16 up and the address in bits 8 to 15, then XORs in the
			// baud-rate hash. For example, RS232 at address 1 gives 0x10100 before the baud-rate
			// term.
			return ((int)mInterfaceType << 16) ^ (mByteDeviceAddressRS232 << 8) ^ mBaudrateRS232.GetHashCode();
		}
		public static bool operator ==(PACPConfigInterface x, PACPConfigInterface y)
		{
			if (Object.ReferenceEquals(x, y))
			{
				return true;
			}
			if (((object)x == null) || ((object)y == null))
			{
				return false;
			}
			return x.Equals(y);
		}
		public static bool operator !=(PACPConfigInterface x, PACPConfigInterface y)
		{
			return !(x == y);
		}
	}
}
