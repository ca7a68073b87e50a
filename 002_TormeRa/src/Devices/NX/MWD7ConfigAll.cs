/*
 * Holds four single configuration blocks (interface, transponder, autoreader, colours) and three
 * arrays of port, signal A and signal B blocks, and renders them either as one byte array or as
 * XML. The parameterless constructor builds a default set. The copy constructor and Clone make
 * copies through each block's own copy constructor, and the block setters store clones, while the
 * getters and array properties hand out live references. Bytes joins every block's own Bytes in a
 * fixed order. WriteXml flattens all values into attributes of one element, using indexed names
 * for array entries, and ReadXml parses the same attributes back into the existing blocks;
 * SerializeToXmlString and DeserializeFromXmlString drive both through XmlSerializer in UTF-16.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TormeRa.Interfaces;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Implementing IXmlSerializable makes XmlSerializer call ReadXml and WriteXml instead of
    /// reflecting over the public properties; ICloneable is served by the copy constructor.
    /// </summary>
    public class MWD7ConfigAll : IXmlSerializable, ICloneable
    {
        /// <summary>
        /// The four single blocks are non-null after either constructor, and the setters ignore
        /// null. Bytes, Equals, ReadXml and WriteXml rely on this because they dereference the
        /// blocks without checks.
        /// </summary>
        private MWD7ConfigInterface mMWD7ConfigInterface;
        private MWD7ConfigTransponder mMWD7ConfigTransponder;
        private MWD7ConfigAutoreader mMWD7ConfigAutoreader;
        private MWD7ConfigColours mMWD7ConfigColours;
        /// <summary>
        /// The length comes from the number of values in MWD7ConfigPort.Ports, and every loop in
        /// this class runs from 0 to that length minus one.
        /// </summary>
        private MWD7ConfigPort[] mMWD7ConfigPortTab;
        /// <summary>
        /// The signal A and signal B arrays are sized the same way, from the value counts of the
        /// SignalsA and SignalsB enums.
        /// </summary>
        private MWD7ConfigSignalA[] mMWD7ConfigSignalATab;
        private MWD7ConfigSignalB[] mMWD7ConfigSignalBTab;

        #region constructors

        /// <summary>
        /// Builds the default configuration. XmlSerializer also needs this public parameterless
        /// constructor, and DeserializeFromXmlString gets an instance from it before ReadXml
        /// overwrites its values.
        /// </summary>
        public MWD7ConfigAll()
        {
            // These blocks keep whatever defaults their own parameterless constructors give; only
            // ports and signals get explicit values here.
            mMWD7ConfigInterface = new MWD7ConfigInterface();
            mMWD7ConfigTransponder = new MWD7ConfigTransponder();
            mMWD7ConfigAutoreader = new MWD7ConfigAutoreader();
            mMWD7ConfigColours = new MWD7ConfigColours();

            // Slots are filled by hand for indexes 0 to 7. Bytes, Equals and both XML methods
            // dereference every slot up to the Ports count, so each such slot must receive an
            // object here.
            mMWD7ConfigPortTab = new MWD7ConfigPort[(int)Enum.GetValues(typeof(MWD7ConfigPort.Ports)).Length];
            // Ports 0 to 5 are created with DirectionsAllowed.OUTPUT and ports 6 and 7 with
            // DirectionsAllowed.INPUT. The assignments below then give each port a PortDirection
            // that matches its argument.
            mMWD7ConfigPortTab[0] = new MWD7ConfigPort(MWD7ConfigPort.DirectionsAllowed.OUTPUT);
            mMWD7ConfigPortTab[1] = new MWD7ConfigPort(MWD7ConfigPort.DirectionsAllowed.OUTPUT);
            mMWD7ConfigPortTab[2] = new MWD7ConfigPort(MWD7ConfigPort.DirectionsAllowed.OUTPUT);
            mMWD7ConfigPortTab[3] = new MWD7ConfigPort(MWD7ConfigPort.DirectionsAllowed.OUTPUT);
            mMWD7ConfigPortTab[4] = new MWD7ConfigPort(MWD7ConfigPort.DirectionsAllowed.OUTPUT);
            mMWD7ConfigPortTab[5] = new MWD7ConfigPort(MWD7ConfigPort.DirectionsAllowed.OUTPUT);
            mMWD7ConfigPortTab[6] = new MWD7ConfigPort(MWD7ConfigPort.DirectionsAllowed.INPUT);
            mMWD7ConfigPortTab[7] = new MWD7ConfigPort(MWD7ConfigPort.DirectionsAllowed.INPUT);
            // Output sources by port: 0 and 2 BUTTON, 1 IN_1, 3 PERMANENT_0, 4 PERMANENT_1, 5
            // IN_0. The InputTriggerType of these ports is left at the port's own default.
            mMWD7ConfigPortTab[0].PortDirection = MWD7ConfigPort.Directions.OUTPUT;
            mMWD7ConfigPortTab[0].OutputSource = MWD7ConfigPort.OutputsSources.BUTTON;
            mMWD7ConfigPortTab[1].PortDirection = MWD7ConfigPort.Directions.OUTPUT;
            mMWD7ConfigPortTab[1].OutputSource = MWD7ConfigPort.OutputsSources.IN_1;
            mMWD7ConfigPortTab[2].PortDirection = MWD7ConfigPort.Directions.OUTPUT;
            mMWD7ConfigPortTab[2].OutputSource = MWD7ConfigPort.OutputsSources.BUTTON;
            mMWD7ConfigPortTab[3].PortDirection = MWD7ConfigPort.Directions.OUTPUT;
            mMWD7ConfigPortTab[3].OutputSource = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigPortTab[4].PortDirection = MWD7ConfigPort.Directions.OUTPUT;
            mMWD7ConfigPortTab[4].OutputSource = MWD7ConfigPort.OutputsSources.PERMANENT_1;
            mMWD7ConfigPortTab[5].PortDirection = MWD7ConfigPort.Directions.OUTPUT;
            mMWD7ConfigPortTab[5].OutputSource = MWD7ConfigPort.OutputsSources.IN_0;
            // The two input ports get an INVERTED trigger type and keep the port's own default
            // OutputSource.
            mMWD7ConfigPortTab[6].PortDirection = MWD7ConfigPort.Directions.INPUT;
            mMWD7ConfigPortTab[6].InputTriggerType = MWD7ConfigPort.InputsTriggersTypes.INVERTED;
            mMWD7ConfigPortTab[7].PortDirection = MWD7ConfigPort.Directions.INPUT;
            mMWD7ConfigPortTab[7].InputTriggerType = MWD7ConfigPort.InputsTriggersTypes.INVERTED;

            // Indexes 0 to 3 are filled here, so these four must cover every slot below the
            // SignalsA count for the later loops to meet no null.
            mMWD7ConfigSignalATab = new MWD7ConfigSignalA[(int)Enum.GetValues(typeof(MWD7ConfigSignalA.SignalsA)).Length];
            mMWD7ConfigSignalATab[0] = new MWD7ConfigSignalA();
            // All four signal A entries start identical: function OR, with In0, In1 and In2 all
            // set to PERMANENT_0.
            mMWD7ConfigSignalATab[0].Function = MWD7ConfigSignalA.Functions.OR;
            mMWD7ConfigSignalATab[0].In0 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[0].In1 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[0].In2 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[1] = new MWD7ConfigSignalA();
            mMWD7ConfigSignalATab[1].Function = MWD7ConfigSignalA.Functions.OR;
            mMWD7ConfigSignalATab[1].In0 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[1].In1 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[1].In2 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[2] = new MWD7ConfigSignalA();
            mMWD7ConfigSignalATab[2].Function = MWD7ConfigSignalA.Functions.OR;
            mMWD7ConfigSignalATab[2].In0 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[2].In1 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[2].In2 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[3] = new MWD7ConfigSignalA();
            mMWD7ConfigSignalATab[3].Function = MWD7ConfigSignalA.Functions.OR;
            mMWD7ConfigSignalATab[3].In0 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[3].In1 = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalATab[3].In2 = MWD7ConfigPort.OutputsSources.PERMANENT_0;

            // As with signal A, indexes 0 to 3 are filled and must cover every slot below the
            // SignalsB count.
            mMWD7ConfigSignalBTab = new MWD7ConfigSignalB[(int)Enum.GetValues(typeof(MWD7ConfigSignalB.SignalsB)).Length];
            mMWD7ConfigSignalBTab[0] = new MWD7ConfigSignalB();
            // Every signal B entry starts identical: input PERMANENT_0, DIRECT transmission and
            // polarity types, and OutputWaveHoldUp, OutputWaveLow and OutputWaveHigh all 0.
            mMWD7ConfigSignalBTab[0].In = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalBTab[0].OutputSourceTransmissionType = MWD7ConfigPort.OutputsSourcesTransmissionTypes.DIRECT;
            mMWD7ConfigSignalBTab[0].OutputPolarityType = MWD7ConfigPort.OutputsPolaritiesTypes.DIRECT;
            mMWD7ConfigSignalBTab[0].OutputWaveHoldUp = 0;
            mMWD7ConfigSignalBTab[0].OutputWaveLow = 0;
            mMWD7ConfigSignalBTab[0].OutputWaveHigh = 0;
            mMWD7ConfigSignalBTab[1] = new MWD7ConfigSignalB();
            mMWD7ConfigSignalBTab[1].In = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalBTab[1].OutputSourceTransmissionType = MWD7ConfigPort.OutputsSourcesTransmissionTypes.DIRECT;
            mMWD7ConfigSignalBTab[1].OutputPolarityType = MWD7ConfigPort.OutputsPolaritiesTypes.DIRECT;
            mMWD7ConfigSignalBTab[1].OutputWaveHoldUp = 0;
            mMWD7ConfigSignalBTab[1].OutputWaveLow = 0;
            mMWD7ConfigSignalBTab[1].OutputWaveHigh = 0;
            mMWD7ConfigSignalBTab[2] = new MWD7ConfigSignalB();
            mMWD7ConfigSignalBTab[2].In = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalBTab[2].OutputSourceTransmissionType = MWD7ConfigPort.OutputsSourcesTransmissionTypes.DIRECT;
            mMWD7ConfigSignalBTab[2].OutputPolarityType = MWD7ConfigPort.OutputsPolaritiesTypes.DIRECT;
            mMWD7ConfigSignalBTab[2].OutputWaveHoldUp = 0;
            mMWD7ConfigSignalBTab[2].OutputWaveLow = 0;
            mMWD7ConfigSignalBTab[2].OutputWaveHigh = 0;
            mMWD7ConfigSignalBTab[3] = new MWD7ConfigSignalB();
            mMWD7ConfigSignalBTab[3].In = MWD7ConfigPort.OutputsSources.PERMANENT_0;
            mMWD7ConfigSignalBTab[3].OutputSourceTransmissionType = MWD7ConfigPort.OutputsSourcesTransmissionTypes.DIRECT;
            mMWD7ConfigSignalBTab[3].OutputPolarityType = MWD7ConfigPort.OutputsPolaritiesTypes.DIRECT;
            mMWD7ConfigSignalBTab[3].OutputWaveHoldUp = 0;
            mMWD7ConfigSignalBTab[3].OutputWaveLow = 0;
            mMWD7ConfigSignalBTab[3].OutputWaveHigh = 0;
        }

        /// <summary>
        /// Copy used by Clone. Each block and each array entry is rebuilt through its type's copy
        /// constructor, so the new object holds none of the source's block instances. A null
        /// argument throws NullReferenceException on the first field access.
        /// </summary>
        public MWD7ConfigAll(MWD7ConfigAll tMWD7ConfigAll)
        {
            mMWD7ConfigInterface = new MWD7ConfigInterface(tMWD7ConfigAll.mMWD7ConfigInterface);
            mMWD7ConfigTransponder = new MWD7ConfigTransponder(tMWD7ConfigAll.mMWD7ConfigTransponder);
            mMWD7ConfigAutoreader = new MWD7ConfigAutoreader(tMWD7ConfigAll.mMWD7ConfigAutoreader);
            mMWD7ConfigColours = new MWD7ConfigColours(tMWD7ConfigAll.mMWD7ConfigColours);

            // The new array is sized from the enum and filled index by index from the source, so
            // the source array must be at least that long. The same holds for both signal arrays
            // below.
            mMWD7ConfigPortTab = new MWD7ConfigPort[(int)Enum.GetValues(typeof(MWD7ConfigPort.Ports)).Length];
            for (int lTemp0 = 0; lTemp0 < mMWD7ConfigPortTab.Length; lTemp0++)
            {
                mMWD7ConfigPortTab[lTemp0] = new MWD7ConfigPort(tMWD7ConfigAll.mMWD7ConfigPortTab[lTemp0]);
            }

            mMWD7ConfigSignalATab = new MWD7ConfigSignalA[(int)Enum.GetValues(typeof(MWD7ConfigSignalA.SignalsA)).Length];
            for (int lTemp1 = 0; lTemp1 < mMWD7ConfigSignalATab.Length; lTemp1++)
            {
                mMWD7ConfigSignalATab[lTemp1] = new MWD7ConfigSignalA(tMWD7ConfigAll.mMWD7ConfigSignalATab[lTemp1]);
            }

            mMWD7ConfigSignalBTab = new MWD7ConfigSignalB[(int)Enum.GetValues(typeof(MWD7ConfigSignalB.SignalsB)).Length];
            for (int lTemp1 = 0; lTemp1 < mMWD7ConfigSignalBTab.Length; lTemp1++)
            {
                mMWD7ConfigSignalBTab[lTemp1] = new MWD7ConfigSignalB(tMWD7ConfigAll.mMWD7ConfigSignalBTab[lTemp1]);
            }
        }

        #endregion

        #region properties public

        /// <summary>
        /// The getter returns the live block, so changes made through it alter this configuration
        /// directly.
        /// </summary>
        public MWD7ConfigInterface Interface
        {
            get
            {
                return mMWD7ConfigInterface;
            }
            set
            {
                // A null value is ignored and the current block is kept. Otherwise a clone is
                // stored, so later changes to the caller's object do not reach this configuration.
                if (value != null)
                    mMWD7ConfigInterface = (MWD7ConfigInterface)value.Clone();
            }
        }

        public MWD7ConfigTransponder Transponder
        {
            get
            {
                return mMWD7ConfigTransponder;
            }
            set
            {
                // Same rule as Interface: null is ignored and a clone is stored. Autoreader and
                // Colours below follow it too.
                if (value != null)
                    mMWD7ConfigTransponder = (MWD7ConfigTransponder)value.Clone();
            }
        }

        public MWD7ConfigAutoreader Autoreader
        {
            get
            {
                return mMWD7ConfigAutoreader;
            }
            set
            {
                if (value != null)
                    mMWD7ConfigAutoreader = (MWD7ConfigAutoreader)value.Clone();
            }
        }

        public MWD7ConfigColours Colours
        {
            get
            {
                return mMWD7ConfigColours;
            }
            set
            {
                if (value != null)
                    mMWD7ConfigColours = (MWD7ConfigColours)value.Clone();
            }
        }

        /// <summary>
        /// There is only a getter, so the array itself cannot be replaced. It is returned live,
        /// though, so assigning a slot or changing an entry's properties changes this
        /// configuration; SignalA and SignalB behave the same.
        /// </summary>
        public MWD7ConfigPort[] Port
        {
            get
            {
                return mMWD7ConfigPortTab;
            }
        }

        public MWD7ConfigSignalA[] SignalA
        {
            get
            {
                return mMWD7ConfigSignalATab;
            }
        }

        public MWD7ConfigSignalB[] SignalB
        {
            get
            {
                return mMWD7ConfigSignalBTab;
            }
        }

        /// <summary>
        /// Builds a new array on each read. Blocks are appended in this order: interface,
        /// transponder, autoreader, colours, then ports, signal A entries and signal B entries by
        /// ascending index. Example: if every block gave 2 bytes, eight ports and four entries in
        /// each signal array give 4*2 + 8*2 + 4*2 + 4*2 = 40 bytes.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                System.IO.MemoryStream lMemoryStream = new System.IO.MemoryStream();
                // Each block's Bytes is read twice per write, once for the data and once for its
                // length, so both reads must return arrays of the same length.
                lMemoryStream.Write(mMWD7ConfigInterface.Bytes, 0, mMWD7ConfigInterface.Bytes.Length);
                lMemoryStream.Write(mMWD7ConfigTransponder.Bytes, 0, mMWD7ConfigTransponder.Bytes.Length);
                lMemoryStream.Write(mMWD7ConfigAutoreader.Bytes, 0, mMWD7ConfigAutoreader.Bytes.Length);
                lMemoryStream.Write(mMWD7ConfigColours.Bytes, 0, mMWD7ConfigColours.Bytes.Length);
                for (int lTemp0 = 0; lTemp0 < mMWD7ConfigPortTab.Length; lTemp0++)
                {
                    lMemoryStream.Write(mMWD7ConfigPortTab[lTemp0].Bytes, 0, mMWD7ConfigPortTab[lTemp0].Bytes.Length);
                }
                for (int lTemp0 = 0; lTemp0 < mMWD7ConfigSignalATab.Length; lTemp0++)
                {
                    lMemoryStream.Write(mMWD7ConfigSignalATab[lTemp0].Bytes, 0, mMWD7ConfigSignalATab[lTemp0].Bytes.Length);
                }
                for (int lTemp0 = 0; lTemp0 < mMWD7ConfigSignalBTab.Length; lTemp0++)
                {
                    lMemoryStream.Write(mMWD7ConfigSignalBTab[lTemp0].Bytes, 0, mMWD7ConfigSignalBTab[lTemp0].Bytes.Length);
                }
                return lMemoryStream.ToArray();
            }
        }

        #endregion

        #region methods public

        /// <summary>
        /// Returns a copy made by the copy constructor; callers must cast the object result back to
        /// MWD7ConfigAll.
        /// </summary>
        public object Clone()
        {
            return new MWD7ConfigAll(this);
        }

        /// <summary>
        /// A null argument gives false. The check stops at the first difference, testing the four
        /// single blocks first and then ports, signal A and signal B entries by index. Indexes run
        /// over this object's arrays, and both objects size them from the same enums, so the
        /// lengths match.
        /// </summary>
        public bool Equals(MWD7ConfigAll x)
        {
            if ((object)x == null)
                return false;
            // These comparisons use the block types' own != operators, so the result follows
            // however those types define inequality.
            if (x.mMWD7ConfigInterface != mMWD7ConfigInterface ||
                x.mMWD7ConfigTransponder != mMWD7ConfigTransponder ||
                x.mMWD7ConfigAutoreader != mMWD7ConfigAutoreader ||
                x.mMWD7ConfigColours != mMWD7ConfigColours)
                return false;

            for (int lTemp0 = 0; lTemp0 < mMWD7ConfigPortTab.Length; lTemp0++)
            {
                if (x.mMWD7ConfigPortTab[lTemp0] != mMWD7ConfigPortTab[lTemp0])
                    return false;
            }
            for (int lTemp0 = 0; lTemp0 < mMWD7ConfigSignalATab.Length; lTemp0++)
            {
                if (x.mMWD7ConfigSignalATab[lTemp0] != mMWD7ConfigSignalATab[lTemp0])
                    return false;
            }
            for (int lTemp0 = 0; lTemp0 < mMWD7ConfigSignalBTab.Length; lTemp0++)
            {
                if (x.mMWD7ConfigSignalBTab[lTemp0] != mMWD7ConfigSignalBTab[lTemp0])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Null, or an object of another type, gives false; a MWD7ConfigAll goes on to the typed
        /// Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // as yields null for other types. The object cast makes the null test a reference
            // comparison instead of a call to this class's == operator.
            MWD7ConfigAll lTemp0 = obj as MWD7ConfigAll;
            if ((object)lTemp0 == null)
                return false;

            return Equals(lTemp0);
        }

        /// <summary>
        /// Built from the interface, transponder and autoreader blocks that Equals compares; a null
        /// block counts as 0.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap on overflow instead of throwing in a
            // checked build. Example with block hashes 1, 2 and 3: 1*31 + 2 = 33, then 33*31 + 3 =
            // 1026.
            unchecked
            {
                int tIntHash = ((object)mMWD7ConfigInterface == null) ? 0 : mMWD7ConfigInterface.GetHashCode();
                tIntHash = tIntHash * 31 + (((object)mMWD7ConfigTransponder == null) ? 0 : mMWD7ConfigTransponder.GetHashCode());
                tIntHash = tIntHash * 31 + (((object)mMWD7ConfigAutoreader == null) ? 0 : mMWD7ConfigAutoreader.GetHashCode());
                return tIntHash;
            }
        }

        /// <summary>
        /// Two references to the same object, or two nulls, are equal. Exactly one null gives
        /// false; otherwise the typed Equals decides.
        /// </summary>
        public static bool operator ==(MWD7ConfigAll x, MWD7ConfigAll y)
        {
            if (object.ReferenceEquals(x, y))
                return true;
            // The object casts keep these null tests from calling this operator again, which would
            // recurse without end.
            if (((object)x == null) || ((object)y == null))
                return false;

            return x.Equals(y);
        }

        /// <summary>
        /// Defined as the negation of ==, so both operators agree in every case, including nulls.
        /// </summary>
        public static bool operator !=(MWD7ConfigAll x, MWD7ConfigAll y)
        {
            return !(x == y);
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// No schema is given; the XML shape is fixed only by the attributes ReadXml and WriteXml
        /// read and write.
        /// </summary>
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads attributes of the reader's current element, using the names WriteXml writes, and
        /// stores them into the existing blocks in place. Any block reference taken earlier through
        /// a getter therefore sees the new values. The method looks attributes up by name and does
        /// not move the reader.
        /// </summary>
        public virtual void ReadXml(System.Xml.XmlReader tXmlReader)
        {
            // A missing attribute passes null to Parse, which throws. Reading stops at that point:
            // fields read before the failure keep their new values, and all later fields keep their
            // previous ones. The exception is passed on to the caller.
            try
            {
                // Enum values travel as integer codes. The cast accepts any int, so a code that
                // matches no enum member is stored as it is.
                mMWD7ConfigInterface.BaudrateRS232 = (CommunicationInterfaceConfigSerial.Baudrates)int.Parse(tXmlReader.GetAttribute("BaudrateRS232"));
                // Byte fields are parsed as uint and cast to byte. Negative text makes uint.Parse
                // throw, while a value above 255 keeps only its low 8 bits in an unchecked
                // context; for example, 300 becomes 44.
                mMWD7ConfigInterface.DeviceAddressRS232 = (byte)uint.Parse(tXmlReader.GetAttribute("DeviceAddressRS232"));
                mMWD7ConfigInterface.BaudrateRS485 = (CommunicationInterfaceConfigSerial.Baudrates)int.Parse(tXmlReader.GetAttribute("BaudrateRS485"));
                mMWD7ConfigInterface.DeviceAddressRS485 = (byte)uint.Parse(tXmlReader.GetAttribute("DeviceAddressRS485"));
                mMWD7ConfigInterface.DeviceAddressOneWire = (byte)uint.Parse(tXmlReader.GetAttribute("DeviceAddressOneWire"));
                mMWD7ConfigInterface.DeviceFamilyOneWire = (byte)uint.Parse(tXmlReader.GetAttribute("DeviceFamilyOneWire"));
                mMWD7ConfigInterface.WiegandLength = (byte)uint.Parse(tXmlReader.GetAttribute("WiegandLength"));

                mMWD7ConfigTransponder.TransponderType = (MWD7ConfigTransponder.TranspondersTypes)int.Parse(tXmlReader.GetAttribute("TransponderType"));

                mMWD7ConfigAutoreader.EndOfLineType = (MWD7ConfigAutoreader.EndOfLineTypes)int.Parse(tXmlReader.GetAttribute("EndOfLineType"));
                mMWD7ConfigAutoreader.Extra = (MWD7ConfigAutoreader.ExtraFlags)int.Parse(tXmlReader.GetAttribute("Extra"));
                mMWD7ConfigAutoreader.FormatType = (MWD7ConfigAutoreader.FormatTypes)int.Parse(tXmlReader.GetAttribute("FormatType"));
                mMWD7ConfigAutoreader.InformTypeBuzzer = (MWD7ConfigAutoreader.InformTypes)int.Parse(tXmlReader.GetAttribute("InformTypeBuzzer"));
                mMWD7ConfigAutoreader.InformTypeSerial = (MWD7ConfigAutoreader.InformTypes)int.Parse(tXmlReader.GetAttribute("InformTypeSerial"));
                mMWD7ConfigAutoreader.OfflineTimeout = (byte)uint.Parse(tXmlReader.GetAttribute("OfflineTimeout"));
                mMWD7ConfigAutoreader.ReadType = (MWD7ConfigAutoreader.ReadTypes)int.Parse(tXmlReader.GetAttribute("ReadType"));
                mMWD7ConfigAutoreader.ReturnMode = (MWD7ConfigAutoreader.ReturnModeFlags)int.Parse(tXmlReader.GetAttribute("ReturnMode"));
                mMWD7ConfigAutoreader.TriggerType = (MWD7ConfigAutoreader.TriggerTypes)int.Parse(tXmlReader.GetAttribute("TriggerType"));

                // The colours are read at fixed indexes 0 to 3 from Colour0 to Colour3, so the
                // colours block's Colour array must have at least four slots.
                mMWD7ConfigColours.Colour[0] = (MWD7ConfigColours.Colours)int.Parse(tXmlReader.GetAttribute("Colour0"));
                mMWD7ConfigColours.Colour[1] = (MWD7ConfigColours.Colours)int.Parse(tXmlReader.GetAttribute("Colour1"));
                mMWD7ConfigColours.Colour[2] = (MWD7ConfigColours.Colours)int.Parse(tXmlReader.GetAttribute("Colour2"));
                mMWD7ConfigColours.Colour[3] = (MWD7ConfigColours.Colours)int.Parse(tXmlReader.GetAttribute("Colour3"));

                // Array attributes carry the entry index as a suffix; for example, port 2 reads
                // PortDirection2, InputTriggerType2 and OutputSourcePort2. Every port reads all
                // three values, whatever its direction.
                for (int lTemp0 = 0; lTemp0 < mMWD7ConfigPortTab.Length; lTemp0++)
                {
                    mMWD7ConfigPortTab[lTemp0].PortDirection = (MWD7ConfigPort.Directions)int.Parse(tXmlReader.GetAttribute("PortDirection" + lTemp0.ToString()));
                    mMWD7ConfigPortTab[lTemp0].InputTriggerType = (MWD7ConfigPort.InputsTriggersTypes)int.Parse(tXmlReader.GetAttribute("InputTriggerType" + lTemp0.ToString()));
                    mMWD7ConfigPortTab[lTemp0].OutputSource = (MWD7ConfigPort.OutputsSources)int.Parse(tXmlReader.GetAttribute("OutputSourcePort" + lTemp0.ToString()));
                }
                for (int lTemp0 = 0; lTemp0 < mMWD7ConfigSignalATab.Length; lTemp0++)
                {
                    mMWD7ConfigSignalATab[lTemp0].Function = (MWD7ConfigSignalA.Functions)int.Parse(tXmlReader.GetAttribute("Function" + lTemp0.ToString()));
                    // The index follows the input number, so In0 of entry 1 is read from In01, and
                    // In1 of entry 0 from In10.
                    mMWD7ConfigSignalATab[lTemp0].In0 = (MWD7ConfigPort.OutputsSources)int.Parse(tXmlReader.GetAttribute("In0" + lTemp0.ToString()));
                    mMWD7ConfigSignalATab[lTemp0].In1 = (MWD7ConfigPort.OutputsSources)int.Parse(tXmlReader.GetAttribute("In1" + lTemp0.ToString()));
                    mMWD7ConfigSignalATab[lTemp0].In2 = (MWD7ConfigPort.OutputsSources)int.Parse(tXmlReader.GetAttribute("In2" + lTemp0.ToString()));
                }
                for (int lTemp0 = 0; lTemp0 < mMWD7ConfigSignalBTab.Length; lTemp0++)
                {
                    // The signal B input is read from OutputSourceSignalB plus the index. This
                    // name differs from OutputSourcePort, which the ports use, so both arrays can
                    // share one element without their attribute names clashing.
                    mMWD7ConfigSignalBTab[lTemp0].In = (MWD7ConfigPort.OutputsSources)int.Parse(tXmlReader.GetAttribute("OutputSourceSignalB" + lTemp0.ToString()));
                    mMWD7ConfigSignalBTab[lTemp0].OutputSourceTransmissionType = (MWD7ConfigPort.OutputsSourcesTransmissionTypes)int.Parse(tXmlReader.GetAttribute("OutputSourceTransmissionType" + lTemp0.ToString()));
                    mMWD7ConfigSignalBTab[lTemp0].OutputPolarityType = (MWD7ConfigPort.OutputsPolaritiesTypes)int.Parse(tXmlReader.GetAttribute("OutputPolarityType" + lTemp0.ToString()));
                    // The wave timings use the same uint-to-byte parse as the byte fields of the
                    // interface block.
                    mMWD7ConfigSignalBTab[lTemp0].OutputWaveHigh = (byte)uint.Parse(tXmlReader.GetAttribute("OutputWaveHigh" + lTemp0.ToString()));
                    mMWD7ConfigSignalBTab[lTemp0].OutputWaveHoldUp = (byte)uint.Parse(tXmlReader.GetAttribute("OutputWaveHoldUp" + lTemp0.ToString()));
                    mMWD7ConfigSignalBTab[lTemp0].OutputWaveLow = (byte)uint.Parse(tXmlReader.GetAttribute("OutputWaveLow" + lTemp0.ToString()));
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one attribute per value onto the element the caller has already started, using
        /// the names and integer codes ReadXml expects. It starts and ends no element itself.
        /// </summary>
        public virtual void WriteXml(System.Xml.XmlWriter tXmlWriter)
        {
            // Enums are written as their int codes and byte fields are widened to uint, so each
            // value is plain decimal text that ReadXml parses back.
            tXmlWriter.WriteAttributeString("BaudrateRS232", ((int)mMWD7ConfigInterface.BaudrateRS232).ToString());
            tXmlWriter.WriteAttributeString("DeviceAddressRS232", ((uint)mMWD7ConfigInterface.DeviceAddressRS232).ToString());
            tXmlWriter.WriteAttributeString("BaudrateRS485", ((int)mMWD7ConfigInterface.BaudrateRS485).ToString());
            tXmlWriter.WriteAttributeString("DeviceAddressRS485", ((uint)mMWD7ConfigInterface.DeviceAddressRS485).ToString());
            tXmlWriter.WriteAttributeString("DeviceAddressOneWire", ((uint)mMWD7ConfigInterface.DeviceAddressOneWire).ToString());
            tXmlWriter.WriteAttributeString("DeviceFamilyOneWire", ((uint)mMWD7ConfigInterface.DeviceFamilyOneWire).ToString());
            tXmlWriter.WriteAttributeString("WiegandLength", ((uint)mMWD7ConfigInterface.WiegandLength).ToString());

            tXmlWriter.WriteAttributeString("TransponderType", ((int)mMWD7ConfigTransponder.TransponderType).ToString());

            tXmlWriter.WriteAttributeString("EndOfLineType", ((int)mMWD7ConfigAutoreader.EndOfLineType).ToString());
            tXmlWriter.WriteAttributeString("Extra", ((int)mMWD7ConfigAutoreader.Extra).ToString());
            tXmlWriter.WriteAttributeString("FormatType", ((int)mMWD7ConfigAutoreader.FormatType).ToString());
            tXmlWriter.WriteAttributeString("InformTypeBuzzer", ((int)mMWD7ConfigAutoreader.InformTypeBuzzer).ToString());
            tXmlWriter.WriteAttributeString("InformTypeSerial", ((int)mMWD7ConfigAutoreader.InformTypeSerial).ToString());
            tXmlWriter.WriteAttributeString("OfflineTimeout", ((uint)mMWD7ConfigAutoreader.OfflineTimeout).ToString());
            tXmlWriter.WriteAttributeString("ReadType", ((int)mMWD7ConfigAutoreader.ReadType).ToString());
            tXmlWriter.WriteAttributeString("ReturnMode", ((int)mMWD7ConfigAutoreader.ReturnMode).ToString());
            tXmlWriter.WriteAttributeString("TriggerType", ((int)mMWD7ConfigAutoreader.TriggerType).ToString());

            tXmlWriter.WriteAttributeString("Colour0", ((int)mMWD7ConfigColours.Colour[0]).ToString());
            tXmlWriter.WriteAttributeString("Colour1", ((int)mMWD7ConfigColours.Colour[1]).ToString());
            tXmlWriter.WriteAttributeString("Colour2", ((int)mMWD7ConfigColours.Colour[2]).ToString());
            tXmlWriter.WriteAttributeString("Colour3", ((int)mMWD7ConfigColours.Colour[3]).ToString());

            // Attribute names per port match ReadXml's, with the index appended; with eight ports
            // the last is OutputSourcePort7.
            for (int lTemp0 = 0; lTemp0 < mMWD7ConfigPortTab.Length; lTemp0++)
            {
                tXmlWriter.WriteAttributeString("PortDirection" + lTemp0.ToString(), ((int)mMWD7ConfigPortTab[lTemp0].PortDirection).ToString());
                tXmlWriter.WriteAttributeString("InputTriggerType" + lTemp0.ToString(), ((int)mMWD7ConfigPortTab[lTemp0].InputTriggerType).ToString());
                tXmlWriter.WriteAttributeString("OutputSourcePort" + lTemp0.ToString(), ((int)mMWD7ConfigPortTab[lTemp0].OutputSource).ToString());
            }
            for (int lTemp0 = 0; lTemp0 < mMWD7ConfigSignalATab.Length; lTemp0++)
            {
                tXmlWriter.WriteAttributeString("Function" + lTemp0.ToString(), ((int)mMWD7ConfigSignalATab[lTemp0].Function).ToString());
                tXmlWriter.WriteAttributeString("In0" + lTemp0.ToString(), ((int)mMWD7ConfigSignalATab[lTemp0].In0).ToString());
                tXmlWriter.WriteAttributeString("In1" + lTemp0.ToString(), ((int)mMWD7ConfigSignalATab[lTemp0].In1).ToString());
                tXmlWriter.WriteAttributeString("In2" + lTemp0.ToString(), ((int)mMWD7ConfigSignalATab[lTemp0].In2).ToString());
            }
            // The attribute order here differs from ReadXml's, which does no harm because ReadXml
            // looks each attribute up by name.
            for (int lTemp0 = 0; lTemp0 < mMWD7ConfigSignalBTab.Length; lTemp0++)
            {
                tXmlWriter.WriteAttributeString("OutputSourceSignalB" + lTemp0.ToString(), ((int)mMWD7ConfigSignalBTab[lTemp0].In).ToString());
                tXmlWriter.WriteAttributeString("OutputPolarityType" + lTemp0.ToString(), ((int)mMWD7ConfigSignalBTab[lTemp0].OutputPolarityType).ToString());
                tXmlWriter.WriteAttributeString("OutputSourceTransmissionType" + lTemp0.ToString(), ((int)mMWD7ConfigSignalBTab[lTemp0].OutputSourceTransmissionType).ToString());
                tXmlWriter.WriteAttributeString("OutputWaveHigh" + lTemp0.ToString(), ((uint)mMWD7ConfigSignalBTab[lTemp0].OutputWaveHigh).ToString());
                tXmlWriter.WriteAttributeString("OutputWaveHoldUp" + lTemp0.ToString(), ((uint)mMWD7ConfigSignalBTab[lTemp0].OutputWaveHoldUp).ToString());
                tXmlWriter.WriteAttributeString("OutputWaveLow" + lTemp0.ToString(), ((uint)mMWD7ConfigSignalBTab[lTemp0].OutputWaveLow).ToString());
            }
        }

        /// <summary>
        /// XmlSerializer opens the root element and calls WriteXml, writing into a UTF-16 stream
        /// whose bytes are then decoded with the same encoding. Any exception is caught and null is
        /// returned, so callers must check for null.
        /// </summary>
        public virtual string SerializeToXmlString()
        {
            try
            {
                System.IO.MemoryStream lMemoryStream = new System.IO.MemoryStream();
                System.Xml.XmlTextWriter lXMLTextWriter = new XmlTextWriter(lMemoryStream, System.Text.Encoding.Unicode);
                System.Xml.Serialization.XmlSerializer lXmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(MWD7ConfigAll));
                lXmlSerializer.Serialize(lXMLTextWriter, this);
                // BaseStream is the same MemoryStream handed to the writer; the cast only
                // retrieves it.
                lMemoryStream = (System.IO.MemoryStream)lXMLTextWriter.BaseStream;
                string lXMLString = System.Text.UnicodeEncoding.Unicode.GetString(lMemoryStream.ToArray());
                return lXMLString;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reverses SerializeToXmlString. The string is encoded to UTF-16 bytes and read back with
        /// the same encoding, and XmlSerializer builds a default instance before ReadXml fills it.
        /// Nothing is caught here: a null string throws from GetBytes, and XmlSerializer wraps
        /// errors from reading in InvalidOperationException. The result must be cast to
        /// MWD7ConfigAll.
        /// </summary>
        public static object DeserializeFromXmlString(string xmlString)
        {
            System.IO.MemoryStream lMemoryStream = new System.IO.MemoryStream(System.Text.UnicodeEncoding.Unicode.GetBytes(xmlString));
            System.Xml.Serialization.XmlSerializer lXmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(MWD7ConfigAll));
            return lXmlSerializer.Deserialize(new System.IO.StreamReader(lMemoryStream, System.Text.Encoding.Unicode));
        }

        #endregion
    }
}
