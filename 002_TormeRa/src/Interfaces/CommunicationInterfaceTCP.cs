using System;
using System.Net.Sockets;
using System.Threading;

namespace TormeRa.Interfaces
{
    /// <summary>
    /// TCP communication interface.
    /// </summary>
    public class CommunicationInterfaceTCP : CommunicationInterface
    {
        /// <summary>
        /// Socket for TCP communication.
        /// </summary>
        protected Socket mSocket;

        /// <summary>
        /// Costructor.
        /// </summary>
        public CommunicationInterfaceTCP()
        {
            // Replaces the plain config made by the base constructor, so the TCP casts in Name and
            // Open find a TCP config.
            mCommunicationInterfaceConfig = new CommunicationInterfaceConfigTCP();

            // default setting
            (mCommunicationInterfaceConfig as CommunicationInterfaceConfigTCP).DelayTransmition = 0;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="config"></param>
        public CommunicationInterfaceTCP(CommunicationInterfaceConfig config)
            :base(config)
        {
            // The base constructor has already cloned the config, so a wrong type only fails here
            // after construction work is done.
            if (!(config is CommunicationInterfaceConfigTCP))
            {
                throw new CommunicationInterfaceConfigException();
            }
        }

        /// <summary>
        /// Gets the name of the interface.
        /// </summary>
        public override String Name
        {
            get
            {
                String strName = "IP " + (mCommunicationInterfaceConfig as CommunicationInterfaceConfigTCP).IP.ToString() +
                    " Port: " + (mCommunicationInterfaceConfig as CommunicationInterfaceConfigTCP).PortNum.ToString();

                return strName;
            }
        }

        /// <summary>
        /// Gets or sets the interface configuration.
        /// </summary>
        public override CommunicationInterfaceConfig Config
        {
            get
            {
                return (CommunicationInterfaceConfig)mCommunicationInterfaceConfig.Clone();
            }
            set
            {
                if (value is CommunicationInterfaceConfigTCP)
                {
                    // Unlike the base setter, this stores a clone, so later caller edits do not
                    // reach the live config.
                    mCommunicationInterfaceConfig = (CommunicationInterfaceConfigTCP)(value.Clone());
                }
                else
                {
                    throw new CommunicationInterfaceConfigException();
                }

                if (mBoolShouldBeOpen)
                {
                    Reset();
                }
            }
        }

        #region Methods
        /// <summary>
        /// Check if the interface is open and the port has been successfully opened.
        /// </summary>
        public override bool IsOpen()
        {
            // check if socket exists and you're connected
            if ((mSocket != null) && (mSocket.Connected))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Open communication interface. Only port without receiving it to
        /// avoid any data loss.
        /// </summary>
        public override bool Open()
        {
            if (IsOpen())
            {
                Close();
            }

            mBoolShouldBeOpen = true;

            mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            mSocket.Connect((mCommunicationInterfaceConfig as CommunicationInterfaceConfigTCP).IP,
                (int)(mCommunicationInterfaceConfig as CommunicationInterfaceConfigTCP).PortNum);
            // Sends block for at most 200 ms; a timeout throws inside SendFrame and is returned as
            // false.
            mSocket.SendTimeout = 200;

            // start receiving
            mSocket.BeginReceive(mByteTabData, 0, 1024, SocketFlags.None,
              new AsyncCallback(DataReceived), mSocket);

            // start timer
            TimerStart();

            return (IsOpen());
        }
        /// <summary>
        /// Closes the interface.
        /// </summary>
        public override bool Close()
        {
            mBoolShouldBeOpen = false;

            // stop timer
            TimerStop();

            if (IsOpen())
            {
                // Buffers and counters are only reset when a connected socket existed; a dropped
                // socket leaves them as they were.
                mSocket.Disconnect(false);
                mSocket = null;

                // clear buffers
                mArrayListBufferRx.Clear();

                // reset indexes
                mIntByteCount = 0;

                // reset to idle
                mBoolWaitingForAnswer = false;
                mIntTimerAnswer = 0;
                mIntTimerFrame = 0;
            }

            return (!IsOpen());
        }

        /// <summary>
        /// Sends data frame.
        /// </summary>
        /// <param name="frameData">Frame data to be sent.</param>
        public override bool SendFrame(byte[] frameData, bool needAnswer)
        {
            if (IsOpen() == false)
            {
                // we have not opened the port
                return false;
            }

            try
            {
                // send frame
                if (needAnswer)
                {
                    // Waits for the previous answer or its timeout; the timer must be running or
                    // this loop never ends.
                    while (mBoolWaitingForAnswer == true)
                    {
                        Thread.Sleep(mCommunicationInterfaceConfig.TimerPeriod);
                    }
                }

                // send frame
                mSocket.Send(frameData, frameData.Length, SocketFlags.None);
                // indicate
                mBoolWaitingForAnswer = needAnswer;
                // indexes
                mIntTimerAnswer = 0;
                mIntTimerFrame = 0;
                // Starts the pacing delay that IsTransmitionDelayTimeElapsed reports on.
                mIntTransmitionDelay = mCommunicationInterfaceConfig.DelayTransmition;

                return true;
            }
            catch
            {
                // Some error sending data.
                return false;
            }
        }

        /// <summary>
        /// Receiving event.
        /// </summary>
        /// <param name="iAsyncResult"></param>
        protected virtual void DataReceived(IAsyncResult iAsyncResult)
        {
            // data for analize
            int receivedFrameSize = 0;
            int frameSize = 0;
            byte receivedByte = 0;

            // check
            if (mSocket == null)
            {
                return;
            }

            // Receive data.
            try
            {
                int intDataRead = mSocket.EndReceive(iAsyncResult);
                int intIndex = 0;

                // Zero bytes means the remote side closed the connection.
                if (intDataRead == 0)
                {
                    Close();
                    return;
                }

                // reset transmission delay
                mIntTransmitionDelay = mCommunicationInterfaceConfig.DelayTransmition;

                while (intDataRead-- > 0)
                {
                    lock (mObjectLockerActualFrame)
                    {
                        receivedByte = mByteTabData[intIndex++];
                        // Zero bytes between frames are skipped as fill; a zero at any later
                        // position is kept as data.
                        if ((mIntByteCount == 0) && (receivedByte == 0))
                        {
                            continue;
                        }

                        mDataFrameActual.mByteTabData[mIntByteCount++] = (byte)(receivedByte);
                        mIntTimerFrame = 0;

                        receivedFrameSize = mIntByteCount;
                        // Byte 1 is the expected total frame length, counting the bytes before it.
                        frameSize = mDataFrameActual.mByteTabData[1];
                    }

                    //frame was received properly
                    if ((receivedFrameSize > 1) && (receivedFrameSize == frameSize))
                    {
                        // copy from Rx buffer and deactivate
                        this.CopyFrameToRxBuffer(InterfaceStatus.PROPERLY_FRAME);
                    }
                    else if (receivedFrameSize >= mDataFrameActual.mByteTabData.Length)
                    {
                        // frame does not fit into the frame buffer => broken frame
                        this.CopyFrameToRxBuffer(InterfaceStatus.BAD_FRAME);
                    }
                }

                // Receiving is re-armed only after the whole chunk is parsed, so chunks are parsed
                // one at a time, in order.
                mSocket.BeginReceive(mByteTabData, 0, 1024, SocketFlags.None,
                    new AsyncCallback(DataReceived), mSocket);
            }
            catch
            {
                // Any receive or parse error closes the connection and stops further receiving.
                Close();
            }
        }
        #endregion
    }
}
