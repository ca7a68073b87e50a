using System;
using System.Threading;
using System.IO.Ports;
using System.Management;

namespace TormeRa.Interfaces
{
    /// <summary>
    /// This class implements interface over serial communication port.
    /// It was based on abstract class <see cref="CommunicationInterface"/>.
    /// </summary>
    /// <seealso cref="CommunicationInterface"/>
    /// <seealso cref="CommunicationInterfaceConfigSerial"/>
    public class CommunicationInterfaceSerial : CommunicationInterface
    {
        #region Class variables.

        /// <summary>
        /// SerialPort object embedded.
        /// </summary>
        protected SerialPort mSerialPort;

        #endregion

        #region Constructors.

        /// <summary>
        /// Default constructor witho empty configurations.
        /// </summary>
        public CommunicationInterfaceSerial() : base()
        {
            // The base constructor does not set a serial config here, so the serial cast in Name
            // and Open needs this line.
            this.mCommunicationInterfaceConfig = new CommunicationInterfaceConfigSerial();
            // A serial link starts with no delay between frames.
            this.mCommunicationInterfaceConfig.DelayTransmition = 0;
        }

        /// <summary>
        /// Assign directly the configuration object.
        /// </summary>
        /// <param name="config"></param>
        public CommunicationInterfaceSerial(CommunicationInterfaceConfig config)
            : base(config)
        {
            // Rejects non-serial configs so the later casts to CommunicationInterfaceConfigSerial
            // cannot fail.
            if (!(config is CommunicationInterfaceConfigSerial))
            {
                throw (new CommunicationInterfaceConfigException());
            }
        }

        #endregion

        /// <summary>
        /// Gets a string description of the core port settings (port number
        /// and baudrate).
        /// </summary>
        public override string Name
        {
            get
            {
                int baudrateValue = 9600;

                // The config is cast to serial every time; the constructors and the Config setter
                // only ever store a serial config.
                CommunicationInterfaceConfigSerial.Baudrates tBaudrate = ((CommunicationInterfaceConfigSerial)this.mCommunicationInterfaceConfig).SerialBaudrate;
                switch (tBaudrate)
                {
                    case CommunicationInterfaceConfigSerial.Baudrates.BPS_1200:
                        baudrateValue = 1200;
                        break;
                    case CommunicationInterfaceConfigSerial.Baudrates.BPS_2400:
                        baudrateValue = 2400;
                        break;
                    case CommunicationInterfaceConfigSerial.Baudrates.BPS_4800:
                        baudrateValue = 4800;
                        break;
                    case CommunicationInterfaceConfigSerial.Baudrates.BPS_9600:
                        baudrateValue = 9600;
                        break;
                    case CommunicationInterfaceConfigSerial.Baudrates.BPS_19200:
                        baudrateValue = 19200;
                        break;
                    case CommunicationInterfaceConfigSerial.Baudrates.BPS_38400:
                        baudrateValue = 38400;
                        break;
                    case CommunicationInterfaceConfigSerial.Baudrates.BPS_57600:
                        baudrateValue = 57600;
                        break;
                    case CommunicationInterfaceConfigSerial.Baudrates.BPS_115200:
                        baudrateValue = 115200;
                        break;
                    default:
                        baudrateValue = 9600;
                        break;
                }
                
                // Example: port 3 at BPS_19200 gives "Port: COM 3 19200 bps".
                return "Port: COM " + ((CommunicationInterfaceConfigSerial)this.mCommunicationInterfaceConfig).PortNum + " " + baudrateValue.ToString() + " bps";
            }
        }

        /// <summary>
        /// Sets or gets the basics port configuration (port number
        /// and baudrate).
        /// </summary>
        public override CommunicationInterfaceConfig Config
        {
            // Returns a clone, so a caller that changes it has no effect on the live interface
            // until it is passed back in.
            get { return (CommunicationInterfaceConfig)this.mCommunicationInterfaceConfig.Clone(); }

            set
            {
                // Protect the call of this method with wrong config objects.
                if (value is CommunicationInterfaceConfigSerial)
                {
                    // Stores a clone, so later changes to the caller's object are not seen.
                    this.mCommunicationInterfaceConfig = (CommunicationInterfaceConfigSerial)value.Clone();
                }
                else
                {
                    throw (new CommunicationInterfaceConfigException());
                }

                // Must close/open if port is open to occur the attributes change.
                if (this.mBoolShouldBeOpen)
                {
                    // Opening again applies the new port and baudrate; the settings in the new
                    // config are used only by Open.
                    Reset();
                }
            }
        }

        /// <summary>
        /// Verifies if the serial port is open.
        /// </summary>
        /// <returns>
        /// True if the connection is open, false otherwise.
        /// </returns>
        public override bool IsOpen()
        {
            if (this.mSerialPort != null)
            {
                try
                {
                    // IsOpen may throw on a disposed port; that case is reported as closed.
                    return (this.mSerialPort.IsOpen);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Open the port and start the timer.
        /// </summary>
        public override bool Open()
        {
            // First, check port openess.
            if (this.IsOpen())
            {
                // Close also clears the receive buffers and the timers before the port is opened
                // again.
                Close();
            }

            // If failed opening exeception will be called.
            this.mBoolShouldBeOpen = true;

            this.mSerialPort = new SerialPort();
            // The handler is attached before Open so no bytes are lost between opening and
            // subscribing.
            this.mSerialPort.DataReceived += new SerialDataReceivedEventHandler(this.DataReceived);

            // Port number 3 becomes "COM3".
            this.mSerialPort.PortName = "COM" + ((CommunicationInterfaceConfigSerial)this.mCommunicationInterfaceConfig).PortNum.ToString();
            int intBaudrateValue = 9600;
            switch (((CommunicationInterfaceConfigSerial)this.mCommunicationInterfaceConfig).SerialBaudrate)
            {
                case CommunicationInterfaceConfigSerial.Baudrates.BPS_1200:
                    intBaudrateValue = 1200;
                    break;
                case CommunicationInterfaceConfigSerial.Baudrates.BPS_2400:
                    intBaudrateValue = 2400;
                    break;
                case CommunicationInterfaceConfigSerial.Baudrates.BPS_4800:
                    intBaudrateValue = 4800;
                    break;
                case CommunicationInterfaceConfigSerial.Baudrates.BPS_9600:
                    intBaudrateValue = 9600;
                    break;
                case CommunicationInterfaceConfigSerial.Baudrates.BPS_19200:
                    intBaudrateValue = 19200;
                    break;
                case CommunicationInterfaceConfigSerial.Baudrates.BPS_38400:
                    intBaudrateValue = 38400;
                    break;
                case CommunicationInterfaceConfigSerial.Baudrates.BPS_57600:
                    intBaudrateValue = 57600;
                    break;
                case CommunicationInterfaceConfigSerial.Baudrates.BPS_115200:
                    intBaudrateValue = 115200;
                    break;
                default:
                    intBaudrateValue = 9600;
                    break;
            }
            
            this.mSerialPort.BaudRate = intBaudrateValue;
            this.mSerialPort.DataBits = 8;
            this.mSerialPort.StopBits = StopBits.One;
            this.mSerialPort.Parity = Parity.None;
            this.mSerialPort.Handshake = System.IO.Ports.Handshake.None;
            // Mono's SerialPort never raises DataReceived and throws on the two setters below
            // (their defaults are the values set): there the timer hands the waiting bytes to it.
            this.mTimer.Elapsed -= this.TimerDataReceived;
            if (Type.GetType("Mono.Runtime") != null)
            {
                this.mTimer.Elapsed += this.TimerDataReceived;
            }
            else
            {
                // Raise DataReceived for every single byte, so the frame timer is reset byte by byte.
                this.mSerialPort.ReceivedBytesThreshold = 1;
                // Null bytes are kept; they are needed for framing and data.
                this.mSerialPort.DiscardNull = false;
            }
            this.mSerialPort.RtsEnable = false;
            this.mSerialPort.DtrEnable = false;

            // Throws if the port does not exist or is busy; the timer is then not started, but
            // mBoolShouldBeOpen stays true.
            this.mSerialPort.Open();

            TimerStart();

            return this.IsOpen();
        }

        /// <summary>
        /// Close the port and stop the timer and clear the buffers.
        /// </summary>
        public override bool Close()
        {
            // Cleared first so a Config change while closing does not reopen the port.
            this.mBoolShouldBeOpen = false;
            TimerStop();

            if (IsOpen())
            {
                try
                {
                    try
                    {
                        // Close errors are swallowed so the dispose in the finally still runs.
                        this.mSerialPort.Close();
                    }
                    catch (Exception)
                    {
                        // A failure to close is ignored; the port is disposed below.
                    }
                }
                finally
                {
                    if (this.mSerialPort != null)
                    {
                        this.mSerialPort.Dispose();
                        this.mSerialPort = null;
                    }
                }

                // Frames already buffered are dropped when the port closes, so they cannot be read
                // after Close or Reopen.
                this.mArrayListBufferRx.Clear();
                this.mIntByteCount = 0;
                this.mBoolWaitingForAnswer = false;
                this.mIntTimerAnswer = 0;
                this.mIntTimerFrame = 0;
            }

            return !this.IsOpen();
        }

        /// <summary>
        /// Send an generic array of byte to the serial port.
        /// </summary>
        /// <param name="frameData">Array of bytes to send.</param>
        /// <param name="needAnswer">Informs if is expect an answer for this frame.</param>
        /// <returns>True if successful tx, false otherwise.</returns>
        public override bool SendFrame(byte[] frameData, bool needAnswer)
        {
            if (!this.IsOpen())
            {
                return false;
            }

            try
            {
                // If last frame need answer we need to close the communication line
                // and wait for answer.
                if (needAnswer)
                {
                    // Blocks the caller, polling every TimerPeriod ms, until the pending answer
                    // arrives or the timer clears the flag.
                    while (this.mBoolWaitingForAnswer)
                    {
                        // The loop only ends if something else clears mBoolWaitingForAnswer;
                        // without it this call never returns.
                        System.Threading.Thread.Sleep(this.mCommunicationInterfaceConfig.TimerPeriod);
                    }
                }

                // Write the frame to serial port...
                this.mSerialPort.Write(frameData, 0, frameData.Length);

                // Turn on flags we are waiting for answer and receive the frame timeout...
                this.mBoolWaitingForAnswer = needAnswer;
                this.mIntTimerAnswer = 0;
                this.mIntTimerFrame = 0;

                // Stablish the transmission delay.
                this.mIntTransmitionDelay = this.mCommunicationInterfaceConfig.DelayTransmition;

                return true;
            }
            catch
            {
                // Write errors, including a timeout or a port unplugged mid-write, are reported as
                // false rather than thrown.
                return false;
            }
        }

        /// <summary>
        /// This function check whether the target device ressources are available (actual COM Port). 
        /// </summary>
        /// <returns>
        /// True if the actual embedded serial port object address is available.
        /// </returns>
        protected bool SerialPortCheckDeviceAvailability()
        {
            if (this.mSerialPort != null)
            {
                // Backslashes and quotes are escaped before being put inside the WQL string
                // literal.
                string tPortName = this.mSerialPort.PortName.Replace("\\", "\\\\").Replace("'", "\\'");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM MSSerial_PortName WHERE PortName = '" + tPortName + "'");

                // True when WMI lists at least one port with this exact name.
                if (searcher.Get().Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Timer tick under Mono: runs DataReceived when bytes wait, one tick at a time.
        /// </summary>
        private void TimerDataReceived(object sender, System.Timers.ElapsedEventArgs e)
        {
            SerialPort tSerialPort = this.mSerialPort;
            if (tSerialPort != null && Monitor.TryEnter(tSerialPort))
            {
                try
                {
                    if (tSerialPort.IsOpen && tSerialPort.BytesToRead > 0)
                    {
                        DataReceived(tSerialPort, null);
                    }
                }
                finally
                {
                    Monitor.Exit(tSerialPort);
                }
            }
        }

        /// <summary>
        /// Invoqued from the event DataReceived from serial port object.
        /// </summary>
        /// <param name="sender">Object sending the data.</param>
        /// <param name="e">Event arguments.</param>
        protected virtual void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            int tIntByteCount = 0;
            int tDataFrameByteCount = 0;
            byte tByteRx = 0;

            // The handler can still fire after Close has set the port to null.
            if (this.mSerialPort == null)
            {
                return;
            }

            try
            {
                // We update the transmition delay counter.
                this.mIntTransmitionDelay = this.mCommunicationInterfaceConfig.DelayTransmition;

                // We receive and save all bytes received in buffer.
                while (this.mSerialPort.BytesToRead > 0)
                {
                    // We protect object with monitor from read data in a different thread than
                    // where data arrived.
                    bool mtTaken = false;
                    try
                    {
                        // The frame buffer is shared with the timer and reader threads; each byte
                        // is handled under the lock.
                        Monitor.Enter(this.mObjectLockerActualFrame, ref mtTaken);

                        tByteRx = (byte)this.mSerialPort.ReadByte();

                        // A frame that does not fit in the frame buffer is dropped
                        // and the reception restarts with a new frame.
                        if (this.mIntByteCount >= this.mDataFrameActual.mByteTabData.Length)
                        {
                            this.mIntByteCount = 0;
                        }

                        // To syncronize we trow away any 0x00 that arrives before
                        // 0xFF representing the start of a new frame.
                        if ((this.mIntByteCount == 0) && (tByteRx == 0x00))
                        {
                            continue;
                        }

                        this.mDataFrameActual.mByteTabData[this.mIntByteCount++] = tByteRx;
                        this.mIntTimerFrame = 0;
                        tIntByteCount = this.mIntByteCount;
                        // Byte 1 holds the total frame length; until two bytes have arrived it is
                        // a leftover value, so the check below needs more than one byte.
                        tDataFrameByteCount = (int)this.mDataFrameActual.mByteTabData[1];
                    }
                    finally
                    {
                        if (mtTaken)
                        {
                            System.Threading.Monitor.Exit(this.mObjectLockerActualFrame);
                        }
                    }

                    // We check if all bytes in message arrived to perform buffer
                    // transfer operation.
                    if ((tIntByteCount > 1) && (tIntByteCount == tDataFrameByteCount))
                    {
                        // Called outside the lock; CopyFrameToRxBuffer takes the lock itself.
                        CopyFrameToRxBuffer(InterfaceStatus.PROPERLY_FRAME);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
