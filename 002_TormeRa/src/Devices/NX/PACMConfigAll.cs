/*
 * Gathers an interface configuration, an autoreader configuration and one port configuration per
 * `PACMConfigPort.Ports` value into a single device configuration. It can output that
 * configuration as one concatenated byte block or as flat XML attributes. The default constructor
 * builds defaults, and the copy constructor, which `Clone` calls, rebuilds every part from another
 * instance. `Interface` and `Autoreader` store clones of what they are given, while `Port` hands
 * out the live array. `ReadXml` and `WriteXml` share one attribute naming scheme, and the string
 * helpers run them through `XmlSerializer` with UTF-16 text.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Text;
using TormeRa.Interfaces;


namespace TormeRa.Devices.NX
{
	public class PACMConfigAll : IXmlSerializable, ICloneable
	{
		private PACMConfigInterface mPACMConfigInterface;
		private PACMConfigAutoreader mPACMConfigAutoreader;
		/// <summary>
		/// Indexed by `(int)PACMConfigPort.Ports`, so slot 0 is LED_RED1, 1 is LED_RED2 and 2 is
		/// BUZZER; the same index becomes the suffix of that port's XML attribute names.
		/// </summary>
		private PACMConfigPort[] mPACMConfigPortTab;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PACMConfigAll()
		{
			mPACMConfigInterface = new PACMConfigInterface();
			mPACMConfigAutoreader = new PACMConfigAutoreader();
			// The length comes from the number of `Ports` values, so adding one grows this array,
			// the `Bytes` block and the XML attribute set; indexing by `(int)` needs the values to
			// run 0..n-1 without gaps.
			mPACMConfigPortTab = new PACMConfigPort[Enum.GetValues(typeof(PACMConfigPort.Ports)).Length];
			// Every slot is filled here, so the loops in `Bytes`, `Equals` and the XML methods
			// meet no unset entry after construction.
			for (int i = 0; i < mPACMConfigPortTab.Length; i++) mPACMConfigPortTab[i] = new PACMConfigPort();

			// Set default outputs
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED1].OutputType			= PACMConfigPort.OutputsTypes.RS_AUTO_LOW;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED1].OutputPolarityType	= PACMConfigPort.OutputsPolaritiesTypes.DIRECT;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED1].OutputTriggerType	= PACMConfigPort.OutputsTriggersTypes.ON_EDGE;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED1].OutputWaveHoldUp		= 10;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED1].OutputWaveHigh		= 2;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED1].OutputWaveLow		= 2;

			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED2].OutputType			= PACMConfigPort.OutputsTypes.RS_AUTO_LOW;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED2].OutputPolarityType	= PACMConfigPort.OutputsPolaritiesTypes.DIRECT;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED2].OutputTriggerType	= PACMConfigPort.OutputsTriggersTypes.ON_EDGE;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED2].OutputWaveHoldUp		= 10;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED2].OutputWaveHigh		= 2;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.LED_RED2].OutputWaveLow		= 2;

			// The buzzer gets shorter wave settings than the two LEDs: hold-up 5 with high and low
			// of 1, against 10, 2 and 2.
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.BUZZER].OutputType				= PACMConfigPort.OutputsTypes.RS_AUTO_LOW;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.BUZZER].OutputPolarityType		= PACMConfigPort.OutputsPolaritiesTypes.DIRECT;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.BUZZER].OutputTriggerType		= PACMConfigPort.OutputsTriggersTypes.ON_EDGE;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.BUZZER].OutputWaveHoldUp		= 5;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.BUZZER].OutputWaveHigh			= 1;
			mPACMConfigPortTab[(int)PACMConfigPort.Ports.BUZZER].OutputWaveLow			= 1;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="tPACMConfigAll">Object to copy.</param>
		public PACMConfigAll(PACMConfigAll tPACMConfigAll)
		{
			// Every part is rebuilt from the source's fields rather than shared, so later edits to
			// either instance stay separate; a null argument throws when its fields are read.
			mPACMConfigInterface = new PACMConfigInterface(tPACMConfigAll.mPACMConfigInterface);
			mPACMConfigAutoreader = new PACMConfigAutoreader(tPACMConfigAll.mPACMConfigAutoreader);
			mPACMConfigPortTab = new PACMConfigPort[Enum.GetValues(typeof(PACMConfigPort.Ports)).Length];
			// Reads source entries 0..n-1, which exist because every instance sizes its array the
			// same way.
			for (int i = 0; i < mPACMConfigPortTab.Length; i++) mPACMConfigPortTab[i] = new PACMConfigPort(tPACMConfigAll.mPACMConfigPortTab[i]);
		}

		/// <summary>
		/// Get or set interface configuration.
		/// </summary>
		public PACMConfigInterface Interface
		{
			set
			{
				// A null value is ignored and the old configuration kept; otherwise the clone is
				// stored, so later changes to the passed object do not reach this one.
				if (value != null) mPACMConfigInterface = (PACMConfigInterface)value.Clone();
			}
			// Returns the stored object itself, so setting its properties changes this
			// configuration directly.
			get { return mPACMConfigInterface; }
		}

		/// <summary>
		/// Get or set autoreader configuration.
		/// </summary>
		public PACMConfigAutoreader Autoreader
		{
			set
			{
				if (value != null) mPACMConfigAutoreader = (PACMConfigAutoreader)value.Clone();
			}
			get { return mPACMConfigAutoreader; }
		}

		/// <summary>
		/// Get port configuration.
		/// </summary>
		public PACMConfigPort[] Port
		{
			// There is no setter; callers change ports by editing the returned array's elements,
			// which are the ones this object uses.
			get { return mPACMConfigPortTab; }
		}

		/// <summary>
		/// Returns array of bytes representing all properties.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				// Layout is the interface block, then the autoreader's 5 bytes, then 6 bytes per
				// port in index order; with three ports the autoreader and ports add 5 + 18 = 23
				// bytes after the interface block.
				MemoryStream tMemoryStream = new MemoryStream();
				// Each `Bytes` getter runs twice per write, once for the data and once for its
				// length.
				tMemoryStream.Write(mPACMConfigInterface.Bytes, 0, mPACMConfigInterface.Bytes.Length);
				tMemoryStream.Write(mPACMConfigAutoreader.Bytes, 0, mPACMConfigAutoreader.Bytes.Length);
				for (int i = 0; i < mPACMConfigPortTab.Length; i++)
				{
					tMemoryStream.Write(mPACMConfigPortTab[i].Bytes, 0, mPACMConfigPortTab[i].Bytes.Length);
				}

				return tMemoryStream.ToArray();
			}
		}


		// =========================
		// ICloneable implementation
		// =========================

		/// <summary>
		/// Returns cloned object.
		/// </summary>
		/// <returns>Cloned object.</returns>
		public object Clone()
		{
			// The copy constructor rebuilds every part, so the clone shares no sub-object with
			// this instance.
			return new PACMConfigAll(this);
		}
 

		// ===============
		// Equals override
		// ===============

		/// <summary>
		/// Compares two objects.
		/// </summary>
		/// <param name="x">Object to compare with this object.</param>
		/// <returns>True if equal, false otherwise.</returns>
		public bool Equals(PACMConfigAll x)
		{
			// This goes through the overloaded `==`, which returns before calling `Equals` when
			// either side is null, so it does not recurse.
			if (x == (PACMConfigAll)null) return false;

			// Parts are compared with their own `!=` operators rather than by reference, so two
			// configurations with separate but matching parts count as equal.
			if (x.mPACMConfigInterface != mPACMConfigInterface) return false;
			if (x.mPACMConfigAutoreader != mPACMConfigAutoreader) return false;
			// Loops over this instance's length; both arrays come from constructors that size them
			// from the same enum.
			for (int i = 0; i < mPACMConfigPortTab.Length; i++)
			{
				if (x.mPACMConfigPortTab[i] != mPACMConfigPortTab[i]) return false;
			}

			return true;
		}

		/// <summary>
		/// Compares two objects.
		/// </summary>
		/// <param name="obj">Object to compare with this object.</param>
		/// <returns>True if equal, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;

			PACMConfigAll x = obj as PACMConfigAll;
			if ((object)x == null) return false;
		 
			return Equals(x);
		}

		/// <summary>
		/// Returns a hash code for the object.
		/// </summary>
		/// <returns>Object hash code.</returns>
		public override int GetHashCode()
		{
			// Built from the interface and autoreader parts that Equals compares; a null part counts
			// as 0.
			unchecked
			{
				int tIntHash = ((object)mPACMConfigInterface == null) ? 0 : mPACMConfigInterface.GetHashCode();
				tIntHash = tIntHash * 31 + (((object)mPACMConfigAutoreader == null) ? 0 : mPACMConfigAutoreader.GetHashCode());
				return tIntHash;
			}
		}



		// ==================
		// Operator overloads
		// ==================

		/// <summary>
		/// Compares two objects for equality.
		/// </summary>
		/// <param name="x">First object to compare.</param>
		/// <param name="y">Second obejct to compare.</param>
		/// <returns>True of equal, false otherwise.</returns>
		public static bool operator == (PACMConfigAll x, PACMConfigAll y)
		{
			// Covers both "same instance" and "both null"; the `(object)` casts below test null
			// without re-entering this operator.
			if (Object.ReferenceEquals(x, y)) return true;

			if (((object)x == null) || ((object)y == null)) return false;

			return x.Equals(y);
		}

		/// <summary>
		/// Compares two objects for not equality.
		/// </summary>
		/// <param name="x">First object to compare.</param>
		/// <param name="y">Second object to compare.</param>
		/// <returns>False if equal, true otherwise.</returns>
		public static bool operator != (PACMConfigAll x, PACMConfigAll y)
		{
			return !(x == y);
		}


		// ===============================
		// IXmlSerializable implementation
		// ===============================

		/// <summary>
		/// Not used.
		/// </summary>
		public virtual System.Xml.Schema.XmlSchema GetSchema()
		{
			// `IXmlSerializable` allows null here when no schema is supplied.
			return null;
		}

		/// <summary>
		/// Extracts the object from XmlReader.
		/// </summary>
		/// <param name="tXmlReader">XmlReader to read object from.</param>
		public virtual void ReadXml(System.Xml.XmlReader tXmlReader)
		{
			// Any missing attribute or parse failure stops reading and is passed on; fields read
			// before the failure keep the new values and later ones keep their old values.
			try
			{
				// Reads attributes of the reader's current element without moving the reader; a
				// missing attribute makes `GetAttribute` return null, and `Int32.Parse(null)`
				// throws `ArgumentNullException`.
				mPACMConfigInterface.BaudrateRS232		= (CommunicationInterfaceConfigSerial.Baudrates)Int32.Parse(tXmlReader.GetAttribute("BaudrateRS232"));
				// Values are parsed as unsigned and cast to byte, so in the default unchecked
				// context "300" is stored as 44 (300 - 256).
				mPACMConfigInterface.DeviceAddressRS232	= (byte)UInt32.Parse(tXmlReader.GetAttribute("DeviceAddressRS232"));

				// Enum casts accept any integer, including ones that match no named value.
				mPACMConfigAutoreader.EndOfLineType			= (PACMConfigAutoreader.EndOfLineTypes)Int32.Parse(tXmlReader.GetAttribute("EndOfLineType"));
				mPACMConfigAutoreader.Extra					= (PACMConfigAutoreader.ExtraFlags)Int32.Parse(tXmlReader.GetAttribute("Extra"));
				mPACMConfigAutoreader.FormatType			= (PACMConfigAutoreader.FormatTypes)Int32.Parse(tXmlReader.GetAttribute("FormatType"));
				mPACMConfigAutoreader.InformTypeBuzzer		= (PACMConfigAutoreader.InformTypes)Int32.Parse(tXmlReader.GetAttribute("InformTypeBuzzer"));
				mPACMConfigAutoreader.InformTypeSerial		= (PACMConfigAutoreader.InformTypes)Int32.Parse(tXmlReader.GetAttribute("InformTypeSerial"));
				// The setter clamps to 0..255, which any byte already satisfies, so the cast value
				// is stored as is.
				mPACMConfigAutoreader.OfflineTimeout		= (byte)UInt32.Parse(tXmlReader.GetAttribute("OfflineTimeout"));
				mPACMConfigAutoreader.ReturnMode			= (PACMConfigAutoreader.ReturnModeFlags)Int32.Parse(tXmlReader.GetAttribute("ReturnMode"));
				mPACMConfigAutoreader.TriggerType			= (PACMConfigAutoreader.TriggerTypes)Int32.Parse(tXmlReader.GetAttribute("TriggerType"));

				for (int i = 0; i < mPACMConfigPortTab.Length; i++)
				{
					// The port index is appended to each name, so the buzzer at index 2 reads
					// "OutputPolarityType2" through "OutputWaveLow2".
					mPACMConfigPortTab[i].OutputPolarityType	= (PACMConfigPort.OutputsPolaritiesTypes)Int32.Parse(tXmlReader.GetAttribute("OutputPolarityType" + i.ToString()));
					mPACMConfigPortTab[i].OutputTriggerType		= (PACMConfigPort.OutputsTriggersTypes)Int32.Parse(tXmlReader.GetAttribute("OutputTriggerType" + i.ToString()));
					mPACMConfigPortTab[i].OutputType			= (PACMConfigPort.OutputsTypes)Int32.Parse(tXmlReader.GetAttribute("OutputType" + i.ToString()));
					mPACMConfigPortTab[i].OutputWaveHigh		= (byte)UInt32.Parse(tXmlReader.GetAttribute("OutputWaveHigh" + i.ToString()));
					mPACMConfigPortTab[i].OutputWaveHoldUp		= (byte)UInt32.Parse(tXmlReader.GetAttribute("OutputWaveHoldUp" + i.ToString()));
					mPACMConfigPortTab[i].OutputWaveLow			= (byte)UInt32.Parse(tXmlReader.GetAttribute("OutputWaveLow" + i.ToString()));
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Write object to XmlWriter.
		/// </summary>
		/// <param name="tXmlWriter">XmlWriter object to write to.</param>
		public virtual void WriteXml(System.Xml.XmlWriter tXmlWriter)
		{
			// Writes attributes only, on the element the caller has opened; enums and bytes go out
			// as decimal integers, which is what `ReadXml` parses back.
			tXmlWriter.WriteAttributeString("BaudrateRS232", ((int)mPACMConfigInterface.BaudrateRS232).ToString());
			tXmlWriter.WriteAttributeString("DeviceAddressRS232", ((uint)mPACMConfigInterface.DeviceAddressRS232).ToString());

			tXmlWriter.WriteAttributeString("EndOfLineType", ((int)mPACMConfigAutoreader.EndOfLineType).ToString());
			tXmlWriter.WriteAttributeString("Extra", ((int)mPACMConfigAutoreader.Extra).ToString());
			tXmlWriter.WriteAttributeString("FormatType", ((int)mPACMConfigAutoreader.FormatType).ToString());
			tXmlWriter.WriteAttributeString("InformTypeBuzzer", ((int)mPACMConfigAutoreader.InformTypeBuzzer).ToString());
			tXmlWriter.WriteAttributeString("InformTypeSerial", ((int)mPACMConfigAutoreader.InformTypeSerial).ToString());
			tXmlWriter.WriteAttributeString("OfflineTimeout", ((uint)mPACMConfigAutoreader.OfflineTimeout).ToString());
			tXmlWriter.WriteAttributeString("ReturnMode", ((int)mPACMConfigAutoreader.ReturnMode).ToString());
			tXmlWriter.WriteAttributeString("TriggerType", ((int)mPACMConfigAutoreader.TriggerType).ToString());

			// Six attributes per port with the index suffix; with three ports that is 18, after
			// the 10 interface and autoreader attributes.
			for (int i = 0; i < mPACMConfigPortTab.Length; i++)
			{
				tXmlWriter.WriteAttributeString("OutputPolarityType" + i.ToString(), ((int)mPACMConfigPortTab[i].OutputPolarityType).ToString());
				tXmlWriter.WriteAttributeString("OutputTriggerType" + i.ToString(), ((int)mPACMConfigPortTab[i].OutputTriggerType).ToString());
				tXmlWriter.WriteAttributeString("OutputType" + i.ToString(), ((int)mPACMConfigPortTab[i].OutputType).ToString());
				tXmlWriter.WriteAttributeString("OutputWaveHigh" + i.ToString(), ((uint)mPACMConfigPortTab[i].OutputWaveHigh).ToString());
				tXmlWriter.WriteAttributeString("OutputWaveHoldUp" + i.ToString(), ((uint)mPACMConfigPortTab[i].OutputWaveHoldUp).ToString());
				tXmlWriter.WriteAttributeString("OutputWaveLow" + i.ToString(), ((uint)mPACMConfigPortTab[i].OutputWaveLow).ToString());
			}
		}


		// =====================
		// XML string conversion
		// =====================

		/// <exclude/>
		public virtual string SerializeToXmlString()
		{
			// Any failure while serializing makes this return null instead of throwing.
			try
			{
				MemoryStream tMemoryStream = new MemoryStream();
				XmlTextWriter tXmlTextWriter = new XmlTextWriter(tMemoryStream, System.Text.Encoding.Unicode);
				XmlSerializer tXmlSerializer = new XmlSerializer(typeof(PACMConfigAll));
				// `XmlSerializer` writes the root element and calls `WriteXml` to fill its
				// attributes.
				tXmlSerializer.Serialize(tXmlTextWriter, this);
				tMemoryStream = (MemoryStream)tXmlTextWriter.BaseStream;
				
				// Decodes with UTF-16 to match the encoding the writer used.
				string tString = new UnicodeEncoding().GetString(tMemoryStream.ToArray());

				return tString;
			}
			catch {return null;}
		}

		/// <exclude/>
		public static object DeserializeFromXmlString(string xmlString)
		{
			// The string is turned into UTF-16 bytes and read back with the same encoding; a null
			// string throws here.
			MemoryStream tMemoryStream = new MemoryStream(new UnicodeEncoding().GetBytes(xmlString));
			XmlSerializer tXmlSerializer = new XmlSerializer(typeof(PACMConfigAll));

			XmlReaderSettings tXmlReaderSettings = new XmlReaderSettings();
			// DTDs are refused and no resolver is set, so the reader loads no external resources
			// while parsing.
			tXmlReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
			tXmlReaderSettings.XmlResolver = null;

			// Unlike `SerializeToXmlString`, errors here propagate, and the result is returned as
			// `object` for the caller to cast.
			return tXmlSerializer.Deserialize(XmlReader.Create(new StreamReader(tMemoryStream, Encoding.Unicode), tXmlReaderSettings));
		}
	}
}
