using System;
using System.IO.Ports;
using System.IO.Compression;
using System.Threading;
using System.Reflection.Emit;
using System.Net.Security;
using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;
using ObrivioUtilities;


namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Reader driver whose instance fields carry state from one call to the next: the configuration
    /// and keys edited by callers, the result flag and message of the last operation, and the card
    /// found by the last wait, so calls on one instance are not independent.
    /// </summary>
    public class PACM : DeviceNX
    {
        /// <summary>
        /// Protocol command bytes of the reader. The methods below write these bytes as numeric
        /// literals rather than through this enum, and each literal they use matches a member here,
        /// for example 0x54 is SetInterfaceConfig, 0x52 is GetIOConfig and 0x16 is LoadKeyToSKB.
        /// </summary>
        public enum CommandsCodes
        {
            LoadKeyToDKB = 0x14,
            LoadKeyToSKB = 0x16,
            TurnOnAntennaPower = 0x10,
            Select = 0x12,
            LoginWithDKB = 0x18,
            LoginWithSKB = 0x1A,
            ReadBlock = 0x1E,
            WriteBlock = 0x1C,
            CopyBlock = 0x60,
            WritePage4B = 0x26,
            ReadPage16B = 0x28,
            WriteValue = 0x34,
            ReadValue = 0x36,
            IncrementValue = 0x30,
            DecrementValue = 0x32,
            Halt = 0x40,
            WriteOutputs = 0x70,
            ReadInputs = 0x72,
            SetIOConfig = 0x50,
            GetIOConfig = 0x52,
            LoginUser = 0xB2,
            ChangeLoginUser = 0xB4,
            LogoutUser = 0xD6,
            SetAutoReaderConfig = 0x58,
            GetAutoReaderConfig = 0x5A,
            SetInterfaceConfig = 0x54,
            GetInterfaceConfig = 0x56,
            Reset = 0xD0,
            FirmwareVersion = 0xFE,
            FormatMad = 0xA8,
            AddApplication = 0xAA,
            GetSectorMad = 0xAC,
            GetSectorMadNext = 0xAE,
            RunBootloader = 0xD2
        }


        /// <summary>
        /// Phase identifiers passed, cast to int, as the first argument of OnProgressStatusChanged,
        /// so a listener can tell which phase a progress, failure or abort report belongs to.
        /// </summary>
        public enum OperationsTypes
        {
            /// <summary>
            /// Zero is also the step number of the closing report that every operation sends from
            /// its finally block, which carries the overall result rather than a phase.
            /// </summary>
            NOP = 0,
            CONN_CHECK,
            INTERFACE_CONFIG_READ,
            INTERFACE_CONFIG_WRITE,
            AUTOREADER_CONFIG_READ,
            AUTOREADER_CONFIG_WRITE,
            PORT_CONFIG_READ,
            PORT_CONFIG_WRITE,
            CARD_READ,
            KEY_WRITE
        }


        /// <summary>
        /// Interface, autoreader and per-port settings; the single-section Read/Write operations
        /// and the ConfigAll pair exchange its Interface, Autoreader and Port members with the
        /// device.
        /// </summary>
        protected PACMConfigAll mPACMConfigAll;
        /// <summary>
        /// Key set whose KeyMifareClassic array is sent by ConfigKeyMifareClassicWrite (one entry)
        /// and ConfigKeyAllWrite (all entries); an entry's array index becomes the slot byte in its
        /// request.
        /// </summary>
        protected PACMKeyAll mPACMKeyAll;
        /// <summary>
        /// Type of the card found by the last DeviceWaitForCard; reset to S50 at the start of every
        /// wait, so S50 is also what callers see after a wait that found nothing.
        /// </summary>
        protected PACMConfigTransponder.TranspondersTypes mTransponderType = PACMConfigTransponder.TranspondersTypes.S50;
        /// <summary>
        /// UID bytes of the last detected card; it starts as an empty array rather than null so the
        /// RFID getter can copy it without a null check.
        /// </summary>
        protected byte[] mByteTabRFID = new byte[0];


        /// <summary>
        /// Fills the inherited firmware-compatibility fields with this reader's identifiers and
        /// creates default configuration and key containers, so DeviceConfig and KeyAll return
        /// usable objects before anything has been read from a device.
        /// </summary>
        public PACM(TormeRa.Interfaces.CommunicationInterfaceConfig tCommunicationInterfaceConfig)
          : base(tCommunicationInterfaceConfig)
        {
            mStrFirmwareVersionCompatibleConditional = "PAC_M";
            mStrTabFirmwareVersionCompatible = new string[1] { "PAC_MU-v9" };
            mPACMConfigAll = new PACMConfigAll();
            mPACMKeyAll = new PACMKeyAll();
        }


        /// <summary>
        /// Identifies this driver as PAC_M to code that handles devices through the base type.
        /// </summary>
        public override Device.DevicesTypes DeviceType
        {
            get { return Device.DevicesTypes.PAC_M; }
        }


        /// <summary>
        /// Typed as object to match the base declaration; the getter hands out the live instance,
        /// so changes made through it are exactly what the next Write operation sends.
        /// </summary>
        public override object DeviceConfig
        {
            get
            {
                return mPACMConfigAll;
            }
            set
            {
                // A value of any other type, or null, makes the as-cast yield null, and the setter
                // then keeps the current configuration instead of throwing.
                PACMConfigAll lPACMConfigAll = value as PACMConfigAll;
                if (lPACMConfigAll != null)
                {
                    mPACMConfigAll = lPACMConfigAll;
                }
            }
        }


        /// <summary>
        /// Live key set used by the key-writing operations; assigning null is ignored and the
        /// previous keys stay in place.
        /// </summary>
        public PACMKeyAll KeyAll
        {
            get
            {
                return mPACMKeyAll;
            }
            set
            {
                if (value != null)
                {
                    mPACMKeyAll = value;
                }
            }
        }


        /// <summary>
        /// Read-only; only DeviceWaitForCard changes the backing field, taking it from byte 1 of
        /// the Select reply.
        /// </summary>
        public PACMConfigTransponder.TranspondersTypes TransponderType
        {
            get
            {
                return mTransponderType;
            }
        }


        /// <summary>
        /// Returns a fresh copy of the stored UID, so a caller who modifies the returned array does
        /// not change what this instance holds; an empty array means the last wait found no card or
        /// no wait has run yet.
        /// </summary>
        public byte[] RFID
        {
            get
            {
                byte[] lByteTabRFID = new byte[mByteTabRFID.Length];

                for (int lIntCnter = 0; lIntCnter < mByteTabRFID.Length; lIntCnter++)
                {
                    lByteTabRFID[lIntCnter] = mByteTabRFID[lIntCnter];
                }

                return lByteTabRFID;
            }
        }


        /// <summary>
        /// Switches the antenna on or off with a one-byte argument, 1 for on and 0 for off. Returns
        /// true only when a reply came back, is marked as an answer, echoes the command byte that
        /// was sent and carries status 0xFF; every other outcome, including no reply at all, yields
        /// false without throwing, which lets Select simply stop on false.
        /// </summary>
        public bool TurnAntennaPower(bool tBoolFlagPowerOn)
        {
            Frame lFrameResponse = null;
            FrameNX lFrameNXCommand = new FrameNX();

            lFrameNXCommand.Address = mByteDeviceAddress;
            // 0x10 is CommandsCodes.TurnOnAntennaPower; the same command switches the antenna off
            // when the data byte is 0.
            lFrameNXCommand.Command = 0x10;

            if (tBoolFlagPowerOn)
            {
                lFrameNXCommand.Data = new byte[1] { 0x01 };
            }
            else
            {
                lFrameNXCommand.Data = new byte[1] { 0x00 };
            }

            FrameSend(lFrameNXCommand, out lFrameResponse);

            // Comparing Command rejects a reply whose command byte differs from the one just sent,
            // so it is not taken as confirmation of this request.
            if ((lFrameResponse != null) && lFrameResponse.IsAnswer && (lFrameResponse.Command == lFrameNXCommand.Command) && ((lFrameResponse as FrameNX).Status == 0xFF))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Sends command 0x40 (Halt) with no data and applies the same four-part reply check as
        /// TurnAntennaPower, returning false rather than throwing when any part fails.
        /// </summary>
        public bool Halt()
        {
            Frame lFrameResponse = null;
            FrameNX lFrameRequest = new FrameNX();

            lFrameRequest.Address = mByteDeviceAddress;
            lFrameRequest.Command = 0x40;

            FrameSend(lFrameRequest, out lFrameResponse);

            if ((lFrameResponse != null) && lFrameResponse.IsAnswer && (lFrameResponse.Command == lFrameRequest.Command) && ((lFrameResponse as FrameNX).Status == 0xFF))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Looks for a card: powers the antenna, optionally sends Halt, then sends command 0x12
        /// (Select). Returns the raw reply data on success, or null when any step fails;
        /// DeviceWaitForCard is the caller that interprets the returned bytes.
        /// </summary>
        public byte[] Select(bool tBoolWithHalt)
        {
            // Antenna power is switched on at every call, and a failed power-up ends the search
            // before Halt or Select is sent.
            if (!TurnAntennaPower(true))
            {
                return null;
            }

            // With halt requested, a failed Halt also ends the call with null; without it no Halt
            // frame is sent at all.
            if (tBoolWithHalt && !Halt())
            {
                return null;
            }

            Frame lFrameResponse = null;
            FrameNX lFrameRequest = new FrameNX();

            lFrameRequest.Address = mByteDeviceAddress;
            lFrameRequest.Command = 0x12;
            
            // The halt variant sends Select with a single 0x01 data byte; the plain variant sends
            // it with no data.
            if (tBoolWithHalt)
            {
                lFrameRequest.Data = new byte[1] { 0x01 };
            }
            
            FrameSend(lFrameRequest, out lFrameResponse);

            // The reply must be a FrameNX echoing the command with status 0xFF and must carry at
            // least one data byte; a reply with an empty data field is treated as no card and
            // yields null.
            if ((lFrameResponse != null) && lFrameResponse.IsAnswer && (lFrameResponse.Command == lFrameRequest.Command) && ((lFrameResponse is FrameNX) && (((FrameNX)lFrameResponse).Status == 0xFF)) && (lFrameResponse.DataLength > 0))
            {
                return lFrameResponse.Data;
            }

            return null;
        }


        /// <summary>
        /// Select without the preceding Halt frame.
        /// </summary>
        public byte[] Select()
        {
            return Select(false);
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
            return ServiceModeSet(TimeSpan.FromSeconds(0));
        }


        public bool ServiceModeReset()
        {
            return false;
        }


        /// <summary>
        /// Sets one output port with command 0x70 (WriteOutputs); the payload is the port's enum
        /// value as a byte followed by 1 for on or 0 for off, so a port whose value is 2 switched
        /// on gives {2, 1}.
        /// </summary>
        public bool PortWrite(PACMConfigPort.Ports tPort, bool tBoolState)
        {
            Frame lFrameResponse = null;
            FrameNX lFrameRequest = new FrameNX();

            lFrameRequest.Address = mByteDeviceAddress;
            lFrameRequest.Command = 0x70;
            lFrameRequest.Data = new byte[2] { (byte)tPort, (byte)(tBoolState ? 1 : 0) };

            FrameSend(lFrameRequest, out lFrameResponse);

            // Success here rests on the status byte alone; IsAnswer and the echoed command are not
            // compared as they are in TurnAntennaPower and Halt.
            if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0xFF))
            {
                return true;
            }

            return false;
        }


        public bool PortRead(PACMConfigPort.Ports tPort, out bool tBoolState)
        {
            tBoolState = false;

            return false;
        }


        /// <summary>
        /// Polls for a card and stores its type and UID. A positive tIntTryCount bounds the number
        /// of Select attempts; zero or a negative value keeps polling until a card appears or the
        /// thread is aborted. Results go to mTransponderType, mByteTabRFID and
        /// mBoolOperationSucceed, and running out of attempts without a card ends with success
        /// false and no exception.
        /// </summary>
        public void DeviceWaitForCard(int tIntTryCount)
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            // Base of two progress units, one for the connection check and one closing unit,
            // widened by a positive try count so the percentage can advance with every missed
            // attempt.
            int lIntProgressStepCount = 2;
            bool lBoolConnectionState;

            // Clearing the results of any previous wait first means a failed or empty wait leaves
            // no stale card data visible through RFID and TransponderType.
            mBoolOperationSucceed = false;
            mStrMessage = "";
            mTransponderType = PACMConfigTransponder.TranspondersTypes.S50;
            mByteTabRFID = new byte[0];
            lBoolConnectionState = false;

            if (tIntTryCount > 0)
            {
                lIntProgressStepCount += tIntTryCount;
            }

            try
            {
                // Remembers whether the link was already open; the finally block disconnects only
                // when this call opened it, so a caller's own connection survives the operation.
                lBoolConnectionState = IsConnected;

                // Connect is tried only when no link is open; if it fails the else branch throws,
                // and the catch reports FAILED at step 0 and 0 percent because no phase has
                // started yet.
                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    // A null version string makes the check fail outright and an UNCOMPATIBLE rank
                    // fails too; any other rank lets the operation continue, with the check's
                    // message kept as the start of mStrMessage.
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.CARD_READ;

                    // Trace with tIntTryCount 3: the unit count is 5 and the counter is 1 after
                    // the connection check; every miss adds 1, so attempts report 20, 40, 60 and
                    // 80 percent and the loop stops when the counter reaches 5. With 0 or -1 the
                    // count stays 2 and the counter stays 1, so the loop repeats at 50 percent
                    // until a card is found.
                    do
                    {
                        OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                        byte[] lByteTabRFID;
                        bool lBoolFlagFound = false;

                        // Select(true) sends Halt before Select on every attempt.
                        lByteTabRFID = Select(true);
                        // Replies of three bytes or fewer are treated as no card; four or more
                        // guarantee a type byte at index 1 and a UID of at least two bytes.
                        if ((lByteTabRFID != null) && (lByteTabRFID.Length > 3))
                        {
                            // Byte 1 becomes the transponder type and the bytes from index 2
                            // onward become the UID; byte 0 is not stored. A 6-byte reply, for
                            // example, yields a 4-byte UID copied from indices 2 to 5.
                            mTransponderType = (PACMConfigTransponder.TranspondersTypes)lByteTabRFID[1];
                            mByteTabRFID = new byte[lByteTabRFID.Length - 2];
                            Buffer.BlockCopy(lByteTabRFID, 2, mByteTabRFID, 0, mByteTabRFID.Length);

                            mBoolOperationSucceed = true;
                            // Setting the counter one below the total and forcing the try count to
                            // 1 makes the increment further down push it to the total, so the loop
                            // ends after this pass even in unlimited mode.
                            lIntCrtProgressStep = lIntProgressStepCount - 1;
                            tIntTryCount = 1;
                            lBoolFlagFound = true;
                        }

                        // The 100 ms pause paces polling between misses; a hit skips it so the
                        // result is reported at once.
                        if (!lBoolFlagFound)
                        {
                            Thread.Sleep(100);
                        }

                        // In unlimited mode the try count is not positive, so misses never advance
                        // the counter, which is what keeps the loop running until a card is found.
                        if (tIntTryCount > 0)
                        {
                            lIntCrtProgressStep++;
                        }
                    } while (lIntCrtProgressStep < lIntProgressStepCount);
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                // A cancellation or thread abort is reported as ABORTED and is not rethrown by
                // this code; the runtime still re-raises a ThreadAbortException when the catch
                // block ends.
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    // Other errors report FAILED at the current step and percentage, and their
                    // message is appended to whatever the firmware check left in mStrMessage,
                    // separated by a space.
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    // The rethrow keeps the original stack trace, and mStrMessage is already
                    // complete when the caller catches it.
                    throw;
                }
            }
            finally
            {
                // Runs on every exit path: a closing report with step 0 and 100 percent whose
                // status follows mBoolOperationSucceed, so an aborted or failed run also ends with
                // a FAILED summary after its step report.
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Thread entry for the background wait: -1 selects unlimited polling, and exceptions are
        /// swallowed because an unhandled exception on a worker thread would end the process; the
        /// outcome is read from mBoolOperationSucceed, mStrMessage and the progress events.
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
        /// Starts the background wait unless the thread held in mThread is still running. Every
        /// AsyncStart method in this class checks and replaces the same field, so a start is
        /// silently ignored while any earlier background operation of this instance is alive.
        /// </summary>
        public void DeviceWaitForCardAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart lDelegate = new ThreadStart(DeviceWaitForCardAsync);
                mThread = new Thread(lDelegate);
                mThread.Start();
            }
        }


        /// <summary>
        /// Sends the interface settings held in mPACMConfigAll.Interface with command 0x54
        /// (SetInterfaceConfig). Progress uses two units, 0 percent at the connection check and 50
        /// percent while the frame is sent. A missing reply or any status other than 0xFF throws,
        /// and the catch block adds a login hint when the rejecting status was 0x09.
        /// </summary>
        public void ConfigInterfaceWrite()
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            int lIntProgressStepCount = 2;
            bool lBoolConnectionState;
            FrameNX lFrameNXCommand;
            // Declared outside the try block so the catch block can inspect the status of the last
            // reply received.
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    // Advancing the counter here makes the write phase report 50 percent, and a
                    // failure during that phase is reported at 50 percent too.
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.INTERFACE_CONFIG_WRITE;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    lFrameNXCommand = new FrameNX();
                    // This is what we requested, so it is no answer

                    lFrameNXCommand.Address = mByteDeviceAddress;
                    lFrameNXCommand.IsAnswer = false;
                    lFrameNXCommand.Command = 0x54;
                    // The Bytes array is sent as the configuration object builds it; this method
                    // checks neither its length nor its content.
                    lFrameNXCommand.Data = mPACMConfigAll.Interface.Bytes;

                    lFrameResponse = null;
                    FrameSend(lFrameNXCommand, out lFrameResponse);

                    if ((lFrameResponse == null) || ((lFrameResponse as FrameNX).Status != 0xFF))
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }
                    lIntCrtProgressStep++;
                    // The success flag is set last, after the frame was accepted, so any throw
                    // above leaves it false for the closing report.
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    // Status 0x09 is turned into a hint that a user must be logged in; an error
                    // thrown before any frame was sent leaves the response null and adds no hint.
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                // Closing report and conditional disconnect, as in DeviceWaitForCard; a link the
                // caller had opened stays open.
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Background wrapper that swallows exceptions so the worker thread ends quietly; the
        /// caller learns the result from mBoolOperationSucceed, mStrMessage and the progress
        /// events.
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
        /// Starts ConfigInterfaceWriteAsync unless mThread is still running an earlier background
        /// operation.
        /// </summary>
        public void ConfigInterfaceWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart lDelegate = new ThreadStart(ConfigInterfaceWriteAsync);
                mThread = new Thread(lDelegate);
                mThread.Start();
            }
        }


        /// <summary>
        /// Reads the interface settings with command 0x56 (GetInterfaceConfig) and stores the reply
        /// data in mPACMConfigAll.Interface, replacing the previous bytes. Progress, login hint and
        /// cleanup follow the same scheme as ConfigInterfaceWrite.
        /// </summary>
        public void ConfigInterfaceRead()
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            int lIntProgressStepCount = 2;
            bool lBoolConnectionState;

            FrameNX lFrameNXCommand;
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.INTERFACE_CONFIG_READ;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    lFrameNXCommand = new FrameNX();
                    // This is what we requested, so it is no answer

                    lFrameNXCommand.Address = mByteDeviceAddress;
                    lFrameNXCommand.IsAnswer = false;
                    lFrameNXCommand.Command = 0x56;


                    lFrameResponse = null;
                    FrameSend(lFrameNXCommand, out lFrameResponse);

                    // Status 0xFF plus at least two data bytes are needed before the data is
                    // accepted; a reply with one byte or none is treated like no reply, leaving
                    // the stored configuration unchanged and throwing.
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0xFF) && (lFrameResponse.DataLength > 1))
                    {
                        // The reply's data array is handed to the Bytes setter as it is; parsing
                        // it is the configuration class's job.
                        mPACMConfigAll.Interface.Bytes = lFrameResponse.Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }
                    lIntCrtProgressStep++;
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Background wrapper around ConfigInterfaceRead; a failed read leaves
        /// mBoolOperationSucceed false and its message in mStrMessage instead of an exception.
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
        /// Starts ConfigInterfaceReadAsync unless the shared mThread is still alive.
        /// </summary>
        public void ConfigInterfaceReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart lDelegate = new ThreadStart(ConfigInterfaceReadAsync);
                mThread = new Thread(lDelegate);
                mThread.Start();
            }
        }


        /// <summary>
        /// Sends the autoreader settings from mPACMConfigAll.Autoreader with command 0x58
        /// (SetAutoReaderConfig); the connection handling, two-unit progress, status checks and
        /// login hint match ConfigInterfaceWrite.
        /// </summary>
        public void ConfigReaderWrite()
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            int lIntProgressStepCount = 2;
            bool lBoolConnectionState;

            FrameNX lFrameNXCommand;
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    lFrameNXCommand = new FrameNX();
                    // This is what we requested, so it is no answer

                    lFrameNXCommand.Address = mByteDeviceAddress;
                    lFrameNXCommand.IsAnswer = false;
                    lFrameNXCommand.Command = 0x58;
                    // As with the interface write, the bytes go out exactly as the Autoreader
                    // object produces them.
                    lFrameNXCommand.Data = mPACMConfigAll.Autoreader.Bytes;

                    lFrameResponse = null;
                    FrameSend(lFrameNXCommand, out lFrameResponse);

                    // A missing reply or any status other than 0xFF aborts the phase with an
                    // exception.
                    if ((lFrameResponse == null) || ((lFrameResponse as FrameNX).Status != 0xFF))
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }
                    lIntCrtProgressStep++;
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Background wrapper around ConfigReaderWrite that swallows its exceptions.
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
        /// Starts ConfigReaderWriteAsync unless mThread is still running.
        /// </summary>
        public void ConfigReaderWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart lDelegate = new ThreadStart(ConfigReaderWriteAsync);
                mThread = new Thread(lDelegate);
                mThread.Start();
            }
        }


        /// <summary>
        /// Reads the autoreader settings with command 0x5A (GetAutoReaderConfig) into
        /// mPACMConfigAll.Autoreader, with the same acceptance rule as ConfigInterfaceRead: status
        /// 0xFF and more than one data byte.
        /// </summary>
        public void ConfigReaderRead()
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            int lIntProgressStepCount = 2;
            bool lBoolConnectionState;

            FrameNX lFrameNXCommand;
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    lFrameNXCommand = new FrameNX();
                    // This is what we requested, so it is no answer

                    lFrameNXCommand.Address = mByteDeviceAddress;
                    lFrameNXCommand.IsAnswer = false;
                    lFrameNXCommand.Command = 0x5A;

                    lFrameResponse = null;
                    FrameSend(lFrameNXCommand, out lFrameResponse);

                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0xFF) && (lFrameResponse.DataLength > 1))
                    {
                        // The previous Autoreader bytes are replaced only after the reply passed
                        // the check above.
                        mPACMConfigAll.Autoreader.Bytes = lFrameResponse.Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }
                    lIntCrtProgressStep++;
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Background wrapper around ConfigReaderRead that swallows its exceptions.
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
        /// Starts ConfigReaderReadAsync unless mThread is still running.
        /// </summary>
        public void ConfigReaderReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart lDelegate = new ThreadStart(ConfigReaderReadAsync);
                mThread = new Thread(lDelegate);
                mThread.Start();
            }
        }


        /// <summary>
        /// Sends every entry of mPACMConfigAll.Port with command 0x50 (SetIOConfig), one frame per
        /// port, and stops at the first rejection. The whole loop counts as a single progress unit,
        /// so the percentage stays at 50 until all ports are done.
        /// </summary>
        public void ConfigPortsWrite()
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            int lIntProgressStepCount = 2;
            bool lBoolConnectionState;

            FrameNX lFrameNXCommand;
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.PORT_CONFIG_WRITE;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    // Ports go out in array order; a failure at index k leaves ports 0 to k-1
                    // already updated on the device and the rest untouched.
                    for (int lIntCnter = 0; lIntCnter < mPACMConfigAll.Port.Length; lIntCnter++)
                    {
                        lFrameNXCommand = new FrameNX();
                        // This is what we requested, so it is no answer

                        lFrameNXCommand.Address = mByteDeviceAddress;
                        lFrameNXCommand.IsAnswer = false;
                        lFrameNXCommand.Command = 0x50;

                        byte[] lByteTabData = mPACMConfigAll.Port[lIntCnter].Bytes;
                        // Payload layout: the array index as byte 0, then the port's own bytes, so
                        // index 1 with three settings bytes gives the four-byte payload {1, b0,
                        // b1, b2}.
                        byte[] lByteTabDataRequest = new byte[lByteTabData.Length + 1];

                        lByteTabDataRequest[0] = (byte)lIntCnter;
                        Buffer.BlockCopy(lByteTabData, 0, lByteTabDataRequest, 1, lByteTabData.Length);
                        lFrameNXCommand.Data = lByteTabDataRequest;

                        lFrameResponse = null;
                        FrameSend(lFrameNXCommand, out lFrameResponse);

                        // The response variable holds the reply for the port that failed, which is
                        // what the catch block inspects for status 0x09.
                        if ((lFrameResponse == null) || ((lFrameResponse as FrameNX).Status != 0xFF))
                        {
                            throw new Exception("Unable to update port settings.");
                        }
                    }
                    lIntCrtProgressStep++;
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Background wrapper around ConfigPortsWrite that swallows its exceptions.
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
        /// Starts ConfigPortsWriteAsync unless mThread is still running.
        /// </summary>
        public void ConfigPortsWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart lDelegate = new ThreadStart(ConfigPortsWriteAsync);
                mThread = new Thread(lDelegate);
                mThread.Start();
            }
        }


        /// <summary>
        /// Reads the settings of every port with command 0x52 (GetIOConfig) and stores each reply
        /// in the Port entry of the same index, stopping at the first reply that fails the check.
        /// </summary>
        public void ConfigPortsRead()
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            int lIntProgressStepCount = 2;
            bool lBoolConnectionState;

            FrameNX lFrameNXCommand;
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.PORT_CONFIG_READ;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    for (int lIntCnter = 0; lIntCnter < mPACMConfigAll.Port.Length; lIntCnter++)
                    {
                        lFrameNXCommand = new FrameNX();
                        // This is what we requested, so it is no answer

                        lFrameNXCommand.Address = mByteDeviceAddress;
                        lFrameNXCommand.IsAnswer = false;
                        lFrameNXCommand.Command = 0x52;

                        // The port index is the entire request payload; the reply data for that
                        // index is what gets stored.
                        lFrameNXCommand.Data = new byte[1] { (byte)lIntCnter };

                        lFrameResponse = null;
                        FrameSend(lFrameNXCommand, out lFrameResponse);

                        // Ports read before a failing one keep their new bytes and later ones keep
                        // their old bytes, so mPACMConfigAll can hold a mix of device and earlier
                        // values after an error.
                        if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0xFF) && (lFrameResponse.DataLength > 1))
                        {
                            mPACMConfigAll.Port[lIntCnter].Bytes = lFrameResponse.Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }
                    }
                    lIntCrtProgressStep++;
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Background wrapper around ConfigPortsRead that swallows its exceptions.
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
        /// Starts ConfigPortsReadAsync unless mThread is still running.
        /// </summary>
        public void ConfigPortsReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart lDelegate = new ThreadStart(ConfigPortsReadAsync);
                mThread = new Thread(lDelegate);
                mThread.Start();
            }
        }


        /// <summary>
        /// Writes interface, autoreader and port settings, in that order, over one connection with
        /// the same frames as ConfigInterfaceWrite, ConfigReaderWrite and ConfigPortsWrite. The
        /// first rejected frame stops the sequence, so sections written before it stay changed on
        /// the device.
        /// </summary>
        public override void ConfigAllWrite()
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            // Four units give 0, 25, 50 and 75 percent for the connection check, interface,
            // autoreader and port phases; the closing report then gives 100.
            int lIntProgressStepCount = 4;
            bool lBoolConnectionState;
            FrameNX lFrameNXCommand;
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.INTERFACE_CONFIG_WRITE;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    lFrameNXCommand = new FrameNX();
                    // This is what we requested, so it is no answer

                    lFrameNXCommand.Address = mByteDeviceAddress;
                    lFrameNXCommand.IsAnswer = false;
                    lFrameNXCommand.Command = 0x54;
                    lFrameNXCommand.Data = mPACMConfigAll.Interface.Bytes;

                    lFrameResponse = null;
                    FrameSend(lFrameNXCommand, out lFrameResponse);

                    if ((lFrameResponse == null) || ((lFrameResponse as FrameNX).Status != 0xFF))
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }
                    // Every increment follows an accepted section, so the percentage in a failure
                    // report shows how far the sequence got.
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    lFrameNXCommand = new FrameNX();
                    // This is what we requested, so it is no answer

                    lFrameNXCommand.Address = mByteDeviceAddress;
                    lFrameNXCommand.IsAnswer = false;
                    lFrameNXCommand.Command = 0x58;
                    lFrameNXCommand.Data = mPACMConfigAll.Autoreader.Bytes;

                    lFrameResponse = null;
                    FrameSend(lFrameNXCommand, out lFrameResponse);

                    if ((lFrameResponse == null) || ((lFrameResponse as FrameNX).Status != 0xFF))
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.PORT_CONFIG_WRITE;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    // Same per-port framing as ConfigPortsWrite: index byte first, then the port's
                    // settings bytes.
                    for (int lIntCnter = 0; lIntCnter < mPACMConfigAll.Port.Length; lIntCnter++)
                    {
                        lFrameNXCommand = new FrameNX();
                        // This is what we requested, so it is no answer

                        lFrameNXCommand.Address = mByteDeviceAddress;
                        lFrameNXCommand.IsAnswer = false;
                        lFrameNXCommand.Command = 0x50;

                        byte[] lByteTabData = mPACMConfigAll.Port[lIntCnter].Bytes;
                        byte[] lByteTabDataRequest = new byte[lByteTabData.Length + 1];

                        lByteTabDataRequest[0] = (byte)lIntCnter;
                        Buffer.BlockCopy(lByteTabData, 0, lByteTabDataRequest, 1, lByteTabData.Length);
                        lFrameNXCommand.Data = lByteTabDataRequest;

                        lFrameResponse = null;
                        FrameSend(lFrameNXCommand, out lFrameResponse);

                        if ((lFrameResponse == null) || ((lFrameResponse as FrameNX).Status != 0xFF))
                        {
                            throw new Exception("Unable to update port settings.");
                        }
                    }
                    lIntCrtProgressStep++;
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                // Unlike the other operations, the cleanup is marked as a critical region, which
                // tells the host that an abort or unhandled exception inside it could affect other
                // work in the application domain.
                Thread.BeginCriticalRegion();
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
                Thread.EndCriticalRegion();
            }
        }


        /// <summary>
        /// Reads interface, autoreader and port settings, in that order, into mPACMConfigAll with
        /// the same frames and acceptance checks as the three single-section reads; progress is 0,
        /// 25, 50 and 75 percent by phase.
        /// </summary>
        public override void ConfigAllRead()
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            int lIntProgressStepCount = 4;
            bool lBoolConnectionState;

            FrameNX lFrameNXCommand;
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.INTERFACE_CONFIG_READ;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    lFrameNXCommand = new FrameNX();
                    // This is what we requested, so it is no answer

                    lFrameNXCommand.Address = mByteDeviceAddress;
                    lFrameNXCommand.IsAnswer = false;
                    lFrameNXCommand.Command = 0x56;


                    lFrameResponse = null;
                    FrameSend(lFrameNXCommand, out lFrameResponse);

                    // A failure here throws before any later section is requested, leaving the
                    // stored autoreader and port data as they were.
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0xFF) && (lFrameResponse.DataLength > 1))
                    {
                        mPACMConfigAll.Interface.Bytes = lFrameResponse.Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    lFrameNXCommand = new FrameNX();
                    // This is what we requested, so it is no answer

                    lFrameNXCommand.Address = mByteDeviceAddress;
                    lFrameNXCommand.IsAnswer = false;
                    lFrameNXCommand.Command = 0x5A;

                    lFrameResponse = null;
                    FrameSend(lFrameNXCommand, out lFrameResponse);

                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0xFF) && (lFrameResponse.DataLength > 1))
                    {
                        mPACMConfigAll.Autoreader.Bytes = lFrameResponse.Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.PORT_CONFIG_READ;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    // One frame per port index, each reply stored in the matching Port entry as in
                    // ConfigPortsRead.
                    for (int lIntCnter = 0; lIntCnter < mPACMConfigAll.Port.Length; lIntCnter++)
                    {
                        lFrameNXCommand = new FrameNX();
                        // This is what we requested, so it is no answer

                        lFrameNXCommand.Address = mByteDeviceAddress;
                        lFrameNXCommand.IsAnswer = false;
                        lFrameNXCommand.Command = 0x52;

                        lFrameNXCommand.Data = new byte[1] { (byte)lIntCnter };

                        lFrameResponse = null;
                        FrameSend(lFrameNXCommand, out lFrameResponse);

                        if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0xFF) && (lFrameResponse.DataLength > 1))
                        {
                            mPACMConfigAll.Port[lIntCnter].Bytes = lFrameResponse.Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }
                    }
                    lIntCrtProgressStep++;
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Sends the Mifare Classic key at tIntKeyIndex in mPACMKeyAll.KeyMifareClassic with
        /// command 0x16 (LoadKeyToSKB). Progress uses two units like the single-section
        /// configuration writes, and a rejected key throws with the login hint for status 0x09.
        /// </summary>
        public void ConfigKeyMifareClassicWrite(int tIntKeyIndex)
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            int lIntProgressStepCount = 2;
            bool lBoolConnectionState;

            FrameNX lFrameNXCommand;
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.KEY_WRITE;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    // The frame is built and sent only for an index below the array length.
                    if (tIntKeyIndex < mPACMKeyAll.KeyMifareClassic.Length)
                    {
                        lFrameNXCommand = new FrameNX();
                        // This is what we requested, so it is no answer

                        lFrameNXCommand.Address = mByteDeviceAddress;
                        lFrameNXCommand.IsAnswer = false;
                        lFrameNXCommand.Command = 0x16;

                        byte[] lByteTabData = mPACMKeyAll.KeyMifareClassic[tIntKeyIndex].Bytes;
                        byte[] lByteTabDataRequest = new byte[lByteTabData.Length + 1];

                        // The slot byte goes after the key bytes, the reverse of the port payload
                        // layout; six key bytes for index 2 give {k0, k1, k2, k3, k4, k5, 2}.
                        lByteTabDataRequest[lByteTabData.Length] = (byte)tIntKeyIndex;
                        Buffer.BlockCopy(lByteTabData, 0, lByteTabDataRequest, 0, lByteTabData.Length);
                        lFrameNXCommand.Data = lByteTabDataRequest;
                        
                        lFrameResponse = null;
                        FrameSend(lFrameNXCommand, out lFrameResponse);

                        if ((lFrameResponse == null) || ((lFrameResponse as FrameNX).Status != 0xFF))
                        {
                            throw new Exception("Unable to update key.");
                        }
                    }
                    lIntCrtProgressStep++;
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Thread entry that takes the key index from element 0 of the int array passed as the
        /// thread parameter; any exception, including one caused by a parameter of another type, is
        /// swallowed.
        /// </summary>
        protected void ConfigKeyMifareClassicWriteAsync(object tObjectParameters)
        {
            try
            {
                int[] lIntTabParameters = tObjectParameters as int[];
                ConfigKeyMifareClassicWrite(lIntTabParameters[0]);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Wraps the index in a one-element array because ParameterizedThreadStart passes a single
        /// object; like the other starters it does nothing while mThread is alive.
        /// </summary>
        public void ConfigKeyMifareClassicWriteAsyncStart(int tIntKeyIndex)
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                int[] lIntTabParameters = new int[1] { tIntKeyIndex };
                ParameterizedThreadStart lDelegate = new ParameterizedThreadStart(ConfigKeyMifareClassicWriteAsync);
                mThread = new Thread(lDelegate);
                mThread.Start(lIntTabParameters);
            }
        }


        /// <summary>
        /// Sends every key in mPACMKeyAll.KeyMifareClassic, in index order, with the same payload
        /// layout as ConfigKeyMifareClassicWrite, and stops at the first rejected key.
        /// </summary>
        public void ConfigKeyAllWrite()
        {
            int lIntStep = 0;
            int lIntCrtProgressStep = 0;
            // One unit for the connection check plus one per key; four keys give a count of 5 and
            // report 20, 40, 60 and 80 percent. An empty array gives a count of 1, sends no frame
            // and still ends with success.
            int lIntProgressStepCount = 1 + mPACMKeyAll.KeyMifareClassic.Length;
            bool lBoolConnectionState;

            FrameNX lFrameNXCommand;
            Frame lFrameResponse = null;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            lBoolConnectionState = false;

            try
            {
                lBoolConnectionState = IsConnected;

                if (lBoolConnectionState || Connect())
                {
                    lIntStep = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                    string lStrConditionalFirmwareVersion;
                    string lStrMessage;
                    Device.CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrConditionalFirmwareVersion, out lStrMessage);
                    if (lStrConditionalFirmwareVersion == null)
                    {
                        throw new Exception(lStrMessage);
                    }
                    if (lCompatibilityRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(lStrMessage);
                    }
                    mStrMessage += lStrMessage;
                    lIntCrtProgressStep++;

                    lIntStep = (int)OperationsTypes.KEY_WRITE;

                    for (int lIntCnterKey = 0; lIntCnterKey < mPACMKeyAll.KeyMifareClassic.Length; lIntCnterKey++)
                    {
                        // Progress is reported before every key, where the port loops report once
                        // for all ports.
                        OnProgressStatusChanged(lIntStep, Device.OperationsStatus.PROGRESS, (lIntCrtProgressStep * 100 / lIntProgressStepCount));

                        lFrameNXCommand = new FrameNX();
                        // This is what we requested, so it is no answer

                        lFrameNXCommand.Address = mByteDeviceAddress;
                        lFrameNXCommand.IsAnswer = false;
                        lFrameNXCommand.Command = 0x16;

                        byte[] lByteTabData = mPACMKeyAll.KeyMifareClassic[lIntCnterKey].Bytes;
                        byte[] lByteTabDataRequest = new byte[lByteTabData.Length + 1];

                        // The slot byte is the loop index, so key k in the array always goes to
                        // slot k.
                        lByteTabDataRequest[lByteTabData.Length] = (byte)lIntCnterKey;
                        Buffer.BlockCopy(lByteTabData, 0, lByteTabDataRequest, 0, lByteTabData.Length);
                        lFrameNXCommand.Data = lByteTabDataRequest;

                        lFrameResponse = null;
                        FrameSend(lFrameNXCommand, out lFrameResponse);

                        if ((lFrameResponse == null) || ((lFrameResponse as FrameNX).Status != 0xFF))
                        {
                            throw new Exception("Unable to update key.");
                        }
                        // Advanced only after the key was accepted; with four keys and a failure
                        // on the third, the failure report shows 3 × 100 / 5 = 60 percent.
                        lIntCrtProgressStep++;
                    }
                    // Reached only when every key was accepted.
                    mBoolOperationSucceed = true;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
            }
            catch (Exception lException)
            {
                if ((lException is OperationCanceledException) || (lException is ThreadAbortException))
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.ABORTED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                }
                else
                {
                    OnProgressStatusChanged(lIntStep, Device.OperationsStatus.FAILED, (lIntCrtProgressStep * 100 / lIntProgressStepCount));
                    if (string.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = lException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + lException.Message;
                    }
                    if ((lFrameResponse != null) && ((lFrameResponse as FrameNX).Status == 0x09))
                    {
                        mStrMessage += " User need to be logged in.";
                    }
                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!lBoolConnectionState)
                {
                    Disconnect();
                }
            }
        }


        /// <summary>
        /// Background wrapper around ConfigKeyAllWrite that swallows its exceptions.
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
        /// Starts ConfigKeyAllWriteAsync unless mThread is still running an earlier background
        /// operation.
        /// </summary>
        public void ConfigKeyAllWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart lDelegate = new ThreadStart(ConfigKeyAllWriteAsync);
                mThread = new Thread(lDelegate);
                mThread.Start();
            }
        }
    }
}
