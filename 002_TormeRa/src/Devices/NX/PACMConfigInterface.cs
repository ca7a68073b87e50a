/*
 * Keeps one interface setting, made of an interface type fixed to RS232, a device address and a
 * baud rate, and converts it to and from a three-byte array. The DeviceAddressRS232 setter keeps
 * the address within 1 to 254, while the Bytes setter and the byte-array constructor load raw
 * bytes. Clone goes through the copy constructor. Equals, GetHashCode and the == and != operators
 * all compare the same three fields.
 */
using System;
using TormeRa.Interfaces;

namespace TormeRa.Devices.NX
{
  public class PACMConfigInterface : ICloneable
  {
    public enum InterfacesTypes
    {
      RS232 = 1
    }

    /// <summary>
    /// InterfacesTypes has only RS232, and Bytes is the only member that assigns this field after
    /// construction.
    /// </summary>
    private InterfacesTypes mInterfaceType = InterfacesTypes.RS232;
    private byte mByteDeviceAddressRS232 = 1;
    private CommunicationInterfaceConfigSerial.Baudrates mBaudrateRS232 = CommunicationInterfaceConfigSerial.Baudrates.BPS_9600;

    public byte DeviceAddressRS232
    {
      get
      {
        return mByteDeviceAddressRS232;
      }
      set
      {
        mByteDeviceAddressRS232 = value;
        // The value is kept within 1..254, so 0 becomes 1 and 255 becomes 254; since the field is
        // a byte, these are the only two values changed.
        if ( mByteDeviceAddressRS232 < 1 )
        {
          mByteDeviceAddressRS232 = 1;
        }
        else if ( mByteDeviceAddressRS232 > 254 )
        {
          mByteDeviceAddressRS232 = 254;
        }
      }
    }

    public CommunicationInterfaceConfigSerial.Baudrates BaudrateRS232
    {
      get
      {
        return mBaudrateRS232;
      }
      set
      {
        mBaudrateRS232 = value;
      }
    }

    public InterfacesTypes InterfaceType
    {
      get
      {
        return mInterfaceType;
      }
    }

    public byte[] Bytes
    {
      get
      {
        // The layout is [interface type, address, baud rate], each cast to one byte, so a baud
        // enum value above 255 would lose its high bits here.
        byte[] bytes = new byte[ 3 ];
        bytes[0] = (byte)mInterfaceType;
        bytes[1] = mByteDeviceAddressRS232;
        bytes[2] = (byte)mBaudrateRS232;
        return bytes;
      }
      set
      {
        // A null array or one shorter than three bytes is ignored and keeps the current settings;
        // bytes past index 2 are not read.
        if ( value == null || value.Length < 3 )
        {
          return;
        }
        // A first byte other than 1 (RS232) also leaves every field unchanged. The address byte is
        // stored as read, without the 1..254 limit applied by DeviceAddressRS232.
        if ( value[0] == (byte)InterfacesTypes.RS232 )
        {
          mInterfaceType = (InterfacesTypes)value[0];
          mByteDeviceAddressRS232 = value[1];
          mBaudrateRS232 = (CommunicationInterfaceConfigSerial.Baudrates)value[2];
        }
      }
    }

    public PACMConfigInterface()
    {
    }

    public PACMConfigInterface(byte[] tByteTab)
    {
      Bytes = tByteTab;
    }

    public PACMConfigInterface(PACMConfigInterface tPACMConfigInterface)
    {
      mInterfaceType = tPACMConfigInterface.mInterfaceType;
      mByteDeviceAddressRS232 = tPACMConfigInterface.mByteDeviceAddressRS232;
      mBaudrateRS232 = tPACMConfigInterface.mBaudrateRS232;
    }

    public object Clone()
    {
      return new PACMConfigInterface( this );
    }

    public bool Equals(PACMConfigInterface x)
    {
      if ( (object)x == null )
      {
        return false;
      }
      if (
        x.mByteDeviceAddressRS232 != mByteDeviceAddressRS232 ||
        x.mBaudrateRS232 != mBaudrateRS232 ||
        x.mInterfaceType != mInterfaceType )
      {
        return false;
      }
      return true;
    }

    public override bool Equals(object obj)
    {
      if ( obj == null )
      {
        return false;
      }
      PACMConfigInterface x = obj as PACMConfigInterface;
      if ( (object)x == null )
      {
        return false;
      }
      return Equals( x );
    }

    /// <summary>
    /// Built from the fields that Equals compares.
    /// </summary>
    public override int GetHashCode()
    {
      // For example, type 1 with address 5 gives 0x10000 ^ 0x500 = 0x10500 from the first two
      // terms, which is then XORed with the baud value.
      return ((int)mInterfaceType << 16) ^ (mByteDeviceAddressRS232 << 8) ^ (int)mBaudrateRS232;
    }

    public static bool operator ==(PACMConfigInterface x, PACMConfigInterface y)
    {
      // A reference match also covers both operands being null, so null == null is true, while a
      // single null operand gives false.
      if ( System.Object.ReferenceEquals( x, y ) )
      {
        return true;
      }
      if ( (object)x == null || (object)y == null )
      {
        return false;
      }
      return x.Equals( y );
    }

    public static bool operator !=(PACMConfigInterface x, PACMConfigInterface y)
    {
      return !( x == y );
    }
  }
}
