using System;
using System.Text;
using System.IO;
using System.Xml; // XmlTextWriter
using System.Xml.Serialization;

using TormeRa.Interfaces; // CommunicationInterfaceConfigSerial

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Classe : PACPConfigPort
    /// </summary>
    public class PACPConfigPort : ICloneable
    {
        /************************************************************
         * public enum
         ***********************************************************/
        /// <summary>
        /// Enumeration : Ports
        /// </summary>
        public enum Ports
        {
            LED_RED1 = 0,
            LED_RED2 = 1,
            RESERVED = 2,
            BUZZER = 3
        }

        /// <summary>
        /// Enumeration : DirectionsAllowed
        /// </summary>
        public enum DirectionsAllowed
        {
            OUTPUT = 0x00
        }

        /// <summary>
        /// Enumeration : Directions
        /// </summary>
        public enum Directions
        {
            OUTPUT = 0x00
        }

        /// <summary>
        /// Enumeration : OutputsPolaritiesTypes
        /// </summary>
        public enum OutputsPolaritiesTypes
        {
            INVERTED = 0x00,
            DIRECT = 0x01
        }

        /// <summary>
        /// Enumeration : OutputsTriggersTypes
        /// </summary>
        public enum OutputsTriggersTypes
        {
            ON_STATE = 0x00,
            ON_EDGE = 0x02
        }

        /// <summary>
        /// Enumeration : OutputsTypes
        /// </summary>
        public enum OutputsTypes
        {
            PERMANENT_0 = 0x00,
            PERMANENT_1 = 0x01,
            RS = 0x02,
            RS_AUTO_LOW = 0x03
        }

        /************************************************************
         * public const
         ***********************************************************/
        /// <summary>
        /// Constante : OUTPUTS_POLARITIES_TYPES_MASK
        /// </summary>
        public const byte OUTPUTS_POLARITIES_TYPES_MASK = 0x01;

        /// <summary>
        /// Constante : OUTPUTS_TRIGGERS_TYPES_MASK
        /// </summary>
        public const byte OUTPUTS_TRIGGERS_TYPES_MASK = 0x02;

        /************************************************************
         * private
         ***********************************************************/
        private DirectionsAllowed mDirectionAllowed;

        private Directions mDirection;

        /// <summary>
        /// DIRECT is the default polarity, so a port that is never configured still encodes bit 0
        /// of byte 1 as set.
        /// </summary>
        private OutputsPolaritiesTypes mOutputPolarityType = OutputsPolaritiesTypes.DIRECT;

        private OutputsTriggersTypes mOutputTriggerType;

        private OutputsTypes mOutputType;

        private byte mByteOutputWaveHoldUp;

        private byte mByteOutputWaveLow;

        private byte mByteOutputWaveHigh;

        /// <summary>
        /// Constructeur
        /// </summary>
        public PACPConfigPort()
        {
        }

        /// <summary>
        /// Constructeur par recopie
        /// </summary>
        public PACPConfigPort(PACPConfigPort tPACPConfigPort)
        {
            this.mDirectionAllowed = tPACPConfigPort.mDirectionAllowed;
            this.mDirection = tPACPConfigPort.mDirection;
            this.mOutputPolarityType = tPACPConfigPort.mOutputPolarityType;
            this.mOutputTriggerType = tPACPConfigPort.mOutputTriggerType;
            this.mOutputType = tPACPConfigPort.mOutputType;

            this.mByteOutputWaveHoldUp = tPACPConfigPort.mByteOutputWaveHoldUp;
            this.mByteOutputWaveLow = tPACPConfigPort.mByteOutputWaveLow;
            this.mByteOutputWaveHigh = tPACPConfigPort.mByteOutputWaveHigh;
        }

        /// <summary>
        /// Accesseur en lecture et écriture : OutputPolarityType
        /// </summary>
        public OutputsPolaritiesTypes OutputPolarityType
        {
            get
            {
                return this.mOutputPolarityType;
            }
            set
            {
                this.mOutputPolarityType = value;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : OutputTriggerType
        /// </summary>
        public OutputsTriggersTypes OutputTriggerType
        {
            get
            {
                return this.mOutputTriggerType;
            }
            set
            {
                this.mOutputTriggerType = value;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : OutputType
        /// </summary>
        public OutputsTypes OutputType
        {
            get
            {
                return this.mOutputType;
            }
            set
            {
                this.mOutputType = value;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : OutputWaveHoldUp
        /// </summary>
        public byte OutputWaveHoldUp
        {
            get
            {
                return this.mByteOutputWaveHoldUp;
            }
            set
            {
                this.mByteOutputWaveHoldUp = value;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : OutputWaveLow
        /// </summary>
        public byte OutputWaveLow
        {
            get
            {
                return this.mByteOutputWaveLow;
            }
            set
            {
                this.mByteOutputWaveLow = value;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : OutputWaveHigh
        /// </summary>
        public byte OutputWaveHigh
        {
            get
            {
                return this.mByteOutputWaveHigh;
            }
            set
            {
                this.mByteOutputWaveHigh = value;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Bytes
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] byteTabPACPConfigPortBytes = new byte[6]; // 6 : nombre maximum d’octets du bloc concernant les ports

                // octet_0
                byteTabPACPConfigPortBytes[0] = (byte)this.mDirection; // port unidirectionnel

                // octet_1 : ce champ n'est pas utilisé lorsque le champ ‘mode du port’ du bloc décrivant chaque port vaut 0.
                byteTabPACPConfigPortBytes[1] = (byte)((byte)this.mOutputPolarityType | (byte)this.mOutputTriggerType);

                // octet_2 : ce champ n'est pas utilisé lorsque le champ ‘mode du port’ du bloc décrivant chaque port vaut 0.
                byteTabPACPConfigPortBytes[2] = (byte)this.mOutputType; // impulsion_1

                // Bytes 3 to 5 are the raw wave timings (hold-up, low, high) and are stored
                // unchanged.
                byteTabPACPConfigPortBytes[3] = this.mByteOutputWaveHoldUp;
                byteTabPACPConfigPortBytes[4] = this.mByteOutputWaveLow;
                byteTabPACPConfigPortBytes[5] = this.mByteOutputWaveHigh;

                return byteTabPACPConfigPortBytes;
            }
            set
            {
                // A null buffer or one shorter than 6 bytes is ignored without error, and the
                // previous values are kept.
                if (value == null || value.Length < 6)
                    return;

                // The direction byte is cast without being checked, so any value, even one with no
                // matching enum member, is stored as given.
                this.mDirection = (Directions)value[0];

                // Bit 0 of byte 1 gives the polarity and bit 1 gives the trigger. Any other bits
                // are dropped, so the byte 0xFF reads back as DIRECT and ON_EDGE, which re-encode
                // to 0x03.
                this.mOutputPolarityType = (OutputsPolaritiesTypes)(value[1] & PACPConfigPort.OUTPUTS_POLARITIES_TYPES_MASK);
                this.mOutputTriggerType = (OutputsTriggersTypes)(value[1] & PACPConfigPort.OUTPUTS_TRIGGERS_TYPES_MASK);

                this.mOutputType = (OutputsTypes)value[2];
                this.mByteOutputWaveHoldUp = value[3];
                this.mByteOutputWaveLow = value[4];
                this.mByteOutputWaveHigh = value[5];
            }
        }

        /// <summary>
        /// Redefinition de la methode ICloneable.Clone
        /// </summary>
        /// <returns>object</returns>
        public object Clone()
        {
            return new PACPConfigPort(this);
        }

        /// <summary>
        /// Methode : Equals
        /// </summary>
        public bool Equals(PACPConfigPort x)
        {
            // si parametre est nul, renvoyer faux
            if ((Object)x == null) {
                return false;
            }

            // renvoie faux si les champs ne sont pas egaux
            if ((x.mDirectionAllowed != this.mDirectionAllowed) ||
                (x.mDirection != this.mDirection) ||
                (x.mOutputPolarityType != this.mOutputPolarityType) ||
                (x.mOutputTriggerType != this.mOutputTriggerType) ||
                (x.mOutputType != this.mOutputType) ||
                (x.mByteOutputWaveHoldUp != this.mByteOutputWaveHoldUp) ||
                (x.mByteOutputWaveLow != this.mByteOutputWaveLow) ||
                (x.mByteOutputWaveHigh != this.mByteOutputWaveHigh)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Redefinition de la methode Object.Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == (Object)null) {
                return false;
            }

            PACPConfigPort tPACPConfigPort = obj as PACPConfigPort;
            if ((Object)tPACPConfigPort == null) {
                return false;
            }

            return Equals(tPACPConfigPort);
        }

        /// <summary>
        /// Redefinition de la methode Object.GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the fields that Equals compares.
            unchecked
            {
                int tIntHash = (int)this.mDirectionAllowed;
                tIntHash = tIntHash * 31 + (int)this.mDirection;
                tIntHash = tIntHash * 31 + (int)this.mOutputPolarityType;
                tIntHash = tIntHash * 31 + (int)this.mOutputTriggerType;
                tIntHash = tIntHash * 31 + (int)this.mOutputType;
                tIntHash = tIntHash * 31 + this.mByteOutputWaveHoldUp;
                tIntHash = tIntHash * 31 + this.mByteOutputWaveLow;
                tIntHash = tIntHash * 31 + this.mByteOutputWaveHigh;
                return tIntHash;
            }
        }

        /// <summary>
        /// Surcharge de l'operateur ==
        /// </summary>
        public static bool operator ==(PACPConfigPort x, PACPConfigPort y)
        {
            // si meme reference
            // ou si les deux objets ont pour valeur null
            // alors les objets sont egaux
            if (System.Object.ReferenceEquals(x, y)) {
                return true;
            }

            // si x ou y a pour valeur null, renvoyer faux
            if (((Object)x == null) || ((Object)y == null)) {
                return false;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Surcharge de l'opérateur !=
        /// </summary>
        /// <param name="x">instance de l'objet</param>
        public static bool operator !=(PACPConfigPort x, PACPConfigPort y)
        {
            // utiliser l'opérateur == défini dans la classe
            return !(x == y);
        }
    } // class PACPConfigPort { }

    /// <summary>
    /// Classe : PACPConfigBuzzer
    /// </summary>
    public class PACPConfigBuzzer : ICloneable
    {
        /************************************************************
         * public const
         ***********************************************************/
        /// <summary>
        /// Constante : VOLUME_MIN
        /// </summary>
        public const int VOLUME_MIN = 0;

        /// <summary>
        /// Constante : VOLUME_MAX
        /// </summary>
        public const int VOLUME_MAX = 15;


        /************************************************************
         * private
         ***********************************************************/
        private byte mByteVolume = 8;

        /// <summary>
        /// Constructeur
        /// </summary>
        public PACPConfigBuzzer()
        {
        }

        /// <summary>
        /// Constructeur alternatif
        /// </summary>
        public PACPConfigBuzzer(byte[] tByteTab)
        {
            // A null or empty buffer leaves the default volume of 8 in place.
            this.Bytes = tByteTab;
        }

        /// <summary>
        /// Constructeur par recopie
        /// </summary>
        public PACPConfigBuzzer(PACPConfigBuzzer tPACPConfigBuzzer)
        {
            this.mByteVolume = tPACPConfigBuzzer.mByteVolume;
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Volume
        /// </summary>
        public byte Volume
        {
            get
            {
                return this.mByteVolume;
            }
            set
            {
                this.mByteVolume = value;
                if (this.mByteVolume < PACPConfigBuzzer.VOLUME_MIN)
                    this.mByteVolume = PACPConfigBuzzer.VOLUME_MIN;
                // Volume is a byte, so it can never be below VOLUME_MIN (0). Only the upper clamp
                // can change a value, for example 200 becomes 15.
                if (this.mByteVolume > PACPConfigBuzzer.VOLUME_MAX)
                    this.mByteVolume = PACPConfigBuzzer.VOLUME_MAX;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Bytes
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] byteTabPACPConfigBuzzerBytes = new byte[] {
                    this.mByteVolume
                    };

                return byteTabPACPConfigBuzzerBytes;
            }
            set
            {
                // verification si buffer valide
                if (value == null || value.Length < 1)
                    return;

                // This path skips the 0..15 clamp that the Volume setter applies, so a raw block
                // can carry a volume above 15, which then appears in the XML unchanged.
                this.mByteVolume = value[0];
            }
        }

        /// <summary>
        /// Redefinition de la methode ICloneable.Clone
        /// </summary>
        /// <returns>object</returns>
        public object Clone()
        {
            return new PACPConfigBuzzer(this);
        }

        /// <summary>
        /// Methode : Equals
        /// </summary>
        public bool Equals(PACPConfigBuzzer x)
        {
            // si parametre est nul, renvoyer faux
            if ((Object)x == null)
            {
                return false;
            }

            // renvoie faux si les champs ne sont pas egaux
            if ((x.mByteVolume != this.mByteVolume))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Redefinition de la methode Object.Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == (Object)null)
            {
                return false;
            }

            PACPConfigBuzzer tPACPConfigBuzzer = obj as PACPConfigBuzzer;
            if ((Object)tPACPConfigBuzzer == null)
            {
                return false;
            }

            return this.Equals(tPACPConfigBuzzer);
        }

        /// <summary>
        /// Redefinition de la methode Object.GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            return this.mByteVolume;
        }

        /// <summary>
        /// Surcharge de l'operateur ==
        /// </summary>
        public static bool operator ==(PACPConfigBuzzer x, PACPConfigBuzzer y)
        {
            // si meme reference
            // ou si les deux objets ont pour valeur null
            // alors les objets sont egaux
            if (System.Object.ReferenceEquals(x, y)) {
                return true;
            }

            // si x ou y a pour valeur null, renvoyer faux
            if (((Object)x == null) || ((Object)y == null)) {
                return false;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Surcharge de l'opérateur !=
        /// </summary>
        /// <param name="x">instance de l'objet</param>
        public static bool operator !=(PACPConfigBuzzer x, PACPConfigBuzzer y)
        {
            // utiliser l'opérateur == défini dans la classe
            return !(x == y);
        }
    } // class PACPConfigBuzzer { }

    /// <summary>
    /// Classe : PACPConfigKeyboard
    /// </summary>
    public class PACPConfigKeyboard : ICloneable
    {
        /************************************************************
         * public enums
         ***********************************************************/
        /// <summary>
        /// Enumeration : StatesTypes
        /// </summary>
        public enum StatesTypes
        {
            DISABLED = 0x00,
            ENABLED = 0x01
        }

        /// <summary>
        /// Enumeration : ReturnModeFlags
        /// </summary>
        [FlagsAttribute]
        public enum ReturnModeFlags
        {
            NONE = 0x00,
            SIMULATE_ENTER = 0x02,
            INVERTED = 0x04
        }

        /// <summary>
        /// Enumeration : FormatTypes
        /// </summary>
        public enum FormatTypes
        {
            DECIMAL = 0x00,
            HEX = 0x08
        }

        /************************************************************
         * public const
         ***********************************************************/
        /// <summary>
        /// Constante : STATE_TYPE_MASK
        /// </summary>
        public const byte STATE_TYPE_MASK = 0x01;

        /// <summary>
        /// Constante : RETURN_MODE_FLAGS_MASK
        /// </summary>
        public const byte RETURN_MODE_FLAGS_MASK = 0x06;

        /// <summary>
        /// Constante : FORMAT_TYPE_MASK
        /// </summary>
        public const byte FORMAT_TYPE_MASK = 0x08;

        /************************************************************
         * private
         ***********************************************************/
        private StatesTypes mStateType;

        private ReturnModeFlags mReturnModeFlags;

        /// <summary>
        /// HEX is the default format, so a fresh instance encodes bit 3 as set (0x08).
        /// </summary>
        private FormatTypes mFormatType = FormatTypes.HEX;

        /// <summary>
        /// Constructeur
        /// </summary>
        public PACPConfigKeyboard()
        {
        }

        /// <summary>
        /// Constructeur alternatif
        /// </summary>
        public PACPConfigKeyboard(byte[] tByteTab)
        {
            this.Bytes = tByteTab;
        }

        /// <summary>
        /// Constructeur par recopie
        /// </summary>
        public PACPConfigKeyboard(PACPConfigKeyboard tPACPConfigKeyboard)
        {
            this.mStateType = tPACPConfigKeyboard.mStateType;
            this.mFormatType = tPACPConfigKeyboard.mFormatType;
            this.mReturnModeFlags = tPACPConfigKeyboard.mReturnModeFlags;
        }

        /// <summary>
        /// Accesseur en lecture et écriture : StateType
        /// </summary>
        public StatesTypes StateType
        {
            get
            {
                return this.mStateType;
            }
            set
            {
                this.mStateType = value;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : FormatType
        /// </summary>
        public FormatTypes FormatType
        {
            get
            {
                return this.mFormatType;
            }
            set
            {
                this.mFormatType = value;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : ReturnMode
        /// </summary>
        public ReturnModeFlags ReturnMode
        {
            get
            {
                return this.mReturnModeFlags;
            }
            set
            {
                this.mReturnModeFlags = value;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : ReturnModeInverted
        /// </summary>
        public bool ReturnModeInverted
        {
            get
            {
                if ((this.mReturnModeFlags & ReturnModeFlags.INVERTED) != 0)
                    return true;
                else
                    return false;
            }
            set
            {
                // Only the INVERTED bit is changed here, and SIMULATE_ENTER is left as it was.
                if (value)
                    this.mReturnModeFlags |= ReturnModeFlags.INVERTED;
                else
                    this.mReturnModeFlags &= ~ReturnModeFlags.INVERTED;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : ReturnModeSimulateEnter
        /// </summary>
        public bool ReturnModeSimulateEnter
        {
            get
            {
                if ((this.mReturnModeFlags & ReturnModeFlags.SIMULATE_ENTER) != 0)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    this.mReturnModeFlags |= ReturnModeFlags.SIMULATE_ENTER;
                else
                    this.mReturnModeFlags &= ~ReturnModeFlags.SIMULATE_ENTER;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Bytes
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] byteTabPACPConfigKeyboardBytes = new byte[1];

                int tTempInt = 0;
                // The three fields occupy disjoint bits, so OR packs them without interference.
                // ENABLED, HEX and INVERTED together give 0x0D.
                tTempInt |= (int)this.mStateType;
                tTempInt |= (int)this.mFormatType;
                tTempInt |= (int)this.mReturnModeFlags;
                byteTabPACPConfigKeyboardBytes[0] = (byte)tTempInt;

                return byteTabPACPConfigKeyboardBytes;
            }
            set
            {
                // verification si buffer valide
                if (value == null || value.Length < 1)
                    return;

                int tTempInt = value[0];

                // One byte holds three fields: bit 0 for the state, bits 1 and 2 for the
                // return-mode flags, and bit 3 for the format. For example, 0x0B decodes as
                // ENABLED, SIMULATE_ENTER and HEX.
                this.mStateType = (StatesTypes)(tTempInt & PACPConfigKeyboard.STATE_TYPE_MASK);
                this.mFormatType = (FormatTypes)(tTempInt & PACPConfigKeyboard.FORMAT_TYPE_MASK);
                this.mReturnModeFlags = (ReturnModeFlags)(tTempInt & PACPConfigKeyboard.RETURN_MODE_FLAGS_MASK);
            }
        }

        /// <summary>
        /// Redefinition de la methode ICloneable.Clone
        /// </summary>
        /// <returns>object</returns>
        public object Clone()
        {
            return new PACPConfigKeyboard(this);
        }

        /// <summary>
        /// Methode : Equals
        /// </summary>
        public bool Equals(PACPConfigKeyboard x)
        {
            // si parametre est nul, renvoyer faux
            if ((Object)x == null)
            {
                return false;
            }

            // renvoie faux si les champs ne sont pas egaux
            if ((x.mStateType != this.mStateType) ||
                (x.mFormatType != this.mFormatType) ||
                (x.mReturnModeFlags != this.mReturnModeFlags))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Redefinition de la methode Object.Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == (Object)null)
            {
                return false;
            }

            PACPConfigKeyboard tPACPConfigKeyboard = obj as PACPConfigKeyboard;
            if ((Object)tPACPConfigKeyboard == null)
            {
                return false;
            }

            return this.Equals(tPACPConfigKeyboard);
        }

        /// <summary>
        /// Redefinition de la methode Object.GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            return (int)this.mStateType ^ ((int)this.mFormatType << 8) ^ ((int)this.mReturnModeFlags << 16);
        }

        /// <summary>
        /// Surcharge de l'operateur ==
        /// </summary>
        public static bool operator ==(PACPConfigKeyboard x, PACPConfigKeyboard y)
        {
            // si meme reference
            // ou si les deux objets ont pour valeur null
            // alors les objets sont egaux
            if (System.Object.ReferenceEquals(x, y)) {
                return true;
            }

            // si x ou y a pour valeur null, renvoyer faux
            if (((Object)x == null) || ((Object)y == null)) {
                return false;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Surcharge de l'opérateur !=
        /// </summary>
        /// <param name="x">instance de l'objet</param>
        public static bool operator !=(PACPConfigKeyboard x, PACPConfigKeyboard y)
        {
            // utiliser l'opérateur == défini dans la classe
            return !(x == y);
        }
    } // class PACPConfigKeyboard { }

    /// <summary>
    /// Classe : PACPConfigAll
    /// </summary>
    public class PACPConfigAll : IXmlSerializable, ICloneable
    {
        /************************************************************
         * private
         ***********************************************************/
        private PACPConfigInterface mPACPConfigInterface;

        private PACPConfigAutoreader mPACPConfigAutoreader;

        private PACPConfigBuzzer mPACPConfigBuzzer;

        private PACPConfigKeyboard mPACPConfigKeyboard;

        private PACPConfigPort[] mPACPConfigPortTab;

        /// <summary>
        /// Constructeur
        /// </summary>
        public PACPConfigAll()
        {
            this.mPACPConfigInterface = new PACPConfigInterface();
            this.mPACPConfigAutoreader = new PACPConfigAutoreader();
            this.mPACPConfigBuzzer = new PACPConfigBuzzer();
            this.mPACPConfigKeyboard = new PACPConfigKeyboard();

            // The array is sized from the number of Ports members, and each port is stored at its
            // enum value. This works only because the values run from 0 to 3 without gaps.
            this.mPACPConfigPortTab = new PACPConfigPort[Enum.GetValues(typeof(PACPConfigPort.Ports)).Length];
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED1] = new PACPConfigPort();
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED2] = new PACPConfigPort();
            // The RESERVED port keeps the default settings from the PACPConfigPort constructor:
            // DIRECT polarity, with every other field zero.
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.RESERVED] = new PACPConfigPort();
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.BUZZER] = new PACPConfigPort();

            // configuration des ports
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED1].OutputType = PACPConfigPort.OutputsTypes.RS_AUTO_LOW;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED1].OutputPolarityType = PACPConfigPort.OutputsPolaritiesTypes.DIRECT;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED1].OutputTriggerType = PACPConfigPort.OutputsTriggersTypes.ON_EDGE;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED1].OutputWaveHoldUp = 10;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED1].OutputWaveHigh = 2;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED1].OutputWaveLow = 2;

            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED2].OutputType = PACPConfigPort.OutputsTypes.RS_AUTO_LOW;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED2].OutputPolarityType = PACPConfigPort.OutputsPolaritiesTypes.DIRECT;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED2].OutputTriggerType = PACPConfigPort.OutputsTriggersTypes.ON_EDGE;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED2].OutputWaveHoldUp = 10;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED2].OutputWaveHigh = 2;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.LED_RED2].OutputWaveLow = 2;

            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.BUZZER].OutputType = PACPConfigPort.OutputsTypes.RS_AUTO_LOW;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.BUZZER].OutputPolarityType = PACPConfigPort.OutputsPolaritiesTypes.DIRECT;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.BUZZER].OutputTriggerType = PACPConfigPort.OutputsTriggersTypes.ON_EDGE;
            // The buzzer port uses a shorter hold-up and shorter high and low times than the two
            // LEDs.
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.BUZZER].OutputWaveHoldUp = 5;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.BUZZER].OutputWaveHigh = 1;
            this.mPACPConfigPortTab[(int)PACPConfigPort.Ports.BUZZER].OutputWaveLow = 1;
        }

        /// <summary>
        /// Constructeur par recopie
        /// </summary>
        public PACPConfigAll(PACPConfigAll tPACPConfigAll)
        {
            // Each part is deep-copied, so changing the clone never affects the source.
            this.mPACPConfigInterface = new PACPConfigInterface(tPACPConfigAll.mPACPConfigInterface);
            this.mPACPConfigAutoreader = new PACPConfigAutoreader(tPACPConfigAll.mPACPConfigAutoreader);
            this.mPACPConfigBuzzer = new PACPConfigBuzzer(tPACPConfigAll.mPACPConfigBuzzer);
            this.mPACPConfigKeyboard = new PACPConfigKeyboard(tPACPConfigAll.mPACPConfigKeyboard);

            // The copy constructor assumes the source array has at least as many entries as Ports
            // has members, and that none of them is null.
            this.mPACPConfigPortTab = new PACPConfigPort[Enum.GetValues(typeof(PACPConfigPort.Ports)).Length];
            for (int i = 0; i < this.mPACPConfigPortTab.Length; i++)
            {
                this.mPACPConfigPortTab[i] = new PACPConfigPort(tPACPConfigAll.mPACPConfigPortTab[i]);
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Interface
        /// </summary>
        public PACPConfigInterface Interface
        {
            get
            {
                // The getter returns the internal instance rather than a copy, so changes made
                // through it apply to this configuration directly.
                return this.mPACPConfigInterface;
            }
            set
            {
                // The setter stores a clone, so later changes to the object passed in do not
                // affect this configuration. A null value is silently ignored and the current part
                // is kept.
                if (value != null)
                    this.mPACPConfigInterface = (PACPConfigInterface)value.Clone();

            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Autoreader
        /// </summary>
        public PACPConfigAutoreader Autoreader
        {
            get
            {
                return this.mPACPConfigAutoreader;
            }
            set
            {
                if (value != null)
                    this.mPACPConfigAutoreader = (PACPConfigAutoreader)value.Clone();

            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Buzzer
        /// </summary>
        public PACPConfigBuzzer Buzzer
        {
            get
            {
                return this.mPACPConfigBuzzer;
            }
            set
            {
                if (value != null)
                    this.mPACPConfigBuzzer = (PACPConfigBuzzer)value.Clone();

            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Keyboard
        /// </summary>
        public PACPConfigKeyboard Keyboard
        {
            get
            {
                return this.mPACPConfigKeyboard;
            }
            set
            {
                if (value != null)
                    this.mPACPConfigKeyboard = (PACPConfigKeyboard)value.Clone();

            }
        }

        /// <summary>
        /// Accesseur en lecture : Port
        /// </summary>
        public PACPConfigPort[] Port
        {
            get
            {
                // This returns the internal array itself, so callers can modify or replace
                // individual port entries directly.
                return this.mPACPConfigPortTab;
            }
        }

        /// <summary>
        /// Accesseur en lecture : Bytes
        /// </summary>
        public byte[] Bytes
        {
            // The device block is made by concatenating the sub-blocks in a fixed order:
            // interface, autoreader, buzzer, keyboard, then the ports in Ports enum order. The
            // receiver reads them by position, so this order must not change.
            get
            {
                MemoryStream tMemoryStreamTmp = new MemoryStream();

                // The Bytes getter is called twice for each part, once for the data and once for
                // the length, so it builds its array twice.
                tMemoryStreamTmp.Write(this.mPACPConfigInterface.Bytes, 0, this.mPACPConfigInterface.Bytes.Length);
                tMemoryStreamTmp.Write(this.mPACPConfigAutoreader.Bytes, 0, this.mPACPConfigAutoreader.Bytes.Length);

                tMemoryStreamTmp.Write(this.mPACPConfigBuzzer.Bytes, 0, this.mPACPConfigBuzzer.Bytes.Length);
                tMemoryStreamTmp.Write(this.mPACPConfigKeyboard.Bytes, 0, this.mPACPConfigKeyboard.Bytes.Length);

                // Each port adds 6 bytes, so the four ports give 24 bytes after the 1-byte buzzer
                // block and the 1-byte keyboard block.
                for (int i = 0; i < this.mPACPConfigPortTab.Length; i++)
                    tMemoryStreamTmp.Write(this.mPACPConfigPortTab[i].Bytes, 0, this.mPACPConfigPortTab[i].Bytes.Length);

                return tMemoryStreamTmp.ToArray();
            }
        }

        /// <summary>
        /// Redefinition de la methode ICloneable.Clone
        /// </summary>
        /// <returns>object</returns>
        public object Clone()
        {
            return new PACPConfigAll(this);
        }

        /// <summary>
        /// Methode : Equals
        /// </summary>
        public bool Equals(PACPConfigAll x)
        {
            // si parametre est nul, renvoyer faux
            if ((Object)x == null) {
                return false;
            }

            // renvoie faux si les champs ne sont pas egaux
            if ((x.mPACPConfigInterface != this.mPACPConfigInterface) ||
                (x.mPACPConfigAutoreader != this.mPACPConfigAutoreader) ||
                (x.mPACPConfigBuzzer != this.mPACPConfigBuzzer) ||
                (x.mPACPConfigKeyboard != this.mPACPConfigKeyboard))
            {
                return false;
            }

            // renvoie faux si les ports sont differents
            for (int iPort = 0; iPort < this.mPACPConfigPortTab.Length; iPort++)
            {
                if (x.mPACPConfigPortTab[iPort] != this.mPACPConfigPortTab[iPort])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Redefinition de la methode Object.Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == (Object)null)
            {
                return false;
            }

            PACPConfigAll tPACPConfigAll = obj as PACPConfigAll;
            if ((Object)tPACPConfigAll == null)
            {
                return false;
            }

            return this.Equals(tPACPConfigAll);
        }

        /// <summary>
        /// Redefinition de la methode Object.GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the interface, autoreader, buzzer and keyboard parts that Equals compares;
            // a null part counts as 0.
            unchecked
            {
                int tIntHash = ((Object)this.mPACPConfigInterface == null) ? 0 : this.mPACPConfigInterface.GetHashCode();
                tIntHash = tIntHash * 31 + (((Object)this.mPACPConfigAutoreader == null) ? 0 : this.mPACPConfigAutoreader.GetHashCode());
                tIntHash = tIntHash * 31 + (((Object)this.mPACPConfigBuzzer == null) ? 0 : this.mPACPConfigBuzzer.GetHashCode());
                tIntHash = tIntHash * 31 + (((Object)this.mPACPConfigKeyboard == null) ? 0 : this.mPACPConfigKeyboard.GetHashCode());
                return tIntHash;
            }
        }

        /// <summary>
        /// Surcharge de l'operateur ==
        /// </summary>
        public static bool operator ==(PACPConfigAll x, PACPConfigAll y)
        {
            // si meme reference
            // ou si les deux objets ont pour valeur null
            // alors les objets sont egaux
            if (System.Object.ReferenceEquals(x, y)) {
                return true;
            }

            // si x ou y a pour valeur null, renvoyer faux
            if (((Object)x == null) || ((Object)y == null)) {
                return false;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Surcharge de l'opérateur !=
        /// </summary>
        /// <param name="x">instance de l'objet</param>
        public static bool operator !=(PACPConfigAll x, PACPConfigAll y)
        {
            // utiliser l'opérateur == défini dans la classe
            return !(x == y);
        }

        /// <summary>
        /// Redefinition de la methode IXmlSerializable.GetSchema
        /// </summary>
        public virtual System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Redefinition de la methode IXmlSerializable.ReadXml
        /// </summary>
        public virtual void ReadXml(XmlReader tXmlReader)
        {
            // Every attribute is read in a fixed order inside one try block. The first missing or
            // malformed attribute throws (GetAttribute returns null and Parse rejects it), the
            // catch passes it on, and every field after that point keeps its previous value.
            try
            {
                // InterfaceConfig
                this.mPACPConfigInterface.BaudrateRS232 = (CommunicationInterfaceConfigSerial.Baudrates)int.Parse(tXmlReader.GetAttribute("BaudrateRS232"));
                // The value is parsed as uint and then truncated to a byte, so 300 in the file is
                // stored as 44 (300 - 256) and no error is raised.
                this.mPACPConfigInterface.DeviceAddressRS232 = (byte)uint.Parse(tXmlReader.GetAttribute("DeviceAddressRS232"));

                // AutoreaderConfig
                this.mPACPConfigAutoreader.EndOfLineType = (PACPConfigAutoreader.EndOfLineTypes)int.Parse(tXmlReader.GetAttribute("EndOfLineType"));
                this.mPACPConfigAutoreader.Extra = (PACPConfigAutoreader.ExtraFlags)int.Parse(tXmlReader.GetAttribute("Extra"));
                this.mPACPConfigAutoreader.FormatType = (PACPConfigAutoreader.FormatTypes)int.Parse(tXmlReader.GetAttribute("FormatType"));
                this.mPACPConfigAutoreader.InformTypeBuzzer = (PACPConfigAutoreader.InformTypes)int.Parse(tXmlReader.GetAttribute("InformTypeBuzzer"));
                this.mPACPConfigAutoreader.InformTypeSerial = (PACPConfigAutoreader.InformTypes)int.Parse(tXmlReader.GetAttribute("InformTypeSerial"));
                this.mPACPConfigAutoreader.OfflineTimeout = (byte)uint.Parse(tXmlReader.GetAttribute("OfflineTimeout"));
                this.mPACPConfigAutoreader.ReturnMode = (PACPConfigAutoreader.ReturnModeFlags)int.Parse(tXmlReader.GetAttribute("ReturnMode"));
                this.mPACPConfigAutoreader.TriggerType = (PACPConfigAutoreader.TriggerTypes)int.Parse(tXmlReader.GetAttribute("TriggerType"));

                // BuzzerConfig
                this.mPACPConfigBuzzer.Volume = (byte)uint.Parse(tXmlReader.GetAttribute("Volume"));

                // KeyboardConfig
                this.mPACPConfigKeyboard.FormatType = (PACPConfigKeyboard.FormatTypes)int.Parse(tXmlReader.GetAttribute("KeyboardFormatType"));
                // This assignment replaces the whole flag set, so the INVERTED and SIMULATE_ENTER
                // bits both come from this single integer.
                this.mPACPConfigKeyboard.ReturnMode = (PACPConfigKeyboard.ReturnModeFlags)int.Parse(tXmlReader.GetAttribute("KeyboardReturnMode"));
                this.mPACPConfigKeyboard.StateType = (PACPConfigKeyboard.StatesTypes)int.Parse(tXmlReader.GetAttribute("KeyboardStateType"));

                // PortConfig
                for (int tPACPConfigPortIndex = 0; tPACPConfigPortIndex < this.mPACPConfigPortTab.Length; tPACPConfigPortIndex++)
                {
                    // The attribute names carry the port index as a suffix (OutputType0 ..
                    // OutputType3). If the Ports enum is reordered or extended, files written
                    // earlier will map their values onto different ports.
                    this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputPolarityType = (PACPConfigPort.OutputsPolaritiesTypes)int.Parse(tXmlReader.GetAttribute("OutputPolarityType" + tPACPConfigPortIndex.ToString()));
                    this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputTriggerType = (PACPConfigPort.OutputsTriggersTypes)int.Parse(tXmlReader.GetAttribute("OutputTriggerType" + tPACPConfigPortIndex.ToString()));
                    this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputType = (PACPConfigPort.OutputsTypes)int.Parse(tXmlReader.GetAttribute("OutputType" + tPACPConfigPortIndex.ToString()));
                    this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputWaveHigh = (byte)uint.Parse(tXmlReader.GetAttribute("OutputWaveHigh" + tPACPConfigPortIndex.ToString()));
                    this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputWaveHoldUp = (byte)uint.Parse(tXmlReader.GetAttribute("OutputWaveHoldUp" + tPACPConfigPortIndex.ToString()));
                    this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputWaveLow = (byte)uint.Parse(tXmlReader.GetAttribute("OutputWaveLow" + tPACPConfigPortIndex.ToString()));
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Redefinition de la methode IXmlSerializable.WriteXml
        /// </summary>
        public virtual void WriteXml(XmlWriter tXmlWriter)
        {
            // InterfaceConfig
            tXmlWriter.WriteAttributeString("BaudrateRS232", ((int)this.mPACPConfigInterface.BaudrateRS232).ToString());
            // The address is written as its decimal value, so ReadXml must parse it back as a
            // number.
            tXmlWriter.WriteAttributeString("DeviceAddressRS232", this.mPACPConfigInterface.DeviceAddressRS232.ToString());

            // AutoreaderConfig
            tXmlWriter.WriteAttributeString("EndOfLineType", ((int)this.mPACPConfigAutoreader.EndOfLineType).ToString());
            tXmlWriter.WriteAttributeString("Extra", ((int)this.mPACPConfigAutoreader.Extra).ToString());
            tXmlWriter.WriteAttributeString("FormatType", ((int)this.mPACPConfigAutoreader.FormatType).ToString());
            tXmlWriter.WriteAttributeString("InformTypeBuzzer", ((int)this.mPACPConfigAutoreader.InformTypeBuzzer).ToString());
            tXmlWriter.WriteAttributeString("InformTypeSerial", ((int)this.mPACPConfigAutoreader.InformTypeSerial).ToString());
            tXmlWriter.WriteAttributeString("OfflineTimeout", this.mPACPConfigAutoreader.OfflineTimeout.ToString());
            tXmlWriter.WriteAttributeString("ReturnMode", ((int)this.mPACPConfigAutoreader.ReturnMode).ToString());
            tXmlWriter.WriteAttributeString("TriggerType", ((int)this.mPACPConfigAutoreader.TriggerType).ToString());

            // BuzzerConfig
            tXmlWriter.WriteAttributeString("Volume", this.mPACPConfigBuzzer.Volume.ToString());

            // KeyboardConfig
            tXmlWriter.WriteAttributeString("KeyboardFormatType", ((int)this.mPACPConfigKeyboard.FormatType).ToString());
            tXmlWriter.WriteAttributeString("KeyboardReturnMode", ((int)this.mPACPConfigKeyboard.ReturnMode).ToString());
            tXmlWriter.WriteAttributeString("KeyboardStateType", ((int)this.mPACPConfigKeyboard.StateType).ToString());

            // PortConfig
            for (int tPACPConfigPortIndex = 0; tPACPConfigPortIndex < this.mPACPConfigPortTab.Length; tPACPConfigPortIndex++)
            {
                // Each port is written with its array index as a suffix, mirroring ReadXml. The
                // direction and direction-allowed fields are not written, so they are not restored
                // by a save and reload.
                tXmlWriter.WriteAttributeString("OutputPolarityType" + tPACPConfigPortIndex.ToString(), ((int)this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputPolarityType).ToString());
                tXmlWriter.WriteAttributeString("OutputTriggerType" + tPACPConfigPortIndex.ToString(), ((int)this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputTriggerType).ToString());
                tXmlWriter.WriteAttributeString("OutputType" + tPACPConfigPortIndex.ToString(), ((int)this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputType).ToString());
                tXmlWriter.WriteAttributeString("OutputWaveHigh" + tPACPConfigPortIndex.ToString(), this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputWaveHigh.ToString());
                tXmlWriter.WriteAttributeString("OutputWaveHoldUp" + tPACPConfigPortIndex.ToString(), this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputWaveHoldUp.ToString());
                tXmlWriter.WriteAttributeString("OutputWaveLow" + tPACPConfigPortIndex.ToString(), this.mPACPConfigPortTab[tPACPConfigPortIndex].OutputWaveLow.ToString());
            }
        }

        /// <summary>
        /// Methode : SerializeToXmlString
        /// </summary>
        /// <returns>string</returns>
        public virtual string SerializeToXmlString()
        {
            try
            {
                // 1. Serialize in XML
                MemoryStream tMemoryStreamTmp = new MemoryStream();
                // The writer encodes in UTF-16, and the bytes are later decoded with
                // UnicodeEncoding, so both sides must keep the same encoding or the returned text
                // is garbled.
                XmlTextWriter tXmlTextWriter = new XmlTextWriter(tMemoryStreamTmp, System.Text.Encoding.Unicode);

                XmlSerializer tXmlSerializer = new XmlSerializer(typeof(PACPConfigAll));
                tXmlSerializer.Serialize(tXmlTextWriter, this);

                // 2. Copy Stream to MemoryStream
                tMemoryStreamTmp = (MemoryStream)tXmlTextWriter.BaseStream;

                // The buffer starts with the UTF-16 byte order mark written by the encoder, so the
                // returned string may begin with that mark before the XML declaration.
                string strXmlString = new System.Text.UnicodeEncoding().GetString(tMemoryStreamTmp.ToArray());

                return strXmlString;
            }
            catch
            {
                // Any failure during serialization yields null rather than an exception, so
                // callers must test the result for null.
                return null;
            }
        }

        /// <summary>
        /// Methode : DeserializeFromXmlString
        /// </summary>
        /// <param name="xmlString">xmlString</param>
        /// <returns>object</returns>
        public static object DeserializeFromXmlString(string xmlString)
        {
            MemoryStream tMemoryStreamTmp = new MemoryStream(new System.Text.UnicodeEncoding().GetBytes(xmlString));

            XmlSerializer tXmlSerializer = new XmlSerializer(typeof(PACPConfigAll));
            // Inverse of SerializeToXmlString: the string is re-encoded as UTF-16 and read back
            // with the same encoding, so the text must be a complete PACPConfigAll document.
            // Unlike the serializing side, any parse or format failure here is not caught and
            // reaches the caller.
            return tXmlSerializer.Deserialize(new StreamReader(tMemoryStreamTmp, System.Text.Encoding.Unicode));
        }

    } // class PACPConfigAll { }

    /// <summary>
    /// Classe : PACPKeyMifareClassic
    /// </summary>
    public class PACPKeyMifareClassic : ICloneable
    {
        /************************************************************
         * public const
         ***********************************************************/
        /// <summary>
        /// Constante : KEY_LENGTH
        /// </summary>
        public const int KEY_LENGTH = 6;

        /// <summary>
        /// Constante : KEYS_COUNT_MAX
        /// </summary>
        public const int KEYS_COUNT_MAX = 32;

        /************************************************************
         * private
         ***********************************************************/
        private byte[] mByteTabKey;

        /// <summary>
        /// Constructeur
        /// </summary>
        public PACPKeyMifareClassic()
        {
            // A new key starts with every byte set to 0xFF, which IsEmpty treats as the empty
            // state.
            this.mByteTabKey = new byte[PACPKeyMifareClassic.KEY_LENGTH];
            for (int i=0; i<this.mByteTabKey.Length; i++)
                this.mByteTabKey[i] = 0xFF;
        }

        /// <summary>
        /// Constructeur alternatif
        /// </summary>
        public PACPKeyMifareClassic(byte[] tByteTab)
            : this()
        {
            // A null buffer or one shorter than KEY_LENGTH leaves the all-0xFF default in place.
            // Only the first six bytes of a longer buffer are used.
            this.Bytes = tByteTab;
        }

        /// <summary>
        /// Constructeur par recopie
        /// </summary>
        public PACPKeyMifareClassic(PACPKeyMifareClassic tPACPKeyMifareClassic)
        {
            this.mByteTabKey = new byte[PACPKeyMifareClassic.KEY_LENGTH];
            for (int i = 0; i < this.mByteTabKey.Length; i++)
                this.mByteTabKey[i] = tPACPKeyMifareClassic.mByteTabKey[i];
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Key
        /// </summary>
        public byte[] Key
        {
            get
            {
                // This returns the internal array, so writing to it changes the key directly.
                // Bytes, by contrast, returns a copy.
                return this.mByteTabKey;
            }
            set
            {
                // The bytes are copied into the existing array rather than replacing it, so the
                // key always stays exactly KEY_LENGTH long.
                if (value == null || value.Length < PACPKeyMifareClassic.KEY_LENGTH)
                    return;

                for (int i = 0; i < PACPKeyMifareClassic.KEY_LENGTH; i++)
                    this.mByteTabKey[i] = value[i];
            }
        }

        /// <summary>
        /// Accesseur en lecture : IsEmpty
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // The key counts as empty only when all six bytes are 0xFF. Any other value,
                // including all zeros, makes it non-empty.
                foreach (byte byteKey in this.mByteTabKey)
                    if (byteKey != 0xFF)
                        return false;

                return true;
            }
        }

        /// <summary>
        /// Accesseur en lecture et écriture : Bytes
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] byteTabPACPKeyMifareClassicBytes = new byte[PACPKeyMifareClassic.KEY_LENGTH];
                System.Buffer.BlockCopy(this.mByteTabKey, 0, byteTabPACPKeyMifareClassicBytes, 0, PACPKeyMifareClassic.KEY_LENGTH);

                return byteTabPACPKeyMifareClassicBytes;
            }
            set
            {
                // verification si buffer valide
                if (value == null || value.Length < PACPKeyMifareClassic.KEY_LENGTH)
                    return;

                System.Buffer.BlockCopy(value, 0, this.mByteTabKey, 0, PACPKeyMifareClassic.KEY_LENGTH);
            }
        }

        /// <summary>
        /// Redefinition de la methode ICloneable.Clone
        /// </summary>
        /// <returns>object</returns>
        public object Clone()
        {
            return new PACPKeyMifareClassic(this);
        }

        /// <summary>
        /// Methode : Equals
        /// </summary>
        public bool Equals(PACPKeyMifareClassic x)
        {
            // si parametre est nul, renvoyer faux
            if ((Object)x == null) {
                return false;
            }

            // renvoie faux si les champs ne sont pas egaux
            for (int i=0; i<PACPKeyMifareClassic.KEY_LENGTH; i++)
                if (this.mByteTabKey[i] != x.mByteTabKey[i])
                    return false;

            return true;
        }

        /// <summary>
        /// Redefinition de la methode Object.Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == (Object)null)
            {
                return false;
            }

            PACPKeyMifareClassic tTransportKey = obj as PACPKeyMifareClassic;
            if ((Object)tTransportKey == null)
            {
                return false;
            }

            return this.Equals(tTransportKey);
        }

        /// <summary>
        /// Redefinition de la methode Object.GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the key bytes that Equals compares; the array is always KEY_LENGTH long.
            return ((this.mByteTabKey[0] ^ this.mByteTabKey[4]) << 24) ^ ((this.mByteTabKey[1] ^ this.mByteTabKey[5]) << 16) ^ (this.mByteTabKey[2] << 8) ^ this.mByteTabKey[3];
        }

        /// <summary>
        /// Surcharge de l'operateur ==
        /// </summary>
        public static bool operator ==(PACPKeyMifareClassic x, PACPKeyMifareClassic y)
        {
            // si meme reference
            // ou si les deux objets ont pour valeur null
            // alors les objets sont egaux
            if (System.Object.ReferenceEquals(x, y)) {
                return true;
            }

            // si x ou y a pour valeur null, renvoyer faux
            if (((Object)x == null) || ((Object)y == null)) {
                return false;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Surcharge de l'opérateur !=
        /// </summary>
        /// <param name="x">instance de l'objet</param>
        public static bool operator !=(PACPKeyMifareClassic x, PACPKeyMifareClassic y)
        {
            // utiliser l'opérateur == défini dans la classe
            return !(x == y);
        }
    } // class PACPKeyMifareClassic { }

} // namespace TormeRa.Devices.NX { }
