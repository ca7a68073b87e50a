namespace TormeRa.Devices.NX
{
	using System;
	using System.Threading;
	using TormeRa.Interfaces;
	using TormeRa.Interfaces.NX;

	public class UWM4: DeviceNX
	{
		// Commands codes definition
		public enum CommandsCodes
		{
			LoadKeyToDKB = 0x14,
			
			LoadKeyToSKB = 0x16,

			TurnOnAntennaPower = 0x10,
			
			Select = 0x12,
			
			LoginWithDKB = 0x18,
			
			LoginWithSKB = 0x1A,

			ReadBlock = 0x1E,
			
			WriteBlock = 0x1C,
			
			CopyBlock = 0x60,
			
			WritePage4B = 0x26,
			
			ReadPage16B = 0x28,

			WriteValue = 0x34,
			
			ReadValue = 0x36,
			
			IncrementValue = 0x30,
			
			DecrementValue = 0x32,

			Halt = 0x40,

			WriteOutputs = 0x70,
			
			ReadInputs = 0x72,

			SetIOConfig = 0x50,
			
			GetIOConfig = 0x52,

			LoginUser = 0xB2,
			
			ChangeLoginUser = 0xB4,
			
			LogoutUser = 0xD6,

			CardMemoryRead = 0x20,
			
			CardMemoryWrite = 0x22,

			AccesControllConfigWrite = 0x74,
			
			AccesControllConfigRead = 0x76,

			SetAutoReaderConfig = 0x58,
			
			GetAutoReaderConfig = 0x5A,

			SetRtc = 0xB8,
			
			GetRtc = 0xB6,

			SetInterfaceConfig = 0x54,
			
			GetInterfaceConfig = 0x56,

			SetEventTrig = 0x7C,
			
			GetEventTrig = 0x7E,

			GetEventParam = 0x78,
			
			GetEvent = 0x7A,

			FormatMad = 0xA8,
			
			AddApplication = 0xAA,
			
			GetSectorMad = 0xAC,
			
			GetSectorMadNext = 0xAE,

			Reset = 0xD0,
			
			FirmwareVersion = 0xFE,
			
			RunBootloader = 0xD2,
		}

		/// <summary>
		/// The numeric values of these names are the progress state passed to listeners, so their
		/// order is part of what listeners see.
		/// </summary>
		public enum OperationsTypes
		{
			NOP,
			CONN_CHECK,
			INTERFACE_CONFIG_READ,
			INTERFACE_CONFIG_WRITE,
			TRANSPONDER_CONFIG_READ,
			TRANSPONDER_CONFIG_WRITE,
			AUTOREADER_CONFIG_READ,
			AUTOREADER_CONFIG_WRITE,
			ACM_CONFIG_READ,
			ACM_CONFIG_WRITE,
			EVENTS_CONFIG_READ,
			EVENTS_CONFIG_WRITE,
			PORT_CONFIG_READ,
			PORT_CONFIG_WRITE,
			USERS_CONFIG_READ,
			USERS_CONFIG_WRITE,
			CARD_READ,
			EVENTS_READ,
		};

		// Class for event record
		public class EventRecord
		{
			protected uint mUIntEventNum;
			protected uint mUIntRegisterCellNum;
			protected DateTime mDateTime;
			protected byte[] mByteTabEventBytes;

			/// <summary>
			/// The event bytes array is stored as given, and EventBytes returns that same array.
			/// </summary>
			public EventRecord(uint tUIntEventNum, uint tUIntRegisterCellNum, DateTime tDateTime, byte[] tByteTabEventBytes)
			{
				this.mUIntEventNum = tUIntEventNum;
				this.mUIntRegisterCellNum = tUIntRegisterCellNum;
				this.mDateTime = tDateTime;
				this.mByteTabEventBytes = tByteTabEventBytes;
			}

			public uint EventNum
			{
				get { return mUIntEventNum; }
			}

			public uint RegisterCellNum
			{
				get { return mUIntRegisterCellNum; }
			}

			public DateTime DateTime
			{
				get { return mDateTime; }
			}

			public byte[] EventBytes
			{
				get { return mByteTabEventBytes; }
			}
		}


		// Member definitions
		protected UWM4ConfigAll mUWM4GConfigAll;

		/// <summary>
		/// S50 is also the value the card wait restores before each polling run.
		/// </summary>
		protected UWM4ConfigTransponder.TranspondersTypes mTransponderType = UWM4ConfigTransponder.TranspondersTypes.S50;
		protected byte[] mByteTabRFID = new byte[0];

		// Constructor
		public UWM4(CommunicationInterfaceConfig tCommunicationInterfaceConfig) : base(tCommunicationInterfaceConfig)
		{
			// The conditional prefix and the exact version list feed the compatibility check that
			// every operation runs first. A device reporting a string outside these can be ranked
			// differently.
			mStrFirmwareVersionCompatibleConditional = "UW-M4";
			mStrTabFirmwareVersionCompatible = new string[]
			{
				"UW-M4R-v9.5",
				"UW-M4G-v9.5",
				"UW-M4R-v9.4",
				"UW-M4G-v9.4",
				"UW-M4R-v9.2",
				"UW-M4G-v9.2",
				"UW-M4R-v8",
				"UW-M4G-v8",
			};

			// The configuration starts as a fresh UWM4ConfigAll, so write methods send its default
			// bytes until it is read from a device or replaced.
			mUWM4GConfigAll = new UWM4ConfigAll();
		}

		// Properties definitions
		public override TormeRa.Devices.Device.DevicesTypes DeviceType
		{
			get { return TormeRa.Devices.Device.DevicesTypes.UW_M4; }
		}

		public override object DeviceConfig
		{
			get
			{
				return this.mUWM4GConfigAll;
			}

			set
			{
				// Values that are not a UWM4ConfigAll, including null, are ignored, and the
				// current configuration is kept.
				UWM4ConfigAll ptUWM4GConfigAll = value as UWM4ConfigAll;
				if (ptUWM4GConfigAll != null)
				{
					this.mUWM4GConfigAll = ptUWM4GConfigAll;
				}
			}
		}

		public UWM4ConfigTransponder.TranspondersTypes TransponderType
		{
			get { return this.mTransponderType; }
		}

		/// <summary>
		/// A copy is returned, so callers cannot change the stored identifier. It is empty until a
		/// wait for a card succeeds.
		/// </summary>
		public byte[] RFID
		{
			get
			{
				// The copy is made element by element, so the returned array always has the same
				// length as the stored identifier.
				byte[] lByteArrayRFID = new byte[this.mByteTabRFID.Length];
				for (int i = 0; i < this.mByteTabRFID.Length; i++)
				{
					lByteArrayRFID[i] = this.mByteTabRFID[i];
				}
				return lByteArrayRFID;
			}
		}


		/* 
		 * Commands sending methods.
		 */

		// Turn on or off antenna power.
		public bool TurnAntennaPower(bool tBoolFlagPowerOn)
		{
			// Command sending

			// Defaults
			Frame lFrameAnswer = null;
			FrameNX lNxFrameCommand = new FrameNX();
			lNxFrameCommand.Address = mByteDeviceAddress;
			lNxFrameCommand.Command = (byte)CommandsCodes.TurnOnAntennaPower;

			// Command
			if (tBoolFlagPowerOn)
			{
				lNxFrameCommand.Data = new byte[] { 0x01 };
			}
			else
			{
				lNxFrameCommand.Data = new byte[] { 0x00 };
			}

			// Trnsfers
			this.FrameSend(lNxFrameCommand, out lFrameAnswer);

			// Results decoding
			if ((lFrameAnswer != null) && (lFrameAnswer.IsAnswer == true) && (lFrameAnswer.Command == lNxFrameCommand.Command) && (((FrameNX)lFrameAnswer).Status == 0xFF))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// HALT Function.
		public bool Halt()
		{
			// Command sending

			// Defaults
			Frame lFrameAnswer = null;
			FrameNX lNxFrameCommand = new FrameNX();
			lNxFrameCommand.Address = mByteDeviceAddress;
			lNxFrameCommand.Command = (byte)CommandsCodes.Halt;


			// Trnsfers
			this.FrameSend(lNxFrameCommand, out lFrameAnswer);

			// Results decoding
			if ((lFrameAnswer != null) && (lFrameAnswer.IsAnswer == true) && (lFrameAnswer.Command == lNxFrameCommand.Command) && (((FrameNX)lFrameAnswer).Status == 0xFF))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// Select Function.
		public byte[] Select(bool tBoolWithHalt)
		{
			// Needed commands

			// Antenna power turn on
			if (!TurnAntennaPower(true))
				return null;

			// HALT Command
			if (tBoolWithHalt)
			{
				if (!Halt())
					return null;
			}


			// Command sending

			// Defaults
			Frame lFrameAnswer = null;
			FrameNX lNxFrameCommand = new FrameNX();
			lNxFrameCommand.Address = mByteDeviceAddress;
			lNxFrameCommand.Command = (byte)CommandsCodes.Select;

			// with HALT
			if (tBoolWithHalt)
			{
				lNxFrameCommand.Data = new byte[] { 0x01 };
			}

			// Trnsfers
			this.FrameSend(lNxFrameCommand, out lFrameAnswer);

			// Results decoding
			if ((lFrameAnswer != null) && (lFrameAnswer.IsAnswer == true) && (lFrameAnswer.Command == lNxFrameCommand.Command) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (lFrameAnswer.DataLength > 0))
			{
				return lFrameAnswer.Data;
			}
			else
			{
				return null;
			}
		}
		public byte[] Select()
		{
			return Select(false);
		}


		// Set RTC in device
		public bool RTCSet(DateTime tDateTime)
		{
			// Command sending

			// Defaults
			Frame lFrameAnswer = null;
			FrameNX lNxFrameCommand = new FrameNX();
			lNxFrameCommand.Address = mByteDeviceAddress;
			lNxFrameCommand.Command = (byte)CommandsCodes.SetRtc;

			// Command
			lNxFrameCommand.Data = new byte[]
			{
				(byte)(tDateTime.Year % 100),
				(byte)tDateTime.Month,
				(byte)tDateTime.Day,
				(byte)tDateTime.Hour,
				(byte)tDateTime.Minute,
				(byte)tDateTime.Second,
			};

			// Trnsfers
			this.FrameSend(lNxFrameCommand, out lFrameAnswer);

			// Results decoding
			if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// Get RTC from device
		public bool RTCGet(out DateTime tDateTime)
		{
			// Default
			tDateTime = DateTime.MinValue;


			// Command sending

			// Defaults
			Frame lFrameAnswer = null;
			FrameNX lNxFrameCommand = new FrameNX();
			lNxFrameCommand.Address = mByteDeviceAddress;
			lNxFrameCommand.Command = (byte)CommandsCodes.GetRtc;


			// Trnsfers
			this.FrameSend(lNxFrameCommand, out lFrameAnswer);

			// Results decoding
			if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength >= 6))
			{
				byte[] lByteTabTime = ((FrameNX)lFrameAnswer).Data;
				tDateTime = new DateTime(2000 + lByteTabTime[0], lByteTabTime[1], lByteTabTime[2], lByteTabTime[3], lByteTabTime[4], lByteTabTime[5]);
				return true;
			}
			else
			{
				return false;
			}
		}


		// Set service mode
		public bool ServiceModeSet(TimeSpan tTimeSpan)
		{
			// Excluded method indentified by the device manufactureer.
			return false;
		}
		/// <summary>
		/// This always returns false, because the overload it calls does.
		/// </summary>
		public bool ServiceModeSet()
		{
			return ServiceModeSet(TimeSpan.FromSeconds(0));
		}

		// Reset service mode
		public bool ServiceModeReset()
		{
			// Excluded method indentified by the device manufactureer.
			return false;
		}


		// Writing outputs
		public bool PortWrite(UWM4ConfigPort.Ports tPort, bool tBoolState)
		{
			// Command sending

			// Defaults
			Frame lFrameAnswer = null;
			FrameNX lNxFrameCommand = new FrameNX();
			lNxFrameCommand.Address = mByteDeviceAddress;
			lNxFrameCommand.Command = (byte)CommandsCodes.WriteOutputs;

			// Command
			lNxFrameCommand.Data = new byte[]
			{
				(byte)tPort,
				(byte)(tBoolState ? 1 : 0),
			};

			// Trnsfers
			this.FrameSend(lNxFrameCommand, out lFrameAnswer);

			// Results decoding
			if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// Reading inputs
		public bool PortRead(UWM4ConfigPort.Ports tPort, out bool tBoolState)
		{
			// Default
			tBoolState = false;


			// Command sending

			// Defaults
			Frame lFrameAnswer = null;
			FrameNX lNxFrameCommand = new FrameNX();
			lNxFrameCommand.Address = mByteDeviceAddress;
			lNxFrameCommand.Command = (byte)CommandsCodes.ReadInputs;

			// Command
			lNxFrameCommand.Data = new byte[]
			{
				(byte)tPort
			};


			// Trnsfers
			this.FrameSend(lNxFrameCommand, out lFrameAnswer);

			// Results decoding
			if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF))
			{
				byte[] lByteTabInputState = ((FrameNX)lFrameAnswer).Data;
				// Any non-zero first data byte reads as active. The answer must carry at least one
				// data byte.
				tBoolState = (lByteTabInputState[0] > 0) ? true : false;
				return true;
			}
			else
			{
				return false;
			}
		}

		// Read events for store to device register parameters
		public bool EventReadParams(out uint tUIntRegisterCapacity, out uint tUIntWritePointer, out uint tUIntEventsCounter)
		{
			// Default
			tUIntRegisterCapacity = 0;
			tUIntWritePointer = 0;
			tUIntEventsCounter = 0;


			// Command sending

			// Defaults
			Frame lFrameAnswer = null;
			FrameNX lNxFrameCommand = new FrameNX();
			lNxFrameCommand.Address = mByteDeviceAddress;
			lNxFrameCommand.Command = (byte)CommandsCodes.GetEventParam;


			// Trnsfers
			this.FrameSend(lNxFrameCommand, out lFrameAnswer);

			// Results decoding
			if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF))
			{
				byte[] lByteTabRegisterInfoBuffer = ((FrameNX)lFrameAnswer).Data;

				// The register capacity is the first two bytes, low byte first. For example, 0xE8,
				// 0x03 gives 1000.
				tUIntRegisterCapacity = lByteTabRegisterInfoBuffer[1];
				tUIntRegisterCapacity <<= 8;
				tUIntRegisterCapacity |= lByteTabRegisterInfoBuffer[0];

				// The write pointer is bytes 2 and 3, also low byte first. It can be passed as the
				// start cell together with the capacity to DeviceEventsRead.
				tUIntWritePointer = lByteTabRegisterInfoBuffer[3];
				tUIntWritePointer <<= 8;
				tUIntWritePointer |= lByteTabRegisterInfoBuffer[2];

				// The event counter is a 32-bit value in bytes 4 to 7, low byte first. For
				// example, 0x10, 0x27, 0x00, 0x00 gives 10000. The answer must carry at least
				// eight data bytes for these indexes to exist.
				tUIntEventsCounter = lByteTabRegisterInfoBuffer[7];
				tUIntEventsCounter <<= 8;
				tUIntEventsCounter |= lByteTabRegisterInfoBuffer[6];
				tUIntEventsCounter <<= 8;
				tUIntEventsCounter |= lByteTabRegisterInfoBuffer[5];
				tUIntEventsCounter <<= 8;
				tUIntEventsCounter |= lByteTabRegisterInfoBuffer[4];

				return true;
			}
			else
			{
				return false;
			}
		}




		// Read events for store to device register
		public void DeviceEventsRead(uint tUIntCapacity, uint tUIntFrom, uint tUIntCount)
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			// The progress total is the number of events plus one step for the connection and
			// firmware check. For example, reading 9 events gives a total of 10; after the check
			// the bar shows 10 percent, and it then rises by about 10 percent per event. The count
			// is cast to int, so the percentage arithmetic only holds while the count stays well
			// within the int range.
			int lIntFullCount = (int)tUIntCount + 1;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					// The first report uses progress 0 before the firmware is checked.
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						// For any rank other than UNCOMPATIBLE, the compatibility text is kept as
						// the start of the message. Any error text is added after it, separated by
						// a space.
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;


					// Read evvents

					// Post message
					lIntProgressState = (int)OperationsTypes.EVENTS_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Read events
					while (tUIntCount > 0)
					{
						this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);



						/*
						 * Event record has the following structure:
						 * 00        - year
						 * 01        - month
						 * 02        - day
						 * 03        - hour
						 * 04        - minute
						 * 05        - second
						 * 06        - event num
						 * 07 - n    - event bytes (n <= 24)
						 */


						// Command definition
						lNxFrameCommand = new FrameNX();
						lNxFrameCommand.Address = mByteDeviceAddress;
						lNxFrameCommand.IsAnswer = false;
						lNxFrameCommand.Command = (byte)CommandsCodes.GetEvent;
						// The cell index goes out as two bytes, low byte first. For example, cell
						// 300 (0x012C) is sent as 0x2C, 0x01. Only the low 16 bits of tUIntFrom
						// ever reach the device.
						lNxFrameCommand.Data = new byte[] { 
						(byte)(tUIntFrom & 0xFF),
						(byte)((tUIntFrom >> 8) & 0xFF) };

						// Try to read event
						lFrameAnswer = null;
						this.FrameSend(lNxFrameCommand, out lFrameAnswer);
						if (lFrameAnswer != null)
						{
							// Post event record. Event is evaluated by the application application. Read event is removed from event register even when not criticaly fompartible with some version. Obsollete firmware has event register reading sometimes frozen altrought the followig events read was OK.  
							if (((((FrameNX)lFrameAnswer).Status == 0xFF) || (((FrameNX)lFrameAnswer).Status == 0x20)) && (((FrameNX)lFrameAnswer).DataLength > 1))
							{
								if (((FrameNX)lFrameAnswer).Status == 0xFF)
								{
									byte[] lByteTabFrameData = ((FrameNX)lFrameAnswer).Data;

									// Report parsed event record
									DateTime lDateTimeEventRecord = new DateTime(2000 + lByteTabFrameData[0], lByteTabFrameData[1], lByteTabFrameData[2], lByteTabFrameData[3], lByteTabFrameData[4], lByteTabFrameData[5]);
									// EventNum is set to the number of events still to read,
									// counting down to 1, not to the event number byte in the
									// record. RegisterCellNum is the cell just read. The record
									// keeps the full answer payload, including the six timestamp
									// bytes.
									EventRecord lEventRecord = new EventRecord(tUIntCount, tUIntFrom, lDateTimeEventRecord, lByteTabFrameData);
									this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.SUCCEED, lIntActualProgress * 100 / lIntFullCount, lEventRecord);
								}
							}
							else
							{
								throw new Exception("Error occurred durring event read.");
							}
						}
						else
						{
							throw new Exception("Error occurred durring event read.");
						}

						// Move to reading stuff
						tUIntFrom += 1;
						// The read index wraps to cell 0 at the register capacity. For example,
						// with capacity 1000, cell 999 is followed by cell 0. If the capacity is
						// zero, this test is always true and every read after the first targets
						// cell 0.
						if (tUIntFrom >= tUIntCapacity)
						{
							tUIntFrom = 0;
						}

						// Adjust progress counter
						lIntActualProgress += 1;

						// Adjust remaining events counter
						tUIntCount -= 1;
					}
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				// Cancellation and thread abort are reported as ABORTED and not rethrown here. The
				// runtime still re-raises a ThreadAbortException at the end of the catch block. A
				// cancellation ends the call quietly, with the operation flagged as failed.
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					// Other exceptions are rethrown after the message is built, so a synchronous
					// caller sees them. mStrMessage and the FAILED report are already in place by
					// then.
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Read events for store to device register. Asynchrounous start method.
		protected void DeviceEventsReadAsync(object tObjectUIntTabLimits)
		{
			// The thread entry point takes the capacity, start cell and count from a three-element
			// UInt32 array, in that order.
			try
			{
				UInt32[] lUIntTabLimits = (UInt32[])tObjectUIntTabLimits;
				this.DeviceEventsRead(lUIntTabLimits[0], lUIntTabLimits[1], lUIntTabLimits[2]);
			}
			catch
			{
			}
		}
		// Start read events for store to device register. Asynchrounous execution.
		public void DeviceEventsReadAsyncStart(uint tUIntCapacity, uint UIntFrom, uint UIntCount)
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Set paramters to parameters table
				uint[] lUIntTabLimits = new UInt32[] { tUIntCapacity , UIntFrom, UIntCount };

				// Create thread
				ParameterizedThreadStart lThreadAction = new ParameterizedThreadStart(DeviceEventsReadAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start(lUIntTabLimits);
			}
		}



		// Wait for card - until card will be detected by the UW-M4 reader or command will end with an error.
		public void DeviceWaitForCard(int tIntTryCount)
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			// The progress total is the number of tries plus two. There is one step for the
			// connection and firmware check, and one final step. For example, 5 tries gives 7, and
			// polling then stops after 6 selects with no card. A zero or negative count leaves the
			// total at 2.
			int lIntFullCount = 2;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			// The last card's type and identifier are reset before polling. After a failed or
			// aborted wait, TransponderType reads S50 and RFID is empty, not the previous card.
			mTransponderType = UWM4ConfigTransponder.TranspondersTypes.S50;
			mByteTabRFID = new byte[] {};
			bool lBoolBeforeConnectedState = false;


			// Compute
			if (tIntTryCount > 0)
				lIntFullCount += tIntTryCount;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;


					// Wait for a card

					// Post message
					lIntProgressState = (int)OperationsTypes.CARD_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Wait for a card
					do
					{
						// Post waiting report
						this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


						// Is There card RFID ?
						byte[] lByteTabRFID;
						bool lBoolEndWaiting = false;

						// Pool the card
						lByteTabRFID = Select(true);

						// Is there card ?
						if ((lByteTabRFID != null) && (lByteTabRFID.Length > 3))
						{
							mTransponderType = (UWM4ConfigTransponder.TranspondersTypes)lByteTabRFID[1];

							// The stored RFID is the answer without its first two bytes. For
							// example, a 6-byte answer yields a 4-byte identifier.
							mByteTabRFID = new byte[lByteTabRFID.Length - 2];
							Buffer.BlockCopy(lByteTabRFID, 2, mByteTabRFID, 0, mByteTabRFID.Length);

							// Break try-loop with success
							mBoolOperationSucceed = true;

							// Card or transponder was detected
							lIntActualProgress = lIntFullCount - 1;
							// Forcing the progress to one below the total, and making the try
							// count positive, lets the increment below bring the progress exactly
							// to the total. That ends the loop on the same pass that found the
							// card.
							tIntTryCount = 1;

							// Time for repot before end
							lBoolEndWaiting = true;
						}


						// If not detected yet, wait 
						if (!lBoolEndWaiting)
						{
							// There is a 70 ms pause only between unanswered polls, which paces
							// the select commands. A detected card ends the wait without the
							// pause.
							Thread.Sleep(70);
						}

						// Adjust wait counters
						if (tIntTryCount > 0)
						{
							// With a negative try count the progress never moves, so the loop only
							// ends when a card is found or an exception escapes. This is how the
							// asynchronous variant, which passes -1, waits without limit.
							lIntActualProgress += 1;
						}
					}
					while (lIntActualProgress < lIntFullCount);
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}




		// Wait for card - until card will be detected by the UW-M4 reader or command will end with an error. Asynchrounous start method.
		protected void DeviceWaitForCardAsync()
		{
			try
			{
				// A try count of -1 makes the wait unbounded. It ends only on a card or an error.
				this.DeviceWaitForCard(-1);
			}
			catch
			{
			}
		}

		// Start wait for card - until card will be detected by the UW-M4 reader or command will end with an error. Asynchrounous execution.
		public void DeviceWaitForCardAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(DeviceWaitForCardAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}

		


		// Write Interface Configuration Method.
		public void ConfigInterfaceWrite()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			int lIntFullCount = 2;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;



					// Write Interface Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.INTERFACE_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.SetInterfaceConfig;
					// The stored interface block is sent as it stands. The device must answer with
					// status 0xFF, or the write counts as failed.
					lNxFrameCommand.Data = mUWM4GConfigAll.Interface.Bytes;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
					{
						throw new Exception("Unable to update interface configuration.");
					}

					lIntActualProgress += 1;

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Write Interface Configuration Method. Asynchrounous start method.
		protected void ConfigInterfaceWriteAsync()
		{
			try
			{
				this.ConfigInterfaceWrite();
			}
			catch
			{
			}
		}
		// Start write Interface Configuration Method. Asynchrounous execution.
		public void ConfigInterfaceWriteAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigInterfaceWriteAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Read Interface Configuration Method
		public void ConfigInterfaceRead()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			int lIntFullCount = 2;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;




					// Read Interface Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.INTERFACE_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.GetInterfaceConfig;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
					{
						// The stored interface block is replaced only when the answer has status
						// 0xFF and more than one data byte. Otherwise the old bytes stay and the
						// operation fails.
						mUWM4GConfigAll.Interface.Bytes = ((FrameNX)lFrameAnswer).Data;
					}
					else
					{
						throw new Exception("Unable to read interface configuration.");
					}

					lIntActualProgress += 1;

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Read Interface Configuration Method. Asynchrounous start method.
		protected void ConfigInterfaceReadAsync()
		{
			try
			{
				this.ConfigInterfaceRead();
			}
			catch
			{
			}
		}
		// Start read Interface Configuration Method. Asynchrounous execution.
		public void ConfigInterfaceReadAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigInterfaceReadAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Write Autoreader Configuration Method.
		public void ConfigReaderWrite()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			// There are three progress steps: firmware check, autoreader block, and access control
			// module block.
			int lIntFullCount = 3;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;




					// Write Autoreader Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.SetAutoReaderConfig;
					// The autoreader and access control module blocks are written as one
					// operation, in that order. If the first is refused, the second is never sent.
					lNxFrameCommand.Data = mUWM4GConfigAll.Autoreader.Bytes;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
					{
						throw new Exception("Unable to update autoreader settings.");
					}

					lIntActualProgress += 1;



					// Write ACM Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.ACM_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.AccesControllConfigWrite;
					lNxFrameCommand.Data = mUWM4GConfigAll.AccessControlModule.Bytes;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
					{
						throw new Exception("Unable to update access comtrol module settings.");
					}

					lIntActualProgress += 1;

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Write Autoreader Configuration Method. Asynchrounous start method.
		protected void ConfigReaderWriteAsync()
		{
			try
			{
				this.ConfigReaderWrite();
			}
			catch
			{
			}
		}
		// Start write Autoreader Configuration Method. Asynchrounous execution.
		public void ConfigReaderWriteAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigReaderWriteAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Read Autoreader Configuration Method
		public void ConfigReaderRead()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			// There are three progress steps: firmware check, autoreader block, and access control
			// module block. If the second read fails, the autoreader copy has already been
			// replaced.
			int lIntFullCount = 3;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;




					// Read Autoreader Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.GetAutoReaderConfig;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					// The stored autoreader block is replaced only on status 0xFF with more than
					// one data byte.
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
					{
						mUWM4GConfigAll.Autoreader.Bytes = ((FrameNX)lFrameAnswer).Data;
					}
					else
					{
						throw new Exception("Unable to read autoreader settings.");
					}

					lIntActualProgress += 1;




					// Read ACM Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.ACM_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.AccesControllConfigRead;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					// The stored access control module block is replaced only on status 0xFF with
					// more than one data byte.
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
					{
						mUWM4GConfigAll.AccessControlModule.Bytes = ((FrameNX)lFrameAnswer).Data;
					}
					else
					{
						throw new Exception("Unable to read access control module settings.");
					}

					lIntActualProgress += 1;

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Read Autoreader Configuration Method. Asynchrounous start method.
		protected void ConfigReaderReadAsync()
		{
			try
			{
				this.ConfigReaderRead();
			}
			catch
			{
			}
		}
		// Start read Autoreader Configuration Method. Asynchrounous execution.
		public void ConfigReaderReadAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigReaderReadAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Write Events Triggers Configuration Method.
		public void ConfigEventsTriggersWrite()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			int lIntFullCount = 2;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;



					// Write Events Triggers Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.EVENTS_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.SetEventTrig;
					lNxFrameCommand.Data = mUWM4GConfigAll.EventsTrigger.Bytes;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
					{
						throw new Exception("Unable to update events triggers configuration.");
					}

					lIntActualProgress += 1;

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Write Events Triggers Configuration Method. Asynchrounous start method.
		protected void ConfigEventsTriggersWriteAsync()
		{
			try
			{
				this.ConfigEventsTriggersWrite();
			}
			catch
			{
			}
		}
		// Start write Events Triggers Configuration Method. Asynchrounous execution.
		public void ConfigEventsTriggersWriteAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigEventsTriggersWriteAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Read Events Triggers Configuration Method
		public void ConfigEventsTriggersRead()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			int lIntFullCount = 2;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;




					// Read Events Triggers Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.EVENTS_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.GetEventTrig;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					// An event trigger answer needs more than five data bytes. Shorter answers are
					// treated as a failed read, unlike the other blocks, which accept more than
					// one byte.
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 5))
					{
						mUWM4GConfigAll.EventsTrigger.Bytes = ((FrameNX)lFrameAnswer).Data;
					}
					else
					{
						throw new Exception("Unable to read events trigger configuration.");
					}

					lIntActualProgress += 1;

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Read Events Triggers Configuration Method. Asynchrounous start method.
		protected void ConfigEventsTriggersReadAsync()
		{
			try
			{
				this.ConfigEventsTriggersRead();
			}
			catch
			{
			}
		}
		// Start read Events Triggers Configuration Method. Asynchrounous execution.
		public void ConfigEventsTriggersReadAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigEventsTriggersReadAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Write Ports Configuration Method.
		public void ConfigPortsWrite()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			int lIntFullCount = 2;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;

			// Set once the firmware string is known. It decides which port indices are sent,
			// because a UW-M4R only takes port commands for indices 0 to 7.
			bool lBoolIsUWM4R = false;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;

					// FW fix for UWM4R
					if (lStrDeviceFirmware.ToUpper().StartsWith("UW-M4R"))
					{
						lBoolIsUWM4R = true;
					}




					// Write Ports Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.PORT_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Commands definition
					for (int i = 0; i < mUWM4GConfigAll.Port.Length; i++)
					{
						lNxFrameCommand = new FrameNX();
						lNxFrameCommand.Address = mByteDeviceAddress;
						lNxFrameCommand.IsAnswer = false;
						lNxFrameCommand.Command = (byte)CommandsCodes.SetIOConfig;

						// Command
						byte[] lByteTabCommandData = mUWM4GConfigAll.Port[i].Bytes;
						// The frame data is the port index in one byte, followed by the port's own
						// configuration bytes. This means the port count must stay below 256 for
						// the index to fit.
						byte[] lByteTabData = new byte[lByteTabCommandData.Length + 1];
						lByteTabData[0] = (byte)i;
						Buffer.BlockCopy(lByteTabCommandData, 0, lByteTabData, 1, lByteTabCommandData.Length);
						lNxFrameCommand.Data = lByteTabData;

						// Send command only to UWM4G or UW-M4R with index 0 ... 7
						lFrameAnswer = null;
						// On a UW-M4R, entries with an index above 7 are built but never sent, so
						// their stored bytes are left as they are and no error is raised for them.
						// The index in the first data byte always matches the array position, so
						// skipping entries never shifts the numbering of the ones that are sent.
						if ((lBoolIsUWM4R == false) || (i <= 7))
						{

							this.FrameSend(lNxFrameCommand, out lFrameAnswer);
							if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
							{
								throw new Exception("Unable to update port settings.");
							}
						}
					}

					lIntActualProgress += 1;

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Write Ports Configuration Method. Asynchrounous start method.
		protected void ConfigPortsWriteAsync()
		{
			try
			{
				this.ConfigPortsWrite();
			}
			catch
			{
			}
		}
		// Start write Ports Configuration Method. Asynchrounous execution.
		public void ConfigPortsWriteAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigPortsWriteAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Read Ports Configuration Method
		public void ConfigPortsRead()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			int lIntFullCount = 2;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;

			bool lBoolIsUWM4R = false;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;

					// FW fix for UWM4R
					if (lStrDeviceFirmware.ToUpper().StartsWith("UW-M4R"))
					{
						lBoolIsUWM4R = true;
					}




					// Read Ports Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.PORT_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Commands definition
					for (int i = 0; i < mUWM4GConfigAll.Port.Length; i++)
					{
						lNxFrameCommand = new FrameNX();
						lNxFrameCommand.Address = mByteDeviceAddress;
						lNxFrameCommand.IsAnswer = false;
						lNxFrameCommand.Command = (byte)CommandsCodes.GetIOConfig;

						// Command
						lNxFrameCommand.Data = new byte[]
						{
							(byte)i,
						};

						lFrameAnswer = null;
						// This is the same UW-M4R rule as on writing. Ports above 7 are not
						// requested and keep whatever bytes they held before the read, so after a
						// read on that model those entries do not reflect the device.
						if ((lBoolIsUWM4R == false) || (i <= 7))
						{
							this.FrameSend(lNxFrameCommand, out lFrameAnswer);
							if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
							{
								// The whole answer payload replaces the port's bytes. Any answer
								// with status 0xFF and more than one data byte is accepted,
								// whatever its exact length.
								mUWM4GConfigAll.Port[i].Bytes = ((FrameNX)lFrameAnswer).Data;
							}
							else
							{
								throw new Exception("Unable to read port settings.");
							}
						}
					}

					lIntActualProgress += 1;

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Read Ports Configuration Method. Asynchrounous start method.
		protected void ConfigPortsReadAsync()
		{
			try
			{
				this.ConfigPortsRead();
			}
			catch
			{
			}
		}
		// Start read Ports Configuration Method. Asynchrounous execution.
		public void ConfigPortsReadAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigPortsReadAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Write Users Configuration Method.
		public void ConfigUsersWrite()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			// The progress total is one firmware check step plus one step per user entry. The
			// value 1001 fits a User array of 1000.
			int lIntFullCount = 1001;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;




					// Write Users Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.USERS_CONFIG_WRITE;



					// Commands definition
					for (int i = 0; i < mUWM4GConfigAll.User.Length; i++)
					{
						// Progress is posted before each entry, so the last report inside the loop
						// shows the step before the final entry. The closing report in the finally
						// block brings it to 100.
						this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


						lNxFrameCommand = new FrameNX();
						lNxFrameCommand.Address = mByteDeviceAddress;
						lNxFrameCommand.IsAnswer = false;
						lNxFrameCommand.Command = (byte)CommandsCodes.CardMemoryWrite;

						// Command
						byte[] lByteTabCommandData = mUWM4GConfigAll.User[i].Bytes;
						// The frame data is the user index in two bytes, low byte first, followed
						// by that entry's bytes. For example, entry 258 goes out as 0x02, 0x01.
						byte[] lByteTabData = new byte[lByteTabCommandData.Length + 2];
						lByteTabData[0] = (byte)((i) & 0xFF);
						lByteTabData[1] = (byte)((i >> 8) & 0xFF);
						Buffer.BlockCopy(lByteTabCommandData, 0, lByteTabData, 2, lByteTabCommandData.Length);
						lNxFrameCommand.Data = lByteTabData;

						lFrameAnswer = null;
						this.FrameSend(lNxFrameCommand, out lFrameAnswer);
						if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
						{
							throw new Exception("Unable to update card memory settings.");
						}

						// Progress report
						lIntActualProgress += 1;
					}

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Write Users Configuration Method. Asynchrounous start method.
		protected void ConfigUsersWriteAsync()
		{
			try
			{
				this.ConfigUsersWrite();
			}
			catch
			{
			}
		}
		// Start write Users Configuration Method. Asynchrounous execution.
		public void ConfigUsersWriteAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigUsersWriteAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Read Users Configuration Method
		public void ConfigUsersRead()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			// The progress total is one step plus one per user entry, as on writing.
			int lIntFullCount = 1001;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;




					// Read Users Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.USERS_CONFIG_READ;



					// Commands definition
					for (int i = 0; i < mUWM4GConfigAll.User.Length; i++)
					{
						this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


						lNxFrameCommand = new FrameNX();
						lNxFrameCommand.Address = mByteDeviceAddress;
						lNxFrameCommand.IsAnswer = false;
						lNxFrameCommand.Command = (byte)CommandsCodes.CardMemoryRead;

						// Command
						lNxFrameCommand.Data = new byte[]
						{
							(byte)((i) & 0xFF),
							(byte)((i >> 8) & 0xFF),
						};

						lFrameAnswer = null;
						this.FrameSend(lNxFrameCommand, out lFrameAnswer);
						if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
						{
							// The whole answer payload becomes that entry's bytes. Any answer with
							// status 0xFF and more than one data byte is accepted.
							mUWM4GConfigAll.User[i].Bytes = ((FrameNX)lFrameAnswer).Data;
						}
						else
						{
							throw new Exception("Unable to read card memory settings.");
						}

						// Progress report
						lIntActualProgress += 1;
					}

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}

		// Read Users Configuration Method. Asynchrounous start method.
		protected void ConfigUsersReadAsync()
		{
			try
			{
				this.ConfigUsersRead();
			}
			catch
			{
			}
		}
		// Start read Users Configuration Method. Asynchrounous execution.
		public void ConfigUsersReadAsyncStart()
		{
			// If thread id not running, try to start
			if ((mThread == null) || (!mThread.IsAlive))
			{
				// Create thread
				ThreadStart lThreadAction = new ThreadStart(ConfigUsersReadAsync);
				mThread = new Thread(lThreadAction);

				// Start thread
				mThread.Start();
			}
		}




		// Config All Writing Method.
		public override void ConfigAllWrite()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			// The progress total is six fixed steps plus one step per user entry: firmware check,
			// autoreader, access control module, event triggers, ports, the users one by one, and
			// the interface. The value 1006 therefore fits a User array of 1000. A different
			// length makes the percentage drift past or stop short of 100 before the final report.
			int lIntFullCount = 1006;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;

			bool lBoolIsUWM4R = false;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;

					// FW fix for UWM4R
					if (lStrDeviceFirmware.ToUpper().StartsWith("UW-M4R"))
					{
						lBoolIsUWM4R = true;
					}




					// Write Autoreader Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.AUTOREADER_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.SetAutoReaderConfig;
					lNxFrameCommand.Data = mUWM4GConfigAll.Autoreader.Bytes;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
					{
						throw new Exception("Unable to update autoreader settings.");
					}

					lIntActualProgress += 1;



					// Write ACM Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.ACM_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.AccesControllConfigWrite;
					lNxFrameCommand.Data = mUWM4GConfigAll.AccessControlModule.Bytes;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
					{
						throw new Exception("Unable to update access comtrol module settings.");
					}

					lIntActualProgress += 1;



					// Write Events Triggers Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.EVENTS_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.SetEventTrig;
					lNxFrameCommand.Data = mUWM4GConfigAll.EventsTrigger.Bytes;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
					{
						throw new Exception("Unable to update events triggers configuration.");
					}

					lIntActualProgress += 1;



					// Write Ports Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.PORT_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Commands definition
					for (int i = 0; i < mUWM4GConfigAll.Port.Length; i++)
					{
						lNxFrameCommand = new FrameNX();
						lNxFrameCommand.Address = mByteDeviceAddress;
						lNxFrameCommand.IsAnswer = false;
						lNxFrameCommand.Command = (byte)CommandsCodes.SetIOConfig;

						// Command
						byte[] lByteTabCommandData = mUWM4GConfigAll.Port[i].Bytes;
						byte[] lByteTabData = new byte[lByteTabCommandData.Length + 1];
						lByteTabData[0] = (byte)i;
						Buffer.BlockCopy(lByteTabCommandData, 0, lByteTabData, 1, lByteTabCommandData.Length);
						lNxFrameCommand.Data = lByteTabData;

						// Send command only to UWM4G or UW-M4R with index 0 ... 7
						lFrameAnswer = null;
						// This applies the UW-M4R rule inside the full write. Indices above 7 are
						// skipped without error, and the index byte sent is still the array
						// position.
						if ((lBoolIsUWM4R == false) || (i <= 7))
						{

							this.FrameSend(lNxFrameCommand, out lFrameAnswer);
							if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
							{
								throw new Exception("Unable to update port settings.");
							}
						}
					}

					lIntActualProgress += 1;




					// Write Users Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.USERS_CONFIG_WRITE;


					// Commands definition
					for (int i = 0; i < mUWM4GConfigAll.User.Length; i++)
					{
						this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


						lNxFrameCommand = new FrameNX();
						lNxFrameCommand.Address = mByteDeviceAddress;
						lNxFrameCommand.IsAnswer = false;
						lNxFrameCommand.Command = (byte)CommandsCodes.CardMemoryWrite;

						// Command
						byte[] lByteTabCommandData = mUWM4GConfigAll.User[i].Bytes;
						byte[] lByteTabData = new byte[lByteTabCommandData.Length + 2];
						lByteTabData[0] = (byte)((i) & 0xFF);
						lByteTabData[1] = (byte)((i >> 8) & 0xFF);
						Buffer.BlockCopy(lByteTabCommandData, 0, lByteTabData, 2, lByteTabCommandData.Length);
						lNxFrameCommand.Data = lByteTabData;

						lFrameAnswer = null;
						this.FrameSend(lNxFrameCommand, out lFrameAnswer);
						if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
						{
							throw new Exception("Unable to update card memory settings.");
						}

						// Progress report
						lIntActualProgress += 1;
					}



					// Write Interface Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.INTERFACE_CONFIG_WRITE;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.SetInterfaceConfig;
					lNxFrameCommand.Data = mUWM4GConfigAll.Interface.Bytes;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer == null) || (((FrameNX)lFrameAnswer).Status != 0xFF))
					{
						throw new Exception("Unable to update interface configuration.");
					}

					lIntActualProgress += 1;

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Both progress report and state of connection must be in finally section in critical section
				Thread.BeginCriticalRegion();


				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}


				// End of critical section
				Thread.EndCriticalRegion();
			}
		}

		// Config All Reading Method
		public override void ConfigAllRead()
		{
			int lIntProgressState = 0;
			int lIntActualProgress = 0;
			// The progress total is the same as for the full write: firmware check, interface,
			// autoreader, access control module, event triggers, ports, then one step per user
			// entry. With 1000 users this gives 1006.
			int lIntFullCount = 1006;


			// Init
			mBoolOperationSucceed = false;
			mStrMessage = "";
			bool lBoolBeforeConnectedState = false;
			FrameNX lNxFrameCommand;
			Frame lFrameAnswer = null;

			bool lBoolIsUWM4R = false;


			try
			{
				// Connect

				// Check if already connected
				lBoolBeforeConnectedState = this.IsConnected;

				// If not already connected, try to connect
				if (lBoolBeforeConnectedState || this.Connect())
				{
					// Post message
					lIntProgressState = (int)OperationsTypes.CONN_CHECK;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Check FW compatibility

					// Used variables
					string lStrDeviceFirmware;
					string lStrDeviceFirmwareCompatibility;

					// Firmware check
					CompatibilityRanks lCompatibilityRank = FirmwareVersionCompatibleCheck(out lStrDeviceFirmware, out lStrDeviceFirmwareCompatibility);

					// Checking device identification
					if (lStrDeviceFirmware == null)
					{
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}

					// Firmware compatibility
					if (lCompatibilityRank == CompatibilityRanks.UNCOMPATIBLE)
					{
						// Firmware versions are incompatible
						throw new Exception(lStrDeviceFirmwareCompatibility);
					}
					else
					{
						mStrMessage += lStrDeviceFirmwareCompatibility;
					}

					lIntActualProgress += 1;

					// FW fix for UWM4R
					if (lStrDeviceFirmware.ToUpper().StartsWith("UW-M4R"))
					{
						lBoolIsUWM4R = true;
					}




					// Read Interface Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.INTERFACE_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.GetInterfaceConfig;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
					{
						mUWM4GConfigAll.Interface.Bytes = ((FrameNX)lFrameAnswer).Data;
					}
					else
					{
						throw new Exception("Unable to read interface configuration.");
					}

					lIntActualProgress += 1;



					// Read Autoreader Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.AUTOREADER_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.GetAutoReaderConfig;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
					{
						mUWM4GConfigAll.Autoreader.Bytes = ((FrameNX)lFrameAnswer).Data;
					}
					else
					{
						throw new Exception("Unable to read autoreader settings.");
					}

					lIntActualProgress += 1;




					// Read ACM Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.ACM_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.AccesControllConfigRead;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
					{
						mUWM4GConfigAll.AccessControlModule.Bytes = ((FrameNX)lFrameAnswer).Data;
					}
					else
					{
						throw new Exception("Unable to read access control module settings.");
					}

					lIntActualProgress += 1;



					// Read Events Triggers Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.EVENTS_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Command definition
					lNxFrameCommand = new FrameNX();
					lNxFrameCommand.Address = mByteDeviceAddress;
					lNxFrameCommand.IsAnswer = false;
					lNxFrameCommand.Command = (byte)CommandsCodes.GetEventTrig;

					// Send command
					lFrameAnswer = null;
					this.FrameSend(lNxFrameCommand, out lFrameAnswer);
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 5))
					{
						mUWM4GConfigAll.EventsTrigger.Bytes = ((FrameNX)lFrameAnswer).Data;
					}
					else
					{
						throw new Exception("Unable to read events trigger configuration.");
					}

					lIntActualProgress += 1;




					// Read Ports Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.PORT_CONFIG_READ;
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


					// Commands definition
					for (int i = 0; i < mUWM4GConfigAll.Port.Length; i++)
					{
						lNxFrameCommand = new FrameNX();
						lNxFrameCommand.Address = mByteDeviceAddress;
						lNxFrameCommand.IsAnswer = false;
						lNxFrameCommand.Command = (byte)CommandsCodes.GetIOConfig;

						// Command
						lNxFrameCommand.Data = new byte[]
					{
						(byte)i,
					};

						lFrameAnswer = null;
						// This applies the UW-M4R rule inside the full read. Indices above 7 are
						// not requested, and their Port entries keep their previous bytes.
						if ((lBoolIsUWM4R == false) || (i <= 7))
						{
							this.FrameSend(lNxFrameCommand, out lFrameAnswer);
							if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
							{
								mUWM4GConfigAll.Port[i].Bytes = ((FrameNX)lFrameAnswer).Data;
							}
							else
							{
								throw new Exception("Unable to read port settings.");
							}
						}
					}

					lIntActualProgress += 1;




					// Read Users Configuration

					// Post message
					lIntProgressState = (int)OperationsTypes.USERS_CONFIG_READ;



					// Commands definition
					for (int i = 0; i < mUWM4GConfigAll.User.Length; i++)
					{
						this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.PROGRESS, lIntActualProgress * 100 / lIntFullCount);


						lNxFrameCommand = new FrameNX();
						lNxFrameCommand.Address = mByteDeviceAddress;
						lNxFrameCommand.IsAnswer = false;
						lNxFrameCommand.Command = (byte)CommandsCodes.CardMemoryRead;

						// Command
						lNxFrameCommand.Data = new byte[]
						{
							(byte)((i) & 0xFF),
							(byte)((i >> 8) & 0xFF),
						};

						lFrameAnswer = null;
						this.FrameSend(lNxFrameCommand, out lFrameAnswer);
						if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0xFF) && (((FrameNX)lFrameAnswer).DataLength > 1))
						{
							mUWM4GConfigAll.User[i].Bytes = ((FrameNX)lFrameAnswer).Data;
						}
						else
						{
							throw new Exception("Unable to read card memory settings.");
						}

						// Progress report
						lIntActualProgress += 1;
					}

					// Break try-loop with success
					mBoolOperationSucceed = true;
				}
				else
				{
					throw new Exception("Unable to open connection with a device.");
				}
			}
			catch (Exception tException)
			{
				if ((tException is OperationCanceledException) || (tException is System.Threading.ThreadAbortException))
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.ABORTED, lIntActualProgress * 100 / lIntFullCount);
				}
				else
				{
					this.OnProgressStatusChanged(lIntProgressState, OperationsStatus.FAILED, lIntActualProgress * 100 / lIntFullCount);


					// Adjust App. View message
					if (String.IsNullOrEmpty(mStrMessage))
					{
						mStrMessage = tException.Message;
					}
					else
					{
						mStrMessage += " " + tException.Message;
					}

					// Addiotinal message for common error code (not logged)
					if ((lFrameAnswer != null) && (((FrameNX)lFrameAnswer).Status == 0x09))
					{
						mStrMessage += " User need to be logged in.";
					}
					throw;
				}
			}
			finally
			{
				// Send last progress report after every computation!
				this.OnProgressStatusChanged(0, ((mBoolOperationSucceed) ? OperationsStatus.SUCCEED : OperationsStatus.FAILED), 100);

				// Communication finalization
				if (lBoolBeforeConnectedState == false)
				{
					// Close connection
					this.Disconnect();
				}
			}
		}
	}
}
