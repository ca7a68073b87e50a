/*
 * Drives an NX device over a communication interface. Each device function builds a FrameNX
 * request addressed to mByteDeviceAddress, passes it to FrameSend and checks the status byte of
 * the answer. FrameSyncSend resends a request up to mIntRetryCount times and polls the interface.
 * FrameSyncReceive parses each received frame and keeps it only when FrameIsAnswerOf matches the
 * command and the address. Every other parsed frame goes to OnFrame, as does every frame that
 * arrives through OnInterfaceFrameReceived. AvailableSerialDeviceTable probes ports with
 * short-lived instances, each connected, asked for its firmware and then disconnected.
 */
using System;
using System.Data;
using System.Text;
using System.Threading;
using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Base of the NX devices: frames are FrameNX, sent to the device address mByteDeviceAddress;
    /// answers are matched by command, answer flag and address.
    /// </summary>
    public class DeviceNX : Device
    {
        #region Protected members

        /// <summary>
        /// Defaults to 1 and is copied into the Address of each request built below; an answer must
        /// carry the same address to be matched.
        /// </summary>
        protected byte mByteDeviceAddress = 1;  /// <summary> Device address sent in every frame.</summary>

        #endregion // Protected members


        #region constructors...

        public DeviceNX(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
            : base(tCommunicationInterfaceConfig)
        {
        }

        #endregion // constructors...


        #region Common NX definitions...

        /// <summary> Answer statuses.</summary>
        public enum StatusesCodes
        {
            OK = 0xFF,
            EnLOCKED = 0x09
        }

        /// <summary> Answer error codes.</summary>
        public enum ErrorCodes
        {
            OK = 0xFF
        }

        /// <summary> Mifare reader commands.</summary>
        public enum CommandsTypes
        {
            /// <summary>
            /// Every code is even, as FrameNX requires of requests: the answer byte is code | 0x01,
            /// and FrameNX.Command gives back the bare code, so 0x1E matches an answer byte 0x1F.
            /// </summary>
            COMM_PACM_CARD_SEARCH = 0x12,
            COMM_PACM_KEY_DYN_WRITE = 0x14,
            COMM_PACM_KEY_STAT_WRITE = 0x16,
            COMM_PACM_SECTOR_LOGIN_DYN = 0x18,
            COMM_PACM_SECTOR_LOGIN_STAT = 0x1A,
            COMM_PACM_MIFARE_WRITE = 0x1C,
            COMM_PACM_MIFARE_READ = 0x1E,
            COMM_PACM_CARD_HALT = 0x40
        }

        #endregion // Common NX definitions...


        #region Public properties...

        public override DevicesTypes DeviceType
        {
            get { return DevicesTypes.DEVICE_NX; }
        }

        #endregion  // Public properties...


        #region Frame sending & receiving functions...

        /// <summary> True when tFrame is the answer of tFrameCommand.</summary>
        protected bool FrameIsAnswerOf(Frame tFrame, Frame tFrameCommand)
        {
            // A null command, meaning no request is waiting, gives false before either cast. Both
            // Command values are the bare even code, so a request 0x70 matches an answer whose
            // command byte is 0x71.
            return tFrameCommand != null && tFrame.IsAnswer && tFrame.Command == tFrameCommand.Command
                && ((FrameNX)tFrame).Address == ((FrameNX)tFrameCommand).Address;
        }

        /// <summary> Sends the command up to mIntRetryCount times and returns its first FrameNX answer, else null.</summary>
        protected override void FrameSyncSend(Frame tFrameCommand, out Frame tFrameAnswer, int tIntAnswerDelay)
        {
            if (mCommunicationInterface.IsOpen())
            {
                for (int tIntRetryCounter = 0; tIntRetryCounter < mIntRetryCount; tIntRetryCounter++)
                {
                    mCommunicationInterface.SendFrame(tFrameCommand.Bytes);

                    // The wait is the larger of the interface timeout and the caller's delay; with
                    // 500 ms, a delay of 200 ms and a 50 ms period, each attempt polls up to 10
                    // times.
                    int tIntTimeout = Math.Max(mCommunicationInterface.AnswerTimeout, tIntAnswerDelay);
                    do
                    {
                        // Only an empty interface sleeps, but the budget below drops by one period
                        // on every pass, so a run of unrelated frames uses up the budget without
                        // real waiting.
                        if (mCommunicationInterface.IsAnswerReady())
                        {
                            // A ready frame that is not this answer has already gone to OnFrame,
                            // and polling goes on.
                            if (FrameSyncReceive(tFrameCommand, out tFrameAnswer) == CommunicationInterface.InterfaceStatus.PROPERLY_FRAME && tFrameAnswer != null)
                            {
                                return;
                            }
                        }
                        else
                        {
                            Thread.Sleep(mCommunicationInterface.TimerPeriod);
                        }
                        tIntTimeout -= mCommunicationInterface.TimerPeriod;
                    } while (tIntTimeout > 0);
                }
            }
            // Reached when the interface is closed or every attempt ran out of time.
            tFrameAnswer = null;
        }

        /// <summary> Receives one frame; returns it in tFrameAnswer only when it answers tFrameCommand, else hands it to OnFrame.</summary>
        protected override CommunicationInterface.InterfaceStatus FrameSyncReceive(Frame tFrameCommand, out Frame tFrameAnswer)
        {
            tFrameAnswer = null;
            CommunicationInterface.InterfaceStatus tInterfaceStatus = CommunicationInterface.InterfaceStatus.BUFFER_EMPTY;

            if (mCommunicationInterface.IsOpen())
            {
                // The frame bytes are fetched whatever the status, but only a PROPERLY_FRAME
                // status leads to parsing, so any other frame is dropped here.
                tInterfaceStatus = (CommunicationInterface.InterfaceStatus)mCommunicationInterface.GetStatus();
                byte[] tByteTabFrame = mCommunicationInterface.ReceiveFrame();

                if (tInterfaceStatus == CommunicationInterface.InterfaceStatus.PROPERLY_FRAME)
                {
                    // A FrameParseException, or any exception from an OnFrame handler, is
                    // swallowed; the caller then sees PROPERLY_FRAME with a null answer and keeps
                    // polling.
                    try
                    {
                        Frame tFrame = new FrameNX(tByteTabFrame);
                        if (FrameIsAnswerOf(tFrame, tFrameCommand))
                        {
                            tFrameAnswer = tFrame;
                        }
                        else
                        {
                            // Unrelated frames still reach OnFrame, so listeners see them even
                            // during a synchronous wait.
                            OnFrame(new CommunicationInterface.FrameReceivedEventArgs(tFrame, tInterfaceStatus));
                        }
                    }
                    catch
                    { }
                }
            }
            return tInterfaceStatus;
        }

        protected override void OnInterfaceFrameReceived(CommunicationInterface.DataFrame tDataFrame)
        {
            try
            {
                // An unparseable frame is dropped by the empty catch without notice.
                OnFrame(new CommunicationInterface.FrameReceivedEventArgs(new FrameNX(tDataFrame.mByteTabData), tDataFrame.mInterfaceStatus));
            }
            catch
            { }
        }

        #endregion  // Frame sending & receiving functions...


        #region Device functions...

        /// <summary> Reads the firmware string (command 0xFE, ASCII answer); null when the device does not answer.</summary>
        public override string FirmwareVersionGet()
        {
            Frame tFrameAnswer = null;
            FrameNX tFrameNX = new FrameNX();
            tFrameNX.Address = mByteDeviceAddress;
            tFrameNX.Command = 0xFE;

            FrameSend(tFrameNX, out tFrameAnswer);

            if (tFrameAnswer != null && tFrameAnswer.Status == FrameNX.StatusCodes.SUCCESS)
            {
                // The Data of a parsed answer leaves out the status byte, so the string is built
                // only from the bytes after STATUS.
                return Encoding.ASCII.GetString(tFrameAnswer.Data);
            }
            return null;
        }

        /// <summary> Sets output tIntPort on or off (command 0x70, data [port, 1/0]).</summary>
        public bool PortOutputSet(int tIntPort, bool tBoolState)
        {
            Frame tFrameAnswer = null;
            FrameNX tFrameNX = new FrameNX();
            tFrameNX.Address = mByteDeviceAddress;
            tFrameNX.Command = 0x70;
            // The port is cut to one byte, so 256 becomes 0. Port 3 switched on at address 1 gives
            // FF 07 01 70 03 01 8B: the length is 5 plus 2 data bytes, and the checksum is the XOR
            // of the six bytes before it.
            tFrameNX.Data = new byte[] { (byte)tIntPort, (byte)(tBoolState ? 1 : 0) };

            FrameSend(tFrameNX, out tFrameAnswer);

            return tFrameAnswer != null && tFrameAnswer.Status == FrameNX.StatusCodes.SUCCESS;
        }

        /// <summary>
        /// Asks every serial port of the computer for its firmware string. Columns: Port (int, the
        /// trailing digits of the port name) and Device (string, "" when nothing answers).
        /// </summary>
        public static DataTable AvailableSerialDeviceTable()
        {
            DataTable tDataTable = new DataTable("Devices");
            tDataTable.Columns.Add("Port", typeof(int));
            tDataTable.Columns.Add("Device", typeof(string));

            foreach (string tStrPortName in CommunicationInterfaceConfigSerial.SerialPortSearchAvailable())
            {
                // Scans back over the trailing digits: for COM12 the index drops from 5 to 3, and
                // Substring(3) gives 12.
                int tIntDigits = tStrPortName.Length;
                while (tIntDigits > 0 && Char.IsDigit(tStrPortName[tIntDigits - 1]))
                {
                    tIntDigits--;
                }
                // A name with no trailing digit has no port number and is skipped.
                if (tIntDigits == tStrPortName.Length)
                {
                    continue;
                }

                CommunicationInterfaceConfigSerial tConfig = new CommunicationInterfaceConfigSerial();
                tConfig.PortNum = int.Parse(tStrPortName.Substring(tIntDigits));

                string tStrDevice = null;
                // Each probe uses a fresh instance with the default address 1.
                DeviceNX tDeviceNX = new DeviceNX(tConfig);
                try
                {
                    if (tDeviceNX.Connect())
                    {
                        tStrDevice = tDeviceNX.FirmwareVersionGet();
                    }
                }
                catch
                { }
                finally
                {
                    // Disconnect runs even when Connect fails or throws, and the exception is
                    // swallowed, so one bad port does not stop the scan.
                    tDeviceNX.Disconnect();
                }
                // A port that gave no firmware string gets an empty Device cell rather than
                // DBNull.
                tDataTable.Rows.Add(tConfig.PortNum, tStrDevice ?? "");
            }
            return tDataTable;
        }

        #endregion // Device functions...
    }
}
