/*
 * Drives a COTER-EM radio device over an MZ-framed link. Outgoing MiWi frames are wrapped as
 * SendData MZ frames, and incoming MZ frames are sorted into transmitted, received and control
 * events. FrameSyncSend is the request/answer primitive: it matches each answer to its request by
 * command, answer flag and FrameID, and it retries with a polling timeout. A background opener
 * loop reopens a closed interface, pushes the stored MiWi and key configuration, and restarts
 * queued sending. The CoterConfig setter pushes the same configuration at once when the interface
 * is already open.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using TormeRa.Devices;
using TormeRa.Interfaces;
using TormeRa.Interfaces.MZ;
using TormeRa.Interfaces.MIWI;

namespace TormeRa.Devices.MZ
{
    public class CoterEM : DeviceMZ
    {
        /// <summary>
        /// Command byte values of MZ frames exchanged with the device. OnFrame routes SendData and
        /// ReceiveData as MiWi traffic and sends every other code to ControlFrameReceived.
        /// </summary>
        public enum CommandCode
        {
            State = 0x02,
            SendData = 0x03,
            ReceiveData = 0x04,
            WakeUp = 0x06,
            ConnectionTableGet = 0x0A,
            Reconnect = 0x0C,
            ConfigMiWi = 0x0E,
            WokeUp = 0x0F,
            ConfigKey = 0x010,
            ConnectionTableRemove = 0x011,
        }

        /// <summary>
        /// Sub-command placed in the first payload byte of a WakeUp request.
        /// </summary>
        public enum WakeUpCommandCode
        {
            Add = 0,
            Check = 1,
            Remove = 2,
            Clear = 3,
        }

        /// <summary>
        /// Private configuration copy. CoterConfig clones on both get and set, so callers never
        /// hold a reference to it, and the opener loop reapplies it after each reopen.
        /// </summary>
        protected CoterEMConfigAll mCoterEMConfigAll;
        protected int mIntMiWiDeviceID;
        protected FrameMIWI[] mFramesMIWICommand;
        protected FrameMIWI mFramesMIWIAnswer;

        /// <summary>
        /// Event data for MiWi frames in either direction. The timestamp is local time taken when
        /// these args are built, so it reflects when the frame was dispatched to listeners.
        /// </summary>
        public class FrameMIWIReceivedEventArgs : System.EventArgs
        {
            private FrameMIWI m_frameMIWI;
            private CommunicationInterface.InterfaceStatus m_interfaceStatus;
            private DateTime m_dateTime;
            public FrameMIWIReceivedEventArgs(FrameMIWI frameMIWI, CommunicationInterface.InterfaceStatus interfaceStatus)
            {
                m_frameMIWI = frameMIWI;
                m_interfaceStatus = interfaceStatus;
                m_dateTime = System.DateTime.Now;
            }

            public FrameMIWI Frame { get { return m_frameMIWI; } }
            public CommunicationInterface.InterfaceStatus Status { get { return m_interfaceStatus; } }
            public DateTime Datetime { get { return m_dateTime; } }
        }

        public delegate void EventHandlerSenderFrameMIWIReceivedEventArgs(object sender, FrameMIWIReceivedEventArgs e);

        /// <summary>
        /// Starts with a default configuration. Nothing is sent to the device until the interface
        /// opens or CoterConfig is set.
        /// </summary>
        public CoterEM(CommunicationInterfaceConfig communicationInterfaceConfig) : base(communicationInterfaceConfig)
        {
            mCoterEMConfigAll = new CoterEMConfigAll();
        }

        public override string Name
        {
            get { return "COTER-EM - " + mCommunicationInterface.Name; }
        }

        public override Device.DevicesTypes DeviceType { get { return Device.DevicesTypes.COTER_EM; } }

        public CoterEMConfigAll CoterConfig
        {
            get
            {
                return (CoterEMConfigAll)mCoterEMConfigAll.Clone();
            }
            set
            {
                // Only a value that differs by != triggers work. The clone is stored before
                // anything is sent, so even a failed push leaves the new configuration in place to
                // be applied on the next open.
                if (mCoterEMConfigAll != value)
                {
                    mCoterEMConfigAll = (CoterEMConfigAll)value.Clone();
                    // trying configuration if interface is open
                    if (mCommunicationInterface.IsOpen())
                    {
                        try
                        {
                            // Each Set call returns the configuration the device echoes back, and
                            // a result that differs from what was sent counts as failure. MiWi is
                            // configured before the key.
                            if (mCoterEMConfigAll.MiWi != ConfigMiWiSet(mCoterEMConfigAll.MiWi)) throw new Exception("MiWi configuration error.");
                            if (mCoterEMConfigAll.Key != ConfigKeySet(mCoterEMConfigAll.Key)) throw new Exception("Key configuration error.");
                        }
                        catch
                        {
                            // Any failure, including an exception from the exchange, closes the
                            // interface and raises the state change explicitly, so listeners learn
                            // that the configuration push took the link down.
                            mCommunicationInterface.Close();
                            mInterfaceState = CommunicationInterface.InterfaceStates.INTERFACE_CLOSED;
                            OnInterfaceStateChanged(new CommunicationInterface.InterfaceStateChangedEventArgs(mInterfaceState));
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Raised for parsed MZ frames whose command is neither SendData nor ReceiveData.
        /// </summary>
        public event CommunicationInterface.EventHandlerSenderFrameReceivedEventArgs ControlFrameReceived;
        public event EventHandlerSenderFrameMIWIReceivedEventArgs FrameMIWIReceived;
        /// <summary>
        /// Raised from OnFrame for SendData frames. This is normally the acknowledged request
        /// frame, with the device's status copied in.
        /// </summary>
        public event EventHandlerSenderFrameMIWIReceivedEventArgs FrameMIWITransmitted;

        /// <summary>
        /// Sends a command and blocks until its answer arrives or every retry times out;
        /// tFrameAnswer is null on failure or when the interface is closed. Each of mIntRetryCount
        /// attempts resends the frame and polls for at most the larger of AnswerTimeout and
        /// tIntAnswerDelay, in TimerPeriod steps. For example, a 500 ms timeout with a 10 ms period
        /// allows about 50 polls per attempt. A retry count of zero sends nothing.
        /// </summary>
        protected override void FrameSyncSend(Frame tFrameCommand, out Frame tFrameAnswer, int tIntAnswerDelay)
        {
            tFrameAnswer = null;
            // is our interface still open?
            if (mCommunicationInterface.IsOpen())
            {
                for (int tIntRetryCounter = 0; tIntRetryCounter < mIntRetryCount; tIntRetryCounter++)
                {
                    // Send the command.
                    mCommunicationInterface.SendFrame(tFrameCommand.Bytes);

                    // Wait for response.
                    int tIntTimeCounter = mCommunicationInterface.AnswerTimeout;
                    if (tIntAnswerDelay > tIntTimeCounter)
                        tIntTimeCounter = tIntAnswerDelay;
                    do
                    {
                        // Readiness is checked before sleeping, so a frame that is already waiting
                        // is handled without delay.
                        if (mCommunicationInterface.IsAnswerReady() == true)
                        {
                            CommunicationInterface.InterfaceStatus tInterfaceStatus = (CommunicationInterface.InterfaceStatus)mCommunicationInterface.GetStatus();
                            //  Received the correct frame.
                            if (tInterfaceStatus == CommunicationInterface.InterfaceStatus.PROPERLY_FRAME)
                            {
                                // A frame that fails to parse is dropped, and polling continues
                                // within the same attempt.
                                try
                                {
                                    // Parce answer frame.
                                    tFrameAnswer = new FrameMZ(mCommunicationInterface.ReceiveFrame());

                                    // An answer matches only if it has the same command, carries
                                    // the answer flag and has the same FrameID as the request. Any
                                    // other parsed frame is passed to OnFrame as unsolicited
                                    // traffic, such as ReceiveData.
                                    if ((tFrameAnswer.Command == tFrameCommand.Command) && (tFrameAnswer.IsAnswer == true)
                                        && (((FrameMZ)tFrameAnswer).FrameID == ((FrameMZ)tFrameCommand).FrameID))
                                    {
                                        // resend FrameMZ MiWi
                                        if (tFrameAnswer.Command == (int)CommandCode.SendData)
                                        {
                                            // For SendData, the request frame itself is dispatched
                                            // after being turned into an answer with the device's
                                            // status. As a result, FrameMIWITransmitted carries
                                            // the MiWi bytes that were actually sent rather than
                                            // the answer's payload.
                                            tFrameCommand.IsAnswer = true;
                                            tFrameCommand.Status = tFrameAnswer.Status;
                                            OnFrame(new CommunicationInterface.FrameReceivedEventArgs(tFrameCommand, CommunicationInterface.InterfaceStatus.PROPERLY_FRAME));
                                        }

                                        // Returns with tFrameAnswer set. The null assignment after
                                        // the loop is reached only once every attempt has run out
                                        // of time.
                                        return;
                                    }
                                    else
                                    {
                                        // raise the event.
                                        OnFrame(new CommunicationInterface.FrameReceivedEventArgs(tFrameAnswer, tInterfaceStatus));
                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                // removing frame from comm interface
                                mCommunicationInterface.ReceiveFrame();
                            }
                        }
                        else
                        {
                            // Wait one period.
                            Thread.Sleep(mCommunicationInterface.TimerPeriod);
                        }

                        // The counter also decreases on iterations that handled a frame without
                        // sleeping, so a burst of unrelated frames shortens the wait for the real
                        // answer.
                        tIntTimeCounter -= mCommunicationInterface.TimerPeriod;
                    } while (tIntTimeCounter > 0); // loop for answer.
                }
                // null frame if of failure.
                tFrameAnswer = null;
            }
        }

        /// <summary>
        /// Raises OperationStateChanged only on a real change, so repeated calls with the same
        /// state are silent.
        /// </summary>
        protected override void ChangeOpertionState(Device.OperationsStates state)
        {
            if (mOperationState != state)
            {
                mOperationState = state;
                OnOpertionStateChanged(new Device.OperationStateChangedEventArgs(state));
            }
        }

        /// <summary>
        /// Starts a background worker that sends the given MiWi frames, each wrapped in a SendData
        /// MZ frame, with flagCyclic stored in mBoolCyclicOperation for that worker. Returns false
        /// without doing anything while the queue sender is enabled. Returns false when no
        /// interface is assigned, though by then the frame array has already been rebuilt.
        /// </summary>
        public bool SendStart(FrameMIWI[] framesMIWI, bool flagCyclic)
        {
            // checking queue sender state
            if (mBoolQueueSenderEnabled) return false;

            // Other operation workers are stopped before mFrameTabFramesToSend is replaced.
            OperationWorkersStop();

            mFrameTabFramesToSend = new Frame[framesMIWI.Length];
            for (int i = 0; i < framesMIWI.Length; i++)
            {
                mFrameTabFramesToSend[i] = new FrameMZ();
                mFrameTabFramesToSend[i].Command = (int)CommandCode.SendData;
                mFrameTabFramesToSend[i].Data = framesMIWI[i].Bytes;
            }

            // is communication interface assiged?
            if (mCommunicationInterface != null)
            {
                ChangeOpertionState(Device.OperationsStates.PENDING);
            
                mBoolCyclicOperation = flagCyclic;

                // starting background worker to send frames from array to device.
                mBackgroundWorkerQueueSender = new BackgroundWorker();
                mBackgroundWorkerQueueSender.WorkerSupportsCancellation = true;
                mBackgroundWorkerQueueSender.DoWork += new DoWorkEventHandler(ArraySenderDoWork);
                mBackgroundWorkerQueueSender.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompleted);
                mBackgroundWorkerQueueSender.RunWorkerAsync();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Non-cyclic shorthand for SendStart.
        /// </summary>
        public bool SendStart(FrameMIWI[] framesMIWI)
        {
            return SendStart(framesMIWI, false);
        }

        /// <summary>
        /// Wraps one MiWi frame and appends it to the shared send queue under mObjectLocker.
        /// Nothing here starts a sender, so the frame waits until a queue sender dequeues it.
        /// </summary>
        public void AddToQueueToSend(FrameMIWI frameMIWI)
        {
            FrameMZ frameMZ = new FrameMZ();
            frameMZ.Command = (int)CommandCode.SendData;
            frameMZ.Data = frameMIWI.Bytes;

            lock (mObjectLocker)
            {
                mQueueFramesToSend.Enqueue(frameMZ);
            }
        }	

        /// <summary>
        /// Background loop that keeps the interface usable. On each pass it reopens and
        /// reconfigures a closed interface, or reconciles the queue sender with the operation state
        /// on an open one. It ends only on cancellation; exceptions from a pass are swallowed and
        /// the loop continues.
        /// </summary>
        protected override void InterfaceOpenerDoWork(System.Object sender, DoWorkEventArgs e)
        {
            BackgroundWorker thisWorker = sender as BackgroundWorker;
            // Stale bytes are cleared once, before the first pass.
            mCommunicationInterface.ClearBuffers();
            do
            {
                if (thisWorker.CancellationPending == true)
                {
                    e.Cancel = true;
                    break;
                }
                else
                {
                    try
                    {
                        if (mCommunicationInterface.IsOpen() == false)
                        {
                            ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_CLOSED);
                            try
                            {
                                // stop all operations
                                OperationStop();
                                // Operations are stopped before reopening. On this path the state
                                // becomes INTERFACE_OPEN only after both configuration pushes are
                                // accepted; otherwise the catch below closes the interface again.
                                if (mCommunicationInterface.Open())
                                {
                                    // config MiWi
                                    if (mCoterEMConfigAll.MiWi != ConfigMiWiSet(mCoterEMConfigAll.MiWi))
                                        throw new Exception("MiWi configuration error.");

                                    // config encription key
                                    if (mCoterEMConfigAll.Key != ConfigKeySet(mCoterEMConfigAll.Key))
                                        throw new Exception("Key configuration error.");

                                    ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_OPEN);
                                    // restart operation if it is enabled with new configuration
									if (mBoolQueueSenderEnabled)
									{
										// Queued sending resumes under the new configuration if it
										// was enabled before the link dropped.
										QueueSenderStart();
									}
                                }
                            }
                            catch
                            {
                                mCommunicationInterface.Close();
                                mInterfaceState = CommunicationInterface.InterfaceStates.INTERFACE_CLOSED;
                                OnInterfaceStateChanged(new CommunicationInterface.InterfaceStateChangedEventArgs(mInterfaceState));
                            }

                            // end of opening the communication interface
                        }
                        else
                        {
                            // On an already open link, a missing or idle queue sender is restarted
                            // only when no operation is running and queued sending is enabled. In
                            // every other combination, QueueSenderStop is called.
                            ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_OPEN);
                            // restart operation if it is enabled
                            if ((mOperationState == OperationsStates.NO_OPERATION) && (mBoolQueueSenderEnabled))
							{
								if (mBackgroundWorkerQueueSender == null || !mBackgroundWorkerQueueSender.IsBusy)
									QueueSenderStart();
							}
							else
							{
								QueueSenderStop();
							}
                        }
                        // Pause between passes, so a dropped link can take up to two seconds to be
                        // noticed here.
                        Thread.Sleep(2000);
                    }
                    catch
                    {
                    }
                }
            } while (true);
        }

        /// <summary>
        /// The handler is copied to a local, so a concurrent unsubscribe between the null check and
        /// the call cannot cause a NullReferenceException. The other two raisers use the same
        /// pattern.
        /// </summary>
        protected void OnFrameTransmitted(FrameMIWIReceivedEventArgs e)
        {
            EventHandlerSenderFrameMIWIReceivedEventArgs handler = FrameMIWITransmitted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected void OnFrameReceived(FrameMIWIReceivedEventArgs e)
        {
            EventHandlerSenderFrameMIWIReceivedEventArgs handler = FrameMIWIReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnControlFrameReceived(CommunicationInterface.FrameReceivedEventArgs e)
        {
            CommunicationInterface.EventHandlerSenderFrameReceivedEventArgs handler = ControlFrameReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Frames that are not FrameMZ are ignored. SendData and ReceiveData payloads are parsed as
        /// MiWi frames and raised as transmitted or received, and any other command goes to
        /// ControlFrameReceived.
        /// </summary>
        protected override void OnFrame(CommunicationInterface.FrameReceivedEventArgs e)
        {
            FrameMZ frameMZ = e.Frame as FrameMZ;
            if (frameMZ == null) return;
            if ((frameMZ.Command == (int)CommandCode.SendData) || (frameMZ.Command == (int)CommandCode.ReceiveData))
            {
                // send frame was transmited
                if (frameMZ.Command == (int)CommandCode.SendData)
                {
                    FrameMIWI frameMIWI = new FrameMIWI(e.Frame.Data);
                    OnFrameTransmitted(new FrameMIWIReceivedEventArgs(frameMIWI, e.Status));
                }
                // receive frame was received
                else if (frameMZ.Command == (int)CommandCode.ReceiveData)
                {
                    FrameMIWI frameMIWI = new FrameMIWI(e.Frame.Data);
                    OnFrameReceived(new FrameMIWIReceivedEventArgs(frameMIWI, e.Status));
                }
            }
            else
            {
                OnControlFrameReceived(e);
            }
        }

        /// <summary>
        /// Writes the MiWi configuration and returns the configuration the device reports back.
        /// Returns null if there is no answer, the answer is for another command, its data length
        /// is under 13, or parsing fails. Callers compare the result with what they sent to detect
        /// rejection.
        /// </summary>
        protected CoterEMConfigMiWi ConfigMiWiSet(CoterEMConfigMiWi tCoterEMConfigMiWi)
        {
            CoterEMConfigMiWi tCoterEMConfigMiWiSet = null;
            Frame tFrameAnswer = null;
            FrameMZ tFrameMZ = new FrameMZ();
            tFrameMZ.Command = (int)CommandCode.ConfigMiWi;
            tFrameMZ.Data = tCoterEMConfigMiWi.Bytes;
            FrameSend(tFrameMZ, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ.Command) && (tFrameAnswer.DataLength >= 13))
                {
                    try
                    {
                        tCoterEMConfigMiWiSet = new CoterEMConfigMiWi(tFrameAnswer.Data);
                    }
                    catch
                    {
                    }
                }
            }
            return tCoterEMConfigMiWiSet;
        }

        /// <summary>
        /// Sends the same ConfigMiWi command with an empty payload, which reads the current
        /// configuration instead of writing it. Returns null on the same failures as ConfigMiWiSet.
        /// </summary>
        protected CoterEMConfigMiWi ConfigMiWiGet()
        {
            CoterEMConfigMiWi tCoterEMConfigMiWi = null;
            Frame tFrameAnswer = null;
            FrameMZ tFrameMZ = new FrameMZ();
            tFrameMZ.Command = (int)CommandCode.ConfigMiWi;
            FrameSend(tFrameMZ, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ.Command) && (tFrameAnswer.DataLength >= 13))
                {
                    try
                    {
                        tCoterEMConfigMiWi = new CoterEMConfigMiWi(tFrameAnswer.Data);
                    }
                    catch
                    {
                    }
                }
            }
            return tCoterEMConfigMiWi;
        }

        /// <summary>
        /// Key counterpart of ConfigMiWiSet: sends the key bytes and returns the echoed key.
        /// Returns null when the answer is missing, mismatched, shorter than 9 or unparsable.
        /// </summary>
        protected CoterEMConfigKey ConfigKeySet(CoterEMConfigKey tCoterEMConfigKey)
        {
            CoterEMConfigKey tCoterEMConfigKeySet = null;
            Frame tFrameAnswer = null;
            FrameMZ tFrameMZ = new FrameMZ();
            tFrameMZ.Command = (int)CommandCode.ConfigKey;
            tFrameMZ.Data = tCoterEMConfigKey.Bytes;
            FrameSend((Frame)tFrameMZ, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ.Command) && (tFrameAnswer.DataLength >= 9))
                {
                    try
                    {
                        tCoterEMConfigKeySet = new CoterEMConfigKey(tFrameAnswer.Data);
                    }
                    catch
                    {
                    }
                }
            }
            return tCoterEMConfigKeySet;
        }

        /// <summary>
        /// Reads the key with an empty ConfigKey request, returning null on the same failures as
        /// ConfigKeySet.
        /// </summary>
        protected CoterEMConfigKey ConfigKeyGet()
        {
            CoterEMConfigKey tCoterEMConfigKey = null;
            Frame tFrameAnswer = null;
            FrameMZ tFrameMZ = new FrameMZ();
            tFrameMZ.Command = (int)CommandCode.ConfigKey;
            FrameSend((Frame)tFrameMZ, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ.Command) && (tFrameAnswer.DataLength >= 9))
                {
                    try
                    {
                        tCoterEMConfigKey = new CoterEMConfigKey(tFrameAnswer.Data);
                    }
                    catch
                    {
                    }
                }
            }
            return tCoterEMConfigKey;
        }

        /// <summary>
        /// Sends the same empty request as ConnectionTableGet and returns the answer's raw data, or
        /// null without a matching answer. The bytes are not interpreted here.
        /// </summary>
        protected byte[] ConnectionTableRecordCountGet()
        {
            Frame tFrameAnswer = null;
            FrameMZ tFrameMZ = new FrameMZ();
            tFrameMZ.Command = (int)CommandCode.ConnectionTableGet;
            FrameSend(tFrameMZ, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ.Command))
                {
                    return tFrameAnswer.Data;
                }
            }
            return null;
         }

        /// <summary>
        /// Returns the raw connection table bytes, or null when no answer with the answer flag and
        /// the same command arrives.
        /// </summary>
        protected byte[] ConnectionTableGet()
        {
            Frame tFrameAnswer = null;
            FrameMZ tFrameMZ = new FrameMZ();
            tFrameMZ.Command = (int)CommandCode.ConnectionTableGet;
            FrameSend(tFrameMZ, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ.Command))
                {
                    return tFrameAnswer.Data;
                }
            }
            return null;
        }

        /// <summary>
        /// Asks the device to reconnect its MiWi link. Returns true for any answer with the same
        /// command and FrameID as the request, whatever its status byte.
        /// </summary>
        public bool ReconnectMIWI()
        {
            Frame tFrameAnswer = null;
            FrameMZ tFrameMZ = new FrameMZ();
            tFrameMZ.Command = (int)CommandCode.Reconnect;
            FrameSend(tFrameMZ, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ.Command) && (((FrameMZ)tFrameAnswer).FrameID == tFrameMZ.FrameID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Payload layout: byte 0 is the sub-command, bytes 1 to 4 are the device ID least
        /// significant byte first, and byte 5 is the wake-up time. For example, Check for ID
        /// 0x01020304 with time 10 becomes 01 04 03 02 01 0A. Returns true only for an answer with
        /// matching command and FrameID.
        /// </summary>
        public bool WakeUp(WakeUpCommandCode tWakeUpCommandCode, int tIntDeviceID, byte tByteWakeUpTime)
        {
            Frame tFrameAnswer = null;
            FrameMZ tFrameMZ = new FrameMZ();
            tFrameMZ.Command = (int)CommandCode.WakeUp;

            byte[] tByteTab = new byte[6];
            tByteTab[0] = (byte)tWakeUpCommandCode;
            tByteTab[1] = (byte)(tIntDeviceID & 0xFF);
            tByteTab[2] = (byte)((tIntDeviceID >> 8) & 0xFF);
            tByteTab[3] = (byte)((tIntDeviceID >> 16) & 0xFF);
            tByteTab[4] = (byte)((tIntDeviceID >> 24) & 0xFF);
            tByteTab[5] = tByteWakeUpTime;
            tFrameMZ.Data = tByteTab;
            FrameSend(tFrameMZ, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ.Command) && (((FrameMZ)tFrameAnswer).FrameID == tFrameMZ.FrameID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends one MiWi frame synchronously and returns true when the device answers with a
        /// matching command and FrameID. Unlike AddToQueueToSend, it waits for that answer.
        /// </summary>
        public bool SendFrameData(FrameMIWI frameMIWI)
        {
                Frame tFrameAnswer = null;
                FrameMZ tFrameMZ = new FrameMZ();
                tFrameMZ.Command = (int)CommandCode.SendData;
                tFrameMZ.Data = frameMIWI.Bytes;
                FrameSend(tFrameMZ, out tFrameAnswer);
                if (tFrameAnswer != null)
                {
                    if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ.Command) && (((FrameMZ)tFrameAnswer).FrameID == tFrameMZ.FrameID))
                    {
                        return true;
                    }
                }
                return false;
        }
    }
}
