/*
 * Builds the full configuration of an NKP2 device from five port blocks, ten LED/buzzer
 * announcement blocks, two autoreader blocks and one times block, and flattens them into a single
 * byte image by plain concatenation. The Ports and AnnouncementsTypes enum values serve as indexes
 * into their arrays, so enum order fixes both where a block is stored and where its bytes land in
 * the image. The default constructor fills factory defaults. The copy constructor, which Clone
 * uses, builds new block objects through each block type's copy constructor. Equality walks the
 * same four groups and compares them block by block.
 */
using System;
using System.IO;
using System.Linq;

namespace TormeRa.Devices.CAN
{
	public class NKP2ConfigAll : ICloneable
	{
		/// <summary>
		/// Each value is the index of that port in mNKP2ConfigPorts and so its position in Bytes.
		/// Values must stay 0 to 4 with no gaps, because the array length is taken from the member
		/// count.
		/// </summary>
		public enum Ports
		{
			[ObrivioUtilities.StringValueAttribute("Input 1")]
			IN_1 = 0,
			[ObrivioUtilities.StringValueAttribute("Input 2")]
			IN_2 = 1,
			[ObrivioUtilities.StringValueAttribute("Relay")]
			RELAY = 2,
			[ObrivioUtilities.StringValueAttribute("Port I/O 1")]
			IO_1 = 3,
			[ObrivioUtilities.StringValueAttribute("Port I/O 2")]
			IO_2 = 4
		}
		/// <summary>
		/// Each value indexes mNKP2ConfigLEDAnnouncements, so the same no-gap rule applies: ten
		/// members give indexes 0 to 9 and ten announcement blocks in Bytes.
		/// </summary>
		public enum AnnouncementsTypes
		{
			[ObrivioUtilities.StringValueAttribute("Device start")]
			START = 0,
			[ObrivioUtilities.StringValueAttribute("Card read")]
			CARD_READ = 1,
			[ObrivioUtilities.StringValueAttribute("Access granted")]
			ACCESS_GRANTED = 2,
			[ObrivioUtilities.StringValueAttribute("Access denied")]
			ACCESS_DENIED = 3,
			[ObrivioUtilities.StringValueAttribute("Open door button pressed")]
			OPEN_DOOR_BUTTON = 4,
			[ObrivioUtilities.StringValueAttribute("Service request button pressed")]
			SERVICE_REQUEST_BUTTON = 5,
			[ObrivioUtilities.StringValueAttribute("Output overload")]
			OUTPUT_OVERLOAD = 6,
			[ObrivioUtilities.StringValueAttribute("Door forced")]
			DOOR_FORCED = 7,
			[ObrivioUtilities.StringValueAttribute("Door not closed")]
			DOOR_NOT_CLOSED = 8,
			[ObrivioUtilities.StringValueAttribute("Access control disabled")]
			ACCESS_CONTROL_DISABLED = 9
		}
		/// <summary>
		/// These fields are public and can be replaced. Bytes, Equals and the copy constructor all
		/// assume the arrays are non-null, fully populated and at least as long as the sizes the
		/// constructors give them.
		/// </summary>
		public NKP2ConfigPort[] mNKP2ConfigPorts;
		public NKP2ConfigLEDAnnouncement[] mNKP2ConfigLEDAnnouncements;
		public NKP2ConfigAutoreader[] mNKP2ConfigAutoreaders;
		public NKP2ConfigTimes mNKP2ConfigTimes;
		/// <summary>
		/// Writes the ports, then the announcements, then the two autoreaders, then the times, with
		/// no length prefixes or separators. The image length is therefore the sum of the block
		/// lengths, and it can only be split again by knowing each block's size. A null entry in
		/// any array throws NullReferenceException here.
		/// </summary>
		public byte[] Bytes
		{
			get
			{
				MemoryStream tMemoryStream = new MemoryStream();
				for (int i = 0; i < mNKP2ConfigPorts.Length; i++)
					tMemoryStream.Write(mNKP2ConfigPorts[i].Bytes, 0, mNKP2ConfigPorts[i].Bytes.Length);
				for (int i = 0; i < mNKP2ConfigLEDAnnouncements.Length; i++)
					tMemoryStream.Write(mNKP2ConfigLEDAnnouncements[i].Bytes, 0, mNKP2ConfigLEDAnnouncements[i].Bytes.Length);
				for (int i = 0; i < mNKP2ConfigAutoreaders.Length; i++)
					tMemoryStream.Write(mNKP2ConfigAutoreaders[i].Bytes, 0, mNKP2ConfigAutoreaders[i].Bytes.Length);
				tMemoryStream.Write(mNKP2ConfigTimes.Bytes, 0, mNKP2ConfigTimes.Bytes.Length);
				return tMemoryStream.ToArray();
			}
		}
		public NKP2ConfigAll()
		{
			// The array is sized by the enum member count (5). A new Ports member needs its own
			// constructor call below, or its slot stays null.
			mNKP2ConfigPorts = new NKP2ConfigPort[Enum.GetValues(typeof(Ports)).Length];
			// The allowed direction passed to each constructor sets what the port may be: the two
			// inputs only INPUT, the relay only OUTPUT, and the two I/O ports IO. The
			// PortDirection values chosen in the block below stay within these.
			mNKP2ConfigPorts[(int)Ports.IN_1] = new NKP2ConfigPort(NKP2ConfigPort.PortsDirectionsAllowed.INPUT);
			mNKP2ConfigPorts[(int)Ports.IN_2] = new NKP2ConfigPort(NKP2ConfigPort.PortsDirectionsAllowed.INPUT);
			mNKP2ConfigPorts[(int)Ports.RELAY] = new NKP2ConfigPort(NKP2ConfigPort.PortsDirectionsAllowed.OUTPUT);
			mNKP2ConfigPorts[(int)Ports.IO_1] = new NKP2ConfigPort(NKP2ConfigPort.PortsDirectionsAllowed.IO);
			mNKP2ConfigPorts[(int)Ports.IO_2] = new NKP2ConfigPort(NKP2ConfigPort.PortsDirectionsAllowed.IO);
			{
				// Factory defaults: both inputs are normally closed service-request inputs. The
				// relay is a normally closed, direct door-lock output with all three wave timings
				// at 0. Both I/O ports are normally open door sensors. Every input uses state
				// triggering and an InputTimeDelay of 2.
				mNKP2ConfigPorts[(int)Ports.IN_1].PortDirection = NKP2ConfigPort.PortsDirections.INPUT;
				mNKP2ConfigPorts[(int)Ports.IN_1].PolarityType = NKP2ConfigPort.PolaritiesTypes.NORMALY_CLOSED;
				mNKP2ConfigPorts[(int)Ports.IN_1].TriggerType = NKP2ConfigPort.TriggersTypes.STATE;
				mNKP2ConfigPorts[(int)Ports.IN_1].InputType = NKP2ConfigPort.InputsTypes.SERVICE_REQUEST_1;
				mNKP2ConfigPorts[(int)Ports.IN_1].InputTimeDelay = 2;
				mNKP2ConfigPorts[(int)Ports.IN_2].PortDirection = NKP2ConfigPort.PortsDirections.INPUT;
				mNKP2ConfigPorts[(int)Ports.IN_2].PolarityType = NKP2ConfigPort.PolaritiesTypes.NORMALY_CLOSED;
				mNKP2ConfigPorts[(int)Ports.IN_2].TriggerType = NKP2ConfigPort.TriggersTypes.STATE;
				mNKP2ConfigPorts[(int)Ports.IN_2].InputType = NKP2ConfigPort.InputsTypes.SERVICE_REQUEST_2;
				mNKP2ConfigPorts[(int)Ports.IN_2].InputTimeDelay = 2;
				mNKP2ConfigPorts[(int)Ports.RELAY].PortDirection = NKP2ConfigPort.PortsDirections.OUTPUT;
				mNKP2ConfigPorts[(int)Ports.RELAY].PolarityType = NKP2ConfigPort.PolaritiesTypes.NORMALY_CLOSED;
				mNKP2ConfigPorts[(int)Ports.RELAY].TriggerType = NKP2ConfigPort.TriggersTypes.STATE;
				mNKP2ConfigPorts[(int)Ports.RELAY].OutputType = NKP2ConfigPort.OutputsTypes.OPEN_DOOR_LOCK;
				mNKP2ConfigPorts[(int)Ports.RELAY].OutputModeType = NKP2ConfigPort.OutputsModeTypes.DIRECT;
				mNKP2ConfigPorts[(int)Ports.RELAY].OutputWaveHoldUp = 0;
				mNKP2ConfigPorts[(int)Ports.RELAY].OutputWaveHigh = 0;
				mNKP2ConfigPorts[(int)Ports.RELAY].OutputWaveLow = 0;
				mNKP2ConfigPorts[(int)Ports.IO_1].PortDirection = NKP2ConfigPort.PortsDirections.INPUT;
				mNKP2ConfigPorts[(int)Ports.IO_1].PolarityType = NKP2ConfigPort.PolaritiesTypes.NORMALY_OPEN;
				mNKP2ConfigPorts[(int)Ports.IO_1].TriggerType = NKP2ConfigPort.TriggersTypes.STATE;
				mNKP2ConfigPorts[(int)Ports.IO_1].InputType = NKP2ConfigPort.InputsTypes.OPEN_DOOR_SENSOR;
				mNKP2ConfigPorts[(int)Ports.IO_1].InputTimeDelay = 2;
				mNKP2ConfigPorts[(int)Ports.IO_2].PortDirection = NKP2ConfigPort.PortsDirections.INPUT;
				mNKP2ConfigPorts[(int)Ports.IO_2].PolarityType = NKP2ConfigPort.PolaritiesTypes.NORMALY_OPEN;
				mNKP2ConfigPorts[(int)Ports.IO_2].TriggerType = NKP2ConfigPort.TriggersTypes.STATE;
				mNKP2ConfigPorts[(int)Ports.IO_2].InputType = NKP2ConfigPort.InputsTypes.OPEN_DOOR_SENSOR;
				mNKP2ConfigPorts[(int)Ports.IO_2].InputTimeDelay = 2;
			}
			// Every slot is first created with the default constructor, so any announcement the
			// block below leaves untouched still serializes with default values instead of
			// throwing.
			mNKP2ConfigLEDAnnouncements = new NKP2ConfigLEDAnnouncement[Enum.GetValues(typeof(AnnouncementsTypes)).Length];
			for (int i = 0; i < mNKP2ConfigLEDAnnouncements.Length; i++)
				mNKP2ConfigLEDAnnouncements[i] = new NKP2ConfigLEDAnnouncement();
			{
				// Each announcement gets four-digit hex patterns for the red LED, green LED and
				// buzzer. Only DOOR_FORCED, DOOR_NOT_CLOSED and ACCESS_CONTROL_DISABLED set
				// CyclicPaternLen (15); the others keep the NKP2ConfigLEDAnnouncement default.
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.START].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.START].CycleDivider = 6;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.START].PaternLEDRed = 0x0005;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.START].PaternLEDGreen = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.START].PaternBuzzer = 0x000A;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.CARD_READ].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.CARD_READ].CycleDivider = 6;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.CARD_READ].PaternLEDRed = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.CARD_READ].PaternLEDGreen = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.CARD_READ].PaternBuzzer = 0x0002;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_GRANTED].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_GRANTED].CycleDivider = 20;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_GRANTED].PaternLEDRed = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_GRANTED].PaternLEDGreen = 0xFFFA;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_GRANTED].PaternBuzzer = 0xFFFA;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_DENIED].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_DENIED].CycleDivider = 20;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_DENIED].PaternLEDRed = 0x0AFF;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_DENIED].PaternLEDGreen = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_DENIED].PaternBuzzer = 0x00FF;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OPEN_DOOR_BUTTON].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OPEN_DOOR_BUTTON].CycleDivider = 2;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OPEN_DOOR_BUTTON].PaternLEDRed = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OPEN_DOOR_BUTTON].PaternLEDGreen = 0x000E;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OPEN_DOOR_BUTTON].PaternBuzzer = 0x000E;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.SERVICE_REQUEST_BUTTON].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.SERVICE_REQUEST_BUTTON].CycleDivider = 4;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.SERVICE_REQUEST_BUTTON].PaternLEDRed = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.SERVICE_REQUEST_BUTTON].PaternLEDGreen = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.SERVICE_REQUEST_BUTTON].PaternBuzzer = 0x0AAA;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OUTPUT_OVERLOAD].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OUTPUT_OVERLOAD].CycleDivider = 20;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OUTPUT_OVERLOAD].PaternLEDRed = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OUTPUT_OVERLOAD].PaternLEDGreen = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.OUTPUT_OVERLOAD].PaternBuzzer = 0x00FF;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_FORCED].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_FORCED].CyclicPaternLen = 15;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_FORCED].CycleDivider = 20;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_FORCED].PaternLEDRed = 0xAAAA;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_FORCED].PaternLEDGreen = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_FORCED].PaternBuzzer = 0xAAAA;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_NOT_CLOSED].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_NOT_CLOSED].CyclicPaternLen = 15;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_NOT_CLOSED].CycleDivider = 20;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_NOT_CLOSED].PaternLEDRed = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_NOT_CLOSED].PaternLEDGreen = 0x0000;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.DOOR_NOT_CLOSED].PaternBuzzer = 0x1111;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_CONTROL_DISABLED].Enabled = true;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_CONTROL_DISABLED].CyclicPaternLen = 15;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_CONTROL_DISABLED].CycleDivider = 20;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_CONTROL_DISABLED].PaternLEDRed = 0xFFFF;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_CONTROL_DISABLED].PaternLEDGreen = 0xFFFF;
				mNKP2ConfigLEDAnnouncements[(int)AnnouncementsTypes.ACCESS_CONTROL_DISABLED].PaternBuzzer = 0x0000;
			}
			// The autoreader count is a literal 2 rather than an enum count. The copy constructor
			// repeats it, and Equals loops over this length.
			mNKP2ConfigAutoreaders = new NKP2ConfigAutoreader[2];
			mNKP2ConfigAutoreaders[0] = new NKP2ConfigAutoreader();
			mNKP2ConfigAutoreaders[1] = new NKP2ConfigAutoreader();

			mNKP2ConfigTimes = new NKP2ConfigTimes();
		}
		/// <summary>
		/// Makes a copy in which every block is a new object built from the source's block, so the
		/// two instances share no block objects. Array sizes come from the enum counts and the
		/// literal 2, not from the source. A source with shorter arrays therefore throws
		/// IndexOutOfRangeException, a null source throws NullReferenceException, and extra source
		/// entries are dropped.
		/// </summary>
		public NKP2ConfigAll(NKP2ConfigAll tNKP2ConfigAll)
		{
			mNKP2ConfigPorts = new NKP2ConfigPort[Enum.GetValues(typeof(Ports)).Length];
			for (int i = 0; i < mNKP2ConfigPorts.Length; i++)
				mNKP2ConfigPorts[i] = new NKP2ConfigPort(tNKP2ConfigAll.mNKP2ConfigPorts[i]);
			mNKP2ConfigLEDAnnouncements = new NKP2ConfigLEDAnnouncement[Enum.GetValues(typeof(AnnouncementsTypes)).Length];
			for (int i = 0; i < mNKP2ConfigLEDAnnouncements.Length; i++)
				mNKP2ConfigLEDAnnouncements[i] = new NKP2ConfigLEDAnnouncement(tNKP2ConfigAll.mNKP2ConfigLEDAnnouncements[i]);
			mNKP2ConfigAutoreaders = new NKP2ConfigAutoreader[2];
			mNKP2ConfigAutoreaders[0] = new NKP2ConfigAutoreader(tNKP2ConfigAll.mNKP2ConfigAutoreaders[0]);
			mNKP2ConfigAutoreaders[1] = new NKP2ConfigAutoreader(tNKP2ConfigAll.mNKP2ConfigAutoreaders[1]);
			mNKP2ConfigTimes = new NKP2ConfigTimes(tNKP2ConfigAll.mNKP2ConfigTimes);
		}
		public object Clone()
		{
			return new NKP2ConfigAll(this);
		}

		/// <summary>
		/// Checks the times, then the autoreaders, then the ports, then the announcements, and
		/// returns false at the first pair the block type's != operator reports as different. Loop
		/// bounds come from this instance's arrays, so shorter arrays in x throw
		/// IndexOutOfRangeException and extra entries in x are never examined.
		/// </summary>
		public bool Equals(NKP2ConfigAll x)
		{
			if ((object)x == null)
				return false;
			if (x.mNKP2ConfigTimes != this.mNKP2ConfigTimes)
				return false;
			for (int i = 0; i < this.mNKP2ConfigAutoreaders.Length; i++)
				if (x.mNKP2ConfigAutoreaders[i] != this.mNKP2ConfigAutoreaders[i])
					return false;
			for (int i = 0; i < this.mNKP2ConfigPorts.Length; i++)
				if (x.mNKP2ConfigPorts[i] != this.mNKP2ConfigPorts[i])
					return false;
			for (int i = 0; i < this.mNKP2ConfigLEDAnnouncements.Length; i++)
				if (x.mNKP2ConfigLEDAnnouncements[i] != this.mNKP2ConfigLEDAnnouncements[i])
					return false;
			return true;
		}
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			// The as cast also accepts subclasses, which are then compared only on the fields
			// checked above.
			NKP2ConfigAll objAsSocketSettings = obj as NKP2ConfigAll;
			if (objAsSocketSettings == null) return false;
			else return Equals(objAsSocketSettings);
		}
		/// <summary>
		/// Built from the Times block, which Equals compares by value.
		/// </summary>
		public override int GetHashCode()
		{
			return ((object)mNKP2ConfigTimes == null) ? 0 : mNKP2ConfigTimes.GetHashCode();
		}
		/// <summary>
		/// ReferenceEquals covers both the same-instance case and the both-null case. The object
		/// casts keep the null checks from calling this operator again.
		/// </summary>
		public static bool operator ==(NKP2ConfigAll x, NKP2ConfigAll y)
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
		/// <summary>
		/// Defined through ==, so the two operators always give opposite results.
		/// </summary>
		public static bool operator !=(NKP2ConfigAll x, NKP2ConfigAll y)
		{
			return !(x == y);
		}
	}
}
