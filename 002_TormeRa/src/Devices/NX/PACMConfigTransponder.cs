/*
 * Keeps a transponder setting, a card type and a gain, and converts it to and from a two-byte
 * array laid out as [type, gain]. The Gain setter caps values at GAIN_MAX, while the Bytes setter
 * and the byte-array constructor store raw bytes. Clone goes through the copy constructor, and
 * Equals, GetHashCode and the operators compare the same two fields.
 */
using System;
using TormeRa.Interfaces;

namespace TormeRa.Devices.NX
{
  public class PACMConfigTransponder : ICloneable
  {
    public enum TranspondersTypes
    {
      S50 = 0x50,
      S70 = 0x70,
      ULTRA_LIGHT = 0x10,
      DES_FIRE = 0xDF
    }

    public const int GAIN_MIN = 0;
    public const int GAIN_MAX = 3;

    private TranspondersTypes mTransponderType = TranspondersTypes.S50;
    private byte mByteGain;

    public TranspondersTypes TransponderType
    {
      get
      {
        return mTransponderType;
      }
      set
      {
        mTransponderType = value;
      }
    }

    public byte Gain
    {
      get
      {
        return mByteGain;
      }
      set
      {
        mByteGain = value;
        // The limits are the literals 0 and 3, the same values as GAIN_MIN and GAIN_MAX, so for
        // example 7 is stored as 3.
        if ( mByteGain < 0 )
        {
          mByteGain = 0;
        }
        else if ( mByteGain > 3 )
        {
          mByteGain = 3;
        }
      }
    }

    public byte[] Bytes
    {
      get
      {
        byte[] bytes = new byte[ 2 ];
        bytes[0] = (byte)mTransponderType;
        bytes[1] = mByteGain;
        return bytes;
      }
      set
      {
        // A null array or one shorter than two bytes is ignored. Otherwise both bytes are stored
        // as read, so a type byte outside TranspondersTypes or a gain above 3 is kept as is.
        if ( value == null || value.Length < 2 )
        {
          return;
        }
        mTransponderType = (TranspondersTypes)value[0];
        mByteGain = value[1];
      }
    }

    public PACMConfigTransponder()
    {
    }

    public PACMConfigTransponder(byte[] tByteTab)
    {
      Bytes = tByteTab;
    }

    public PACMConfigTransponder(PACMConfigTransponder tPACMConfigTransponder)
    {
      mTransponderType = tPACMConfigTransponder.mTransponderType;
      mByteGain = tPACMConfigTransponder.mByteGain;
    }

    public object Clone()
    {
      return new PACMConfigTransponder( this );
    }

    public bool Equals(PACMConfigTransponder x)
    {
      if ( (object)x == null )
      {
        return false;
      }
      if (
        x.mTransponderType != mTransponderType ||
        x.mByteGain != mByteGain )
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
      PACMConfigTransponder x = obj as PACMConfigTransponder;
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
      // For example, S70 (0x70) with gain 2 gives 0x7000 ^ 2 = 0x7002. The gain stays in the low
      // byte and the type in the next one, so different pairs never share a hash.
      return ((int)mTransponderType << 8) ^ mByteGain;
    }

    public static bool operator ==(PACMConfigTransponder x, PACMConfigTransponder y)
    {
      // The reference check comes first and makes two nulls equal; if only one operand is null,
      // they are unequal.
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

    public static bool operator !=(PACMConfigTransponder x, PACMConfigTransponder y)
    {
      return !( x == y );
    }
  }
}
