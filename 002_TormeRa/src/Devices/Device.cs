using System;
using System.Collections.Generic;
using System.Linq;
using TormeRa.Interfaces;
using static TormeRa.Interfaces.CommunicationInterface;
using System.ComponentModel;
using System.Threading;

namespace TormeRa.Devices
{
    public class Device
    {
        #region Protected members

        protected CommunicationInterface mCommunicationInterface;   /// <summary> Communication interface used by device.</summary>
        protected Frame[] mFrameTabFramesToSend;    /// <summary> Table of frames to immediately send in ArraySenderStart() function.</summary>
        protected Queue<Frame> mQueueFramesToSend;    /// <summary> Queue of frames to send by queue sender.</summary>

        protected CommunicationInterface.InterfaceStatus mInterfaceStatus;  /// <summary> Current status of interface receive buffer.</summary>
        protected CommunicationInterface.InterfaceStates mInterfaceState;   /// <summary> Current state of interface.</summary>
        protected OperationsStates mOperationState; /// <summary> Current state of operation thread.</summary>

        protected BackgroundWorker mBackgroundWorkerInterfaceOpener;  /// <summary> Asynchronous async opener worker - background thread for device opening.</summary>
        protected BackgroundWorker mBackgroundWorkerQueueSender;      /// <summary> Asynchronous queue sender worker - background thread sending frame queue.</summary>
        protected BackgroundWorker mBackgroundWorkerOperation;        /// <summary> Asynchronous operation methods worker - background thread for lounging operations on device.</summary>
        protected Thread mThread;                                        /// <summary> Thread operating in background.</summary>

        protected bool mBoolCyclicOperation;    /// <summary> True if commands in mFrameTabFramesToSend should be send cyclically in function ArraySenderStart().</summary>
        protected bool mBoolQueueSenderEnabled; /// <summary> True if queue sender should be enabled.</summary>
        protected bool mBoolOperationSucceed;   /// <summary> True if last operation succeed.</summary>

        protected string mStrFirmwareVersionCompatibleConditional;  /// <summary> Device firmware type for conditionally compatible devices.</summary>
        protected string[] mStrTabFirmwareVersionCompatible;        /// <summary> Table of device firmware type and version definitions for device compatible.</summary>
        protected string mStrMessage = "";                  /// <summary> Last error message.</summary>

        protected object mObjectLocker;

        protected int mIntRetryCount = 3;
        #endregion // Protected members


        #region constructors...

        public Device(CommunicationInterfaceConfig tCommunicationInterfaceConfig)
        {
            mQueueFramesToSend = new Queue<Frame>(20);

            mObjectLocker = new object();

            if (tCommunicationInterfaceConfig == null)
            {
                throw new Exception("Device communication interface settings set to null");
            }
            else if (tCommunicationInterfaceConfig is CommunicationInterfaceConfigTCP)
            {
                // The config is cloned, so later changes to the caller's object do not reach the
                // interface.
                mCommunicationInterface = new CommunicationInterfaceTCP((CommunicationInterfaceConfigTCP)tCommunicationInterfaceConfig.Clone());
            }
            else if (tCommunicationInterfaceConfig is CommunicationInterfaceConfigSerial)
            {
                mCommunicationInterface = new CommunicationInterfaceSerial((CommunicationInterfaceConfigSerial)tCommunicationInterfaceConfig.Clone());
            }
            else
            {
                throw new Exception("Inproper communication interface settings.");
            }

            mCommunicationInterface.FrameReceived += new CommunicationInterface.DelegateVoidFuncDataFrame(OnInterfaceFrameReceived);

            // Asynchronous delivery is on by default, so frames reach FrameReceived without
            // polling. FrameSend turns it off for the length of each synchronous exchange.
            mCommunicationInterface.AsyncEnabled = true;

            mStrFirmwareVersionCompatibleConditional = "Device";
            mStrTabFirmwareVersionCompatible = new string[0];
        }

        #endregion // constructors...


        #region Public properties...

        public CommunicationInterfaceConfig InterfaceConfig  /// <summary> Interface configuration object.</summary>
        { 
           get { return mCommunicationInterface.Config; } 
        }

        public bool IsConnected  /// <summary> Function returns true if device is connected.</summary>
        {
            get
            {
                if (mCommunicationInterface != null)
                    return mCommunicationInterface.IsOpen();
                else return false;
            }
        }

        public bool IsConnectedOrConnecting /// <summary> Function returns true if device is connected or connecting.</summary>
        {
            get
            {
                // A busy opener counts as connecting even while the link is closed.
                if ((mBackgroundWorkerInterfaceOpener != null && mBackgroundWorkerInterfaceOpener.IsBusy) ||
                    (mCommunicationInterface != null && mCommunicationInterface.IsOpen()))
                    return true;
                else return false;
            }
        }

        public virtual DevicesTypes DeviceType  /// <summary> Type of device.</summary>
        { 
            get { return DevicesTypes.UNKNOWN; } 
        }

        public virtual string Name  /// <summary> Name of device - common for all types.</summary>
        {
            get { return mStrFirmwareVersionCompatibleConditional + " - " + mCommunicationInterface.Name; }
        }

        public virtual string[] FirmwareVersionCompatible   /// <summary> Table of compatible firmware versions.</summary>
        {
            get { return mStrTabFirmwareVersionCompatible; }
        }

        public virtual object DeviceConfig  /// <summary> Configuration of device (defferent for all devices).</summary>
        {
            get { return new object(); }
            set { }
        }

        public bool QueueSenderEnabled  /// <summary> Enables/disables queue sender. </summary>
        {
            get { return mBoolQueueSenderEnabled; }
            set
            {
                mBoolQueueSenderEnabled = value;

                if (!mBoolQueueSenderEnabled)
                {
                    QueueSenderStop();
                }
            }
        }

        public int RetryCount   /// <summary> Number of sending identical commands.</summary>
        {
            get { return mIntRetryCount; }
            set
            {
                mIntRetryCount = value;
                // Values below 1 are raised to 1, so every send is tried at least once.
                if (mIntRetryCount < 1)
                {
                    mIntRetryCount = 1;
                }
            }
        }

        public OperationsStates OperationState  /// <summary> Current state of operation thread.</summary>
        {
            get { return mOperationState; }
        }

        public bool OperationSucceed    /// <summary> True if last operation succeed.</summary>
        {
            get { return mBoolOperationSucceed; }
        }

        public String Message   /// <summary> Last error message.</summary>
        {
            get { return mStrMessage; }
        }

        #endregion  // Public properties...


        #region Public events

        public delegate void EventHandlerSenderInterfaceStateChangedEventArgs(object sender, InterfaceStateChangedEventArgs e);
        public delegate void EventHandlerSenderOperationStateChangedEventArgs(object sender, OperationStateChangedEventArgs e);
        public delegate void EventHandlerSenderProgressStatusEventArgs(object sender, ProgressStatusEventArgs e);

        public event EventHandlerSenderInterfaceStateChangedEventArgs InterfaceStateChanged;        /// <summary> Event on chanagin state of interface.</summary>
        public event EventHandlerSenderFrameReceivedEventArgs FrameReceived;         /// <summary> Event on receiving frame - even if interface is not in a open state.</summary>
        public event EventHandlerSenderFrameReceivedEventArgs FrameTransmitted;         /// <summary> Event on transmitting frame.</summary>
        public event EventHandlerSenderOperationStateChangedEventArgs OperationStateChanged;        /// <summary> Event on change of operation state.</summary>
        public event EventHandlerSenderProgressStatusEventArgs ProgressStatusChanged;       /// <summary> Event sent for passing to form progress status of command execution.</summary>

        #endregion


        #region Frame sending & receiving functions...

        /// <summary> Function opening device interface syncroniously.</summary>
        /// <returns> True if device open succeded</returns>
        public virtual bool Connect()
        {
            // Tears down any workers and open link first, so a second Connect never leaves an
            // opener or sender running against the reopened interface.
            Disconnect();

            try
            {
                bool tBoolSucceed = mCommunicationInterface.Open();

                if (tBoolSucceed)
                {
                    ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_OPEN);
                    
                    if (mBoolQueueSenderEnabled)
                        QueueSenderStart();
                }

                return tBoolSucceed;
            }
            catch
            {
                // If Open throws, the state is set to closed and any operation is stopped. A plain
                // false from Open leaves the state untouched.
                ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_CLOSED);
                OperationStop();
                return false;
            }
        }

        /// <summary> Function starting background interface opener procedure. </summary>
        public void ConnectAsync()
        {
            // The opener is stopped both inside Disconnect and again here. CancelAsync is only
            // asked for; the old worker can still be busy when the new one is created.
            Disconnect();
            InterfaceOpenerStop();
            InterfaceOpenerStart();
        }

        /// <summary> Function disconnect communication interface.</summary>
        /// <returns> True if disconnect succeed</returns>
        public bool Disconnect()
        {
            // Order: the operation and sender workers are cancelled before the link closes, so
            // they are less likely to send on a closing interface. They are only asked to stop;
            // they may still be running.
            OperationStop();

            QueueSenderStop();

            InterfaceOpenerStop();

            if (mCommunicationInterface.IsOpen())
            {
                bool tBoolSucceed = false;

                try
                {
                    tBoolSucceed = mCommunicationInterface.Close();
                }
                catch (Exception ex)
                {
                    // A failing Close is reported through Message and a false return, but the
                    // state is still set to closed.
                    mStrMessage = ex.Message;
                }

                ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_CLOSED);
                return tBoolSucceed;
            }
            else
            {
                ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_CLOSED);
                return true;
            }
        }

        /// <summary> Function sending frame on device correcting any errors of communication.</summary>
        /// <param name="tFrameCommand"> Frame with command to device.</param>
        /// <param name="tFrameAnswer"> Frame with answer from device.</param>
        /// <param name="tIntAnswerDelay"> More specific timeout time for awaiting answer.</param>
        public void FrameSend(Frame tFrameCommand, out Frame tFrameAnswer, int tIntAnswerDelay)
        {
            tFrameAnswer = null;

            if (mCommunicationInterface.IsOpen())
            {
                try
                {
                    // Turns off asynchronous delivery while waiting synchronously, so the answer
                    // is read here and is not raised through the FrameReceived handler.
                    mCommunicationInterface.AsyncEnabled = false;
                    FrameSyncSend(tFrameCommand, out tFrameAnswer, tIntAnswerDelay);
                }
                finally
                {
                    // Async delivery is switched back on even if the send throws. Anything still
                    // left in the buffer is then drained through FrameSyncReceive with no command,
                    // so each leftover frame is reported as a received frame.
                    mCommunicationInterface.AsyncEnabled = true;

                    Frame tFrame = null;
                    while (mCommunicationInterface.IsAnswerReady())
                    {
                        FrameSyncReceive(null, out tFrame);
                    }
                }
            }
        }

        /// <summary> Function sending frame on device correcting any errors of communication.</summary>
        /// <param name="tFrameCommand"> Frame with command to device.</param>
        /// <param name="tFrameAnswer"> Frame with answer from device.</param>
        public void FrameSend(Frame tFrameCommand, out Frame tFrameAnswer)
        {
            FrameSend(tFrameCommand, out tFrameAnswer, 0);
        }

        /// <summary> Function sending frame on device, not waiting for answer.</summary>
        /// <param name="tFrameCommand"> Frame with command to device.</param>
        public void FrameSend(Frame tFrameCommand)
        {
            if (mCommunicationInterface.IsOpen())
            {
                mCommunicationInterface.SendFrame(tFrameCommand.Bytes);
            }
        }
        
        /// <summary> Function sending and receiving frames syncroniously. Used in FrameSend() function.</summary>
        /// <param name="tFrameCommand"> Frame with command to device.</param>
        /// <param name="tFrameAnswer"> Frame with answer from device.</param>
        /// <param name="tIntAnswerDelay"> More specific timeout time for awaiting answer.</param>
        protected virtual void FrameSyncSend(Frame tFrameCommand, out Frame tFrameAnswer, int tIntAnswerDelay)
        {
            tFrameAnswer = null;

            if (mCommunicationInterface.IsOpen())
            {
                // Each retry sends the command again and waits the full timeout again. With
                // RetryCount 3 and a 500 ms window, one call can block about 1.5 s before giving
                // up with a null answer.
                for (int tIntRetryCounter = 0; tIntRetryCounter < mIntRetryCount; tIntRetryCounter++)
                {
                    mCommunicationInterface.SendFrame(tFrameCommand.Bytes);

                    int tIntTimeout = mCommunicationInterface.AnswerTimeout;

                    if (tIntAnswerDelay > tIntTimeout)
                    {
                        tIntTimeout = tIntAnswerDelay;
                    }

                    // Polls in steps of TimerPeriod until the answer window is used up. Example:
                    // with AnswerTimeout 500 and TimerPeriod 10 there are about 50 passes per
                    // retry. The countdown also drops after a pass that read a frame, so a chatty
                    // link shortens the real wait.
                    do
                    {
                        if (mCommunicationInterface.IsAnswerReady())
                        {
                            CommunicationInterface.InterfaceStatus tInterfaceStatus = (CommunicationInterface.InterfaceStatus)mCommunicationInterface.GetStatus();

                            if (tInterfaceStatus == CommunicationInterface.InterfaceStatus.PROPERLY_FRAME)
                            {
                                try
                                {
                                    tFrameAnswer = new Frame(mCommunicationInterface.ReceiveFrame());

                                    // A matching command code ends the wait only when the received
                                    // frame is marked as an answer. A frame whose code does
                                    // not match is passed on as an ordinary received frame, so
                                    // unsolicited traffic still reaches FrameReceived.
                                    if (tFrameAnswer.Command == tFrameCommand.Command && tFrameAnswer.IsAnswer)
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        OnFrame(new FrameReceivedEventArgs(tFrameAnswer, tInterfaceStatus));
                                    }
                                }
                                catch
                                { }
                            }
                            else    //  tInterfaceStatus != CommunicationInterface.InterfaceStatus.PROPERLY_FRAME
                            {
                                // Reading a frame that is not a proper frame drops it from the
                                // receive buffer. Without this the same bad status would be seen
                                // on every pass until the timeout ran out.
                                mCommunicationInterface.ReceiveFrame();
                            }
                        }
                        else
                        {
                            Thread.Sleep(mCommunicationInterface.TimerPeriod);
                        }
                        tIntTimeout -= mCommunicationInterface.TimerPeriod;
                    } while (tIntTimeout > 0);

                }
                // Reached only when every retry has timed out, so the caller gets null. The
                // successful path returns earlier, from inside the loop.
                tFrameAnswer = null;
            }
        }

        /// <summary> Function sending and receiving frames syncroniously. Used in FrameSend() function.</summary>
        /// <param name="tFrameCommand"> Frame with command to device.</param>
        /// <param name="tFrameAnswer"> Frame with answer from device.</param>
        protected virtual void FrameSyncSend(Frame tFrameCommand, out Frame tFrameAnswer)
        {
            FrameSyncSend(tFrameCommand, out tFrameAnswer, 0);
        }

        /// <summary> Function receiving frame if's receive buffer is'n empty.</summary>
        /// <param name="tFrameAnswer"> Frame with answer from device.</param>
        protected virtual CommunicationInterface.InterfaceStatus FrameSyncReceive(Frame tFrameCommand, out Frame tFrameAnswer)
        {
            tFrameAnswer = null;

            // Stays BUFFER_EMPTY when the interface is closed, so the drain loop in FrameSend
            // leaves once IsAnswerReady turns false.
            CommunicationInterface.InterfaceStatus tInterfaceStatus = CommunicationInterface.InterfaceStatus.BUFFER_EMPTY;

            if (mCommunicationInterface.IsOpen())
            {
                tInterfaceStatus = (CommunicationInterface.InterfaceStatus)mCommunicationInterface.GetStatus();

                if (tInterfaceStatus == CommunicationInterface.InterfaceStatus.PROPERLY_FRAME)
                {
                    try
                    {
                        tFrameAnswer = new Frame(mCommunicationInterface.ReceiveFrame());

                        // With a null command no frame counts as the answer. Every proper frame is
                        // forwarded through OnFrame and the method returns a null frame.
                        if (tFrameCommand != null && tFrameAnswer.Command == tFrameCommand.Command)
                        {
                            return tInterfaceStatus;
                        }
                        else
                        {
                            OnFrame(new FrameReceivedEventArgs(tFrameAnswer, tInterfaceStatus));
                        }
                    }
                    catch
                    { }

                    // Also reached when building the Frame throws, so a frame that cannot be
                    // parsed gives a null answer while keeping the PROPERLY_FRAME status.
                    tFrameAnswer = null;
                }
                else
                {
                    mCommunicationInterface.ReceiveFrame();
                }
            }
            return tInterfaceStatus;
        }

        #endregion  // Frame sending & receiving functions...


        #region Asynchronous interface closing, opening and reseting procedures...

        /// <summary> Function starting background interface opener procedure. </summary>
        protected void InterfaceOpenerStart()
        {
            mBackgroundWorkerInterfaceOpener = new BackgroundWorker();
            mBackgroundWorkerInterfaceOpener.WorkerSupportsCancellation = true;

            mBackgroundWorkerInterfaceOpener.DoWork += this.InterfaceOpenerDoWork;

            mBackgroundWorkerInterfaceOpener.RunWorkerAsync();
        }

        /// <summary> Function stopping background interface opener procedure. </summary>
        protected void InterfaceOpenerStop()
        {
            if (mBackgroundWorkerInterfaceOpener != null && mBackgroundWorkerInterfaceOpener.IsBusy && !mBackgroundWorkerInterfaceOpener.CancellationPending)
            {
                mBackgroundWorkerInterfaceOpener.CancelAsync();
            }
        }

        /// <summary> Function working in backgorund opening device in a non blocking way. </summary>
        protected virtual void InterfaceOpenerDoWork(object sender, DoWorkEventArgs e)
        {
            // Reconnect loop. While the link is closed it tries to open it every 2 s. While the
            // link is open it starts the queue sender if no operation is pending and stops it
            // otherwise. It runs until cancelled.
            BackgroundWorker tWorker = sender as BackgroundWorker;

            // The buffers are cleared once when the worker starts, so stale bytes from an earlier
            // session are not read as answers.
            mCommunicationInterface.ClearBuffers();

            while (true)
            {
                if (tWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                try
                {
                    if (!mCommunicationInterface.IsOpen())
                    {
                        ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_CLOSED);

                        try
                        {
                            // Any running operation is stopped before each reopen attempt, so an
                            // array send never carries over across a reconnect.
                            OperationStop();

                            if (mCommunicationInterface.Open())
                            {
                                ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_OPEN);

                                if (mBoolQueueSenderEnabled)    // queue sender enabled
                                    QueueSenderStart();
                            }
                        }
                        catch (Exception ex)        // failed to open interface
                        {
                            mStrMessage = ex.Message;
                        }
                    }
                    else
                    {
                        ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_OPEN);

                        if (mOperationState == OperationsStates.NO_OPERATION && mBoolQueueSenderEnabled)
                        {
                            if (mBackgroundWorkerQueueSender == null || !mBackgroundWorkerQueueSender.IsBusy)
                                QueueSenderStart();
                        }
                        else
                        {
                            QueueSenderStop();
                        }
                    }

                    // Sets the pace of reconnect attempts and state checks. The sleep is skipped
                    // when an exception reaches the outer catch, so that path retries right away.
                    Thread.Sleep(2000);
                }
                catch (Exception ex)
                {
                    mStrMessage = ex.Message;
                }
            }
        }

        #endregion  // Asynchronous interface closing, opening and reseting procedures...


        #region Queue sender...

        /// <summary> Function starting queue sender procedure. </summary>
        protected void QueueSenderStart()
        {
            // Restarting throws away any frames already queued, so callers should enqueue only
            // after the sender has been started.
            QueueSenderStop();

            if (mCommunicationInterface != null)
            {
                lock (mObjectLocker)
                {
                    mQueueFramesToSend.Clear();
                }
                // Clears the cyclic flag so that a cyclic array operation from before does not
                // loop.
                mBoolCyclicOperation = false;

                mBackgroundWorkerQueueSender = new BackgroundWorker();
                mBackgroundWorkerQueueSender.WorkerSupportsCancellation = true;

                // assigning the method that will execute on another thread
                mBackgroundWorkerQueueSender.DoWork += QueueSenderDoWork;

                mBackgroundWorkerQueueSender.RunWorkerAsync();
            }
        }

        /// <summary> Function stopping queue sender procedure. </summary>
        protected void QueueSenderStop()
        {
            if (mBackgroundWorkerQueueSender != null && mBackgroundWorkerQueueSender.IsBusy && !mBackgroundWorkerQueueSender.CancellationPending)
            {
                mBackgroundWorkerQueueSender.CancelAsync();
            }
        }

        /// <summary> Function working in backgorund sending frames stored in queue to device. </summary>
        protected void QueueSenderDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker tWorker = sender as BackgroundWorker;

            Frame tFrameToSend;

            // The loop also ends as soon as the QueueSenderEnabled property is set to false, not
            // only on cancellation.
            while (mBoolQueueSenderEnabled)
            {
                if (tWorker.CancellationPending)
                { 
                    return;
                }

                try
                {
                    if (mCommunicationInterface.IsOpen())
                    {
                        if (mQueueFramesToSend.Count > 0)
                        {
                            // Waits for the interface's minimum gap between transmissions before
                            // sending. Sleeps half a timer period when the period is above 2, for
                            // example 5 ms for a period of 10.
                            while (!mCommunicationInterface.IsTransmitionDelayTimeElapsed)
                            { 
                                Thread.Sleep(mCommunicationInterface.TimerPeriod > 2 ? mCommunicationInterface.TimerPeriod / 2 : mCommunicationInterface.TimerPeriod);
                            }

                            lock (mObjectLocker)
                            {
                                // First and Dequeue run under the same lock as
                                // QueueSenderAddToSend, so a frame added at the same moment is
                                // neither lost nor sent twice.
                                tFrameToSend = (Frame)mQueueFramesToSend.First();
                                mQueueFramesToSend.Dequeue();
                            }

                            // Fire-and-forget send: queued frames get no retry and no answer
                            // matching.
                            FrameSend(tFrameToSend);
                        }
                        else
                        {
                            Thread.Sleep(5);
                        }
                    }
                    else    // interface closed
                    {
                        lock (mObjectLocker)
                        {
                            // While the link is closed, pending frames are dropped rather than
                            // sent later after a reconnect.
                            if (mQueueFramesToSend.Count > 0)
                            {
                                mQueueFramesToSend.Clear();
                            }
                        }
                        ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_CLOSED);
                        Thread.Sleep(100);
                    }
                }
                catch
                { }
            }
        }

        /// <summary> Function adding command frame to queue.</summary>
        /// <param name="tFrame"> Frame to send.</param>
        public void QueueSenderAddToSend(Frame tFrame)
        {
            lock (mObjectLocker)
            {
                mQueueFramesToSend.Enqueue(tFrame);
            }
        }

        #endregion // Queue sender...


        #region Operation worker...

        /// <summary> Function setting device in set of commands to send on device. </summary>
        /// <param name="tFrameTabFramesToSend"> Table of frames to send and receive.</param>
        /// <param name="tBoolCyclicOperation"> True if operation should be done cyclicly.</param>
        public bool ArraySenderStart(Frame[] tFrameTabFramesToSend, bool tBoolCyclicOperation)
        {
            // Array sending and the queue sender cannot both run; this returns false while queue
            // sending is enabled.
            if (mBoolQueueSenderEnabled)
            {
                return false;
            }

            // Stops running senders first so that only one worker talks to the interface. Those
            // workers are only asked to cancel and may still be finishing.
            QueueSenderStop();

            OperationWorkersStop();

            mFrameTabFramesToSend = tFrameTabFramesToSend;

            if (mCommunicationInterface != null)
            {
                ChangeOpertionState(OperationsStates.PENDING);

                mBoolCyclicOperation = tBoolCyclicOperation;

                mBackgroundWorkerOperation = new BackgroundWorker();
                mBackgroundWorkerOperation.WorkerSupportsCancellation = true;

                // assigning the method that will execute on another thread
                mBackgroundWorkerOperation.DoWork += ArraySenderDoWork;
                mBackgroundWorkerOperation.RunWorkerCompleted += RunWorkerCompleted;

                mBackgroundWorkerOperation.RunWorkerAsync();
                return true;
            }
            return false;
        }

        /// <summary> Function setting device in set of commands to send on device. </summary>
        /// <param name="tFrameTabFramesToSend"> Table of frames to send and receive.</param>
        public bool ArraySenderStart(Frame[] tFrameTabFramesToSend)
        {
            return ArraySenderStart(tFrameTabFramesToSend, false);
        }

        /// <summary> Function working in backgorund sending set of commands to device using FrameSend function. </summary>
        protected virtual void ArraySenderDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker tWorker = sender as BackgroundWorker;

            Frame tFrame = null;

            int tIntCounter = 0;

            while (true) 
            {
                if (tWorker.CancellationPending)
                {
                    return;
                }

                // Without cyclic mode the worker stops after the last frame. With cyclic mode it
                // wraps to index 0 and runs until cancelled. An empty array ends at once unless
                // cyclic mode is set.
                if (tIntCounter == mFrameTabFramesToSend.Length)
                {
                    if (mBoolCyclicOperation)
                    {
                        tIntCounter = 0;
                    }
                    else
                    {
                        return;
                    }
                }

                if (mCommunicationInterface.IsOpen())
                {
                    while (!mCommunicationInterface.IsTransmitionDelayTimeElapsed)
                    { 
                        Thread.Sleep(mCommunicationInterface.TimerPeriod > 2 ? mCommunicationInterface.TimerPeriod / 2 : mCommunicationInterface.TimerPeriod);
                    }

                    FrameSend(mFrameTabFramesToSend[tIntCounter], out tFrame);
                    
                    if (tFrame != null)
                    {
                        if (tFrame.IsAnswer)
                        {
                            // The index moves on only after a matching answer, so an unanswered
                            // frame is sent again forever until cancellation or an answer.
                            if (tFrame.Command == mFrameTabFramesToSend[tIntCounter].Command)
                            {
                                tIntCounter++;
                            }
                        }
                    }
                }
                else    // interface closed
                {
                    // While the link is closed this loop spins without sleeping, only repeating
                    // the state check.
                    ChangeInterfaceState(CommunicationInterface.InterfaceStates.INTERFACE_CLOSED);
                }
            }
        }

        /// <summary> Function aborting/stopping operation thread. </summary>
        /// <param name="tBoolAbort"> True if Abort method should be used to close thread forcefully.</param>
        protected void OperationWorkersStop(bool tBoolAbort)
        {
            try
            {
                if (mThread != null && mThread.IsAlive && mThread != Thread.CurrentThread)
                {
                    ThreadState tTheardState = mThread.ThreadState;

                    // Abort is used on a running thread. A sleeping or waiting thread is aborted
                    // only when tBoolAbort is true.
                    if (tTheardState == ThreadState.Running || (tTheardState == ThreadState.WaitSleepJoin && tBoolAbort != false))
                    {
                        mThread.Abort();
                    }
                }
            }
            catch { }

            if (mBackgroundWorkerOperation != null && mBackgroundWorkerOperation.IsBusy && !mBackgroundWorkerOperation.CancellationPending)
            {
                mBackgroundWorkerOperation.CancelAsync();
            }
        }

        /// <summary> Function aborting/stopping operation thread. </summary>
        protected void OperationWorkersStop()
        {
            OperationWorkersStop(false);
        }
        
        /// <summary> Function aborting/stopping operation thread. </summary>
        /// <param name="tBoolAbort"> True if Abort method should be used to close thread forcefully.</param>
        public void OperationStop(bool tBoolAbort)
        {
            OperationWorkersStop(tBoolAbort);
            ChangeOpertionState(OperationsStates.NO_OPERATION);
        }

        /// <summary> Function aborting/stopping operation thread. </summary>
        public void OperationStop()
        {
            OperationStop(false);
        }

        /// <summary> Function set at the end of background worker. </summary>
        protected void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ChangeOpertionState(OperationsStates.NO_OPERATION);
        }

        #endregion // Operation worker...


        #region Event sending functions... 

        /// <summary> Function changing interface state.</summary>
        /// <param name="tInterfaceStates"> New interface state.</param>
        protected void ChangeInterfaceState(CommunicationInterface.InterfaceStates tInterfaceStates)
        {
            // The event is raised only on a real change. Because the worker loops call this
            // repeatedly, listeners would otherwise be flooded.
            if (mInterfaceState != tInterfaceStates)
            {
                mInterfaceState = tInterfaceStates;
                OnInterfaceStateChanged(new InterfaceStateChangedEventArgs(tInterfaceStates));
            }
        }
        
        /// <summary> Function sending interface state changed event.</summary>
        /// <param name="e"> Class containing information about interface state change.</param>
        protected void OnInterfaceStateChanged(InterfaceStateChangedEventArgs e)
        {
            if (InterfaceStateChanged != null)
                InterfaceStateChanged(this, e);
        }

        /// <summary> Function changing operation state.</summary>
        /// <param name="tOperationState"> New operation state.</param>
        protected virtual void ChangeOpertionState(OperationsStates tOperationState)
        {
            if (mOperationState != tOperationState)
            {
                mOperationState = tOperationState;
                OnOpertionStateChanged(new OperationStateChangedEventArgs(tOperationState));
            }
        }

        /// <summary> Function sending operation state changed event.</summary>
        /// <param name="e"> Class containing information about operation state change.</param>
        protected void OnOpertionStateChanged(OperationStateChangedEventArgs e)
        {
            if (OperationStateChanged != null)
                OperationStateChanged(this, e);
        }

        /// <summary> Function receiving data frame and sending OnFrame.</summary>
        /// <param name="tDataFrame"> Class containing received data frame.</param>
        protected virtual void OnInterfaceFrameReceived(DataFrame tDataFrame)
        {
            try
            {
                OnFrame(new FrameReceivedEventArgs(new Frame(tDataFrame.mByteTabData), tDataFrame.mInterfaceStatus));
            }
            catch
            { }
        }

        /// <summary> Function sending OnFrameReceived.</summary>
        /// <param name="e"> Class containing received frame.</param>
        protected virtual void OnFrame(FrameReceivedEventArgs e)
        {
            Frame tFrame = e.Frame;
            OnFrameReceived(e);
        }

        /// <summary> Function sends frame received event, even if interface is not in a open state.</summary>
        /// <param name="e"> Class containing received frame.</param>
        protected void OnFrameReceived(FrameReceivedEventArgs e)
        {
            if (FrameReceived != null)
                FrameReceived(this, e);
        }

        /// <summary> Function sends frame transmitted event.</summary>
        /// <param name="e"> Class containing transmitted frame.</param>
        protected void OnFrameTransmitted(FrameReceivedEventArgs e)
        {
            if (FrameTransmitted != null)
                FrameTransmitted(this, e);
        }

        /// <summary> Function sends progress status changed event.</summary>
        /// <param name="tIntOperationType"> Type of operation.</param>
        /// <param name="tOperationStatus"> Operation status.</param>
        /// <param name="tIntProgress"> Operation progress in percents.</param>
        /// <param name="tObject"> Address of object to pass with progress status.</param>
        protected void OnProgressStatusChanged(int tIntOperationType, OperationsStatus tOperationStatus, int tIntProgress, object tObject)
        {
            ProgressStatusEventArgs tProgressStatusEvenArgs = new ProgressStatusEventArgs(tIntOperationType, tOperationStatus, tIntProgress);
            tProgressStatusEvenArgs.ObjectToPass = tObject;

            // Progress goes to both the plain delegate and the standard event.
            if (ProgressStatus != null)
                ProgressStatus(tProgressStatusEvenArgs);

            if (ProgressStatusChanged != null)
                ProgressStatusChanged(this, tProgressStatusEvenArgs);
        }

        /// <summary> Function sends progress status changed event.</summary>
        /// <param name="tIntOperationType"> Type of operation.</param>
        /// <param name="tIntProgress"> Operation progress in percents.</param>
        protected void OnProgressStatusChanged(int tIntOperationType, OperationsStatus tOperationStatus, int tIntProgress)
        {
            ProgressStatusEventArgs tProgressStatusEvenArgs = new ProgressStatusEventArgs(tIntOperationType, tOperationStatus, tIntProgress);

            if (ProgressStatus != null)
                ProgressStatus(tProgressStatusEvenArgs);

            if (ProgressStatusChanged != null)
                ProgressStatusChanged(this, tProgressStatusEvenArgs);
        }

        #region Progress status related definitions...

        public enum OperationsTypes
        {
            NOP = 0,
            CONN_CHECK
        }

        public enum OperationsStatus
        {
            PROGRESS = 0,
            SUCCEED,
            FAILED,
            ABORTED
        }

        public delegate void DelegateProgressStatusEventArgs(ProgressStatusEventArgs arg1);
        public DelegateProgressStatusEventArgs ProgressStatus;

        public class ProgressStatusEventArgs : EventArgs
        {
            protected int mIntOperationType;
            protected OperationsStatus mOperationStatus;
            protected int mIntProgress;
            protected object mObjectToPass;

            public ProgressStatusEventArgs(int tIntOperationType, OperationsStatus tIntOperationStatus, int tIntProgress)
            {
                mIntOperationType = tIntOperationType;
                mOperationStatus = tIntOperationStatus;
                mIntProgress = tIntProgress;
                // Progress is clamped to the range 0 to 100.
                if (mIntProgress > 100)
                {
                    mIntProgress = 100;
                }
                else if (mIntProgress < 0)
                {
                    mIntProgress = 0;
                }
            }

            public int OperationType
            {
                get { return mIntOperationType; }
            }
            public OperationsStatus OperationStatus
            {
                get { return mOperationStatus; }
            }
            public int Progress
            {
                get { return mIntProgress; }
            }
            public object ObjectToPass
            {
                get { return mObjectToPass; }
                set { mObjectToPass = value; }
            }
        }

        #endregion  // Progress status related definitions...

        #endregion  // Event sending functions...


        #region Specyfic protected virtual functions from device using these functions...

        /// <summary> Function getting firmware version.</summary>
        public virtual string FirmwareVersionGet()
        {
            return null;
        }

        /// <summary> Function resets device.</summary>
        public virtual bool Reset()
        {
            return false;
        }

        /// <summary> Function checking device compatibility.</summary>
        public virtual CompatibilityRanks FirmwareVersionCompatibleCheck(out string tStrFirmwareVersion, out string tStrComment)
        {
            CompatibilityRanks tCompatibilityRank = CompatibilityRanks.UNCOMPATIBLE;

            tStrFirmwareVersion = null;
            tStrComment = null;

            tStrFirmwareVersion = FirmwareVersionGet();

            if (tStrFirmwareVersion == null)
            {// incompatible

                tStrComment = "Unable check connection with a device.";
                return tCompatibilityRank;
            }
            else if (!tStrFirmwareVersion.ToUpper().StartsWith(mStrFirmwareVersionCompatibleConditional))
            {// incompatible

                tStrComment = "Selected incorrect device type.";
                return tCompatibilityRank;
            }
            else
            {// compatible conditionaly

                tCompatibilityRank = CompatibilityRanks.CONDITIONAL_COMPATIBLE;
                tStrComment = "";
                // An exact match with a listed version, ignoring case, gives full compatibility.
                // Otherwise the prefix match alone gives conditional compatibility.
                foreach (string tStr in mStrTabFirmwareVersionCompatible)
                {
                    if (tStr.ToUpper() == tStrFirmwareVersion.ToUpper())
                    {// compatible strictly

                        tCompatibilityRank = CompatibilityRanks.COMPATIBLE;
                        break;
                    }
                }
            }

            if (tCompatibilityRank == CompatibilityRanks.CONDITIONAL_COMPATIBLE)
            {// is/is not compatible - conditionaly

                tStrComment = "Selected device may be incompatible with device definition in program. It may be caused by diferent firmware version type than program was tested. Check available options with device manual or contact with manufacturer to check if there are any program or firmware updates.";
            }

            return tCompatibilityRank;
        }

        public enum CompatibilityRanks
        {
            UNCOMPATIBLE = -1,
            COMPATIBLE = 0,
            CONDITIONAL_COMPATIBLE = 1
        }

        /// <summary> Function wirting device configuration read from device.</summary>
        public virtual void ConfigAllWrite()
        {
            int tIntOperationType = (int)OperationsTypes.NOP;

            int tIntProgress = 0;
            int tIntTotalProgress = 1;

            mBoolOperationSucceed = false;
            mStrMessage = "";
            bool tBoolWasConnected = false;

            try
            {
                tBoolWasConnected = IsConnected;

                if (tBoolWasConnected || Connect())
                {
                    // check connection

                    tIntOperationType = (int)OperationsTypes.CONN_CHECK;
                    // Progress is a percentage of finished steps. With one step it reads 0 before
                    // the check and 100 after it.
                    OnProgressStatusChanged(tIntOperationType, OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntTotalProgress);

                    if (FirmwareVersionGet() == null)
                    { 
                        throw new Exception("Unable check connection with a device.");
                    }
                    tIntProgress++;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }
                mBoolOperationSucceed = true;
            }
            catch (Exception ex)
            {
                // Cancel and abort are reported as ABORTED and swallowed. Any other failure is
                // reported as FAILED and rethrown.
                if (ex is OperationCanceledException || ex is ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperationType, OperationsStatus.ABORTED, (tIntProgress * 100) / tIntTotalProgress);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperationType, OperationsStatus.FAILED, (tIntProgress * 100) / tIntTotalProgress);
                    throw;
                }
            }
            finally
            {
                // The critical region marks the final progress event and the disconnect, so that a
                // thread abort is not expected to cut them short.
                Thread.BeginCriticalRegion();
                //  send info aout operation status and 100% progress
                OnProgressStatusChanged((int)OperationsTypes.NOP, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);

                if (!tBoolWasConnected)
                {
                    Disconnect();
                }
                Thread.EndCriticalRegion();
            }
        }

        /// <summary> Function wirting device configuration read from device.</summary>
        protected virtual void ConfigAllWriteAsync()
        {
            try
            {
                ConfigAllWrite();
            }
            catch
            { }
        }

        /// <summary> Function wirting device configuration read from device.</summary>
        public virtual void ConfigAllWriteAsyncStart()
        {
            // Only one config thread at a time; a start request while it is alive is ignored.
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart tWorkerThread = new ThreadStart(ConfigAllWriteAsync);
                mThread = new Thread(tWorkerThread);
                mThread.Start();
            }
        }

        /// <summary> Function reading device configuration from device.</summary>
        public virtual void ConfigAllRead()
        {
            int tIntOperationType = (int)OperationsTypes.NOP;

            int tIntProgress = 0;
            int tIntTotalProgress = 1;

            mBoolOperationSucceed  = false;
            mStrMessage = "";
            bool tBoolWasConnected = false;

            try
            {
                tBoolWasConnected = IsConnected;

                if (tBoolWasConnected || Connect())
                {
                    // check connection

                    tIntOperationType = (int)OperationsTypes.CONN_CHECK;
                    OnProgressStatusChanged(tIntOperationType, OperationsStatus.PROGRESS, (tIntProgress * 100) / tIntTotalProgress);

                    if (FirmwareVersionGet() == null)
                    {
                        throw new Exception("Unable check connection with a device.");
                    }

                    tIntProgress++;
                }
                else
                {
                    throw new Exception("Unable to open connection with a device.");
                }

                mBoolOperationSucceed = true; 
            }
            catch (Exception ex)
            {
                if (ex is OperationCanceledException || ex is ThreadAbortException)
                {
                    OnProgressStatusChanged(tIntOperationType, OperationsStatus.ABORTED, (tIntProgress * 100) / tIntTotalProgress);
                }
                else
                {
                    OnProgressStatusChanged(tIntOperationType, OperationsStatus.FAILED, (tIntProgress * 100) / tIntTotalProgress);
                }
                // Unlike ConfigAllWrite, cancellation and abort are rethrown here too.
                throw;
            }
            finally
            {
                //  send info aout operation status and 100% progress
                OnProgressStatusChanged((int)OperationsTypes.NOP, mBoolOperationSucceed ? OperationsStatus.SUCCEED : OperationsStatus.FAILED, 100);

                // A link that this call opened itself is closed again; a link that was already
                // open is left open.
                if (!tBoolWasConnected)
                {
                    Disconnect();
                }
            }
        }

        /// <summary> Function reading device configuration from device.</summary>
        protected virtual void ConfigAllReadAsync()
        {
            try
            {
                ConfigAllRead();
            }
            catch
            { }
        }

        /// <summary> Function reading device configuration from device.</summary>
        public virtual void ConfigAllReadAsyncStart()
        {
            // Uses the same mThread as the write operation, so a read and a write never run at the
            // same time.
            if (mThread == null || !mThread.IsAlive)
            {
                ThreadStart tWorkerThread = new ThreadStart(ConfigAllReadAsync);
                mThread = new Thread(tWorkerThread);
                mThread.Start();
            }
        }
        #endregion // Specyfic protected virtual functions from device using these functions... 


        #region Common device types...

        /// <summary> Definition of device types. Important: Look after the same definition in dll library.</summary>
        public enum DevicesTypes
        {
            UNKNOWN = -1,

            COTER_EC = 1, 
            UW_DNG = 4, 
            NKP2 = 5, 
            PAC_D = 6, 
            PAC_M = 7,
            BATCHFIK = 8,
            PAC_PL = 9,
            MW_D7 = 10,
            UW_M4 = 11,
            UW_U4 = 12,
            PAC_P = 13, 

            COTER_EM = 131,
            
            DEVICE_NX = 200,
            READER_NX = 201,
            READER_NXM = 202,
            DEVICE_MZ = 203,
            COTER_MZ = 204,
            DEVICE_MZ2 = 205,
            DLOCK_M = 206,
            UW_XLOB_PM = 207,
            ES_M = 208
        };

        public enum OperationsStates
        {
            NO_OPERATION = 0, PENDING
        }

        public class OperationStateChangedEventArgs : EventArgs
        {
            private OperationsStates mOperationState;

            public OperationStateChangedEventArgs(OperationsStates operationState)
            {
                mOperationState = operationState;
            }

            public OperationsStates OperationState
            {
                get { return mOperationState; }
            }
        }

        #endregion // Common device types...
    }
}
