using System;
using ObrivioUtilities;

namespace TormeRa.Devices.NX
{
	/// <summary>
	/// Konfigurace jedne IO svorky
	/// </summary>
	public class UWU4ConfigPort : ICloneable
	{
        //prirazeni I/O svorkam
        /// <summary>
        /// piny
        /// </summary>
        public enum Ports
        {
            /// <summary>
            /// autoreader - button front
            /// </summary>
            BUTTON_FRONT = 0,
            /// <summary>
            /// master read/transparentriver  - wiegand data 0
            /// </summary>
            IO_1 = 1,
            /// <summary>
            /// autoreader - led green
            /// </summary>
            LED_GREEN = 2,
            /// <summary>
            /// autoreader - led red
            /// </summary>
            LED_RED = 3,
            /// <summary>
            /// autoreader - buzzer
            /// </summary>
            BUZZER = 4,
            /// <summary>
            /// autoreader - relay
            /// </summary>
            RELAY = 5,
            /// <summary>
            /// autoreader - led blue
            /// </summary>
            LED_BLUE = 6,
            /// <summary>
            /// autoreader - button tamper
            /// </summary>
            BUTTON_TAMPER = 7,
            /// <summary>
            /// master read/transparentriver - wiegand data 1
            /// </summary>
            IO_2 = 8,
            /// <summary>
            /// master read/transparentriver - tamper input
            /// </summary>
            IO_3 = 9,
            /// <summary>
            /// master read - door opened input, alarm mode enterance input
            /// </summary>
            IO_4 = 10,
            /// <summary>
            /// master read - active output made together with LED Yellow 
            /// </summary>
            IO_5 = 11,
            /// <summary>
            /// master read - door lock relay, alarm, arm, disarm
            /// </summary>
            IO_6 = 12
        }
		
        //smery vstupu/vystupu
        /// <summary>
        /// smery
        /// </summary>
        public enum DirectionsAllowed
        {
            /// <summary>
            /// fixne vystup
            /// </summary>
            OUTPUT = 0,
            /// <summary>
            /// fixne vstup
            /// </summary>
            INPUT = 1,
            /// <summary>
            /// vstup/vystup
            /// </summary>
            IO = 2
        }

        /// <summary>
        /// smery vystupu/vstupu
        /// </summary>
        public enum Directions
        {
            /// <summary>
            /// smer - vystup
            /// </summary>
            OUTPUT = 0x00,
            /// <summary>
            /// smer - vstup
            /// </summary>
            INPUT = 0x01
        }
            
        //polarity vystupu
        /// <summary>
        /// smery pro vystupy
        /// </summary>
        public enum OutputsPolaritiesTypes
        {
            /// <summary>
            /// INVERTED
            /// </summary>
            INVERTED = 0x00,
            /// <summary>
            /// DIRECT
            /// </summary>
            DIRECT = 0x01
        }

        /// <summary>
        /// mask polarity vystupu
        /// </summary>
        public const byte OUTPUTS_POLARITIES_TYPES_MASK = 0x01;

        /// <summary>
        /// triggery pro vystupy
        /// </summary>
        public enum OutputsTriggersTypes
        {
            /// <summary>
            /// podle stavu
            /// </summary>
            ON_STATE = 0x00,
            /// <summary>
            /// podle hrany
            /// </summary>
            ON_EDGE = 0x02,
        }

        /// <summary>
        /// mask triggeru na vystupu
        /// </summary>
        public const byte OUTPUTS_TRIGGERS_TYPES_MASK = 0x02;
        
        /// <summary>
        /// typy vystupniho signalu
        /// </summary>
        public enum OutputsSignalTypes
        {
            //1100 = TOGGLE
            /// <summary>
            /// TOGGLE
            /// </summary>
            TOGGLE = 0x0C,
            //0100 = DIRECT
            /// <summary>
            /// DIRECT
            /// </summary>
            DIRECT = 0x04,
            //0000 = WAVE
            /// <summary>
            /// WAVE
            /// </summary>
            WAVE = 0x00
        }

        /// <summary>
        /// mask typu na vystupu
        /// </summary>
        public const byte OUTPUTS_SIGNAL_TYPES_MASK = 0x0C;

        //typy vystupu
        /// <summary>
        /// typy vystupu
        /// </summary>
        public enum OutputsTypes
        {
            //output values
            /// <summary>
            /// Output - permanent 0
            /// </summary>
            PERMANENT_0 = 0x00,
            /// <summary>
            /// Output - permanent 1
            /// </summary>
            PERMANENT_1 = 0x01,
            /// <summary>
            /// Output - serial commands (auto in low impedance state)
            /// </summary>
            SERIAL_AUTO_LOW = 0x02,
            /// <summary>
            /// Output - serial commands
            /// </summary>
            SERIAL = 0x03,
            /// <summary>
            /// Output - open door lock
            /// </summary>
            OPEN_DOOR_LOCK = 0x04,
            /// <summary>
            /// Output - any card
            /// </summary>
            ANY_CARD = 0x05,
            /// <summary>
            /// Output - blockade indicator
            /// </summary>
            BLOCKADE_INDICATOR = 0x06,
            /// <summary>
            /// Output - open door alarm
            /// </summary>
            OPEN_DOOR_ALARM = 0x07,
            /// <summary>
            /// Output - device control
            /// </summary>
            DEVICE_CONTROL = 0x08,
            /// <summary>
            /// Output - human attack alarm
            /// </summary>
            HUMAN_ATTACK_ALARM = 0x09,
            /// <summary>
            /// Output - alarm system alarm
            /// </summary>
            ALARM_SYSTEM_ALARM = 0x0A,
            /// <summary>
            /// Output - arm indicator
            /// </summary>
            ARM_INDICATOR = 0x0B,
            /// <summary>
            /// Output - door attack alarm
            /// </summary>
            DOOR_ATTACK_ALARM = 0x0C
        }

        /// <summary>
		/// typy vstupu
		/// </summary>
        public enum InputsTypes
        {
            //input values
            /// <summary>
            /// Input - permanent 0
            /// </summary>
            PERMANENT_0 = 0x00,
            /// <summary>
            /// Input - permanent 1
            /// </summary>
            PERMANENT_1 = 0x01,
            /// <summary>
            /// Input - open door sensor
            /// </summary>
            OPEN_DOOR_SENSOR = 0x02,
            /// <summary>
            /// Input - open door alarm button
            /// </summary>
            OPEN_DOOR_BUTTON = 0x03,
            /// <summary>
            /// Input - counter read and clear
            /// </summary>
            COUNT_READ_CLEAR = 0x04,
            /// <summary>
            /// Input - human attack alarm button
            /// </summary>
            HUMAN_ATTACK_BUTTON = 0x05,
            /// <summary>
            /// Input - reset of alarm
            /// </summary>
            RESET_OF_ALARM = 0x06,
            /// <summary>
            /// Input - device control
            /// </summary>
            DEVICE_CONTROL = 0x07,
            /// <summary>
            /// Input - access blockade
            /// </summary>
            ACCESS_BLOCKADE = 0x08,
            /// <summary>
            /// Input - arm of alarm system
            /// </summary>
            ARM_OF_ALARM_SYSTEM = 0x09,
            /// <summary>
            /// Input - disarm of alarm system
            /// </summary>
            DISARM_OF_ALARM_SYSTEM = 0x0a,
            /// <summary>
            /// Input - delay sensor
            /// </summary>
            DELAY_SENSOR = 0x0b,
            /// <summary>
            /// Input - immediate sensor
            /// </summary>
            IMMEDIATE_SENSOR = 0x0c
        }

        /// <summary>
        /// triggery vstupu
        /// </summary>
        public enum InputsTriggersTypes
        {
            /// <summary>
            /// LEVEL high
            /// </summary>
            LEVEL_HIGH = 0x00,
            /// <summary>
            /// LEVEL low
            /// </summary>
            LEVEL_LOW = 0x01,
            //detekce hrany rising
            /// <summary>
            /// EDGE rising
            /// </summary>
            EDGE_RISING = 0x02,
            //detekce hrany falling
            /// <summary>
            /// EDGE falling
            /// </summary>
            EDGE_FALLING = 0x03
        }
        
		private DirectionsAllowed mDirectionAllowed;
		
        //smer
		private Directions mDirection;
        
        private OutputsPolaritiesTypes mOutputPolarityType = OutputsPolaritiesTypes.DIRECT;         //direct
        private OutputsTriggersTypes mOutputTriggerType;         //na stavu
        private OutputsSignalTypes mOutputSignalType = OutputsSignalTypes.DIRECT;           //direct
        //typ
        private OutputsTypes mOutputType;
        private byte mByteOutputWaveHoldUp;		///high trvani holdup
        private byte mByteOutputWaveLow;          ///low trvani holdup
        private byte mByteOutputWaveHigh;        ///high trvani holdup
        
        ///typ vstupu
        private InputsTypes mInputType;
        ///trigger
        private InputsTriggersTypes mInputTriggerType;
        ///zpozdeni detekce
        private byte mByteInputDelay;

        /// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="tDirectionAllowed">smery I/O</param>
		public UWU4ConfigPort(UWU4ConfigPort.DirectionsAllowed tDirectionAllowed)
        {
			mDirectionAllowed = tDirectionAllowed;
			// The starting direction follows what the port allows. IO and INPUT ports start as
			// inputs, and fixed OUTPUT ports start as outputs.
			if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.INPUT)
                mDirection = UWU4ConfigPort.Directions.INPUT;
			else
				mDirection = UWU4ConfigPort.Directions.OUTPUT;
		}
		
		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="tUWU4ConfigPort">copy</param>
		public UWU4ConfigPort(UWU4ConfigPort tUWU4ConfigPort)
        {
			// This copies the allowed directions too, so the copy enforces the same direction
			// rules as the source.
			mDirectionAllowed = tUWU4ConfigPort.mDirectionAllowed;
			mDirection = tUWU4ConfigPort.mDirection;
			mOutputType = tUWU4ConfigPort.mOutputType;
			mOutputPolarityType = tUWU4ConfigPort.mOutputPolarityType;
			mOutputTriggerType = tUWU4ConfigPort.mOutputTriggerType;
			mOutputSignalType = tUWU4ConfigPort.mOutputSignalType;
			mByteOutputWaveHoldUp = tUWU4ConfigPort.mByteOutputWaveHoldUp;
			mByteOutputWaveLow = tUWU4ConfigPort.mByteOutputWaveLow;
			mByteOutputWaveHigh = tUWU4ConfigPort.mByteOutputWaveHigh;
			mInputType = tUWU4ConfigPort.mInputType;
			mInputTriggerType = tUWU4ConfigPort.mInputTriggerType;
			mByteInputDelay = tUWU4ConfigPort.mByteInputDelay;
		}

		/// <summary>
		/// smery
		/// </summary>
		public DirectionsAllowed PortDirectionsAllowed
        {
            get
            {
                return mDirectionAllowed;
            }
        }

        /// <summary>
		/// smer
		/// </summary>
		public Directions PortDirection
        {
			set
			{
				// A direction the port does not allow is ignored without any error. For example,
				// asking an INPUT-only port to become OUTPUT keeps it an input.
				if (value == Directions.INPUT)
				{
					if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.INPUT)
					{
						mDirection = value;
					}
				}
				else if (value == Directions.OUTPUT)
				{
					if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.OUTPUT)
					{
						mDirection = value;
					}
				}
			}
			get
            {
                return mDirection;
            }
		}

		/// <summary>
		/// typ vystupu
		/// </summary>
		public OutputsTypes OutputType
        {
			set
			{
				mOutputType = value;
			}
			get
            {
                return mOutputType;
            }
		}
		
		/// <summary>
		/// polarita vystupu
		/// </summary>
		public OutputsPolaritiesTypes OutputPolarityType
        {
            set { mOutputPolarityType = value; }
            get { return mOutputPolarityType; }
        }

        /// <summary>
		/// trigger vystupu
		/// </summary>
		public OutputsTriggersTypes OutputTriggerType
        {
            set { mOutputTriggerType = value; }
            get { return mOutputTriggerType; }
        }

        /// <summary>
		/// typ vystupu
		/// </summary>
		public OutputsSignalTypes OutputSignalType
        {
            set { mOutputSignalType = value; }
            get { return mOutputSignalType; }
        }

		/// <summary>
		/// doba trvani 1 stavu 0.1 s
		/// </summary>
		public byte OutputWaveHoldUp
        {
            set { mByteOutputWaveHoldUp = value; }
            get { return mByteOutputWaveHoldUp; }
        }

        /// <summary>
		/// doba trvani 0 stavu 0.1 s
		/// </summary>
		public byte OutputWaveLow
        {
            set { mByteOutputWaveLow = value; }
            get { return mByteOutputWaveLow; }
        }

        /// <summary>
		/// doba trvani 1 stavu 0.1 s
		/// </summary>
		public byte OutputWaveHigh
        {
            set { mByteOutputWaveHigh = value; }
            get { return mByteOutputWaveHigh; }
        }

        /// <summary>
		/// typ vstupu
		/// </summary>
		public InputsTypes InputType
        {
            set { mInputType = value; }
            get { return mInputType; }
        }

        /// <summary>
		/// trigger vstupu
		/// </summary>
		public InputsTriggersTypes InputTriggerType
        {
            set { mInputTriggerType = value; }
            get { return mInputTriggerType; }
        }

        /// <summary>
		/// zpozdeni na vstupu 0.1 s
		/// </summary>
		public byte InputDelay
        {
            set { mByteInputDelay = value; }
            get { return mByteInputDelay; }
        }

		/// <summary>
		/// hodnota parametru v byte[]
		/// </summary>
		public byte[] Bytes
		{
			set
			{
				if (value != null)
				{
					// All 6 bytes are required even for an input, which uses only bytes 0..3.
					if (value.Length >= 6)
					{
						// Byte 0 picks which layout the rest of the array uses. Any value other
						// than OUTPUT or INPUT leaves everything unchanged.
						Directions tDirection = (Directions)value[0];
						if (tDirection == Directions.OUTPUT)
						{
							// An array whose direction the port does not allow is dropped as a
							// whole, so no field changes.
							if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.OUTPUT)
							{
                                mDirection = tDirection;
                                // Byte 1 of an output packs three fields: bit 0 is polarity, bit 1
                                // is trigger, and bits 2..3 are signal type. For example, 0x0D
                                // reads as DIRECT polarity, ON_STATE trigger, TOGGLE signal.
                                mOutputPolarityType = ((OutputsPolaritiesTypes)(value[1] & OUTPUTS_POLARITIES_TYPES_MASK));
                                mOutputTriggerType = ((OutputsTriggersTypes)(value[1] & OUTPUTS_TRIGGERS_TYPES_MASK));
                                mOutputSignalType = ((OutputsSignalTypes)(value[1] & OUTPUTS_SIGNAL_TYPES_MASK));
                                mOutputType = (OutputsTypes)value[2];
								// The three wave times follow in bytes 3..5. The property comments
								// give their unit as 0.1 s.
								mByteOutputWaveHoldUp = value[3];
								mByteOutputWaveLow = value[4];
								mByteOutputWaveHigh = value[5];
							}
						}
						else if (tDirection == Directions.INPUT)
						{
							if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.INPUT)
							{
								// Only the input fields are replaced. The stored output settings
								// stay as they were, and they can still affect Equals.
								mDirection = tDirection;
								// For inputs, byte 1 is the whole trigger code (0..3) and is not
								// split by bit masks.
								mInputTriggerType = (InputsTriggersTypes)(value[1]);
								mInputType = (InputsTypes)value[2];
								mByteInputDelay = value[3];
							}
						}
					}
				}
			}
			get
            {
                // The array is always 6 bytes. Only the fields of the current direction are
                // written, so settings for the other direction are not sent.
                byte[] tB = new byte[6];
				
				tB[0] = (byte)mDirection;
				if (mDirection == Directions.OUTPUT)
				{
					// This combines the three output fields back into one byte, mirroring the
					// masks used when reading. For example, DIRECT, ON_EDGE and WAVE give 0x03.
					tB[1] = (byte)((int)mOutputPolarityType | (int)mOutputTriggerType | (int)mOutputSignalType);
					tB[2] = (byte)mOutputType;
                    tB[3] = mByteOutputWaveHoldUp;
                    tB[4] = mByteOutputWaveLow;
                    tB[5] = mByteOutputWaveHigh;
				}
				else if (mDirection == Directions.INPUT)
				{
					tB[1] = (byte)(mInputTriggerType);
					tB[2] = (byte)mInputType;
                    tB[3] = mByteInputDelay;
                    // Bytes 4..5 are unused for inputs and are sent as zero.
                    tB[4] = 0;
                    tB[5] = 0;
				}
				
				return tB;
            }
        }

		/// <summary>
		/// metoda ICloneable
		/// </summary>
		/// <returns>kopie objektu</returns>
		public object Clone()
        {
			return new UWU4ConfigPort(this);
        }    

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <returns>je stejny</returns>
		public bool Equals(UWU4ConfigPort x)
		{
			if (x == null)
				return false;

			// All stored fields are compared, including those of the inactive direction. Two ports
			// that would send identical bytes can therefore still be unequal.
			if (x.mDirectionAllowed != mDirectionAllowed ||
				x.mDirection != mDirection ||
				x.mOutputType != mOutputType ||
				x.mOutputPolarityType != mOutputPolarityType ||
				x.mOutputTriggerType != mOutputTriggerType ||
				x.mOutputSignalType != mOutputSignalType ||
				x.mByteOutputWaveHoldUp != mByteOutputWaveHoldUp ||
				x.mByteOutputWaveLow != mByteOutputWaveLow ||
				x.mByteOutputWaveHigh != mByteOutputWaveHigh ||
				x.mInputTriggerType != mInputTriggerType ||
				x.mInputType != mInputType ||
				x.mByteInputDelay != mByteInputDelay)
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// equals
		/// </summary>
		/// <param name="obj">objekt</param>
		/// <returns>je stejny</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
                return false;

			UWU4ConfigPort tUWU4ConfigPort = obj as UWU4ConfigPort;
          
			if (tUWU4ConfigPort == null)
				return false;
			else
				return Equals(tUWU4ConfigPort);
		}

		/// <summary>
		/// getHashCode
		/// </summary>
		/// <returns>hashcode</returns>
		public override int GetHashCode()
		{
			// The hash code comes from the same fields that Equals compares.
			unchecked
			{
				int tHash = 17;
				tHash = tHash * 31 + (int)mDirectionAllowed;
				tHash = tHash * 31 + (int)mDirection;
				tHash = tHash * 31 + (int)mOutputType;
				tHash = tHash * 31 + (int)mOutputPolarityType;
				tHash = tHash * 31 + (int)mOutputTriggerType;
				tHash = tHash * 31 + (int)mOutputSignalType;
				tHash = tHash * 31 + mByteOutputWaveHoldUp;
				tHash = tHash * 31 + mByteOutputWaveLow;
				tHash = tHash * 31 + mByteOutputWaveHigh;
				tHash = tHash * 31 + (int)mInputTriggerType;
				tHash = tHash * 31 + (int)mInputType;
				tHash = tHash * 31 + mByteInputDelay;
				return tHash;
			}
		}

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <param name="y">objekt</param>
		/// <returns>rovnost</returns>
		public static bool operator ==(UWU4ConfigPort x, UWU4ConfigPort y)
		{
			// Two nulls compare equal here. One null compares unequal.
			if (Object.ReferenceEquals(x, y))
				return true;

			//null
			if ((object)x == null || (object)y == null)
				return false;

			return x.Equals(y);
		}

		/// <summary>
		/// equals
		/// </summary>
		/// <param name="x">objekt</param>
		/// <param name="y">objekt</param>
		/// <returns>rozdilnost</returns>
		public static bool operator !=(UWU4ConfigPort x, UWU4ConfigPort y)
		{
			return !(x == y);
		}
	}
}
