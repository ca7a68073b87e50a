/*
 * Holds five settings (an inform flag byte, a buzzer volume capped at 15, a signal period and two
 * byte-sized times) and exposes them as properties tagged for a property grid. The copy
 * constructor copies the values for Clone. Equals, GetHashCode and the == operator all compare the
 * same five fields. WriteXml stores each field as an attribute and ReadXml parses it back, and
 * XmlSerializer drives both through IXmlSerializable. SerializeToXmlString and
 * DeserializeFromXmlString wrap that serializer around a UTF-16 string.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using ObrivioUtilities;

namespace TormeRa.Devices.MIWI
{
	/// <summary>
	/// Cloning goes through the copy constructor, so a clone carries the same five field values.
	/// Equality and the hash are built from those same fields, which keeps equal objects hashing
	/// alike.
	/// </summary>
	public class DlockMConfigAll : IXmlSerializable,
		ICloneable	
	{
		#region Private Members
		
		#region Buzzer Volume Private Fields
		public const byte BUZZER_VOLUME_MIN = 0;
		public const byte BUZZER_VOLUME_MAX = 15;
		
		/// <summary>
		/// Defaults to LED | CYCLIC, that is 0x10 | 0x20 = 0x30, so both InformBy properties read
		/// true on a new object.
		/// </summary>
		protected byte mByteInformFlags = (byte) ((byte) InformFlags.LED | (byte) InformFlags.CYCLIC);
		/// <summary>
		/// Starts at BUZZER_VOLUME_MAX, the highest value the BuzzerVolume setter keeps.
		/// </summary>
		protected byte mByteBuzzerVolume = 15;
		protected Int32 mIntSignalPeriod = 40;		/**< niewiadomo co to (40)*/
		protected byte mByteTimeOpenDoor = 32;		/**< czas w jakim klient powinien zamknąć drzwi (32)*/
		protected byte mByteTimeToDoorNotClosedAlarm = 80;	/**< czas, po którym brak zamknięcia drzwi powoduje pojawienie się blinkagu */
		#endregion
		
		#endregion

		#region Constructors
		public DlockMConfigAll()
		{
		}
		
		/// <summary>
		/// Copies all five fields one by one, and Clone relies on this. A new field must be added
		/// here as well as to Equals, GetHashCode, ReadXml and WriteXml.
		/// </summary>
		public DlockMConfigAll(DlockMConfigAll tDlockMConfigAll)
		{
			mByteInformFlags = tDlockMConfigAll.mByteInformFlags;
			mByteBuzzerVolume = tDlockMConfigAll.mByteBuzzerVolume;
			mIntSignalPeriod = tDlockMConfigAll.mIntSignalPeriod;
			mByteTimeOpenDoor = tDlockMConfigAll.mByteTimeOpenDoor;
			mByteTimeToDoorNotClosedAlarm = tDlockMConfigAll.mByteTimeToDoorNotClosedAlarm;
		}
		#endregion

		#region Public Members
		
		#region Public Enumerations
		
		/// <summary>
		/// The members use only bits 4 and 5 of the flag byte. The InformBy setters change just
		/// their own bit, so other bits set through Flags or ReadXml survive.
		/// </summary>
		[FlagsAttribute()]
		public enum InformFlags
		{
			[StringValueAttribute("None")]
			NONE = 0x00,
			[StringValueAttribute("LED")]
			LED = 0x10,
			[StringValueAttribute("Cyclic")]
			CYCLIC = 0x20
		}
		#endregion
		#region Properties
		#region Inform Flags Methods
		[Category("Behavior"), ReadOnly(true), Description("Inform user with LED diodes."), Browsable(true)]
		public bool InformByLED
		{
			get
			{
				if ((mByteInformFlags & (byte)InformFlags.LED) != 0)
					return true;
				else
					return false;
			}
			set
			{
				// Works on the enum view of the byte and casts back, touching only the LED bit:
				// with flags 0x30, setting false gives 0x30 & ~0x10 = 0x20.
				InformFlags	tEnum = (InformFlags)mByteInformFlags;
				
				if (value == true)
					tEnum |= InformFlags.LED;
				else
					tEnum &= ~(InformFlags.LED);

				mByteInformFlags = (byte)tEnum;
			}
		}
		[Category("Behavior"), ReadOnly(true), Description("Enables cyclic communicates."), Browsable(true)]
		public bool InformByCyclic
		{
			get
			{
				if ((mByteInformFlags & (byte)InformFlags.CYCLIC) != 0)
					return true;
				else
					return false;
			}
			set
			{
				InformFlags	tEnum = (InformFlags)mByteInformFlags;
				
				if (value == true)
					tEnum |= InformFlags.CYCLIC;
				else
					tEnum &= ~(InformFlags.CYCLIC);
				
				mByteInformFlags = (byte)tEnum;
			}
		}
		/// <summary>
		/// Hidden from the property grid; gives raw access to the whole byte, including bits the
		/// two boolean properties do not cover.
		/// </summary>
		[Browsable(false)]
		public byte Flags
		{
			get{ return mByteInformFlags; }
			set{ mByteInformFlags = value; }
		}
		#endregion
		#region Buzzer Volume Methods
		[Category("Behavior"), ReadOnly(true), Description("Buzzer volume."), Browsable(true)]
		public byte BuzzerVolume
		{
			get{ return mByteBuzzerVolume; }
			set{ 
				// Stores the value first and then clamps it to BUZZER_VOLUME_MAX, so 20 ends up as
				// 15 rather than throwing.
				mByteBuzzerVolume = value;
				if (mByteBuzzerVolume > BUZZER_VOLUME_MAX)
					mByteBuzzerVolume = BUZZER_VOLUME_MAX;
				else if (mByteBuzzerVolume < BUZZER_VOLUME_MIN)
					mByteBuzzerVolume = BUZZER_VOLUME_MIN;
			}
		}
		#endregion
		[Category("Behavior"), ReadOnly(true), Description("Cyclic communicates signal period."), Browsable(true)]
		public Int32 SignalPeriod
		{
			get{ return mIntSignalPeriod; }
			set{ mIntSignalPeriod = value; }
		}
		[Category("Behavior"), ReadOnly(true), Description("Open door time."), Browsable(true)]
		public byte TimeOpenDoor
		{
			get{ return mByteTimeOpenDoor; }
			set{ mByteTimeOpenDoor = value; }
		}
		[Category("Behavior"), ReadOnly(true), Description("Time for user to close door."), Browsable(true)]
		public byte TimeToDoorNotClosedAlarm
		{
			get{ return mByteTimeToDoorNotClosedAlarm; }
			set{ mByteTimeToDoorNotClosedAlarm = value; }
		}
		#endregion
		#region Public Methods
		public byte[] Bytes
		{
			get
			{
				MemoryStream	tMemoryStream = new MemoryStream();
				byte[]			tByteTable;
				
				tByteTable = tMemoryStream.ToArray();
				return tByteTable;
			}
			set
			{
			}
		}
		
		public UInt16 ConfigCRC
		{
			get
			{
				byte[]	tByteTable = Bytes;
				return Utilities.CalcCRC( tByteTable );
			}
		}
		#endregion
		#region Clone/GetHashCode/Equals
		public object Clone()
		{
			return new DlockMConfigAll( this );	
		}
		
		/// <summary>
		/// Rejects null and objects of other types, then defers to the typed overload, which
		/// compares field by field.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			DlockMConfigAll	tDlockMConfigAll = obj as DlockMConfigAll;

			if ((object)tDlockMConfigAll == null)
				return false;

			return Equals(tDlockMConfigAll);
		}

		public bool Equals(DlockMConfigAll tDlockMConfigAll)
		{
			if ((object)tDlockMConfigAll == null)
				return false;

			if (tDlockMConfigAll.mByteInformFlags != mByteInformFlags)
				return false;

			if (tDlockMConfigAll.mByteBuzzerVolume != mByteBuzzerVolume)
				return false;

			if (tDlockMConfigAll.mIntSignalPeriod != mIntSignalPeriod)
				return false;

			if (tDlockMConfigAll.mByteTimeOpenDoor != mByteTimeOpenDoor)
				return false;

			if (tDlockMConfigAll.mByteTimeToDoorNotClosedAlarm != mByteTimeToDoorNotClosedAlarm)
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			// Puts the four byte fields in separate byte lanes (flags in bits 24-31, volume 16-23,
			// open-door time 8-15, alarm time 0-7) and XORs in the whole signal period. With
			// defaults: 0x30000000 ^ 0x000F0000 ^ 0x2000 ^ 0x50 = 0x300F2050, then ^ 40 gives
			// 0x300F2078.
			return (mByteInformFlags << 24) ^ (mByteBuzzerVolume << 16) ^ (mByteTimeOpenDoor << 8) ^ mByteTimeToDoorNotClosedAlarm ^ mIntSignalPeriod;
		}
		
		public static bool operator == (DlockMConfigAll x, DlockMConfigAll y)
		{
			// The reference check covers the same instance and two nulls. Casting to object in the
			// next check compares references and keeps this operator from calling itself.
			if (Object.ReferenceEquals(x, y))
				return true;
			
			if (((object)x == null) || ((object)y == null))
				return false;
			
			return x.Equals(y);
		}
		
		public static bool operator != (DlockMConfigAll x, DlockMConfigAll y)
		{
			return !(x == y);
		}

		
		#endregion
		
		#region IXmlSerializable members
		
		/// <summary>
		/// Returning null is the usual IXmlSerializable answer; XmlSerializer then works from
		/// ReadXml and WriteXml alone.
		/// </summary>
		public virtual System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}
		
		/// <summary>
		/// The values are read from attributes of the wrapper element. The null format provider
		/// makes parsing use the current culture, and any value outside the field's type range
		/// throws.
		/// </summary>
		public virtual void ReadXml( XmlReader reader )
		{
			// Positions the reader on the element so GetAttribute reads its attributes. A missing
			// attribute comes back as null, and byte.Parse then throws ArgumentNullException.
			reader.MoveToContent();
			mByteInformFlags 			= byte.Parse( reader.GetAttribute( "InformFlags" ), null );
			mByteBuzzerVolume			= byte.Parse( reader.GetAttribute( "BuzzerVolume" ), null );
			mIntSignalPeriod			= Int32.Parse( reader.GetAttribute( "SignalPeriod" ), null );
			mByteTimeOpenDoor			= byte.Parse( reader.GetAttribute( "TimeOpenDoor" ), null );
			mByteTimeToDoorNotClosedAlarm	= byte.Parse( reader.GetAttribute( "TimeToDoorNotClosedAlarm" ), null );
			// Moves past the whole element, children included, so the caller's reader continues at
			// the next node.
			reader.Skip();
		}
		
		/// <summary>
		/// Writes attributes only; XmlSerializer writes the surrounding element. The five attribute
		/// names must match the ones ReadXml looks up.
		/// </summary>
		public virtual void WriteXml( XmlWriter writer )
		{
			writer.WriteAttributeString( "InformFlags", 			mByteInformFlags.ToString() );
			writer.WriteAttributeString( "BuzzerVolume", 			mByteBuzzerVolume.ToString() );
			writer.WriteAttributeString( "SignalPeriod", 			mIntSignalPeriod.ToString() );
			writer.WriteAttributeString( "TimeOpenDoor", 			mByteTimeOpenDoor.ToString() );
			writer.WriteAttributeString( "TimeToDoorNotClosedAlarm", 	mByteTimeToDoorNotClosedAlarm.ToString() );
		}
		
		public virtual string SerializeToXmlString()
		{
			try
			{
				// Serializes into a UTF-16 stream and decodes those bytes with UnicodeEncoding.
				// Any exception on the way yields null, so callers must check for null.
				MemoryStream tMemoryStream = new MemoryStream();
				
				XmlTextWriter tXmlTextWriter = 
					new XmlTextWriter( tMemoryStream, System.Text.Encoding.Unicode );

				XmlSerializer tSerializer = new XmlSerializer( typeof( DlockMConfigAll ) );
				tSerializer.Serialize( tXmlTextWriter, this );
				
				tMemoryStream = (MemoryStream)tXmlTextWriter.BaseStream;
				string tStr = (new System.Text.UnicodeEncoding()).GetString( tMemoryStream.ToArray() );

				return tStr;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Reverses SerializeToXmlString by encoding the string as UTF-16 and reading it through
		/// XmlSerializer, which calls ReadXml. Exceptions are not caught here, and the caller must
		/// cast the result to DlockMConfigAll.
		/// </summary>
		public static object DeserializeFromXmlString( string xmlString )
		{
			XmlSerializer tSerializer = new XmlSerializer( typeof( DlockMConfigAll ) );

			byte[]			tByteTable = 
				(new System.Text.UnicodeEncoding()).GetBytes( xmlString );
			MemoryStream	tMemoryStream = 
				new MemoryStream( tByteTable );

			return tSerializer.Deserialize( new StreamReader( tMemoryStream, System.Text.Encoding.Unicode ) );	
		}
		#endregion
		#endregion
	}
}
