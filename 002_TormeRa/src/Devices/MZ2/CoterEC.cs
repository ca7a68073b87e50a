/*
 * Drives a CAN interface device that speaks the MZ2 frame protocol over a communication interface,
 * wrapping CAN and CAN NX frames into MZ2 command frames and turning MZ2 answers back into CAN
 * events. Outgoing data becomes SendData frames and goes through the base queue sender, the base
 * array sender or FrameSend, whose answers FrameSyncSend matches by command, answer flag and frame
 * ID. Every MZ2 frame handed to OnFrame is sorted into transmitted, received or control events,
 * and received CAN frames can also land in two lock-guarded FIFO lists. The held configuration (NX
 * support, listen-only, baud rate, seven filters, three masks) is pushed to the device by
 * ConfigUpdateDevice after each open, and only then is the state reported as open.
 */
using System;
using System.Collections;
using System.Threading;
using System.ComponentModel;
using TormeRa.Interfaces;
using TormeRa.Interfaces.CAN;
using TormeRa.Interfaces.MZ2;
using static TormeRa.Interfaces.CommunicationInterface;

namespace TormeRa.Devices.MZ2
{
    /// <summary>
    /// Holds one CoterECConfigAll as the wanted device setup and reconciles it with the device by
    /// read-compare-write exchanges whenever the interface is opened.
    /// </summary>
    public class CoterEC : DeviceMZ2
    {
        //-------------------------------------------------------------------------------
        /// <summary>
		/// Comandos en la interface
		/// </summary>
        public enum CommandCode
        {
            /// <summary>
            /// Command bytes carried in the MZ2 frame Command field; a device answer reuses the
            /// command byte of the request it confirms, which is what FrameSyncSend and the Get/Set
            /// helpers compare against.
            /// </summary>
            State   = 0x02,
            /// <summary>
            /// Used both for frames the host asks the device to put on the bus and for the device's
            /// confirmation, which OnFrame reports as a transmitted frame.
            /// </summary>
            SendData = 0x03,
            /// <summary>
            /// Frames the device reports from the bus; OnFrame turns them into received events and
            /// FIFO entries.
            /// </summary>
            ReceiveData = 0x04,
            /// <summary>
            /// Payload is one byte holding the CanBaudrates value when writing, and no payload when
            /// reading.
            /// </summary>
            Baudrate = 0x05,
            /// <summary>
            /// Payload starts with the filter index, followed by the filter bytes when writing.
            /// </summary>
            Filters = 0x06,
            /// <summary>
            /// Payload starts with the mask index, followed by the mask bytes when writing.
            /// </summary>
            Masks = 0x07,
            /// <summary>
            /// One byte, 0x01 or 0x00, switches NX frame support on the device; an empty payload
            /// reads it back.
            /// </summary>
            NXFrames = 0x08,
        }

        //-------------------------------------------------------------------------------
        protected CoterECConfigAll mCoterECConfigAll;
        //-------------------------------------------------------------------------------
        public CoterEC(CommunicationInterfaceConfig communicationInterfaceConfig)
            : base(communicationInterfaceConfig)
		{
            // Starts with a default configuration and empty FIFOs; mBoolReceiveToFifo keeps its
            // default false, so frames only queue while no handler is attached.
            mCoterECConfigAll = new CoterECConfigAll();
            mArrayListFifoFrameCAN = new ArrayList();
            mArrayListFifoFrameCANNX = new ArrayList();
		}
        //-------------------------------------------------------------------------------
        public override string Name
        {
            get
            {
                // Combines the device label with the name of the underlying communication
                // interface.
                return "COTER-EC - " + mCommunicationInterface.Name;
            }
        }
        //-------------------------------------------------------------------------------
        public override Device.DevicesTypes DeviceType /*sobreeescritura*/
		{ 
			get
			{
                return Device.DevicesTypes.COTER_EC;
			}
		}
        //-------------------------------------------------------------------------------
        public CoterECConfigAll.CanBaudrates Baudrate
        {
            get
            {
                // Returns the stored value, which after a write on an open interface is what the
                // device echoed back, or UNKNOWN if that exchange failed.
                return mCoterECConfigAll.Baudrate;
            }
            set
            {
                // On an open interface the value is sent to the device right away and the device's
                // reply is stored; on a closed one it is only stored and is applied by
                // ConfigUpdateDevice at the next open.
                if (mCommunicationInterface.IsOpen() == true)
                {
                    mCoterECConfigAll.Baudrate = SetBaudrate(value);
                }
                else
                {
                    mCoterECConfigAll.Baudrate = value;
                }
            }
        }
        //-------------------------------------------------------------------------------
        public CoterECConfigAll CoterConfig
        {
            get
            {
                // Callers get what Clone returns rather than the held instance, so changing a
                // returned object does not change the device setup until it is assigned back.
                return (CoterECConfigAll)mCoterECConfigAll.Clone();
            }
            set
            {
                // Assigning the same object that is already held does nothing.
                if (mCoterECConfigAll != value)
                {
                    mCoterECConfigAll = (CoterECConfigAll)value.Clone();
                    // While closed the new setup is only stored; it reaches the device through
                    // ConfigUpdateDevice on the next open.
                    if (mCommunicationInterface.IsOpen() == true)
                    {
                        try
                        {
                            // ConfigUpdateDevice throws on the first setting the device does not
                            // confirm, with the earlier settings already applied.
                            ConfigUpdateDevice();
                        }
                        catch
                        {
                            // The new setup is kept as the wanted one, the interface is closed and
                            // the closed state is announced, so the next successful open tries the
                            // whole setup again.
                            mCoterECConfigAll = (CoterECConfigAll)value.Clone();
                            mCommunicationInterface.Close();
                            mInterfaceState = InterfaceStates.INTERFACE_CLOSED;
                            OnInterfaceStateChanged(new InterfaceStateChangedEventArgs(mInterfaceState));
                        }
                    }
                }
            }
        }
        //-------------------------------------------------------------------------------
        public bool ReceiveToFifo 
        { 
            get
            {
                // Only matters while a FrameCANReceived or FrameCANNXReceived handler is attached;
                // without a handler received frames are queued regardless of this flag.
                return mBoolReceiveToFifo;
            }
            set
            {
                mBoolReceiveToFifo = value;
            }
        }
        //-------------------------------------------------------------------------------
        public delegate void EventHandlerSenderFrameCANReceivedEventArgs(object sender, FrameCANReceivedEventArgs e);
        //-------------------------------------------------------------------------------
        public class FrameCANReceivedEventArgs : EventArgs
		{
            /// <summary>
            /// Frame and status are fixed at construction; the args expose them read-only.
            /// </summary>
            private FrameCAN mFrameCAN;
            private InterfaceStatus mInterfaceStatus;
            private DateTime mDateTime;

            public FrameCANReceivedEventArgs(FrameCAN tFrameCAN, InterfaceStatus tInterfaceStatus)
			{
                mFrameCAN = tFrameCAN;
                mInterfaceStatus = tInterfaceStatus;
                // Local time taken when the args object is built, that is when OnFrame dispatches
                // the frame, not when its bytes reached the communication interface.
                mDateTime = DateTime.Now;
			}
            //---------------------------------------------------------------------------
            public FrameCAN Frame
			{
				get
				{
					return mFrameCAN;	
				}
			}
			//---------------------------------------------------------------------------
			public InterfaceStatus Status
			{
				get
				{
					return mInterfaceStatus;	
				}
			}
            //---------------------------------------------------------------------------
            public DateTime Datetime
            {
                get
                {
                    return mDateTime;
                }
            }
		}
        //-------------------------------------------------------------------------------
        public delegate void EventHandlerSenderFrameCANNXReceivedEventArgs(object sender, FrameCANNXReceivedEventArgs e);
        //-------------------------------------------------------------------------------
        public class FrameCANNXReceivedEventArgs : EventArgs
        {
            private FrameCANNX mFrameCANNX;
            private InterfaceStatus mInterfaceStatus;
            private DateTime mDateTime;

            public FrameCANNXReceivedEventArgs(FrameCANNX tFrameCANNX, InterfaceStatus tInterfaceStatus)
            {
                // Same shape as FrameCANReceivedEventArgs, for NX frames; the timestamp is
                // likewise taken at dispatch time.
                mFrameCANNX = tFrameCANNX;
                mInterfaceStatus = tInterfaceStatus;
                mDateTime = DateTime.Now;
            }
            //---------------------------------------------------------------------------
            public FrameCANNX Frame
            {
                get
                {
                    return mFrameCANNX;
                }
            }
            //---------------------------------------------------------------------------
            public InterfaceStatus Status
            {
                get
                {
                    return mInterfaceStatus;
                }
            }
            //---------------------------------------------------------------------------
            public DateTime Datetime
            {
                get
                {
                    return mDateTime;
                }
            }
        }
        //-------------------------------------------------------------------------------
        public event EventHandlerSenderFrameReceivedEventArgs ControlFrameReceived;
		/// <summary>
		/// Raised for ReceiveData frames while NX support is off in the configuration.
		/// </summary>
		public event EventHandlerSenderFrameCANReceivedEventArgs FrameCANReceived;
        /// <summary>
        /// Raised when a SendData answer arrives while NX support is off, including the
        /// confirmation matched inside FrameSyncSend.
        /// </summary>
        public event EventHandlerSenderFrameCANReceivedEventArgs FrameCANTransmitted; /*Si el Modo silencioso esta habilitado*/
        /// <summary>
        /// Raised for ReceiveData frames while NX support is on in the configuration.
        /// </summary>
        public event EventHandlerSenderFrameCANNXReceivedEventArgs FrameCANNXReceived;
        public event EventHandlerSenderFrameCANNXReceivedEventArgs FrameCANNXTransmitted; /*Si el Modo silencioso esta habilitado*/
        //-------------------------------------------------------------------------------
        public override bool Connect()
        {
            // Any earlier connection is torn down first so the open, configuration and
            // queue-sender start always begin from a clean state.
            Disconnect();
            try
            {
                bool tBoolResult = mCommunicationInterface.Open();
                if (tBoolResult == true)
                {
                    // Runs before the state becomes INTERFACE_OPEN, so listeners never see an open
                    // device whose configuration failed.
                    ConfigUpdateDevice();
                    ChangeInterfaceState(InterfaceStates.INTERFACE_OPEN);
                    if (mBoolQueueSenderEnabled == true)
                    {
                        QueueSenderStart();
                    }
                }

                return tBoolResult;
            }
            catch
            {
                // Reached when opening or ConfigUpdateDevice throws; any running operation is
                // stopped and false is returned instead of the exception.
                ChangeInterfaceState(InterfaceStates.INTERFACE_CLOSED);
                OperationStop();
                return false;
            }
        }
        //-------------------------------------------------------------------------------
        protected override void FrameSyncSend(Frame tFrameCommand, out Frame tFrameAnswer, int tIntAnswerDelay)
        {
            // Stays null when the interface is closed or no matching answer arrives.
            tFrameAnswer = null;

            if (mCommunicationInterface.IsOpen() == true)
            {
                // The command is resent once per retry, up to mIntRetryCount times.
                for (int i = 0; i < mIntRetryCount; i++)
                {
                    mCommunicationInterface.SendFrame(tFrameCommand.Bytes);
                    
                   // The wait per try is the larger of the interface AnswerTimeout and the
                   // requested delay; for example AnswerTimeout 100, delay 250 and TimerPeriod 10
                   // give about 25 passes of the polling loop per try.
                   int timeout = mCommunicationInterface.AnswerTimeout;
                    if (tIntAnswerDelay > timeout)
                    {
                        timeout = tIntAnswerDelay;
                    }

                    do
                    {
                    	if (true == mCommunicationInterface.IsAnswerReady())
                    	{
                            InterfaceStatus tInterfaceStatus = (InterfaceStatus)mCommunicationInterface.GetStatus();
                    	    // Anything with another status is read and dropped so it does not
                    	    // block the next frame in the buffer.
                    	    if (tInterfaceStatus == InterfaceStatus.PROPERLY_FRAME)
                            {
                                try
                                {
                                    tFrameAnswer = new FrameMZ2(mCommunicationInterface.ReceiveFrame());
                                    // An answer counts only if it carries the same command and
                                    // frame ID and has its answer flag set; anything else is
                                    // treated as unsolicited traffic.
                                    if ((tFrameAnswer.Command == tFrameCommand.Command) &&
                                        (tFrameAnswer.IsAnswer == true) &&
                                        (((FrameMZ2)tFrameAnswer).FrameID == ((FrameMZ2)tFrameCommand).FrameID))
                                    {
                                        // A confirmed SendData is routed through OnFrame so the
                                        // transmitted event fires for frames sent synchronously as
                                        // well.
                                        if (tFrameAnswer.Command == (byte)CommandCode.SendData)
                                        {
                                            // Evento OnFrameTransmitted
                                            OnFrame(new FrameReceivedEventArgs(tFrameAnswer, InterfaceStatus.PROPERLY_FRAME));
                                        }
                                        // Returns with tFrameAnswer holding the matched answer.
                                        return;
                                    }
                                    else
                                    {
                                        // Frames that arrive while waiting, such as ReceiveData
                                        // traffic or answers to other requests, are dispatched
                                        // normally instead of being lost.
                                        OnFrame(new FrameReceivedEventArgs(tFrameAnswer, tInterfaceStatus));
                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                // Discards the frame whose status was not PROPERLY_FRAME.
                                mCommunicationInterface.ReceiveFrame();
                            }
                    	}
                    	else
                    	{
                    		// Only sleeps when nothing was ready, so queued frames are drained
                    		// without delay.
                    		System.Threading.Thread.Sleep(mCommunicationInterface.TimerPeriod);
                    	}

                        // The budget shrinks by one TimerPeriod per pass whether or not a frame
                        // was read, so a busy bus can use up the wait without any sleeping.
                        timeout -= mCommunicationInterface.TimerPeriod;
                    } while (timeout > 0);
                }

                // A non-matching frame may still be held from the last pass, so it is cleared to
                // report that no answer came.
                tFrameAnswer = null;
            }
        }
        //-------------------------------------------------------------------------------
        protected override void InterfaceOpenerDoWork(Object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // Buffers are cleared once when the worker starts, not on every reconnect.
            mCommunicationInterface.ClearBuffers();
            while (true)
            {
                // Cancellation is checked only once per pass, so stopping can take up to the
                // two-second pause.
                if (true == worker.CancellationPending)
                {
                    e.Cancel = true;
                    break; /*break request loop*/
                }
                else
                {
                    try
                    {
                        if (!mCommunicationInterface.IsOpen())
                        {
                            // A closed port is reported and any running operation stopped before
                            // each reopen attempt.
                            ChangeInterfaceState(InterfaceStates.INTERFACE_CLOSED);
                            try
                            {
                                OperationStop();
                                if (true == mCommunicationInterface.Open())
                                {
                                    // The same order as Connect: configure, start the queue sender
                                    // if enabled, and only then report INTERFACE_OPEN.
                                    ConfigUpdateDevice();
                                    if (mBoolQueueSenderEnabled == true)
                                    {
                                        QueueSenderStart();
                                    }
                                    ChangeInterfaceState(InterfaceStates.INTERFACE_OPEN);
                                }
                            }
                            catch
                            {
                                // A failed open or configuration closes the port again, so the
                                // next pass retries from scratch.
                                mCommunicationInterface.Close();
                            }
                        }
                        else
                        {
                            ChangeInterfaceState(InterfaceStates.INTERFACE_OPEN);
                            // The queue sender runs only while no other operation is active and it
                            // is enabled; in every other case it is stopped.
                            if ((OperationsStates.NO_OPERATION == mOperationState) &&
                                (true == mBoolQueueSenderEnabled))
                            {
                                // Starts the queue sender only when no worker exists or the
                                // previous one has finished, so a running sender is not started
                                // twice.
                                if (mBackgroundWorkerQueueSender == null || !mBackgroundWorkerQueueSender.IsBusy)
                                    QueueSenderStart();
                            }
                            else
                            {
                                QueueSenderStop();
                            }
                        }
                    	// Sits inside the try, so an exception thrown earlier in the pass skips
                    	// this pause and the next pass starts at once.
                    	Thread.Sleep(2000);
                    }
                    catch
                    {
                    }
                }
            }
        }
        //-------------------------------------------------------------------------------
        /// <summary>
        /// Agrega el tFrameCAN a la cola de transmisión directa
        /// Envia en la cola cualquier frame que se pueda enviar como frame CAN:
        /// frames extendidos y frames estándar (estos últimos para compatibilidad
        /// con interfaces anteriores)
        /// </summary>
        /// <param name="tFrameCAN"></param>
        public void QueueSenderAddToSend(FrameCAN tFrameCAN)
        {
            // Plain CAN frames are accepted only while NX support is off and listen-only is off;
            // otherwise the call does nothing.
            if (!mCoterECConfigAll.SupportFramesCANNX && !mCoterECConfigAll.ListenOnly)
            {
                // The CAN frame bytes become the payload of a SendData command placed in the base
                // queue.
                FrameMZ2 tFrameMZ2 = new FrameMZ2();
                tFrameMZ2.Command = (byte)CommandCode.SendData;
                tFrameMZ2.Data = tFrameCAN.Bytes;
                QueueSenderAddToSend(tFrameMZ2);
            }
        }
        //-------------------------------------------------------------------------------
        /// <summary>
        /// Agrega el tFrameCANNX a la cola de transmisión directa
        /// Solo se envian frames extendidos NX en esta función
        /// </summary>
        /// <param name="tFrameCANNX"></param>
        public void QueueSenderAddToSend(FrameCANNX tFrameCANNX)
        {
            // The mirror of the plain CAN overload: NX frames are accepted only while NX support
            // is on and listen-only is off.
            if (mCoterECConfigAll.SupportFramesCANNX && !mCoterECConfigAll.ListenOnly)
            {
                FrameMZ2 tFrameMZ2 = new FrameMZ2();
                tFrameMZ2.Command = (byte)CommandCode.SendData;
                tFrameMZ2.Data = tFrameCANNX.Bytes;
                QueueSenderAddToSend(tFrameMZ2);
            }
        }
        //----------------------------------------------------------------------------------
        public bool ArraySenderStart(FrameCAN[] tFrameCANTabFramesToSend, bool tBoolCyclicOperation)
        {
            // Listen-only refuses the whole array with false; the NX support setting is not
            // checked here, unlike QueueSenderAddToSend.
            if (mCoterECConfigAll.ListenOnly)
            {
                return false;
            }

            FrameMZ2[] tFrameMZ2TabFramesToSend;
            
            // A null array throws on Length; an empty one produces an empty MZ2 array that goes to
            // the base sender as is.
            tFrameMZ2TabFramesToSend = new FrameMZ2[tFrameCANTabFramesToSend.Length];
            for (int i = 0; i < tFrameCANTabFramesToSend.Length; i++)
            {
                tFrameMZ2TabFramesToSend[i] = new FrameMZ2();
                tFrameMZ2TabFramesToSend[i].Command = (byte)CommandCode.SendData;
                tFrameMZ2TabFramesToSend[i].Data = tFrameCANTabFramesToSend[i].Bytes;
            }

            // The base array sender decides what cyclic operation means; this overload only
            // converts the frames.
            return base.ArraySenderStart(tFrameMZ2TabFramesToSend, tBoolCyclicOperation);
        }
        //-------------------------------------------------------------------------------
        public bool ArraySenderStart(FrameCAN[] tFrameCANTabFramesToSend)
        {
            // Non-cyclic shortcut.
            return ArraySenderStart(tFrameCANTabFramesToSend, false);
        }
        //-------------------------------------------------------------------------------
        protected FrameCANNX[] mFrameCANNXTabFramesToSend;
        //-------------------------------------------------------------------------------
        public bool ArraySenderStart(FrameCANNX[] tFrameCANNXTabFramesToSend, bool tBoolCyclicOperation)
        {
            // Same conversion as the plain CAN array overload, with each NX frame's bytes as a
            // SendData payload.
            if (mCoterECConfigAll.ListenOnly)
            {
                return false;
            }

            FrameMZ2[] tFrameMZ2TabFramesToSend;

            tFrameMZ2TabFramesToSend = new FrameMZ2[tFrameCANNXTabFramesToSend.Length];
            for (int i = 0; i < tFrameCANNXTabFramesToSend.Length; i++)
            {
                tFrameMZ2TabFramesToSend[i] = new FrameMZ2();
                tFrameMZ2TabFramesToSend[i].Command = (byte)CommandCode.SendData;
                tFrameMZ2TabFramesToSend[i].Data = tFrameCANNXTabFramesToSend[i].Bytes;
            }

            return base.ArraySenderStart(tFrameMZ2TabFramesToSend, tBoolCyclicOperation);
        }
        //-------------------------------------------------------------------------------
        public bool ArraySenderStart(FrameCANNX[] tFrameCANNXTabFramesToSend)
        {
            // Non-cyclic shortcut for NX arrays.
            return ArraySenderStart(tFrameCANNXTabFramesToSend, false);
        }
        //-------------------------------------------------------------------------
        protected override void ChangeOpertionState(OperationsStates tOperationState)
        {
            // In listen-only every requested state is replaced by PENDING and announced directly,
            // without going through the base handling.
            if (mCoterECConfigAll.ListenOnly)
            {
                mOperationState = OperationsStates.PENDING;
                OnOpertionStateChanged(new OperationStateChangedEventArgs(mOperationState));
            }
            else
            {
                base.ChangeOpertionState(tOperationState);
            }
        }
        //-------------------------------------------------------------------------------
        protected override void OnFrame(FrameReceivedEventArgs e)
        {
            // Frames that are not FrameMZ2 are ignored.
            FrameMZ2 tFrameMZ2 = e.Frame as FrameMZ2;
            if (tFrameMZ2 != null) //frame de MZ2
            {
                // Only SendData and ReceiveData carry CAN payloads; every other command is passed
                // on as a control frame.
                if ((tFrameMZ2.Command == (byte)CommandCode.SendData) ||
                    (tFrameMZ2.Command == (byte)CommandCode.ReceiveData))
                {
                    // The current NX setting decides how the payload is parsed, so changing it
                    // while frames are in flight changes the event they land in.
                    if (mCoterECConfigAll.SupportFramesCANNX == true)
                    {
                        if (tFrameMZ2.Command == (byte)CommandCode.SendData)
                        {
                            // A SendData frame here is the device confirming a transmission, so it
                            // becomes a transmitted event.
                            OnFrameTransmitted(new FrameCANNXReceivedEventArgs(new FrameCANNX(e.Frame.Data),e.Status));
                        }
                        else if (tFrameMZ2.Command == (byte)CommandCode.ReceiveData)
                        {
                            OnFrameReceived(new FrameCANNXReceivedEventArgs(new FrameCANNX(e.Frame.Data), e.Status));
                        }
                    }
                    else
                    {
                        if (tFrameMZ2.Command == (byte)CommandCode.SendData)
                        {
                            OnFrameTransmitted(new FrameCANReceivedEventArgs(new FrameCAN(e.Frame.Data),e.Status));
                        }
                        else if (tFrameMZ2.Command == (byte)CommandCode.ReceiveData)
                        {
                            OnFrameReceived(new FrameCANReceivedEventArgs(new FrameCAN(e.Frame.Data), e.Status));
                        }
                    }
                }
                else
                {
                    // Answers to Baudrate, Filters, Masks, NXFrames and other commands end up
                    // here.
                    OnControlFrameReceived(e);
                }
            }
            // no se considera la posibilidad de que sea otro frame
        }
        //-------------------------------------------------------------------------------
		protected void OnFrameTransmitted(FrameCANReceivedEventArgs e)
		{
            // Without a handler the confirmation is dropped; transmitted frames never go to a
            // FIFO.
            if (FrameCANTransmitted != null)
			{
				FrameCANTransmitted(this, e);
			}
		}
        protected void OnFrameTransmitted(FrameCANNXReceivedEventArgs e)
        {
            if (FrameCANNXTransmitted != null)
            {
                FrameCANNXTransmitted(this, e);
            }
        }
        protected void OnFrameReceived(FrameCANReceivedEventArgs e)
        {
            // With a handler the frame is queued only if ReceiveToFifo is set; without one it is
            // always queued, so the FIFO keeps frames for polling code.
            if (FrameCANReceived != null)
            {
                FrameCANReceived(this, e);

                if (mBoolReceiveToFifo == true)
                {
                    // Handlers run before the lock, so a handler that reads the FIFO does not yet
                    // see this frame.
                    lock (mObjectLocker)
                    {
                        mArrayListFifoFrameCAN.Add(e.Frame);
                    }
                }
            }
            else
            {
                lock (mObjectLocker)
                {
                    mArrayListFifoFrameCAN.Add(e.Frame);
                }
            }
        }
        protected void OnFrameReceived(FrameCANNXReceivedEventArgs e)
        {
            // Same rule as the plain CAN overload, applied to the NX FIFO and the NX event.
            if (FrameCANNXReceived != null)
            {
                FrameCANNXReceived(this, e);

                if (mBoolReceiveToFifo == true)
                {
                    lock (mObjectLocker)
                    {
                        mArrayListFifoFrameCANNX.Add(e.Frame);
                    }
                }
            }
            else
            {
                lock (mObjectLocker)
                {
                    mArrayListFifoFrameCANNX.Add(e.Frame);
                }
            }
        }
        //-------------------------------------------------------------------------------
        protected virtual void OnControlFrameReceived(FrameReceivedEventArgs e)
        {
            // Receives every MZ2 frame that OnFrame did not treat as CAN data.
            if (ControlFrameReceived != null)
            {
                ControlFrameReceived(this, e);
            }
        }
        //-------------------------------------------------------------------------------
        public bool FifoFrameGet(out FrameCANNX tFrameCANNX)
        {
            // Returns the oldest NX frame and removes it; for a FIFO holding A then B it returns A
            // and leaves B.
            tFrameCANNX = null;
            lock (mObjectLocker)
            {
                // The count check and removal happen under one lock so two readers cannot take the
                // same frame.
                if (mArrayListFifoFrameCANNX.Count > 0)
                {
                    tFrameCANNX = (FrameCANNX)mArrayListFifoFrameCANNX[0];
                    mArrayListFifoFrameCANNX.RemoveAt(0);
                }
            }

            // False means the FIFO was empty; tFrameCANNX is then null.
            if (tFrameCANNX == null)
            {
                return false;
            }

            return true;
        }
        public bool FifoFrameGet(out FrameCAN tFrameCAN)
        {
            // Same oldest-first removal for the plain CAN FIFO.
            tFrameCAN = null;
            lock (mObjectLocker)
            {
                if (mArrayListFifoFrameCAN.Count > 0)
                {
                    tFrameCAN = (FrameCAN)mArrayListFifoFrameCAN[0];
                    mArrayListFifoFrameCAN.RemoveAt(0);
                }
            }

            if (tFrameCAN == null)
            {
                return false;
            }

            return true;
        }
        //-------------------------------------------------------------------------------
        public void FifoFrameClear()
        {
            // Empties both FIFOs under the same lock that guards adds and reads.
            lock (mObjectLocker)
            {
                mArrayListFifoFrameCAN.Clear();
                mArrayListFifoFrameCANNX.Clear();
            }
        }
        //-------------------------------------------------------------------------------
        protected CoterECConfigAll.CanBaudrates SetBaudrate(CoterECConfigAll.CanBaudrates tCanBaudrate)
        {
            // Writes the baud rate and returns what the device reports back; a missing answer, a
            // mismatched answer or an empty answer payload all yield UNKNOWN.
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.Baudrate;
            tFrameMZ2.Data = new byte[] { (byte)tCanBaudrate };
           
            FrameSend(tFrameMZ2, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ2.Command))
                {
                    try
                    {
                        // Casting a byte to the enum never throws; the catch covers an answer
                        // without a first data byte.
                        tCanBaudrate = (CoterECConfigAll.CanBaudrates)tFrameAnswer.Data[0];
                    }
                    catch
                    {
                        tCanBaudrate = CoterECConfigAll.CanBaudrates.UNKNOWN;
                    }
                }
                else
                {
                    tCanBaudrate = CoterECConfigAll.CanBaudrates.UNKNOWN;
                }
            }
            else
            {
                tCanBaudrate = CoterECConfigAll.CanBaudrates.UNKNOWN;
            }

            return tCanBaudrate;
        }
        //-------------------------------------------------------------------------------
        protected CoterECConfigAll.CanBaudrates GetBaudrate()
        {
            // Sending the Baudrate command with no payload reads the current rate; UNKNOWN is
            // returned if no valid answer comes back.
            CoterECConfigAll.CanBaudrates tCanBaudrate = CoterECConfigAll.CanBaudrates.UNKNOWN;
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.Baudrate;

            FrameSend(tFrameMZ2, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ2.Command))
                {
                    try
                    {
                        tCanBaudrate = (CoterECConfigAll.CanBaudrates)tFrameAnswer.Data[0];
                    }
                    catch
                    {
                        tCanBaudrate = CoterECConfigAll.CanBaudrates.UNKNOWN;
                    }
                }
            }

            return tCanBaudrate;
        }
        //-------------------------------------------------------------------------------
        protected CoterECConfigFilter SetFilter(int tIntFilterNum, CoterECConfigFilter tCoterECConfigFilter)
        {
            // Filter indexes 0 to 6 are accepted; 7 and above return null without sending.
            // Negative numbers pass the check and are cast to byte, so -1 goes out as 255.
            if (tIntFilterNum >= 7)
            {
                return null;
            }

            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.Filters;
           
            // Payload layout is the index byte followed by the filter bytes; for index 3 and a
            // four-byte filter the payload is five bytes long with 3 first.
            byte[] tTabBytesFilter = tCoterECConfigFilter.Bytes;
            byte[] tTabBytes = new byte[tTabBytesFilter.Length + 1];
            tTabBytes[0] = (byte)tIntFilterNum;
            for (int i = 0; i < tTabBytesFilter.Length; i++)
            {
                tTabBytes[i + 1] = tTabBytesFilter[i];
            }

            tFrameMZ2.Data = tTabBytes;

            FrameSend(tFrameMZ2, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ2.Command))
                {
                    try
                    {
                        // The device's answer is parsed into a new filter object, which
                        // ConfigUpdateDevice compares with the wanted one; null means no usable
                        // answer.
                        return new CoterECConfigFilter(tFrameAnswer.Data);
                    }
                    catch
                    {
                    }
                }
            }

            return null;
        }
        //-------------------------------------------------------------------------------
        protected CoterECConfigFilter GetFilter(int tIntFilterNum)
        {
            // Same index rule as SetFilter; the payload is only the index, which reads that filter
            // back.
            if (tIntFilterNum >= 7)
            {
                return null;
            }
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.Filters;
            tFrameMZ2.Data = new byte[] { (byte)tIntFilterNum };

            FrameSend(tFrameMZ2, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ2.Command))
                {
                    try
                    {
                        return new CoterECConfigFilter(tFrameAnswer.Data);
                    }
                    catch
                    {
                    }
                }
            }

            return null;
        }
        //-------------------------------------------------------------------------------
        protected CoterECConfigMask SetMask(int tIntMaskNum, CoterECConfigMask tCoterECConfigMask)
        {
            // There is no range check on the mask index; ConfigUpdateDevice only passes 0 to 2.
            // The payload is the index byte followed by the mask bytes.
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.Masks;

            byte[] tTabBytesMask = tCoterECConfigMask.Bytes;
            byte[] tTabBytes = new byte[tTabBytesMask.Length + 1];
            tTabBytes[0] = (byte)tIntMaskNum;
            for (int i = 0; i < tTabBytesMask.Length; i++)
            {
                tTabBytes[i + 1] = tTabBytesMask[i];
            }

            tFrameMZ2.Data = tTabBytes;

            FrameSend(tFrameMZ2, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ2.Command))
                {
                    // Con la respuesta debe ser suficiente en este caso
                    try
                    {
                        return new CoterECConfigMask(tFrameAnswer.Data);
                    }
                    catch
                    {
                    }
                }
            }

            return null;
        }
        //-------------------------------------------------------------------------------
        protected CoterECConfigMask GetMask(int tIntMaskNum)
        {
            // Reads one mask by sending only its index; null means no usable answer.
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.Masks;
            tFrameMZ2.Data = new byte[] { (byte)tIntMaskNum };
            
            FrameSend(tFrameMZ2, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ2.Command))
                {
                    try
                    {
                        return new CoterECConfigMask(tFrameAnswer.Data);
                    }
                    catch
                    {
                    }
                }
            }

            return null;
        }
        //-------------------------------------------------------------------------------
        protected bool SetSupportCANNXFramesFlag(bool tBoolSupportCANNXFrames)
        {
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.NXFrames;
            byte[] tTabBytes = new byte[1];

            // Encodes the flag as 0x01 or 0x00.
            if (tBoolSupportCANNXFrames == true)
            {
                tTabBytes[0] = 0x01;
            }
            else
            {
                tTabBytes[0] = 0x00;
            }
            tFrameMZ2.Data = tTabBytes;

            FrameSend(tFrameMZ2, out tFrameAnswer);
            // Without a matching answer the requested value is returned unchanged, so the caller's
            // comparison sees it as applied.
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ2.Command))
                {
                    // Any non-zero byte counts as enabled; an answer with no data bytes throws
                    // IndexOutOfRangeException to the caller.
                    if (tFrameAnswer.Data[0] > 0)
                    {
                        tBoolSupportCANNXFrames = true;
                    }
                    else
                    {
                        tBoolSupportCANNXFrames = false;
                    }
                }
            }

            return tBoolSupportCANNXFrames;
        }
        //-------------------------------------------------------------------------------
        protected bool GetSupportCANNXFramesFlag()
        {
            // Reads the device flag by sending NXFrames with no payload; false is returned when no
            // valid answer comes back.
            bool tBoolSupportCANNXFrames = false;
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.NXFrames;

            FrameSend(tFrameMZ2, out tFrameAnswer);
            if (tFrameAnswer != null)
            {
                if ((tFrameAnswer.IsAnswer == true) && (tFrameAnswer.Command == tFrameMZ2.Command))
                {
                    if (tFrameAnswer.Data[0] > 0)
                    {
                        tBoolSupportCANNXFrames = true;
                    }
                    else
                    {
                        tBoolSupportCANNXFrames = false;
                    }
                }
            }

            return tBoolSupportCANNXFrames;
        }
        //-------------------------------------------------------------------------------
        protected void ConfigUpdateDevice()
        {
            // Formas de soportar silent condicionado a que estén todos en el mismo state
            // no tiene comando, estado o algo agregado especial.
            // Solo quedarse en silencio. No envía permanentemente para evitar problemas de ack
            // Si se arranca en NXCAN ya visto por las interfaces previas como una trama que requiere
            // ack, consigue este ack y se revierte el bus por esperar dicho ack que varas no dá

            // Cambiar flag en interfaz NXCAN+Silent porque automáticamente habilita todos los filtros
            // para cotear

            // la condición debe ser: si se cambia el estado de soporte de
            // NXCAN y el flag de listen only está activado o lo contraríao.
            // Pero si no cambia el soporte de NXCAN o el flag de listen only
            // está desactivado entonces no hacer nada

            // tb debe evitarse que si los flags son iguales no hacer nada

            if (!((mCoterECConfigAll.SupportFramesCANNX && !mCoterECConfigAll.ListenOnly) ==
                  GetSupportCANNXFramesFlag()))
            {
                // The flag sent is SupportFramesCANNX and not ListenOnly, so listen-only always
                // drives the device NX flag off; for example support on with listen-only on sends
                // 0x00 when the device reports 1.
                if (!((mCoterECConfigAll.SupportFramesCANNX && !mCoterECConfigAll.ListenOnly) ==
                  SetSupportCANNXFramesFlag(mCoterECConfigAll.SupportFramesCANNX && !mCoterECConfigAll.ListenOnly)))
                {
                    throw new Exception("NXCAN support flag configuration error.");
                }
            }

            // Each setting is read first and written only when it differs, then the write's answer
            // must match the wanted value or an exception stops the update.
            if (mCoterECConfigAll.Baudrate != GetBaudrate())
            {
                if (mCoterECConfigAll.Baudrate != SetBaudrate(mCoterECConfigAll.Baudrate))
                {
                    throw new Exception("Baudrate configuration error.");
                }
            }
            // All seven filters are reconciled in index order; the first one the device does not
            // confirm aborts the rest.
            for (int i = 0; i < 7; i++)
            {
                if (mCoterECConfigAll.mCoterECConfigFilterTab[i] != GetFilter(i))
                {
                    if (mCoterECConfigAll.mCoterECConfigFilterTab[i] != SetFilter(i, mCoterECConfigAll.mCoterECConfigFilterTab[i]))
                    {
                        throw new Exception("Filter configuration error.");
                    }
                }
            }
            // Three masks follow, after the filters, with the same rule.
            for (int i = 0; i < 3; i++)
            {
                if (mCoterECConfigAll.mCoterECConfigMaskTab[i] != GetMask(i))
                {
                    if (mCoterECConfigAll.mCoterECConfigMaskTab[i] != SetMask(i,mCoterECConfigAll.mCoterECConfigMaskTab[i]))
                    {
                        throw new Exception("Mask configuration error.");
                    }
                }
            }
        }
        //-------------------------------------------------------------------------------
        public void FrameSend(FrameCAN tFrameCAN)
        {
            // Sends one plain CAN frame through the base FrameSend; the answer is discarded and
            // listen-only and NX settings are not checked here.
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.SendData;
            tFrameMZ2.Data = tFrameCAN.Bytes;

            FrameSend(tFrameMZ2, out tFrameAnswer);
        }
        //-------------------------------------------------------------------------------
        public void FrameSend(FrameCANNX tFrameCANNX)
        {
            // NX counterpart of the plain CAN FrameSend, with the same discarded answer.
            Frame tFrameAnswer = null;
            FrameMZ2 tFrameMZ2 = new FrameMZ2();
            tFrameMZ2.Command = (byte)CommandCode.SendData;
            tFrameMZ2.Data = tFrameCANNX.Bytes;

            FrameSend(tFrameMZ2, out tFrameAnswer);
        }
        //-------------------------------------------------------------------------------
        private bool mBoolReceiveToFifo;
        //-------------------------------------------------------------------------------
        // Colas FIFO con los frames recibidos o transmitidos
        private ArrayList mArrayListFifoFrameCAN;
        /// <summary>
        /// Both FIFOs hold received frames in arrival order, are guarded by mObjectLocker, and grow
        /// until read with FifoFrameGet or emptied by FifoFrameClear; nothing here caps their
        /// length.
        /// </summary>
        private ArrayList mArrayListFifoFrameCANNX;
        //-------------------------------------------------------------------------------
    }
}
