/*
 * Drives one card reader over the NX frame protocol by building FrameNX requests from
 * CommandsCodes, sending them through the base class's FrameSend and checking each reply's status
 * before trusting its data. The small helpers (antenna, halt, select, port output) return a bool
 * or the reply bytes straight to the caller. The longer jobs for waiting for a card, reading or
 * writing configuration sections and loading keys report progress through OnProgressStatusChanged
 * and leave their result in mBoolOperationSucceed and mStrMessage. Configuration and keys live in
 * mPACPConfigAll and mPACPKeyAll: write jobs send their byte images, and read jobs overwrite them
 * from replies. Most jobs also have an Async wrapper and an AsyncStart method, and all of these
 * run on the one shared mThread.
 */
using System;
using System.IO.Ports;
using System.Threading;

using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Driver for one reader model. Every job here follows the same pattern: connect only if not
    /// already connected, check firmware compatibility, do the work while raising progress events,
    /// then in finally raise a final SUCCEED or FAILED event and disconnect only if this job
    /// opened the link.
    /// </summary>
    public class PACP : DeviceNX
    {
        #region Define

        /// <summary>
        /// Members count up from NOP = 0, so CONN_CHECK is 1, INTERFACE_CONFIG_WRITE is 3 and
        /// KEY_WRITE is 13. The jobs pass these numbers as the step argument of progress events, so
        /// inserting or reordering members changes the step IDs that listeners receive. Each job's
        /// closing event always uses step 0, which is NOP.
        /// </summary>
        public enum OperationsTypes
        {
            NOP = 0,
            CONN_CHECK,
            INTERFACE_CONFIG_READ,
            INTERFACE_CONFIG_WRITE,
            AUTOREADER_CONFIG_READ,
            AUTOREADER_CONFIG_WRITE,
            BUZZER_CONFIG_READ,
            BUZZER_CONFIG_WRITE,
            KEYBOARD_CONFIG_READ,
            KEYBOARD_CONFIG_WRITE,
            PORT_CONFIG_READ,
            PORT_CONFIG_WRITE,
            CARD_READ,
            KEY_WRITE,
        }

        /// <summary>
        /// Each member is cast to a Byte and stored in FrameNX.Command, and the small helpers match
        /// a reply by comparing its Command with the one sent. Some members share a value:
        /// WriteValue and MfPlusCMD are both 0x34, CopyBlock and DesFormatPICC are both 0x60, and
        /// Init_ISO1443_4 and DesInitProtocol are both 0x62. Once such a code is a byte, the two
        /// names cannot be told apart, and converting the byte back to this enum yields only one of
        /// the names.
        /// </summary>
        public enum CommandsCodes
        {
            // Key Management
            LoadKeyToDKB = 0x14,            //loadKey
            /// <summary>
            /// Used by ConfigKeyMifareClassicWrite and ConfigKeyAllWrite, with the key index
            /// appended after the key bytes.
            /// </summary>
            LoadKeyToSKB = 0x16,            //loadKeyEE
            /// <summary>
            /// Used by ConfigKeyAES3DESWrite and ConfigKeyAllWrite, with the key index placed
            /// before the key bytes, the opposite of the Mifare Classic layout.
            /// </summary>
            DesSaveKey = 0x38,              //loadKeyType

            // Mifare S50, S70 functions
            TurnOnAntennaPower = 0x10,      //setAntenna
            /// <summary>
            /// Sent by Select(bool), which carries a data byte only on its halt path.
            /// </summary>
            Select = 0x12,                  //request
            Halt = 0x40,                    //haltA
            LoginWithDKB = 0x18,            //loadSSC
            LoginWithSKB = 0x1A,            //loadSSCEE
            ReadBlock = 0x1E,               //read
            WriteBlock = 0x1C,              //write
            CopyBlock = 0x60,               //copy

            // Mifare Value Blocks functions
            WriteValue = 0x34,
            ReadValue = 0x36,
            IncrementValue = 0x30,
            DecrementValue = 0x32,
            
            // Mifare UL
            WritePage4B = 0x26,
            ReadPage16B = 0x28,
            ULC_Auth = 0x3C,                //UltralightCAuth

            // Mifare Plus
            MfPlusCMD = 0x34,               //plusCMD
            Init_ISO1443_4 = 0x62,          //Init_ISO1443_4

            // DESfire EV0, EV1

            // Authenticate CMD
            DesAuth = 0x42,                 //authenticate
            DesChangeKeySett = 0x44,
            DesChangeKey = 0x46,

            // Application Management Commands
            DesCreateApp = 0x48,
            DesDeleteApp = 0x4A,
            DesGetAppIDs = 0x4C,
            DesSelectApp = 0x4E,

            // Mandatory Commands
            DesFormatPICC = 0x60,
            DesInitProtocol = 0x62,

            // File Management Commands                 
            DesGetFileIDs = 0x64,
            DesGetFileSett = 0x66,
            DesCreateSTDataFile = 0x68,
            DesCreateBACKDataFile = 0x6A,
            DesCreateRecordFile = 0x6C,
            DesDeleteFile = 0x6E,

            // Data Manipulation Commands
            DesChangeFileSett = 0x80,
            DesReadData = 0x82,
            DesWriteData = 0x84,

            // Record File Commands
            DesWriteRecord = 0x86,
            DesReadRecord = 0x88,
            DesClearRecordFile = 0x8A,

            // Transaction Commands
            DesCommit = 0x8C,

            // Deselect
            DesDeselect = 0x8E,

            // Transponder IBlock command
            TranscIBlock = 0xC8,
            
            // MAD
            FormatMad = 0xA8,
            AddApplication = 0xAA,
            GetSectorMad = 0xAC,
            GetSectorMadNext = 0xAE,
                  
            /// <summary>
            /// Sent by PortWrite with two data bytes: the port value and the state.
            /// </summary>
            WriteOutputs = 0x70,
            
            /// <summary>
            /// The port jobs send SetIOConfig and GetIOConfig once per Port entry, and the first
            /// data byte is always that entry's array index.
            /// </summary>
            SetIOConfig = 0x50,
            GetIOConfig = 0x52,
            LoginUser = 0xB2,
            ChangeLoginUser = 0xB4,
            LogoutUser = 0xD6,
            /// <summary>
            /// The ConfigReader jobs and ConfigAllWrite/ConfigAllRead use this pair for the
            /// autoreader section.
            /// </summary>
            SetAutoReaderConfig = 0x58,
            GetAutoReaderConfig = 0x5A,
            /// <summary>
            /// The ConfigInterface jobs and both ConfigAll jobs use this pair for the interface
            /// section.
            /// </summary>
            SetInterfaceConfig = 0x54,
            GetInterfaceConfig = 0x56,
            SetRtc = 0xB8,
            GetRtc = 0xB6,
            /// <summary>
            /// Sent by ConfigKeyboardWrite and ConfigAllWrite. Replies to this command are also
            /// accepted with ERROR status.
            /// </summary>
            Keyboard = 0x04,
            Reset = 0xD0,
            FirmwareVersion = 0xFE,         //VERSION

            // Jump to Bootloader command
            RunBootloader = 0xD2,
        }

        #endregion

        #region Data

        /// <summary>
        /// Holds the interface, autoreader, keyboard and per-port settings. Write jobs send their
        /// byte images, and read jobs replace those images from device replies, so callers see read
        /// results through DeviceConfig. The constructor fills this field and the DeviceConfig
        /// setter only ever swaps in another non-null PACPConfigAll, so the jobs dereference it
        /// without a null check.
        /// </summary>
        protected PACPConfigAll mPACPConfigAll = null;
        /// <summary>
        /// Holds the Mifare Classic and AES/3DES key arrays that the key jobs send. The constructor
        /// creates it and the KeyAll setter refuses null, so it is never null when a job runs.
        /// </summary>
        protected PACPKeyAll mPACPKeyAll = null;

        /// <summary>
        /// Type of the card found by the last DeviceWaitForCard, taken from byte 1 of the select
        /// reply. It is reset to S50 at the start of every wait, so after a failed wait it reads
        /// S50 and not the previous card's type.
        /// </summary>
        protected PACPConfigTransponder.TranspondersTypes mTransponderType = PACPConfigTransponder.TranspondersTypes.S50;
        /// <summary>
        /// Identifier of the card from the last successful wait. It starts empty and every wait
        /// resets it to empty before polling, so RFID never has to handle null.
        /// </summary>
        protected byte[] mByteTabRFID = new byte[0];


        #endregion

        #region Builders & Destructors

        /// <summary>
        /// Sets this model's firmware-compatibility strings in the base class's fields before any
        /// job can run. It also creates empty configuration and key containers, so both fields hold
        /// objects from the start.
        /// </summary>
        public PACP(CommunicationInterfaceConfig tCommunicationInterfaceConfig) : base(tCommunicationInterfaceConfig)
        {
            mStrFirmwareVersionCompatibleConditional = "PAC-P";
            mStrTabFirmwareVersionCompatible = new string[] { "PAC-P-vx.x" };

            mPACPConfigAll = new PACPConfigAll();
            mPACPKeyAll = new PACPKeyAll();


        }

        #endregion

        #region Properties

        /// <summary>
        /// Always reports PAC_P, whatever configuration was passed in.
        /// </summary>
        override public Devices.Device.DevicesTypes DeviceType
        {
            get { return Devices.Device.DevicesTypes.PAC_P; }
        }

        /// <summary>
        /// Typed as Object to match the base class. The getter returns the live instance, not a
        /// copy, so a caller's edits go straight into what the next write job sends.
        /// </summary>
        override public Object DeviceConfig
        {
            get { return mPACPConfigAll; }
            set
            {
                // The as cast turns null and any object of another type into null. Such
                // assignments are ignored without an error, and the previous configuration stays
                // in use.
                PACPConfigAll tPACPConfigAll = value as PACPConfigAll;
                if (tPACPConfigAll != null)
                {
                    mPACPConfigAll = tPACPConfigAll;
                }
            }
        }

        /// <summary>
        /// Returns the live key container. ConfigKeyAllWrite and the single-key writers read from
        /// whichever instance is current when they run, so replacing it during a background key job
        /// changes what the job's later steps send.
        /// </summary>
        public PACPKeyAll KeyAll
        {
            get { return mPACPKeyAll; }
            set
            {
                // A null value is ignored and the old container is kept. This lets the key jobs
                // use mPACPKeyAll, and its lengths in ConfigKeyAllWrite, without checking.
                PACPKeyAll tPACPKeyAll = value;
                if (tPACPKeyAll != null)
                {
                    mPACPKeyAll = tPACPKeyAll;
                }
            }
        }

        /// <summary>
        /// Read-only, because only DeviceWaitForCard sets the field. Read it after the wait has
        /// finished, because the wait resets the field at its start.
        /// </summary>
        public PACPConfigTransponder.TranspondersTypes TransponderType
        {
            get { return mTransponderType; }
        }

        /// <summary>
        /// Builds a fresh copy on every call, so callers may change the returned array without
        /// touching mByteTabRFID. A later wait assigns a new array to the field, so arrays already
        /// handed out keep their contents. Before any card has been read, the result is an empty
        /// array.
        /// </summary>
        public byte[] RFID
        {
            get 
            {
                byte[] bytes = new byte[mByteTabRFID.Length];

                for (int i = 0; i < mByteTabRFID.Length; i++)
                {
                    bytes[i] = mByteTabRFID[i];
                }

                return bytes; 
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sends the antenna command with one data byte, 1 for on and 0 for off. It returns true
        /// only if a reply arrived that is marked as an answer, echoes this command and has SUCCESS
        /// status. Any other outcome, including no reply at all, gives false.
        /// </summary>
        public bool TurnAntennaPower(bool tBoolFlagPowerOn)
        {
            Frame recFrame = null;
            FrameNX sendFrame = new FrameNX();

            sendFrame.Address = mByteDeviceAddress;
            sendFrame.Command = (Byte)CommandsCodes.TurnOnAntennaPower;
            if (tBoolFlagPowerOn)
            {
                sendFrame.Data = new byte[1] { 0x01 };
            }
            else
            {
                sendFrame.Data = new byte[1] { 0x00 };
            }

            FrameSend(sendFrame, out recFrame);
            // The four conditions together tie the reply to this request. A frame that is not
            // flagged as an answer, or one that echoes another command, is rejected even when its
            // status is SUCCESS.
            if ((recFrame != null) && (recFrame.IsAnswer == true) && (recFrame.Command == sendFrame.Command) && (recFrame.Status == FrameNX.StatusCodes.SUCCESS))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends the halt command with no data and accepts the reply only under the same four
        /// checks as TurnAntennaPower. Select calls it between powering the antenna and selecting,
        /// but only when asked to halt first.
        /// </summary>
        public bool Halt()
        {
            Frame recFrame = null;
            FrameNX sendFrame = new FrameNX();

            sendFrame.Address = mByteDeviceAddress;
            sendFrame.Command = (Byte)CommandsCodes.Halt;

            FrameSend(sendFrame, out recFrame);
            if ((recFrame != null) && (recFrame.IsAnswer == true) && (recFrame.Command == sendFrame.Command) && (recFrame.Status == FrameNX.StatusCodes.SUCCESS))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Powers the antenna, halts if asked, then sends the select command. It returns the whole
        /// data array of the select reply, or null if any of the three exchanges fails or the
        /// select reply carries no data. DeviceWaitForCard parses the returned array by position,
        /// so a change to what is returned here changes how the card type and identifier are
        /// extracted there.
        /// </summary>
        public byte[] Select(bool tBoolWithHalt)
        {
            // Turn On AntennaPower
            if (TurnAntennaPower(true) == false)
            {
                return null;
            }

            // Halt
            if (tBoolWithHalt)
            {
                // When the halt is requested and fails, no select frame goes out and the result is
                // null, exactly as if no card had answered.
                if (Halt() == false)
                {
                    return null;
                }
            }

            // Select
            Frame recFrame = null;
            FrameNX sendFrame = new FrameNX();

            sendFrame.Address = mByteDeviceAddress;
            sendFrame.Command = (Byte)CommandsCodes.Select;
            // Only the halt path adds a data byte to the select frame. The plain path sends the
            // command with no data.
            if (tBoolWithHalt)
            {
                sendFrame.Data = new byte[1] { 0x01 };
            }

            FrameSend(sendFrame, out recFrame);
            // DataLength > 0 rejects an empty SUCCESS reply, so a non-null result has at least one
            // byte. DeviceWaitForCard needs more than three bytes before it uses the result.
            if ((recFrame != null) && (recFrame.IsAnswer == true) && (recFrame.Command == sendFrame.Command) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.SUCCESS) && (recFrame.DataLength > 0))
            {
                return recFrame.Data;
            }

            return null;
        }

        /// <summary>
        /// Selects without a halt and without the halt-path data byte, so exactly two frames are
        /// exchanged: antenna on, then select.
        /// </summary>
        public byte[] Select()
        {
            return Select(false); // NO Halt before Select
        }

        public bool RTCSet(DateTime tDateTime)
        {
            return false;
        }

        public bool RTCGet(out DateTime tDateTime)
        {
            tDateTime = DateTime.MinValue;
            return false;
        }

        public bool ServiceModeSet(TimeSpan tTimeSpan)
        {
            return false;
        }

        public bool ServiceModeSet()
        {
            return ServiceModeSet(TimeSpan.FromSeconds(0.0));
        }

        public bool ServiceModeReset()
        {
            return false;
        }

        /// <summary>
        /// Sets one output by sending WriteOutputs with two bytes: the port's enum value and 1 or 0
        /// for the state. For example, a port whose value is 2 with state true gives data {2, 1}.
        /// Unlike the antenna, halt and select helpers, it accepts any reply whose status is
        /// SUCCESS without checking IsAnswer or the echoed command. It neither connects nor
        /// disconnects, so it relies on whatever link state is current.
        /// </summary>
        public bool PortWrite(PACPConfigPort.Ports tPort, bool tBoolState)
        {
            Frame recFrame = null;
            FrameNX sendFrame = new FrameNX();

            sendFrame.Address = mByteDeviceAddress;
            sendFrame.Command = (Byte)CommandsCodes.WriteOutputs;
            sendFrame.Data = new Byte[2] { (Byte)tPort, (Byte)(tBoolState ? 1 : 0) };

            FrameSend(sendFrame, out recFrame);
            if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.SUCCESS))
            {
                return true;
            }

            return false;
        }

        public bool PortRead(PACPConfigPort.Ports tPort, out bool tBoolState)
        {
            tBoolState = false;
            return false;
        }

        /// <summary>
        /// Polls with Select(true) until a card answers or the attempts run out, and stores the
        /// card's type and identifier in mTransponderType and mByteTabRFID. A positive tIntTryCount
        /// allows tIntTryCount + 1 attempts, 100 ms apart. Zero or a negative count never advances
        /// the loop counter on failure, so polling continues until a card is found or the thread is
        /// stopped. Running out of attempts throws nothing: the job ends with mBoolOperationSucceed
        /// false and a final FAILED event.
        /// </summary>
        public void DeviceWaitForCard(int tIntTryCount)
        {
            int tStep = 0;
            int tTotalProgress = 0;
            // The two fixed steps are the connection check and the end, and each attempt adds one
            // step. For example, tIntTryCount 3 gives tTotalStep 5.
            int tTotalStep = 2; // Begin / Finished

            // The results are cleared before anything is sent. A caller reading RFID or
            // TransponderType after a failed wait therefore sees the empty defaults, not the
            // previous card.
            mBoolOperationSucceed = false;
            mStrMessage = "";
            mTransponderType = PACPConfigTransponder.TranspondersTypes.S50;
            mByteTabRFID = new Byte[0];

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;

            // Only positive counts add steps. With 0 or -1, tTotalStep stays 2 and every attempt
            // reports 1 * 100 / 2 = 50 percent.
            if (tIntTryCount > 0)
            {
                tTotalStep += tIntTryCount;
            }

            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    // The first event always reads 0 percent, because no step has completed yet.
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        // A null version string means no version could be obtained and is fatal,
                        // just like an UNCOMPATIBLE rank. Any other rank lets the job go on with
                        // the returned note kept in mStrMessage, so a successful job may still end
                        // with a non-empty message.
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    // Marks the connection and firmware step as done. With tTotalStep 5, the first
                    // attempt then reports 1 * 100 / 5 = 20 percent.
                    tTotalProgress++;

                    tStep = (int)OperationsTypes.CARD_READ; // Card Read
                    // Trace with tIntTryCount 3: progress starts at 1 and each failed attempt adds
                    // one, so attempts run at 20, 40, 60 and 80 percent. After the fourth attempt
                    // progress is 5, equal to tTotalStep, and the loop ends without a card. A
                    // success at any attempt sets progress to tTotalStep - 1 and the count to 1,
                    // so the increment below brings progress to tTotalStep and the loop ends.
                    do
                    {
                        OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                        bool tBoolOk = false;

                        // Select
                        byte[] bytes = Select(true);
                        // The reply must have more than three bytes. Byte 1 becomes the
                        // transponder type and everything from byte 2 on becomes the identifier,
                        // while byte 0 is not used. A 7-byte reply therefore yields a 5-byte RFID.
                        if (bytes != null && bytes.Length > (1 + 1 + 1))
                        {
                            // The byte is cast to the enum without a range check, so a value with
                            // no matching member is stored as an unnamed enum value.
                            mTransponderType = (PACPConfigTransponder.TranspondersTypes)bytes[1];

                            mByteTabRFID = new Byte[bytes.Length - 2];
                            Buffer.BlockCopy(bytes, 2, mByteTabRFID, 0, mByteTabRFID.Length);

                            mBoolOperationSucceed = true;
                            tTotalProgress = tTotalStep - 1;
                            // Forcing the count to 1 matters in the endless mode: with a count of
                            // 0 or less, the increment below would be skipped and the loop would
                            // keep going even after a card was found.
                            tIntTryCount = 1;
                            tBoolOk = true;
                        }

                        if (tBoolOk == false)
                        {
                            // The pause happens only after a failed attempt, spacing retries 100
                            // ms apart. A success ends the loop without waiting.
                            Thread.Sleep(100);
                        }

                        if (tIntTryCount > 0)
                        {
                            tTotalProgress++;
                        }
                    }
                    while (tTotalProgress < tTotalStep);
                }
                else
                {
                    // Reached when Connect returns false. The finally block still calls
                    // Disconnect, because the flag captured above is false.
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                // Cancellation and thread abort end with an ABORTED event at the current step and
                // are not rethrown by this code, although the runtime re-raises a
                // ThreadAbortException by itself at the end of the catch block. Every other
                // exception raises a FAILED event, adds its message to mStrMessage after any
                // firmware note, and is rethrown to the caller.
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }
                    throw;
                }
            }
            finally
            {
                // Runs on every path, so listeners always get a closing event with step 0 and 100
                // percent. It is SUCCEED only if mBoolOperationSucceed was set and otherwise
                // FAILED. An abort therefore produces ABORTED and then FAILED, and an ordinary
                // error produces FAILED twice, first with the real step and percentage.
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                // Only a link opened by this call is closed, so a caller that connected beforehand
                // keeps its connection for the next job.
                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Entry point for the background wait. It passes -1, so polling continues until a card
        /// appears or the thread is stopped. Exceptions are swallowed because an unhandled
        /// exception on a worker thread would end the process, so the outcome is reported only
        /// through the progress events and the result fields.
        /// </summary>
        protected void DeviceWaitForCardAsync()
        {
            try
            {
                DeviceWaitForCard(-1);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Every AsyncStart method shares mThread, so only one background job of any kind runs at a
        /// time. A call made while mThread is alive returns without starting anything and without
        /// telling the caller. A finished thread is simply replaced by a new one.
        /// </summary>
        public void DeviceWaitForCardAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(DeviceWaitForCardAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Sends the byte image of mPACPConfigAll.Interface with SetInterfaceConfig and treats
        /// anything but a SUCCESS reply as failure. With tTotalStep 2, the events read 0 percent at
        /// the connection check and 50 percent during the write, followed by the closing 100
        /// percent event.
        /// </summary>
        public void ConfigInterfaceWrite()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            // Declared outside the try so that the catch block can inspect the last reply and add
            // the login hint when its status is NOT_ALLOWED.
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.INTERFACE_CONFIG_WRITE; // Interface Config Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.SetInterfaceConfig;
                    // The interface object's Bytes are sent unchanged, so whatever
                    // ConfigInterfaceRead or a caller last stored there is what the device
                    // receives.
                    sendFrame.Data = mPACPConfigAll.Interface.Bytes;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    // Only the status is checked here, not IsAnswer or the echoed command. A
                    // NOT_ALLOWED status fails this test, and the catch block then adds the login
                    // hint.
                    if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    // The hint depends only on the last reply. That reply belongs to the failing
                    // request, because recFrame is cleared before each send.
                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Background entry for ConfigInterfaceWrite. The empty catch keeps a failed write from
        /// escaping the worker thread, so callers must watch the events or mStrMessage to learn
        /// what went wrong.
        /// </summary>
        protected void ConfigInterfaceWriteAsync()
        {
            try
            {
                ConfigInterfaceWrite();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ConfigInterfaceWrite on mThread, unless any background job is still running on
        /// it.
        /// </summary>
        public void ConfigInterfaceWriteAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(ConfigInterfaceWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Requests the interface settings with GetInterfaceConfig. On a SUCCESS reply with more
        /// than one data byte, it replaces mPACPConfigAll.Interface.Bytes with the reply data.
        /// Nothing is assigned before that check passes, so a failed read leaves the previous
        /// settings in place.
        /// </summary>
        public void ConfigInterfaceRead()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.INTERFACE_CONFIG_READ; // Interface Config Read
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.GetInterfaceConfig;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    // A SUCCESS reply with zero or one data byte counts as failure. Its status is
                    // then not NOT_ALLOWED, so the catch block adds no login hint.
                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.SUCCESS) && (((FrameNX)recFrame).DataLength > 1))
                    {
                        // The reply data goes to the Bytes setter as it is. How a reply of
                        // unexpected length is handled is up to that class.
                        mPACPConfigAll.Interface.Bytes = recFrame.Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Background entry for ConfigInterfaceRead. Any exception is dropped here, and the result
        /// is left in mPACPConfigAll, mBoolOperationSucceed and mStrMessage.
        /// </summary>
        protected void ConfigInterfaceReadAsync()
        {
            try
            {
                ConfigInterfaceRead();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ConfigInterfaceRead on mThread. It does nothing while another job of this driver
        /// is still alive on that thread.
        /// </summary>
        public void ConfigInterfaceReadAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(ConfigInterfaceReadAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }


        /// <summary>
        /// Same exchange as the interface write, but for the autoreader section:
        /// SetAutoReaderConfig carries mPACPConfigAll.Autoreader.Bytes, and any status other than
        /// SUCCESS fails the job with the autoreader message. Progress reads 0 and then 50 percent.
        /// </summary>
        public void ConfigReaderWrite()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE; // Autoreader Config Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.SetAutoReaderConfig;
                    // The autoreader object's current Bytes are sent as they are, so settings read
                    // earlier with ConfigReaderRead can be written back unchanged.
                    sendFrame.Data = mPACPConfigAll.Autoreader.Bytes;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Background entry for ConfigReaderWrite. It swallows every exception so that the worker
        /// thread ends quietly.
        /// </summary>
        protected void ConfigReaderWriteAsync()
        {
            try
            {
                ConfigReaderWrite();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ConfigReaderWrite on the shared thread. The call is ignored if that thread is
        /// still alive.
        /// </summary>
        public void ConfigReaderWriteAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(ConfigReaderWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Requests the autoreader settings with GetAutoReaderConfig and copies the reply data into
        /// mPACPConfigAll.Autoreader.Bytes. It requires SUCCESS and more than one data byte, and
        /// otherwise the stored settings are left untouched.
        /// </summary>
        public void ConfigReaderRead()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.AUTOREADER_CONFIG_READ; // Autoreader Config Read
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.GetAutoReaderConfig;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    // The same acceptance rule as the interface read: a reply of one byte or less
                    // is a failure even with SUCCESS status.
                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.SUCCESS) && (((FrameNX)recFrame).DataLength > 1))
                    {
                        mPACPConfigAll.Autoreader.Bytes = recFrame.Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Background entry for ConfigReaderRead, with exceptions swallowed.
        /// </summary>
        protected void ConfigReaderReadAsync()
        {
            try
            {
                ConfigReaderRead();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ConfigReaderRead on mThread if no job is alive there.
        /// </summary>
        public void ConfigReaderReadAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(ConfigReaderReadAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Sends mPACPConfigAll.Keyboard.Bytes with the Keyboard command. Unlike the other writers,
        /// it also accepts an ERROR status, so only a missing reply or another status, such as
        /// NOT_ALLOWED, fails the job.
        /// </summary>
        public void ConfigKeyboardWrite()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.KEYBOARD_CONFIG_WRITE; // Keyboard Config Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.Keyboard;
                    sendFrame.Data = mPACPConfigAll.Keyboard.Bytes;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    // ConfigAllWrite's keyboard step applies the same SUCCESS-or-ERROR rule.
                    // Changing one without the other would make the two jobs disagree about the
                    // same reply.
                    if ((recFrame == null) || ((((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS) && (((FrameNX)recFrame).Status != FrameNX.StatusCodes.ERROR)))
                    {
                        throw new Exception("Unable to update keyboard configuration.");
                    }

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Background entry for ConfigKeyboardWrite. Its exceptions go no further than this catch.
        /// </summary>
        protected void ConfigKeyboardWriteAsync()
        {
            try
            {
                ConfigKeyboardWrite();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ConfigKeyboardWrite on the shared thread, unless a job is already running there.
        /// </summary>
        public void ConfigKeyboardWriteAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(ConfigKeyboardWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Connects if needed, checks the firmware and reports the KEYBOARD_CONFIG_READ step at 50
        /// percent before marking success. It keeps no reply frame, so its catch block has no
        /// NOT_ALLOWED hint.
        /// </summary>
        public void ConfigKeyboardRead()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.KEYBOARD_CONFIG_READ; // Keyboard Config Read
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Background entry for ConfigKeyboardRead, with exceptions swallowed.
        /// </summary>
        protected void ConfigKeyboardReadAsync()
        {
            try
            {
                ConfigKeyboardRead();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ConfigKeyboardRead on mThread when that thread is free.
        /// </summary>
        public void ConfigKeyboardReadAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(ConfigKeyboardReadAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Writes every entry of mPACPConfigAll.Port in array order, one SetIOConfig frame per
        /// entry, and stops at the first reply that is missing or not SUCCESS. Ports before the
        /// failing one stay written on the device. With tTotalStep 3, progress reads 0 percent at
        /// the connection check and 33 percent for the whole port loop.
        /// </summary>
        public void ConfigPortsWrite()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.PORT_CONFIG_WRITE; // Port Config Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    for (int i = 0; i < mPACPConfigAll.Port.Length; i++)
                    {
                        sendFrame = new FrameNX();
                        sendFrame.Address = mByteDeviceAddress;
                        sendFrame.IsAnswer = false;
                        sendFrame.Command = (Byte)CommandsCodes.SetIOConfig;
                        Byte[] arrayOfByte = mPACPConfigAll.Port[i].Bytes;
                        // The payload is the entry's array index followed by its bytes. For
                        // example, index 2 with a three-byte image {a, b, c} gives {2, a, b, c}.
                        // The array position alone decides which port receives each entry.
                        Byte[] data = new byte[arrayOfByte.Length + 1];
                        data[0] = (Byte)i;
                        Buffer.BlockCopy(arrayOfByte, 0, data, 1, arrayOfByte.Length);
                        sendFrame.Data = data;

                        recFrame = null;
                        FrameSend(sendFrame, out recFrame);
                        // A failure here leaves recFrame holding the rejected reply, so a
                        // NOT_ALLOWED status at any port produces the login hint.
                        if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                        {
                            throw new Exception("Unable to update port settings.");
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.BUZZER_CONFIG_WRITE; // Buzzer Config Write

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Background entry for ConfigPortsWrite. It swallows any exception so that a failed port
        /// write cannot end the process.
        /// </summary>
        protected void ConfigPortsWriteAsync()
        {
            try
            {
                ConfigPortsWrite();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ConfigPortsWrite on mThread when no other job is alive there.
        /// </summary>
        public void ConfigPortsWriteAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(ConfigPortsWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Asks for each port by array index with GetIOConfig and stores each reply in the matching
        /// Port entry. A failure partway leaves earlier entries updated and later ones unchanged.
        /// The progress percentages match ConfigPortsWrite.
        /// </summary>
        public void ConfigPortsRead()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.PORT_CONFIG_READ; // Port Config Read
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    for (int i = 0; i < mPACPConfigAll.Port.Length; i++)
                    {
                        sendFrame = new FrameNX();
                        sendFrame.Address = mByteDeviceAddress;
                        sendFrame.IsAnswer = false;
                        sendFrame.Command = (Byte)CommandsCodes.GetIOConfig;
                        // Only the index is sent. The whole reply data then goes to the entry's
                        // Bytes setter, and no bytes are removed from it here.
                        Byte[] data = new byte[] { (Byte)i };
                        sendFrame.Data = data;

                        recFrame = null;
                        FrameSend(sendFrame, out recFrame);
                        if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.SUCCESS) && (((FrameNX)recFrame).DataLength > 1))
                        {
                            mPACPConfigAll.Port[i].Bytes = recFrame.Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.BUZZER_CONFIG_READ; // Buzzer Config Read

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Background entry for ConfigPortsRead, with exceptions swallowed.
        /// </summary>
        protected void ConfigPortsReadAsync()
        {
            try
            {
                ConfigPortsRead();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ConfigPortsRead on the shared thread, unless it is busy.
        /// </summary>
        public void ConfigPortsReadAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(ConfigPortsReadAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Performs the interface, autoreader, keyboard and port writes in that order within one
        /// connection, with the same payloads and acceptance rules as the single-section jobs. A
        /// failure at any section leaves earlier sections written and later ones untouched. With
        /// tTotalStep 6, the integer percentages are 0, 16, 33, 50 and 66 for the connection check
        /// and the four sections.
        /// </summary>
        public override void ConfigAllWrite()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 5;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.INTERFACE_CONFIG_WRITE; // Interface Config Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.SetInterfaceConfig;
                    sendFrame.Data = mPACPConfigAll.Interface.Bytes;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE; // Autoreader Config Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.SetAutoReaderConfig;
                    sendFrame.Data = mPACPConfigAll.Autoreader.Bytes;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.KEYBOARD_CONFIG_WRITE; // Keyboard Config Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.Keyboard;
                    sendFrame.Data = mPACPConfigAll.Keyboard.Bytes;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    // As in ConfigKeyboardWrite, an ERROR reply to the keyboard frame is accepted,
                    // so the job moves on to the ports.
                    if ((recFrame == null) || ((((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS) && (((FrameNX)recFrame).Status != FrameNX.StatusCodes.ERROR)))
                    {
                        throw new Exception("Unable to update keyboard configuration.");
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.PORT_CONFIG_WRITE; // Port Config Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    // Each port frame begins with the entry's array index. The first rejected port
                    // stops the loop, and the ports after it are not sent.
                    for (int i = 0; i < mPACPConfigAll.Port.Length; i++)
                    {
                        sendFrame = new FrameNX();
                        sendFrame.Address = mByteDeviceAddress;
                        sendFrame.IsAnswer = false;
                        sendFrame.Command = (Byte)CommandsCodes.SetIOConfig;
                        Byte[] arrayOfByte = mPACPConfigAll.Port[i].Bytes;
                        Byte[] data = new byte[arrayOfByte.Length + 1];
                        data[0] = (Byte)i;
                        Buffer.BlockCopy(arrayOfByte, 0, data, 1, arrayOfByte.Length);
                        sendFrame.Data = data;

                        recFrame = null;
                        FrameSend(sendFrame, out recFrame);
                        if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                        {
                            throw new Exception("Unable to update port settings.");
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.BUZZER_CONFIG_WRITE; // Buzzer Config Write

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                // BeginCriticalRegion tells a hosting runtime that an abort or failure in this
                // region may affect other code in the application domain, so the host can respond
                // more broadly than by aborting only this thread. The region covers the closing
                // event and the Disconnect, and each Begin must be matched by the End below.
                Thread.BeginCriticalRegion();

                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }

                Thread.EndCriticalRegion();
            }
        }

        /// <summary>
        /// Reads the interface, autoreader and port settings into mPACPConfigAll within one
        /// connection, with the same acceptance rules as the single-section readers. Each section
        /// is assigned only after its reply passes, so a failure partway leaves the sections
        /// already read updated and the rest unchanged. Progress uses the same six-step scale as
        /// ConfigAllWrite.
        /// </summary>
        public override void ConfigAllRead()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 5;

            mBoolOperationSucceed = false;
            mStrMessage = "";


            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.INTERFACE_CONFIG_READ; // Interface Config Read
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.GetInterfaceConfig;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.SUCCESS) && (((FrameNX)recFrame).DataLength > 1))
                    {
                        mPACPConfigAll.Interface.Bytes = recFrame.Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.AUTOREADER_CONFIG_READ; // Autoreader Config Read
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    sendFrame = new FrameNX();
                    sendFrame.Address = mByteDeviceAddress;
                    sendFrame.IsAnswer = false;
                    sendFrame.Command = (Byte)CommandsCodes.GetAutoReaderConfig;
                    recFrame = null;
                    FrameSend(sendFrame, out recFrame);
                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.SUCCESS) && (((FrameNX)recFrame).DataLength > 1))
                    {
                        mPACPConfigAll.Autoreader.Bytes = recFrame.Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.KEYBOARD_CONFIG_READ; // Keyboard Config Read
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.PORT_CONFIG_READ; // Port Config Read
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    // Ports are read one by one by array index. The loop throws at the first reply
                    // that is missing, not SUCCESS or one byte or shorter.
                    for (int i = 0; i < mPACPConfigAll.Port.Length; i++)
                    {
                        sendFrame = new FrameNX();
                        sendFrame.Address = mByteDeviceAddress;
                        sendFrame.IsAnswer = false;
                        sendFrame.Command = (Byte)CommandsCodes.GetIOConfig;
                        Byte[] data = new byte[] { (Byte)i };
                        sendFrame.Data = data;

                        recFrame = null;
                        FrameSend(sendFrame, out recFrame);
                        if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.SUCCESS) && (((FrameNX)recFrame).DataLength > 1))
                        {
                            mPACPConfigAll.Port[i].Bytes = recFrame.Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.BUZZER_CONFIG_READ; // Buzzer Config Read

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Loads one Mifare Classic key, KeyMifareClassic[tIntKeyIndex], into the device with
        /// LoadKeyToSKB. An index at or past the array length skips the send, and the job still
        /// ends as succeeded. A negative index throws IndexOutOfRangeException, which the catch
        /// block reports as FAILED and rethrows.
        /// </summary>
        public void ConfigKeyMifareClassicWrite(Int32 tIntKeyIndex)
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.KEY_WRITE; // Key Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    if (tIntKeyIndex < mPACPKeyAll.KeyMifareClassic.Length)
                    {
                        sendFrame = new FrameNX();
                        sendFrame.Address = mByteDeviceAddress;
                        sendFrame.IsAnswer = false;
                        sendFrame.Command = (Byte)CommandsCodes.LoadKeyToSKB;
                        Byte[] arrayOfByte = mPACPKeyAll.KeyMifareClassic[tIntKeyIndex].Bytes;
                        // The key index goes after the key bytes. For example, a six-byte key
                        // k0..k5 with index 4 becomes {k0, k1, k2, k3, k4, k5, 4}. The AES/3DES
                        // writer puts its index first instead, so the two layouts are not
                        // interchangeable.
                        Byte[] data = new Byte[arrayOfByte.Length + 1];
                        data[arrayOfByte.Length] = (Byte)tIntKeyIndex;
                        Buffer.BlockCopy(arrayOfByte, 0, data, 0, arrayOfByte.Length);

                        sendFrame.Data = data;

                        recFrame = null;
                        FrameSend(sendFrame, out recFrame);
                        if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                        {
                            throw new Exception("Unable to update key.");
                        }
                    }

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// The key index arrives wrapped in an int[], because ParameterizedThreadStart passes a
        /// single object. An argument that is not an int[] makes the cast yield null, and the
        /// exception that follows is swallowed like any other.
        /// </summary>
        protected void ConfigKeyMifareClassicWriteAsync(Object tObjectParameters)
        {
            try
            {
                int[] tIntTabParameters = tObjectParameters as int[];
                ConfigKeyMifareClassicWrite(tIntTabParameters[0]);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Wraps the index in a one-element array for the thread start. Nothing is started if
        /// mThread is still alive.
        /// </summary>
        public void ConfigKeyMifareClassicWriteAsyncStart(Int32 tIntKeyIndex)
        {
            if (mThread == null || !mThread.IsAlive)
            {
                int[] tIntTabParameters = new int[1] { tIntKeyIndex };
                ParameterizedThreadStart threadStart = new ParameterizedThreadStart(ConfigKeyMifareClassicWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start(tIntTabParameters);
            }
        }

        /// <summary>
        /// Loads KeyAES3DES[tIntKeyIndex] with DesSaveKey. The index checks are the same as in the
        /// Mifare Classic writer: at or past the array length nothing is sent but the job succeeds,
        /// and a negative index fails with an exception.
        /// </summary>
        public void ConfigKeyAES3DESWrite(Int32 tIntKeyIndex)
        {
            int tStep = 0;
            int tTotalProgress = 0;
            int tTotalStep = 1 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    tStep = (int)OperationsTypes.KEY_WRITE; // Key Write
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                    if (tIntKeyIndex < mPACPKeyAll.KeyAES3DES.Length)
                    {
                        sendFrame = new FrameNX();
                        sendFrame.Address = mByteDeviceAddress;
                        sendFrame.IsAnswer = false;
                        sendFrame.Command = (Byte)CommandsCodes.DesSaveKey;
                        Byte[] arrayOfByte = mPACPKeyAll.KeyAES3DES[tIntKeyIndex].Bytes;
                        // The index comes first, then the key bytes. For example, a sixteen-byte
                        // key with index 1 becomes 17 bytes: {1, key0, ..., key15}.
                        Byte[] data = new Byte[arrayOfByte.Length + 1];
                        data[0] = (Byte)tIntKeyIndex;
                        Buffer.BlockCopy(arrayOfByte, 0, data, 1, arrayOfByte.Length);

                        sendFrame.Data = data;

                        recFrame = null;
                        FrameSend(sendFrame, out recFrame);
                        if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                        {
                            throw new Exception("Unable to update key.");
                        }
                    }

                    tTotalProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Unpacks the index from the int[] built by ConfigKeyAES3DESWriteAsyncStart and runs the
        /// single-key write, dropping any exception.
        /// </summary>
        protected void ConfigKeyAES3DESWriteAsync(Object tObjectParameters)
        {
            try
            {
                int[] tIntTabParameters = tObjectParameters as int[];
                ConfigKeyAES3DESWrite(tIntTabParameters[0]);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes the index to the background thread as a one-element int[]. The call is ignored
        /// while mThread is alive.
        /// </summary>
        public void ConfigKeyAES3DESWriteAsyncStart(Int32 tIntKeyIndex)
        {
            if (mThread == null || !mThread.IsAlive)
            {
                int[] tIntTabParameters = new int[1] { tIntKeyIndex };
                ParameterizedThreadStart threadStart = new ParameterizedThreadStart(ConfigKeyAES3DESWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start(tIntTabParameters);
            }
        }

        /// <summary>
        /// Sends every Mifare Classic key and then every AES/3DES key, each with the same payload
        /// layout as the matching single-key writer. It stops at the first rejected key, so keys
        /// sent earlier stay loaded on the device.
        /// </summary>
        public void ConfigKeyAllWrite()
        {
            int tStep = 0;
            int tTotalProgress = 0;
            // One step for the connection check plus one per key. For example, 4 Classic keys and
            // 2 AES/3DES keys give tTotalStep 7, so the events before each key read 14, 28, 42 and
            // 57 percent for the Classic keys and 71 and 85 percent for the AES/3DES keys.
            int tTotalStep = 1 + mPACPKeyAll.KeyMifareClassic.Length + mPACPKeyAll.KeyAES3DES.Length;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolFlagLoggedInAlreadyBeforeAction = false;
            FrameNX sendFrame;
            Frame recFrame = null;
            try
            {
                // Connection Check
                tBoolFlagLoggedInAlreadyBeforeAction = IsConnected;
                if (tBoolFlagLoggedInAlreadyBeforeAction == true || Connect() == true)
                {
                    tStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);

                    // Firmware Version Compatible Check 
                    if (true)
                    {
                        string tStrMessageInternal, tStrFirmwareVersion;
                        CompatibilityRanks tFirmwareVersionCompatibleRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessageInternal);
                        if (tStrFirmwareVersion == null)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else if (tFirmwareVersionCompatibleRank == CompatibilityRanks.UNCOMPATIBLE)
                        {
                            throw new Exception(tStrMessageInternal);
                        }
                        else
                        {
                            mStrMessage += tStrMessageInternal;
                        }
                    }

                    tTotalProgress++;

                    // Both loops report the same KEY_WRITE step, so listeners can tell Classic
                    // keys from AES/3DES keys only by the percentage.
                    tStep = (int)OperationsTypes.KEY_WRITE; // Key Write
                    for (int i = 0; i < mPACPKeyAll.KeyMifareClassic.Length; i++)
                    {
                        OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                        sendFrame = new FrameNX();
                        sendFrame.Address = mByteDeviceAddress;
                        sendFrame.IsAnswer = false;
                        sendFrame.Command = (Byte)CommandsCodes.LoadKeyToSKB;
                        Byte[] arrayOfByte = mPACPKeyAll.KeyMifareClassic[i].Bytes;
                        Byte[] data = new Byte[arrayOfByte.Length + 1];
                        data[arrayOfByte.Length] = (Byte)i;
                        Buffer.BlockCopy(arrayOfByte, 0, data, 0, arrayOfByte.Length);

                        sendFrame.Data = data;

                        recFrame = null;
                        FrameSend(sendFrame, out recFrame);
                        if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                        {
                            throw new Exception("Unable to update key.");
                        }

                        // Progress moves only after a key is accepted, so the next event shows the
                        // number of keys already loaded.
                        tTotalProgress++;
                    }

                    tStep = (int)OperationsTypes.KEY_WRITE; // Key Write
                    for (int i = 0; i < mPACPKeyAll.KeyAES3DES.Length; i++)
                    {
                        OnProgressStatusChanged(tStep, Device.OperationsStatus.PROGRESS, tTotalProgress * 100 / tTotalStep);
                        sendFrame = new FrameNX();
                        sendFrame.Address = mByteDeviceAddress;
                        sendFrame.IsAnswer = false;
                        sendFrame.Command = (Byte)CommandsCodes.DesSaveKey;
                        Byte[] arrayOfByte = mPACPKeyAll.KeyAES3DES[i].Bytes;
                        Byte[] data = new Byte[arrayOfByte.Length + 1];
                        data[0] = (Byte)i;
                        Buffer.BlockCopy(arrayOfByte, 0, data, 1, arrayOfByte.Length);
                        sendFrame.Data = data;

                        recFrame = null;
                        FrameSend(sendFrame, out recFrame);
                        if ((recFrame == null) || (((FrameNX)recFrame).Status != FrameNX.StatusCodes.SUCCESS))
                        {
                            throw new Exception("Unable to update key.");
                        }

                        tTotalProgress++;
                    }

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception e)
            {
                if ((e is OperationCanceledException) || (e is ThreadAbortException))
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.ABORTED, tTotalProgress * 100 / tTotalStep);
                }
                else
                {
                    OnProgressStatusChanged(tStep, Device.OperationsStatus.FAILED, tTotalProgress * 100 / tTotalStep);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = e.Message;
                    }
                    else
                    {
                        mStrMessage += (" " + e.Message);
                    }

                    if ((recFrame != null) && (((FrameNX)recFrame).Status == FrameNX.StatusCodes.NOT_ALLOWED))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);

                if (tBoolFlagLoggedInAlreadyBeforeAction == false)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Background entry for ConfigKeyAllWrite. A rejected key ends the thread quietly, and the
        /// reason is left in mStrMessage.
        /// </summary>
        protected void ConfigKeyAllWriteAsync()
        {
            try
            {
                ConfigKeyAllWrite();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts ConfigKeyAllWrite on the shared mThread, unless any background job of this driver
        /// is still running.
        /// </summary>
        public void ConfigKeyAllWriteAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart threadStart = new ThreadStart(ConfigKeyAllWriteAsync);
                mThread = new Thread(threadStart);
                mThread.Start();
            }
        }

        #endregion
    }
}
