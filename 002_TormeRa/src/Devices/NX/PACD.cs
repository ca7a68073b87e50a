/*
 * Drives one reader over an NX-framed link. Each device command builds a FrameNX holding the
 * device address, a command byte from CommandsCodes and an optional payload, sends it with
 * FrameSend, and judges the answer by its Status byte, where 0xFF is taken as acceptance.
 * Single-command methods such as Select, the RTC calls and PortWrite return their result directly.
 * The longer operations share one pattern: reuse or open the connection, run the firmware
 * compatibility check, send each step's frames in order while raising progress events, record the
 * outcome in mBoolOperationSucceed and mStrMessage, and close the connection only if they opened
 * it. Read operations fill the sections of the shared mPACDConfigAll container from answers, and
 * write operations send those sections' bytes, so the same object carries settings between reads,
 * edits and writes. Each long operation also has an AsyncStart variant that runs it on the
 * inherited mThread, one operation at a time.
 */
using System;
namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Device class reported as DevicesTypes.PAC_D. It adds the command set, the configuration
    /// container and the card-wait logic to DeviceNX. Connection handling, FrameSend, progress
    /// events, the message and success fields and the worker thread are used here but not declared
    /// here, so they come from the base class.
    /// </summary>
    public class PACD : DeviceNX
    {
        #region DEFINES
        /// <summary>
        /// Command byte values for NX frames. A member is cast to byte and stored in
        /// FrameNX.Command before sending. Most settings have separate get and set codes, while
        /// keyboard configuration uses one code for both directions.
        /// </summary>
        public enum CommandsCodes
        {
            SetTransponderType = 0x02,
            GetTransponderType = 0x06,
            TurnOnAntennaPower = 0x10,
            Select = 0x12,
            UniqueWrite = 0x08,
            ReadData = 0x1E,
            WriteData = 0x1C,
            Halt = 0x40,

            WriteOutputs = 0x70,
            SetIOConfig = 0x50,
            GetIOConfig = 0x52,

            LoginUser = 0xB2,
            ChangeLoginUser = 0xB4,
            LogoutUser = 0xD6,

            SetAutoReaderConfig = 0x58,
            GetAutoReaderConfig = 0x5A,
            SetBuzzerConfig = 0xD8,
            GetBuzzerConfig = 0xDC,
            SetRtc = 0xB8,
            GetRtc = 0xB6,

            /// <summary>
            /// Used for both reading and writing keyboard configuration. The write frame carries
            /// the Keyboard section bytes as payload and the read frame carries none, so the
            /// payload is the only difference between the two requests.
            /// </summary>
            Keyboard = 0x04,

            Reset = 0xD0,
            FirmwareVersion = 0xFE,
            RunBootloader = 0xD2,
        }
        /// <summary>
        /// Operation identifiers passed as the first argument of OnProgressStatusChanged, so
        /// listeners can tell which step a PROGRESS, FAILED or ABORTED report belongs to. Values
        /// count up from 0 in declaration order, so reordering or inserting members changes the
        /// numbers that listeners receive.
        /// </summary>
        public enum OperationsTypes
        {
            /// <summary>
            /// Value 0 is also what every finally block passes with the closing SUCCEED or FAILED
            /// report at 100 percent.
            /// </summary>
            NOP = 0,
            CONN_CHECK,
            TRANSPONDER_CONFIG_READ,
            TRANSPONDER_CONFIG_WRITE,
            AUTOREADER_CONFIG_READ,
            AUTOREADER_CONFIG_WRITE,
            BUZZER_CONFIG_READ,
            BUZZER_CONFIG_WRITE,
            KEYBOARD_CONFIG_READ,
            KEYBOARD_CONFIG_WRITE,
            PORT_CONFIG_READ,
            PORT_CONFIG_WRITE,
            CARD_READ
        }
        #endregion
        #region VARIABLES
        /// <summary>
        /// Holds the configuration sections exchanged with the device: Transponder, Autoreader,
        /// Keyboard, the Port array and Buzzer. Read methods overwrite sections with answer data
        /// and write methods send section bytes, so this object is the shared state between reads,
        /// user edits and writes. DeviceConfig also exposes it.
        /// </summary>
        protected PACDConfigAll mPACDConfigAll;
        #endregion
        #region PROPERTIES
        /// <summary>
        /// Transponder type of the last card found by DeviceWaitForCard, taken from byte 1 of the
        /// Select answer. Each new wait resets it to UNIQUE.
        /// </summary>
        protected PACDConfigTransponder.TranspondersTypes mTransponderType = PACDConfigTransponder.TranspondersTypes.UNIQUE;
        /// <summary>
        /// Card identifier bytes from the last successful Select inside DeviceWaitForCard. It stays
        /// empty until a card is found and is reset to empty when a new wait starts.
        /// </summary>
        protected byte[] mByteTabRFID = new byte[] { };
        #endregion
        #region CONSTRUCTOR
        /// <summary>
        /// Fills the inherited firmware identification fields and creates an empty configuration
        /// container. No device traffic happens during construction.
        /// </summary>
        public PACD(TormeRa.Interfaces.CommunicationInterfaceConfig tCommunicationInterfaceConfig)
            : base(tCommunicationInterfaceConfig)
        {
            this.mStrFirmwareVersionCompatibleConditional = "PAC-D";
            // Firmware version strings listed as compatible with this device type. Nothing in this
            // class reads these two fields directly.
            this.mStrTabFirmwareVersionCompatible = new string[]{
                "PAC-DU-V8.1",
                "PAC-DU-V8",
                "PAC-DU-V3"
            };
            // The container starts fresh, so a write run before any read or DeviceConfig
            // assignment sends whatever a new PACDConfigAll holds.
            this.mPACDConfigAll = new PACDConfigAll();
        }
        #endregion
        #region PROPERTIES
        public override Device.DevicesTypes DeviceType { get { return Device.DevicesTypes.PAC_D; } }
        /// <summary>
        /// Exposes the configuration container as object for code that handles devices generically.
        /// The getter returns the live instance and not a copy, so edits made through it are what
        /// the next write sends.
        /// </summary>
        public override object DeviceConfig
        {
            get { return this.mPACDConfigAll; }
            set
            {
                // A value of any other type, or null, fails the as cast and is ignored without an
                // exception, so the current container stays in place.
                PACDConfigAll tPACDConfigAll = value as PACDConfigAll;
                if (tPACDConfigAll != null)
                {
                    this.mPACDConfigAll = tPACDConfigAll;
                }
            }
        }

        /// <summary>
        /// Read-only view of the transponder type recorded by the last DeviceWaitForCard.
        /// </summary>
        public PACDConfigTransponder.TranspondersTypes TransponderType
        {
            get { return mTransponderType; }
        }
        public byte[] RFID
        {
            get
            {
                // Builds a new array on each call, so callers cannot change the stored identifier
                // through the result. Returns an empty array when no card has been read.
                byte[] tRFID = new byte[this.mByteTabRFID.Length];
                for (int i = 0; i < this.mByteTabRFID.Length; i++)
                {
                    tRFID[i] = this.mByteTabRFID[i];
                }
                return tRFID;
            }
        }
        #endregion
        #region METHODS (DEVICE SETTINGS)
        /// <summary>
        /// Sends a Select frame with no payload. Returns the raw answer data only when an answer
        /// arrived, its status is 0xFF and it holds at least one byte. No answer, any other status
        /// or empty data gives null. DeviceWaitForCard polls this method and parses the result.
        /// </summary>
        public byte[] Select()
        {
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
            tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
            tObrivioFrameNXCmd.Command = (byte)CommandsCodes.Select;

            this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
            // The cast assumes that FrameSend answers with a FrameNX, since Status is read from
            // that type. The && chain skips the cast when there is no answer.
            if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && tObrivioFrameAnswer.DataLength > 0)
            {
                return tObrivioFrameAnswer.Data;
            }
            return null;
        }
        /// <summary>
        /// Sends the given time to the device as six bytes: year within the century, month, day,
        /// hour, minute and second. The DateTime's milliseconds and Kind are not sent.
        /// </summary>
        public bool RTCSet(DateTime tDateTime)
        {
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
            tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
            tObrivioFrameNXCmd.Command = (byte)CommandsCodes.SetRtc;
            byte[] tByteTabData = new byte[6];
            // Only the last two digits of the year fit in this byte. RTCGet adds 2000 back, so
            // year 1999 is sent as 99 and read back as 2099.
            tByteTabData[0] = (byte)(tDateTime.Year % 100);
            tByteTabData[1] = (byte)tDateTime.Month;
            tByteTabData[2] = (byte)tDateTime.Day;
            tByteTabData[3] = (byte)tDateTime.Hour;
            tByteTabData[4] = (byte)tDateTime.Minute;
            tByteTabData[5] = (byte)tDateTime.Second;
            tObrivioFrameNXCmd.Data = tByteTabData;

            this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
            // Returns true only for an answer with status 0xFF. No answer or any other status
            // gives false, not an exception.
            if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Asks the device for its clock and rebuilds a DateTime from the first six answer bytes,
        /// in the same order that RTCSet writes them.
        /// </summary>
        public bool RTCGet(out DateTime tDateTime)
        {
            // The out value is set first, so callers get DateTime.MinValue on every false return.
            tDateTime = DateTime.MinValue;
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
            tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
            tObrivioFrameNXCmd.Command = (byte)CommandsCodes.GetRtc;

            this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
            // Needs status 0xFF and at least six data bytes. Any extra bytes after the sixth are
            // ignored.
            if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength >= 6)
            {
                byte[] tByteTabData = tObrivioFrameAnswer.Data;
                // The year byte is an offset from 2000, so 7 becomes 2007. A byte outside its
                // field's range, such as month 0 or hour 24, makes the DateTime constructor throw
                // ArgumentOutOfRangeException, and nothing here catches it.
                tDateTime = new DateTime(2000 + tByteTabData[0], tByteTabData[1], tByteTabData[2], tByteTabData[3], tByteTabData[4], tByteTabData[5]);
                return true;
            }
            return false;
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
        /// Switches one output port on or off with a single WriteOutputs frame. Returns true only
        /// when the answer status is 0xFF.
        /// </summary>
        public bool PortWrite(PACDConfigPort.Ports tPort, bool tBoolState)
        {
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
            tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
            tObrivioFrameNXCmd.Command = (byte)CommandsCodes.WriteOutputs;
            byte[] tByteTabData = new byte[2];
            // The payload is two bytes: the Ports enum value, then 1 for on or 0 for off. Turning
            // on a port whose enum value is 2 sends {2, 1}.
            tByteTabData[0] = (byte)tPort;
            tByteTabData[1] = (byte)(tBoolState ? 0x01 : 0x00);
            tObrivioFrameNXCmd.Data = tByteTabData;

            this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
            if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF)
            {
                return true;
            }
            return false;
        }
        public bool PortRead(PACDConfigPort.Ports tPort, out bool tBoolState)
        {
            tBoolState = false;
            return false;
        }
        #endregion
        #region METHODS (THREAD DEFAULT CONFIGURATIONS)
        /// <summary>
        /// Polls Select until a card answers or the try budget runs out, and records the card's
        /// transponder type and identifier in mTransponderType and mByteTabRFID. A positive
        /// tIntTryCount allows tIntTryCount + 1 attempts, 100 ms apart. Zero or a negative count
        /// keeps polling until a card is found. Running out of tries is not an exception: the call
        /// returns with mBoolOperationSucceed still false.
        /// </summary>
        public void DeviceWaitForCard(int tIntTryCount)
        {
            int tIntOperation = 0;
            // Progress steps: one for the connection check and one for the final step, plus one
            // per try when the count is positive.
            int tIntProgress = 0, tIntProgressTotal = 2;

            // Results of the previous wait are cleared before anything can fail, so a failed call
            // does not leave an older card visible through RFID or TransponderType.
            this.mBoolOperationSucceed = false;
            this.mStrMessage = "";
            this.mTransponderType = PACDConfigTransponder.TranspondersTypes.UNIQUE;
            this.mByteTabRFID = new byte[] { };
            // Remembers whether the connection was already open, so the finally block closes only
            // a connection that this call opened.
            bool tBoolIsConnecteStart = false;

            // With tIntTryCount 5 the total becomes 7. A count of 0 or -1 leaves it at 2.
            if (tIntTryCount > 0)
            {
                tIntProgressTotal += tIntTryCount;
            }

            try
            {
                // An open connection is reused. Otherwise Connect is tried, and a false result
                // falls through to the "Unable to open connection" exception.
                tBoolIsConnecteStart = this.IsConnected;
                if (tBoolIsConnecteStart || this.Connect())
                {
                    tIntOperation = (int)OperationsTypes.CONN_CHECK;
                    // Percentages use integer division. With a total of 7, progress 1 reports 14
                    // and progress 3 reports 42.
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);
                    
                    string tStrCompatibilityRemarks, tStrFirmwareVersion;
                    // The compatibility check runs before any card command. A null firmware
                    // version throws with the remarks as its message.
                    Device.CompatibilityRanks tCompatibilityRank = this.FirmwareVersionCompatibleCheck(
                        out tStrFirmwareVersion, out tStrCompatibilityRemarks);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    // An UNCOMPATIBLE rank also throws. Any other rank lets the call continue.
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }

                    // Remarks are kept even on success, so mStrMessage can be non-empty after a
                    // successful run. Failure text is appended after them.
                    this.mStrMessage += tStrCompatibilityRemarks;

                    tIntProgress++;

                    // From here on, progress and failure reports carry CARD_READ as their
                    // operation.
                    tIntOperation = (int)OperationsTypes.CARD_READ;
                    // Each pass reports progress, tries Select once, waits 100 ms if no card
                    // answered, and advances progress only when the try count is positive. Trace
                    // with tIntTryCount 5: the total is 7, progress starts at 1, and the loop
                    // exits after the pass at progress 6, so Select is called six times.
                    do
                    {
                        this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                        byte[] tByteTabSelect;
                        bool tBoolSelected = false;
                        tByteTabSelect = this.Select();
                        // At least four bytes are required. Byte 1 is read as the transponder type
                        // and bytes 2 onward become the identifier, so an identifier has at least
                        // two bytes and byte 0 is not stored. A 7-byte answer gives the type from
                        // byte 1 and a 5-byte identifier.
                        if (tByteTabSelect != null && tByteTabSelect.Length > 3)
                        {
                            // The byte is cast straight to the enum, so a value with no named
                            // member is stored as that plain number.
                            this.mTransponderType = (PACDConfigTransponder.TranspondersTypes)tByteTabSelect[1];
                            this.mByteTabRFID = new byte[tByteTabSelect.Length - 2];
                            Buffer.BlockCopy(tByteTabSelect, 2, this.mByteTabRFID, 0, this.mByteTabRFID.Length);

                            this.mBoolOperationSucceed = true;
                            // Exit after a card is found. Progress jumps to total - 1, and the try
                            // count is forced to 1 so that the increment below fires even in the
                            // unbounded mode. Progress then equals the total and the loop ends
                            // after this pass.
                            tIntProgress = tIntProgressTotal - 1;
                            tIntTryCount = 1;
                            tBoolSelected = true;
                        }
                        if (!tBoolSelected)
                        {
                            // The pause happens only after a miss, so a found card leaves the loop
                            // without delay.
                            System.Threading.Thread.Sleep(100);
                        }

                        // With a non-positive count the increment is skipped, which keeps the loop
                        // going until the found-card branch above changes the count.
                        if (tIntTryCount > 0)
                        {
                            tIntProgress++;
                        }
                    } while (tIntProgress < tIntProgressTotal);
                    // Returning from inside try still runs the finally block, which sends the
                    // closing report and disconnects if this call connected.
                    return;
                }
                // Reached only when no connection was open and Connect returned false.
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tEx)
            {
                // Cancellation and thread abort are reported as ABORTED and are not rethrown by
                // this code. The runtime still re-raises ThreadAbortException when the catch block
                // ends.
                if (tEx is OperationCanceledException || tEx is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.ABORTED, (tIntProgress * 100) / tIntProgressTotal);
                }
                else
                {
                    // Every other exception is reported as FAILED at the current step's operation
                    // and percentage. Its message is then appended to mStrMessage after any
                    // compatibility remarks.
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.FAILED, (tIntProgress * 100) / tIntProgressTotal);
                    if (string.IsNullOrEmpty(this.mStrMessage))
                    {
                        this.mStrMessage = tEx.Message;
                    }
                    else
                    {
                        this.mStrMessage += " " + tEx.Message;
                    }
                    // A bare throw rethrows the exception with its original stack, so synchronous
                    // callers see the failure as well as the message.
                    throw;
                }
            }
            finally
            {
                // The closing report always uses operation 0 and 100 percent. Its status comes
                // only from mBoolOperationSucceed, so it reads FAILED after an abort too,
                // following the ABORTED report from the catch block.
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                // A connection that was open before the call stays open, so a caller can run
                // several operations over one connection by connecting first.
                if (!tBoolIsConnecteStart)
                {
                    Disconnect();
                }
            }
        }
        /// <summary>
        /// Thread entry point. It runs an unbounded wait, where -1 means poll until a card is
        /// found, and swallows exceptions because an unhandled exception on a worker thread would
        /// end the process. The result is read from the success flag, the message, RFID and
        /// TransponderType, or from progress events.
        /// </summary>
        protected void DeviceWaitForCardAsync()
        {
            try
            {
                DeviceWaitForCard((int)-1);
            }
            catch { }
        }
        /// <summary>
        /// Starts the wait on a new thread only when no thread held in mThread is still alive.
        /// Otherwise the call does nothing and gives no error. Every AsyncStart method shares
        /// mThread, so only one background operation runs at a time.
        /// </summary>
        public void DeviceWaitForCardAsyncStart()
        {
            if (this.mThread == null || !this.mThread.IsAlive)
            {
                System.Threading.ThreadStart tThreadStart = new System.Threading.ThreadStart(this.DeviceWaitForCardAsync);
                // mThread is replaced before Start, so a later AsyncStart call sees this thread
                // and waits until it has ended.
                this.mThread = new System.Threading.Thread(tThreadStart);
                this.mThread.Start();
            }
        }
        /// <summary>
        /// Writes the transponder section and then the autoreader section of mPACDConfigAll, after
        /// the connection and compatibility checks. There are three progress steps, reported as 0,
        /// 33 and 66, and then 100 from finally. A failed step throws after earlier steps have
        /// already been applied on the device, since nothing is rolled back.
        /// </summary>
        public void ConfigReaderWrite()
        {
            int tIntOperation = 0;
            int tIntProgress = 0, tIntProgressTotal = 3;

            this.mBoolOperationSucceed = false;
            this.mStrMessage = "";
            bool tBoolIsConnecteStart = false;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd;
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;

            try
            {
                tBoolIsConnecteStart = this.IsConnected;
                if (tBoolIsConnecteStart || this.Connect())
                {
                    tIntOperation = (int)PACD.OperationsTypes.CONN_CHECK;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);
                    
                    string tStrCompatibilityRemarks, tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = this.FirmwareVersionCompatibleCheck(
                        out tStrFirmwareVersion, out tStrCompatibilityRemarks);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    // Compatibility remarks lead the message, and any failure text from later
                    // steps is appended after them.
                    this.mStrMessage += tStrCompatibilityRemarks;

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.TRANSPONDER_CONFIG_WRITE;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    // Marks the frame as a request, not an answer, before it is sent.
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.SetTransponderType;
                    // The payload is whatever the Transponder section currently serializes to, so
                    // edits made to the container before this call are what the device receives.
                    tObrivioFrameNXCmd.Data = this.mPACDConfigAll.Transponder.Bytes;
                    // Reset before each send so that, if FrameSend throws before setting the
                    // answer, the catch block does not inspect the previous step's answer for the
                    // login status.
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // Only status 0xFF counts as success for this write. No answer or any other
                    // status stops the sequence with an exception.
                    if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF)
                    {
                        throw new Exception("Unable to update transponder settings.");
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.SetAutoReaderConfig;
                    // Sent only after the transponder write was accepted, so a rejected
                    // transponder write leaves the autoreader settings on the device untouched.
                    tObrivioFrameNXCmd.Data = this.mPACDConfigAll.Autoreader.Bytes;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF)
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }

                    tIntProgress++;
                    // The success flag is set only after every step has passed. The finally block
                    // turns it into the closing SUCCEED report.
                    this.mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tEx)
            {
                if (tEx is OperationCanceledException || tEx is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.ABORTED, (tIntProgress * 100) / tIntProgressTotal);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.FAILED, (tIntProgress * 100) / tIntProgressTotal);
                    if (string.IsNullOrEmpty(this.mStrMessage))
                    {
                        this.mStrMessage = tEx.Message;
                    }
                    else
                    {
                        this.mStrMessage += " " + tEx.Message;
                    }
                    // If the last answer carried status 0x09, a login hint is appended to the
                    // message. That answer belongs to the step that failed, because each step
                    // replaces it.
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0x09)
                    {
                        this.mStrMessage += " User need to be logged in.";
                    }
                    // The exception is rethrown after the message has been completed, so callers
                    // that catch it can read mStrMessage at once.
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolIsConnecteStart)
                {
                    Disconnect();
                }
            }
        }
        /// <summary>
        /// Thread entry for ConfigReaderWrite. Exceptions are swallowed so that the worker ends
        /// quietly, and the outcome is read from the success flag and the message.
        /// </summary>
        protected void ConfigReaderWriteAsync()
        {
            try
            {
                this.ConfigReaderWrite();
            }
            catch { }
        }
        /// <summary>
        /// Starts ConfigReaderWrite in the background unless the shared worker thread is still
        /// alive, in which case nothing happens.
        /// </summary>
        public void ConfigReaderWriteAsyncStart()
        {
            if (this.mThread == null || !this.mThread.IsAlive)
            {
                System.Threading.ThreadStart tThreadStart = new System.Threading.ThreadStart(this.ConfigReaderWriteAsync);
                this.mThread = new System.Threading.Thread(tThreadStart);
                this.mThread.Start();
            }
        }
        /// <summary>
        /// Reads the transponder and autoreader settings from the device into mPACDConfigAll, after
        /// the connection and compatibility checks. A section is overwritten only by an accepted
        /// answer with enough data. On an exception, sections read before the failing step keep
        /// their new values.
        /// </summary>
        public void ConfigReaderRead()
        {
            int tIntOperation = 0;
            int tIntProgress = 0, tIntProgressTotal = 3;

            this.mBoolOperationSucceed = false;
            this.mStrMessage = "";
            bool tBoolIsConnecteStart = false;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd;
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;

            try
            {
                tBoolIsConnecteStart = this.IsConnected;
                if (tBoolIsConnecteStart || this.Connect())
                {
                    tIntOperation = (int)PACD.OperationsTypes.CONN_CHECK;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);
                    
                    string tStrCompatibilityRemarks, tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = this.FirmwareVersionCompatibleCheck(
                        out tStrFirmwareVersion, out tStrCompatibilityRemarks);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    this.mStrMessage += tStrCompatibilityRemarks;

                    // Progress moves from the connection step to the first read, so reports go 0,
                    // 33 and 66, and then 100 from finally.
                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.TRANSPONDER_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.GetTransponderType;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // Transponder data is stored only with status 0xFF and more than two bytes.
                    // Status 0x07 is let through without an exception and leaves the stored
                    // transponder section unchanged. No answer or any other status throws.
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 2)
                    {
                        // The answer data is handed to the section's Bytes setter as received. How
                        // it is parsed is decided by that section type.
                        this.mPACDConfigAll.Transponder.Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                    }
                    else if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07)
                    {
                        throw new Exception("Unable to read transponder settings.");
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.GetAutoReaderConfig;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // The autoreader step needs status 0xFF and at least two bytes. Unlike the
                    // transponder step, no other status is tolerated.
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 1)
                    {
                        this.mPACDConfigAll.Autoreader.Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }

                    tIntProgress++;
                    this.mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tEx)
            {
                if (tEx is OperationCanceledException || tEx is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.ABORTED, (tIntProgress * 100) / tIntProgressTotal);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.FAILED, (tIntProgress * 100) / tIntProgressTotal);
                    if (string.IsNullOrEmpty(this.mStrMessage))
                    {
                        this.mStrMessage = tEx.Message;
                    }
                    else
                    {
                        this.mStrMessage += " " + tEx.Message;
                    }
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0x09)
                    {
                        this.mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolIsConnecteStart)
                {
                    Disconnect();
                }
            }
        }
        /// <summary>
        /// Thread entry for ConfigReaderRead. It swallows exceptions so the worker thread ends
        /// without terminating the process.
        /// </summary>
        protected void ConfigReaderReadAsync()
        {
            try
            {
                this.ConfigReaderRead();
            }
            catch { }
        }
        /// <summary>
        /// Starts ConfigReaderRead in the background only when the shared worker thread is idle.
        /// Otherwise the call is ignored.
        /// </summary>
        public void ConfigReaderReadAsyncStart()
        {
            if (this.mThread == null || !this.mThread.IsAlive)
            {
                System.Threading.ThreadStart tThreadStart = new System.Threading.ThreadStart(this.ConfigReaderReadAsync);
                this.mThread = new System.Threading.Thread(tThreadStart);
                this.mThread.Start();
            }
        }
        /// <summary>
        /// Sends the keyboard section of mPACDConfigAll with the Keyboard command, after the
        /// connection and compatibility checks. There are two progress steps, so reports go 0 and
        /// 50, and then 100 from finally.
        /// </summary>
        public void ConfigKeyboardWrite()
        {
            int tIntOperation = 0;
            int tIntProgress = 0, tIntProgressTotal = 2;

            this.mBoolOperationSucceed = false;
            this.mStrMessage = "";
            bool tBoolIsConnecteStart = false;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd;
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;

            try
            {
                tBoolIsConnecteStart = this.IsConnected;
                if (tBoolIsConnecteStart || this.Connect())
                {
                    tIntOperation = (int)PACD.OperationsTypes.CONN_CHECK;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    string tStrCompatibilityRemarks, tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = this.FirmwareVersionCompatibleCheck(
                        out tStrFirmwareVersion, out tStrCompatibilityRemarks);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    this.mStrMessage += tStrCompatibilityRemarks;
                    
                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.KEYBOARD_CONFIG_WRITE;
                    // Reports during the keyboard write carry KEYBOARD_CONFIG_WRITE, so a failure
                    // here is reported against this step rather than the connection check.
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.Keyboard;
                    // A payload on this command makes it a write. The read method sends the same
                    // command without data.
                    tObrivioFrameNXCmd.Data = this.mPACDConfigAll.Keyboard.Bytes;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // Statuses 0xFF and 0x07 are both accepted. No answer or any other status
                    // throws.
                    if (tObrivioFrameAnswer == null || (((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF
                            && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07))
                    {
                        throw new Exception("Unable to update keyboard configuration.");
                    }

                    tIntProgress++;
                    this.mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tEx)
            {
                if (tEx is OperationCanceledException || tEx is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.ABORTED, (tIntProgress * 100) / tIntProgressTotal);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.FAILED, (tIntProgress * 100) / tIntProgressTotal);
                    if (string.IsNullOrEmpty(this.mStrMessage))
                    {
                        this.mStrMessage = tEx.Message;
                    }
                    else
                    {
                        this.mStrMessage += " " + tEx.Message;
                    }
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0x09)
                    {
                        this.mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolIsConnecteStart)
                {
                    Disconnect();
                }
            }
        }
        protected void ConfigKeyboardWriteAsync()
        {
            try
            {
                this.ConfigKeyboardWrite();
            }
            catch { }
        }
        public void ConfigKeyboardWriteAsyncStart()
        {
            if (this.mThread == null || !this.mThread.IsAlive)
            {
                System.Threading.ThreadStart tThreadStart = new System.Threading.ThreadStart(this.ConfigKeyboardWriteAsync);
                this.mThread = new System.Threading.Thread(tThreadStart);
                this.mThread.Start();
            }
        }
        /// <summary>
        /// Reads the keyboard configuration into mPACDConfigAll.Keyboard using the same Keyboard
        /// command as the write, but with no payload. It has two progress steps, like the write.
        /// </summary>
        public void ConfigKeyboardRead()
        {
            int tIntOperation = 0;
            int tIntProgress = 0, tIntProgressTotal = 2;

            this.mBoolOperationSucceed = false;
            this.mStrMessage = "";
            bool tBoolIsConnecteStart = false;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd;
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;

            try
            {
                tBoolIsConnecteStart = this.IsConnected;
                if (tBoolIsConnecteStart || this.Connect())
                {
                    tIntOperation = (int)PACD.OperationsTypes.CONN_CHECK;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    string tStrCompatibilityRemarks, tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = this.FirmwareVersionCompatibleCheck(
                        out tStrFirmwareVersion, out tStrCompatibilityRemarks);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    this.mStrMessage += tStrCompatibilityRemarks;

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.KEYBOARD_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.Keyboard;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // Needs status 0xFF and at least two data bytes to store the answer. Status
                    // 0x07 keeps the current keyboard section and still ends in success.
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 1)
                    {
                        // Only this section of the container changes, so the other sections keep
                        // whatever they held before the call.
                        this.mPACDConfigAll.Keyboard.Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                    }
                    else if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07)
                    {
                        throw new Exception("Unable to read keyboard configuration.");
                    }

                    tIntProgress++;
                    this.mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tEx)
            {
                if (tEx is OperationCanceledException || tEx is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.ABORTED, (tIntProgress * 100) / tIntProgressTotal);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.FAILED, (tIntProgress * 100) / tIntProgressTotal);
                    if (string.IsNullOrEmpty(this.mStrMessage))
                    {
                        this.mStrMessage = tEx.Message;
                    }
                    else
                    {
                        this.mStrMessage += " " + tEx.Message;
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolIsConnecteStart)
                {
                    Disconnect();
                }
            }
        }
        protected void ConfigKeyboardReadAsync()
        {
            try
            {
                this.ConfigKeyboardRead();
            }
            catch { }
        }
        public void ConfigKeyboardReadAsyncStart()
        {
            if (this.mThread == null || !this.mThread.IsAlive)
            {
                System.Threading.ThreadStart tThreadStart = new System.Threading.ThreadStart(this.ConfigKeyboardReadAsync);
                this.mThread = new System.Threading.Thread(tThreadStart);
                this.mThread.Start();
            }
        }
        /// <summary>
        /// Writes each port's settings and then the buzzer settings. There are three progress
        /// steps: the connection check, all ports together, and the buzzer. Ports go one frame each
        /// in array order, and the first rejected port stops the sequence, leaving later ports and
        /// the buzzer unwritten.
        /// </summary>
        public void ConfigPortsWrite()
        {
            int tIntOperation = 0;
            int tIntProgress = 0, tIntProgressTotal = 3;

            this.mBoolOperationSucceed = false;
            this.mStrMessage = "";
            bool tBoolIsConnecteStart = false;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd;
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;

            try
            {
                tBoolIsConnecteStart = this.IsConnected;
                if (tBoolIsConnecteStart || this.Connect())
                {
                    tIntOperation = (int)PACD.OperationsTypes.CONN_CHECK;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    string tStrCompatibilityRemarks, tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = this.FirmwareVersionCompatibleCheck(
                        out tStrFirmwareVersion, out tStrCompatibilityRemarks);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    this.mStrMessage += tStrCompatibilityRemarks;

                    tIntProgress++;

                    // One progress step covers every port, so listeners see no movement between
                    // individual port frames.
                    tIntOperation = (int)OperationsTypes.PORT_CONFIG_WRITE;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    // One SetIOConfig frame is sent per entry of the Port array, so the array
                    // length decides how many ports are sent. An empty array sends none and goes
                    // straight to the buzzer step.
                    for (int i=0; i<this.mPACDConfigAll.Port.Length; i++)
                    {
                        tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                        tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                        tObrivioFrameNXCmd.IsAnswer = false;
                        tObrivioFrameNXCmd.Command = (byte)CommandsCodes.SetIOConfig;
                        byte[] tByteTabData = this.mPACDConfigAll.Port[i].Bytes;
                        byte[] tByteTabDataOut = new byte[tByteTabData.Length + 1];
                        // The port payload is the array index followed by that port's bytes, so
                        // index 1 with section bytes {a, b, c} is sent as {1, a, b, c}. The index
                        // is cast to byte.
                        tByteTabDataOut[0] = (byte)i;
                        Buffer.BlockCopy(tByteTabData, 0, tByteTabDataOut, 1, tByteTabData.Length);
                        tObrivioFrameNXCmd.Data = tByteTabDataOut;
                        tObrivioFrameAnswer = null;
                        this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                        // Each port write needs status 0xFF. Unlike the buzzer step, no other
                        // status is accepted.
                        if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF)
                        {
                            throw new Exception("Unable to update port settings.");
                        }
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.BUZZER_CONFIG_WRITE;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.SetBuzzerConfig;
                    // The buzzer write accepts status 0xFF or 0x07. Any other outcome throws after
                    // all ports have already been written.
                    tObrivioFrameNXCmd.Data = this.mPACDConfigAll.Buzzer.Bytes;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    if (tObrivioFrameAnswer == null || (((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF
                            && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07))
                    {
                        throw new Exception("Unable to update buzzer settings.");
                    }

                    tIntProgress++;
                    this.mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tEx)
            {
                if (tEx is OperationCanceledException || tEx is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.ABORTED, (tIntProgress * 100) / tIntProgressTotal);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.FAILED, (tIntProgress * 100) / tIntProgressTotal);
                    if (string.IsNullOrEmpty(this.mStrMessage))
                    {
                        this.mStrMessage = tEx.Message;
                    }
                    else
                    {
                        this.mStrMessage += " " + tEx.Message;
                    }
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0x09)
                    {
                        this.mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolIsConnecteStart)
                {
                    Disconnect();
                }
            }
        }
        protected void ConfigPortsWriteAsync()
        {
            try
            {
                this.ConfigPortsWrite();
            }
            catch { }
        }
        public void ConfigPortsWriteAsyncStart()
        {
            if (this.mThread == null || !this.mThread.IsAlive)
            {
                System.Threading.ThreadStart tThreadStart = new System.Threading.ThreadStart(this.ConfigPortsWriteAsync);
                this.mThread = new System.Threading.Thread(tThreadStart);
                this.mThread.Start();
            }
        }
        /// <summary>
        /// Reads each port's settings by index, and then the buzzer settings, into mPACDConfigAll.
        /// It uses the same three progress steps as ConfigPortsWrite.
        /// </summary>
        public void ConfigPortsRead()
        {
            int tIntOperation = 0;
            int tIntProgress = 0, tIntProgressTotal = 3;

            this.mBoolOperationSucceed = false;
            this.mStrMessage = "";
            bool tBoolIsConnecteStart = false;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd;
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;

            try
            {
                tBoolIsConnecteStart = this.IsConnected;
                if (tBoolIsConnecteStart || this.Connect())
                {
                    tIntOperation = (int)PACD.OperationsTypes.CONN_CHECK;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    string tStrCompatibilityRemarks, tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = this.FirmwareVersionCompatibleCheck(
                        out tStrFirmwareVersion, out tStrCompatibilityRemarks);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    this.mStrMessage += tStrCompatibilityRemarks;

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.PORT_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    for (int i = 0; i < this.mPACDConfigAll.Port.Length; i++)
                    {
                        tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                        tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                        tObrivioFrameNXCmd.IsAnswer = false;
                        tObrivioFrameNXCmd.Command = (byte)CommandsCodes.GetIOConfig;
                        // The request payload is only the port index, matching the index prefix
                        // used when writing.
                        byte[] tByteTabData = new byte[1];
                        tByteTabData[0] = (byte)i;
                        tObrivioFrameNXCmd.Data = tByteTabData;
                        tObrivioFrameAnswer = null;
                        this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                        // Each port answer needs status 0xFF and at least two data bytes. Ports
                        // have no tolerated status, so one rejected port throws and the ports
                        // after it keep their old values.
                        if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 1)
                        {
                            this.mPACDConfigAll.Port[i].Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.BUZZER_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.GetBuzzerConfig;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // Buzzer read: status 0xFF with at least two bytes stores the answer, status
                    // 0x07 keeps the current buzzer section, and anything else throws.
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 1)
                    {
                        this.mPACDConfigAll.Buzzer.Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                    }
                    else if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07)
                    {
                        throw new Exception("Unable to read buzzer settings.");
                    }

                    tIntProgress++;
                    this.mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tEx)
            {
                if (tEx is OperationCanceledException || tEx is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.ABORTED, (tIntProgress * 100) / tIntProgressTotal);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.FAILED, (tIntProgress * 100) / tIntProgressTotal);
                    if (string.IsNullOrEmpty(this.mStrMessage))
                    {
                        this.mStrMessage = tEx.Message;
                    }
                    else
                    {
                        this.mStrMessage += " " + tEx.Message;
                    }
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0x09)
                    {
                        this.mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolIsConnecteStart)
                {
                    Disconnect();
                }
            }
        }
        protected void ConfigPortsReadAsync()
        {
            try
            {
                this.ConfigPortsRead();
            }
            catch { }
        }
        public void ConfigPortsReadAsyncStart()
        {
            if (this.mThread == null || !this.mThread.IsAlive)
            {
                System.Threading.ThreadStart tThreadStart = new System.Threading.ThreadStart(this.ConfigPortsReadAsync);
                this.mThread = new System.Threading.Thread(tThreadStart);
                this.mThread.Start();
            }
        }

        /// <summary>
        /// Writes every section in a fixed order: transponder, autoreader, keyboard, each port,
        /// then buzzer. Six progress steps, the connection check plus five sections, give reports
        /// 0, 16, 33, 50, 66 and 83, and then 100 from finally. Each step accepts the same statuses
        /// as the matching single-section write, and a failure leaves the earlier sections written
        /// on the device.
        /// </summary>
        public override void ConfigAllWrite()
        {
            int tIntOperation = 0;
            int tIntProgress = 0, tIntProgressTotal = 6;

            this.mBoolOperationSucceed = false;
            this.mStrMessage = "";
            bool tBoolIsConnecteStart = false;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd;
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;

            try
            {
                tBoolIsConnecteStart = this.IsConnected;
                if (tBoolIsConnecteStart || this.Connect())
                {
                    tIntOperation = (int)PACD.OperationsTypes.CONN_CHECK;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    string tStrCompatibilityRemarks, tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = this.FirmwareVersionCompatibleCheck(
                        out tStrFirmwareVersion, out tStrCompatibilityRemarks);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    this.mStrMessage += tStrCompatibilityRemarks;
                    
                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.TRANSPONDER_CONFIG_WRITE;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.SetTransponderType;
                    // Same transponder write as in ConfigReaderWrite: status 0xFF is required
                    // before the sequence moves on.
                    tObrivioFrameNXCmd.Data = this.mPACDConfigAll.Transponder.Bytes;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF)
                    {
                        throw new Exception("Unable to update transponder settings.");
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.SetAutoReaderConfig;
                    tObrivioFrameNXCmd.Data = this.mPACDConfigAll.Autoreader.Bytes;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF)
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.KEYBOARD_CONFIG_WRITE;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.Keyboard;
                    // The keyboard step accepts 0xFF or 0x07 like ConfigKeyboardWrite, although
                    // its failure text uses different wording.
                    tObrivioFrameNXCmd.Data = this.mPACDConfigAll.Keyboard.Bytes;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    if (tObrivioFrameAnswer == null || (((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF
                            && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07))
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.PORT_CONFIG_WRITE;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    // The per-port loop matches ConfigPortsWrite: the index-prefixed payload,
                    // status 0xFF required, and a stop at the first rejected port.
                    for (int i = 0; i < this.mPACDConfigAll.Port.Length; i++)
                    {
                        tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                        tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                        tObrivioFrameNXCmd.IsAnswer = false;
                        tObrivioFrameNXCmd.Command = (byte)CommandsCodes.SetIOConfig;
                        byte[] tByteTabData = this.mPACDConfigAll.Port[i].Bytes;
                        byte[] tByteTabDataOut = new byte[tByteTabData.Length + 1];
                        tByteTabDataOut[0] = (byte)i;
                        Buffer.BlockCopy(tByteTabData, 0, tByteTabDataOut, 1, tByteTabData.Length);
                        tObrivioFrameNXCmd.Data = tByteTabDataOut;
                        tObrivioFrameAnswer = null;
                        this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                        if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF)
                        {
                            throw new Exception("Unable to update port settings.");
                        }
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.BUZZER_CONFIG_WRITE;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.SetBuzzerConfig;
                    // The last step sends the buzzer section and accepts status 0xFF or 0x07.
                    tObrivioFrameNXCmd.Data = this.mPACDConfigAll.Buzzer.Bytes;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    if (tObrivioFrameAnswer == null || (((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0xFF
                            && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07))
                    {
                        throw new Exception("Unable to update buzzer settings.");
                    }

                    tIntProgress++;
                    // Success is recorded only once all five sections have been accepted.
                    this.mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tEx)
            {
                if (tEx is OperationCanceledException || tEx is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.ABORTED, (tIntProgress * 100) / tIntProgressTotal);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.FAILED, (tIntProgress * 100) / tIntProgressTotal);
                    if (string.IsNullOrEmpty(this.mStrMessage))
                    {
                        this.mStrMessage = tEx.Message;
                    }
                    else
                    {
                        this.mStrMessage += " " + tEx.Message;
                    }
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0x09)
                    {
                        this.mStrMessage += " User need to be logged in.";
                    }
                    // The rethrow happens after the login hint, so the message a caller reads
                    // already includes it.
                    throw;
                }
            }
            finally
            {
                // The closing report and disconnect run inside a critical region. This tells the
                // runtime host that an abort or unhandled exception here could affect other work
                // in the application domain. The Begin and End calls must stay paired.
                System.Threading.Thread.BeginCriticalRegion();
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolIsConnecteStart)
                {
                    Disconnect();
                }
                System.Threading.Thread.EndCriticalRegion();
            }
        }
        /// <summary>
        /// Reads every section, in the order transponder, autoreader, keyboard, each port, then
        /// buzzer, into mPACDConfigAll, with six progress steps as in ConfigAllWrite. Transponder,
        /// keyboard and buzzer tolerate status 0x07 by keeping their stored values, while
        /// autoreader and ports require status 0xFF. An exception leaves the sections read so far
        /// updated and the later ones untouched.
        /// </summary>
        public override void ConfigAllRead()
        {
            int tIntOperation = 0;
            int tIntProgress = 0, tIntProgressTotal = 6;

            this.mBoolOperationSucceed = false;
            this.mStrMessage = "";
            bool tBoolIsConnecteStart = false;
            Interfaces.NX.FrameNX tObrivioFrameNXCmd;
            TormeRa.Interfaces.Frame tObrivioFrameAnswer = null;

            try
            {
                tBoolIsConnecteStart = this.IsConnected;
                if (tBoolIsConnecteStart || this.Connect())
                {
                    tIntOperation = (int)PACD.OperationsTypes.CONN_CHECK;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    string tStrCompatibilityRemarks, tStrFirmwareVersion;
                    Device.CompatibilityRanks tCompatibilityRank = this.FirmwareVersionCompatibleCheck(
                        out tStrFirmwareVersion, out tStrCompatibilityRemarks);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    if (tCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrCompatibilityRemarks);
                    }
                    this.mStrMessage += tStrCompatibilityRemarks;

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.TRANSPONDER_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.GetTransponderType;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // Transponder answers need status 0xFF and more than two bytes. Status 0x07
                    // skips the update without failing.
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 2)
                    {
                        this.mPACDConfigAll.Transponder.Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                    }
                    else if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07)
                    {
                        throw new Exception("Unable to read transponder settings.");
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.GetAutoReaderConfig;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // The autoreader step has no tolerated status: anything but 0xFF with at least
                    // two bytes throws here.
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 1)
                    {
                        this.mPACDConfigAll.Autoreader.Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.KEYBOARD_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.Keyboard;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // The keyboard read is sent with no payload. Status 0x07 keeps the current
                    // keyboard section and the sequence continues.
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 1)
                    {
                        this.mPACDConfigAll.Keyboard.Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                    }
                    else if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07)
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.PORT_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    // Ports are read by index in array order. The first rejected port throws, and
                    // later ports and the buzzer keep their previous values.
                    for (int i = 0; i < this.mPACDConfigAll.Port.Length; i++)
                    {
                        tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                        tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                        tObrivioFrameNXCmd.IsAnswer = false;
                        tObrivioFrameNXCmd.Command = (byte)CommandsCodes.GetIOConfig;
                        byte[] tByteTabData = new byte[1];
                        tByteTabData[0] = (byte)i;
                        tObrivioFrameNXCmd.Data = tByteTabData;
                        tObrivioFrameAnswer = null;
                        this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                        if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 1)
                        {
                            this.mPACDConfigAll.Port[i].Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }
                    }

                    tIntProgress++;

                    tIntOperation = (int)OperationsTypes.BUZZER_CONFIG_READ;
                    this.OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntProgressTotal);

                    tObrivioFrameNXCmd = new Interfaces.NX.FrameNX();
                    tObrivioFrameNXCmd.Address = this.mByteDeviceAddress;
                    tObrivioFrameNXCmd.IsAnswer = false;
                    tObrivioFrameNXCmd.Command = (byte)CommandsCodes.GetBuzzerConfig;
                    tObrivioFrameAnswer = null;
                    this.FrameSend(tObrivioFrameNXCmd, out tObrivioFrameAnswer);
                    // The buzzer is the last section read. Status 0x07 keeps its stored value and
                    // still leads to success.
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0xFF && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).DataLength > 1)
                    {
                        this.mPACDConfigAll.Buzzer.Bytes = ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Data;
                    }
                    else if (tObrivioFrameAnswer == null || ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status != 0x07)
                    {
                        throw new Exception("Unable to read buzzer settings.");
                    }

                    // Reaching this point means every required section answered. The flag then
                    // drives the SUCCEED status of the closing report.
                    tIntProgress++;
                    this.mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tEx)
            {
                if (tEx is OperationCanceledException || tEx is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.ABORTED, (tIntProgress * 100) / tIntProgressTotal);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperation, Device.OperationsStatus.FAILED, (tIntProgress * 100) / tIntProgressTotal);
                    if (string.IsNullOrEmpty(this.mStrMessage))
                    {
                        this.mStrMessage = tEx.Message;
                    }
                    else
                    {
                        this.mStrMessage += " " + tEx.Message;
                    }
                    if (tObrivioFrameAnswer != null && ((Interfaces.NX.FrameNX)tObrivioFrameAnswer).Status == 0x09)
                    {
                        this.mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                // The closing report and the conditional disconnect mirror the other operations,
                // so an already open connection survives this read.
                OnProgressStatusChanged(0, (mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED), 100);
                if (!tBoolIsConnecteStart)
                {
                    Disconnect();
                }
            }
        }
        #endregion
    }
}
