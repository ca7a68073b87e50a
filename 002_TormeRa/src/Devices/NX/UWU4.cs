/*
 * Drives one reader over a framed command protocol. Each operation builds a FrameNX with the
 * device address, a CommandsCodes byte and an optional payload, passes it to FrameSend, and
 * accepts the reply only when its status byte is 0xFF. The short calls (antenna power, select,
 * clock, single port state) return their result directly. The longer operations connect if needed,
 * check firmware compatibility, step through their frames while raising progress events, and
 * disconnect only when they opened the connection. Configuration reads and writes move bytes
 * between the device and the one shared mUWU4ConfigAll object, and each long operation has an
 * AsyncStart twin that runs it on the shared mThread field.
 */
using System;
using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Reader class whose constructor sets the compatible firmware identifiers and creates an empty
    /// configuration. Every later configuration operation reads or writes that one object, so a
    /// write sends whatever a read or a DeviceConfig assignment left there.
    /// </summary>
    public class UWU4 : DeviceNX
    {
        /// <summary>
        /// Command bytes placed in FrameNX.Command. TurnAntennaPower and Select also require the
        /// reply to echo the same byte, while the other senders in this class check only the reply
        /// status.
        /// </summary>
        public enum CommandsCodes
        {
            TurnOnAntennaPower			= 0x10,
            Select						= 0x12,
            WriteOutputs				= 0x70,
            ReadInputs					= 0x72,
            SetIOConfig					= 0x50,
            GetIOConfig					= 0x52,
            LoginUser                   = 0xB2,
            ChangeLoginUser             = 0xB4,
            LogoutUser                  = 0xD6,
            CardMemoryRead              = 0x20,
            CardMemoryWrite             = 0x22,
            SetAlarmConfig              = 0xBE,
            GetAlarmConfig              = 0xBC,
            SetAutoReaderConfig         = 0x58,
            GetAutoReaderConfig         = 0x5A,
            SetRtc                      = 0xB8,
            GetRtc                      = 0xB6,
            SetInterfaceConfig          = 0x54,
            GetInterfaceConfig          = 0x56,
            Reset						= 0xD0,
            FirmwareVersion				= 0xFE,
            RunBootloader				= 0xD2,
        }

        /// <summary>
        /// Progress step identifiers, cast to int and passed as the first argument of
        /// OnProgressStatusChanged so listeners can tell which stage is running. Every long
        /// operation starts at NOP, so a failure before the connection is established is reported
        /// under NOP.
        /// </summary>
        public enum OperationsTypes
        {
            NOP,
            CONN_CHECK,
            INTERFACE_CONFIG_READ,
            INTERFACE_CONFIG_WRITE,
            AUTOREADER_CONFIG_READ,
            AUTOREADER_CONFIG_WRITE,
            ALARM_CONFIG_READ,
            ALARM_CONFIG_WRITE,
            PORT_CONFIG_READ,
            PORT_CONFIG_WRITE,
            USERS_CONFIG_READ,
            USERS_CONFIG_WRITE,
            CARD_READ,
        }

        /// <summary>
        /// Configuration holder shared by all read and write operations and returned by
        /// DeviceConfig. Reads replace the bytes of its sections after each accepted reply, and
        /// writes send those sections as they stand, so its contents decide what reaches the
        /// device.
        /// </summary>
        protected UWU4ConfigAll mUWU4ConfigAll;

        /// <summary>
        /// Transponder type taken from byte 1 of the last accepted Select reply in
        /// DeviceWaitForCard. It is reset to UNIQUE at the start of each wait, so UNIQUE is also
        /// what callers see when no card was found.
        /// </summary>
        protected UWU4ConfigTransponder.TranspondersTypes mTransponderType = UWU4ConfigTransponder.TranspondersTypes.UNIQUE;

        /// <summary>
        /// Identifier bytes of the last card found, without the two leading reply bytes. It starts
        /// empty and is replaced with a new array rather than edited, and it becomes empty again at
        /// the start of every DeviceWaitForCard call.
        /// </summary>
        protected byte[] mByteTabRFID = {};

        /// <summary>
        /// Hands the interface settings to the base class, then fills the firmware fields: a
        /// conditional prefix and a list of exact version strings in both R and G variants. The
        /// configuration object is created here, so a write issued before any read or DeviceConfig
        /// assignment sends whatever a new UWU4ConfigAll holds.
        /// </summary>
        public UWU4(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
            : base(tCommunicationInterfaceConfig)
        {
            mStrFirmwareVersionCompatibleConditional = "UW-U4";
            mStrTabFirmwareVersionCompatible = new string[] { "UW-U4R-v7.2", "UW-U4G-v7.2", "UW-U4R-v7.1", "UW-U4G-v7.1" };

            mUWU4ConfigAll = new UWU4ConfigAll();
        }

        //┌──────────────────────────────────────────────────────────────────────┐
        //│ Properties                                                           │
        //└──────────────────────────────────────────────────────────────────────┘

        public override Device.DevicesTypes DeviceType
        {
            get
            {
                return DevicesTypes.UW_U4;
            }
        }

        public override object DeviceConfig
        {
            get
            {
                // Returns the live object, not a copy, so edits made through this reference are
                // exactly what the next write operation sends.
                return mUWU4ConfigAll;
            }
            set
            {
                // The as-cast yields null both for a null value and for any other type. Such
                // values are ignored silently and the current configuration stays in place, so the
                // setter never throws.
                UWU4ConfigAll tUWU4ConfigAll = value as UWU4ConfigAll;
                if (tUWU4ConfigAll != null)
                {
                    mUWU4ConfigAll = tUWU4ConfigAll;
                }
            }
        }

        /// <summary>
        /// Read-only to callers; only DeviceWaitForCard changes the value behind it.
        /// </summary>
        public UWU4ConfigTransponder.TranspondersTypes TransponderType
        {
            get
            {
                return mTransponderType;
            }
        }

        /// <summary>
        /// Builds a fresh copy on every call, so a caller that changes the returned array cannot
        /// alter the stored identifier. When no card has been found the copy is an empty array,
        /// never null.
        /// </summary>
        public byte[] RFID
        {
            get
            {
                byte[] tByteTabRFID = new byte[mByteTabRFID.Length];
                for (int i = 0; i < mByteTabRFID.Length; i++)
                {
                    tByteTabRFID[i] = mByteTabRFID[i];
                }
                return tByteTabRFID;
            }
        }

        //┌──────────────────────────────────────────────────────────────────────┐
        //│ Payload                                                              │
        //└──────────────────────────────────────────────────────────────────────┘

        //│ Type: Power Manager                                                  │

        public bool TurnAntennaPower(bool tBoolFlagPowerOn)
        {
            // Sends one data byte, 1 to switch the antenna on and 0 to switch it off. It returns
            // true only for a reply that is marked as an answer, echoes the same command byte and
            // carries status 0xFF. A missing reply or any other status gives false.
            Frame tFrame = null;
            FrameNX tFrameTx = new FrameNX();
            tFrameTx.Address = mByteDeviceAddress;
            tFrameTx.Command = (byte)CommandsCodes.TurnOnAntennaPower;
            if (tBoolFlagPowerOn)
            {
                tFrameTx.Data = new byte[] { 1 };
            }
            else
            {
                tFrameTx.Data = new byte[] { 0 };
            }

            // The reply arrives through the out parameter, and the following check treats null as
            // failure before touching any of its properties.
            FrameSend(tFrameTx, out tFrame);

            if (tFrame != null && tFrame.IsAnswer && tFrame.Command == tFrameTx.Command && tFrame.Status == 0xFF)
            {
                return true;
            }
            return false;
        }

        //│ Type: Tag Select                                                     │

        public byte[] Select()
        {
            // Select switches the antenna on first and returns null if that fails, so no select
            // frame is sent unless the power command was accepted. This means every poll in
            // DeviceWaitForCard costs two exchanges with the device.
            if (!TurnAntennaPower(true))
            {
                return null;
            }

            Frame tFrame = null;
            FrameNX tFrameTx = new FrameNX();
            tFrameTx.Address = mByteDeviceAddress;
            tFrameTx.Command = (byte)CommandsCodes.Select;

            FrameSend(tFrameTx, out tFrame);

            // Uses the same four checks as the power command plus at least one data byte. The raw
            // reply data is returned unparsed; DeviceWaitForCard later splits it into type and
            // identifier and needs more than three bytes.
            if (tFrame != null && tFrame.IsAnswer && tFrame.Command == tFrameTx.Command && ((FrameNX)tFrame).Status == 0xFF && tFrame.DataLength > 0)
            {
                return tFrame.Data;
            }
            return null;
        }

        //│ Type: RTC                                                            │

        public bool RTCSet(DateTime tDateTime)
        {
            Frame tFrame = null;
            FrameNX tFrameTx = new FrameNX();
            tFrameTx.Address = mByteDeviceAddress;
            tFrameTx.Command = (byte)CommandsCodes.SetRtc;
            // The clock goes out as six bytes: year, month, day, hour, minute and second. The year
            // is reduced modulo 100, so the century is dropped and RTCGet adds 2000 back. A time
            // of 14:07:09 gives the last three bytes 14, 7 and 9.
            tFrameTx.Data = new byte[] { (byte)(tDateTime.Year % 100), (byte)tDateTime.Month, (byte)tDateTime.Day, (byte)tDateTime.Hour, (byte)tDateTime.Minute, (byte)tDateTime.Second };

            FrameSend(tFrameTx, out tFrame);

            // Only the status byte is checked here; unlike TurnAntennaPower, neither the answer
            // flag nor the echoed command is compared.
            if (tFrame != null && ((FrameNX)tFrame).Status == 0xFF)
            {
                return true;
            }
            return false;
        }
        
        public bool RTCGet(out DateTime tDateTime)
        {
            // DateTime.MinValue is the out value whenever the method returns false, so callers
            // must use the return value rather than the date to detect failure.
            tDateTime = DateTime.MinValue;

            Frame tFrame = null;
            FrameNX tFrameTx = new FrameNX();
            tFrameTx.Address = mByteDeviceAddress;
            tFrameTx.Command = (byte)CommandsCodes.GetRtc;

            FrameSend(tFrameTx, out tFrame);

            // At least six data bytes are required, and any bytes beyond the sixth are ignored.
            if (tFrame != null && ((FrameNX)tFrame).Status == 0xFF && ((FrameNX)tFrame).DataLength >= 6)
            {
                byte[] tByteTabData = ((FrameNX)tFrame).Data;
                // The first byte is added to 2000, so only years 2000 to 2099 round-trip through
                // RTCSet and RTCGet. Bytes that form no valid date or time, such as a month of 0
                // or an hour of 24, make the DateTime constructor throw
                // ArgumentOutOfRangeException, which is not caught here.
                tDateTime = new DateTime(2000 + tByteTabData[0], (int)tByteTabData[1], (int)tByteTabData[2], (int)tByteTabData[3], (int)tByteTabData[4], (int)tByteTabData[5]);
                return true;
            }

            return false;
        }

        //│ Type: Service Mode                                                   │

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

        //│ Type: Input / Output Port Access                                     │

        public bool PortWrite(UWU4ConfigPort.Ports tPort, bool tBoolState)
        {
            Frame tFrame = null;
            FrameNX tFrameTx = new FrameNX();
            tFrameTx.Address = mByteDeviceAddress;
            tFrameTx.Command = (byte)CommandsCodes.WriteOutputs;
            // The payload is the port number from the enum followed by 1 for on or 0 for off. As
            // with the clock calls, only a 0xFF status decides the result.
            tFrameTx.Data = new byte[] { (byte)tPort, (byte)(tBoolState ? 1 : 0) };

            FrameSend(tFrameTx, out tFrame);

            if (tFrame != null && ((FrameNX)tFrame).Status == 0xFF)
            {
                return true;
            }
            return false;
        }

        public bool PortRead(UWU4ConfigPort.Ports tPort, out bool tBoolState)
        {
            // tBoolState is false whenever the method returns false, so an inactive input and a
            // failed read look the same unless the return value is checked.
            tBoolState = false;

            Frame tFrame = null;
            FrameNX tFrameTx = new FrameNX();
            tFrameTx.Address = mByteDeviceAddress;
            tFrameTx.Command = (byte)CommandsCodes.ReadInputs;
            // The port number is the only payload byte of the request.
            tFrameTx.Data = new byte[] { (byte)tPort };

            FrameSend(tFrameTx, out tFrame);

            if (tFrame != null && ((FrameNX)tFrame).Status == 0xFF)
            {
                byte[] tByteTabData = ((FrameNX)tFrame).Data;
                // Any nonzero first data byte counts as an active input; further bytes are
                // ignored.
                tBoolState = tByteTabData[0] > 0;

                return true;
            }
            return false;
        }

        //┌──────────────────────────────────────────────────────────────────────┐
        //│ Scope                                                                │
        //└──────────────────────────────────────────────────────────────────────┘

        public void DeviceWaitForCard(int tIntTryCount)
        {
            // Polls Select until a card answers or the try budget runs out. tProgressMax holds one
            // step for the firmware check, one per try and one more. With tIntTryCount 3,
            // tProgressMax is 5 and the loop runs with tProgressCount at 1, 2, 3 and 4, so Select
            // is tried four times at 20, 40, 60 and 80 percent.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 2;

            // The result fields and card data are cleared before connecting, so a failed, aborted
            // or fruitless wait never leaves an earlier card in RFID or TransponderType.
            mBoolOperationSucceed = false;
            mStrMessage = "";

            mTransponderType = UWU4ConfigTransponder.TranspondersTypes.UNIQUE;
            mByteTabRFID = new byte[] { };

            // Records whether a connection was already open. The finally block disconnects only
            // when this stays false, so a connection the caller opened is left open.
            bool boolFlagConnected = false;

            // With a count of zero or less, tProgressMax stays 2 and tProgressCount is never
            // advanced inside the loop. The wait then polls without end and stops only when a card
            // is found or an exception escapes, which is the mode the background wait uses.
            if (tIntTryCount > 0)
            {
                tProgressMax += tIntTryCount;
            }

            try
            {
                // IsConnected and Connect are evaluated inside try, so a failure there still
                // reaches the catch and finally blocks with boolFlagConnected still false.
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    // Reported at 0 percent because tProgressCount is still 0 at this point.
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    // Two failures end the operation here: no firmware string at all, or a string
                    // ranked UNCOMPATIBLE. Both throw with the message from the check, which the
                    // catch then stores in mStrMessage. Any other rank continues and keeps that
                    // message.
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    // The compatibility message is kept even when the operation later succeeds, so
                    // mStrMessage can hold text after a successful call.
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.CARD_READ;
                    // Each pass reports progress, calls Select (which also powers the antenna) and
                    // pauses when no card answered. The loop condition is tested only after a full
                    // pass, so at least one Select is always made.
                    do
                    {
                        OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);
                        byte[] tByteTabRFID;

                        bool boolFlagCardRead = false;
                        tByteTabRFID = Select();
                        // A reply of three bytes or fewer counts as no card. Byte 1 becomes the
                        // transponder type, everything from byte 2 on becomes the identifier, and
                        // byte 0 is not used. A six-byte reply therefore gives a four-byte RFID.
                        if (tByteTabRFID != null && tByteTabRFID.Length > 3)
                        {
                            mTransponderType = (UWU4ConfigTransponder.TranspondersTypes)tByteTabRFID[1];
                            mByteTabRFID = new byte[tByteTabRFID.Length - 2];
                            Buffer.BlockCopy(tByteTabRFID, 2, mByteTabRFID, 0, mByteTabRFID.Length);

                            mBoolOperationSucceed = true;
                            // Setting tProgressCount to tProgressMax - 1 and tIntTryCount to 1
                            // lets the increment below bring tProgressCount to tProgressMax. That
                            // ends the loop after this pass, even in the endless mode started with
                            // a count of zero or less.
                            tProgressCount = tProgressMax - 1;
                            tIntTryCount = 1;
                            boolFlagCardRead = true;
                        }
                        if (!boolFlagCardRead)
                        {
                            // Waits 70 ms between unsuccessful polls so that Select frames are not
                            // sent back to back; no pause follows a successful read.
                            System.Threading.Thread.Sleep(70);
                        }

                        // Only a positive count advances the counter, which is what keeps the
                        // zero-or-negative mode looping until a card is read.
                        if (tIntTryCount > 0)
                        {
                            tProgressCount++;
                        }
                    }
                    while (tProgressCount < tProgressMax);

                    // Returning inside try still runs finally. It reports SUCCEED when a card was
                    // read and FAILED when the tries ran out without one; running out of tries
                    // throws nothing.
                    return;
                }
                // Reached only when Connect returns false; the exception then takes the same catch
                // path as device errors and is reported under NOP.
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                // Cancellation and thread abort are reported as ABORTED and are not rethrown by
                // this code. The runtime still raises a ThreadAbortException again at the end of
                // the catch, while an OperationCanceledException is swallowed and the method
                // returns with mBoolOperationSucceed false.
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    // Other failures report FAILED with the percentage reached so far. They add
                    // the exception text after any compatibility message already collected, with a
                    // space between, and then rethrow so synchronous callers see the original
                    // exception.
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    throw;
                }
            }
            finally
            {
                // Runs on every exit path, so listeners always get a last event at 100 percent
                // with step index 0. After a failure it follows the FAILED event from the catch,
                // and after an abort it reports FAILED because mBoolOperationSucceed is still
                // false.
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Thread entry point for background waiting. Passing -1 makes the poll run until a card is
        /// found. All exceptions are discarded, so the outcome is visible only through progress
        /// events, mBoolOperationSucceed, mStrMessage and the RFID and TransponderType properties.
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
        /// Starts a background wait unless mThread still holds a live thread. Every AsyncStart
        /// method in this class shares mThread, so while any background operation runs, a start
        /// request of any kind is ignored without notice.
        /// </summary>
        public void DeviceWaitForCardAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(DeviceWaitForCardAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigInterfaceWrite()
        {
            // Follows the same connect, firmware-check and cleanup sequence as DeviceWaitForCard,
            // with two progress steps: the check and a single frame. It writes the interface
            // section of mUWU4ConfigAll and does not read it back.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            // Declared outside try so the catch block can inspect the status of the last reply
            // after a failure.
            Frame tFrame = null;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.INTERFACE_CONFIG_WRITE;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    // The request is marked as not an answer, which is the opposite of what
                    // TurnAntennaPower demands from a reply.
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.SetInterfaceConfig;
                    // The payload is exactly the interface section's bytes, with no index prefix,
                    // unlike the port and user frames.
                    tFrameTx.Data = mUWU4ConfigAll.Interface.Bytes;

                    // Cleared before the send so that the checks and the catch block never see a
                    // reply left over from an earlier step.
                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    // No reply and a reply with any status other than 0xFF both fail the write. A
                    // refusing reply stays in tFrame so the catch can look at its status.
                    if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }
                    tProgressCount++;

                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    // Status 0x09 in the last reply adds a login hint to the message. The hint
                    // appears only when the device actually replied with that status, because
                    // tFrame still holds the rejected reply when the exception is thrown.
                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                // Step index 0 at 100 percent always ends the sequence, and Disconnect runs only
                // when this call opened the connection itself.
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Wrapper for the background thread. The swallowed exception's text is still in
        /// mStrMessage, because the synchronous method stores it before rethrowing.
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
        /// Starts ConfigInterfaceWrite on a new thread only when no earlier background operation is
        /// alive; a skipped request gives the caller no sign.
        /// </summary>
        public void ConfigInterfaceWriteAsyncStart()
        {
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigInterfaceWriteAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigInterfaceRead()
        {
            // Reads the interface settings into mUWU4ConfigAll.Interface. On failure that section
            // keeps its previous contents, because the assignment happens only after the reply
            // passes every check.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.INTERFACE_CONFIG_READ;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.GetInterfaceConfig;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    // A reply needs status 0xFF and more than one data byte, so a single-byte
                    // reply is rejected even with a good status and throws 'Unable to read
                    // interface configuration.'
                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                    {
                        mUWU4ConfigAll.Interface.Bytes = ((FrameNX)tFrame).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }

                    tProgressCount++;

                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    // The login hint works the same way as on the write path: status 0x09 in the
                    // rejected reply adds the extra sentence to mStrMessage.
                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                // Always 100 percent; only the success flag decides between SUCCEED and FAILED.
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        protected void ConfigInterfaceReadAsync()
        {
            try
            {
                // A failure here surfaces only through mStrMessage and the progress events, since
                // the exception stops at this wrapper.
                ConfigInterfaceRead();
            }
            catch
            {
            }
        }

        public void ConfigInterfaceReadAsyncStart()
        {
            // Ignored while any other background operation still runs on mThread.
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigInterfaceReadAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigReaderWrite()
        {
            // Sends the Autoreader section with SetAutoReaderConfig in one frame. Progress goes 0
            // percent at the connection step, 50 after the firmware check, and a final 100 from
            // finally.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.SetAutoReaderConfig;
                    // The whole Autoreader section goes out as one payload; its length is whatever
                    // the section's Bytes returns.
                    tFrameTx.Data = mUWU4ConfigAll.Autoreader.Bytes;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    // No reply and a refused reply produce the same message; only a refusal
                    // carrying status 0x09 adds the login hint.
                    if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }
                    tProgressCount++;


                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        protected void ConfigReaderWriteAsync()
        {
            try
            {
                // Exceptions end here, so background callers must read mBoolOperationSucceed
                // afterwards.
                ConfigReaderWrite();
            }
            catch
            {
            }
        }

        public void ConfigReaderWriteAsyncStart()
        {
            // Only one background operation at a time; this request is dropped if mThread is still
            // alive.
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigReaderWriteAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigReaderRead()
        {
            // Fetches the autoreader settings and stores the reply data as the Autoreader
            // section's bytes.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.GetAutoReaderConfig;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    // Reply data is stored as returned once it has more than one byte; any further
                    // checks on its contents are left to the Bytes setter of the section.
                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                    {
                        mUWU4ConfigAll.Autoreader.Bytes = ((FrameNX)tFrame).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }

                    tProgressCount++;

                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        protected void ConfigReaderReadAsync()
        {
            try
            {
                // Discards the exception from ConfigReaderRead; its text is already in
                // mStrMessage.
                ConfigReaderRead();
            }
            catch
            {
            }
        }

        public void ConfigReaderReadAsyncStart()
        {
            // Shares mThread with every other background operation, so this start is skipped while
            // any of them runs.
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigReaderReadAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigAlarmWrite()
        {
            // Writes the Alarm section in one SetAlarmConfig frame. A refusal is not retried, and
            // nothing is read back to confirm the stored values.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.ALARM_CONFIG_WRITE;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.SetAlarmConfig;
                    // The payload is exactly the Alarm section's bytes, with no prefix.
                    tFrameTx.Data = mUWU4ConfigAll.Alarm.Bytes;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    // Anything other than status 0xFF, including no reply at all, ends the
                    // operation with the alarm message.
                    if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                    {
                        throw new Exception("Unable to update alarm settings.");
                    }
                    tProgressCount++;


                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        protected void ConfigAlarmWriteAsync()
        {
            try
            {
                // Background wrapper; its outcome is read through mBoolOperationSucceed and
                // mStrMessage.
                ConfigAlarmWrite();
            }
            catch
            {
            }
        }

        public void ConfigAlarmWriteAsyncStart()
        {
            // No new thread is started while an earlier background operation is still alive.
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigAlarmWriteAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigAlarmRead()
        {
            // Reads the alarm settings from the device into the Alarm section of mUWU4ConfigAll.
            // The section is replaced only after a reply passes all checks.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.ALARM_CONFIG_READ;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.GetAlarmConfig;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    // Requires status 0xFF and at least two data bytes before the section is
                    // replaced.
                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                    {
                        mUWU4ConfigAll.Alarm.Bytes = ((FrameNX)tFrame).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read alarm settings.");
                    }

                    tProgressCount++;

                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        protected void ConfigAlarmReadAsync()
        {
            try
            {
                // Exceptions from the read are discarded here, as with the other background
                // wrappers.
                ConfigAlarmRead();
            }
            catch
            {
            }
        }

        public void ConfigAlarmReadAsyncStart()
        {
            // Skipped without notice while mThread still runs another operation.
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigAlarmReadAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigPortsWrite()
        {
            // Writes every entry of mUWU4ConfigAll.Port with one SetIOConfig frame per port. The
            // whole loop counts as a single progress step, so the percentage stays at 50 until it
            // ends.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            // Set from the firmware string after the compatibility check and limits which port
            // indices are sent.
            bool boolFlagIsRelayDevice = false;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    // Case-insensitive prefix test: firmware reported as 'uw-u4r-v7.2' or
                    // 'UW-U4R-v7.1' sets boolFlagIsRelayDevice, while 'UW-U4G-v7.2' leaves it
                    // false.
                    if (tStrFirmwareVersion.ToUpper().StartsWith("UW-U4R"))
                    {
                        boolFlagIsRelayDevice = true;
                    }

                    tProgressIndex = (int)OperationsTypes.PORT_CONFIG_WRITE;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    for (int i = 0; i < mUWU4ConfigAll.Port.Length; i++)
                    {
                        tFrameTx = new FrameNX();
                        tFrameTx.Address = mByteDeviceAddress;
                        tFrameTx.IsAnswer = false;
                        tFrameTx.Command = (byte)CommandsCodes.SetIOConfig;
                        // Each payload is the port index byte followed by that port's bytes. For
                        // index 3 with a four-byte port configuration the frame carries five bytes
                        // and starts with 3.
                        byte[] tByteTabDataSource = mUWU4ConfigAll.Port[i].Bytes;
                        byte[] tByteTabDataDestiny = new byte[tByteTabDataSource.Length + 1];
                        tByteTabDataDestiny[0] = (byte)i;
                        Buffer.BlockCopy(tByteTabDataSource, 0, tByteTabDataDestiny, 1, tByteTabDataSource.Length);
                        tFrameTx.Data = tByteTabDataDestiny;

                        tFrame = null;
                        // With the flag set only indices 0 to 7 are sent, and higher ports are
                        // skipped without error, so their local settings never reach the device.
                        // Without the flag every port is sent.
                        if (!boolFlagIsRelayDevice || i <= 7)
                        {
                            FrameSend(tFrameTx, out tFrame);

                            if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                            {
                                throw new Exception("Unable to update port settings.");
                            }
                        }
                    }
                    // Reached only after all ports were accepted; a refusal part-way leaves
                    // earlier ports already written on the device.
                    tProgressCount++;

                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        protected void ConfigPortsWriteAsync()
        {
            try
            {
                // Swallows failures of the port write; read mStrMessage for the reason.
                ConfigPortsWrite();
            }
            catch
            {
            }
        }

        public void ConfigPortsWriteAsyncStart()
        {
            // Starts the port write in the background only when mThread is free.
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigPortsWriteAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigPortsRead()
        {
            // Reads each port's settings by index into mUWU4ConfigAll.Port. A failure part-way
            // leaves earlier ports updated and later ones unchanged.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            bool boolFlagIsRelayDevice = false;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    // Same firmware prefix test as the port write, so reads and writes cover the
                    // same indices.
                    if (tStrFirmwareVersion.ToUpper().StartsWith("UW-U4R"))
                    {
                        boolFlagIsRelayDevice = true;
                    }

                    tProgressIndex = (int)OperationsTypes.PORT_CONFIG_READ;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);


                    for (int i = 0; i < mUWU4ConfigAll.Port.Length; i++)
                    {
                        tFrameTx = new FrameNX();
                        tFrameTx.Address = mByteDeviceAddress;
                        tFrameTx.IsAnswer = false;
                        tFrameTx.Command = (byte)CommandsCodes.GetIOConfig;
                        // The request carries only the port index, one byte wide.
                        tFrameTx.Data = new byte[] { (byte)i };

                        tFrame = null;
                        // The index limit of the write applies here too; Port entries that are
                        // skipped keep whatever they held before.
                        if (!boolFlagIsRelayDevice || i <= 7)
                        {
                            FrameSend(tFrameTx, out tFrame);

                            if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                            {
                                // The reply data replaces the entry at the same index that was
                                // requested.
                                mUWU4ConfigAll.Port[i].Bytes = ((FrameNX)tFrame).Data;
                            }
                            else
                            {
                                throw new Exception("Unable to read port settings.");
                            }
                        }
                    }
                    tProgressCount++;

                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        protected void ConfigPortsReadAsync()
        {
            try
            {
                // Exceptions from the port read go no further than this wrapper.
                ConfigPortsRead();
            }
            catch
            {
            }
        }

        public void ConfigPortsReadAsyncStart()
        {
            // Dropped while another background operation is alive on mThread.
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigPortsReadAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigUsersWrite()
        {
            // Writes every user record with CardMemoryWrite, one frame and one progress step each.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            // 1001 is the firmware-check step plus 1000 records, and the percentage uses this
            // fixed figure whatever the length of User. When tProgressCount is 500, 50000 / 1001
            // gives 49 percent by integer division.
            int tProgressMax = 1000 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    // The step index is set once; the progress event itself is raised inside the
                    // loop before each record is sent.
                    tProgressIndex = (int)OperationsTypes.USERS_CONFIG_WRITE;

                    for (int i = 0; i < mUWU4ConfigAll.User.Length; i++)
                    {
                        OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                        tFrameTx = new FrameNX();
                        tFrameTx.Address = mByteDeviceAddress;
                        tFrameTx.IsAnswer = false;
                        tFrameTx.Command = (byte)CommandsCodes.CardMemoryWrite;
                        byte[] tByteTabDataSource = mUWU4ConfigAll.User[i].Bytes;
                        // The payload starts with a two-byte record index, low byte first, then
                        // the record's bytes. Index 300 gives 0x2C then 0x01, and only the low 16
                        // bits of the index are sent.
                        byte[] tByteTabDataDestiny = new byte[tByteTabDataSource.Length + 2];
                        tByteTabDataDestiny[0] = (byte)(i & 0xFF);
                        tByteTabDataDestiny[1] = (byte)((i >> 8) & 0xFF);
                        Buffer.BlockCopy(tByteTabDataSource, 0, tByteTabDataDestiny, 2, tByteTabDataSource.Length);
                        tFrameTx.Data = tByteTabDataDestiny;

                        tFrame = null;
                        FrameSend(tFrameTx, out tFrame);

                        if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                        {
                            throw new Exception("Unable to update card memory settings.");
                        }
                        // Counted only after the device accepted the record, so the failure
                        // percentage shows how many records went through.
                        tProgressCount++;
                    }

                    // No progress event follows the last record; the final 100 percent comes from
                    // finally.
                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        protected void ConfigUsersWriteAsync()
        {
            try
            {
                // Background wrapper for the long user write; errors end up only in mStrMessage
                // and the progress events.
                ConfigUsersWrite();
            }
            catch
            {
            }
        }

        public void ConfigUsersWriteAsyncStart()
        {
            // Ignored while any background operation is running, which matters here because
            // writing every record takes many exchanges.
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigUsersWriteAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public void ConfigUsersRead()
        {
            // Reads every user record into mUWU4ConfigAll.User, using the same two-byte index
            // format as the write.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 1000 + 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.PORT_CONFIG_READ;

                    for (int i = 0; i < mUWU4ConfigAll.User.Length; i++)
                    {
                        OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                        tFrameTx = new FrameNX();
                        tFrameTx.Address = mByteDeviceAddress;
                        tFrameTx.IsAnswer = false;
                        tFrameTx.Command = (byte)CommandsCodes.CardMemoryRead;
                        // Low byte first, as in ConfigUsersWrite, so a record that is read and
                        // written back goes to the same index.
                        tFrameTx.Data = new byte[] { (byte)(i & 0xFF), (byte)((i >> 8) & 0xFF) };

                        tFrame = null;
                        FrameSend(tFrameTx, out tFrame);

                        // The record is replaced only after a reply with status 0xFF and more than
                        // one data byte; the first bad reply stops the loop.
                        if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                        {
                            mUWU4ConfigAll.User[i].Bytes = ((FrameNX)tFrame).Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read card memory settings.");
                        }
                        tProgressCount++;
                    }

                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }

        protected void ConfigUsersReadAsync()
        {
            try
            {
                // Exceptions from the user read stop at this wrapper.
                ConfigUsersRead();
            }
            catch
            {
            }
        }

        public void ConfigUsersReadAsyncStart()
        {
            // Runs the user read in the background only when mThread is idle.
            if (mThread == null || !mThread.IsAlive)
            {
                System.Threading.ThreadStart mThreadStarter = new System.Threading.ThreadStart(ConfigUsersReadAsync);
                mThread = new System.Threading.Thread(mThreadStarter);
                mThread.Start();
            }
        }

        public override void ConfigAllWrite()
        {
            // Writes all sections over one connection in this order: autoreader, alarm, ports,
            // user records, interface. The firmware check runs once, and any refusal stops the
            // sequence with earlier sections already written on the device.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            // 1005 counts the firmware check, autoreader, alarm, the whole port loop, the
            // interface frame and 1000 user records, one step each.
            int tProgressMax = 1005;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            bool boolFlagIsRelayDevice = false;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    // Decides whether the port loop below stops after index 7, just as in
                    // ConfigPortsWrite.
                    if (tStrFirmwareVersion.ToUpper().StartsWith("UW-U4R"))
                    {
                        boolFlagIsRelayDevice = true;
                    }

                    // From here each section raises its own PROGRESS event before it is sent, and
                    // the index names the section being written.
                    tProgressIndex = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.SetAutoReaderConfig;
                    tFrameTx.Data = mUWU4ConfigAll.Autoreader.Bytes;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }
                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.ALARM_CONFIG_WRITE;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.SetAlarmConfig;
                    tFrameTx.Data = mUWU4ConfigAll.Alarm.Bytes;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                    {
                        throw new Exception("Unable to update alarm settings.");
                    }
                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.PORT_CONFIG_WRITE;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    // Port frames use the same index-prefixed payload and index limit as
                    // ConfigPortsWrite, and all ports together advance progress by one step.
                    for (int i = 0; i < mUWU4ConfigAll.Port.Length; i++)
                    {
                        tFrameTx = new FrameNX();
                        tFrameTx.Address = mByteDeviceAddress;
                        tFrameTx.IsAnswer = false;
                        tFrameTx.Command = (byte)CommandsCodes.SetIOConfig;
                        byte[] tByteTabDataSource = mUWU4ConfigAll.Port[i].Bytes;
                        byte[] tByteTabDataDestiny = new byte[tByteTabDataSource.Length + 1];
                        tByteTabDataDestiny[0] = (byte)i;
                        Buffer.BlockCopy(tByteTabDataSource, 0, tByteTabDataDestiny, 1, tByteTabDataSource.Length);
                        tFrameTx.Data = tByteTabDataDestiny;

                        tFrame = null;
                        if (!boolFlagIsRelayDevice || i <= 7)
                        {
                            FrameSend(tFrameTx, out tFrame);

                            if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                            {
                                throw new Exception("Unable to update port settings.");
                            }
                        }
                    }
                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.USERS_CONFIG_WRITE;

                    // User records are sent with the same two-byte little-endian index as in
                    // ConfigUsersWrite, each counted as one step.
                    for (int i = 0; i < mUWU4ConfigAll.User.Length; i++)
                    {
                        OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                        tFrameTx = new FrameNX();
                        tFrameTx.Address = mByteDeviceAddress;
                        tFrameTx.IsAnswer = false;
                        tFrameTx.Command = (byte)CommandsCodes.CardMemoryWrite;
                        byte[] tByteTabDataSource = mUWU4ConfigAll.User[i].Bytes;
                        byte[] tByteTabDataDestiny = new byte[tByteTabDataSource.Length + 2];
                        tByteTabDataDestiny[0] = (byte)(i & 0xFF);
                        tByteTabDataDestiny[1] = (byte)((i >> 8) & 0xFF);
                        Buffer.BlockCopy(tByteTabDataSource, 0, tByteTabDataDestiny, 2, tByteTabDataSource.Length);
                        tFrameTx.Data = tByteTabDataDestiny;

                        tFrame = null;
                        FrameSend(tFrameTx, out tFrame);

                        if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                        {
                            throw new Exception("Unable to update card memory settings.");
                        }
                        tProgressCount++;
                    }

                    // The interface section is the last frame of the sequence.
                    tProgressIndex = (int)OperationsTypes.INTERFACE_CONFIG_WRITE;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.SetInterfaceConfig;
                    tFrameTx.Data = mUWU4ConfigAll.Interface.Bytes;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    if (tFrame == null || ((FrameNX)tFrame).Status != (byte)0xFF)
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }
                    tProgressCount++;
                
                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                // BeginCriticalRegion and EndCriticalRegion tell the runtime host that an abort or
                // unhandled exception inside this block could affect other work, so a host may
                // treat such a failure more broadly than a single thread. Only this operation
                // wraps its final event and disconnect this way.
                System.Threading.Thread.BeginCriticalRegion();
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
                System.Threading.Thread.EndCriticalRegion();
            }
        }

        public override void ConfigAllRead()
        {
            // Reads the sections in this order: interface, autoreader, alarm, ports, user records,
            // all into mUWU4ConfigAll over one connection. A failure stops the sequence with
            // earlier sections already replaced locally and later ones untouched.
            int tProgressIndex = (int)OperationsTypes.NOP;
            int tProgressCount = 0;
            int tProgressMax = 1005;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolFlagConnected = false;

            FrameNX tFrameTx;

            Frame tFrame = null;

            bool boolFlagIsRelayDevice = false;

            try
            {
                boolFlagConnected = IsConnected;
                if (boolFlagConnected || Connect())
                {
                    tProgressIndex = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    string tStrMessage;
                    string tStrFirmwareVersion;
                    CompatibilityRanks tCompatibilityRank = FirmwareVersionCompatibleCheck(out tStrFirmwareVersion, out tStrMessage);
                    if (tStrFirmwareVersion == null)
                    {
                        throw new Exception(tStrMessage);
                    }
                    if (tCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(tStrMessage);
                    }
                    mStrMessage += tStrMessage;

                    tProgressCount++;

                    // Prefix test as in ConfigAllWrite; it limits the port reads below to indices
                    // 0 to 7 when set.
                    if (tStrFirmwareVersion.ToUpper().StartsWith("UW-U4R"))
                    {
                        boolFlagIsRelayDevice = true;
                    }

                    tProgressIndex = (int)OperationsTypes.INTERFACE_CONFIG_READ;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.GetInterfaceConfig;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    // Each single-frame section is replaced only after status 0xFF and more than
                    // one data byte; otherwise the operation throws with that section's message.
                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                    {
                        mUWU4ConfigAll.Interface.Bytes = ((FrameNX)tFrame).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.GetAutoReaderConfig;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                    {
                        mUWU4ConfigAll.Autoreader.Bytes = ((FrameNX)tFrame).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.ALARM_CONFIG_READ;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                    tFrameTx = new FrameNX();
                    tFrameTx.Address = mByteDeviceAddress;
                    tFrameTx.IsAnswer = false;
                    tFrameTx.Command = (byte)CommandsCodes.GetAlarmConfig;

                    tFrame = null;
                    FrameSend(tFrameTx, out tFrame);

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                    {
                        mUWU4ConfigAll.Alarm.Bytes = ((FrameNX)tFrame).Data;
                    }
                    else
                    {
                        throw new Exception("Unable to read alarm settings.");
                    }

                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.PORT_CONFIG_READ;
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);


                    // Ports are requested by one-byte index, and skipped indices keep their local
                    // entries.
                    for (int i = 0; i < mUWU4ConfigAll.Port.Length; i++)
                    {
                        tFrameTx = new FrameNX();
                        tFrameTx.Address = mByteDeviceAddress;
                        tFrameTx.IsAnswer = false;
                        tFrameTx.Command = (byte)CommandsCodes.GetIOConfig;
                        tFrameTx.Data = new byte[] { (byte)i };

                        tFrame = null;
                        if (!boolFlagIsRelayDevice || i <= 7)
                        {
                            FrameSend(tFrameTx, out tFrame);

                            if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                            {
                                mUWU4ConfigAll.Port[i].Bytes = ((FrameNX)tFrame).Data;
                            }
                            else
                            {
                                throw new Exception("Unable to read port settings.");
                            }
                        }
                    }
                    tProgressCount++;

                    tProgressIndex = (int)OperationsTypes.PORT_CONFIG_READ;

                    for (int i = 0; i < mUWU4ConfigAll.User.Length; i++)
                    {
                        OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.PROGRESS, (tProgressCount * 100) / tProgressMax);

                        tFrameTx = new FrameNX();
                        tFrameTx.Address = mByteDeviceAddress;
                        tFrameTx.IsAnswer = false;
                        tFrameTx.Command = (byte)CommandsCodes.CardMemoryRead;
                        // Records are requested by a two-byte index, low byte first, matching the
                        // write path.
                        tFrameTx.Data = new byte[] { (byte)(i & 0xFF), (byte)((i >> 8) & 0xFF) };

                        tFrame = null;
                        FrameSend(tFrameTx, out tFrame);

                        if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0xFF && ((FrameNX)tFrame).DataLength > 1)
                        {
                            mUWU4ConfigAll.User[i].Bytes = ((FrameNX)tFrame).Data;
                        }
                        else
                        {
                            throw new Exception("Unable to read card memory settings.");
                        }
                        tProgressCount++;
                    }

                    // Set only after every section has been read, so a partial read always ends
                    // with SUCCEED absent and FAILED reported by finally.
                    mBoolOperationSucceed = true;
                    return;
                }
                throw new Exception("Unable to open connection with a device.");
            }
            catch (Exception tException)
            {
                if (tException is OperationCanceledException || tException is System.Threading.ThreadAbortException)
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.ABORTED, (tProgressCount * 100) / tProgressMax);
                }
                else
                {
                    OnProgressStatusChanged(tProgressIndex, Device.OperationsStatus.FAILED, (tProgressCount * 100) / tProgressMax);

                    if (String.IsNullOrEmpty(mStrMessage))
                    {
                        mStrMessage = tException.Message;
                    }
                    else
                    {
                        mStrMessage = mStrMessage + " " + tException.Message;
                    }

                    if (tFrame != null && ((FrameNX)tFrame).Status == (byte)0x09)
                    {
                        mStrMessage += " User need to be logged in.";
                    }

                    throw;
                }
            }
            finally
            {
                // Last event at 100 percent, then Disconnect only if this call opened the
                // connection.
                OnProgressStatusChanged(0, mBoolOperationSucceed ? Device.OperationsStatus.SUCCEED : Device.OperationsStatus.FAILED, 100);
                if (!boolFlagConnected)
                {
                    Disconnect();
                }
            }
        }
    }
}
