using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Timers;

namespace TormeRa.Interfaces
{
    /// <summary>
    /// Communication interface.
    /// </summary>
    public class CommunicationInterface
    {
        #region Declaration

        /// <summary>
        /// Private data.
        /// </summary>
        protected CommunicationInterfaceConfig mCommunicationInterfaceConfig;

        /// <summary>
        /// Timers.
        /// </summary>
        protected int mIntTimerFrame;
        /// <summary>
        /// Timer answer.
        /// </summary>
        protected int mIntTimerAnswer;
        /// <summary>
        /// Transmition delay.
        /// </summary>
        protected int mIntTransmitionDelay;

        /// <summary>
        /// Timer.
        /// </summary>
        protected Timer mTimer;

        /// <summary>
        /// Buffers.
        /// </summary>
        protected ArrayList mArrayListBufferRx;

        /// <summary>
        /// Indexes.
        /// </summary>
        protected int mIntByteCount;

        /// <summary>
        /// Actual RxFrame.
        /// </summary>
        protected DataFrame mDataFrameActual;

        /// <summary>
        /// Locker.
        /// </summary>
        protected Object mObjectLockerBuffer;
        protected Object mObjectLockerActualFrame;

        /// <summary>
        /// Status indicators.
        /// </summary>
        protected bool mBoolShouldBeOpen;
        protected bool mBoolWaitingForAnswer;
        protected bool mBoolAsync;

        /// <summary>
        /// Data buffer.
        /// </summary>
        protected byte[] mByteTabData;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public CommunicationInterface()
        {
            //buffers
            mArrayListBufferRx = new ArrayList();
            mArrayListBufferRx.Clear();

            //init actual frame
            mDataFrameActual.mByteTabData = new byte[1024];
            // Byte 1 of a frame holds its total length; 255 here means no length has been read
            // yet.
            mDataFrameActual.mByteTabData[1] = 255;
            // The working frame starts empty, so a status read before any receive reports
            // BUFFER_EMPTY.
            mDataFrameActual.mInterfaceStatus = InterfaceStatus.BUFFER_EMPTY;

            //lockers
            mObjectLockerBuffer = new Object();
            mObjectLockerActualFrame = new Object();

            //config
            mCommunicationInterfaceConfig = new CommunicationInterfaceConfig();

            //timer
            mTimer = new Timer();
            // AutoReset keeps the tick repeating; the answer, frame and transmission-delay
            // counters all advance only on these ticks.
            mTimer.AutoReset = true;
            mTimer.Elapsed += new ElapsedEventHandler(OnTimerEvent);

            // Socket receive scratch buffer, separate from the frame being assembled; receives
            // always ask for up to 1024 bytes into it.
            mByteTabData = new byte[1024];
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tCommunicationInterfaceConfig"></param>
        public CommunicationInterface(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
        {
            //buffers
            mArrayListBufferRx = new ArrayList();
            mArrayListBufferRx.Clear();

            //init actual frame
            mDataFrameActual.mByteTabData = new byte[1024];
            mDataFrameActual.mByteTabData[1] = 255;
            mDataFrameActual.mInterfaceStatus = InterfaceStatus.BUFFER_EMPTY;

            //lockers
            mObjectLockerBuffer = new Object();
            mObjectLockerActualFrame = new Object();

            //config
            mCommunicationInterfaceConfig = (CommunicationInterfaceConfig)tCommunicationInterfaceConfig.Clone();

            //timer
            mTimer = new Timer();
            mTimer.AutoReset = true;
            mTimer.Elapsed += new ElapsedEventHandler(OnTimerEvent);

            mByteTabData = new byte[1024];
        }

        /// <summary>
        /// Gets the name of the interface.
        /// </summary>
        public virtual String Name
        {
            get
            {
                return "Communication interface";
            }
        }

        #region Properties

        /// <summary>
        /// Gets the period rate of internal timer.
        /// </summary>
        public int TimerPeriod
        {
            get
            {
                return mCommunicationInterfaceConfig.TimerPeriod;
            }
        }
        /// <summary>
        /// Gets the answer timeout.
        /// </summary>
        public int AnswerTimeout
        {
            get
            {
                return mCommunicationInterfaceConfig.TimeoutAnswer;
            }
        }
        /// <summary>
        /// Gets the frame timeout.
        /// </summary>
        public int FrameTimeout
        {
            get
            {
                return mCommunicationInterfaceConfig.TimeoutFrame;
            }
        }

        /// <summary>
        /// Gets or sets the interface configuration.
        /// </summary>
        public virtual CommunicationInterfaceConfig Config
        {
            get
            {
                return (CommunicationInterfaceConfig)mCommunicationInterfaceConfig.Clone();
            }
            set
            {
                // Unlike the getter, this stores the caller's object itself, so the caller's later
                // edits reach the live config.
                mCommunicationInterfaceConfig = value;
                // A new config only takes effect on an open interface through Close and Open; a
                // closed one just keeps it for the next Open.
                if (mBoolShouldBeOpen)
                {
                    Reset();
                }
            }
        }

        /// <summary>
        /// Gets or sets the async property.
        /// </summary>
        public bool AsyncEnabled
        {
            get
            {
                return mBoolAsync;
            }
            set
            {
                // Only the switch from buffered to async drains the queue; switching async off
                // leaves later frames to queue normally.
                if (mBoolAsync == false)
                {
                    if (value == true)
                    {
                        // The flag is set before draining, so frames completed during the drain go
                        // straight to the callback instead of the queue.
                        mBoolAsync = value;

                        // handle frames remaining in the buffer
                        while (IsAnswerReady() == true)
                        {
                            DataFrame dataFrameActual;
                            dataFrameActual.mInterfaceStatus = (InterfaceStatus)(GetStatus());
                            dataFrameActual.mByteTabData = ReceiveFrame();
                            if ((FrameReceived != null) && (dataFrameActual.mByteTabData != null))
                            {
                                FrameReceived(dataFrameActual);
                            }
                        }
                    }
                }
                mBoolAsync = value;
            }
        }

        public bool IsTransmitionDelayTimeElapsed
        {
            get
            {
                // The delay is counted down by timer ticks and reloaded on every send and receive,
                // so it reads elapsed only once no traffic has happened for that long.
                if (mIntTransmitionDelay > 0)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Check if the interface is open and the port has been successfully opened.
        /// </summary>
        public virtual bool IsOpen()
        {
            return false;
        }
        /// <summary>
        /// Open communication interface. Only port without receiving it to
        /// avoid any data loss.
        /// </summary>
        public virtual bool Open()
        {
            mBoolShouldBeOpen = true;
            return true;
        }
        /// <summary>
        /// Closes the interface.
        /// </summary>
        public virtual bool Close()
        {
            mBoolShouldBeOpen = false;
            return true;
        }
        /// <summary>
        /// Perform reset.
        /// </summary>
        public bool Reset()
        {
            // A closed interface is not reopened by Reset; it returns false instead.
            if (mBoolShouldBeOpen)
            {
                Close();
                return Open();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends data frame and awaits an answer.
        /// </summary>
        /// <param name="frameData">Frame data to be sent.</param>
        public bool SendFrame(byte[] frameData)
        {
            return this.SendFrame(frameData, true);
        }
        /// <summary>
        /// Sends data frame.
        /// </summary>
        /// <param name="frameData">Frame data to be sent.</param>
        public virtual bool SendFrame(byte[] frameData, bool needAnswer)
        {
            return true;
        }

        /// <summary>
        /// Receive the next frame of received buffer.
        /// </summary>
        public byte[] ReceiveFrame()
        {
            // check if buffer is not empty
            int intBufferSize;

            // Every buffer access uses the frame locker; the separate buffer locker is never
            // taken.
            lock (mObjectLockerActualFrame)
            {
                intBufferSize = mArrayListBufferRx.Count;
            }

            // copy data to array of bytes
            if (intBufferSize > 0)
            {
                DataFrame dFrame;

                // lock data frame
                lock (mObjectLockerActualFrame)
                {
                    dFrame = (DataFrame)(mArrayListBufferRx[0]);
                    mArrayListBufferRx.RemoveAt(0);
                }

                // Returns only the bytes; the frame's status must be read with GetStatus before
                // this call, since both look at the head of the queue.
                return dFrame.mByteTabData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets status of the interface.
        /// </summary>
        public int GetStatus()
        {
            // check if buffer is not empty
            int intBufferSize;

            lock (mObjectLockerActualFrame)
            {
                intBufferSize = mArrayListBufferRx.Count;
            }

            // send status
            if (intBufferSize > 0)
            {
                int intInterfaceStatus;

                // lock data frame
                lock (mObjectLockerActualFrame)
                {
                    // Reports the status of the oldest queued frame without removing it, so the
                    // next ReceiveFrame returns that same frame.
                    intInterfaceStatus = (int)(((DataFrame)mArrayListBufferRx[0]).mInterfaceStatus);
                }

                return intInterfaceStatus;
            }
            else
            {
                int actualIndex;

                // With an empty queue, a partly received frame takes precedence over waiting for
                // an answer.
                actualIndex = mIntByteCount;

                if (actualIndex > 0)
                {
                    return (int)InterfaceStatus.FRAME_RECEIVING;
                }
                else
                {
                    if (mBoolWaitingForAnswer)
                    {
                        return (int)InterfaceStatus.ANSWER_AWAITING;
                    }
                }
            }

            return (int)InterfaceStatus.BUFFER_EMPTY;
        }
        /// <summary>
        /// Identify if an answer is ready in the buffer.
        /// </summary>
        public bool IsAnswerReady()
        {
            InterfaceStatus status = (InterfaceStatus)(GetStatus());
            // Any status that belongs to a completed frame counts as ready, including timeouts and
            // broken frames.
            if ((status == InterfaceStatus.ANSWER_AWAITING) 
                || (status == InterfaceStatus.BUFFER_EMPTY) 
                || (status == InterfaceStatus.FRAME_RECEIVING))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Clear buffers.
        /// </summary>
        public void ClearBuffers()
        {
            // buffer
            lock (mObjectLockerActualFrame)
            {
                mArrayListBufferRx.Clear();
            }

            // clear index
            lock (mObjectLockerActualFrame)
            {
                mIntByteCount = 0;
            }

            // clear flags
            mBoolWaitingForAnswer = false;
        }

        /// <summary>
        /// Starts timer.
        /// </summary>
        protected void TimerStart()
        {
            // check if timer is already started
            if (mTimer.Enabled)
            {
                mTimer.Stop();
            }

            // update interval
            mTimer.Interval = mCommunicationInterfaceConfig.TimerPeriod;

            // start
            mTimer.Start();
        }
        /// <summary>
        /// Stops timer.
        /// </summary>
        protected void TimerStop()
        {
            // stop timer
            if (mTimer.Enabled)
            {
                mTimer.Stop();
            }
        }


        /// <summary>
        /// Copy frame to buffer.
        /// </summary>
        /// <param name="status">Status of interface.</param>
        protected virtual void CopyFrameToRxBuffer(InterfaceStatus status)
        {
            int actualIndex;

            // get actual index
            lock (mObjectLockerActualFrame)
            {
                actualIndex = mIntByteCount;
            }

            // copy actual frame
            byte[] byteTabRxBuffer;

            // Frames of 0 or 1 bytes are padded to 2 bytes with byte 1 set to the real count, so
            // every queued frame has a readable length byte.
            if (actualIndex > 1)
            {
                byteTabRxBuffer = new byte[actualIndex];
            }
            else
            {
                byteTabRxBuffer = new byte[2];
                byteTabRxBuffer[1] = (byte)(actualIndex);
            }

            // copy RX data to buffer
            lock (mObjectLockerActualFrame)
            {
                for (int i = 0; i < actualIndex; i++)
                {
                    byteTabRxBuffer[i] = mDataFrameActual.mByteTabData[i];
                }
                // Byte 1 is cleared so the base receive loop does not match the old length against
                // the next frame's byte count.
                mDataFrameActual.mByteTabData[1] = 0;

                // reset indexes
                mIntByteCount = 0;
                mIntTimerFrame = 0;
            }

            DataFrame dataFrame;

            // copy answers to buffer
            dataFrame = new DataFrame();
            dataFrame.mByteTabData = byteTabRxBuffer;
            dataFrame.mInterfaceStatus = status;

            // reset to idle
            mBoolWaitingForAnswer = false;
            // Any completed frame, good or timed out, ends the wait, so SendFrame callers waiting
            // for an answer are released.
            mIntTimerAnswer = 0;

            // add to buffer
            if (!mBoolAsync)
            {
                lock (mObjectLockerActualFrame)
                {
                    mArrayListBufferRx.Add(dataFrame);
                }
            }
            else
            {
                // In async mode the callback runs on the receive or timer thread, outside the
                // lock.
                if (FrameReceived != null)
                {
                    FrameReceived(dataFrame);
                }
            }
        }
        /// <summary>
        /// Timer Tick event.
        /// </summary>
        private void OnTimerEvent(Object sender, ElapsedEventArgs e)
        {
            // timeout in waiting for answer
            if (mBoolWaitingForAnswer)
            {
                // Counts elapsed time in milliseconds by adding one period per tick; e.g. a 10 ms
                // period and 100 ms timeout fire on the 11th tick, at 110 ms.
                mIntTimerAnswer += mCommunicationInterfaceConfig.TimerPeriod;
                if (mIntTimerAnswer > mCommunicationInterfaceConfig.TimeoutAnswer)
                {
                    // copy to rx buffer because of timeout
                    CopyFrameToRxBuffer(InterfaceStatus.ANSWER_TIMEOUT);
                }
            }

            // timeout in receiving of port frame
            if (mIntByteCount > 0)
            {
                // Reset to zero on every received byte, so this times only silence inside a frame
                // rather than the whole frame.
                mIntTimerFrame += mCommunicationInterfaceConfig.TimerPeriod;
                if (mIntTimerFrame > mCommunicationInterfaceConfig.TimeoutFrame)
                {
                    // copy to rx buffer because of freeze
                    CopyFrameToRxBuffer(InterfaceStatus.FRAME_TIMEOUT);
                }
            }

            // transmission delay
            if (mIntTransmitionDelay > 0)
            {
                // Can go below zero; any value of zero or less counts as elapsed.
                mIntTransmitionDelay -= mCommunicationInterfaceConfig.TimerPeriod;
            }
        }
        #endregion

        #region Embedded types
        /// <summary>
        /// Interface states.
        /// </summary>
        public enum InterfaceStates
        {
            /// <summary>
            /// Represents the closed state.
            /// </summary>
            INTERFACE_CLOSED = 0,
            /// <summary>
            /// Represents the open state.
            /// </summary>
            INTERFACE_OPEN
        };


        /// <summary>
        /// Port types.
        /// </summary>
        public enum InterfaceType
        {
            /// <summary>
            /// TCP.
            /// </summary>
            TCP,
            /// <summary>
            /// Serial.
            /// </summary>
            SERIAL
        }
        /// <summary>
        /// Port status.
        /// </summary>
        public enum InterfaceStatus
        {
            /// <summary>
            /// Buffer is empty.
            /// </summary>
            BUFFER_EMPTY,
            /// <summary>
            /// Properly frame.
            /// </summary>
            PROPERLY_FRAME,
            /// <summary>
            /// Broken frame. Check sum wrong.
            /// </summary>
            BAD_FRAME,
            /// <summary>
            /// Frame is in the progress of receiving.
            /// </summary>
            FRAME_RECEIVING,
            /// <summary>
            /// Frame was sent, waiting for answer.
            /// </summary>
            ANSWER_AWAITING,
            /// <summary>
            /// Frame timeout.
            /// </summary>
            FRAME_TIMEOUT,
            /// <summary>
            /// Answer timeout.
            /// </summary>
            ANSWER_TIMEOUT,
            /// <summary>
            /// CRC error.
            /// </summary>
            CRC_ERROR,
            /// <summary>
            /// Transmit error.
            /// </summary>
            TRANSMISSION_ERROR,
            /// <summary>
            /// Device Busy.
            /// </summary>
            DEVICE_BUSY,
            /// <summary>
            /// Unable to transmit.
            /// </summary>
            UNABLE_TO_TRANSMIT
        }

        /// <summary>
        /// Struct for buffers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DataFrame
        {
            /// <summary>
            /// Both fields are set together whenever a frame is queued or passed to FrameReceived.
            /// </summary>
            public byte[] mByteTabData;
            public InterfaceStatus mInterfaceStatus;
        }

        /// <summary>
        /// Event arguments for a change of the interface state.
        /// </summary>
        public class InterfaceStateChangedEventArgs : EventArgs
        {
            public InterfaceStateChangedEventArgs(InterfaceStates interfaceState)
            {
                mInterfaceState = interfaceState;
            }

            InterfaceStates mInterfaceState;

            public InterfaceStates State
            {
                get
                {
                    return mInterfaceState;
                }
            }
        }

        /// <summary>
        /// Event arguments, that are sent with FrameReceived event.
        /// </summary>
        public class FrameReceivedEventArgs : EventArgs
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="frame"></param>
            public FrameReceivedEventArgs(Frame frame, InterfaceStatus interfaceStatus)
            {
                mFrame = frame;
                mInterfaceStatus = interfaceStatus;
                mDateTime = DateTime.Now;
            }

            /// <summary>
            /// Frame MIWI.
            /// </summary>
            private Frame mFrame;
            /// <summary>
            /// Interface status.
            /// </summary>
            private InterfaceStatus mInterfaceStatus;
            /// <summary>
            /// Time of receiving the frame.
            /// </summary>
            private DateTime mDateTime;

            /// <summary>
            /// Gets received frame.
            /// </summary>
            public Frame Frame
            {
                get
                {
                    return mFrame;
                }
            }
            /// <summary>
            /// Gets status of communicaton interface.
            /// </summary>
            public InterfaceStatus Status
            {
                get
                {
                    return mInterfaceStatus;
                }
            }
            /// <summary>
            /// Gets the datetime of receiving frame.
            /// </summary>
            public DateTime Datetime
            {
                get
                {
                    return mDateTime;
                }
            }
        }

        /// <summary>
        /// Delegate used in events FrameReceived.
        /// </summary>
        /// <param name="agr1"></param>
        public delegate void DelegateVoidFuncDataFrame(DataFrame agr1);
        /// <summary>
        /// Delegate use in FrameReceived event. [sender, EventArgs].
        /// </summary>
        public delegate void EventHandlerSenderFrameReceivedEventArgs(object sender, FrameReceivedEventArgs e);

        #endregion

        /// <summary>
        /// Event that occurs when receive frame.
        /// </summary>
        public DelegateVoidFuncDataFrame FrameReceived;
    }
}
