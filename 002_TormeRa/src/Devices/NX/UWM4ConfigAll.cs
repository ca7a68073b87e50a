/*
 * Holds the complete configuration of a UWM-4 device. It has one interface section, one autoreader
 * section, one access-control section and one events-trigger section, an array of port settings
 * sized from the Ports enum, and a fixed array of 1000 users. The parameterless constructor builds
 * a default for every part. The copy constructor, used by Clone, rebuilds each part through that
 * part's own copy constructor. Bytes joins every part's Bytes in a fixed order into one image.
 * WriteXml and ReadXml flatten the settings into attributes of a single element, and
 * SerializeToXmlString and DeserializeFromXmlString drive them through XmlSerializer as UTF-16
 * text.
 */
#region Using Directives

using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using ObrivioUtilities;
using TormeRa.Interfaces;

#endregion

//################################################################
//################################################################
//################################################################
namespace TormeRa.Devices.NX
{
    //=====================================================================
    //
    //		Main Configuration Class
    //
    //		This Class provides :
    //			- Container for UWM-4 configurations
    //			- Serializable (XML) in order to save/restore from configuration file
    //
    //=====================================================================
    public class UWM4ConfigAll : IXmlSerializable, ICloneable
    {
        //############################################################################
        //============================================================================
        //
        //		Structure
        //
        //============================================================================
        //############################################################################

        private UWM4ConfigInterface mUWM4ConfigInterface;
        /// <summary>
        /// The setter stores a clone, so later changes to the caller's object do not reach this
        /// configuration; a null value is ignored and the current section stays.
        /// </summary>
        public UWM4ConfigInterface Interface
        {
            get { return mUWM4ConfigInterface; }
            set { if (value != null) mUWM4ConfigInterface = (UWM4ConfigInterface)value.Clone(); }
        }

        private UWM4ConfigAutoreader mUWM4ConfigAutoreader;
        /// <summary>
        /// Like the other section setters, null leaves the current autoreader section unchanged and
        /// any other value is stored as its clone.
        /// </summary>
        public UWM4ConfigAutoreader Autoreader
        {
            get { return mUWM4ConfigAutoreader; }
            set { if (value != null) mUWM4ConfigAutoreader = (UWM4ConfigAutoreader)value.Clone(); }
        }

        private UWM4ConfigAccessControlModule mUWM4ConfigAccessControlModule;
        public UWM4ConfigAccessControlModule AccessControlModule
        {
            get { return mUWM4ConfigAccessControlModule; }
            set { if (value != null) mUWM4ConfigAccessControlModule = (UWM4ConfigAccessControlModule)value.Clone(); }
        }

        private UWM4ConfigEventsTrigger mUWM4ConfigEventsTrigger;
        public UWM4ConfigEventsTrigger EventsTrigger
        {
            get { return mUWM4ConfigEventsTrigger; }
            set { if (value != null) mUWM4ConfigEventsTrigger = (UWM4ConfigEventsTrigger)value.Clone(); }
        }

        private UWM4ConfigPort[] mUWM4ConfigPortTab;
        /// <summary>
        /// Only a getter: the array reference itself is returned, so callers change port settings
        /// by editing its elements in place, and the array, sized from the Ports enum, cannot be
        /// replaced.
        /// </summary>
        public UWM4ConfigPort[] Port
        {
            get { return mUWM4ConfigPortTab; }
        }

        private UWM4ConfigUser[] mUWM4ConfigUserTab;
        /// <summary>
        /// Returns the live 1000-entry user array; entries are edited in place, and both
        /// constructors fill every slot, so none is null after construction.
        /// </summary>
        public UWM4ConfigUser[] User
        {
            get { return mUWM4ConfigUserTab; }
        }

        //############################################################################
        //============================================================================
        //
        //		Properties
        //
        //============================================================================
        //############################################################################
        #region Properties

        public byte[] Bytes
        {
            // Builds a new image on each read by appending the four section images and then every
            // port and every user in index order; anything reading the image depends on this
            // order, so moving one write shifts every later offset.
            get
            {
                MemoryStream tMemoryStream = new MemoryStream();
                tMemoryStream.Write(mUWM4ConfigInterface.Bytes, 0, mUWM4ConfigInterface.Bytes.Length);
                tMemoryStream.Write(mUWM4ConfigAutoreader.Bytes, 0, mUWM4ConfigAutoreader.Bytes.Length);
                tMemoryStream.Write(mUWM4ConfigAccessControlModule.Bytes, 0, mUWM4ConfigAccessControlModule.Bytes.Length);
                tMemoryStream.Write(mUWM4ConfigEventsTrigger.Bytes, 0, mUWM4ConfigEventsTrigger.Bytes.Length);

                for (int i = 0; i < mUWM4ConfigPortTab.Length; i++)
                {
                    tMemoryStream.Write(mUWM4ConfigPortTab[i].Bytes, 0, mUWM4ConfigPortTab[i].Bytes.Length);
                }

                // The user images come last, so the total length is the four section lengths plus
                // the sum of all port lengths and all 1000 user lengths.
                for (int i = 0; i < mUWM4ConfigUserTab.Length; i++)
                {
                    tMemoryStream.Write(mUWM4ConfigUserTab[i].Bytes, 0, mUWM4ConfigUserTab[i].Bytes.Length);
                }

                return tMemoryStream.ToArray();
            }
        }
        #endregion // Properties

        //############################################################################
        //============================================================================
        //
        //		Constructor
        //
        //============================================================================
        //############################################################################
        #region Constructor
        public UWM4ConfigAll()
        {
            // Each section starts from its own default constructor; ReadXml later relies on these
            // objects existing, because it assigns into them rather than creating new ones.
            mUWM4ConfigInterface = new UWM4ConfigInterface();
            mUWM4ConfigAutoreader = new UWM4ConfigAutoreader();
            mUWM4ConfigAccessControlModule = new UWM4ConfigAccessControlModule();
            mUWM4ConfigEventsTrigger = new UWM4ConfigEventsTrigger();

            // The table length is the number of values in the Ports enum; the assignments below
            // fill indices 0 through 12, so that enum needs 13 values for every slot to be set.
            mUWM4ConfigPortTab = new UWM4ConfigPort[Enum.GetValues(typeof(UWM4ConfigPort.Ports)).Length];
            // The constructor argument fixes which directions a port may take: ports 0 and 7 are
            // input only, ports 2 to 6 output only, and ports 1 and 8 to 12 accept both.
            mUWM4ConfigPortTab[0] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.INPUT);
            mUWM4ConfigPortTab[1] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.IO);
            mUWM4ConfigPortTab[2] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.OUTPUT);
            mUWM4ConfigPortTab[3] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.OUTPUT);
            mUWM4ConfigPortTab[4] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.OUTPUT);
            mUWM4ConfigPortTab[5] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.OUTPUT);
            mUWM4ConfigPortTab[6] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.OUTPUT);
            mUWM4ConfigPortTab[7] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.INPUT);
            mUWM4ConfigPortTab[8] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.IO);
            mUWM4ConfigPortTab[9] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.IO);
            mUWM4ConfigPortTab[10] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.IO);
            mUWM4ConfigPortTab[11] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.IO);
            mUWM4ConfigPortTab[12] = new UWM4ConfigPort(UWM4ConfigPort.DirectionsAllowed.IO);

            // Every port is given a direction within its allowed set, and only the input or the
            // output settings that match that direction are assigned; the other group keeps
            // whatever UWM4ConfigPort's constructor gives it.
            mUWM4ConfigPortTab[0].PortDirection = UWM4ConfigPort.Directions.INPUT;
            mUWM4ConfigPortTab[0].InputPolarityType = UWM4ConfigPort.InputsPolaritiesTypes.INVERTED;
            mUWM4ConfigPortTab[0].InputType = UWM4ConfigPort.InputsTypes.PORT_STATE;

            // Port 1 may work both ways but starts as an inverted input, reporting through
            // PORT_STATE2 instead of PORT_STATE.
            mUWM4ConfigPortTab[1].PortDirection = UWM4ConfigPort.Directions.INPUT;
            mUWM4ConfigPortTab[1].InputPolarityType = UWM4ConfigPort.InputsPolaritiesTypes.INVERTED;
            mUWM4ConfigPortTab[1].InputType = UWM4ConfigPort.InputsTypes.PORT_STATE2;

            mUWM4ConfigPortTab[2].PortDirection = UWM4ConfigPort.Directions.OUTPUT;
            mUWM4ConfigPortTab[2].OutputPolarityType = UWM4ConfigPort.OutputsPolaritiesTypes.DIRECT;
            mUWM4ConfigPortTab[2].OutputType = UWM4ConfigPort.OutputsTypes.CARDS_FROM_DB;
            mUWM4ConfigPortTab[2].OutputTriggerType = UWM4ConfigPort.OutputsTriggersTypes.ON_STATE;
            // The three wave values are bytes; CARDS_FROM_DB outputs with an ON_STATE trigger get
            // hold-up 30, high 30 and low 0, here and on ports 4 and 5.
            mUWM4ConfigPortTab[2].OutputWaveHoldUp = 30;
            mUWM4ConfigPortTab[2].OutputWaveHigh = 30;
            mUWM4ConfigPortTab[2].OutputWaveLow = 0;

            mUWM4ConfigPortTab[3].PortDirection = UWM4ConfigPort.Directions.OUTPUT;
            mUWM4ConfigPortTab[3].OutputPolarityType = UWM4ConfigPort.OutputsPolaritiesTypes.DIRECT;
            // RS outputs triggered ON_EDGE use a hold-up of 10 with high and low both 2; port 6
            // repeats this set.
            mUWM4ConfigPortTab[3].OutputType = UWM4ConfigPort.OutputsTypes.RS;
            mUWM4ConfigPortTab[3].OutputTriggerType = UWM4ConfigPort.OutputsTriggersTypes.ON_EDGE;
            mUWM4ConfigPortTab[3].OutputWaveHoldUp = 10;
            mUWM4ConfigPortTab[3].OutputWaveHigh = 2;
            mUWM4ConfigPortTab[3].OutputWaveLow = 2;

            mUWM4ConfigPortTab[4].PortDirection = UWM4ConfigPort.Directions.OUTPUT;
            mUWM4ConfigPortTab[4].OutputPolarityType = UWM4ConfigPort.OutputsPolaritiesTypes.DIRECT;
            mUWM4ConfigPortTab[4].OutputType = UWM4ConfigPort.OutputsTypes.CARDS_FROM_DB;
            mUWM4ConfigPortTab[4].OutputTriggerType = UWM4ConfigPort.OutputsTriggersTypes.ON_STATE;
            mUWM4ConfigPortTab[4].OutputWaveHoldUp = 30;
            mUWM4ConfigPortTab[4].OutputWaveHigh = 30;
            mUWM4ConfigPortTab[4].OutputWaveLow = 0;

            mUWM4ConfigPortTab[5].PortDirection = UWM4ConfigPort.Directions.OUTPUT;
            mUWM4ConfigPortTab[5].OutputPolarityType = UWM4ConfigPort.OutputsPolaritiesTypes.DIRECT;
            mUWM4ConfigPortTab[5].OutputType = UWM4ConfigPort.OutputsTypes.CARDS_FROM_DB;
            mUWM4ConfigPortTab[5].OutputTriggerType = UWM4ConfigPort.OutputsTriggersTypes.ON_STATE;
            mUWM4ConfigPortTab[5].OutputWaveHoldUp = 30;
            mUWM4ConfigPortTab[5].OutputWaveHigh = 30;
            mUWM4ConfigPortTab[5].OutputWaveLow = 0;

            mUWM4ConfigPortTab[6].PortDirection = UWM4ConfigPort.Directions.OUTPUT;
            mUWM4ConfigPortTab[6].OutputPolarityType = UWM4ConfigPort.OutputsPolaritiesTypes.DIRECT;
            mUWM4ConfigPortTab[6].OutputType = UWM4ConfigPort.OutputsTypes.RS;
            mUWM4ConfigPortTab[6].OutputTriggerType = UWM4ConfigPort.OutputsTriggersTypes.ON_EDGE;
            mUWM4ConfigPortTab[6].OutputWaveHoldUp = 10;
            mUWM4ConfigPortTab[6].OutputWaveHigh = 2;
            mUWM4ConfigPortTab[6].OutputWaveLow = 2;

            mUWM4ConfigPortTab[7].PortDirection = UWM4ConfigPort.Directions.INPUT;
            mUWM4ConfigPortTab[7].InputPolarityType = UWM4ConfigPort.InputsPolaritiesTypes.INVERTED;
            mUWM4ConfigPortTab[7].InputType = UWM4ConfigPort.InputsTypes.PORT_STATE;

            // Ports 8 to 12 start as direct inputs of type PERMANENT_0, unlike the inverted
            // PORT_STATE inputs on ports 0, 1 and 7.
            mUWM4ConfigPortTab[8].PortDirection = UWM4ConfigPort.Directions.INPUT;
            mUWM4ConfigPortTab[8].InputPolarityType = UWM4ConfigPort.InputsPolaritiesTypes.DIRECT;
            mUWM4ConfigPortTab[8].InputType = UWM4ConfigPort.InputsTypes.PERMANENT_0;

            mUWM4ConfigPortTab[9].PortDirection = UWM4ConfigPort.Directions.INPUT;
            mUWM4ConfigPortTab[9].InputPolarityType = UWM4ConfigPort.InputsPolaritiesTypes.DIRECT;
            mUWM4ConfigPortTab[9].InputType = UWM4ConfigPort.InputsTypes.PERMANENT_0;

            mUWM4ConfigPortTab[10].PortDirection = UWM4ConfigPort.Directions.INPUT;
            mUWM4ConfigPortTab[10].InputPolarityType = UWM4ConfigPort.InputsPolaritiesTypes.DIRECT;
            mUWM4ConfigPortTab[10].InputType = UWM4ConfigPort.InputsTypes.PERMANENT_0;

            mUWM4ConfigPortTab[11].PortDirection = UWM4ConfigPort.Directions.INPUT;
            mUWM4ConfigPortTab[11].InputPolarityType = UWM4ConfigPort.InputsPolaritiesTypes.DIRECT;
            mUWM4ConfigPortTab[11].InputType = UWM4ConfigPort.InputsTypes.PERMANENT_0;

            mUWM4ConfigPortTab[12].PortDirection = UWM4ConfigPort.Directions.INPUT;
            mUWM4ConfigPortTab[12].InputPolarityType = UWM4ConfigPort.InputsPolaritiesTypes.DIRECT;
            mUWM4ConfigPortTab[12].InputType = UWM4ConfigPort.InputsTypes.PERMANENT_0;

            // The user count is a literal 1000 here and in the copy constructor, while Bytes,
            // Equals, ReadXml and WriteXml use the array length, so both constructors must change
            // together.
            mUWM4ConfigUserTab = new UWM4ConfigUser[1000];

            for (int i = 0; i < 1000; i++)
            {
                mUWM4ConfigUserTab[i] = new UWM4ConfigUser();
            }
        }

        public UWM4ConfigAll(UWM4ConfigAll tUWM4ConfigAll)
        {
            // Each part is rebuilt through its own copy constructor, so the new instance gets new
            // section, port and user objects rather than the source's references; a null source
            // throws NullReferenceException on this first access.
            mUWM4ConfigInterface = new UWM4ConfigInterface(tUWM4ConfigAll.mUWM4ConfigInterface);
            mUWM4ConfigAutoreader = new UWM4ConfigAutoreader(tUWM4ConfigAll.mUWM4ConfigAutoreader);
            mUWM4ConfigAccessControlModule = new UWM4ConfigAccessControlModule(tUWM4ConfigAll.mUWM4ConfigAccessControlModule);
            mUWM4ConfigEventsTrigger = new UWM4ConfigEventsTrigger(tUWM4ConfigAll.mUWM4ConfigEventsTrigger);

            mUWM4ConfigPortTab = new UWM4ConfigPort[Enum.GetValues(typeof(UWM4ConfigPort.Ports)).Length];
            // Copies index by index over this instance's length, which assumes the source port
            // array is at least as long; both arrays take their length from the same enum count.
            for (int i = 0; i < mUWM4ConfigPortTab.Length; i++)
            {
                mUWM4ConfigPortTab[i] = new UWM4ConfigPort(tUWM4ConfigAll.mUWM4ConfigPortTab[i]);
            }

            mUWM4ConfigUserTab = new UWM4ConfigUser[1000];
            for (int i = 0; i < mUWM4ConfigUserTab.Length; i++)
            {
                mUWM4ConfigUserTab[i] = new UWM4ConfigUser(tUWM4ConfigAll.mUWM4ConfigUserTab[i]);
            }
        }

        #endregion // constructor

        //############################################################################
        //============================================================================
        //
        //		Implemented Interfaces
        //
        //============================================================================
        //############################################################################
        //============================================================================
        //
        //		Clone
        //
        //============================================================================
        #region Clone Interface

        //============================================================================
        public object Clone()
        {
            // Clone goes through the copy constructor, so the returned object holds new part
            // objects and can be edited without touching this one; callers cast the result back to
            // UWM4ConfigAll.
            return new UWM4ConfigAll(this);
        }

        //############################################################################
        //============================================================================
        //
        //		Equals
        //
        //============================================================================
        //############################################################################
        public bool Equals(UWM4ConfigAll x)
        {
            // Compares part by part with each part type's != operator and stops at the first
            // difference, so what counts as equal depends on how those types define that operator.
            if (x == null) return false;

            if ((x.mUWM4ConfigInterface != mUWM4ConfigInterface) ||
                (x.mUWM4ConfigAutoreader != mUWM4ConfigAutoreader) ||
                (x.mUWM4ConfigAccessControlModule != mUWM4ConfigAccessControlModule) ||
                (x.mUWM4ConfigEventsTrigger != mUWM4ConfigEventsTrigger))
                return false;

            // The loops run over this instance's array lengths and index the other instance's
            // arrays with the same index; instances built by these constructors have matching
            // lengths.
            for (int i = 0; i < mUWM4ConfigPortTab.Length; i++)
            {
                if (x.mUWM4ConfigPortTab[i] != mUWM4ConfigPortTab[i])
                    return false;
            }

            for (int i = 0; i < mUWM4ConfigUserTab.Length; i++)
            {
                if (x.mUWM4ConfigUserTab[i] != mUWM4ConfigUserTab[i])
                    return false;
            }

            return true;
        }

        //============================================================================
        public override bool Equals(Object obj)
        {
            // Any object that is not a UWM4ConfigAll, including null, compares unequal; the cast
            // to Object makes the null test a reference check instead of a call to the overloaded
            // == below.
            if (obj == null) return false;
            UWM4ConfigAll tUWM4ConfigAll = obj as UWM4ConfigAll;
            if ((Object)tUWM4ConfigAll == null)
                return false;
            else
                return Equals(tUWM4ConfigAll);
        }

        //============================================================================
        public override int GetHashCode()
        {
            // Only the autoreader feeds the hash, so configurations that differ elsewhere share a
            // hash code and Equals must tell them apart; a null autoreader gives 0.
            return (mUWM4ConfigAutoreader == null) ? 0 : mUWM4ConfigAutoreader.GetHashCode();
        }

        //============================================================================
        public static bool operator ==(UWM4ConfigAll x, UWM4ConfigAll y)
        {
            // ReferenceEquals covers the same instance and two nulls, so null == null is true
            // without calling Equals.
            if (System.Object.ReferenceEquals(x, y))
                return true;
            // Casting to object keeps these null tests from calling this operator again and
            // recursing.
            if (((object)x == null) || ((object)y == null))
                return false;
            return x.Equals(y);
        }
        public static bool operator !=(UWM4ConfigAll x, UWM4ConfigAll y)
        {
            // Defined as the negation of ==, so the two operators always give opposite answers.
            return !(x == y);
        }

        #endregion // clone interface

        //============================================================================
        //
        //		XML serialization interface
        //
        //============================================================================
        #region XML

        //============================================================================
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            // No schema is offered; XmlSerializer works through ReadXml and WriteXml alone.
            return null;
        }

        //----------------------------------------------------------------------------
        // Deserialize
        //		- this is a bit messy, better to deser using a tmp object and casting into this
        //		  but ... at least, it works
        //        			
        //----------------------------------------------------------------------------
        public virtual void ReadXml(XmlReader tXmlReader)
        {
            // Values are assigned one by one into the existing objects, so if a parse fails
            // partway, earlier fields keep their new values and later ones keep their old ones.
            try
            {
                // All values come from attributes of the reader's current element, named exactly
                // as WriteXml writes them; a missing attribute gives null and Int32.Parse then
                // throws ArgumentNullException, while non-numeric text throws FormatException.
                this.mUWM4ConfigInterface.BaudrateRS485 = (CommunicationInterfaceConfigSerial.Baudrates)Int32.Parse(tXmlReader.GetAttribute("BaudrateRS485"));
                // Byte fields go through UInt32.Parse and an unchecked cast, so only the low 8
                // bits survive: "300" becomes 44, and a negative value throws OverflowException.
                this.mUWM4ConfigInterface.DeviceAddressRS485 = (byte)UInt32.Parse(tXmlReader.GetAttribute("DeviceAddressRS485"));

                // Enum casts from Int32 accept any integer, so a number that matches no named
                // value is stored as it is without error.
                this.mUWM4ConfigAutoreader.EndOfLineType = (UWM4ConfigAutoreader.EndOfLineTypes)Int32.Parse(tXmlReader.GetAttribute("EndOfLineType"));
                this.mUWM4ConfigAutoreader.Extra = (UWM4ConfigAutoreader.ExtraFlags)Int32.Parse(tXmlReader.GetAttribute("Extra"));
                this.mUWM4ConfigAutoreader.FormatType = (UWM4ConfigAutoreader.FormatTypes)Int32.Parse(tXmlReader.GetAttribute("FormatType"));
                this.mUWM4ConfigAutoreader.InformTypeBuzzer = (UWM4ConfigAutoreader.InformTypes)Int32.Parse(tXmlReader.GetAttribute("InformTypeBuzzer"));
                this.mUWM4ConfigAutoreader.InformTypeSerial = (UWM4ConfigAutoreader.InformTypes)Int32.Parse(tXmlReader.GetAttribute("InformTypeSerial"));
                this.mUWM4ConfigAutoreader.OfflineTimeout = (byte)UInt32.Parse(tXmlReader.GetAttribute("OfflineTimeout"));
                this.mUWM4ConfigAutoreader.ReturnMode = (UWM4ConfigAutoreader.ReturnModeFlags)Int32.Parse(tXmlReader.GetAttribute("ReturnMode"));
                this.mUWM4ConfigAutoreader.TriggerType = (UWM4ConfigAutoreader.TriggerTypes)Int32.Parse(tXmlReader.GetAttribute("TriggerType"));

                this.mUWM4ConfigAccessControlModule.State = (UWM4ConfigAccessControlModule.States)Int32.Parse(tXmlReader.GetAttribute("State"));

                this.mUWM4ConfigEventsTrigger.CardTriggers = (UWM4ConfigEventsTrigger.CardTriggersFlags)Int32.Parse(tXmlReader.GetAttribute("CardTriggers"));
                // PortTriggersInt is read and written as a plain integer rather than through an
                // enum cast.
                this.mUWM4ConfigEventsTrigger.PortTriggersInt = Int32.Parse(tXmlReader.GetAttribute("PortTriggersInt"));

                // Attribute names carry the port index, such as InputType3 or OutputWaveLow12, and
                // both input and output settings are read for every port whatever its direction;
                // PortDirection is assigned last.
                for (int i = 0; i < mUWM4ConfigPortTab.Length; i++)
                {
                    this.mUWM4ConfigPortTab[i].InputPolarityType = (UWM4ConfigPort.InputsPolaritiesTypes)Int32.Parse(tXmlReader.GetAttribute("InputPolarityType" + i.ToString()));
                    this.mUWM4ConfigPortTab[i].InputType = (UWM4ConfigPort.InputsTypes)Int32.Parse(tXmlReader.GetAttribute("InputType" + i.ToString()));
                    this.mUWM4ConfigPortTab[i].OutputPolarityType = (UWM4ConfigPort.OutputsPolaritiesTypes)Int32.Parse(tXmlReader.GetAttribute("OutputPolarityType" + i.ToString()));
                    this.mUWM4ConfigPortTab[i].OutputTriggerType = (UWM4ConfigPort.OutputsTriggersTypes)Int32.Parse(tXmlReader.GetAttribute("OutputTriggerType" + i.ToString()));
                    this.mUWM4ConfigPortTab[i].OutputType = (UWM4ConfigPort.OutputsTypes)Int32.Parse(tXmlReader.GetAttribute("OutputType" + i.ToString()));
                    this.mUWM4ConfigPortTab[i].OutputWaveHigh = (byte)UInt32.Parse(tXmlReader.GetAttribute("OutputWaveHigh" + i.ToString()));
                    this.mUWM4ConfigPortTab[i].OutputWaveHoldUp = (byte)UInt32.Parse(tXmlReader.GetAttribute("OutputWaveHoldUp" + i.ToString()));
                    this.mUWM4ConfigPortTab[i].OutputWaveLow = (byte)UInt32.Parse(tXmlReader.GetAttribute("OutputWaveLow" + i.ToString()));
                    this.mUWM4ConfigPortTab[i].PortDirection = (UWM4ConfigPort.Directions)Int32.Parse(tXmlReader.GetAttribute("PortDirection" + i.ToString()));
                }

                // Each user's RFID comes from the attributes RFID0 through RFID999, converted by
                // Utilities.ConvertStrToByteArray.
                for (int i = 0; i < mUWM4ConfigUserTab.Length; i++)
                {
                    this.mUWM4ConfigUserTab[i].RFID = Utilities.ConvertStrToByteArray(tXmlReader.GetAttribute("RFID" + i.ToString()));
                }
            }
            catch
            {
                // Every parse failure is passed on to the caller.
                throw;
            }
        }
        //----------------------------------------------------------------------------
        // Serialize
        //		- this is a bit messy, better to ser a tmp object. but ... at least, it works
        //
        //----------------------------------------------------------------------------
        public virtual void WriteXml(XmlWriter tXmlWriter)
        {
            // Writes attributes only, onto the element the caller has opened; enums are written as
            // their integer values and byte fields as decimal text, matching the parsing in
            // ReadXml.
            tXmlWriter.WriteAttributeString("BaudrateRS485", ((int)this.mUWM4ConfigInterface.BaudrateRS485).ToString());
            tXmlWriter.WriteAttributeString("DeviceAddressRS485", this.mUWM4ConfigInterface.DeviceAddressRS485.ToString());

            tXmlWriter.WriteAttributeString("EndOfLineType", ((int)this.mUWM4ConfigAutoreader.EndOfLineType).ToString());
            tXmlWriter.WriteAttributeString("Extra", ((int)this.mUWM4ConfigAutoreader.Extra).ToString());
            tXmlWriter.WriteAttributeString("FormatType", ((int)this.mUWM4ConfigAutoreader.FormatType).ToString());
            tXmlWriter.WriteAttributeString("InformTypeBuzzer", ((int)this.mUWM4ConfigAutoreader.InformTypeBuzzer).ToString());
            tXmlWriter.WriteAttributeString("InformTypeSerial", ((int)this.mUWM4ConfigAutoreader.InformTypeSerial).ToString());
            tXmlWriter.WriteAttributeString("OfflineTimeout", this.mUWM4ConfigAutoreader.OfflineTimeout.ToString());
            tXmlWriter.WriteAttributeString("ReturnMode", ((int)this.mUWM4ConfigAutoreader.ReturnMode).ToString());
            tXmlWriter.WriteAttributeString("TriggerType", ((int)this.mUWM4ConfigAutoreader.TriggerType).ToString());

            tXmlWriter.WriteAttributeString("State", ((int)this.mUWM4ConfigAccessControlModule.State).ToString());

            tXmlWriter.WriteAttributeString("CardTriggers", ((int)this.mUWM4ConfigEventsTrigger.CardTriggers).ToString());
            tXmlWriter.WriteAttributeString("PortTriggersInt", this.mUWM4ConfigEventsTrigger.PortTriggersInt.ToString());


            // Every attribute name here must match its counterpart in ReadXml, including the index
            // suffix; with 13 ports this loop adds 117 attributes.
            for (int i = 0; i < mUWM4ConfigPortTab.Length; i++)
            {
                tXmlWriter.WriteAttributeString("InputPolarityType" + i.ToString(), ((int)this.mUWM4ConfigPortTab[i].InputPolarityType).ToString());
                tXmlWriter.WriteAttributeString("InputType" + i.ToString(), ((int)this.mUWM4ConfigPortTab[i].InputType).ToString());
                tXmlWriter.WriteAttributeString("OutputPolarityType" + i.ToString(), ((int)this.mUWM4ConfigPortTab[i].OutputPolarityType).ToString());
                tXmlWriter.WriteAttributeString("OutputTriggerType" + i.ToString(), ((int)this.mUWM4ConfigPortTab[i].OutputTriggerType).ToString());
                tXmlWriter.WriteAttributeString("OutputType" + i.ToString(), ((int)this.mUWM4ConfigPortTab[i].OutputType).ToString());
                tXmlWriter.WriteAttributeString("OutputWaveHigh" + i.ToString(), this.mUWM4ConfigPortTab[i].OutputWaveHigh.ToString());
                tXmlWriter.WriteAttributeString("OutputWaveHoldUp" + i.ToString(), this.mUWM4ConfigPortTab[i].OutputWaveHoldUp.ToString());
                tXmlWriter.WriteAttributeString("OutputWaveLow" + i.ToString(), this.mUWM4ConfigPortTab[i].OutputWaveLow.ToString());
                tXmlWriter.WriteAttributeString("PortDirection" + i.ToString(), ((int)this.mUWM4ConfigPortTab[i].PortDirection).ToString());
            }

            // One RFID attribute per user, so the element holds 13 section attributes, the port
            // attributes and 1000 RFID attributes; with 13 ports that makes 1130 in all.
            for (int i = 0; i < mUWM4ConfigUserTab.Length; i++)
            {
                tXmlWriter.WriteAttributeString("RFID" + i.ToString(), Utilities.ConvertByteArrayToStr(this.mUWM4ConfigUserTab[i].RFID));
            }
        }


        //============================================================================
        // Serialize To XML String
        //============================================================================
        public virtual string SerializeToXmlString()
        {
            try
            {
                MemoryStream tMemoryStream = new MemoryStream();
                // The writer encodes UTF-16 into an in-memory stream, and those bytes are later
                // decoded with UnicodeEncoding, so the encoder and decoder agree.
                XmlTextWriter tXmlTextWriter = new XmlTextWriter(tMemoryStream, Encoding.Unicode);
                // Because the type implements IXmlSerializable, XmlSerializer calls WriteXml to
                // fill the root element it writes.
                XmlSerializer tXmlSerializer = new XmlSerializer(typeof(UWM4ConfigAll));

                tXmlSerializer.Serialize(tXmlTextWriter, this);

                tMemoryStream = (MemoryStream)tXmlTextWriter.BaseStream;

                string tStr = new UnicodeEncoding().GetString(tMemoryStream.ToArray());

                return tStr;
            }
            catch
            {
                // Any failure yields null instead of an exception, so callers need to test the
                // result.
                return null;
            }
        }

        //============================================================================
        // Deserialize From XML String
        //============================================================================
        public static object DeserializeFromXmlString(string xmlString)
        {
            // The string is turned back into UTF-16 bytes and read with the same encoding that
            // SerializeToXmlString uses; a null string throws here.
            MemoryStream tMemoryStream = new MemoryStream(new UnicodeEncoding().GetBytes(xmlString));
            XmlSerializer tXmlSerializer = new XmlSerializer(typeof(UWM4ConfigAll));

            // XmlSerializer creates a fresh instance with the parameterless constructor and then
            // calls ReadXml, so any field ReadXml does not assign keeps its constructor default.
            // Errors from ReadXml reach the caller wrapped in InvalidOperationException, and the
            // result must be cast to UWM4ConfigAll.
            return tXmlSerializer.Deserialize(new StreamReader(tMemoryStream, Encoding.Unicode));
        }
        #endregion // XML
    }; // UWM4ConfigAll
}; // TormeRa.Devices.NX
