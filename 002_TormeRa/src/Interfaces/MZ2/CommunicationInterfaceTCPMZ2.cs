/*
 * Receives a byte-stuffed stream over the inherited TCP socket and splits it into frames with a
 * state machine whose state stays in fields between receive callbacks, so a frame cut across
 * several socket reads is continued on the next one. DataReceived decodes each chunk from the
 * shared receive array into the shared frame array. It hands each complete or broken frame to
 * CopyFrameToRxBuffer, which copies the gathered bytes into a DataFrame and either queues it for
 * ReceiveFrame or raises FrameReceived in async mode. The base timer still reads the byte count
 * and frame timer that both methods reset.
 */
using System;
using System.Net.Sockets;

namespace TormeRa.Interfaces.MZ2
{
    public class CommunicationInterfaceTCPMZ2: CommunicationInterfaceTCP
    {

        /// <summary>
        /// Parser phases: hunting for a start marker, collecting the header up to the two length
        /// bytes, reading the announced data, and emitting the frame; the emit phase consumes no
        /// input.
        /// </summary>
        private enum AnalizeState { SM_ANALIZE_DATA, SM_ANALIZE_CMD_STATUS, SM_ANALIZE_CMD_PARAM_READ, SM_ANALIZE_CMD_EXEC_CMD };

        /// <summary>
        /// Kept in a field rather than a local so parsing resumes where the previous socket read
        /// stopped.
        /// </summary>
        private AnalizeState m_analizeState = AnalizeState.SM_ANALIZE_DATA;

        /// <summary>
        /// Previous byte, used to tell a start marker (0xff followed by another value) from an
        /// escaped 0xff (0xff 0xff).
        /// </summary>
        private byte m_receivedLastByte = 0;

        /// <summary>
        /// Data bytes still owed to the current frame, counted after unescaping; set from the
        /// header length and decremented in the parameter phase.
        /// </summary>
        private Int32 m_byteCountOfDataToReceive = 0;

        public CommunicationInterfaceTCPMZ2():base()
        {
        }

        public CommunicationInterfaceTCPMZ2(CommunicationInterfaceConfig config)
            : base(config)
        {
        }

        #region Methods
        /// <summary>
        /// Receiving event.
        /// </summary>
        /// <param name="iAsyncResult"></param>
        protected override void DataReceived(IAsyncResult iAsyncResult)
        {
            int receivedFrameBytesRead = 0;

            // Status for the next emitted frame; set to BAD_FRAME when a frame breaks and back to
            // PROPERLY_FRAME once that frame is emitted.
            InterfaceStatus frameStatus = InterfaceStatus.PROPERLY_FRAME;


            byte receivedIntByte = 0;

            // check
            if (mSocket == null)
            {
                return;
            }

            // Receive data.
            try
            {
                // Completes the read started in Open or at the end of the previous call; the bytes
                // are in mByteTabData from index 0.
                Int32 receivedBytesThisTime = mSocket.EndReceive(iAsyncResult);

                // The peer closed the connection, so the interface is closed and no further read
                // is started.
                if (receivedBytesThisTime == 0)
                {
                    this.Close();
                    return;
                }

                // reset transmission delay
                mIntTransmitionDelay = mCommunicationInterfaceConfig.DelayTransmition;

                // reset frame timeout
                mIntTimerFrame = 0;

                // Each pass consumes one byte, except the parameter phase, which drains as many as
                // it can, and the emit phase, which consumes none.
                while (receivedBytesThisTime > receivedFrameBytesRead)
                {
                    // CopyFrameToRxBuffer takes this same lock; C# locks are re-entrant for one
                    // thread, so the call does not block, but a FrameReceived handler raised from
                    // the emit phase runs with the lock held.
                    lock (mObjectLockerActualFrame)
                    {
                        switch (m_analizeState)
                        {
                            case AnalizeState.SM_ANALIZE_DATA:   // received data, not command
                                receivedIntByte = mByteTabData[receivedFrameBytesRead++];
                                if (receivedIntByte == 0xff)    // received byte == STX
                                {
                                    // The second 0xff of a pair becomes 0, so it is not remembered
                                    // as a marker; thus 0xff 0xff 0x10 is not a frame start, while
                                    // 0xff 0x10 is.
                                    if (m_receivedLastByte == 0xff)     // if two 0xff received, STX escaped => indicates data
                                    {
                                        receivedIntByte = 0;
                                    }
                                }
                                else  // ordinary byte
                                {
                                    if (m_receivedLastByte == 0xff)    // received correct STX?
                                    {
                                        // received correct STX => 1 byte command next
                                        mIntByteCount = 0;
                                        // A frame always starts with 0xff and then the command
                                        // byte, so the command can never be 0xff.
                                        mDataFrameActual.mByteTabData[mIntByteCount++] = 0xff;
                                        mDataFrameActual.mByteTabData[mIntByteCount++] = receivedIntByte;
                                        m_analizeState = AnalizeState.SM_ANALIZE_CMD_STATUS;
                                    }
                                }
                                m_receivedLastByte = receivedIntByte;
                                break;
                            case AnalizeState.SM_ANALIZE_CMD_STATUS:   // received command && status
                                receivedIntByte = mByteTabData[receivedFrameBytesRead++];
                                if (receivedIntByte == 0xff)    // received STX for command => broken frame
                                {
                                    // A 0xff in the header aborts the frame: the count is forced
                                    // to 6 and the length bytes cleared, so the emit phase still
                                    // delivers a 6-byte BAD_FRAME.
                                    mIntByteCount = 6;
                                    mDataFrameActual.mByteTabData[5] = 0;
                                    mDataFrameActual.mByteTabData[6] = 0;
                                    m_byteCountOfDataToReceive = 0;
                                    m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                    frameStatus = InterfaceStatus.BAD_FRAME;
                                }
                                else  // ordinary byte
                                {
                                    mDataFrameActual.mByteTabData[mIntByteCount++] = receivedIntByte;
                                    // A count of 7 means bytes 2..6 have arrived. Bytes 5 and 6
                                    // form a big-endian length that is halved: 0x00 0x05 gives 5
                                    // >> 1 = 2 data bytes, while 0x00 0x00 goes straight to
                                    // emitting a 7-byte frame.
                                    if (mIntByteCount == 7) // yet compenent of cmd and status received + 2 byte with cmd lenght
                                    {
                                        m_byteCountOfDataToReceive = mDataFrameActual.mByteTabData[5];
                                        m_byteCountOfDataToReceive <<= 8;
                                        m_byteCountOfDataToReceive |= mDataFrameActual.mByteTabData[6];
                                        m_byteCountOfDataToReceive >>= 1;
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
                                m_receivedLastByte = receivedIntByte;
                                break;
                            case AnalizeState.SM_ANALIZE_CMD_PARAM_READ:    // received command & continuing reading parameters
                                // Escape bytes are stored as received, so the stored frame can be
                                // longer than header plus data count; e.g. FF 10 01 02 03 00 04 AA
                                // BB yields a 9-byte frame.
                                while (receivedFrameBytesRead < receivedBytesThisTime)
                                {
                                    // Stops before writing past the end of the frame array and
                                    // emits a BAD_FRAME instead.
                                    if (mIntByteCount >= mDataFrameActual.mByteTabData.Length)
                                    {
                                        // frame does not fit into the frame buffer => broken frame
                                        mIntByteCount = 6;
                                        mDataFrameActual.mByteTabData[5] = 0;
                                        mDataFrameActual.mByteTabData[6] = 0;
                                        m_byteCountOfDataToReceive = 0;
                                        m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                        frameStatus = InterfaceStatus.BAD_FRAME;
                                        break;
                                    }
                                    receivedIntByte = mByteTabData[receivedFrameBytesRead++];
                                    mDataFrameActual.mByteTabData[mIntByteCount++] = receivedIntByte;
                                    if (receivedIntByte == 0xff)    // received byte == STX
                                    {
                                        if (m_receivedLastByte == 0xff)     // if two 0xff received, STX escaped => indicates data
                                        {
                                            receivedIntByte = 0;
                                            // An escaped pair counts as one data byte, so only its
                                            // second 0xff decrements the count; a lone 0xff does
                                            // not.
                                            m_byteCountOfDataToReceive--;
                                        }
                                    }
                                    else  // ordinary byte
                                    {
                                        if (m_receivedLastByte == 0xff)    // received correct STX?
                                        {
                                            // received correct STX - it is not STX => broken frame
                                            receivedFrameBytesRead--;
                                            receivedIntByte = 0xff;
                                            mIntByteCount = 6;
                                            mDataFrameActual.mByteTabData[5] = 0;
                                            mDataFrameActual.mByteTabData[6] = 0;
                                            m_byteCountOfDataToReceive = 0;
                                            m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                            frameStatus = InterfaceStatus.BAD_FRAME;
                                            break;
                                        }
                                        m_byteCountOfDataToReceive--;
                                    }
                                    if (m_byteCountOfDataToReceive == 0)
                                    {
                                        m_analizeState = AnalizeState.SM_ANALIZE_CMD_EXEC_CMD;
                                        break;
                                    }
                                    m_receivedLastByte = receivedIntByte;
                                }
                                break;
                            // Runs only while the chunk still has bytes; emitting here lets the
                            // rest of the chunk start the next frame.
                            case AnalizeState.SM_ANALIZE_CMD_EXEC_CMD:    // action with received command => copying into "buffer" of CommunicationInterface
                                if (mIntByteCount >= 6)
                                {
                                    this.CopyFrameToRxBuffer(frameStatus);
                                }
                                frameStatus = InterfaceStatus.PROPERLY_FRAME;
                                m_analizeState = AnalizeState.SM_ANALIZE_DATA;
                                break;
                        }
                        m_receivedLastByte = receivedIntByte;
                    }
                }

                // Emits a frame that ended exactly at the end of this chunk, since the emit phase
                // inside the loop only runs while bytes remain.
                if ((mIntByteCount >= 6) && (m_analizeState == AnalizeState.SM_ANALIZE_CMD_EXEC_CMD))
                {
                    this.CopyFrameToRxBuffer(frameStatus);
                    m_analizeState = AnalizeState.SM_ANALIZE_DATA;
                }

                // The base timer then times out a partial frame only after the frame timeout
                // passes without new data.
                mIntTimerFrame = 0;
                // Reuses the receive array, all of whose bytes have been consumed above.
                mSocket.BeginReceive(mByteTabData, 0, 1024, SocketFlags.None,
                    new AsyncCallback(DataReceived), mSocket);
            }
            catch
            {
                // Any exception closes the interface, and no further read is started.
                this.Close();
            }
        }

        /// <summary>
        /// Copy frame to buffer.
        /// </summary>
        /// <param name="status">Status of interface.</param>
        protected override void CopyFrameToRxBuffer(InterfaceStatus status)
        {
            int actualIndex;

            // get actual index
            lock (mObjectLockerActualFrame)
            {
                actualIndex = mIntByteCount;
            }

            // copy actual frame
            byte[] byteTabRxBuffer;

            // MZ2
            if (actualIndex > 6)
            {
                // Frames longer than the 6-byte minimum are copied at their own length.
                byteTabRxBuffer = new Byte[actualIndex];
            }
            else
            {
                // Shorter counts yield a 6-byte frame starting with 0xff and zero padding, and the
                // bytes gathered so far are copied over its start; a broken frame with count 6
                // keeps its marker and command.
                byteTabRxBuffer = new Byte[6];
                byteTabRxBuffer[0] = 0xff;
                for (int index = 1; index < 6; index++)
                    byteTabRxBuffer[index] = 0;
            }

            // copy RX data to buffer
            lock (mObjectLockerActualFrame)
            {
                for (int i = 0; i < actualIndex; i++)
                {
                    byteTabRxBuffer[i] = mDataFrameActual.mByteTabData[i];
                }
                // Bytes 5 and 6 hold the length the header phase reads, so they are cleared for
                // the next frame; unlike the base version, mIntTimerFrame is not reset here.
                mDataFrameActual.mByteTabData[5] = 0; // MZ2 frame size counter
                mDataFrameActual.mByteTabData[6] = 0; // MZ2 frame size counter

                // reset indexes
                mIntByteCount = 0;
            }

            DataFrame dataFrame;

            // copy answers to buffer
            dataFrame = new DataFrame();
            dataFrame.mByteTabData = byteTabRxBuffer;
            dataFrame.mInterfaceStatus = status;

            // reset to idle
            mBoolWaitingForAnswer = false;
            // Any delivered frame, broken or not, ends the wait that SendFrame sets, letting a
            // SendFrame that needs an answer proceed.
            mIntTimerAnswer = 0;

            // add to buffer
            if (this.mBoolAsync == false)
            {
                lock (mObjectLockerActualFrame)
                {
                    // Queued for ReceiveFrame and GetStatus when async mode is off; in async mode
                    // the frame goes only to FrameReceived and is dropped if no handler is set.
                    mArrayListBufferRx.Add(dataFrame);
                }
            }
            else
            {
                if (FrameReceived != null)
                {
                    FrameReceived(dataFrame);
                }
            }
        }
        #endregion
    }
}
