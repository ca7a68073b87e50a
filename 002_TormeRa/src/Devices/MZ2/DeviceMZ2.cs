/*
 * Drives an MZ2 device over TCP, building FrameMZ2 commands and matching replies to them by
 * command code, answer flag and frame ID. The constructor wires the communication interface's
 * FrameReceived event to OnInterfaceFrameReceived, so frames received in the background reach
 * OnFrame. The synchronous send and receive methods also pass to OnFrame any frame that does not
 * answer the pending command, instead of dropping it. ArraySenderDoWork runs on a BackgroundWorker
 * and walks mFrameTabFramesToSend, moving on only when the current frame is answered. The device
 * functions at the end each send one command and judge the reply's status.
 */
using System;
using TormeRa.Interfaces.MZ2;
using TormeRa.Interfaces;
using System.ComponentModel;

namespace TormeRa.Devices.MZ2
{
    /// <summary>
    ///     Urządzenie MZ2
    /// </summary>   
    public class DeviceMZ2 : Device
    {
        /// <summary>
        /// Only a TCP configuration is accepted, and the interface receives a clone of it; any
        /// other configuration type throws after the base constructor has already run.
        /// </summary>
        public DeviceMZ2(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
            : base(tCommunicationInterfaceConfig)
        {
            if (tCommunicationInterfaceConfig is CommunicationInterfaceConfigTCP)
            {
                this.mCommunicationInterface = new CommunicationInterfaceTCPMZ2((CommunicationInterfaceConfig)((CommunicationInterfaceConfigTCP)tCommunicationInterfaceConfig).Clone());
            }
            else
            {
                throw new Exception("Inproper communication interface settings.");
            }
            // From here on, frames the interface receives on its own are routed into
            // OnInterfaceFrameReceived.
            this.mCommunicationInterface.FrameReceived += OnInterfaceFrameReceived;
            this.mCommunicationInterface.AsyncEnabled = true;
        }

       

        #region Propeties

        public override string Name
        {
            get
            {
                return "DeviceMZ2 - " + this.mCommunicationInterface.Name;
            }
        }

        public override DevicesTypes DeviceType
        {
            get { return DevicesTypes.DEVICE_MZ2; }
        }

        #endregion
        #region Comm frames fuctions

        /// <summary>
        /// Sends frame and waits for answer
        /// </summary>
        /// <param name="tFrameCommand">Send frame</param>
        /// <param name="tFrameAnswer">Received frame</param>
        protected override void FrameSyncSend(Frame tFrameCommand, out Frame tFrameAnswer, int tIntAnswerDelay)
        {
            // With the interface closed, or with a retry count of 0, the method returns a null
            // answer without sending anything.
            tFrameAnswer = null;
            if (this.mCommunicationInterface.IsOpen())
            {
                for (int i = 0; i < this.mIntRetryCount; i++)
                {
                    this.mCommunicationInterface.SendFrame(tFrameCommand.Bytes);
                    // The wait per attempt is the larger of the interface's answer timeout and the
                    // caller's delay; for example, AnswerTimeout 100, delay 500 and TimerPeriod 10
                    // allow about 50 polls.
                    int tIntTimeout = this.mCommunicationInterface.AnswerTimeout;
                    if (tIntAnswerDelay > tIntTimeout) tIntTimeout = tIntAnswerDelay;
                    do
                    {
                        if (this.mCommunicationInterface.IsAnswerReady())
                        {
                            CommunicationInterface.InterfaceStatus tInterfaceStatus = (CommunicationInterface.InterfaceStatus)this.mCommunicationInterface.GetStatus();
                            if (tInterfaceStatus == CommunicationInterface.InterfaceStatus.PROPERLY_FRAME)
                            {//If status is PROPERLY_FRAME then GetFrame is not NULL.                                               
                                // Parse errors and exceptions from OnFrame handlers are swallowed,
                                // so polling continues.
                                try
                                {
                                    tFrameAnswer = new FrameMZ2(this.mCommunicationInterface.ReceiveFrame());
                                    // A frame counts as the reply only if it is an answer with the
                                    // same command and frame ID; anything else is raised through
                                    // OnFrame and the wait goes on, so stray or late frames still
                                    // reach listeners.
                                    if (tFrameAnswer.Command == tFrameCommand.Command && tFrameAnswer.IsAnswer && ((FrameMZ2)tFrameAnswer).FrameID == ((FrameMZ2)tFrameCommand).FrameID)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        this.OnFrame(new CommunicationInterface.FrameReceivedEventArgs(tFrameAnswer, tInterfaceStatus));
                                    }
                                }
                                catch
                                {                                    
                                }
                            }
                            else
                            {
                                // For any other status the pending data is read and discarded to
                                // move past it.
                                this.mCommunicationInterface.ReceiveFrame();
                            }
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(this.mCommunicationInterface.TimerPeriod);
                        }
                        // The budget shrinks by TimerPeriod on every pass, including passes that
                        // handled a frame without sleeping, so a stream of unrelated frames uses
                        // up the wait faster than wall-clock time.
                        tIntTimeout -= this.mCommunicationInterface.TimerPeriod;
                    }
                    while (tIntTimeout > 0);
                }
                // Reached only when every attempt timed out; the reset clears an unmatched frame
                // left from the last poll, so callers see null rather than a wrong frame.
                tFrameAnswer = null;
            }            
        }

        /// <summary>
        /// Sends frame and waits for answer
        /// </summary>
        /// <param name="tFrameCommand">Send frame</param>
        /// <param name="tFrameAnswer">Received frame</param>
        protected override void FrameSyncSend(Frame tFrameCommand, out Frame tFrameAnswer)
        {
            // A delay of 0 leaves the wait at AnswerTimeout for any non-negative timeout.
            this.FrameSyncSend(tFrameCommand, out tFrameAnswer, 0);
        }

        /// <summary>
        /// Tries to received frame         
        /// </summary>
        /// <param name="tFrameCommand">Cmd frame or null - If tFrameCommand is denied (null) and tFrame contains asnwer the function also returns answer. </param>
        /// <param name="tFrameAnswer">Received frame when function returns enum = PROPERLY_FRAME</param>
        /// <returns>Buffer status</returns>
        protected override CommunicationInterface.InterfaceStatus  FrameSyncReceive(Frame tFrameCommand, out Frame tFrameAnswer)
        {
            // Makes one non-blocking check; a closed interface reports BUFFER_EMPTY.
            tFrameAnswer = null;
            CommunicationInterface.InterfaceStatus tInterfaceStatus = CommunicationInterface.InterfaceStatus.BUFFER_EMPTY;
            if (this.mCommunicationInterface.IsOpen())
            {
                tInterfaceStatus = (CommunicationInterface.InterfaceStatus)this.mCommunicationInterface.GetStatus();
                if (tInterfaceStatus == CommunicationInterface.InterfaceStatus.PROPERLY_FRAME)
                {
                    try
                    {
                        tFrameAnswer = new FrameMZ2(this.mCommunicationInterface.ReceiveFrame());
                        // Only a non-null command can be matched; with a null command, or with no
                        // match, the frame goes to OnFrame, the out frame is set to null and
                        // PROPERLY_FRAME is still returned, so callers must test the frame as well
                        // as the status.
                        if (tFrameCommand !=null && tFrameAnswer.Command == tFrameCommand.Command && tFrameAnswer.IsAnswer && ((FrameMZ2)tFrameAnswer).FrameID == ((FrameMZ2)tFrameCommand).FrameID)
                        {
                            return tInterfaceStatus;
                        }
                        else //Invokes async event. Received frame is not answer or else.
                        {
                            this.OnFrame(new CommunicationInterface.FrameReceivedEventArgs(tFrameAnswer, tInterfaceStatus));                            
                        }
                    }
                    catch
                    {
                    }
                    tFrameAnswer = null;
                }
                else
                {
                    // For any other status the pending data is read and dropped, and that status
                    // is returned.
                    this.mCommunicationInterface.ReceiveFrame();
                }                
            }
            return tInterfaceStatus;
        }



        #endregion

        #region Query

        /// <summary>
        /// Loops until cancellation or, in non-cyclic mode, until every frame in
        /// mFrameTabFramesToSend has been answered; tIntFrameN advances only on a matching answer,
        /// so an unanswered frame is sent again on the next pass, with no retry limit.
        /// </summary>
        protected override void ArraySenderDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            Frame tFrame = null;
            int tIntFrameN = 0;
            while (true)
            {
                // Checked once per pass, so cancellation takes effect between sends, not during
                // one.
                if (worker.CancellationPending)
                {
                    // Stop operation                    
                    return;
                }
                
                if (tIntFrameN == this.mFrameTabFramesToSend.Length)//Send all frames
                {
                    if (this.mBoolCyclicOperation == true)
                    {
                        tIntFrameN = 0;
                    }
                    else
                    {
                        return;
                    }
                }
                if (this.mCommunicationInterface.IsOpen())
                {
                    while (!mCommunicationInterface.IsTransmitionDelayTimeElapsed)
                    {
                        // Sleeps half the timer period while the inter-frame delay runs, or the
                        // full period when it is 2 or less; for example, 10 gives 5 and 2 gives 2.
                        System.Threading.Thread.Sleep(this.mCommunicationInterface.TimerPeriod > 2 ? this.mCommunicationInterface.TimerPeriod / 2 : this.mCommunicationInterface.TimerPeriod);
                    }
                    ((FrameMZ2)this.mFrameTabFramesToSend[tIntFrameN]).RegenerateFrameID();//Each frame has new ID in the ARRAY MODE operation
                    this.FrameSend(this.mFrameTabFramesToSend[tIntFrameN], out tFrame);
                    if (tFrame != null)
                    {
                        if (tFrame.IsAnswer == true)
                        {
                            if (tFrame.Command == this.mFrameTabFramesToSend[tIntFrameN].Command)
                            {
                                if (((FrameMZ2)tFrame).FrameID == ((FrameMZ2)this.mFrameTabFramesToSend[tIntFrameN]).FrameID)
                                {
                                    tIntFrameN++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // While the interface is closed nothing is sent, and the closed state is
                    // reported again on each pass.
                    this.ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_CLOSED);
                }
            }
        }       

        #endregion


        #region Asynch events

        /// <summary>
        /// Handler of the interface frame receive. It invokes device frame receive event.
        /// </summary>
        /// <param name="tDataFrame">Received frame</param>
        protected override void OnInterfaceFrameReceived(CommunicationInterface.DataFrame tDataFrame)
        {
            // Errors from building the FrameMZ2 or from OnFrame handlers are swallowed, so they
            // never propagate back into the interface's event.
            try
            {
                OnFrame(new CommunicationInterface.FrameReceivedEventArgs(new FrameMZ2(tDataFrame.mByteTabData), tDataFrame.mInterfaceStatus));
            }
            catch
            {
            }            
        }

        #endregion


        #region Device functions


        #region Firmware

        /// <summary>
        /// Odczytuje wersję oprogramowania urządzenia
        /// </summary>
        /// <returns>Wersja oprogramowania lub null</returns>
        public override string FirmwareVersionGet()
        {
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameCommand = new FrameMZ2();
            tFrameCommand.Command = (byte)FrameMZ2.CommandsCodes.FirmwareVersion;
            this.FrameSend(tFrameCommand, out tFrameAnswer);            
            // The reply must be an answer to the same command with status 0; its data bytes are
            // decoded as ASCII, and any other outcome, including no reply, gives null.
            if (tFrameAnswer != null && tFrameAnswer.IsAnswer == true && tFrameAnswer.Command == tFrameCommand.Command && tFrameAnswer.Status == 0)
            {
                return System.Text.Encoding.ASCII.GetString(tFrameAnswer.Data);
            }
            return null;
        }

        #endregion

        #region System functions

        /// <summary>
        /// Resets device        
        /// </summary>
        /// <returns>Is the command executed properly </returns>
        public override bool Reset()
        {
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameCommand = new FrameMZ2();
            tFrameCommand = new FrameMZ2();
            tFrameCommand.Command = (byte)FrameMZ2.CommandsCodes.Reset;
            this.FrameSend(tFrameCommand, out tFrameAnswer);
            // Success needs only a reply with status 0; unlike FirmwareVersionGet, the command
            // code and answer flag are not checked.
            if (tFrameAnswer != null && ((FrameMZ2)tFrameAnswer).Status == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uruchamia w urządzeniu program bootloadera.
        /// </summary>
        /// <returns>Czy polecenie zostało wykonane prawidlowo </returns>
        public bool RunBootloader()
        {
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameCommand = new FrameMZ2();
            tFrameCommand.Command = (byte)FrameMZ2.CommandsCodes.RunBootloader;
            this.FrameSend(tFrameCommand, out tFrameAnswer);
            // Same success rule as Reset: any reply with status 0.
            if (tFrameAnswer != null && ((FrameMZ2)tFrameAnswer).Status == 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #endregion
    }
}
