/*
 * Drives an MZ device over a TCP communication interface, pairing each command frame with its
 * answer frame. An answer matches when it has the same Command and FrameID and is marked as an
 * answer; any other well-formed frame received meanwhile is passed to OnFrame instead of being
 * dropped. The constructor subscribes to the interface's FrameReceived event and enables async
 * mode. FrameSyncSend retries and polls for an answer, while FrameSyncReceive checks once without
 * waiting. ArraySenderDoWork walks a list of frames on a background worker and advances only after
 * a matching answer.
 */
using System;
using System.Text;
using System.Threading;
using System.ComponentModel;
using TormeRa.Interfaces;
using TormeRa.Interfaces.MZ;

namespace TormeRa.Devices.MZ
{
    public class DeviceMZ : Device
    {

        public DeviceMZ(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
            : base(tCommunicationInterfaceConfig)
        {
            // Any configuration other than TCP throws, so mCommunicationInterface is never left
            // null after construction.
            if (tCommunicationInterfaceConfig is CommunicationInterfaceConfigTCP)
            {
                // The config is cloned, so later changes to the caller's object do not affect the
                // open interface.
                this.mCommunicationInterface = new CommunicationInterfaceTCPMZ((CommunicationInterfaceConfig)((CommunicationInterfaceConfigTCP)tCommunicationInterfaceConfig).Clone());

            }
            else
            {
                throw new Exception("Inproper communication interface settings.");
            }
        
            this.mCommunicationInterface.FrameReceived += new CommunicationInterface.DelegateVoidFuncDataFrame(this.OnInterfaceFrameReceived);

            this.mCommunicationInterface.AsyncEnabled = true;
        }

        #region other members
        public override string Name
        {
            get { return "DeviceMZ - " + this.mCommunicationInterface.Name; }
        }
        public override DevicesTypes DeviceType
        {
            get { return DevicesTypes.DEVICE_MZ; }
        }

        protected override void FrameSyncSend(Frame tFrameCommand, out Frame tFrameAnswer, int tIntAnswerDelay)
        {
            tFrameAnswer = null;

            if (this.mCommunicationInterface.IsOpen())
            {
                // Each retry resends the frame and waits anew. If no matching answer arrives after
                // mIntRetryCount attempts, the answer stays null.
                for (int i = 0; i < this.mIntRetryCount; i++)
                {
                    this.mCommunicationInterface.SendFrame(tFrameCommand.Bytes);

                    // The wait is the longer of the interface timeout and the caller's delay. With
                    // AnswerTimeout 100, TimerPeriod 10 and delay 0, each attempt polls at most 10
                    // times.
                    int tIntWaitTime = this.mCommunicationInterface.AnswerTimeout;

                    if (tIntAnswerDelay > tIntWaitTime)
                    {
                        tIntWaitTime = tIntAnswerDelay;
                    }

                    do
                    {
                        if (this.mCommunicationInterface.IsAnswerReady())
                        {
                            CommunicationInterface.InterfaceStatus tInterfaceStatus = (CommunicationInterface.InterfaceStatus)this.mCommunicationInterface.GetStatus();

                            if (tInterfaceStatus == CommunicationInterface.InterfaceStatus.PROPERLY_FRAME)
                            {
                                try
                                {
                                    tFrameAnswer = new FrameMZ(this.mCommunicationInterface.ReceiveFrame());

                                    // FrameID tells apart answers to repeated sends of the same
                                    // command.
                                    if (tFrameAnswer.Command == tFrameCommand.Command && tFrameAnswer.IsAnswer && ((FrameMZ)tFrameAnswer).FrameID == ((FrameMZ)tFrameCommand).FrameID)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        // Unrelated frames are still delivered to listeners rather
                                        // than consumed silently.
                                        this.OnFrame(new CommunicationInterface.FrameReceivedEventArgs(tFrameAnswer, tInterfaceStatus));
                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                // Reading the frame that has a bad status discards it, so the next
                                // poll sees the following data.
                                this.mCommunicationInterface.ReceiveFrame();
                            }
                        }
                        else
                        {
                            Thread.Sleep(this.mCommunicationInterface.TimerPeriod);
                        }

                        // Time is deducted even when a frame was ready and no sleep happened, so a
                        // stream of unrelated frames shortens the wait.
                        tIntWaitTime -= this.mCommunicationInterface.TimerPeriod;

                    } while (tIntWaitTime > 0);
                }
            }
            // Clears any non-matching frame that was assigned during polling.
            tFrameAnswer = null;
        }
        protected override void FrameSyncSend(Frame tFrameCommand, out Frame tFrameAnswer)
        {
            this.FrameSyncSend(tFrameCommand, out tFrameAnswer, 0);
        }
        /// <summary>
        /// Makes a single non-blocking check. A null tFrameCommand means no frame can match, so
        /// every valid frame goes to OnFrame. An interface that is not open reports BUFFER_EMPTY.
        /// </summary>
        protected override CommunicationInterface.InterfaceStatus FrameSyncReceive(Frame tFrameCommand, out Frame tFrameAnswer)
        {
            tFrameAnswer = null;
            CommunicationInterface.InterfaceStatus tInterfaceStatus = CommunicationInterface.InterfaceStatus.BUFFER_EMPTY;

            if (this.mCommunicationInterface.IsOpen())
            {
                tInterfaceStatus = (CommunicationInterface.InterfaceStatus)this.mCommunicationInterface.GetStatus();

                if (tInterfaceStatus == CommunicationInterface.InterfaceStatus.PROPERLY_FRAME)
                {
                    try
                    {
                        tFrameAnswer = new FrameMZ(this.mCommunicationInterface.ReceiveFrame());

                        if (tFrameCommand != null && tFrameAnswer.Command == tFrameCommand.Command && tFrameAnswer.IsAnswer && ((FrameMZ)tFrameAnswer).FrameID == ((FrameMZ)tFrameCommand).FrameID)
                        {
                            return tInterfaceStatus;
                        }
                        else
                        {
                            this.OnFrame(new CommunicationInterface.FrameReceivedEventArgs(tFrameAnswer, tInterfaceStatus));
                        }
                    }
                    catch
                    {
                    }
                    // Reached after a non-matching frame or a parse failure, so callers get an
                    // answer only on a match.
                    tFrameAnswer = null;
                }
                else
                {
                    this.mCommunicationInterface.ReceiveFrame();
                }
            }

            return tInterfaceStatus;
        }

        protected override void ArraySenderDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker tBackgroundWorker = sender as BackgroundWorker;
            Frame tFrameAnswer = null;

            int tIntCommandIndex = 0;

            while (true)
            {
                // Cancellation is checked once per frame sent, not during the wait for an answer.
                if (tBackgroundWorker.CancellationPending)
                {
                    return;
                }

                // At the end of the list, cyclic mode wraps to the first frame; otherwise the
                // worker ends. An empty list in non-cyclic mode ends at once.
                if (tIntCommandIndex == this.mFrameTabFramesToSend.Length)
                {
                    if (this.mBoolCyclicOperation)
                    {
                        tIntCommandIndex = 0;
                    }
                    else
                    {
                        return;
                    }
                }

                if (this.mCommunicationInterface.IsOpen())
                {
                    while (!this.mCommunicationInterface.IsTransmitionDelayTimeElapsed)
                    {
                        // Polls at half the timer period when that period is over 2, so sending
                        // starts soon after the interface's transmit delay has elapsed.
                        Thread.Sleep(this.mCommunicationInterface.TimerPeriod > 2 ? (this.mCommunicationInterface.TimerPeriod / 2) : (this.mCommunicationInterface.TimerPeriod));
                    }

                    this.FrameSend(this.mFrameTabFramesToSend[tIntCommandIndex], out tFrameAnswer);

                    if (tFrameAnswer != null)
                    {
                        if (tFrameAnswer.IsAnswer)
                        {
                            if (tFrameAnswer.Command == this.mFrameTabFramesToSend[tIntCommandIndex].Command)
                            {
                                if (((FrameMZ)tFrameAnswer).FrameID == ((FrameMZ)this.mFrameTabFramesToSend[tIntCommandIndex]).FrameID)
                                {
                                    // The index advances only on a matching answer, so a frame
                                    // with no answer is sent again on the next pass with no limit
                                    // on retries.
                                    tIntCommandIndex++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // While the interface is closed, this is reported on every pass and no frame
                    // is sent.
                    this.ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_CLOSED);
                }
            }
        }

        #endregion

        protected override void OnInterfaceFrameReceived(CommunicationInterface.DataFrame tDataFrame)
        {
            try
            {
                // Frames that FrameMZ cannot parse are dropped without notifying listeners.
                this.OnFrame(new CommunicationInterface.FrameReceivedEventArgs(new FrameMZ(tDataFrame.mByteTabData), tDataFrame.mInterfaceStatus));
            }
            catch
            {
            }
        }

        public override string FirmwareVersionGet()
        {
            Frame tFrameAnswer = null;
            FrameMZ tFrameFirmwareVersion = new FrameMZ();

            tFrameFirmwareVersion.Command = 0x01;

            // The answer is accepted only when it is an answer frame, has the same command and has
            // Status 0, and its Data is then read as ASCII text. Any other outcome returns null;
            // FrameID is not compared here.
            this.FrameSend(tFrameFirmwareVersion, out tFrameAnswer);

            if (tFrameAnswer != null)
            {
                if (tFrameAnswer.IsAnswer)
                {
                    if (tFrameAnswer.Command == tFrameFirmwareVersion.Command)
                    {
                        if (tFrameAnswer.Status == 0)
                        {
                            return System.Text.Encoding.ASCII.GetString(tFrameAnswer.Data);
                        }
                    }
                }
            }
            return null;
        }
    }
}
