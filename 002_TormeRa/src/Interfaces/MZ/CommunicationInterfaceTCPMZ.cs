using System;
using System.Net.Sockets;
using System.Threading;

namespace TormeRa.Interfaces.MZ
{
    /// <summary>
    /// TCP interface that parses MZ frames, where 0xFF (IAC) starts a frame and is doubled when
    /// sent as data.
    /// </summary>
    public class CommunicationInterfaceTCPMZ : CommunicationInterfaceTCP
    {
        #region Internal variables.

        /// <summary>
        /// Parser state is kept in fields, so a frame split across several TCP reads resumes where
        /// the last read stopped.
        /// </summary>
        private enum AnalizeState
        {
            SM_ANALIZE_DATA,
            SM_ANALIZE_CMD_PARAM_LENGTH,
            SM_ANALIZE_CMD_FRAME_ID,
            SM_ANALIZE_CMD_PARAM_READ,
            SM_ANALIZE_CMD_EXEC_CMD,
        };

        /// <summary>
        /// Internal machine-state variable used in frame analyzing state.
        /// </summary>
        private AnalizeState m_analizeState;

        /// <summary>
        /// Stores last received byte to analyze frame overhead detection.
        /// </summary>
        private byte m_receivedLastByte; 

        /// <summary>
        /// Stores couter of the amount of data bytes to read in this frame.
        /// This couter induces if the there is more data to be readed.
        /// </summary>
        private int m_byteCountOfDataToReceive; 

        #endregion

        #region Constructors.

        /// <summary>
        /// Empty default constructor.
        /// </summary>
        public CommunicationInterfaceTCPMZ()
        {
        }

        /// <summary>
        /// Default constructor overloading with configuration parameter.
        /// </summary>
        /// <param name="config">Interface configuration.</param>
        public CommunicationInterfaceTCPMZ(CommunicationInterfaceConfig config)
            :base (config)
        {
        }

        #endregion

        #region Protected methods.

        protected override void DataReceived(IAsyncResult iAsyncResult)
        {
            // 255 is FrameMZ.IAC; a single one marks a frame start and a doubled one is a data
            // byte.
            const byte MZ_FRAMING_OVERHEAD_BYTE = 255;

            int receivedBytes = 0;
            InterfaceStatus status = InterfaceStatus.PROPERLY_FRAME;
            byte tByteRx = 0;

            // The socket is null after Close; a late callback must not touch it.
            if (this.mSocket == null)
            {
                return;
            }

            try
            {
                // Ensure all receiving data.
                int tIntNumberOfBytesReceived = this.mSocket.EndReceive(iAsyncResult);

                // Zero bytes means the remote peer closed the connection.
                if (tIntNumberOfBytesReceived == 0)
                {
                    Close();
                    return;
                }

                // Reset timer time control variables.
                this.mIntTransmitionDelay = this.mCommunicationInterfaceConfig.DelayTransmition;
                this.mIntTimerFrame = 0;

                /*
                 * In this loop we implement an state machine to read and indentify bytes of this protocol,
                 * which has a byte overhead process minimizing network load, where 255 is IAC.
                 */
                while (tIntNumberOfBytesReceived > receivedBytes)
                {
                    bool mtTaken = false;
                    try
                    {
                        Monitor.Enter(this.mObjectLockerActualFrame, ref mtTaken);

                        switch (m_analizeState)
                        {
                            /* STATE: Data byte analize... */
                            case AnalizeState.SM_ANALIZE_DATA:
                                tByteRx = mByteTabData[receivedBytes++]; // next byte analized in the buffer.
                                if (tByteRx == MZ_FRAMING_OVERHEAD_BYTE)
                                {
                                    // A doubled 0xFF outside a frame is reset to 0, so the next
                                    // byte is not taken as a frame start.
                                    if (m_receivedLastByte == MZ_FRAMING_OVERHEAD_BYTE)
                                    {
                                        tByteRx = 0; // discard byte for resync...
                                    }
                                }
                                else
                                {
                                    // A non-IAC byte right after an IAC is the command byte of a
                                    // new frame.
                                    if (m_receivedLastByte == MZ_FRAMING_OVERHEAD_BYTE)
                                    {
                                        // First byte of the frame.
                                        mIntByteCount = 0;
                                        // The buffer is rebuilt from index 0 as [IAC, command].
                                        this.mDataFrameActual.mByteTabData[mIntByteCount++] = MZ_FRAMING_OVERHEAD_BYTE;
                                        this.mDataFrameActual.mByteTabData[mIntByteCount++] = tByteRx;

                                        // Indetify protocol byte overhead processing.
                                        m_analizeState = AnalizeState.SM_ANALIZE_CMD_PARAM_LENGTH;
                                    }
                                    else
                                    {
                                        // Syncronism lost...
                                    }
                                }

                                m_receivedLastByte = tByteRx; // stores last byte.
                                break;

                            /* STATE: Command parameter length analize... */
                            case AnalizeState.SM_ANALIZE_CMD_PARAM_LENGTH:
                                tByteRx = mByteTabData[receivedBytes++]; // next byte analized in the buffer.
                                // An IAC or a length over LENGTH_DATA_MAX (90) cannot be a valid
                                // length; the frame is closed as BAD_FRAME.
                                if ((tByteRx == MZ_FRAMING_OVERHEAD_BYTE) || (tByteRx > FrameMZ.LENGTH_DATA_MAX))
                                {
                                    // A bad frame is still delivered at minimum length with data
                                    // length 0, so readers get a BAD_FRAME entry rather than
                                    // silence.
                                    mIntByteCount = FrameMZ.LENGTH_FRAME_COMMAND_MIN;
                                    this.mDataFrameActual.mByteTabData[FrameMZ.INDEX_DATA_LENGTH] = 0x00;
                                    m_byteCountOfDataToReceive = 0;
                                    m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                    status = InterfaceStatus.BAD_FRAME;
                                }
                                else
                                {
                                    // Store parameter length byte...
                                    this.mDataFrameActual.mByteTabData[mIntByteCount++] = tByteRx;
                                    // Counts decoded data bytes; a doubled IAC counts once.
                                    m_byteCountOfDataToReceive = tByteRx;
                                    m_analizeState = AnalizeState.SM_ANALIZE_CMD_FRAME_ID;
                                }

                                m_receivedLastByte = tByteRx; // stores last byte.
                                break;

                            /* STATE: Frame ID analize... */
                            case AnalizeState.SM_ANALIZE_CMD_FRAME_ID:
                                tByteRx = mByteTabData[receivedBytes++]; // next byte analized in the buffer.
                                // An IAC in an ID byte is invalid because RegenerateFrameID never
                                // makes one.
                                if ((tByteRx == MZ_FRAMING_OVERHEAD_BYTE))
                                {
                                    mIntByteCount = FrameMZ.LENGTH_FRAME_COMMAND_MIN;
                                    this.mDataFrameActual.mByteTabData[FrameMZ.INDEX_DATA_LENGTH] = 0x00;
                                    m_byteCountOfDataToReceive = 0;
                                    m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                    status = InterfaceStatus.BAD_FRAME;
                                }
                                else
                                {
                                    // Store frame ID byte...
                                    this.mDataFrameActual.mByteTabData[mIntByteCount++] = tByteRx;
                                    // Two ID bytes bring the count to 5 (IAC, command, length, ID
                                    // high, ID low).
                                    if (mIntByteCount == FrameMZ.LENGTH_FRAME_COMMAND_MIN)
                                    {
                                        // Length 0 means the frame ends with the ID bytes.
                                        if (m_byteCountOfDataToReceive > 0)
                                        {
                                            m_analizeState = AnalizeState.SM_ANALIZE_CMD_PARAM_READ;
                                        }
                                        else
                                        {
                                            m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                        }
                                    }
                                }

                                m_receivedLastByte = tByteRx; // stores last byte.
                                break;

                            /* STATE: Frame parameter read... */
                            case AnalizeState.SM_ANALIZE_CMD_PARAM_READ:
                                // Reads the rest of this chunk directly; a frame that goes past
                                // the chunk resumes here on the next read.
                                while (receivedBytes < tIntNumberOfBytesReceived)
                                {
                                    tByteRx = mByteTabData[receivedBytes++]; // next byte analized in the buffer.

                                    // A frame that does not fit in the frame buffer is bad.
                                    if (mIntByteCount >= this.mDataFrameActual.mByteTabData.Length)
                                    {
                                        mIntByteCount = FrameMZ.LENGTH_FRAME_COMMAND_MIN;
                                        this.mDataFrameActual.mByteTabData[FrameMZ.INDEX_DATA_LENGTH] = 0x00;
                                        m_byteCountOfDataToReceive = 0;
                                        m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                        status = InterfaceStatus.BAD_FRAME;
                                        break;
                                    }

                                    // Store parameter byte...
                                    this.mDataFrameActual.mByteTabData[mIntByteCount++] = tByteRx;

                                    if (tByteRx == MZ_FRAMING_OVERHEAD_BYTE)
                                    {
                                        // The second IAC of a pair counts as one data byte, and
                                        // the saved last byte becomes 0 so a third IAC begins a
                                        // new pair.
                                        if (m_receivedLastByte == MZ_FRAMING_OVERHEAD_BYTE)
                                        {
                                            tByteRx = 0;
                                            m_byteCountOfDataToReceive--;
                                        }
                                    }
                                    else
                                    {
                                        // A lone IAC followed by another byte breaks the escape
                                        // rule; the frame is marked bad, and that byte is read
                                        // again as the start of the next frame.
                                        if (m_receivedLastByte == MZ_FRAMING_OVERHEAD_BYTE)
                                        {
                                            receivedBytes--;
                                            tByteRx = MZ_FRAMING_OVERHEAD_BYTE;
                                            mIntByteCount = FrameMZ.LENGTH_FRAME_COMMAND_MIN;
                                            this.mDataFrameActual.mByteTabData[FrameMZ.INDEX_DATA_LENGTH] = 0x00;
                                            m_byteCountOfDataToReceive = 0;
                                            m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                            status = InterfaceStatus.BAD_FRAME;
                                            break;
                                        }
                                        else
                                        {
                                            // A lone IAC is not counted yet; it is counted when
                                            // its pair arrives.
                                            m_byteCountOfDataToReceive--;
                                        }
                                    }

                                    if (m_byteCountOfDataToReceive == 0)
                                    {
                                        m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                        break;
                                    }

                                    m_receivedLastByte = tByteRx; // stores last byte.
                                }

                                break;

                            /* STATE: Frame complete... */
                            case AnalizeState.SM_ANALIZE_CMD_EXEC_CMD:
                                // A frame shorter than the header is dropped and not delivered.
                                if (mIntByteCount >= FrameMZ.LENGTH_FRAME_COMMAND_MIN)
                                {
                                    CopyFrameToRxBuffer(status);
                                }

                                status = InterfaceStatus.PROPERLY_FRAME;
                                m_analizeState = AnalizeState.SM_ANALIZE_DATA;
                                break;
                        }

                        // Repeats the per-case store; this keeps the last byte correct for states
                        // that do not store it.
                        m_receivedLastByte = tByteRx; // stores last byte.
                    }
                    finally
                    {
                        // Release the monitor lock.
                        if (mtTaken)
                            Monitor.Exit(this.mObjectLockerActualFrame);
                    }
                }

                // A frame completed by the last byte of the chunk is delivered here, not on the
                // next read.
                if ((mIntByteCount >= FrameMZ.LENGTH_FRAME_COMMAND_MIN) && (m_analizeState == AnalizeState.SM_ANALIZE_CMD_EXEC_CMD))
                {
                    CopyFrameToRxBuffer(status);

                    m_analizeState = AnalizeState.SM_ANALIZE_DATA;
                }

                this.mIntTimerFrame = 0;
                // Receives again into the same 1024-byte buffer; the parser must finish reading it
                // before this call.
                mSocket.BeginReceive(this.mByteTabData, 0, 1024,
                    SocketFlags.None, new AsyncCallback(DataReceived), this.mSocket);
            }
            catch
            {
                // Any socket or parse error closes the connection.
                Close();
            }
        }

        /// <summary>
        /// This method overload extends base method to include
        /// frame ID comparison criteria beside the transmitted command.
        /// It check if the actual frame was an answer and copy in the
        /// correct reception frame bufffer.
        /// </summary>
        /// <param name="status">Frame status.</param>
        protected override void CopyFrameToRxBuffer(InterfaceStatus status)
        {
            int tIntByteCount;
            byte[] tDataByteArray;
            int i;

            bool mtTaken = false;
            try
            {
                Monitor.Enter(this.mObjectLockerActualFrame, ref mtTaken);
                // The count is read under the lock, then the lock is released while the array is
                // allocated.
                tIntByteCount = this.mIntByteCount;
            }
            finally
            {
                if (mtTaken)
                {
                    Monitor.Exit(this.mObjectLockerActualFrame);
                }
            }

            // This protection is to always create frames with at least essential message
            // overhead and have good structure.
            if (tIntByteCount > FrameMZ.LENGTH_FRAME_COMMAND_MIN)
            {
                tDataByteArray = new byte[tIntByteCount];
            }
            else
            {
                tDataByteArray = new byte[FrameMZ.LENGTH_FRAME_COMMAND_MIN];

                tDataByteArray[0] = FrameMZ.IAC;
                tDataByteArray[FrameMZ.INDEX_DATA_LENGTH] = 0x00;
            }

            // Copy the current frame content from internal buffer for the correct location.
            mtTaken = false;
            try
            {
                Monitor.Enter(this.mObjectLockerActualFrame, ref mtTaken);

                for (i = 0; i < tIntByteCount; ++i)
                {
                    tDataByteArray[i] = this.mDataFrameActual.mByteTabData[i];
                }

                // Clearing the length byte and count makes the buffer ready for the next frame.
                this.mDataFrameActual.mByteTabData[FrameMZ.INDEX_DATA_LENGTH] = 0x00;
                this.mIntByteCount = 0;
            }
            finally
            {
                if (mtTaken)
                {
                    Monitor.Exit(this.mObjectLockerActualFrame);
                }
            }

            CommunicationInterface.DataFrame tDataFrame = new CommunicationInterface.DataFrame();
            tDataFrame.mByteTabData = tDataByteArray;
            tDataFrame.mInterfaceStatus = status;

            // Any frame, whether it is the answer or not, ends the wait started by SendFrame.
            this.mBoolWaitingForAnswer = false;
            this.mIntTimerAnswer = 0;

            // Synchronous mode queues the frame for polling; asynchronous mode raises
            // FrameReceived on the receive thread.
            if (!this.mBoolAsync)
            {
                // Add the current frame to the reception buffer.
                mtTaken = false;
                try
                {
                    Monitor.Enter(this.mObjectLockerActualFrame, ref mtTaken);
                    this.mArrayListBufferRx.Add(tDataFrame);
                }
                finally
                {
                    if (mtTaken)
                    {
                        Monitor.Exit(this.mObjectLockerActualFrame);
                    }
                }
            }
            else
            {
                // Deliver the frame to the asynchronous listener.
                if (FrameReceived != null)
                    FrameReceived(tDataFrame);
            }
        }

        #endregion
    }
}
