/*
 * Holds one complete UWU4 device configuration: an interface part, an autoreader part, an alarm
 * part, a port table and a fixed table of 1000 users. The default constructor builds a preset
 * configuration, and the copy constructor, which Clone uses, rebuilds every part and entry.
 * Property setters store clones instead of the caller's objects. The data leaves in two forms.
 * Bytes appends each part's own byte image in a fixed order. WriteXml and ReadXml map every field
 * to one flat set of XML attributes, and SerializeToXmlString and DeserializeFromXmlString wrap
 * them into a UTF-16 string round trip.
 */
using System;
using System.Text;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ObrivioUtilities;
using System.Threading;
using TormeRa.Interfaces;

using OBRIVIO = TormeRa;

namespace TormeRa.Devices.NX
{
	//============================================================================
	//	class UWU4ConfigAll
	//============================================================================
	public class UWU4ConfigAll : IXmlSerializable, ICloneable
	{
		//==============================================================================
		//	private fields
		//==============================================================================

		// Interface
		private UWU4ConfigInterface mUWU4ConfigInterface;

		// Autoreader
		private UWU4ConfigAutoreader mUWU4ConfigAutoreader;

		// Alarm
		private UWU4ConfigAlarm mUWU4ConfigAlarm;

		// Port tab
		//			[8, 9, 10, 11, 12]
		//			User input/output, R8, CONFIG
		//
		//			[7]
		//			Status input
		//
		//			[5, 6]
		//			Lock for second door, 12V
		//
		//			[4]
		//			Main door lock, 12V
		//			
		//			[3]
		//			Main door open brightness output, 12V
		//			
		//			[2]
		//			Serial output, 12V
		//
		//			[0, 1]
		//			Input
		private UWU4ConfigPort[] mUWU4ConfigPortTab;

		// User tab
		private UWU4ConfigUser[] mUWU4ConfigUserTab;

		//==============================================================================
		//	public constructors
		//==============================================================================
		public UWU4ConfigAll()
		{
			// Each part starts from its own parameterless constructor, and only the ports then get
			// per-field defaults below.
			mUWU4ConfigInterface = new UWU4ConfigInterface();

			mUWU4ConfigAutoreader = new UWU4ConfigAutoreader();

			mUWU4ConfigAlarm = new UWU4ConfigAlarm();

			// The table is sized by the number of values in UWU4ConfigPort.Ports, but the lines
			// below fill indexes 0 to 12 by hand, so that enum needs at least 13 values or this
			// constructor throws IndexOutOfRangeException.
			mUWU4ConfigPortTab = new UWU4ConfigPort[Enum.GetValues(typeof(UWU4ConfigPort.Ports)).Length];
			// The DirectionsAllowed value passed here fixes what each port may become: 0 and 7 are
			// input only, 2 to 6 are output only, and 1 and 8 to 12 accept either way.
			mUWU4ConfigPortTab[0] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.INPUT);
			mUWU4ConfigPortTab[1] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.IO);
			mUWU4ConfigPortTab[2] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.OUTPUT);
			mUWU4ConfigPortTab[3] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.OUTPUT);
			mUWU4ConfigPortTab[4] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.OUTPUT);
			mUWU4ConfigPortTab[5] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.OUTPUT);
			mUWU4ConfigPortTab[6] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.OUTPUT);
			mUWU4ConfigPortTab[7] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.INPUT);
			mUWU4ConfigPortTab[8] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.IO);
			mUWU4ConfigPortTab[9] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.IO);
			mUWU4ConfigPortTab[10] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.IO);
			mUWU4ConfigPortTab[11] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.IO);
			mUWU4ConfigPortTab[12] = new UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed.IO);

			// 0: Input 1
			mUWU4ConfigPortTab[0].PortDirection = UWU4ConfigPort.Directions.INPUT;
			// Input ports set only the three input fields, so their output fields keep whatever
			// the UWU4ConfigPort constructor gave them.
			mUWU4ConfigPortTab[0].InputTriggerType = UWU4ConfigPort.InputsTriggersTypes.LEVEL_HIGH;
			mUWU4ConfigPortTab[0].InputType = UWU4ConfigPort.InputsTypes.PERMANENT_0;
			mUWU4ConfigPortTab[0].InputDelay = 0;

			// 1: Input 2
			mUWU4ConfigPortTab[1].PortDirection = UWU4ConfigPort.Directions.INPUT;
			mUWU4ConfigPortTab[1].InputTriggerType = UWU4ConfigPort.InputsTriggersTypes.LEVEL_HIGH;
			mUWU4ConfigPortTab[1].InputType = UWU4ConfigPort.InputsTypes.OPEN_DOOR_BUTTON;
			mUWU4ConfigPortTab[1].InputDelay = 0;

			// 2: Serial output
			mUWU4ConfigPortTab[2].PortDirection = UWU4ConfigPort.Directions.OUTPUT;
			// Output ports set only the output fields; the wave numbers are stored as given, and
			// this class fixes no unit for them.
			mUWU4ConfigPortTab[2].OutputType = UWU4ConfigPort.OutputsTypes.SERIAL_AUTO_LOW;
			mUWU4ConfigPortTab[2].OutputPolarityType = UWU4ConfigPort.OutputsPolaritiesTypes.DIRECT;
			mUWU4ConfigPortTab[2].OutputTriggerType = UWU4ConfigPort.OutputsTriggersTypes.ON_EDGE;
			mUWU4ConfigPortTab[2].OutputSignalType = UWU4ConfigPort.OutputsSignalTypes.WAVE;
			mUWU4ConfigPortTab[2].OutputWaveHoldUp = 10;
			mUWU4ConfigPortTab[2].OutputWaveHigh = 2;
			mUWU4ConfigPortTab[2].OutputWaveLow = 2;

			// 3: Main lock brightness
			mUWU4ConfigPortTab[3].PortDirection = UWU4ConfigPort.Directions.OUTPUT;
			mUWU4ConfigPortTab[3].OutputType = UWU4ConfigPort.OutputsTypes.OPEN_DOOR_LOCK;
			mUWU4ConfigPortTab[3].OutputPolarityType = UWU4ConfigPort.OutputsPolaritiesTypes.DIRECT;
			mUWU4ConfigPortTab[3].OutputTriggerType = UWU4ConfigPort.OutputsTriggersTypes.ON_EDGE;
			mUWU4ConfigPortTab[3].OutputSignalType = UWU4ConfigPort.OutputsSignalTypes.WAVE;
			// Ports 3, 4 and 5 get identical settings: hold-up and high both 30, low 0.
			mUWU4ConfigPortTab[3].OutputWaveHoldUp = 30;
			mUWU4ConfigPortTab[3].OutputWaveHigh = 30;
			mUWU4ConfigPortTab[3].OutputWaveLow = 0;

			// 4: Main door lock
			mUWU4ConfigPortTab[4].PortDirection = UWU4ConfigPort.Directions.OUTPUT;
			mUWU4ConfigPortTab[4].OutputType = UWU4ConfigPort.OutputsTypes.OPEN_DOOR_LOCK;
			mUWU4ConfigPortTab[4].OutputPolarityType = UWU4ConfigPort.OutputsPolaritiesTypes.DIRECT;
			mUWU4ConfigPortTab[4].OutputTriggerType = UWU4ConfigPort.OutputsTriggersTypes.ON_EDGE;
			mUWU4ConfigPortTab[4].OutputSignalType = UWU4ConfigPort.OutputsSignalTypes.WAVE;
			mUWU4ConfigPortTab[4].OutputWaveHoldUp = 30;
			mUWU4ConfigPortTab[4].OutputWaveHigh = 30;
			mUWU4ConfigPortTab[4].OutputWaveLow = 0;

			// 5: Second door lock
			mUWU4ConfigPortTab[5].PortDirection = UWU4ConfigPort.Directions.OUTPUT;
			mUWU4ConfigPortTab[5].OutputType = UWU4ConfigPort.OutputsTypes.OPEN_DOOR_LOCK;
			mUWU4ConfigPortTab[5].OutputPolarityType = UWU4ConfigPort.OutputsPolaritiesTypes.DIRECT;
			mUWU4ConfigPortTab[5].OutputTriggerType = UWU4ConfigPort.OutputsTriggersTypes.ON_EDGE;
			mUWU4ConfigPortTab[5].OutputSignalType = UWU4ConfigPort.OutputsSignalTypes.WAVE;
			mUWU4ConfigPortTab[5].OutputWaveHoldUp = 30;
			mUWU4ConfigPortTab[5].OutputWaveHigh = 30;
			mUWU4ConfigPortTab[5].OutputWaveLow = 0;

			// 6: Rectifier discharge protect
			mUWU4ConfigPortTab[6].PortDirection = UWU4ConfigPort.Directions.OUTPUT;
			mUWU4ConfigPortTab[6].OutputType = UWU4ConfigPort.OutputsTypes.SERIAL_AUTO_LOW;
			mUWU4ConfigPortTab[6].OutputPolarityType = UWU4ConfigPort.OutputsPolaritiesTypes.DIRECT;
			// Port 6 differs from port 2 only in its trigger, ON_STATE instead of ON_EDGE; its
			// wave values are the same 10, 2 and 2.
			mUWU4ConfigPortTab[6].OutputTriggerType = UWU4ConfigPort.OutputsTriggersTypes.ON_STATE;
			mUWU4ConfigPortTab[6].OutputSignalType = UWU4ConfigPort.OutputsSignalTypes.WAVE;
			mUWU4ConfigPortTab[6].OutputWaveHoldUp = 10;
			mUWU4ConfigPortTab[6].OutputWaveHigh = 2;
			mUWU4ConfigPortTab[6].OutputWaveLow = 2;

			// 7: Status input
			mUWU4ConfigPortTab[7].PortDirection = UWU4ConfigPort.Directions.INPUT;
			mUWU4ConfigPortTab[7].InputType = UWU4ConfigPort.InputsTypes.PERMANENT_0;
			mUWU4ConfigPortTab[7].InputTriggerType = UWU4ConfigPort.InputsTriggersTypes.LEVEL_HIGH;
			mUWU4ConfigPortTab[7].InputDelay = 0;

			// 8: User input/output - R8/CONFIG
			mUWU4ConfigPortTab[8].PortDirection = UWU4ConfigPort.Directions.INPUT;
			mUWU4ConfigPortTab[8].InputTriggerType = UWU4ConfigPort.InputsTriggersTypes.LEVEL_HIGH;
			mUWU4ConfigPortTab[8].InputType = UWU4ConfigPort.InputsTypes.PERMANENT_0;
			mUWU4ConfigPortTab[8].InputDelay = 0;

			// 9: User input/output - Openning button
			mUWU4ConfigPortTab[9].PortDirection = UWU4ConfigPort.Directions.INPUT;
			mUWU4ConfigPortTab[9].InputTriggerType = UWU4ConfigPort.InputsTriggersTypes.LEVEL_HIGH;
			mUWU4ConfigPortTab[9].InputType = UWU4ConfigPort.InputsTypes.OPEN_DOOR_BUTTON;
			mUWU4ConfigPortTab[9].InputDelay = 0;

			// 10: User input/output - Openning button
			mUWU4ConfigPortTab[10].PortDirection = UWU4ConfigPort.Directions.INPUT;
			mUWU4ConfigPortTab[10].InputTriggerType = UWU4ConfigPort.InputsTriggersTypes.LEVEL_HIGH;
			mUWU4ConfigPortTab[10].InputType = UWU4ConfigPort.InputsTypes.OPEN_DOOR_BUTTON;
			mUWU4ConfigPortTab[10].InputDelay = 0;

			// 11: User input/output - Openning button
			mUWU4ConfigPortTab[11].PortDirection = UWU4ConfigPort.Directions.INPUT;
			mUWU4ConfigPortTab[11].InputTriggerType = UWU4ConfigPort.InputsTriggersTypes.LEVEL_HIGH;
			mUWU4ConfigPortTab[11].InputType = UWU4ConfigPort.InputsTypes.OPEN_DOOR_BUTTON;
			mUWU4ConfigPortTab[11].InputDelay = 0;

			// 12: User input/output - Openning button
			mUWU4ConfigPortTab[12].PortDirection = UWU4ConfigPort.Directions.INPUT;
			mUWU4ConfigPortTab[12].InputTriggerType = UWU4ConfigPort.InputsTriggersTypes.LEVEL_HIGH;
			mUWU4ConfigPortTab[12].InputType = UWU4ConfigPort.InputsTypes.OPEN_DOOR_BUTTON;
			mUWU4ConfigPortTab[12].InputDelay = 0;

			// User tab
			mUWU4ConfigUserTab = new UWU4ConfigUser[1000];

			// Every one of the 1000 user slots gets its own default UWU4ConfigUser, so no entry
			// starts null and Bytes, Equals and the XML methods can index the whole table
			// directly.
			for (int i = 0; i < 1000; i++)
			{
				mUWU4ConfigUserTab[i] = new UWU4ConfigUser();
			}
		}
		/// <summary>
		/// A null source throws NullReferenceException on its first field access.
		/// </summary>
		public UWU4ConfigAll(UWU4ConfigAll tUWU4ConfigAll)
		{
			mUWU4ConfigInterface = new UWU4ConfigInterface(tUWU4ConfigAll.mUWU4ConfigInterface);

			mUWU4ConfigAutoreader = new UWU4ConfigAutoreader(tUWU4ConfigAll.mUWU4ConfigAutoreader);

			mUWU4ConfigAlarm = new UWU4ConfigAlarm(tUWU4ConfigAll.mUWU4ConfigAlarm);

			// Port tab
			mUWU4ConfigPortTab = new UWU4ConfigPort[Enum.GetValues(typeof(UWU4ConfigPort.Ports)).Length];

			// The source table is read at every index of the new one, so it must be at least as
			// long; two objects of this class always match, since both sizes come from the same
			// enum.
			for (int i = 0; i < mUWU4ConfigPortTab.Length; i++)
			{
				mUWU4ConfigPortTab[i] = new UWU4ConfigPort(tUWU4ConfigAll.mUWU4ConfigPortTab[i]);
			}

			// User tab
			mUWU4ConfigUserTab = new UWU4ConfigUser[1000];

			// The count comes from the new 1000-entry array, and the source is read at the same
			// indexes.
			for (int i = 0; i < mUWU4ConfigUserTab.Length; i++)
			{
				mUWU4ConfigUserTab[i] = new UWU4ConfigUser(tUWU4ConfigAll.mUWU4ConfigUserTab[i]);
			}
		}

		// Interface
		public UWU4ConfigInterface Interface
		{
			// The setter stores a clone, so later changes to the caller's object do not reach this
			// configuration, and a null value is ignored, leaving the old part in place. The
			// getter returns the stored instance itself, so edits made through it change this
			// configuration directly.
			set { if(value != null) mUWU4ConfigInterface = (UWU4ConfigInterface)value.Clone(); }
            get { return mUWU4ConfigInterface; }
		}

		// Autoreader
		public UWU4ConfigAutoreader Autoreader
		{
			// Same rule as Interface: a clone on set, null ignored, and the live instance on get.
			set { if(value != null) mUWU4ConfigAutoreader = (UWU4ConfigAutoreader)value.Clone(); }
            get { return mUWU4ConfigAutoreader; }
		}

		// Alarm
		public UWU4ConfigAlarm Alarm
		{
			// Same rule as Interface: a clone on set, null ignored, and the live instance on get.
			set { if(value != null) mUWU4ConfigAlarm = (UWU4ConfigAlarm)value.Clone(); }
            get { return mUWU4ConfigAlarm; }
		}

		// Port tab
		public UWU4ConfigPort[] Port
		{
			// There is no setter, so the array object stays fixed, but callers get the array
			// itself and can change or replace its entries in place.
			get { return mUWU4ConfigPortTab; }
		}

		// User tab
		public UWU4ConfigUser[] User
		{
            // Returns the live 1000-entry table; as with Port, changes made through it are changes
            // to this configuration.
            get { return mUWU4ConfigUserTab; }
		}

		/// <summary>
		/// The result is the parts' images back to back: interface, autoreader, alarm, every port
		/// by index, then every user by index. Offsets in the result depend on that order and on
		/// each part's length. For example, if each user image were 8 bytes, the users would fill
		/// the last 8000 bytes.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				// A new stream is used on each read, so every call rebuilds the array from the
				// current field values.
				MemoryStream memoryStream = new MemoryStream();

				// Interface data
				memoryStream.Write(mUWU4ConfigInterface.Bytes, 0, mUWU4ConfigInterface.Bytes.Length);

				// Autoreader data
				memoryStream.Write(mUWU4ConfigAutoreader.Bytes, 0, mUWU4ConfigAutoreader.Bytes.Length);

				// Alarm data
				memoryStream.Write(mUWU4ConfigAlarm.Bytes, 0, mUWU4ConfigAlarm.Bytes.Length);

				// Port tab
				for (int i = 0; i < mUWU4ConfigPortTab.Length; i++)
				{
					// Each part's Bytes is read twice, once for the data and once for its length,
					// so both reads must give the same length.
					memoryStream.Write(mUWU4ConfigPortTab[i].Bytes, 0, mUWU4ConfigPortTab[i].Bytes.Length);
				}

				// User tab
				for (int i = 0; i < mUWU4ConfigUserTab.Length; i++)
				{
					memoryStream.Write(mUWU4ConfigUserTab[i].Bytes, 0, mUWU4ConfigUserTab[i].Bytes.Length);
				}

				// ToArray returns only the bytes written, not the stream's spare capacity.
				return memoryStream.ToArray();
			}
		}

		/// <summary>
		/// Callers cast the object result back to UWU4ConfigAll; the copy shares no part instances
		/// or arrays with this one.
		/// </summary>
		public object Clone()
		{
			return new UWU4ConfigAll(this);
		}

		/// <summary>
		/// Compares the three parts with their own != operators, then every port and user entry at
		/// the same index, and stops at the first difference. The loops take their length from this
		/// object, so x is read at the same indexes.
		/// </summary>
		public bool Equals(UWU4ConfigAll x)
		{
			// If parameter is null, return false.
			if ((object)x == null)
				return false;

			if (x.mUWU4ConfigInterface != mUWU4ConfigInterface ||
				x.mUWU4ConfigAutoreader != mUWU4ConfigAutoreader ||
				x.mUWU4ConfigAlarm != mUWU4ConfigAlarm)
					return false;

			// Port tab
			for (int i = 0; i < mUWU4ConfigPortTab.Length; i++)
			{
				if (x.mUWU4ConfigPortTab[i] != mUWU4ConfigPortTab[i])
					return false;
			}

			// User tab
			for (int i = 0; i < mUWU4ConfigUserTab.Length; i++)
			{
				if (x.mUWU4ConfigUserTab[i] != mUWU4ConfigUserTab[i])
					return false;
			}

			// This line is reached only when all three parts and every table entry compare equal.
			return true;
		}
		/// <summary>
		/// A null, or an object of another type, gives false; a UWU4ConfigAll is passed on to the
		/// typed Equals.
		/// </summary>
		public override bool Equals(Object obj)
		{
			// If parameter is null return false.
			if (obj == null)
				return false;

			// If parameter cannot be cast to UWU4ConfigAll return false.
			UWU4ConfigAll p = obj as UWU4ConfigAll;
			if ((object)p == null)
				return false;

			// Return true if the fields match:
			return Equals(p);
		}

		// Return the hash code for this instance.
		public override int GetHashCode()
		{
			// Built from the autoreader part, which Equals compares by value.
			return (mUWU4ConfigAutoreader == null) ? 0 : mUWU4ConfigAutoreader.GetHashCode();
		}

		/// <summary>
		/// The same reference, including both sides null, gives true before any field is read. If
		/// only one side is null the result is false, so x.Equals is never called on null.
		/// </summary>
		public static bool operator == (UWU4ConfigAll x, UWU4ConfigAll y)
		{
			// Check if the left is the same with the right
			if (ReferenceEquals(x, y))
				return true;

			// Check if any of the items is null
			if (((object)x == null) || ((object)y == null))
				return false;

			return x.Equals(y);
		}
		/// <summary>
		/// Defined as the negation of ==, so the two operators cannot disagree.
		/// </summary>
		public static bool operator != (UWU4ConfigAll x, UWU4ConfigAll y)
		{
			return !(x == y);
		}

		#region IXmlSerializable Members
		/// <summary>
		/// XmlSerializer calls this for IXmlSerializable types; returning null supplies no schema.
		/// </summary>
		public virtual System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads every setting from attributes of the current element. An attribute missing or not
		/// a number throws inside the try, and the catch passes it on. Fields read before
		/// that point keep their new values and all later fields keep their old ones.
		/// </summary>
		public virtual void ReadXml(System.Xml.XmlReader tXmlReader)
		{
			try
			{
				// Interface
				mUWU4ConfigInterface.BaudrateRS485 = (CommunicationInterfaceConfigSerial.Baudrates)Int32.Parse(tXmlReader.GetAttribute("BaudrateRS485"));
				// In an unchecked context the (Byte) cast keeps only the low 8 bits, so an
				// attribute of 300 is stored as 44 instead of failing.
				mUWU4ConfigInterface.DeviceAddressRS485 = (Byte)UInt32.Parse(tXmlReader.GetAttribute("DeviceAddressRS485"));

				// Autoreader
				mUWU4ConfigAutoreader.EndOfLineType = (UWU4ConfigAutoreader.EndOfLineTypes)Int32.Parse(tXmlReader.GetAttribute("EndOfLineType"));
				mUWU4ConfigAutoreader.Extra = (UWU4ConfigAutoreader.ExtraFlags)Int32.Parse(tXmlReader.GetAttribute("Extra"));
				mUWU4ConfigAutoreader.FormatType = (UWU4ConfigAutoreader.FormatTypes)Int32.Parse(tXmlReader.GetAttribute("FormatType"));
				mUWU4ConfigAutoreader.InformTypeBuzzer = (UWU4ConfigAutoreader.InformTypes)Int32.Parse(tXmlReader.GetAttribute("InformTypeBuzzer"));
				mUWU4ConfigAutoreader.InformTypeSerial = (UWU4ConfigAutoreader.InformTypes)Int32.Parse(tXmlReader.GetAttribute("InformTypeSerial"));
				mUWU4ConfigAutoreader.OfflineTimeout = (Byte)UInt32.Parse(tXmlReader.GetAttribute("OfflineTimeout"));
				mUWU4ConfigAutoreader.ReturnMode = (UWU4ConfigAutoreader.ReturnModeFlags)Int32.Parse(tXmlReader.GetAttribute("ReturnMode"));
				mUWU4ConfigAutoreader.TriggerType = (UWU4ConfigAutoreader.TriggerTypes)Int32.Parse(tXmlReader.GetAttribute("TriggerType"));

				// Alarm
				mUWU4ConfigAlarm.DelayEntrance = (Byte)UInt32.Parse(tXmlReader.GetAttribute("DelayEntrance"));
				mUWU4ConfigAlarm.DelayExit = (Byte)UInt32.Parse(tXmlReader.GetAttribute("DelayExit"));

				// Port tab
				for (int i = 0; i < mUWU4ConfigPortTab.Length; i++)
				{
					// Each attribute name is the field name plus the port index, for example
					// InputType3 for port 3. InputTriggerType is read from the InputPolarityType
					// attribute, and WriteXml writes it under that same name, so the two methods
					// must change together.
					mUWU4ConfigPortTab[i].InputTriggerType = (UWU4ConfigPort.InputsTriggersTypes)Int32.Parse(tXmlReader.GetAttribute("InputPolarityType" + i.ToString()));
					mUWU4ConfigPortTab[i].InputType = (UWU4ConfigPort.InputsTypes)Int32.Parse(tXmlReader.GetAttribute("InputType" + i.ToString()));
					// InputDelay is parsed as a signed Int32, so in an unchecked context -1 is
					// accepted and stored as 255.
					mUWU4ConfigPortTab[i].InputDelay = (Byte)Int32.Parse(tXmlReader.GetAttribute("InputDelay" + i.ToString()));
					mUWU4ConfigPortTab[i].OutputPolarityType = (UWU4ConfigPort.OutputsPolaritiesTypes)Int32.Parse(tXmlReader.GetAttribute("OutputPolarityType" + i.ToString()));
					mUWU4ConfigPortTab[i].OutputTriggerType = (UWU4ConfigPort.OutputsTriggersTypes)Int32.Parse(tXmlReader.GetAttribute("OutputTriggerType" + i.ToString()));
					mUWU4ConfigPortTab[i].OutputSignalType = (UWU4ConfigPort.OutputsSignalTypes)Int32.Parse(tXmlReader.GetAttribute("OutputSignalType" + i.ToString()));
					mUWU4ConfigPortTab[i].OutputType = (UWU4ConfigPort.OutputsTypes)Int32.Parse(tXmlReader.GetAttribute("OutputType" + i.ToString()));
					mUWU4ConfigPortTab[i].OutputWaveHigh = (Byte)UInt32.Parse(tXmlReader.GetAttribute("OutputWaveHigh" + i.ToString()));
					mUWU4ConfigPortTab[i].OutputWaveHoldUp = (Byte)UInt32.Parse(tXmlReader.GetAttribute("OutputWaveHoldUp" + i.ToString()));
					mUWU4ConfigPortTab[i].OutputWaveLow = (Byte)UInt32.Parse(tXmlReader.GetAttribute("OutputWaveLow" + i.ToString()));
					mUWU4ConfigPortTab[i].PortDirection = (UWU4ConfigPort.Directions)Int32.Parse(tXmlReader.GetAttribute("PortDirection" + i.ToString()));
				}

				// User tab
				for (int i = 0; i < mUWU4ConfigUserTab.Length; i++)
				{
					// Users are read from RFID0 to RFID999 and Rights0 to Rights999. The RFID text
					// goes through Utilities.ConvertStrToByteArray, while WriteXml produces it
					// with ConvertByteArrayToStr.
					mUWU4ConfigUserTab[i].RFID = Utilities.ConvertStrToByteArray(tXmlReader.GetAttribute("RFID" + i.ToString()));
					mUWU4ConfigUserTab[i].Rights = (UWU4ConfigUser.RightsFlags)Int32.Parse(tXmlReader.GetAttribute("Rights" + i.ToString()));
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Writes every setting as an attribute of the element the caller has open, with no child
		/// elements, using the same names that ReadXml looks up. Enums are written as integers and
		/// byte fields as UInt32 or Int32, so every value is plain decimal text that the matching
		/// Parse calls accept.
		/// </summary>
		public virtual void WriteXml(System.Xml.XmlWriter tXmlWriter)
		{
			// Interface
			tXmlWriter.WriteAttributeString("BaudrateRS485", ((Int32)mUWU4ConfigInterface.BaudrateRS485).ToString());
			tXmlWriter.WriteAttributeString("DeviceAddressRS485", ((UInt32)mUWU4ConfigInterface.DeviceAddressRS485).ToString());

			// Autoreader
			tXmlWriter.WriteAttributeString("EndOfLineType", ((Int32)mUWU4ConfigAutoreader.EndOfLineType).ToString());
			tXmlWriter.WriteAttributeString("Extra", ((Int32)mUWU4ConfigAutoreader.Extra).ToString());
			tXmlWriter.WriteAttributeString("FormatType", ((Int32)mUWU4ConfigAutoreader.FormatType).ToString());
			tXmlWriter.WriteAttributeString("InformTypeBuzzer", ((Int32)mUWU4ConfigAutoreader.InformTypeBuzzer).ToString());
			tXmlWriter.WriteAttributeString("InformTypeSerial", ((Int32)mUWU4ConfigAutoreader.InformTypeSerial).ToString());
			tXmlWriter.WriteAttributeString("OfflineTimeout", ((UInt32)mUWU4ConfigAutoreader.OfflineTimeout).ToString());
			tXmlWriter.WriteAttributeString("ReturnMode", ((Int32)mUWU4ConfigAutoreader.ReturnMode).ToString());
			tXmlWriter.WriteAttributeString("TriggerType", ((Int32)mUWU4ConfigAutoreader.TriggerType).ToString());

			// Alarm
			tXmlWriter.WriteAttributeString("DelayEntrance", ((UInt32)mUWU4ConfigAlarm.DelayEntrance).ToString());
			tXmlWriter.WriteAttributeString("DelayExit", ((UInt32)mUWU4ConfigAlarm.DelayExit).ToString());

			// Port tab
			for (int i = 0; i < mUWU4ConfigPortTab.Length; i++)
			{
				// Ports are written in index order with the index appended to each name, for
				// example OutputWaveHigh12 for the last of 13 ports.
				tXmlWriter.WriteAttributeString("InputPolarityType" + i.ToString(), ((Int32)mUWU4ConfigPortTab[i].InputTriggerType).ToString());
				tXmlWriter.WriteAttributeString("InputType" + i.ToString(), ((Int32)mUWU4ConfigPortTab[i].InputType).ToString());
				tXmlWriter.WriteAttributeString("InputDelay" + i.ToString(), ((Int32)mUWU4ConfigPortTab[i].InputDelay).ToString());
				tXmlWriter.WriteAttributeString("OutputPolarityType" + i.ToString(), ((Int32)mUWU4ConfigPortTab[i].OutputPolarityType).ToString());
				tXmlWriter.WriteAttributeString("OutputTriggerType" + i.ToString(), ((Int32)mUWU4ConfigPortTab[i].OutputTriggerType).ToString());
				tXmlWriter.WriteAttributeString("OutputSignalType" + i.ToString(), ((Int32)mUWU4ConfigPortTab[i].OutputSignalType).ToString());
				tXmlWriter.WriteAttributeString("OutputType" + i.ToString(), ((Int32)mUWU4ConfigPortTab[i].OutputType).ToString());
				tXmlWriter.WriteAttributeString("OutputWaveHigh" + i.ToString(), ((UInt32)mUWU4ConfigPortTab[i].OutputWaveHigh).ToString());
				tXmlWriter.WriteAttributeString("OutputWaveHoldUp" + i.ToString(), ((UInt32)mUWU4ConfigPortTab[i].OutputWaveHoldUp).ToString());
				tXmlWriter.WriteAttributeString("OutputWaveLow" + i.ToString(), ((UInt32)mUWU4ConfigPortTab[i].OutputWaveLow).ToString());
				tXmlWriter.WriteAttributeString("PortDirection" + i.ToString(), ((Int32)mUWU4ConfigPortTab[i].PortDirection).ToString());
			}

			// User tab
			for (int i = 0; i < mUWU4ConfigUserTab.Length; i++)
			{
				tXmlWriter.WriteAttributeString("RFID" + i.ToString(), Utilities.ConvertByteArrayToStr(mUWU4ConfigUserTab[i].RFID));
				tXmlWriter.WriteAttributeString("Rights" + i.ToString(), ((Int32)mUWU4ConfigUserTab[i].Rights).ToString());
			}
		}
		#endregion

		/// <summary>
		/// XmlSerializer writes this object by calling WriteXml, and the UTF-16 bytes in the memory
		/// stream are decoded back into a string. Any exception is turned into a null result
		/// instead of being thrown, so callers must check for null.
		/// </summary>
		public virtual string SerializeToXmlString()
		{
			try
			{
				MemoryStream memoryStream = new MemoryStream() ;
				XmlTextWriter xmlTextWriter = new XmlTextWriter( memoryStream, Encoding.Unicode ) ;
				XmlSerializer xmlSerializer = new XmlSerializer( typeof( UWU4ConfigAll ) );

				// Serialize using the XmlTextWriter.
				xmlSerializer.Serialize( xmlTextWriter, this ) ;

				// BaseStream returns the stream under the writer, which is the memoryStream
				// created above.
				memoryStream = ( MemoryStream )xmlTextWriter.BaseStream ;

				// UnicodeEncoding is little-endian UTF-16, matching the Encoding.Unicode the
				// writer was built with, so the bytes decode back into the text that was written.
				string xmlString = new UnicodeEncoding().GetString( memoryStream.ToArray() ) ;

				return xmlString ;
			}
			catch
			{
				return null ;
			}
		}

		/// <summary>
		/// Reverses SerializeToXmlString: the string is encoded to UTF-16 bytes and read back with
		/// the same encoding. XmlSerializer creates a new UWU4ConfigAll with the default
		/// constructor and then calls ReadXml on it. A missing or non-numeric attribute therefore
		/// makes Deserialize throw an InvalidOperationException instead of returning a partial
		/// object. A null string throws earlier, in GetBytes.
		/// </summary>
		public static object DeserializeFromXmlString( string xmlString )
		{
			MemoryStream memoryStream = new MemoryStream( new UnicodeEncoding().GetBytes( xmlString ) ) ;
			XmlSerializer xmlSerializer = new XmlSerializer( typeof( UWU4ConfigAll ) );

			// Deserialize using a StreamReader
			return xmlSerializer.Deserialize( new StreamReader( memoryStream, Encoding.Unicode ) ) ;
		}
	}
}
