/*
 * Holds one complete set of settings (transponder, autoreader, buzzer, keyboard and one entry per
 * output port) and turns it into a single byte image or an XML form. The default constructor
 * builds default parts and gives the ports preset modes and timings. The copy constructor and
 * Clone build every part anew, and the property setters store clones of what they are given,
 * though the getters hand back the stored parts themselves. Bytes joins each part's own image in a
 * fixed order. XML goes through XmlSerializer, which calls WriteXml and ReadXml, and these keep
 * every value in attributes of one element.
 */
using System;
using System.Text;
using System.Runtime;
using System.IO;
using System.IO.Ports;

using System.Management;
using Microsoft.Win32;
using ObrivioUtilities;



namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Equals and the overloaded == and != decide equality from the parts, not from object
    /// identity; how each part compares is set by that part type's own != operator.
    /// </summary>
    public class PACDConfigAll : System.Xml.Serialization.IXmlSerializable, ICloneable
    {
        /// <summary>
        /// Both constructors create these four parts, and the setters skip null, so the other
        /// members use them without null checks.
        /// </summary>
        private PACDConfigTransponder mPACDConfigTransponder;
        private PACDConfigAutoreader mPACDConfigAutoreader;
        private PACDConfigBuzzer mPACDConfigBuzzer;
        private PACDConfigKeyboard mPACDConfigKeyboard;
        /// <summary>
        /// One entry per member of PACDConfigPort.Ports, indexed by the member cast to int; Bytes,
        /// the XML methods and the copy constructor walk it from 0 to Length - 1.
        /// </summary>
        private PACDConfigPort[] mPACDConfigPortTab;


        /// <summary>
        /// Leaves a usable config: the four parts are new default objects, and the three named
        /// ports get preset modes and wave timings.
        /// </summary>
        public PACDConfigAll()
            : base()
        {
            mPACDConfigTransponder = new PACDConfigTransponder();
            mPACDConfigAutoreader = new PACDConfigAutoreader();
            mPACDConfigBuzzer = new PACDConfigBuzzer();
            mPACDConfigKeyboard = new PACDConfigKeyboard();

            // Length is the count of Ports members, and entries are indexed by each member's int
            // value, so the members must run 0, 1, 2, ... for these indexes to stay inside the
            // table.
            mPACDConfigPortTab = new PACDConfigPort
                [Enum.GetValues(typeof
                    (PACDConfigPort.Ports)).Length];
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED1] = new PACDConfigPort();
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED2] = new PACDConfigPort();
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.BUZZER] = new PACDConfigPort();
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED1].OutputType = PACDConfigPort.OutputsTypes.CARDS;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED1].OutputPolarityType = PACDConfigPort.OutputsPolaritiesTypes.DIRECT;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED1].OutputTriggerType = PACDConfigPort.OutputsTriggersTypes.ON_STATE;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED1].OutputSignalType = PACDConfigPort.OutputsSignalTypes.DIRECT;
            // LED_RED1 is level-driven with a direct signal, while LED_RED2 and BUZZER fire on an edge
            // with a wave. The wave timings are kept for all three ports and are written to the
            // image and to XML even when the signal is direct.
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED1].OutputWaveHoldUp = 100;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED1].OutputWaveHigh = 10;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED1].OutputWaveLow = 10;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED2].OutputType = PACDConfigPort.OutputsTypes.CARDS;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED2].OutputPolarityType = PACDConfigPort.OutputsPolaritiesTypes.DIRECT;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED2].OutputTriggerType = PACDConfigPort.OutputsTriggersTypes.ON_EDGE;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED2].OutputSignalType = PACDConfigPort.OutputsSignalTypes.WAVE;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED2].OutputWaveHoldUp = 50;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED2].OutputWaveHigh = 10;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.LED_RED2].OutputWaveLow = 10;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.BUZZER].OutputType = PACDConfigPort.OutputsTypes.CARDS;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.BUZZER].OutputPolarityType = PACDConfigPort.OutputsPolaritiesTypes.DIRECT;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.BUZZER].OutputTriggerType = PACDConfigPort.OutputsTriggersTypes.ON_EDGE;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.BUZZER].OutputSignalType = PACDConfigPort.OutputsSignalTypes.WAVE;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.BUZZER].OutputWaveHoldUp = 4;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.BUZZER].OutputWaveHigh = 2;
            mPACDConfigPortTab[(int)PACDConfigPort.Ports.BUZZER].OutputWaveLow = 2;        
        }

        /// <summary>
        /// Each part is built anew through its own copy constructor rather than shared with the
        /// source; passing null throws NullReferenceException at the first field read.
        /// </summary>
        public PACDConfigAll(PACDConfigAll tPACDConfigAll)
            : base()
        {
            mPACDConfigTransponder = new PACDConfigTransponder(tPACDConfigAll.mPACDConfigTransponder);
            mPACDConfigAutoreader = new PACDConfigAutoreader(tPACDConfigAll.mPACDConfigAutoreader);
            mPACDConfigBuzzer = new PACDConfigBuzzer(tPACDConfigAll.mPACDConfigBuzzer);
            mPACDConfigKeyboard = new PACDConfigKeyboard(tPACDConfigAll.mPACDConfigKeyboard);

            mPACDConfigPortTab = new PACDConfigPort
                [Enum.GetValues(typeof
                    (PACDConfigPort.Ports)).Length];
            // Reads the source table at the same indexes, so the source must hold an entry at
            // every index; both tables take their length from the same enum.
            for (int x = 0; x < mPACDConfigPortTab.Length; x++)
                mPACDConfigPortTab[x] = new PACDConfigPort(tPACDConfigAll.mPACDConfigPortTab[x]);
        }

        /// <summary>
        /// The getter returns the stored object itself, so changes made through it change this
        /// config; the setter stores a clone and ignores null, keeping the current part.
        /// </summary>
        public PACDConfigTransponder Transponder
        {
            get
            {
                return mPACDConfigTransponder;
            }
            set
            {
                if (value != null)
                    mPACDConfigTransponder = (PACDConfigTransponder)(value.Clone());
            }
        }

        /// <summary>
        /// Same rule as Transponder: the live object goes out, a clone is stored on set, and null
        /// is ignored.
        /// </summary>
        public PACDConfigAutoreader Autoreader
        {
            get
            {
                return mPACDConfigAutoreader;
            }
            set
            {
                if (value != null)
                    mPACDConfigAutoreader = (PACDConfigAutoreader)(value.Clone());
            }
        }

        public PACDConfigBuzzer Buzzer
        {
            get
            {
                return mPACDConfigBuzzer;
            }
            set
            {
                if (value != null)
                    mPACDConfigBuzzer = (PACDConfigBuzzer)(value.Clone());
            }
        }

        public PACDConfigKeyboard Keyboard
        {
            get
            {
                return mPACDConfigKeyboard;
            }
            set
            {
                if (value != null)
                    mPACDConfigKeyboard = (PACDConfigKeyboard)(value.Clone());
            }
        }

        /// <summary>
        /// There is no setter, but the array itself is handed out, so callers can change or replace
        /// its entries in place, and those changes show in Bytes, XML and equality.
        /// </summary>
        public PACDConfigPort[] Port
        {
            get
            {
                return mPACDConfigPortTab;
            }
        }
       
        /// <summary>
        /// Layout of the result: transponder, autoreader, buzzer and keyboard images, then each
        /// port's image in index order, with nothing between them. For example, if the four parts
        /// gave 2, 3, 1 and 2 bytes, the first port's image would start at offset 8. Each part's
        /// Bytes is read twice, once for its data and once for its length.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                System.IO.MemoryStream tMemoryStream = new MemoryStream();
                tMemoryStream.Write(mPACDConfigTransponder.Bytes, 0, mPACDConfigTransponder.Bytes.Length);
                tMemoryStream.Write(mPACDConfigAutoreader.Bytes, 0, mPACDConfigAutoreader.Bytes.Length);
                tMemoryStream.Write(mPACDConfigBuzzer.Bytes, 0, mPACDConfigBuzzer.Bytes.Length);
                tMemoryStream.Write(mPACDConfigKeyboard.Bytes, 0, mPACDConfigKeyboard.Bytes.Length);
                for (int x = 0; x < mPACDConfigPortTab.Length; x++)
                {
                    tMemoryStream.Write(mPACDConfigPortTab[x].Bytes, 0, mPACDConfigPortTab[x].Bytes.Length);
                }

                return tMemoryStream.ToArray();
            }
        }

        /// <summary>
        /// Returns a new PACDConfigAll made by the copy constructor, typed as object as ICloneable
        /// requires, so callers cast it back.
        /// </summary>
        public object Clone()
        {
            return new PACDConfigAll(this);
        }

        /// <summary>
        /// Returns false for null. Otherwise the four parts are compared first and any difference
        /// stops there, then the ports are compared index by index. The loop bound comes from this
        /// table and reads x's table at the same index, relying on both having the enum's length.
        /// </summary>
        public bool Equals(PACDConfigAll x)
        {
            if (x == null)
                return false;

            if (x.mPACDConfigTransponder != this.mPACDConfigTransponder ||
                    x.mPACDConfigAutoreader != this.mPACDConfigAutoreader ||
                    x.mPACDConfigBuzzer != this.mPACDConfigBuzzer ||
                    x.mPACDConfigKeyboard != this.mPACDConfigKeyboard)
                return false;

            for (int i = 0; i < this.mPACDConfigPortTab.Length; i++)
            {
                if (x.mPACDConfigPortTab[i] != this.mPACDConfigPortTab[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The (object) cast makes the null test a plain reference check instead of calling the
        /// overloaded ==; an object of another type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            PACDConfigAll tPACDConfigAll = obj as PACDConfigAll;
            if ((object)tPACDConfigAll == null)
                return false;

            return Equals(tPACDConfigAll);
        }

        /// <summary>
        /// Built from the transponder, autoreader, buzzer and keyboard parts that Equals compares;
        /// a null part counts as 0.
        /// </summary>
        public override int GetHashCode()
        {
            // Multiplies the running value by 31 and adds each part's hash, with unchecked letting
            // overflow wrap. For example, part hashes 1, 2, 3 and 4 give ((1*31+2)*31+3)*31+4 =
            // 31810. Ports are left out, so configs that differ only in ports share a hash, which
            // still agrees with Equals.
            unchecked
            {
                int tIntHash = ((object)mPACDConfigTransponder == null) ? 0 : mPACDConfigTransponder.GetHashCode();
                tIntHash = tIntHash * 31 + (((object)mPACDConfigAutoreader == null) ? 0 : mPACDConfigAutoreader.GetHashCode());
                tIntHash = tIntHash * 31 + (((object)mPACDConfigBuzzer == null) ? 0 : mPACDConfigBuzzer.GetHashCode());
                tIntHash = tIntHash * 31 + (((object)mPACDConfigKeyboard == null) ? 0 : mPACDConfigKeyboard.GetHashCode());
                return tIntHash;
            }
        }

        /// <summary>
        /// The same reference, including both null, gives true; exactly one null gives false;
        /// otherwise Equals decides. The casts to object keep the null test from calling this
        /// operator again.
        /// </summary>
        public static bool operator ==(PACDConfigAll x, PACDConfigAll y)
        {
            if (object.ReferenceEquals(x, y))
                return true;

            if (((object)x == null) || ((object)y == null))
                return false;

            return x.Equals(y);
        }

        /// <summary>
        /// Defined through == so that the two operators always give opposite answers.
        /// </summary>
        public static bool operator !=(PACDConfigAll x, PACDConfigAll y)
        {
            return !(x == y);
        }	

        #region IXmlSerializable Members

        /// <summary>
        /// IXmlSerializable's schema hook; returning null here is the usual choice for types that
        /// implement IXmlSerializable.
        /// </summary>
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads every value from attributes of the current element, using the names WriteXml
        /// writes. If any attribute is missing or unparsable, the first failure ends the read and
        /// is passed on. Fields assigned before it keep their new values and the rest keep their
        /// old ones.
        /// </summary>
        public virtual void ReadXml(System.Xml.XmlReader tXmlReader)
        {
            try
            {
                // UInt32.Parse followed by a cast to byte keeps only the low 8 bits in the default
                // unchecked context, so "300" gives 44. A missing attribute comes back as null,
                // which Parse rejects with ArgumentNullException. Enum casts accept any integer,
                // including ones that no member names.
                this.mPACDConfigTransponder.Gain = (byte)(UInt32.Parse(tXmlReader.GetAttribute("Gain")));
                this.mPACDConfigTransponder.TransponderType = (PACDConfigTransponder.TranspondersTypes)(Int32.Parse(tXmlReader.GetAttribute("TransponderType")));

                this.mPACDConfigAutoreader.EndOfLineType = (PACDConfigAutoreader.EndOfLineTypes)(Int32.Parse(tXmlReader.GetAttribute("EndOfLineType")));
                this.mPACDConfigAutoreader.Extra = (PACDConfigAutoreader.ExtraFlags)(Int32.Parse(tXmlReader.GetAttribute("Extra")));
                this.mPACDConfigAutoreader.FormatType = (PACDConfigAutoreader.FormatTypes)(Int32.Parse(tXmlReader.GetAttribute("FormatType")));
                this.mPACDConfigAutoreader.InformTypeBuzzer = (PACDConfigAutoreader.InformTypes)(Int32.Parse(tXmlReader.GetAttribute("InformTypeBuzzer")));
                this.mPACDConfigAutoreader.InformTypeSerial = (PACDConfigAutoreader.InformTypes)(Int32.Parse(tXmlReader.GetAttribute("InformTypeSerial")));
                this.mPACDConfigAutoreader.OfflineTimeout = (byte)(UInt32.Parse(tXmlReader.GetAttribute("OfflineTimeout")));
                this.mPACDConfigAutoreader.ReadType = (PACDConfigAutoreader.ReadTypes)(Int32.Parse(tXmlReader.GetAttribute("ReadType")));
                this.mPACDConfigAutoreader.ReturnMode = (PACDConfigAutoreader.ReturnModeFlags)(Int32.Parse(tXmlReader.GetAttribute("ReturnMode")));
                this.mPACDConfigAutoreader.TriggerType = (PACDConfigAutoreader.TriggerTypes)(Int32.Parse(tXmlReader.GetAttribute("TriggerType")));

                this.mPACDConfigBuzzer.Volume = (byte)(UInt32.Parse(tXmlReader.GetAttribute("Volume")));

                // The keyboard attributes carry a "mPACDConfigKeyboard." prefix because the
                // autoreader already writes FormatType and ReturnMode on the same element; these
                // names must match WriteXml exactly.
                this.mPACDConfigKeyboard.FormatType = (PACDConfigKeyboard.FormatTypes)(Int32.Parse(tXmlReader.GetAttribute("mPACDConfigKeyboard.FormatType")));
                this.mPACDConfigKeyboard.ReturnMode = (PACDConfigKeyboard.ReturnModeFlags)(Int32.Parse(tXmlReader.GetAttribute("mPACDConfigKeyboard.ReturnMode")));
                this.mPACDConfigKeyboard.StateType = (PACDConfigKeyboard.StatesTypes)(Int32.Parse(tXmlReader.GetAttribute("mPACDConfigKeyboard.StateType")));

                // Each port's attribute names end with its index, for example OutputWaveHigh2 for
                // index 2, so the table needs the same length it had when written. The entries
                // must already exist, since they are updated in place.
                for (int i = 0; i < this.mPACDConfigPortTab.Length; i++)
                {
                    this.mPACDConfigPortTab[i].OutputPolarityType = (PACDConfigPort.OutputsPolaritiesTypes)(Int32.Parse(tXmlReader.GetAttribute("OutputPolarityType" + i)));
                    this.mPACDConfigPortTab[i].OutputTriggerType = (PACDConfigPort.OutputsTriggersTypes)(Int32.Parse(tXmlReader.GetAttribute("OutputTriggerType" + i)));
                    this.mPACDConfigPortTab[i].OutputSignalType = (PACDConfigPort.OutputsSignalTypes)(Int32.Parse(tXmlReader.GetAttribute("OutputSignalType" + i)));
                    this.mPACDConfigPortTab[i].OutputType = (PACDConfigPort.OutputsTypes)(Int32.Parse(tXmlReader.GetAttribute("OutputType" + i)));
                    this.mPACDConfigPortTab[i].OutputWaveHigh = (byte)(UInt32.Parse(tXmlReader.GetAttribute("OutputWaveHigh" + i)));
                    this.mPACDConfigPortTab[i].OutputWaveHoldUp = (byte)(UInt32.Parse(tXmlReader.GetAttribute("OutputWaveHoldUp" + i)));
                    this.mPACDConfigPortTab[i].OutputWaveLow = (byte)(UInt32.Parse(tXmlReader.GetAttribute("OutputWaveLow" + i)));
                }
            }
            catch (Exception)
            {
                // throw; passes the caught exception on unchanged, with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Writes attributes only, with no child elements or text, onto the element already open on
        /// the writer; XmlSerializer opens the root element before calling this. Enums go out as
        /// their integer values and bytes as decimal text, the forms ReadXml parses back.
        /// </summary>
        public virtual void WriteXml(System.Xml.XmlWriter tXmlWriter)
        {
            tXmlWriter.WriteAttributeString("Gain", mPACDConfigTransponder.Gain.ToString());
            tXmlWriter.WriteAttributeString("TransponderType", ((int)mPACDConfigTransponder.TransponderType).ToString());

            tXmlWriter.WriteAttributeString("EndOfLineType", ((int)mPACDConfigAutoreader.EndOfLineType).ToString());
            tXmlWriter.WriteAttributeString("Extra", ((int)mPACDConfigAutoreader.Extra).ToString());
            tXmlWriter.WriteAttributeString("FormatType", ((int)mPACDConfigAutoreader.FormatType).ToString());
            tXmlWriter.WriteAttributeString("InformTypeBuzzer", ((int)mPACDConfigAutoreader.InformTypeBuzzer).ToString());
            tXmlWriter.WriteAttributeString("InformTypeSerial", ((int)mPACDConfigAutoreader.InformTypeSerial).ToString());
            tXmlWriter.WriteAttributeString("OfflineTimeout", (mPACDConfigAutoreader.OfflineTimeout).ToString());
            tXmlWriter.WriteAttributeString("ReadType", ((int)mPACDConfigAutoreader.ReadType).ToString());
            tXmlWriter.WriteAttributeString("ReturnMode", ((int)mPACDConfigAutoreader.ReturnMode).ToString());
            tXmlWriter.WriteAttributeString("TriggerType", ((int)mPACDConfigAutoreader.TriggerType).ToString());

            tXmlWriter.WriteAttributeString("Volume", (mPACDConfigBuzzer.Volume).ToString());

            tXmlWriter.WriteAttributeString("mPACDConfigKeyboard.FormatType", ((int)mPACDConfigKeyboard.FormatType).ToString());
            tXmlWriter.WriteAttributeString("mPACDConfigKeyboard.ReturnMode", ((int)mPACDConfigKeyboard.ReturnMode).ToString());
            tXmlWriter.WriteAttributeString("mPACDConfigKeyboard.StateType", ((int)mPACDConfigKeyboard.StateType).ToString());

            // Seven attributes per port, each suffixed with the index, from OutputPolarityType0
            // through OutputWaveLow0 for index 0.
            for (int i = 0; i < this.mPACDConfigPortTab.Length; i++)
            {
                tXmlWriter.WriteAttributeString("OutputPolarityType" + i, ((int)mPACDConfigPortTab[i].OutputPolarityType).ToString());
                tXmlWriter.WriteAttributeString("OutputTriggerType" + i, ((int)mPACDConfigPortTab[i].OutputTriggerType).ToString());
                tXmlWriter.WriteAttributeString("OutputSignalType" + i, ((int)mPACDConfigPortTab[i].OutputSignalType).ToString());
                tXmlWriter.WriteAttributeString("OutputType" + i, ((int)mPACDConfigPortTab[i].OutputType).ToString());
                tXmlWriter.WriteAttributeString("OutputWaveHigh" + i, (mPACDConfigPortTab[i].OutputWaveHigh).ToString());
                tXmlWriter.WriteAttributeString("OutputWaveHoldUp" + i, (mPACDConfigPortTab[i].OutputWaveHoldUp).ToString());
                tXmlWriter.WriteAttributeString("OutputWaveLow" + i, (mPACDConfigPortTab[i].OutputWaveLow).ToString());
            }
            
        }

        /// <summary>
        /// XmlSerializer writes the root element and calls WriteXml for its content.
        /// Encoding.Unicode is UTF-16 little-endian, and the same encoding turns the stream bytes
        /// back into a string. Any exception gives null instead of being thrown, so callers must
        /// check the result.
        /// </summary>
        public virtual string SerializeToXmlString()
        {
            try
            {
                System.IO.MemoryStream tMemoryStream = new MemoryStream();

                System.Xml.XmlTextWriter xtw = new System.Xml.XmlTextWriter(tMemoryStream, Encoding.Unicode);

                System.Xml.Serialization.XmlSerializer tXmlSerializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(PACDConfigAll));
                
                tXmlSerializer.Serialize(xtw, this);
                
                // BaseStream is the stream passed to the writer, so this is the same MemoryStream;
                // ToArray copies its whole content regardless of the current position.
                tMemoryStream = (System.IO.MemoryStream)xtw.BaseStream;
                String XmlizedString = new UnicodeEncoding().GetString(tMemoryStream.ToArray());

                return XmlizedString;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Turns the string into UTF-16 bytes and reads them back with the same encoding, matching
        /// SerializeToXmlString. XmlSerializer builds a new instance through the parameterless
        /// constructor, then ReadXml overwrites its default parts. Errors are not caught here:
        /// XmlSerializer reports read failures as InvalidOperationException, and a null string
        /// throws from GetBytes. The result is typed object and needs a cast.
        /// </summary>
        public static object DeserializeFromXmlString(string xmlString)
        {
            System.IO.MemoryStream tMemoryStream = new MemoryStream(new UnicodeEncoding().GetBytes(xmlString));

            System.Xml.Serialization.XmlSerializer tXmlSerializer = 
                new System.Xml.Serialization.XmlSerializer(typeof(PACDConfigAll));
            
            return tXmlSerializer.Deserialize(new StreamReader(tMemoryStream, Encoding.Unicode));
        }        

        #endregion 
    }
}
