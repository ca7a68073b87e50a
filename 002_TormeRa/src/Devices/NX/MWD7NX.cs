/*
 * Carries out MW-D7 reader operations by sending FrameNX requests through FrameSend and copying
 * the answers into the shared mMWD7ConfigAll, mTransponderType and mByteTabRFID. The card wait and
 * every Config… method follow one sequence: reuse or open the connection, run the firmware
 * compatibility check, send their frames step by step while raising OnProgressStatusChanged,
 * record the outcome in mBoolOperationSucceed and mStrMessage, and disconnect only if they
 * connected. Each …Async wrapper discards exceptions so it can run on mThread, and the …AsyncStart
 * methods launch a wrapper only when mThread is not alive. Select, SourceWrite and SourceRead send
 * one frame over whatever connection exists.
 */
using System;
using System.Linq;
using System.Threading;
using System.Data;
using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;

namespace TormeRa.Devices.NX
{
    public partial class MWD7 : DeviceNX
    {
    #region Fields

        // Device configuration - Transponder settings
        protected MWD7ConfigAll mMWD7ConfigAll;

        // Device tag type
        protected MWD7ConfigTransponder.TranspondersTypes mTransponderType = MWD7ConfigTransponder.TranspondersTypes.UNIQUE;
        // Device tag UID
        protected byte[] mByteTabRFID = new byte[] { };

    #endregion Fields


    #region Constructors

        /// <summary>
        /// Passes the interface settings to DeviceNX, then sets the firmware identifiers for this
        /// reader type and creates the configuration object that every Config… method reads from or
        /// writes into.
        /// </summary>
        public MWD7(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
            : base(tCommunicationInterfaceConfig)
        {
            mStrFirmwareVersionCompatibleConditional = "MW-D7";
            // The array size in new string[1] must match its initializer, so accepting a further
            // full version string means growing both together.
            mStrTabFirmwareVersionCompatible = new string[1] { "MW-D7x-v0.22" };
            // Created here so DeviceConfig and the Config… methods find a non-null object before
            // any read has run; the DeviceConfig setter can replace it later.
            mMWD7ConfigAll = new MWD7ConfigAll();
        }//MWD7

    #endregion Constructors


    #region Properties

        /// <summary>
        /// Fixed for this class, so code working through the base type can tell it is handling an
        /// MW_D7 reader.
        /// </summary>
        public override Devices.Device.DevicesTypes DeviceType
        {
            get
            {
                return Device.DevicesTypes.MW_D7;
            }
        }//DeviceType

        /// <summary>
        /// The getter hands out the live MWD7ConfigAll, not a copy, so changes a caller makes to it
        /// are exactly what the next write sends and what the next read overwrites.
        /// </summary>
        public override object DeviceConfig
        {
            get
            {
                return mMWD7ConfigAll as object;
            }
            set
            {
                MWD7ConfigAll tMWD7ConfigAll = value as MWD7ConfigAll;
                // A null value or an object of any other type is ignored without error, and the
                // current configuration stays in place.
                if (tMWD7ConfigAll != null)
                {
                    mMWD7ConfigAll = tMWD7ConfigAll;
                }
            }
        }//DeviceConfig

        /// <summary>
        /// Holds the type byte of the last card found by DeviceWaitForCard; each call resets it to
        /// UNIQUE first, so it reads UNIQUE after a call that found no card.
        /// </summary>
        public MWD7ConfigTransponder.TranspondersTypes TransponderType { get { return mTransponderType; } }
        /// <summary>
        /// Returns a fresh copy so callers cannot alter the stored UID; before any card has been
        /// read, or after a call that found none, the copy is an empty array.
        /// </summary>
        public byte[] RFID
        {
            get
            {
                byte[] tByteTabRFID = new byte[mByteTabRFID.Length];
                for (int index = 0; index < mByteTabRFID.Length; index++)
                {
                    tByteTabRFID[index] = mByteTabRFID[index];
                }//for (int index = 0; index < mByteTabRFID.Length; index++)
                return tByteTabRFID;
            }//get
        }//RFID

    #endregion Properties


    #region Communication methods

        /// <summary>
        /// Sends one Select request, without opening a connection or checking firmware, and returns
        /// the answer payload when the status is OK and at least one data byte came back; every
        /// other outcome gives null. DeviceWaitForCard calls it repeatedly and parses the payload.
        /// </summary>
        public byte[] Select()
        {
            Frame answerFrame = null;

            FrameNX questionFrameNX = new FrameNX();
            questionFrameNX.Address = this.mByteDeviceAddress;
            questionFrameNX.Command = (byte)CommandsCodes.Select;

            this.FrameSend(questionFrameNX, out answerFrame);
            if ((answerFrame != null) &&
                (((FrameNX)answerFrame).Status == (byte)StatusesCodes.OK) &&
                (answerFrame.DataLength > 0))
            {
                return answerFrame.Data;
            }//if(this.FrameSend(questionFrameNX, out answerFrame) && ...

            // Null covers a missing answer, a non-OK status and an empty payload alike, so callers
            // cannot tell these cases apart.
            return null;
        }//Select

        public bool RTCSet(DateTime tDateTime)
        {
            bool result = false;

            return result;
        }//RTCSet

        public bool ServiceModeSet(TimeSpan tTimeSpan)
        {
            bool result = false;

            return result;
        }//ServiceModeSet

        public bool ServiceModeSet()
        {
            return this.ServiceModeSet(TimeSpan.FromSeconds(0));
        }//ServiceModeSet

        public bool ServiceModeReset()
        {
            bool result = false;

            return result;
        }//ServiceModeReset

        /// <summary>
        /// Switches one output source on or off, optionally for a time, with a single
        /// WriteSourceRSx frame; like Select it opens no connection and runs no firmware check, and
        /// it returns true only when the answer status is OK.
        /// </summary>
        public bool SourceWrite(MWD7ConfigPort.OutputsSources tOutputSource, bool tBoolState, byte tByteTime)
        {
            Frame answerFrame = null;
            FrameNX questionFrameNX = new FrameNX();
            questionFrameNX.Address = this.mByteDeviceAddress;
            questionFrameNX.Command = (byte)CommandsCodes.WriteSourceRSx;

            byte[] byteTabData = new byte[2];
            // The third byte is sent only when tByteTime is above zero: state true with time 10
            // gives the payload [source, 1, 10], while time 0 gives just [source, 1].
            if (tByteTime > 0) byteTabData = new byte[3];
            byteTabData[0] = (byte)tOutputSource;
            byteTabData[1] = (byte)(tBoolState ? 1 : 0);
            if (tByteTime > 0) byteTabData[2] = tByteTime;
            questionFrameNX.Data = byteTabData;

            // The answer payload is not inspected; the status byte alone decides the result.
            this.FrameSend(questionFrameNX, out answerFrame);
            if ((answerFrame != null) && 
                (((FrameNX)answerFrame).Status == (byte)StatusesCodes.OK))
            {
                return true;
            }//if ((answerFrame != null) && ...

            return false;
        }//SourceWrite

        /// <summary>
        /// Reads the state of one output source with a single ReadSource frame whose payload is
        /// only the source code, over the current connection.
        /// </summary>
        public bool SourceRead(MWD7ConfigPort.OutputsSources tOutputSource, out bool tBoolState)
        {
            // Set before anything else so the out value is false whenever the method returns
            // false.
            tBoolState = false;
            Frame answerFrame = null;
            FrameNX questionFrameNX = new FrameNX();
            questionFrameNX.Address = this.mByteDeviceAddress;
            questionFrameNX.Command = (byte)CommandsCodes.ReadSource;

            byte[] byteTabData = new byte[1];
            byteTabData[0] = (byte)tOutputSource;
            questionFrameNX.Data = byteTabData;

            this.FrameSend(questionFrameNX, out answerFrame);
            if ((answerFrame != null) &&
                (((FrameNX)answerFrame).Status == (byte)StatusesCodes.OK))
            {
                byteTabData = ((FrameNX)answerFrame).Data;
                // Any nonzero first answer byte counts as on; only 0 counts as off.
                tBoolState = byteTabData[0] > 0 ? true : false;
                return true;
            }//if ((answerFrame != null) && ...

            return false;
        }//SourceRead

        /// <summary>
        /// Polls the reader with Select until a card answers or the try budget runs out, storing
        /// the card's type and UID in mTransponderType and mByteTabRFID. A positive count N gives
        /// N+1 Select attempts; zero or a negative count never advances progress and keeps polling
        /// until a card is found or the thread is stopped. Running out of tries is not an error:
        /// the method returns normally with mBoolOperationSucceed still false, and the final event
        /// reports FAILED.
        /// </summary>
        public void DeviceWaitForCard(int tIntTryCount)
        {
            // Tracks the step in progress so the catch block can report which step was aborted or
            // failed.
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            int progressModulo = 2;

            // Results of any earlier call are cleared first, so a failed or cancelled call never
            // leaves an old UID, type or success flag behind.
            mBoolOperationSucceed = false;
            mStrMessage = "";
            mTransponderType = MWD7ConfigTransponder.TranspondersTypes.UNIQUE;
            mByteTabRFID = new byte[] { };

            bool boolConnected = false;

            // Progress scale is one step for the connection and firmware check plus one per try.
            // With tIntTryCount 3, progressModulo is 5 and events move through 0, 20, 40, 60 and
            // 80 percent as attempts fail.
            if (tIntTryCount > 0)
            {
                progressModulo += tIntTryCount;
            }//if (tIntTryCount > 0)
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                // Connect is called only when no connection is open yet; boolConnected records
                // which case applied so the finally block closes only a connection this call
                // opened.
                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    // Both outputs matter: a null message or an UNCOMPATIBLE rank ends the
                    // operation, and in both cases the version string becomes the exception text
                    // that ends up in mStrMessage.
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    // On success the version string starts mStrMessage, and any later error text
                    // is appended after it with a space.
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    // From here on a failure is reported under CARD_READ instead of CONN_CHECK.
                    operation = (byte)(OperationsTypes.CARD_READ);
                    
                    do
                    {
                        // Reported at the top of each attempt, so the percentage shown is the one
                        // reached before that attempt runs.
                        OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                        bool boolSelect = false;
                        // Select returns null for a missing, non-OK or empty answer, which the
                        // length test below treats the same as no card present.
                        byte[] byteTabData = this.Select();
                        // More than three bytes are required: byte 1 is the transponder type and
                        // everything from index 2 is the UID, so a UID has at least two bytes.
                        // Byte 0 is not read here.
                        if ((byteTabData != null) && (byteTabData.Length > 3))
                        {
                            // Store transponder type
                            mTransponderType = (MWD7ConfigTransponder.TranspondersTypes)byteTabData[1];
                            // The UID is the payload minus its first two bytes; a 7-byte answer
                            // gives a 5-byte UID copied from indexes 2 to 6.
                            mByteTabRFID = new byte[byteTabData.Length - 2];
                            System.Buffer.BlockCopy(byteTabData, 2, mByteTabRFID, 0, mByteTabRFID.Length);
                            mBoolOperationSucceed = true;

                            // Forces the loop to end: progressNew becomes progressModulo - 1 and
                            // tIntTryCount becomes 1, so the increment below runs and reaches
                            // progressModulo even in endless-poll mode.
                            progressNew = progressModulo - 1;
                            tIntTryCount = 1;
                            boolSelect = true;
                        }//if ((byteTabData != null) && (byteTabData.Length > 3))
                        if (!boolSelect)
                        {
                            // Waits 70 ms after a failed Select before trying again; no wait
                            // follows a successful one because the loop then ends.
                            Thread.Sleep(70);
                        }//if (!boolSelect)
                        // Only a positive count moves progress; with zero or a negative count
                        // progressNew stays at 1, so the while condition holds until a found card
                        // sets up the exit.
                        if (tIntTryCount > 0) progressNew++; // Else progress always at 0
                    } while (progressNew < progressModulo);
                }//if (this.Connect())
                else
                {
                    // Reached when no connection existed and Connect returned false; the catch
                    // block below records this text and rethrows.
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                // A cancelled or aborted run is reported as ABORTED and mStrMessage is left
                // unchanged. OperationCanceledException is swallowed here, so the method returns
                // normally; ThreadAbortException is raised again by the runtime at the end of the
                // catch block.
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    // Any other exception is reported as FAILED at the percentage reached, its
                    // text is added to mStrMessage, and the same exception then propagates to the
                    // caller.
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                // Before this the finally block sends a closing event with operation 0 at 100
                // percent, SUCCEED or FAILED by the flag, so an aborted run also ends with a
                // FAILED event; the disconnect happens only when this call opened the connection.
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//DeviceWaitForCard

        /// <summary>
        /// Thread entry for the background card wait: -1 selects endless polling, and every
        /// exception is discarded, so results reach callers only through progress events,
        /// mBoolOperationSucceed, mStrMessage, TransponderType and RFID.
        /// </summary>
        protected void DeviceWaitForCardAsync()
        {
            try
            {
                this.DeviceWaitForCard(-1);
            }
            catch
            {
            }
        }//DeviceWaitForCardAsync

        /// <summary>
        /// Starts the background card wait unless mThread is still running an earlier operation, in
        /// which case the call returns without starting anything and without signalling it.
        /// </summary>
        public void DeviceWaitForCardAsyncStart()
        {
            // mThread is shared by every …AsyncStart method in this class, so a running card wait
            // also keeps a config read or write from being started, and the reverse.
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(this.DeviceWaitForCardAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }//if ((mThread == null) || (!mThread.IsAlive))
        }//DeviceWaitForCardAsyncStart


        /// <summary>
        /// Sends the interface block of mMWD7ConfigAll to the reader with one SetInterfaceConfig
        /// frame after the connection and firmware check. On failure the exception is recorded and
        /// rethrown, and the status of the last answer decides whether a login hint is added to
        /// mStrMessage.
        /// </summary>
        public void ConfigInterfaceWrite()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            // Two progress steps, connection check and write, so events report 0 and 50 percent
            // before the final 100.
            int progressModulo = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                // Same connection rule as DeviceWaitForCard: an open connection is reused and kept
                // open afterwards.
                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    // Changing operation before the send means a failure of the frame below is
                    // reported as INTERFACE_CONFIG_WRITE, not as CONN_CHECK.
                    operation = (byte)(OperationsTypes.INTERFACE_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);
                    
                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.SetInterfaceConfig;
                    // The payload is whatever Interface.Bytes yields from the current settings, so
                    // edit the object from DeviceConfig or assign a new one before calling.
                    frameQuestionMWD7.Data = mMWD7ConfigAll.Interface.Bytes;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    // A missing answer or any status other than OK fails the step; the answer is
                    // kept in frameAnswerMWD7 so the catch block can inspect its status.
                    if ((frameAnswerMWD7 == null) || 
                        (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }//if ((frameAnswerMWD7 == null) || ...
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    // If the last answer carried EnLOCKED, a hint that a login is required is
                    // appended. Only the most recent answer is checked, because frameAnswerMWD7 is
                    // reset to null before each send; a failure before any send leaves it null and
                    // adds no hint.
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                // An already open connection stays open for the caller.
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//ConfigInterfaceWrite

        /// <summary>
        /// Background form of ConfigInterfaceWrite; exceptions are dropped, so the outcome has to
        /// be read from mBoolOperationSucceed, mStrMessage and the progress events.
        /// </summary>
        protected void ConfigInterfaceWriteAsync()
        {
            try
            {
                this.ConfigInterfaceWrite();
            }
            catch
            {
            }
        }//ConfigInterfaceWriteAsync

        /// <summary>
        /// Does nothing while mThread is alive, whichever operation that thread is running.
        /// </summary>
        public void ConfigInterfaceWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(this.ConfigInterfaceWriteAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }//if ((mThread == null) || (!mThread.IsAlive))
        }//ConfigInterfaceWriteAsyncStart

        /// <summary>
        /// Asks the reader for its full interface configuration and replaces
        /// mMWD7ConfigAll.Interface with the answer bytes; progress and error handling match
        /// ConfigInterfaceWrite.
        /// </summary>
        public void ConfigInterfaceRead()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            int progressModulo = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    operation = (byte)(OperationsTypes.INTERFACE_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.GetInterfaceConfig;
                    // A single type byte requests GET_ALL rather than one part of the interface
                    // block.
                    byte[] tByteTab = new byte[1] { (byte)MWD7ConfigInterface.GetTypes.GET_ALL };
                    frameQuestionMWD7.Data = tByteTab;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    // An answer is accepted only with OK status and at least two data bytes; a
                    // one-byte or empty payload counts as a failed read.
                    if ((frameAnswerMWD7 != null) &&
                        (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                        (((FrameNX)frameAnswerMWD7).DataLength > 1))
                    {
                        // The whole payload, with no bytes stripped, goes to the Interface.Bytes
                        // setter.
                        mMWD7ConfigAll.Interface.Bytes = ((FrameNX)frameAnswerMWD7).Data;
                    }//if ((frameAnswerMWD7 != null) && ...
                    else
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }//else if ((frameAnswerMWD7 != null) && ...
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    // An EnLOCKED answer fails the length and status test above, so reads get the
                    // same login hint as writes.
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//ConfigInterfaceRead

        /// <summary>
        /// Runs ConfigInterfaceRead on the worker thread with exceptions discarded; the updated
        /// Interface block is visible through DeviceConfig once mBoolOperationSucceed is true.
        /// </summary>
        protected void ConfigInterfaceReadAsync()
        {
            try
            {
                this.ConfigInterfaceRead();
            }
            catch
            {
            }
        }//ConfigInterfaceReadAsync

        /// <summary>
        /// Ignored while another background operation is alive on mThread.
        /// </summary>
        public void ConfigInterfaceReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(this.ConfigInterfaceReadAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }//if ((mThread == null) || (!mThread.IsAlive))
        }//ConfigInterfaceReadAsyncStart


        /// <summary>
        /// Writes the transponder block and then the autoreader block, one frame each; if the
        /// second is rejected, the transponder settings have already been sent and acknowledged.
        /// </summary>
        public void ConfigReaderWrite()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            // Three steps, connection check, transponder and autoreader, reported as 0, 33 and 66
            // percent by integer division before the final 100.
            int progressModulo = 3;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    operation = (byte)(OperationsTypes.TRANSPONDER_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.SetTransponderType;
                    // Transponder.Bytes is sent unchanged as the payload.
                    frameQuestionMWD7.Data = mMWD7ConfigAll.Transponder.Bytes;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    // A rejected transponder write stops the method before the autoreader frame is
                    // built.
                    if ((frameAnswerMWD7 == null) ||
                        (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                    {
                        throw new Exception("Unable to update transponder settings.");
                    }//if ((frameAnswerMWD7 == null) || ...
                    progressNew++;

                    operation = (byte)(OperationsTypes.AUTOREADER_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.SetAutoReaderConfig;
                    // A fresh frame is built for this request rather than reusing the transponder
                    // frame.
                    frameQuestionMWD7.Data = mMWD7ConfigAll.Autoreader.Bytes;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 == null) ||
                        (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }//if ((frameAnswerMWD7 == null) || ...
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    // The hint refers to the autoreader answer if the failure came at that step,
                    // since the transponder answer was replaced.
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//ConfigReaderWrite

        /// <summary>
        /// Background form of ConfigReaderWrite, with exceptions discarded.
        /// </summary>
        protected void ConfigReaderWriteAsync()
        {
            try
            {
                this.ConfigReaderWrite();
            }
            catch
            {
            }
        }//ConfigReaderWriteAsync

        /// <summary>
        /// Shares the mThread guard with every other …AsyncStart method.
        /// </summary>
        public void ConfigReaderWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(this.ConfigReaderWriteAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }//if ((mThread == null) || (!mThread.IsAlive))
        }//ConfigReaderWriteAsyncStart

        /// <summary>
        /// Reads transponder and then autoreader settings into mMWD7ConfigAll; if the autoreader
        /// read fails, the transponder block has already been overwritten with the new answer.
        /// </summary>
        public void ConfigReaderRead()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            int progressModulo = 3;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    operation = (byte)(OperationsTypes.TRANSPONDER_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    // GetTransponderType goes out with no payload, unlike the interface read,
                    // which carries a type byte.
                    frameQuestionMWD7.Command = (byte)CommandsCodes.GetTransponderType;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 != null) && 
                        (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                        (((FrameNX)frameAnswerMWD7).DataLength > 1))
                    {
                        // The raw payload, at least two bytes long, replaces the transponder
                        // block.
                        mMWD7ConfigAll.Transponder.Bytes = ((FrameNX)frameAnswerMWD7).Data;
                    }//if ((frameAnswerMWD7 != null) && ...
                    else
                    {
                        throw new Exception("Unable to read transponder settings.");
                    }//else if ((frameAnswerMWD7 != null) && ...
                    progressNew++;

                    operation = (byte)(OperationsTypes.AUTOREADER_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    // Also sent without data; the answer replaces Autoreader.Bytes under the same
                    // two-byte minimum.
                    frameQuestionMWD7.Command = (byte)CommandsCodes.GetAutoReaderConfig;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 != null) &&
                        (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                        (((FrameNX)frameAnswerMWD7).DataLength > 1))
                    {
                        mMWD7ConfigAll.Autoreader.Bytes = ((FrameNX)frameAnswerMWD7).Data;
                    }//if ((frameAnswerMWD7 != null) && ...
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }//else if ((frameAnswerMWD7 != null) && ...
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//ConfigReaderRead

        /// <summary>
        /// Runs ConfigReaderRead on mThread; a failed read shows only as mBoolOperationSucceed
        /// false and the text in mStrMessage.
        /// </summary>
        protected void ConfigReaderReadAsync()
        {
            try
            {
                this.ConfigReaderRead();
            }
            catch
            {
            }
        }//ConfigReaderReadAsync

        public void ConfigReaderReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(this.ConfigReaderReadAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }//if ((mThread == null) || (!mThread.IsAlive))
        }//ConfigReaderReadAsyncStart

        /// <summary>
        /// Writes the colour settings with a single ConfigLED frame carrying Colours.Bytes; two
        /// progress steps, as in the interface write.
        /// </summary>
        public void ConfigApperanceWrite()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            int progressModulo = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    operation = (byte)(OperationsTypes.COLOURS_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigLED;
                    // The same ConfigLED command reads the colours when sent without a payload, as
                    // ConfigApperanceRead does.
                    frameQuestionMWD7.Data = mMWD7ConfigAll.Colours.Bytes;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    // A missing answer or non-OK status ends the write with the colours possibly
                    // unchanged on the reader.
                    if ((frameAnswerMWD7 == null) ||
                        (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                    {
                        throw new Exception("Unable to update colours settings.");
                    }//if ((frameAnswerMWD7 == null) || ...
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//ConfigApperanceWrite

        /// <summary>
        /// Background form of ConfigApperanceWrite, with exceptions discarded.
        /// </summary>
        protected void ConfigApperanceWriteAsync()
        {
            try
            {
                this.ConfigApperanceWrite();
            }
            catch
            {
            }
        }//ConfigApperanceWriteAsync

        public void ConfigApperanceWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(this.ConfigApperanceWriteAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }//if ((mThread == null) || (!mThread.IsAlive))
        }//ConfigApperanceWriteAsyncStart

        /// <summary>
        /// Reads the colour settings by sending ConfigLED without data and storing the answer in
        /// mMWD7ConfigAll.Colours.
        /// </summary>
        public void ConfigApperanceRead()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            int progressModulo = 2;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    operation = (byte)(OperationsTypes.COLOURS_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    // No Data is set; the empty request is what sets this read apart from the
                    // write, which sends the colour bytes with the same command.
                    frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigLED;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 != null) &&
                        (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                        (((FrameNX)frameAnswerMWD7).DataLength > 1))
                    {
                        // The whole payload replaces Colours.Bytes, with nothing stripped.
                        mMWD7ConfigAll.Colours.Bytes = ((FrameNX)frameAnswerMWD7).Data;
                    }//if ((frameAnswerMWD7 != null) && ...
                    else
                    {
                        throw new Exception("Unable to read colours settings.");
                    }//else if ((frameAnswerMWD7 != null) && ...
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//ConfigApperanceRead

        /// <summary>
        /// Background form of ConfigApperanceRead, with exceptions discarded.
        /// </summary>
        protected void ConfigApperanceReadAsync()
        {
            try
            {
                this.ConfigApperanceRead();
            }
            catch
            {
            }
        }//ConfigApperanceReadAsync

        public void ConfigApperanceReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(this.ConfigApperanceReadAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }//if ((mThread == null) || (!mThread.IsAlive))
        }//ConfigApperanceReadAsyncStart

        /// <summary>
        /// Writes every I/O port, then every SignalA entry, then every SignalB entry, one frame per
        /// entry, each payload prefixed by its index. The number of frames comes from the array
        /// lengths in mMWD7ConfigAll, and the first rejected frame stops the whole operation with
        /// earlier entries already written.
        /// </summary>
        public void ConfigPortsWrite()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            // Four steps, connection check, ports, SignalA and SignalB; progress moves once per
            // group, not per frame, so events read 0, 25, 50 and 75 percent.
            int progressModulo = 4;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    operation = (byte)(OperationsTypes.PORT_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // The port count comes from mMWD7ConfigAll.Port, so an empty array sends no
                    // port frames and the step still counts as done.
                    for (int ioPortIndex = 0; ioPortIndex < mMWD7ConfigAll.Port.Length; ioPortIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.SetIOConfig;
                        byte[] byteTabPortSettings = mMWD7ConfigAll.Port[ioPortIndex].Bytes;
                        // The payload is the port index followed by its settings: port 2 with
                        // setting bytes a, b, c becomes [2, a, b, c]. The index is cast to byte,
                        // so only its low eight bits are sent.
                        byte[] byteTabIOPortSettings = new byte[byteTabPortSettings.Length + 1];
                        byteTabIOPortSettings[0] = (byte)ioPortIndex;
                        Buffer.BlockCopy(byteTabPortSettings, 0, byteTabIOPortSettings, 1, byteTabPortSettings.Length);
                        frameQuestionMWD7.Data = byteTabIOPortSettings;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 == null) ||
                            (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                        {
                            // Ports before the failing index have already been written on the
                            // reader.
                            throw new Exception("Unable to update port settings.");
                        }//if ((frameAnswerMWD7 == null) || ...
                    }//for (int ioPortIndex = 0; ioPortIndex < mMWD7ConfigAll.Port.Length; ioPortIndex++)
                    progressNew++;

                    // SignalA and SignalB writes both report SIGNAL_CONFIG_WRITE, so a progress
                    // listener sees the same operation code for two consecutive steps and can tell
                    // them apart only by percentage.
                    operation = (byte)(OperationsTypes.SIGNAL_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Same index-prefixed layout as the ports, sent with ConfigSIGA for each
                    // SignalA entry.
                    for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalA.Length; ioSignalIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigSIGA;
                        byte[] byteTabConfigSIGASettings = mMWD7ConfigAll.SignalA[ioSignalIndex].Bytes;
                        byte[] byteTabIOConfigSIGASettings = new byte[byteTabConfigSIGASettings.Length + 1];
                        byteTabIOConfigSIGASettings[0] = (byte)ioSignalIndex;
                        Buffer.BlockCopy(byteTabConfigSIGASettings, 0, byteTabIOConfigSIGASettings, 1, byteTabConfigSIGASettings.Length);
                        frameQuestionMWD7.Data = byteTabIOConfigSIGASettings;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 == null) ||
                            (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                        {
                            throw new Exception("Unable to update signal settings.");
                        }//if ((frameAnswerMWD7 == null) || ...
                    }//for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalA.Length; ioSignalIndex++)
                    progressNew++;

                    operation = (byte)(OperationsTypes.SIGNAL_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // SignalB entries go out with ConfigSIGB in the same layout.
                    for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalB.Length; ioSignalIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigSIGB;
                        byte[] byteTabConfigSIGBSettings = mMWD7ConfigAll.SignalB[ioSignalIndex].Bytes;
                        byte[] byteTabIOConfigSIGBSettings = new byte[byteTabConfigSIGBSettings.Length + 1];
                        byteTabIOConfigSIGBSettings[0] = (byte)ioSignalIndex;
                        Buffer.BlockCopy(byteTabConfigSIGBSettings, 0, byteTabIOConfigSIGBSettings, 1, byteTabConfigSIGBSettings.Length);
                        frameQuestionMWD7.Data = byteTabIOConfigSIGBSettings;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 == null) ||
                            (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                        {
                            throw new Exception("Unable to update signal settings.");
                        }//if ((frameAnswerMWD7 == null) || ...
                    }//for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalB.Length; ioSignalIndex++)
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    // In a loop the checked answer is the one for the entry that failed, since
                    // each send resets frameAnswerMWD7.
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//ConfigPortsWrite

        /// <summary>
        /// Background form of ConfigPortsWrite, with exceptions discarded.
        /// </summary>
        protected void ConfigPortsWriteAsync()
        {
            try
            {
                this.ConfigPortsWrite();
            }
            catch
            {
            }
        }//ConfigPortsWriteAsync

        public void ConfigPortsWriteAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(this.ConfigPortsWriteAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }//if ((mThread == null) || (!mThread.IsAlive))
        }//ConfigPortsWriteAsyncStart

        /// <summary>
        /// Reads every port with GetIOConfig and every SignalA and SignalB entry with ConfigSIGA
        /// and ConfigSIGB, each request carrying only the entry index. Port answers are stored
        /// whole, while signal answers lose their first byte before being stored.
        /// </summary>
        public void ConfigPortsRead()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            int progressModulo = 4;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    operation = (byte)(OperationsTypes.PORT_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    for (int ioPortIndex = 0; ioPortIndex < mMWD7ConfigAll.Port.Length; ioPortIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.GetIOConfig;
                        // The request payload is the single index byte of the port being read.
                        byte[] byteTabIOPortIndex = new byte[1];
                        byteTabIOPortIndex[0] = (byte)ioPortIndex;
                        frameQuestionMWD7.Data = byteTabIOPortIndex;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 != null) &&
                            (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                            (((FrameNX)frameAnswerMWD7).DataLength > 1))
                        {
                            // The full answer, including its first byte, becomes Port[i].Bytes;
                            // the signal reads below drop the first byte instead.
                            mMWD7ConfigAll.Port[ioPortIndex].Bytes = ((FrameNX)frameAnswerMWD7).Data;
                        }//if ((frameAnswerMWD7 != null) && ...
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }//else if ((frameAnswerMWD7 != null) && ...
                    }//for (int ioPortIndex = 0; ioPortIndex < mMWD7ConfigAll.Port.Length; ioPortIndex++)
                    progressNew++;

                    operation = (byte)(OperationsTypes.SIGNAL_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalA.Length; ioSignalIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        // ConfigSIGA with only an index byte reads that entry; the write path
                        // sends the same command with settings after the index.
                        frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigSIGA;
                        byte[] byteTabIOSignalIndex = new byte[1];
                        byteTabIOSignalIndex[0] = (byte)ioSignalIndex;
                        frameQuestionMWD7.Data = byteTabIOSignalIndex;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 != null) &&
                            (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                            (((FrameNX)frameAnswerMWD7).DataLength > 1))
                        {
                            // The first answer byte is removed and the rest stored: an answer [1,
                            // x, y] for SignalA entry 1 leaves [x, y]. The DataLength > 1 test
                            // leaves at least one byte.
                            byteTabIOSignalIndex = ((FrameNX)frameAnswerMWD7).Data;
                            byte[] byteTabSignalSettings = new byte[byteTabIOSignalIndex.Length - 1];
                            Buffer.BlockCopy(byteTabIOSignalIndex, 1, byteTabSignalSettings, 0, byteTabSignalSettings.Length);
                            mMWD7ConfigAll.SignalA[ioSignalIndex].Bytes = byteTabSignalSettings;
                        }//if ((frameAnswerMWD7 != null) && ...
                        else
                        {
                            throw new Exception("Unable to read signal settings.");
                        }//else if ((frameAnswerMWD7 != null) && ...
                    }//for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalA.Length; ioSignalIndex++)
                    progressNew++;

                    // Reported with the same SIGNAL_CONFIG_READ code as the SignalA step before
                    // it.
                    operation = (byte)(OperationsTypes.SIGNAL_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalB.Length; ioSignalIndex++)
                    {

                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigSIGB;
                        byte[] byteTabIOSignalIndex = new byte[1];
                        byteTabIOSignalIndex[0] = (byte)ioSignalIndex;
                        frameQuestionMWD7.Data = byteTabIOSignalIndex;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 != null) &&
                            (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                            (((FrameNX)frameAnswerMWD7).DataLength > 1))
                        {
                            // SignalB answers are trimmed the same way as SignalA answers.
                            byteTabIOSignalIndex = ((FrameNX)frameAnswerMWD7).Data;
                            byte[] byteTabSignalSettings = new byte[byteTabIOSignalIndex.Length - 1];
                            Buffer.BlockCopy(byteTabIOSignalIndex, 1, byteTabSignalSettings, 0, byteTabSignalSettings.Length);
                            mMWD7ConfigAll.SignalB[ioSignalIndex].Bytes = byteTabSignalSettings;
                        }//if ((frameAnswerMWD7 != null) && ...
                        else
                        {
                            throw new Exception("Unable to read signal settings.");
                        }//else if ((frameAnswerMWD7 != null) && ...
                    }//for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalB.Length; ioSignalIndex++)
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//ConfigPortsRead

        /// <summary>
        /// Background form of ConfigPortsRead, with exceptions discarded.
        /// </summary>
        protected void ConfigPortsReadAsync()
        {
            try
            {
                this.ConfigPortsRead();
            }
            catch
            {
            }
        }//ConfigPortsReadAsync

        public void ConfigPortsReadAsyncStart()
        {
            if ((mThread == null) || (!mThread.IsAlive))
            {
                ThreadStart tThreadStart = new ThreadStart(this.ConfigPortsReadAsync);
                mThread = new Thread(tThreadStart);
                mThread.Start();
            }//if ((mThread == null) || (!mThread.IsAlive))
        }//ConfigPortsReadAsyncStart
   
        /// <summary>
        /// Writes the whole configuration in seven steps over one connection: transponder,
        /// autoreader, colours, ports, SignalA, SignalB and finally the interface block. The frames
        /// match those of the separate write methods, so a failure part way leaves every earlier
        /// step already applied on the reader.
        /// </summary>
        public override void ConfigAllWrite()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            // One step for the connection check plus seven writes gives 8; events report 0, 12,
            // 25, 37, 50, 62, 75 and 87 percent before the final 100.
            int progressModulo = 8;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    operation = (byte)(OperationsTypes.TRANSPONDER_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.SetTransponderType;
                    frameQuestionMWD7.Data = mMWD7ConfigAll.Transponder.Bytes;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 == null) ||
                        (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                    {
                        throw new Exception("Unable to update transponder settings.");
                    }//if ((frameAnswerMWD7 == null) || ...
                    progressNew++;

                    operation = (byte)(OperationsTypes.AUTOREADER_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.SetAutoReaderConfig;
                    frameQuestionMWD7.Data = mMWD7ConfigAll.Autoreader.Bytes;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 == null) ||
                        (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                    {
                        throw new Exception("Unable to update autoreader settings.");
                    }//if ((frameAnswerMWD7 == null) || ...
                    progressNew++;

                    operation = (byte)(OperationsTypes.COLOURS_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigLED;
                    frameQuestionMWD7.Data = mMWD7ConfigAll.Colours.Bytes;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 == null) ||
                        (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                    {
                        throw new Exception("Unable to update colours settings.");
                    }//if ((frameAnswerMWD7 == null) || ...
                    progressNew++;

                    operation = (byte)(OperationsTypes.PORT_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    for (int ioPortIndex = 0; ioPortIndex < mMWD7ConfigAll.Port.Length; ioPortIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.SetIOConfig;
                        byte[] byteTabPortSettings = mMWD7ConfigAll.Port[ioPortIndex].Bytes;
                        byte[] byteTabIOPortSettings = new byte[byteTabPortSettings.Length + 1];
                        byteTabIOPortSettings[0] = (byte)ioPortIndex;
                        Buffer.BlockCopy(byteTabPortSettings, 0, byteTabIOPortSettings, 1, byteTabPortSettings.Length);
                        frameQuestionMWD7.Data = byteTabIOPortSettings;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 == null) ||
                            (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                        {
                            throw new Exception("Unable to update port settings.");
                        }//if ((frameAnswerMWD7 == null) || ...
                    }//for (int ioPortIndex = 0; ioPortIndex < mMWD7ConfigAll.Port.Length; ioPortIndex++)
                    progressNew++;

                    operation = (byte)(OperationsTypes.SIGNAL_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalA.Length; ioSignalIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigSIGA;
                        byte[] byteTabConfigSIGASettings = mMWD7ConfigAll.SignalA[ioSignalIndex].Bytes;
                        byte[] byteTabIOConfigSIGASettings = new byte[byteTabConfigSIGASettings.Length + 1];
                        byteTabIOConfigSIGASettings[0] = (byte)ioSignalIndex;
                        Buffer.BlockCopy(byteTabConfigSIGASettings, 0, byteTabIOConfigSIGASettings, 1, byteTabConfigSIGASettings.Length);
                        frameQuestionMWD7.Data = byteTabIOConfigSIGASettings;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 == null) ||
                            (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                        {
                            throw new Exception("Unable to update signal settings.");
                        }//if ((frameAnswerMWD7 == null) || ...
                    }//for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalA.Length; ioSignalIndex++)
                    progressNew++;

                    operation = (byte)(OperationsTypes.SIGNAL_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalB.Length; ioSignalIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigSIGB;
                        byte[] byteTabConfigSIGBSettings = mMWD7ConfigAll.SignalB[ioSignalIndex].Bytes;
                        byte[] byteTabIOConfigSIGBSettings = new byte[byteTabConfigSIGBSettings.Length + 1];
                        byteTabIOConfigSIGBSettings[0] = (byte)ioSignalIndex;
                        Buffer.BlockCopy(byteTabConfigSIGBSettings, 0, byteTabIOConfigSIGBSettings, 1, byteTabConfigSIGBSettings.Length);
                        frameQuestionMWD7.Data = byteTabIOConfigSIGBSettings;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 == null) ||
                            (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                        {
                            throw new Exception("Unable to update signal settings.");
                        }//if ((frameAnswerMWD7 == null) || ...
                    }//for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalB.Length; ioSignalIndex++)
                    progressNew++;

                    // The interface block is sent last, after every other block has been accepted;
                    // ConfigAllRead reads it first.
                    operation = (byte)(OperationsTypes.INTERFACE_CONFIG_WRITE);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);
                    
                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.SetInterfaceConfig;
                    frameQuestionMWD7.Data = mMWD7ConfigAll.Interface.Bytes;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 == null) || 
                        (((FrameNX)frameAnswerMWD7).Status != (byte)StatusesCodes.OK))
                    {
                        throw new Exception("Unable to update interface configuration.");
                    }//if ((frameAnswerMWD7 == null) || ...
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // BeginCriticalRegion tells the runtime host that an abort here may affect other
                // tasks in the application domain; it covers the final progress event and the
                // disconnect, up to EndCriticalRegion. Of the shown operations, only
                // ConfigAllWrite wraps its finally block this way.
                Thread.BeginCriticalRegion();
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
                Thread.EndCriticalRegion();
            }//finally
        }//ConfigAllWrite

        /// <summary>
        /// Reads the whole configuration in seven steps: interface, transponder, autoreader,
        /// colours, ports, SignalA and SignalB, with the same requests and answer checks as the
        /// separate read methods. Each block of mMWD7ConfigAll is overwritten as soon as its answer
        /// arrives, so a failure leaves earlier blocks holding new values and later ones holding
        /// old values.
        /// </summary>
        public override void ConfigAllRead()
        {
            byte operation = (byte)OperationsTypes.NOP;
            int progressNew = 0;
            // Same eight-step scale as ConfigAllWrite: the connection check plus seven reads.
            int progressModulo = 8;

            mBoolOperationSucceed = false;
            mStrMessage = "";

            bool boolConnected = false;

            FrameNX frameQuestionMWD7 = null;
            Frame frameAnswerMWD7 = null;
            try
            {
                // if, actually, device is already connected, do not close connection
                boolConnected = IsConnected ? true : false;

                if (boolConnected || this.Connect())
                {
                    operation = (byte)(OperationsTypes.CONN_CHECK);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    // Check Firmware version
                    string strFirmwareVersionMessage, strFirmwareVersion;
                    Device.CompatibilityRanks tFirmwareVersionCompatibleRank = this.FirmwareVersionCompatibleCheck(out strFirmwareVersionMessage, out strFirmwareVersion);
                    if (strFirmwareVersionMessage == null)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (strFirmwareVersionMessage == null)
                    if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    {
                        throw new Exception(strFirmwareVersion);
                    }//if (tFirmwareVersionCompatibleRank == Device.CompatibilityRanks.UNCOMPATIBLE)
                    mStrMessage += strFirmwareVersion;
                    progressNew++;

                    // Unlike ConfigAllWrite, which sends the interface block last, this read
                    // fetches it first, again asking for GET_ALL.
                    operation = (byte)(OperationsTypes.INTERFACE_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.GetInterfaceConfig;
                    byte[] tByteTab = new byte[1] { (byte)MWD7ConfigInterface.GetTypes.GET_ALL };
                    frameQuestionMWD7.Data = tByteTab;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 != null) &&
                        (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                        (((FrameNX)frameAnswerMWD7).DataLength > 1))
                    {
                        mMWD7ConfigAll.Interface.Bytes = ((FrameNX)frameAnswerMWD7).Data;
                    }//if ((frameAnswerMWD7 != null) && ...
                    else
                    {
                        throw new Exception("Unable to read interface configuration.");
                    }//else if ((frameAnswerMWD7 != null) && ...
                    progressNew++;

                    operation = (byte)(OperationsTypes.TRANSPONDER_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.GetTransponderType;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 != null) && 
                        (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                        (((FrameNX)frameAnswerMWD7).DataLength > 1))
                    {
                        mMWD7ConfigAll.Transponder.Bytes = ((FrameNX)frameAnswerMWD7).Data;
                    }//if ((frameAnswerMWD7 != null) && ...
                    else
                    {
                        throw new Exception("Unable to read transponder settings.");
                    }//else if ((frameAnswerMWD7 != null) && ...
                    progressNew++;

                    operation = (byte)(OperationsTypes.AUTOREADER_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    frameQuestionMWD7.Command = (byte)CommandsCodes.GetAutoReaderConfig;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 != null) &&
                        (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                        (((FrameNX)frameAnswerMWD7).DataLength > 1))
                    {
                        mMWD7ConfigAll.Autoreader.Bytes = ((FrameNX)frameAnswerMWD7).Data;
                    }//if ((frameAnswerMWD7 != null) && ...
                    else
                    {
                        throw new Exception("Unable to read autoreader settings.");
                    }//else if ((frameAnswerMWD7 != null) && ...
                    progressNew++;

                    operation = (byte)(OperationsTypes.COLOURS_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    frameQuestionMWD7 = new FrameNX();
                    frameQuestionMWD7.Address = this.mByteDeviceAddress;
                    frameQuestionMWD7.IsAnswer = false;
                    // Colours are read with ConfigLED and no payload, as in ConfigApperanceRead.
                    frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigLED;

                    frameAnswerMWD7 = null;
                    this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                    if ((frameAnswerMWD7 != null) &&
                        (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                        (((FrameNX)frameAnswerMWD7).DataLength > 1))
                    {
                        mMWD7ConfigAll.Colours.Bytes = ((FrameNX)frameAnswerMWD7).Data;
                    }//if ((frameAnswerMWD7 != null) && ...
                    else
                    {
                        throw new Exception("Unable to read colours settings.");
                    }//else if ((frameAnswerMWD7 != null) && ...
                    progressNew++;

                    operation = (byte)(OperationsTypes.PORT_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    for (int ioPortIndex = 0; ioPortIndex < mMWD7ConfigAll.Port.Length; ioPortIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.GetIOConfig;
                        byte[] byteTabIOPortIndex = new byte[1];
                        byteTabIOPortIndex[0] = (byte)ioPortIndex;
                        frameQuestionMWD7.Data = byteTabIOPortIndex;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 != null) &&
                            (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                            (((FrameNX)frameAnswerMWD7).DataLength > 1))
                        {
                            // Stored whole, first byte included, as in ConfigPortsRead.
                            mMWD7ConfigAll.Port[ioPortIndex].Bytes = ((FrameNX)frameAnswerMWD7).Data;
                        }//if ((frameAnswerMWD7 != null) && ...
                        else
                        {
                            throw new Exception("Unable to read port settings.");
                        }//else if ((frameAnswerMWD7 != null) && ...
                    }//for (int ioPortIndex = 0; ioPortIndex < mMWD7ConfigAll.Port.Length; ioPortIndex++)
                    progressNew++;

                    operation = (byte)(OperationsTypes.SIGNAL_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalA.Length; ioSignalIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigSIGA;
                        byte[] byteTabIOSignalIndex = new byte[1];
                        byteTabIOSignalIndex[0] = (byte)ioSignalIndex;
                        frameQuestionMWD7.Data = byteTabIOSignalIndex;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 != null) &&
                            (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                            (((FrameNX)frameAnswerMWD7).DataLength > 1))
                        {
                            byteTabIOSignalIndex = ((FrameNX)frameAnswerMWD7).Data;
                            byte[] byteTabSignalSettings = new byte[byteTabIOSignalIndex.Length - 1];
                            Buffer.BlockCopy(byteTabIOSignalIndex, 1, byteTabSignalSettings, 0, byteTabSignalSettings.Length);
                            // First byte dropped before storing, as in ConfigPortsRead.
                            mMWD7ConfigAll.SignalA[ioSignalIndex].Bytes = byteTabSignalSettings;
                        }//if ((frameAnswerMWD7 != null) && ...
                        else
                        {
                            throw new Exception("Unable to read signal settings.");
                        }//else if ((frameAnswerMWD7 != null) && ...
                    }//for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalA.Length; ioSignalIndex++)
                    progressNew++;

                    operation = (byte)(OperationsTypes.SIGNAL_CONFIG_READ);
                    OnProgressStatusChanged(operation, OperationsStatus.PROGRESS, (progressNew * 100) / progressModulo);

                    for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalB.Length; ioSignalIndex++)
                    {
                        frameQuestionMWD7 = new FrameNX();
                        frameQuestionMWD7.Address = this.mByteDeviceAddress;
                        frameQuestionMWD7.IsAnswer = false;
                        frameQuestionMWD7.Command = (byte)CommandsCodes.ConfigSIGB;
                        byte[] byteTabIOSignalIndex = new byte[1];
                        byteTabIOSignalIndex[0] = (byte)ioSignalIndex;
                        frameQuestionMWD7.Data = byteTabIOSignalIndex;

                        frameAnswerMWD7 = null;
                        this.FrameSend(frameQuestionMWD7, out frameAnswerMWD7);
                        if ((frameAnswerMWD7 != null) &&
                            (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.OK) &&
                            (((FrameNX)frameAnswerMWD7).DataLength > 1))
                        {
                            byteTabIOSignalIndex = ((FrameNX)frameAnswerMWD7).Data;
                            byte[] byteTabSignalSettings = new byte[byteTabIOSignalIndex.Length - 1];
                            Buffer.BlockCopy(byteTabIOSignalIndex, 1, byteTabSignalSettings, 0, byteTabSignalSettings.Length);
                            mMWD7ConfigAll.SignalB[ioSignalIndex].Bytes = byteTabSignalSettings;
                        }//if ((frameAnswerMWD7 != null) && ...
                        else
                        {
                            throw new Exception("Unable to read signal settings.");
                        }//else if ((frameAnswerMWD7 != null) && ...
                    }//for (int ioSignalIndex = 0; ioSignalIndex < mMWD7ConfigAll.SignalB.Length; ioSignalIndex++)
                    progressNew++;

                    // Operation succeeded
                    mBoolOperationSucceed = true;
                }//if (this.Connect())
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }//else if (this.Connect())
            }//try
            catch (Exception tException)
            {
                // Cancellation is handled as in the other operations: ABORTED is reported and no
                // text is added to mStrMessage.
                if ((tException is OperationCanceledException) ||
                    (tException is ThreadAbortException))
                {
                    OnProgressStatusChanged(operation, OperationsStatus.ABORTED, (progressNew * 100) / progressModulo);
                }//if ((tException is OperationCanceledException) || ...
                else
                {
                    OnProgressStatusChanged(operation, OperationsStatus.FAILED, (progressNew * 100) / progressModulo);
                    if (String.IsNullOrEmpty(mStrMessage))
                        mStrMessage = tException.Message;
                    else
                        mStrMessage += " " + tException.Message;
                    if (frameAnswerMWD7 != null)
                        if (((FrameNX)frameAnswerMWD7).Status == (byte)StatusesCodes.EnLOCKED)
                            mStrMessage += " User need to be logged in.";
                    throw;
                }//else if ((tException is OperationCanceledException) || ...
            }//catch (Exception tException)
            finally
            {
                // Reset Progress bar
                OnProgressStatusChanged(0, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);
                // A connection that was already open before the call is left open.
                if (!boolConnected) // if, actually, device is already connected, do not close connection
                    this.Disconnect();
            }//finally
        }//ConfigAllRead

    #endregion Communication methods
    }//MWD7
}//TormeRa.Devices.NX
