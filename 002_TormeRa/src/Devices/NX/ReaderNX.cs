using System;
using System.Linq;
using ObrivioUtilities;
using TormeRa;
using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Represents device READER-NX (MIFARE UL)
    /// </summary>
    public class ReaderNX : DeviceNX
    {
        /// <summary>
        /// The autoreader mode line feed mask.
        /// </summary>
        public const byte AUTOREADER_MODE_LINEFEED_MASK = 0x50;

        /// <summary>
        /// The autoreader mode format mask.
        /// </summary>
        public const byte AUTOREADER_MODE_FORMAT_MASK = 0x21;

        /// <summary>
        /// The autoreader mode flags mask.
        /// </summary>
        public const byte AUTOREADER_MODE_FLAGS_MASK = 0x0e;


        /// <summary>
        /// The m_autoreader mode line feed.
        /// </summary>
        protected AutoreaderModeLineFeed m_autoreaderLineFeed;

        /// <summary>
        /// The m_autoreader format.
        /// </summary>
        protected AutoreaderModeFormat m_autoreaderFormat;

        /// <summary>
        /// The m_autoreader trigger
        /// </summary>
        protected AutoreaderTriggerType m_autoreaderTrigger = AutoreaderTriggerType.ON_COM_TIMEOUT;

        /// <summary>
        /// The m_autoreader flags.
        /// </summary>
        protected AutoreaderModeFlags m_autoreaderFlags = AutoreaderModeFlags.EXTENDED;

        /// <summary>
        /// The m_autoreader inform buzzer.
        /// </summary>
        protected AutoreaderInformType m_autoreaderInformBuzzer = AutoreaderInformType.ONCE;

        /// <summary>
        /// The m_autoreader inform serial.
        /// </summary>
        protected AutoreaderInformType m_autoreaderInformSerial = AutoreaderInformType.ONCE;

        /// <summary>
        /// The m_autoreader timeout.
        /// </summary>
        protected byte m_autoreaderTimeout = 20;

        /// <summary>
        /// The m_byte tab RFID.
        /// </summary>
        protected byte[] mByteTabRFID;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReaderNX"/> class.
        /// </summary>
        /// <param name="communicationInterfaceConfig">Communication interface configuration.</param>
        public ReaderNX(CommunicationInterfaceConfig communicationInterfaceConfig)
            : base(communicationInterfaceConfig)
        {
            // Both fields are inherited and are presumably used to compare against the string the
            // device returns for its firmware version; the conditional string is a shorter form of
            // the listed entries.
            mStrFirmwareVersionCompatibleConditional = "READER-NX";
            mStrTabFirmwareVersionCompatible = new string[] { "READER-NX-Vx" };
        }



        /// <summary>
        /// Gets the device type.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public override DevicesTypes DeviceType
        {
            get { return DevicesTypes.READER_NX; }
        }

        /// <summary>
        /// Gets or sets the autoreader trigger.
        /// </summary>
        /// <value>
        /// The autoreader trigger.
        /// </value>
        public AutoreaderTriggerType AutoreaderTrigger
        {
            get { return m_autoreaderTrigger; }
            set { m_autoreaderTrigger = value; }
        }


        /// <summary>
        /// Gets or sets the autoreader line feed.
        /// </summary>
        /// <value>
        /// The autoreader line feed.
        /// </value>
        public AutoreaderModeLineFeed AutoreaderLineFeed
        {
            get { return m_autoreaderLineFeed; }
            set { m_autoreaderLineFeed = value; }
        }

        /// <summary>
        /// Gets or sets the autoreader format.
        /// </summary>
        /// <value>
        /// The autoreader format.
        /// </value>
        public AutoreaderModeFormat AutoreaderFormat
        {
            get { return m_autoreaderFormat; }
            set { m_autoreaderFormat = value; }
        }

        /// <summary>
        /// Gets or sets the autoreader flags.
        /// </summary>
        /// <value>
        /// The autoreader flags.
        /// </value>
        public AutoreaderModeFlags AutoreaderFlags
        {
            get { return m_autoreaderFlags; }
            set { m_autoreaderFlags = value; }
        }

        /// <summary>
        /// Gets or sets the autoreader inform buzzer.
        /// </summary>
        /// <value>
        /// The autoreader inform buzzer.
        /// </value>
        public AutoreaderInformType AutoreaderInformBuzzer
        {
            get { return m_autoreaderInformBuzzer; }
            set { m_autoreaderInformBuzzer = value; }
        }

        /// <summary>
        /// Gets or sets the autoreader inform serial.
        /// </summary>
        /// <value>
        /// The autoreader inform serial.
        /// </value>
        public AutoreaderInformType AutoreaderInformSerial
        {
            get { return m_autoreaderInformSerial; }
            set { m_autoreaderInformSerial = value; }
        }

        /// <summary>
        /// Gets or sets the autoreader timeout.
        /// </summary>
        /// <value>
        /// The autoreader timeout.
        /// </value>
        public byte AutoreaderTimeout
        {
            get { return m_autoreaderTimeout; }
            set { m_autoreaderTimeout = value; }
        }


        /// <summary>
        /// Gets the RFID bytes.
        /// </summary>
        /// <value>
        /// The RFID bytes.
        /// </value>
        public byte[] RFIDBytes
        {
            get
            {
                // Returns a copy, so callers cannot change the stored RFID. This throws if no
                // successful Select has set the field yet, because the field stays null until
                // then.
                byte[] byteTabRFID = new byte[mByteTabRFID.Length];

                for (int index = 0; index < mByteTabRFID.Length; index++)
                    byteTabRFID[index] = mByteTabRFID[index];

                return byteTabRFID;
            }
        }

        /// <summary>
        /// Gets the RFID.
        /// </summary>
        /// <value>
        /// The RFID.
        /// </value>
        public string RFID
        {
            get
            {
                // Gives the text form of the RFID bytes last stored by Select.
                return Utilities.ConvertByteArrayToStr(mByteTabRFID);
            }
        }



        /// <summary>
        /// Turns the antenna power.
        /// </summary>
        /// <param name="flagOn">Flag on/off.</param>
        /// <returns>Result of operation</returns>
        public bool TurnAntennaPower(bool flagOn)
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // Command 0x10 switches the antenna; the single data byte is 0x01 for on and 0x00 for
            // off.
            frameNXSend.Command = 0x10;
            if (flagOn) frameNXSend.Data = new byte[] { 0x01 };
            else frameNXSend.Data = new byte[] { 0x00 };


            FrameSend(frameNXSend, out frameAnswer);

            // Success needs all four checks: an answer frame, an echo of the same command and
            // status 0xff. Every other case, including no reply, gives false.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff)
                return true;
            return false;
        }

        /// <summary>
        /// Sets the autoreader configuration.
        /// </summary>
        /// <returns>Result of operation</returns>
        public virtual bool AutoreaderSet()
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // Command 0x58 writes the autoreader configuration.
            frameNXSend.Command = 0x58;
            // Payload order is trigger, timeout, serial inform, packed mode byte, buzzer inform.
            // The mode byte ORs three fields whose bits must not overlap: flags use 0x0e, format
            // uses 0x21 and line feed uses 0x50. For example, EXTENDED (0x04) | HEX (0x20) | CR
            // (0x40) gives 0x64.
            frameNXSend.Data = new byte[]{(byte)m_autoreaderTrigger,
                                            m_autoreaderTimeout,
                                            (byte)m_autoreaderInformSerial,
                                            (byte)( (byte)m_autoreaderFlags | (byte)m_autoreaderLineFeed | (byte)m_autoreaderFormat ),
                                            (byte)m_autoreaderInformBuzzer };

            FrameSend(frameNXSend, out frameAnswer);

            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff)
                return true;
            return false;
        }

        /// <summary>
        /// Gets the autoreader configuration.
        /// </summary>
        /// <returns>Result of operation</returns>
        public virtual bool AutoreaderGet()
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // Command 0x5A reads the autoreader configuration back in the same five-byte layout
            // that AutoreaderSet writes.
            frameNXSend.Command = 0x5A;

            FrameSend(frameNXSend, out frameAnswer);

            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff)
            {
                byte[] byteTabData = frameAnswer.Data;
                // If the reply holds fewer than five bytes, indexing throws and the catch returns
                // false. Fields already assigned before the throw keep their new values.
                try
                {
                    m_autoreaderTrigger = (AutoreaderTriggerType)byteTabData[0];
                    m_autoreaderTimeout = (byte)byteTabData[1];
                    m_autoreaderInformSerial = (AutoreaderInformType)byteTabData[2];
                    // Byte 3 is unpacked with the same three masks used to pack it, so 0x64 splits
                    // back into EXTENDED, HEX and CR.
                    m_autoreaderFlags = (AutoreaderModeFlags)(AUTOREADER_MODE_FLAGS_MASK & byteTabData[3]);
                    m_autoreaderFormat = (AutoreaderModeFormat)(AUTOREADER_MODE_FORMAT_MASK & byteTabData[3]);
                    m_autoreaderLineFeed = (AutoreaderModeLineFeed)(AUTOREADER_MODE_LINEFEED_MASK & byteTabData[3]);
                    m_autoreaderInformBuzzer = (AutoreaderInformType)byteTabData[4];
                }
                catch
                {
                    return false;
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Autoreaders the set enable state.
        /// </summary>
        /// <param name="tBoolEnable">if set to <c>true</c> [t bool enable].</param>
        /// <returns>Result of operation</returns>
        public virtual bool AutoreaderSetEnableState(bool tBoolEnable)
        {
            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            // First reads the current configuration, so a rewrite changes only the trigger and
            // keeps the other four settings.
            frameNXSend.Command = 0x5A;

            FrameSend(frameNXSend, out frameAnswer);
            // The DataLength > 1 guard still lets a 2 to 4 byte reply through, and the catch below
            // handles that case.
            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                frameAnswer.Status == 0xff && frameAnswer.DataLength > 1)
            {
                byte[] byteTabData = frameAnswer.Data;
                try
                {
                    m_autoreaderTrigger = (AutoreaderTriggerType)byteTabData[0];
                    m_autoreaderTimeout = (byte)byteTabData[1];
                    m_autoreaderInformSerial = (AutoreaderInformType)byteTabData[2];
                    m_autoreaderFlags = (AutoreaderModeFlags)(AUTOREADER_MODE_FLAGS_MASK & byteTabData[3]);
                    m_autoreaderFormat = (AutoreaderModeFormat)(AUTOREADER_MODE_FORMAT_MASK & byteTabData[3]);
                    m_autoreaderLineFeed = (AutoreaderModeLineFeed)(AUTOREADER_MODE_LINEFEED_MASK & byteTabData[3]);
                    m_autoreaderInformBuzzer = (AutoreaderInformType)byteTabData[4];
                }
                catch
                {
                    return false;
                }

                // The received payload is sent back unchanged apart from byte 0. Any extra bytes
                // the device returned after the five known ones are sent back with it.
                frameNXSend = new FrameNX();
                frameNXSend.Address = mByteDeviceAddress;
                frameNXSend.Command = 0x58;
                // Enabling always selects ON_COM_TIMEOUT, even if a different "on" trigger was
                // configured before.
                if (tBoolEnable)
                {
                    m_autoreaderTrigger = AutoreaderTriggerType.ON_COM_TIMEOUT;
                    byteTabData[0] = (byte)m_autoreaderTrigger;
                }
                else
                {
                    m_autoreaderTrigger = AutoreaderTriggerType.OFF;
                    byteTabData[0] = (byte)m_autoreaderTrigger;
                }
                frameNXSend.Data = byteTabData;

                FrameSend(frameNXSend, out frameAnswer);
                if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command &&
                    frameAnswer.Status == 0xff)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Powers the antenna, then sends 0x12. Returns null if powering fails, an empty array if
        /// there is no matching answer, and otherwise the raw reply data.
        /// </summary>
        public virtual byte[] Select()
        {
            byte[] byteTabData = new byte[0];

            if (!TurnAntennaPower(true))
            {
                return null;
            }

            Frame frameAnswer = null;

            FrameNX frameNXSend = new FrameNX();
            frameNXSend.Address = mByteDeviceAddress;
            frameNXSend.Command = 0x12;

            FrameSend(frameNXSend, out frameAnswer);

            if (frameAnswer != null && frameAnswer.IsAnswer && frameAnswer.Command == frameNXSend.Command)
            {
                byteTabData = frameAnswer.Data;

                // The first two reply bytes are not part of the card ID and are skipped. The
                // stored RFID is updated only when more than three bytes come back, so a 4-byte
                // reply gives a 2-byte ID. Otherwise the previous ID is kept.
                if (byteTabData != null && byteTabData.Length > 3)
                {
                    // Status is not checked here, so any answer echoing 0x12 counts.
                    byte[] tmp = new byte[byteTabData.Length - 2];
                    for (int i = 2; i < byteTabData.Length; i++)
                        tmp[i - 2] = byteTabData[i];
                    mByteTabRFID = tmp;
                }
            }

            return byteTabData;
        }



        /// <summary>
        /// Defines autoreader inform type.
        /// </summary>
        public enum AutoreaderInformType
        {
            /// <summary>
            /// Runs without inform
            /// </summary>
            NEVER = 0x00,

            /// <summary>
            /// Runs after removing card from antenna field
            /// </summary>
            ONCE = 0x01,

            /// <summary>
            /// Runs all the time
            /// </summary>
            ALWAYS = 0x02
        }

        /// <summary>
        /// Defines autoreader flags type.
        /// </summary>
        [Flags]
        public enum AutoreaderModeFlags
        {
            /// <summary>
            /// Have no signs(standart mode)
            /// </summary>
            NONE = 0x00,

            /// <summary>
            /// Be sent with invert first sign
            /// </summary>
            INVERTED = 0x02,

            /// <summary>
            /// Print special sign "=" before RFID
            /// </summary>
            EXTENDED = 0x04,

            /// <summary>
            /// Print special sign "M" as the first sign
            /// </summary>
            START_WITH_M = 0x08,
        }

        /// <summary>
        /// Defines autoreader format type.
        /// </summary>
        public enum AutoreaderModeFormat
        {
            /// <summary>
            /// Transponder RFID be sent as NX standart format (1 bayt uint64)
            /// </summary>
            NX = 0x00,

            /// <summary>
            /// Transponder RFID be sent like ASCI strings (bytes in Hex view)
            /// </summary>
            ASCI = 0x01,

            /// <summary>
            /// Transponder RFID be sent like Hex strings (just hex view)
            /// </summary>
            HEX = 0x20
        }

        /// <summary>
        /// Defines autoreader line feed type.
        /// </summary>
        public enum AutoreaderModeLineFeed
        {
            /// <summary>
            /// Do not add any symbols to the end of string 
            /// </summary>
            NONE = 0x00,

            /// <summary>
            /// Add "0Dh" to the end of string
            /// </summary>
            CR = 0x40,

            /// <summary>
            /// Add "0Dh", "0Ah" to the end of string
            /// </summary>
            CRLF = 0x10,

            /// <summary>
            /// Add "0Ah" to the end of string
            /// </summary>
            LF = 0x50
        }

        /// <summary>
        /// Defines autoreader trigger type.
        /// </summary>
        public enum AutoreaderTriggerType
        {
            /// <summary>
            /// Reade off
            /// </summary>
            OFF = 0x00,

            /// <summary>
            /// Reade on without timeout
            /// </summary>
            ON = 0x01,

            /// <summary>
            /// Reade on with timeout (config time)
            /// </summary>
            ON_COM_TIMEOUT = 0x02,

            /// <summary>
            /// Reade on (with card) with timeout (config time)
            /// </summary>
            ON_COM_CARD_TIMEOUT = 0x03
        }

    }


}
