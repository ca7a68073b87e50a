/*
 * Talks to a device over NX frames: it waits for a card and records its type byte and identifier,
 * switches output ports, and reads or writes the autoreader, keyboard, port and buzzer settings
 * kept in one PACDConfigAll object. Each long operation does the same steps in order. It clears
 * the shared result fields, connects unless already connected, runs the firmware compatibility
 * check, sends one request frame per step and tests the response status, reports progress, then
 * reports a final status. It disconnects only if it opened the link itself. Background variants
 * run on the single inherited mThread, swallow exceptions and leave the outcome in
 * mBoolOperationSucceed and mStrMessage.
 */
using System;
using System.Threading;

using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Device class built on DeviceNX whose DeviceType is PAC_P. It adds card waiting, output
    /// switching and configuration transfer on top of the inherited frame sending, connection
    /// handling and progress reporting members.
    /// </summary>
    public class xPACP: DeviceNX
    {

        #region Codes
        /// <summary>
        /// Command numbers placed in FrameNX.Command. Several members share a value: WriteValue and
        /// MfPlusCMD are both 0x34, CopyBlock and DesFormatPICC both 0x60, Init_ISO1443_4 and
        /// DesInitProtocol both 0x62. C# allows this, but casting such a number back to the enum
        /// and calling ToString may give either name, so compare these numerically rather than by
        /// name. Keyboard serves both reading and writing here: reads send it with no data, writes
        /// attach the keyboard configuration bytes.
        /// </summary>
        public enum CommandsCodes : int
        {
            LoadKeyToDKB = 0x14,
            LoadKeyToSKB = 0x16,
            DesSaveKey = 0x38,

            TurnOnAntennaPower = 0x10,
            Select = 0x12,
            Halt = 0x40,

            LoginWithDKB = 0x18,
            LoginWithSKB = 0x1A,
            ReadBlock = 0x1E,
            WriteBlock = 0x1C,
            CopyBlock = 0x60,
            WriteValue = 0x34,
            ReadValue = 0x36,
            IncrementValue = 0x30,
            DecrementValue = 0x32,
            WritePage4B = 0x26,
            ReadPage16B = 0x28,
            ULC_Auth = 0x3C,

            MfPlusCMD = 0x34,

            Init_ISO1443_4 = 0x62,

            DesAuth = 0x42,
            DesChangeKeySett = 0x44,
            DesChangeKey = 0x46,
            DesCreateApp = 0x48,
            DesDeleteApp = 0x4A,
            DesGetAppIDs = 0x4C,
            DesSelectApp = 0x4E,
            DesFormatPICC = 0x60,
            DesInitProtocol = 0x62,
            DesGetFileIDs = 0x64,
            DesGetFileSett = 0x66,
            DesCreateSTDataFile = 0x68,
            DesCreateBACKDataFile = 0x6A,
            DesCreateRecordFile = 0x6C,
            DesDeleteFile = 0x6E,
            DesChangeFileSett = 0x80,
            DesReadData = 0x82,
            DesWriteData = 0x84,
            DesWriteRecord = 0x86,
            DesReadRecord = 0x88,
            DesClearRecordFile = 0x8A,
            DesCommit = 0x8C,
            DesDeselect = 0x8E,

            TranscIBlock = 0xC8,

            FormatMad = 0xA8,
            AddApplication = 0xAA,
            GetSectorMad = 0xAC,
            GetSectorMadNext = 0xAE,

            WriteOutputs = 0x70,

            SetIOConfig = 0x50,
            GetIOConfig = 0x52,
            LoginUser = 0xB2,
            ChangeLoginUser = 0xB4,
            LogoutUser = 0xD6,

            SetAutoReaderConfig = 0x58,
            GetAutoReaderConfig = 0x5A,

            SetInterfaceConfig = 0x54,
            GetInterfaceConfig = 0x56,

            SetRtc = 0xB8,
            GetRtc = 0xB6,

            Keyboard = 0x04,
            Reset = 0xD0,

            FirmwareVersion = 0xFE,
            RunBootloader = 0xD2,
        }
        #endregion


        #region Types and enumerations
        /// <summary>
        /// Step identifiers passed as the first argument of OnProgressStatusChanged, so listeners
        /// can tell which stage is running. NOP is 0 and the others follow in declaration order,
        /// CONN_CHECK 1 through CARD_READ 12. Reordering or inserting members therefore changes the
        /// numbers listeners receive. The closing report in every operation's finally block uses
        /// step 0, the same value as NOP.
        /// </summary>
        public enum OperationsTypes:int { NOP=0x00, CONN_CHECK, TRANSPONDER_CONFIG_READ, TRANSPONDER_CONFIG_WRITE, AUTOREADER_CONFIG_READ, AUTOREADER_CONFIG_WRITE, BUZZER_CONFIG_READ, BUZZER_CONFIG_WRITE, KEYBOARD_CONFIG_READ, KEYBOARD_CONFIG_WRITE, PORT_CONFIG_READ, PORT_CONFIG_WRITE, CARD_READ }
        #endregion


        #region Global variables (public)
        #endregion


        #region Global variables (protected)
        /// <summary>
        /// Single holder for all settings. The read methods overwrite its sections from device
        /// responses and the write methods send its sections' Bytes. The DeviceConfig setter can
        /// swap in another instance, so results land in whichever instance is current when a step
        /// completes.
        /// </summary>
        protected PACDConfigAll mPACDConfigAll;
        /// <summary>
        /// Type of the last card found. DeviceWaitForCard resets it to S50 before each wait, so S50
        /// is also what remains when no card answered.
        /// </summary>
        protected PACPConfigTransponder.TranspondersTypes mTransponderType = PACPConfigTransponder.TranspondersTypes.S50;
        /// <summary>
        /// Identifier of the last card found, taken from the Select answer without its first two
        /// bytes. It is empty until a card is seen and is emptied again at the start of each wait.
        /// It is only handed out through RFID, which returns copies.
        /// </summary>
        protected byte[] mByteTabRFID = new byte[] { };
        #endregion


        #region Global variables (private)
        /// <summary>
        /// Buzzer command numbers live here rather than in CommandsCodes and are assigned to
        /// FrameNX.Command as plain ints.
        /// </summary>
        private const int cIntCommandBuzzerConfigWrite = 0xD8;
        private const int cIntCommandBuzzerConfigRead = 0xDC;
        /// <summary>
        /// Response status checked in the catch blocks of most configuration methods. When the last
        /// received response carried it, the text " User need to be logged in." is appended to
        /// mStrMessage after the step's own error.
        /// </summary>
        private const int cIntStatusUserNotLoggedIn = 0x09;
        #endregion


        #region Constructors
        /// <summary>
        /// Passes the communication settings to DeviceNX, then fills base-class fields with the
        /// firmware identifiers for this device type. It starts with a fresh PACDConfigAll, so
        /// DeviceConfig and the configuration methods have an object to work with before any read.
        /// </summary>
        public xPACP(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
            : base(tCommunicationInterfaceConfig)
        {
            mStrFirmwareVersionCompatibleConditional = "PAC-P";
            mStrTabFirmwareVersionCompatible = new string[] { "PAC-PU-vx.x" };
            mPACDConfigAll = new PACDConfigAll();
        }
        #endregion


        #region Public properties accessors/mutators
        public override Device.DevicesTypes DeviceType { get { return Device.DevicesTypes.PAC_P; } }
        /// <summary>
        /// The getter returns the configuration object itself, not a copy, so a caller that edits
        /// the returned object changes what the next write sends.
        /// </summary>
        public override object DeviceConfig
        {
            get
            {
                return mPACDConfigAll;
            }
            set
            {
                // Anything that is not a PACDConfigAll, including null, yields null from the as
                // cast and is ignored without an error; the previous configuration stays in place.
                PACDConfigAll tPACDConfigAll = value as PACDConfigAll;
                if (tPACDConfigAll != null)
                {
                    mPACDConfigAll = tPACDConfigAll;
                }
            }
        }

        public PACPConfigTransponder.TranspondersTypes TransponderType { get { return mTransponderType; } }

        /// <summary>
        /// Builds a fresh copy on every call, so callers may modify the array without touching
        /// mByteTabRFID. After a wait that found no card it returns an empty array rather than
        /// null.
        /// </summary>
        public byte[] RFID
        {
            get
            {
                byte[] tByteTab = new byte[mByteTabRFID.Length];
                for (int i = 0; i < mByteTabRFID.Length; i++)
                {
                    tByteTab[i] = mByteTabRFID[i];
                }
                return tByteTab;
            }
        }
        #endregion


        #region Public commands methods

        /// <summary>
        /// Sends a Select frame with only the command set and returns the response payload. It
        /// returns null when no frame came back, when the status was not
        /// RESPONSE_OPERATION_SUCCESS, or when the payload was empty. DeviceWaitForCard polls this
        /// and parses the returned bytes.
        /// </summary>
        public byte[] Select()
        {
            TormeRa.Interfaces.Frame    tFrame  = null;
            TormeRa.Interfaces.NX.FrameNX tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
            tFrameNX.Command = (int)CommandsCodes.Select;
            FrameSend(tFrameNX, out tFrame);
            // The && chain short-circuits, so the cast to FrameNX and the DataLength test are only
            // evaluated for a non-null frame.
            if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && (tFrame.DataLength > 0))
            {
                return tFrame.Data;
            }
            return null;
        }

        public bool ServiceModeSet(TimeSpan tTimeSpan)
        {
            return false;
        }

        public bool ServiceModeSet()
        {
            return ServiceModeSet(TimeSpan.FromSeconds(0));
        }

        public bool ServiceModeReset()
        {
            return false;
        }

        /// <summary>
        /// Switches one output port with a two-byte payload: the port's enum value followed by 1
        /// for on or 0 for off. For example, a port whose value is 2 turned on sends {0x02, 0x01}.
        /// Returns true only when a response arrives with the success status. Any other outcome,
        /// including no response, gives false rather than an exception.
        /// </summary>
        public bool PortWrite(PACPConfigPort.Ports tPort, bool tBoolState)
        {
            TormeRa.Interfaces.Frame    tFrame  = null;
            TormeRa.Interfaces.NX.FrameNX tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
            tFrameNX.Command = (int)CommandsCodes.WriteOutputs;
            tFrameNX.Data = new byte[] { (byte)tPort, (byte)(tBoolState?0x01:0x00) };
            FrameSend(tFrameNX, out tFrame);
            if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS))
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
        #endregion

        #region Public commands methods (synchronous)
        /// <summary>
        /// Polls Select until a card answers or the attempts run out, then stores the card's type
        /// and identifier and sets mBoolOperationSucceed. A positive tIntTryCount bounds the
        /// attempts; zero or a negative value waits without limit, because progress only advances
        /// per empty attempt when the count is positive. Running out of attempts is not an
        /// exception: it just leaves mBoolOperationSucceed false. Other failures, except
        /// cancellation, are recorded in mStrMessage and rethrown.
        /// </summary>
        public void DeviceWaitForCard(int tIntTryCount)
        {
            int tIntProgressStep = (int)OperationsTypes.NOP;
            int tIntProgressProgress = 0;
            // Two units cover the connection check and the final step, plus one unit per allowed
            // attempt. With tIntTryCount 3 the maximum is 5. The check brings progress to 1 and
            // each empty poll adds one, so Select is tried up to four times before progress
            // reaches 5 and the loop ends.
            int tIntProgressProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            // Clearing the previous card first means a failed or aborted wait never leaves an
            // older card's type or identifier visible through TransponderType or RFID.
            mTransponderType = PACPConfigTransponder.TranspondersTypes.S50;
            mByteTabRFID = new byte[] { };

            bool tBoolWasConnectedFirst = false;
            if (tIntTryCount > 0)
            {
                tIntProgressProgressMax += tIntTryCount;
            }
            try
            {
                // Remembering whether the link was already open lets the finally block disconnect
                // only links this method opened, so a caller that holds an open connection keeps
                // it.
                tBoolWasConnectedFirst = IsConnected;
                if (tBoolWasConnectedFirst || Connect())
                {
                    tIntProgressStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    // A null version and an UNCOMPATIBLE rank both end the operation with the
                    // check's own message as the exception text. For any other rank that message
                    // is kept at the start of mStrMessage, so a later failure reads as that
                    // message, a space, then the step's error.
                    Device.CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;
                    tIntProgressProgress++;

                    // Wait for a card
                    tIntProgressStep = (int)OperationsTypes.CARD_READ;
                    do
                    {
                        // Progress is an integer percentage. With an unlimited count the maximum
                        // stays 2 and progress stays 1, so every attempt reports 1*100/2 = 50
                        // percent. With a limit of 3 the attempts report 20, 40, 60 and 80.
                        OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                        byte[] tByteTabSelectResponse;
                        bool   tBoolIsCardOkExit = false;
                        tByteTabSelectResponse = Select();
                        // A usable answer needs more than three bytes. Byte 1 is cast to the
                        // transponder type, everything from byte 2 on becomes the identifier, and
                        // byte 0 is not stored. For example, a seven-byte answer yields a
                        // five-byte RFID.
                        if ((tByteTabSelectResponse != null) && (tByteTabSelectResponse.Length > 3))
                        {
                            mTransponderType = (PACPConfigTransponder.TranspondersTypes)tByteTabSelectResponse[1];
                            mByteTabRFID = new byte[tByteTabSelectResponse.Length - 2];
                            Buffer.BlockCopy(tByteTabSelectResponse, 2, mByteTabRFID, 0, mByteTabRFID.Length);
                            mBoolOperationSucceed = true;
                            // Jumping progress to one below the maximum and forcing the count to 1
                            // makes the increment below run even in unlimited mode. Progress then
                            // hits the maximum and the loop exits after this pass.
                            tIntProgressProgress = tIntProgressProgressMax -1;
                            tIntTryCount = 1;
                            tBoolIsCardOkExit = true;
                        }

                        if (!tBoolIsCardOkExit)
                        {
                            // Empty polls are spaced 100 ms apart; a found card skips the pause so
                            // the method returns at once. In unlimited mode the loop ends only
                            // when a card is found or an exception escapes, such as a thread
                            // abort.
                            Thread.Sleep(100);
                        }

                        if (tIntTryCount > 0)
                        {
                            tIntProgressProgress++;
                        }

                    } while (tIntProgressProgress < tIntProgressProgressMax);
                }
                else
                {
                    // Connect returning false ends up here, so a device that cannot be reached
                    // produces a FAILED report and an exception with this message.
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception tException)
            {
                // Cancellation and thread aborts are reported as ABORTED and are not rethrown by
                // this code, although the runtime re-raises a ThreadAbortException at the end of
                // the catch block on its own. Every other exception is reported as FAILED at the
                // current step and percentage. Its message is appended to mStrMessage with a
                // separating space, and it is rethrown unchanged with throw;.
                if ((tException is OperationCanceledException) || (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.ABORTED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.FAILED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage += " " + tException.Message;
                    }
                    throw;
                }
            }
            finally
            {
                // Runs on every path, so listeners always get a closing report at 100 percent with
                // step 0. The status is SUCCEED only if a card was stored. On an error path this
                // comes after the FAILED or ABORTED report from the catch block.
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolWasConnectedFirst)
                {
                    Disconnect();
                }
            }
        }

        // Asynchronous
        protected void DeviceWaitForCardAsync()
        {
            // Thread entry for DeviceWaitForCardAsyncStart. The argument -1 waits until a card is
            // found. Exceptions are dropped because an unhandled exception on a worker thread
            // would end the process. The result is read afterwards from mBoolOperationSucceed,
            // RFID, TransponderType and mStrMessage.
            try
            {
                DeviceWaitForCard(-1);
            }
            catch
            {
            }
        }

        public void DeviceWaitForCardAsyncStart()
        {
            // mThread is shared by every AsyncStart method. While any background operation is
            // still alive, a start request of any kind is ignored without notice, and the caller
            // cannot tell from this method whether its operation started.
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(DeviceWaitForCardAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Sends the autoreader section of mPACDConfigAll to the device. Progress uses a maximum of
        /// 3 and reports 0 and then 33 percent (1*100/3 in integer division) before the finally
        /// block reports 100. Only a strict success status is accepted; a missing response or any
        /// other status raises "Unable to update autoreader settings.".
        /// </summary>
        public void ConfigReaderWrite()
        {
            int tIntProgressStep = (int)OperationsTypes.NOP;
            int tIntProgressProgress = 0;
            int tIntProgressProgressMax = 3;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolWasConnectedFirst = false;
            TormeRa.Interfaces.NX.FrameNX tFrameNX;
            // Declared outside the try block so the catch block can inspect the last response; its
            // status decides whether the login hint is appended.
            TormeRa.Interfaces.Frame tFrame = null;
            try
            {
                tBoolWasConnectedFirst = IsConnected;
                if (tBoolWasConnectedFirst || Connect())
                {
                    tIntProgressStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;
                    tIntProgressProgress++;

                    // autoreader
                    tIntProgressStep = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = (int)CommandsCodes.SetAutoReaderConfig;
                    tFrameNX.Data = mPACDConfigAll.Autoreader.Bytes;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame == null) || (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS))
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }
                    tIntProgressProgress++;

                    // Set only after the device acknowledged the write. The finally block turns it
                    // into SUCCEED; nothing is read back to confirm the stored values.
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) || (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.ABORTED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.FAILED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage += " " + tException.Message;
                    }
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == cIntStatusUserNotLoggedIn))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolWasConnectedFirst)
                {
                    Disconnect();
                }
            }
        }

        // Asynchronous
        protected void ConfigReaderWriteAsync()
        {
            try
            {
                // Exceptions are dropped here. The outcome stays in mBoolOperationSucceed and
                // mStrMessage, and progress listeners still receive the FAILED or ABORTED report
                // and the closing one.
                ConfigReaderWrite();
            }
            catch
            {
            }
        }

        public void ConfigReaderWriteAsyncStart()
        {
            // Same single-thread rule as the other AsyncStart methods: the request is ignored
            // while mThread is alive.
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(ConfigReaderWriteAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Fetches the autoreader settings and stores the response payload as
        /// mPACDConfigAll.Autoreader.Bytes. The payload must be longer than one byte. A success
        /// status with zero or one data byte counts as a failure, as does no response or any other
        /// status. In every failure case the stored section stays unchanged.
        /// </summary>
        public void ConfigReaderRead()
        {
            int tIntProgressStep = (int)OperationsTypes.NOP;
            int tIntProgressProgress = 0;
            int tIntProgressProgressMax = 3;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolWasConnectedFirst = false;
            TormeRa.Interfaces.NX.FrameNX tFrameNX;
            TormeRa.Interfaces.Frame tFrame = null;
            try
            {
                tBoolWasConnectedFirst = IsConnected;
                if (tBoolWasConnectedFirst || Connect())
                {
                    tIntProgressStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;
                    tIntProgressProgress++;

                    // autoreader
                    tIntProgressStep = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = (int)CommandsCodes.GetAutoReaderConfig;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).DataLength > 1))
                    {
                        // The whole payload is handed to the Autoreader section as it arrived; how
                        // it is split into fields is decided by that type's Bytes setter.
                        mPACDConfigAll.Autoreader.Bytes = ((TormeRa.Interfaces.NX.FrameNX)tFrame).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }
                    tIntProgressProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) || (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.ABORTED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.FAILED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage += " " + tException.Message;
                    }
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == cIntStatusUserNotLoggedIn))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolWasConnectedFirst)
                {
                    Disconnect();
                }
            }
        }

        // Asynchronous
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

        public void ConfigReaderReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(ConfigReaderReadAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Sends the keyboard section as the payload of the Keyboard command. Besides the success
        /// status, RESPONSE_INVALID_REGISTER is accepted, so a device that answers with it still
        /// counts as configured and mBoolOperationSucceed becomes true. Progress has a maximum of
        /// 2, so listeners see 0 and then 50 percent before the final 100.
        /// </summary>
        public void ConfigKeyboardWrite()
        {
            int tIntProgressStep = (int)OperationsTypes.NOP;
            int tIntProgressProgress = 0;
            int tIntProgressProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolWasConnectedFirst = false;
            TormeRa.Interfaces.NX.FrameNX tFrameNX;
            TormeRa.Interfaces.Frame tFrame = null;
            try
            {
                tBoolWasConnectedFirst = IsConnected;
                if (tBoolWasConnectedFirst || Connect())
                {
                    tIntProgressStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;
                    tIntProgressProgress++;

                    // keyboard
                    tIntProgressStep = (int)OperationsTypes.KEYBOARD_CONFIG_WRITE;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = (int)CommandsCodes.Keyboard;
                    tFrameNX.Data = mPACDConfigAll.Keyboard.Bytes;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    // Throws only when there is no response or its status is neither success nor
                    // invalid register. A not-logged-in status, for example, fails here and then
                    // gets the login hint appended in the catch block.
                    if ((tFrame == null) || ((((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && ((((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_INVALID_REGISTER))))
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }
                    tIntProgressProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) || (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.ABORTED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.FAILED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage += " " + tException.Message;
                    }
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == cIntStatusUserNotLoggedIn))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolWasConnectedFirst)
                {
                    Disconnect();
                }
            }
        }

        // Asynchronous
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

        public void ConfigKeyboardWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(ConfigKeyboardWriteAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Reads the keyboard section with the Keyboard command and no payload. When the device
        /// answers RESPONSE_INVALID_REGISTER, the method still succeeds but leaves
        /// mPACDConfigAll.Keyboard untouched, so the object keeps its previous or default values.
        /// The result alone does not show this case apart from a real read.
        /// </summary>
        public void ConfigKeyboardRead()
        {
            int tIntProgressStep = (int)OperationsTypes.NOP;
            int tIntProgressProgress = 0;
            int tIntProgressProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolWasConnectedFirst = false;
            TormeRa.Interfaces.NX.FrameNX tFrameNX;
            TormeRa.Interfaces.Frame tFrame = null;
            try
            {
                tBoolWasConnectedFirst = IsConnected;
                if (tBoolWasConnectedFirst || Connect())
                {
                    tIntProgressStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;
                    tIntProgressProgress++;

                    // keyboard
                    tIntProgressStep = (int)OperationsTypes.KEYBOARD_CONFIG_READ;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = (int)CommandsCodes.Keyboard;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).DataLength > 1))
                    {
                        // Reached only with a success status and more than one data byte; the
                        // whole payload replaces the keyboard section.
                        mPACDConfigAll.Keyboard.Bytes = ((TormeRa.Interfaces.NX.FrameNX)tFrame).Data;
                    }
                    else if ((tFrame == null) || (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_INVALID_REGISTER))
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }
                    tIntProgressProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) || (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.ABORTED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.FAILED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage += " " + tException.Message;
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolWasConnectedFirst)
                {
                    Disconnect();
                }
            }
        }

        // Asynchronous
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

        public void ConfigKeyboardReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(ConfigKeyboardReadAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Writes every port section, then the buzzer section. Ports are sent one frame each, in
        /// index order, and the first rejected port stops the run. Ports sent before it keep their
        /// new settings on the device, while later ports and the buzzer are not sent. Progress
        /// maximum 3 gives reports at 0, 33 and 66 percent, then 100.
        /// </summary>
        public void ConfigPortsWrite()
        {
            int tIntProgressStep = (int)OperationsTypes.NOP;
            int tIntProgressProgress = 0;
            int tIntProgressProgressMax = 3;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolWasConnectedFirst = false;
            TormeRa.Interfaces.NX.FrameNX tFrameNX;
            TormeRa.Interfaces.Frame tFrame = null;
            try
            {
                tBoolWasConnectedFirst = IsConnected;
                if (tBoolWasConnectedFirst || Connect())
                {
                    tIntProgressStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;
                    tIntProgressProgress++;

                    // port
                    tIntProgressStep = (int)OperationsTypes.PORT_CONFIG_WRITE;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    // The number of frames follows mPACDConfigAll.Port.Length. With an empty array
                    // no port frames are sent and the step still counts as done.
                    for (int tIntPort = 0; tIntPort < mPACDConfigAll.Port.Length; tIntPort++)
                    {
                        tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                        tFrameNX.Address = mByteDeviceAddress;
                        tFrameNX.IsAnswer = false;
                        tFrameNX.Command = (int)CommandsCodes.SetIOConfig;
                        Byte[] tByteTabSubtab = mPACDConfigAll.Port[tIntPort].Bytes;
                        // Each payload is the port index in byte 0 followed by that port's
                        // configuration bytes. For example, index 2 with a three-byte section
                        // sends {0x02, b0, b1, b2}. The cast to byte keeps only the low eight bits
                        // of the index.
                        Byte[] tByteTab = new Byte[tByteTabSubtab.Length + 1];
                        tByteTab[0] = (byte)tIntPort;
                        Buffer.BlockCopy(tByteTabSubtab, 0, tByteTab, 1, tByteTabSubtab.Length);
                        tFrameNX.Data = tByteTab;
                        // Reset before each send because out arguments are passed by reference: if
                        // FrameSend threw before assigning, the catch block would otherwise test
                        // the response left over from the previous port.
                        tFrame = null;
                        FrameSend(tFrameNX, out tFrame);
                        if ((tFrame == null) || (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS))
                        {
                            throw new Exception("Unable to update port settings.");
                        }
                    }
                    tIntProgressProgress++;

                    // buzzer
                    tIntProgressStep = (int)OperationsTypes.BUZZER_CONFIG_WRITE;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    // The buzzer uses the private command number and, like the keyboard, accepts
                    // RESPONSE_INVALID_REGISTER as well as success.
                    tFrameNX.Command = cIntCommandBuzzerConfigWrite;
                    tFrameNX.Data = mPACDConfigAll.Buzzer.Bytes;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame == null) || ((((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && ((((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_INVALID_REGISTER))))
                    {
                        throw new Exception("Unable to update buzzer settings.");
                    }
                    tIntProgressProgress++;

                    // Reached only after every port and the buzzer were acknowledged; any throw
                    // above skips it, so the closing report says FAILED.
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) || (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.ABORTED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.FAILED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage += " " + tException.Message;
                    }
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == cIntStatusUserNotLoggedIn))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolWasConnectedFirst)
                {
                    Disconnect();
                }
            }
        }

        // Asynchronous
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

        public void ConfigPortsWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(ConfigPortsWriteAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Reads each port by sending its index as a one-byte payload and stores the full response
        /// payload as that port's Bytes, then reads the buzzer. Ports need strict success with more
        /// than one data byte. The buzzer may also answer RESPONSE_INVALID_REGISTER, in which case
        /// its section is left as it was. A failed port leaves earlier ports updated and later ones
        /// unchanged.
        /// </summary>
        public void ConfigPortsRead()
        {
            int tIntProgressStep = (int)OperationsTypes.NOP;
            int tIntProgressProgress = 0;
            int tIntProgressProgressMax = 3;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolWasConnectedFirst = false;
            TormeRa.Interfaces.NX.FrameNX tFrameNX;
            TormeRa.Interfaces.Frame tFrame = null;
            try
            {
                tBoolWasConnectedFirst = IsConnected;
                if (tBoolWasConnectedFirst || Connect())
                {
                    tIntProgressStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;
                    tIntProgressProgress++;

                    // port
                    tIntProgressStep = (int)OperationsTypes.PORT_CONFIG_READ;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    for (int tIntPort = 0; tIntPort < mPACDConfigAll.Port.Length; tIntPort++)
                    {
                        tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                        tFrameNX.Address = mByteDeviceAddress;
                        tFrameNX.IsAnswer = false;
                        tFrameNX.Command = (int)CommandsCodes.GetIOConfig;
                        tFrameNX.Data = new Byte[] { (byte)tIntPort };
                        tFrame = null;
                        FrameSend(tFrameNX, out tFrame);
                        if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).DataLength > 1))
                        {
                            // Sections are filled in place: the loop runs over the existing Port
                            // array and never resizes it, so the object must already hold an entry
                            // for every port to be read.
                            mPACDConfigAll.Port[tIntPort].Bytes = ((TormeRa.Interfaces.NX.FrameNX)tFrame).Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }
                    }
                    tIntProgressProgress++;

                    // buzzer
                    tIntProgressStep = (int)OperationsTypes.BUZZER_CONFIG_READ;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = cIntCommandBuzzerConfigRead;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).DataLength > 1))
                    {
                        // Buzzer payload is stored whole, the same way as the port and keyboard
                        // sections.
                        mPACDConfigAll.Buzzer.Bytes = ((TormeRa.Interfaces.NX.FrameNX)tFrame).Data;
                    }
                    else if ((tFrame == null) || (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_INVALID_REGISTER))
                    {
                        throw new Exception("Unable to read buzzer settings.");
                    }
                    tIntProgressProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) || (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.ABORTED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.FAILED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage += " " + tException.Message;
                    }
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == cIntStatusUserNotLoggedIn))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolWasConnectedFirst)
                {
                    Disconnect();
                }
            }
        }

        // Asynchronous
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
        /// Background run of ConfigPortsRead under the shared mThread rule; results appear in
        /// mPACDConfigAll.Port and mPACDConfigAll.Buzzer once the thread ends.
        /// </summary>
        public void ConfigPortsReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(ConfigPortsReadAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }
        }

        /// <summary>
        /// Writes all four sections in a fixed order: autoreader, keyboard, ports, buzzer. Progress
        /// maximum 5 yields reports at 0, 20, 40, 60 and 80 percent, one before each step, then 100
        /// at the end. Autoreader and each port need strict success, while keyboard and buzzer also
        /// accept RESPONSE_INVALID_REGISTER. A rejection stops the sequence, so sections sent
        /// earlier stay applied on the device.
        /// </summary>
        public override void ConfigAllWrite()
        {
            int tIntProgressStep = (int)OperationsTypes.NOP;
            int tIntProgressProgress = 0;
            int tIntProgressProgressMax = 5;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolWasConnectedFirst = false;
            TormeRa.Interfaces.NX.FrameNX tFrameNX;
            TormeRa.Interfaces.Frame tFrame = null;
            try
            {
                tBoolWasConnectedFirst = IsConnected;
                if (tBoolWasConnectedFirst || Connect())
                {
                    tIntProgressStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;
                    tIntProgressProgress++;

                    // autoreader
                    tIntProgressStep = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = (int)CommandsCodes.SetAutoReaderConfig;
                    tFrameNX.Data = mPACDConfigAll.Autoreader.Bytes;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame == null) || (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS))
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }
                    tIntProgressProgress++;

                    // keyboard
                    tIntProgressStep = (int)OperationsTypes.KEYBOARD_CONFIG_WRITE;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = (int)CommandsCodes.Keyboard;
                    tFrameNX.Data = mPACDConfigAll.Keyboard.Bytes;
                    // Resetting tFrame keeps the login-hint test in the catch block tied to this
                    // step's response rather than the autoreader's.
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame == null) || ((((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && ((((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_INVALID_REGISTER))))
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }
                    tIntProgressProgress++;

                    // port
                    tIntProgressStep = (int)OperationsTypes.PORT_CONFIG_WRITE;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    for (int tIntPort = 0; tIntPort < mPACDConfigAll.Port.Length; tIntPort++)
                    {
                        tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                        tFrameNX.Address = mByteDeviceAddress;
                        tFrameNX.IsAnswer = false;
                        tFrameNX.Command = (int)CommandsCodes.SetIOConfig;
                        Byte[] tByteTabSubtab = mPACDConfigAll.Port[tIntPort].Bytes;
                        Byte[] tByteTab = new Byte[tByteTabSubtab.Length + 1];
                        tByteTab[0] = (byte)tIntPort;
                        Buffer.BlockCopy(tByteTabSubtab, 0, tByteTab, 1, tByteTabSubtab.Length);
                        tFrameNX.Data = tByteTab;
                        tFrame = null;
                        FrameSend(tFrameNX, out tFrame);
                        if ((tFrame == null) || (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS))
                        {
                            throw new Exception("Unable to update port settings.");
                        }
                    }
                    tIntProgressProgress++;

                    // buzzer
                    tIntProgressStep = (int)OperationsTypes.BUZZER_CONFIG_WRITE;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = cIntCommandBuzzerConfigWrite;
                    tFrameNX.Data = mPACDConfigAll.Buzzer.Bytes;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame == null) || ((((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && ((((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_INVALID_REGISTER))))
                    {
                        throw new Exception("Unable to update buzzer settings.");
                    }
                    tIntProgressProgress++;

                    // Only set after all four steps passed their status checks.
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) || (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.ABORTED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.FAILED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage += " " + tException.Message;
                    }
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == cIntStatusUserNotLoggedIn))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                // BeginCriticalRegion tells the host that an abort or unhandled exception inside
                // the region may affect other tasks in the application domain. The closing report
                // and the conditional disconnect are marked as such a region, and
                // EndCriticalRegion closes it after both.
                Thread.BeginCriticalRegion();
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolWasConnectedFirst)
                {
                    Disconnect();
                }
                Thread.EndCriticalRegion();
            }
        }

        /// <summary>
        /// Reads all four sections in the order autoreader, keyboard, ports, buzzer, with the same
        /// 0, 20, 40, 60 and 80 percent progress as ConfigAllWrite. Each successful step overwrites
        /// its section in mPACDConfigAll at once. A failure part way therefore leaves a mix of
        /// fresh and previous values in the object. Keyboard and buzzer are left as they were when
        /// the device answers RESPONSE_INVALID_REGISTER.
        /// </summary>
        public override void ConfigAllRead()
        {
            int tIntProgressStep = (int)OperationsTypes.NOP;
            int tIntProgressProgress = 0;
            int tIntProgressProgressMax = 5;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool tBoolWasConnectedFirst = false;
            TormeRa.Interfaces.NX.FrameNX tFrameNX;
            TormeRa.Interfaces.Frame tFrame = null;
            try
            {
                tBoolWasConnectedFirst = IsConnected;
                if (tBoolWasConnectedFirst || Connect())
                {
                    tIntProgressStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;
                    tIntProgressProgress++;

                    // autoreader
                    tIntProgressStep = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = (int)CommandsCodes.GetAutoReaderConfig;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    // The autoreader has no invalid-register tolerance: it must succeed with more
                    // than one data byte, or the whole read stops here before keyboard, ports and
                    // buzzer are requested.
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).DataLength > 1))
                    {
                        mPACDConfigAll.Autoreader.Bytes = ((TormeRa.Interfaces.NX.FrameNX)tFrame).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }
                    tIntProgressProgress++;

                    // keyboard
                    tIntProgressStep = (int)OperationsTypes.KEYBOARD_CONFIG_READ;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = (int)CommandsCodes.Keyboard;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).DataLength > 1))
                    {
                        mPACDConfigAll.Keyboard.Bytes = ((TormeRa.Interfaces.NX.FrameNX)tFrame).Data;
                    }
                    else if ((tFrame == null) || (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_INVALID_REGISTER))
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }
                    tIntProgressProgress++;

                    // port
                    tIntProgressStep = (int)OperationsTypes.PORT_CONFIG_READ;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    for (int tIntPort = 0; tIntPort < mPACDConfigAll.Port.Length; tIntPort++)
                    {
                        tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                        tFrameNX.Address = mByteDeviceAddress;
                        tFrameNX.IsAnswer = false;
                        tFrameNX.Command = (int)CommandsCodes.GetIOConfig;
                        // The request payload is only the port index; the response payload becomes
                        // that port's section.
                        tFrameNX.Data = new Byte[] { (byte)tIntPort };
                        tFrame = null;
                        FrameSend(tFrameNX, out tFrame);
                        if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).DataLength > 1))
                        {
                            mPACDConfigAll.Port[tIntPort].Bytes = ((TormeRa.Interfaces.NX.FrameNX)tFrame).Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }
                    }
                    tIntProgressProgress++;

                    // buzzer
                    tIntProgressStep = (int)OperationsTypes.BUZZER_CONFIG_READ;
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.PROGRESS, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    tFrameNX = new TormeRa.Interfaces.NX.FrameNX();
                    tFrameNX.Address = mByteDeviceAddress;
                    tFrameNX.IsAnswer = false;
                    tFrameNX.Command = cIntCommandBuzzerConfigRead;
                    tFrame = null;
                    FrameSend(tFrameNX, out tFrame);
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_OPERATION_SUCCESS) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).DataLength > 1))
                    {
                        mPACDConfigAll.Buzzer.Bytes = ((TormeRa.Interfaces.NX.FrameNX)tFrame).Data;
                    }
                    else if ((tFrame == null) || (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status != (int)TormeRa.Interfaces.NX.FrameNX.DataInfosCodes.RESPONSE_INVALID_REGISTER))
                    {
                        throw new Exception("Unable to read buzzer settings.");
                    }
                    tIntProgressProgress++;

                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) || (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.ABORTED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tIntProgressStep, Device.OperationsStatus.FAILED, (tIntProgressProgress*100)/tIntProgressProgressMax);
                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage += " " + tException.Message;
                    }
                    // tFrame holds the response of the step that failed, or null if no response
                    // was received at that step, in which case no hint is added.
                    if ((tFrame != null) && (((TormeRa.Interfaces.NX.FrameNX)tFrame).Status == cIntStatusUserNotLoggedIn))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                // As in every operation, step 0 and 100 percent close the run. SUCCEED appears
                // only when all four reads passed, so listeners can rely on the last report for
                // the overall result.
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolWasConnectedFirst)
                {
                    Disconnect();
                }
            }
        }
        #endregion
    }
}
