/*
 * Holds a full device configuration in four parts: nine port settings, ten LED and buzzer
 * announcement settings, one autoreader block and one times block. The parameterless constructor
 * fills every part with factory defaults. The copy constructor and Clone build a deep copy by
 * calling each part's own copy constructor. Bytes joins the parts' byte forms in a fixed order.
 * Equality compares the parts one by one through their != operators. The array slots are indexed
 * by the Ports and AnnouncementsTypes enums, so the order of those enums must match the slot
 * order.
 */
using System;
using System.Linq;
using System.IO;

using ObrivioUtilities;

namespace TormeRa.Devices.CAN
{
    #region UWDNGConfigAll class implementation

    /// <summary>
    /// UWDNGConfigAll class implementation
    /// </summary>
    public class UWDNGConfigAll : ICloneable
    {
        #region Constants declaration

        /// <summary>
        /// Member order gives each port its slot in mUWDNGConfigPorts and its place in Bytes. The
        /// constructors size the array from IO_6, so IO_6 must stay the last member. The hard-coded
        /// slots 0 to 8 in the default constructor must follow any reordering.
        /// </summary>
        public enum Ports
        {
            [StringValueAttribute("Front button")]
            FRONT_BUTTON,
            [StringValueAttribute("Tamper button")]
            TAMPER_BUTTON,
            [StringValueAttribute("Relay")]
            RELAY,
            [StringValueAttribute("Port I/O 1")]
            IO_1,
            [StringValueAttribute("Port I/O 2")]
            IO_2,
            [StringValueAttribute("Port I/O 3")]
            IO_3,
            [StringValueAttribute("Port I/O 4")]
            IO_4,
            [StringValueAttribute("Port I/O 5")]
            IO_5,
            [StringValueAttribute("Port I/O 6")]
            IO_6
        };

        /// <summary>
        /// Values start at 0 and run consecutively to ACCESS_CONTROL_DISABLED = 9, which sizes the
        /// announcement array. The same position rules as for Ports apply: it must stay last, and
        /// the hard-coded slots 0 to 9 must follow the member order.
        /// </summary>
        public enum AnnouncementsTypes
        {
            [StringValueAttribute("Device start")]
            START = 0,
            [StringValueAttribute("Card read")]
            CARD_READ,
            [StringValueAttribute("Access granted")]
            ACCESS_GRANTED,
            [StringValueAttribute("Access denied")]
            ACCESS_DENIED,
            [StringValueAttribute("Open door button pressed")]
            OPEN_DOOR_BUTTON,
            [StringValueAttribute("Service request button pressed")]
            SERVICE_REQUEST_BUTTON,
            [StringValueAttribute("Output overload")]
            OUTPUT_OVERLOAD,
            [StringValueAttribute("Door forced")]
            DOOR_FORCED,
            [StringValueAttribute("Door not closed")]
            DOOR_NOT_CLOSED,
            [StringValueAttribute("Access control disabled")]
            ACCESS_CONTROL_DISABLED
        };

        #endregion //Constants declaration

        #region Fields declaration

        /// <summary>
        /// One entry per Ports member, indexed by (int)Ports. The field is public, so callers can
        /// replace entries, but Bytes dereferences every entry, so all nine must be non-null.
        /// </summary>
        public UWDNGConfigPort[] mUWDNGConfigPorts;
        /// <summary>
        /// One entry per AnnouncementsTypes member, indexed by its value. Bytes dereferences every
        /// entry, so all ten must be non-null, as with the ports.
        /// </summary>
        public UWDNGConfigLEDAnnouncement[] mUWDNGConfigLEDAnnouncements;
        /// <summary>
        /// This part and the times part are each serialized as a 4-byte block, written after all
        /// announcement blocks.
        /// </summary>
        public UWDNGConfigAutoreader mUWDNGConfigAutoreader;
        public UWDNGConfigTimes mUWDNGConfigTimes;

        #endregion //Fields declaration

        /// <summary>
        /// Builds the factory defaults in four steps. First it creates each port with the
        /// directions it may take. Then it sets each port's working direction and options and fills
        /// all ten announcements. Last it creates the autoreader and times parts, which keep their
        /// own field defaults.
        /// </summary>
        public UWDNGConfigAll()
        {
            // (int)Ports.IO_6 + 1 = 8 + 1 = 9 slots, one per port.
            mUWDNGConfigPorts = new UWDNGConfigPort[(int)Ports.IO_6 + 1];

            // The constructor argument limits a port's directions. Slots 0 and 1 (the two buttons)
            // are input only, slot 2 (the relay) is output only, and slots 3 to 8 may take either
            // direction. The PortDirection assignments below choose the direction actually used.
            mUWDNGConfigPorts[0] = new UWDNGConfigPort(UWDNGConfigPort.PortsDirectionsAllowed.INPUT);
            mUWDNGConfigPorts[1] = new UWDNGConfigPort(UWDNGConfigPort.PortsDirectionsAllowed.INPUT);
            mUWDNGConfigPorts[2] = new UWDNGConfigPort(UWDNGConfigPort.PortsDirectionsAllowed.OUTPUT);
            mUWDNGConfigPorts[3] = new UWDNGConfigPort(UWDNGConfigPort.PortsDirectionsAllowed.IO);
            mUWDNGConfigPorts[4] = new UWDNGConfigPort(UWDNGConfigPort.PortsDirectionsAllowed.IO);
            mUWDNGConfigPorts[5] = new UWDNGConfigPort(UWDNGConfigPort.PortsDirectionsAllowed.IO);
            mUWDNGConfigPorts[6] = new UWDNGConfigPort(UWDNGConfigPort.PortsDirectionsAllowed.IO);
            mUWDNGConfigPorts[7] = new UWDNGConfigPort(UWDNGConfigPort.PortsDirectionsAllowed.IO);
            mUWDNGConfigPorts[8] = new UWDNGConfigPort(UWDNGConfigPort.PortsDirectionsAllowed.IO);

            // Front button
            mUWDNGConfigPorts[0].PortDirection = UWDNGConfigPort.PortsDirections.INPUT;
            // Input ports set only the input fields (InputType, InputTimeDelay) and output ports
            // set only the output fields. The other group keeps whatever the UWDNGConfigPort
            // constructor gave it.
            mUWDNGConfigPorts[0].PolarityType = UWDNGConfigPort.PolaritiesTypes.NORMALY_CLOSED;
            mUWDNGConfigPorts[0].TriggerType = UWDNGConfigPort.TriggersTypes.EDGE;
            mUWDNGConfigPorts[0].InputType = UWDNGConfigPort.InputsTypes.SERVICE_REQUEST;
            mUWDNGConfigPorts[0].InputTimeDelay = 0;
            // Tamper button
            mUWDNGConfigPorts[1].PortDirection = UWDNGConfigPort.PortsDirections.INPUT;
            mUWDNGConfigPorts[1].PolarityType = UWDNGConfigPort.PolaritiesTypes.NORMALY_OPEN;
            mUWDNGConfigPorts[1].TriggerType = UWDNGConfigPort.TriggersTypes.EDGE;
            mUWDNGConfigPorts[1].InputType = UWDNGConfigPort.InputsTypes.TAMPER;
            mUWDNGConfigPorts[1].InputTimeDelay = 0;
            // Relay
            mUWDNGConfigPorts[2].PortDirection = UWDNGConfigPort.PortsDirections.OUTPUT;
            mUWDNGConfigPorts[2].PolarityType = UWDNGConfigPort.PolaritiesTypes.NORMALY_CLOSED;
            mUWDNGConfigPorts[2].TriggerType = UWDNGConfigPort.TriggersTypes.STATE;
            mUWDNGConfigPorts[2].OutputType = UWDNGConfigPort.OutputsTypes.OPEN_DOOR_LOCK;
            mUWDNGConfigPorts[2].OutputModeType = UWDNGConfigPort.OutputsModeTypes.DIRECT;
            // The relay and I/O 6, the two output ports, both use DIRECT mode with all three wave
            // values at 0.
            mUWDNGConfigPorts[2].OutputWaveHoldUp = 0;
            mUWDNGConfigPorts[2].OutputWaveHigh = 0;
            mUWDNGConfigPorts[2].OutputWaveLow = 0;
            // Port I/O 1
            mUWDNGConfigPorts[3].PortDirection = UWDNGConfigPort.PortsDirections.INPUT;
            mUWDNGConfigPorts[3].PolarityType = UWDNGConfigPort.PolaritiesTypes.NORMALY_OPEN;
            mUWDNGConfigPorts[3].TriggerType = UWDNGConfigPort.TriggersTypes.STATE;
            mUWDNGConfigPorts[3].InputType = UWDNGConfigPort.InputsTypes.OPEN_DOOR_SENSOR;
            // I/O 1, 2, 4 and 5 use STATE triggering with InputTimeDelay 2. The front button, the
            // tamper button and I/O 3 use EDGE triggering with delay 0.
            mUWDNGConfigPorts[3].InputTimeDelay = 2;
            // Port I/O 2
            mUWDNGConfigPorts[4].PortDirection = UWDNGConfigPort.PortsDirections.INPUT;
            mUWDNGConfigPorts[4].PolarityType = UWDNGConfigPort.PolaritiesTypes.NORMALY_OPEN;
            mUWDNGConfigPorts[4].TriggerType = UWDNGConfigPort.TriggersTypes.STATE;
            // I/O 1 and I/O 2 default to the same settings, both OPEN_DOOR_SENSOR.
            mUWDNGConfigPorts[4].InputType = UWDNGConfigPort.InputsTypes.OPEN_DOOR_SENSOR;
            mUWDNGConfigPorts[4].InputTimeDelay = 2;
            // Port I/O 3
            mUWDNGConfigPorts[5].PortDirection = UWDNGConfigPort.PortsDirections.INPUT;
            mUWDNGConfigPorts[5].PolarityType = UWDNGConfigPort.PolaritiesTypes.NORMALY_OPEN;
            mUWDNGConfigPorts[5].TriggerType = UWDNGConfigPort.TriggersTypes.EDGE;
            mUWDNGConfigPorts[5].InputType = UWDNGConfigPort.InputsTypes.PASS_THRU;
            mUWDNGConfigPorts[5].InputTimeDelay = 0;
            // Port I/O 4
            mUWDNGConfigPorts[6].PortDirection = UWDNGConfigPort.PortsDirections.INPUT;
            mUWDNGConfigPorts[6].PolarityType = UWDNGConfigPort.PolaritiesTypes.NORMALY_OPEN;
            mUWDNGConfigPorts[6].TriggerType = UWDNGConfigPort.TriggersTypes.STATE;
            mUWDNGConfigPorts[6].InputType = UWDNGConfigPort.InputsTypes.OPEN_DOOR_BUTTON;
            mUWDNGConfigPorts[6].InputTimeDelay = 2;
            // Port I/O 5
            mUWDNGConfigPorts[7].PortDirection = UWDNGConfigPort.PortsDirections.INPUT;
            mUWDNGConfigPorts[7].PolarityType = UWDNGConfigPort.PolaritiesTypes.NORMALY_OPEN;
            mUWDNGConfigPorts[7].TriggerType = UWDNGConfigPort.TriggersTypes.STATE;
            // I/O 5 is the REMOTE input, the counterpart of I/O 6, which is set as the REMOTE
            // output below.
            mUWDNGConfigPorts[7].InputType = UWDNGConfigPort.InputsTypes.REMOTE;
            mUWDNGConfigPorts[7].InputTimeDelay = 2;
            // Port I/O 6
            mUWDNGConfigPorts[8].PortDirection = UWDNGConfigPort.PortsDirections.OUTPUT;
            mUWDNGConfigPorts[8].PolarityType = UWDNGConfigPort.PolaritiesTypes.NORMALY_CLOSED;
            mUWDNGConfigPorts[8].TriggerType = UWDNGConfigPort.TriggersTypes.STATE;
            // Slot 8 (I/O 6) is the only IO-capable port set as an output by default. Its settings
            // match the relay's except that OutputType is REMOTE instead of OPEN_DOOR_LOCK.
            mUWDNGConfigPorts[8].OutputType = UWDNGConfigPort.OutputsTypes.REMOTE;
            mUWDNGConfigPorts[8].OutputModeType = UWDNGConfigPort.OutputsModeTypes.DIRECT;
            mUWDNGConfigPorts[8].OutputWaveHoldUp = 0;
            mUWDNGConfigPorts[8].OutputWaveHigh = 0;
            mUWDNGConfigPorts[8].OutputWaveLow = 0;

            // (int)AnnouncementsTypes.ACCESS_CONTROL_DISABLED + 1 = 9 + 1 = 10 slots.
            mUWDNGConfigLEDAnnouncements = new UWDNGConfigLEDAnnouncement[(int)AnnouncementsTypes.ACCESS_CONTROL_DISABLED + 1];

            // Each slot needs its own instance before the per-announcement assignments below write
            // to it, because a new array holds only null entries.
            for(int i = 0; i < mUWDNGConfigLEDAnnouncements.Length; i++)
            {
                mUWDNGConfigLEDAnnouncements[i] = new UWDNGConfigLEDAnnouncement();
            }

            // Device start
            mUWDNGConfigLEDAnnouncements[0].Enabled = true;
            // Slot order follows AnnouncementsTypes: 0 is START, 1 is CARD_READ, 2 is
            // ACCESS_GRANTED, and so on up to 9, ACCESS_CONTROL_DISABLED. All ten slots are
            // enabled, and each sets Volume, CycleDivider and the four pattern values.
            mUWDNGConfigLEDAnnouncements[0].Volume = 2;
            mUWDNGConfigLEDAnnouncements[0].CycleDivider = 6;
            mUWDNGConfigLEDAnnouncements[0].PaternLEDRed = 5;
            mUWDNGConfigLEDAnnouncements[0].PaternLEDGreen = 0;
            mUWDNGConfigLEDAnnouncements[0].PaternLEDBlue = 10;
            mUWDNGConfigLEDAnnouncements[0].PaternBuzzer = 10;
            // Card read
            mUWDNGConfigLEDAnnouncements[1].Enabled = true;
            mUWDNGConfigLEDAnnouncements[1].Volume = 2;
            mUWDNGConfigLEDAnnouncements[1].CycleDivider = 6;
            mUWDNGConfigLEDAnnouncements[1].PaternLEDRed = 0;
            mUWDNGConfigLEDAnnouncements[1].PaternLEDGreen = 0;
            mUWDNGConfigLEDAnnouncements[1].PaternLEDBlue = 0;
            mUWDNGConfigLEDAnnouncements[1].PaternBuzzer = 2;
            // Access granted
            mUWDNGConfigLEDAnnouncements[2].Enabled = true;
            mUWDNGConfigLEDAnnouncements[2].Volume = 1;
            mUWDNGConfigLEDAnnouncements[2].CycleDivider = 20;
            mUWDNGConfigLEDAnnouncements[2].PaternLEDRed = 0;
            mUWDNGConfigLEDAnnouncements[2].PaternLEDGreen = 0xFFFA;
            mUWDNGConfigLEDAnnouncements[2].PaternLEDBlue = 0;
            mUWDNGConfigLEDAnnouncements[2].PaternBuzzer = 0xFFFA;
            // Access denied
            mUWDNGConfigLEDAnnouncements[3].Enabled = true;
            mUWDNGConfigLEDAnnouncements[3].Volume = 4;
            mUWDNGConfigLEDAnnouncements[3].CycleDivider = 20;
            mUWDNGConfigLEDAnnouncements[3].PaternLEDRed = 0x0AFF;
            mUWDNGConfigLEDAnnouncements[3].PaternLEDGreen = 0;
            mUWDNGConfigLEDAnnouncements[3].PaternLEDBlue = 0;
            mUWDNGConfigLEDAnnouncements[3].PaternBuzzer = 0x00FF;
            // Open door button pressed
            mUWDNGConfigLEDAnnouncements[4].Enabled = true;
            mUWDNGConfigLEDAnnouncements[4].Volume = 1;
            mUWDNGConfigLEDAnnouncements[4].CycleDivider = 2;
            mUWDNGConfigLEDAnnouncements[4].PaternLEDRed = 0;
            mUWDNGConfigLEDAnnouncements[4].PaternLEDGreen = 14;
            mUWDNGConfigLEDAnnouncements[4].PaternLEDBlue = 0;
            mUWDNGConfigLEDAnnouncements[4].PaternBuzzer = 14;
            // Service request button pressed
            mUWDNGConfigLEDAnnouncements[5].Enabled = true;
            mUWDNGConfigLEDAnnouncements[5].Volume = 2;
            mUWDNGConfigLEDAnnouncements[5].CycleDivider = 4;
            mUWDNGConfigLEDAnnouncements[5].PaternLEDRed = 0;
            mUWDNGConfigLEDAnnouncements[5].PaternLEDGreen = 0;
            mUWDNGConfigLEDAnnouncements[5].PaternLEDBlue = 0x0AAA;
            mUWDNGConfigLEDAnnouncements[5].PaternBuzzer = 0x0AAA;
            // Output overload
            mUWDNGConfigLEDAnnouncements[6].Enabled = true;
            mUWDNGConfigLEDAnnouncements[6].Volume = 2;
            mUWDNGConfigLEDAnnouncements[6].CycleDivider = 20;
            mUWDNGConfigLEDAnnouncements[6].PaternLEDRed = 0;
            mUWDNGConfigLEDAnnouncements[6].PaternLEDGreen = 0;
            mUWDNGConfigLEDAnnouncements[6].PaternLEDBlue = 0x02FF;
            mUWDNGConfigLEDAnnouncements[6].PaternBuzzer = 0x00FF;
            // Door forced
            mUWDNGConfigLEDAnnouncements[7].Enabled = true;
            mUWDNGConfigLEDAnnouncements[7].Volume = 7;
            // CyclicPaternLen is set only for slots 7, 8 and 9 (door forced, door not closed,
            // access control disabled), all to 15. Slots 0 to 6 keep the value the
            // UWDNGConfigLEDAnnouncement constructor gives.
            mUWDNGConfigLEDAnnouncements[7].CyclicPaternLen = 15;
            mUWDNGConfigLEDAnnouncements[7].CycleDivider = 20;
            mUWDNGConfigLEDAnnouncements[7].PaternLEDRed = 0xAAAA;
            mUWDNGConfigLEDAnnouncements[7].PaternLEDGreen = 0;
            mUWDNGConfigLEDAnnouncements[7].PaternLEDBlue = 0x5555;
            mUWDNGConfigLEDAnnouncements[7].PaternBuzzer = 0xAAAA;
            // Door not closed
            mUWDNGConfigLEDAnnouncements[8].Enabled = true;
            mUWDNGConfigLEDAnnouncements[8].Volume = 4;
            mUWDNGConfigLEDAnnouncements[8].CyclicPaternLen = 15;
            mUWDNGConfigLEDAnnouncements[8].CycleDivider = 20;
            mUWDNGConfigLEDAnnouncements[8].PaternLEDRed = 0x0000;
            mUWDNGConfigLEDAnnouncements[8].PaternLEDGreen = 0;
            mUWDNGConfigLEDAnnouncements[8].PaternLEDBlue = 0x5555;
            mUWDNGConfigLEDAnnouncements[8].PaternBuzzer = 0x1111;
            // Access control disabled
            mUWDNGConfigLEDAnnouncements[9].Enabled = true;
            mUWDNGConfigLEDAnnouncements[9].Volume = 4;
            mUWDNGConfigLEDAnnouncements[9].CyclicPaternLen = 15;
            mUWDNGConfigLEDAnnouncements[9].CycleDivider = 20;
            mUWDNGConfigLEDAnnouncements[9].PaternLEDRed = 0;
            mUWDNGConfigLEDAnnouncements[9].PaternLEDGreen = 0xFFFF;
            mUWDNGConfigLEDAnnouncements[9].PaternLEDBlue = 0;
            mUWDNGConfigLEDAnnouncements[9].PaternBuzzer = 0;

            // Nothing is set on these two parts here, so their defaults come from their own field
            // initializers.
            mUWDNGConfigAutoreader = new UWDNGConfigAutoreader();
            mUWDNGConfigTimes = new UWDNGConfigTimes();
        }

        /// <summary>
        /// Makes a deep copy: new arrays of the fixed sizes and a new copy of every element and
        /// sub-part, so later changes to the copy never reach the source. The source and all its
        /// parts must be non-null. Its arrays are read by index up to the fixed sizes, so they must
        /// be at least that long.
        /// </summary>
        public UWDNGConfigAll(UWDNGConfigAll tUWDNGConfigAll)
        {
            mUWDNGConfigPorts = new UWDNGConfigPort[(int)Ports.IO_6 + 1];
            for (int i = 0; i < mUWDNGConfigPorts.Length; i++)
            {
                mUWDNGConfigPorts[i] = new UWDNGConfigPort(tUWDNGConfigAll.mUWDNGConfigPorts[i]);
            }
            mUWDNGConfigLEDAnnouncements = new UWDNGConfigLEDAnnouncement[(int)AnnouncementsTypes.ACCESS_CONTROL_DISABLED + 1];
            for (int i = 0; i < mUWDNGConfigLEDAnnouncements.Length; i++)
            {
                mUWDNGConfigLEDAnnouncements[i] = new UWDNGConfigLEDAnnouncement(tUWDNGConfigAll.mUWDNGConfigLEDAnnouncements[i]);
            }

            mUWDNGConfigAutoreader = new UWDNGConfigAutoreader(tUWDNGConfigAll.mUWDNGConfigAutoreader);
            mUWDNGConfigTimes = new UWDNGConfigTimes(tUWDNGConfigAll.mUWDNGConfigTimes);
        }

        /// <summary>
        /// Output length is 9 port blocks + 10 announcement blocks + 4 autoreader bytes + 4 times
        /// bytes. Each block's size comes from that part's own Bytes getter.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                MemoryStream tMSResult = new MemoryStream();
                for (int i = 0; i < mUWDNGConfigPorts.Length; i++)
                {
                    // Bytes is read twice on each line, once for the data and once for its length,
                    // so each block is built twice.
                    tMSResult.Write(mUWDNGConfigPorts[i].Bytes, 0, mUWDNGConfigPorts[i].Bytes.Length);
                }
                for (int i = 0; i < mUWDNGConfigLEDAnnouncements.Length; i++)
                {
                    tMSResult.Write(mUWDNGConfigLEDAnnouncements[i].Bytes, 0, mUWDNGConfigLEDAnnouncements[i].Bytes.Length);
                }
                // The autoreader and times getters build a new 4-byte array on every read, so
                // these two reads return equal content only if the part does not change in
                // between.
                tMSResult.Write(mUWDNGConfigAutoreader.Bytes, 0, mUWDNGConfigAutoreader.Bytes.Length);
                tMSResult.Write(mUWDNGConfigTimes.Bytes, 0, mUWDNGConfigTimes.Bytes.Length);
                // ToArray copies only the bytes written, not the stream's whole internal buffer.
                return tMSResult.ToArray();
            }
        }

        /// <summary>
        /// Returns a deep copy through the copy constructor, typed as object as ICloneable
        /// requires.
        /// </summary>
        public object Clone()
        {
            return new UWDNGConfigAll(this);
        }

        /// <summary>
        /// Compares part by part and returns false at the first difference. Autoreader and times
        /// use their overloaded !=, which compares field values. Ports and announcements use
        /// whatever != their types define. The arrays are indexed by this instance's lengths, so
        /// x's arrays must be at least as long.
        /// </summary>
        public bool Equals(UWDNGConfigAll x)
        {
            if (((object)x) == null)
            {
                return false;
            }
            // The overloaded != returns true when only one side is null and false when both are
            // null, so null parts do not throw here.
            if (x.mUWDNGConfigAutoreader != mUWDNGConfigAutoreader)
            {
                return false;
            }
            if (x.mUWDNGConfigTimes != mUWDNGConfigTimes)
            {
                return false;
            }
            for (int i = 0; i < mUWDNGConfigPorts.Length; i++)
            {
                if (x.mUWDNGConfigPorts[i] != mUWDNGConfigPorts[i])
                {
                    return false;
                }
            }
            for (int i = 0; i < mUWDNGConfigLEDAnnouncements.Length; i++)
            {
                if (x.mUWDNGConfigLEDAnnouncements[i] != mUWDNGConfigLEDAnnouncements[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// as yields null for an argument of any other type, so such an argument returns false
        /// instead of throwing.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            UWDNGConfigAll tUWDNGConfigAll = obj as UWDNGConfigAll;
            if ((object)tUWDNGConfigAll == null)
            {
                return false;
            }
            return Equals(tUWDNGConfigAll);
        }

        /// <summary>
        /// Built from the Autoreader and Times sub-configurations, which Equals compares by value.
        /// </summary>
        public override int GetHashCode()
        {
            // The autoreader hash is always below 65536: its flags use bits 0 to 3 and its time
            // bits 8 to 15, so it is at most 0xFF0F, and shifting it left by 16 loses none of its
            // bits. With the defaults that hash is 7 ^ (100 << 8) = 25607. Port and announcement
            // settings are not hashed, so configurations that differ only there share a hash, and
            // Equals then tells them apart.
            return (((object)mUWDNGConfigAutoreader == null) ? 0 : mUWDNGConfigAutoreader.GetHashCode() << 16) ^ (((object)mUWDNGConfigTimes == null) ? 0 : mUWDNGConfigTimes.GetHashCode());
        }

        /// <summary>
        /// ReferenceEquals first settles the same-instance and both-null cases. The (object) casts
        /// make the null checks compare references instead of calling this operator again.
        /// </summary>
        public static bool operator ==(UWDNGConfigAll x, UWDNGConfigAll y)
        {
            if (ReferenceEquals(x, y))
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
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(UWDNGConfigAll x, UWDNGConfigAll y)
        {
            return !(x == y);
        }
    }

    #endregion //UWDNGConfigAll class implementation
}
