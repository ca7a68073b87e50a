using System;
using ObrivioUtilities;

namespace TormeRa.Devices.CAN
{
    /// <summary>
    /// Port configuration domain class.
    /// </summary>
    public class UWDNGConfigPort : ICloneable
    {
        #region Enumerators

        /// <summary>
        /// Port directions available.
        /// </summary>
        public enum PortsDirectionsAllowed : int
        {
            OUTPUT = 0,
            INPUT = 1,
            IO = 2
        }

        /// <summary>
        /// UWD-NG in port direction.
        /// </summary>
        public enum PortsDirections : int
        {
            [StringValue("Output")]
            OUTPUT = 0,
            [StringValue("Input")]
            INPUT = 1
        }

        /// <summary>
        /// Input port trigger, polarity types.
        /// </summary>
        public enum TriggersTypes : int
        {
            [StringValue("On edge")]
            EDGE = 0,
            [StringValue("On level")]
            STATE = 1
        }


        /// <summary>
        /// Input port polarity types.
        /// </summary>
        public enum PolaritiesTypes : int
        {
            [StringValue("Normal")]
            NORMALY_CLOSED = 0,
            [StringValue("Inverted")]
            NORMALY_OPEN = 1
        }

        /// <summary>
        /// Port input types.
        /// </summary>
        public enum InputsTypes : int
        {
            [StringValue("Permanently off")]
            PERMANENTLY_OFF = 0,
            [StringValue("Open door sensor")]
            OPEN_DOOR_SENSOR = 1,
            [StringValue("Open door button")]
            OPEN_DOOR_BUTTON = 2,
            [StringValue("Service request")]
            SERVICE_REQUEST = 3,
            [StringValue("Remote input")]
            REMOTE = 4,
            [StringValue("Pass thru sensor")]
            PASS_THRU = 5,
            [StringValue("Tamper")]
            TAMPER = 6,
            [StringValue("Conditional access control reader")]
            CONDITIONAL_READ = 7,
            [StringValue("Deactivate access control")]
            ACCESS_CONTROL_DEACTIVATE = 8,
            [StringValue("Activated emergency exit")]
            EMERGENCY_EXIT_ACTIVATED = 9
        }

        /// <summary>
        /// Port output mode types.
        /// </summary>
        public enum OutputsModeTypes : int
        {
            [StringValue("Wave")]
            WAVE = 0,
            [StringValue("Direct")]
            DIRECT = 1
        }

        /// <summary>
        /// Port output types.
        /// </summary>
        public enum OutputsTypes : int
        {
            [StringValue("Permanently off")]
            PERMANENTLY_OFF = 0,
            [StringValue("Open door lock")]
            OPEN_DOOR_LOCK = 1,
            [StringValue("Remote output")]
            REMOTE = 2
        }

        #endregion

        #region Fields

        /// <summary>
        /// Directions allowed.
        /// </summary>
        PortsDirectionsAllowed mPortDirectionsAllowed;

        /// <summary>
        /// Input or output port.
        /// </summary>
        private PortsDirections mPortDirection;

        /// <summary>
        /// Port output type.
        /// </summary>
        private OutputsTypes mOutputType;

        /// <summary>
        /// Wave hold up.
        /// </summary>
        private Byte mByteOutputWaveHoldUp;

        /// <summary>
        /// Wave high.
        /// </summary>
        private Byte mByteOutputWaveHigh;

        /// <summary>
        /// Wave low.
        /// </summary>
        private Byte mByteOutputWaveLow;

        /// <summary>
        /// Port input type.
        /// </summary>
        private InputsTypes mInputType;

        /// <summary>
        /// Time delay.
        /// </summary>
        private Byte mByteInputTimeDelay;

        /// <summary>
        /// Port trigger type.
        /// </summary>
        private TriggersTypes mTriggerType = TriggersTypes.STATE;

        /// <summary>
        /// Port polarity.
        /// </summary>
        private PolaritiesTypes mPolarityType = PolaritiesTypes.NORMALY_OPEN;

        /// <summary>
        /// Output mode - default is direct.
        /// </summary>
        private OutputsModeTypes mOutputModeType = OutputsModeTypes.DIRECT;
        #endregion

        #region Construction

        /// <summary>
        /// Port configuration constructor.
        /// </summary>
        /// <param name="tPortDirectionsAllowed">Allowed directions flags.</param>
        public UWDNGConfigPort(PortsDirectionsAllowed tPortDirectionsAllowed)
        {
            this.mPortDirectionsAllowed = tPortDirectionsAllowed;
            // The start direction is INPUT whenever input is allowed. OUTPUT is the start
            // direction only for output-only ports.
            if ((this.mPortDirectionsAllowed == PortsDirectionsAllowed.IO) ||
                (this.mPortDirectionsAllowed == PortsDirectionsAllowed.INPUT))
            {
                this.mPortDirection = PortsDirections.INPUT;
            }
            else
            {
                this.mPortDirection = PortsDirections.OUTPUT;
            }
        }

        /// <summary>
        /// Port configuration copy constructor.
        /// </summary>
        /// <param name="tUWDNGConfigPort">Instance to copy.</param>
        public UWDNGConfigPort(UWDNGConfigPort tUWDNGConfigPort)
        {
            this.mPortDirectionsAllowed = tUWDNGConfigPort.mPortDirectionsAllowed;
            this.mPortDirection = tUWDNGConfigPort.mPortDirection;
            this.mTriggerType = tUWDNGConfigPort.mTriggerType;
            this.mPolarityType = tUWDNGConfigPort.mPolarityType;
            this.mOutputType = tUWDNGConfigPort.mOutputType;
            this.mOutputModeType = tUWDNGConfigPort.mOutputModeType;
            this.mByteOutputWaveHoldUp = tUWDNGConfigPort.mByteOutputWaveHoldUp;
            this.mByteOutputWaveHigh = tUWDNGConfigPort.mByteOutputWaveHigh;
            this.mByteOutputWaveLow = tUWDNGConfigPort.mByteOutputWaveLow;
            this.mInputType = tUWDNGConfigPort.mInputType;
            this.mByteInputTimeDelay = tUWDNGConfigPort.mByteInputTimeDelay;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets read only allowed directions.
        /// </summary>
        public PortsDirectionsAllowed PortDirectionsAllowed
        {
            get
            {
                return (this.mPortDirectionsAllowed);
            }
        }

        /// <summary>
        /// Gets or sets port direction.
        /// </summary>
        public PortsDirections PortDirection
        {
            get
            {
                return (this.mPortDirection);
            }
            set
            {
                // A direction the port does not allow is ignored without any error, so the
                // previous direction stays.
                if (value == PortsDirections.INPUT)
                {
                    if ((this.mPortDirectionsAllowed == PortsDirectionsAllowed.IO) ||
                        (this.mPortDirectionsAllowed == PortsDirectionsAllowed.INPUT))
                    {
                        this.mPortDirection = value;
                    }
                }
                else if (value == PortsDirections.OUTPUT)
                {
                    if ((this.mPortDirectionsAllowed == PortsDirectionsAllowed.IO) ||
                        (this.mPortDirectionsAllowed == PortsDirectionsAllowed.OUTPUT))
                    {
                        this.mPortDirection = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets port trigger type.
        /// </summary>
        public TriggersTypes TriggerType
        {
            get
            {
                return (this.mTriggerType);
            }
            set
            {
                this.mTriggerType = value;
            }
        }

        /// <summary>
        /// Gets or sets port polarity.
        /// </summary>
        public PolaritiesTypes PolarityType
        {
            get
            {
                return (this.mPolarityType);
            }
            set
            {
                this.mPolarityType = value;
            }
        }

        /// <summary>
        /// Gets or sets port output type.
        /// </summary>
        public OutputsTypes OutputType
        {
            get
            {
                return (this.mOutputType);
            }
            set
            {
                this.mOutputType = value;
            }
        }

        /// <summary>
        /// Gets or sets port output mode type.
        /// </summary>
        public OutputsModeTypes OutputModeType
        {
            get
            {
                return (this.mOutputModeType);
            }
            set
            {
                this.mOutputModeType = value;
            }
        }
        
        /// <summary>
        /// Gets or sets port output wave hold up.
        /// </summary>
        public Byte OutputWaveHoldUp
        {
            get
            {
                return (this.mByteOutputWaveHoldUp);
            }
            set
            {
                this.mByteOutputWaveHoldUp = value;
            }
        }

        /// <summary>
        /// Gets or sets port output wave high.
        /// </summary>
        public Byte OutputWaveHigh
        {
            get
            {
                return (this.mByteOutputWaveHigh);
            }
            set
            {
                this.mByteOutputWaveHigh = value;
            }
        }

        /// <summary>
        /// Gets or sets port output wave low.
        /// </summary>
        public Byte OutputWaveLow
        {
            get
            {
                return (this.mByteOutputWaveLow);
            }
            set
            {
                this.mByteOutputWaveLow = value;
            }
        }

        /// <summary>
        /// Gets or sets port input type.
        /// </summary>
        public InputsTypes InputType
        {
            get
            {
                return (this.mInputType);
            }
            set
            {
                this.mInputType = value;
            }
        }

        /// <summary>
        /// Gets or sets port input time delay.
        /// </summary>
        public Byte InputTimeDelay
        {
            get
            {
                return (this.mByteInputTimeDelay);
            }
            set
            {
                this.mByteInputTimeDelay = value;
            }
        }

        /// <summary>
        /// Gets or sets array of Bytes of port configuration.
        /// </summary>
        public Byte[] Bytes
        {
            get
            {
                // The 8-byte block has the direction in byte 0. Byte 1 holds polarity in bit 0,
                // trigger in bit 1 and, for outputs, mode in bit 2. Bytes 2 to 5 depend on the
                // direction and bytes 6 and 7 are always zero.
                Byte[] bytes = new Byte[8];
                bytes[0] = (Byte)this.mPortDirection;
                if (this.mPortDirection == PortsDirections.INPUT)
                {
                    bytes[1] = (Byte)this.mPolarityType;
                    bytes[1] |= (Byte)((int)(this.mTriggerType) << 1);
                    bytes[2] = (Byte)this.mInputType;
                    bytes[3] = this.mByteInputTimeDelay;
                    bytes[4] = 0;
                    bytes[5] = 0;
                }
                else
                {
                    bytes[1] = (Byte)this.mPolarityType;
                    bytes[1] |= (Byte)((int)(this.mTriggerType) << 1);
                    // Outputs also encode the mode. For example, inverted polarity, level trigger
                    // and DIRECT mode give 0x07.
                    bytes[1] |= (Byte)((int)(this.mOutputModeType) << 2);
                    bytes[2] = (Byte)this.mOutputType;
                    bytes[3] = this.mByteOutputWaveHoldUp;
                    // On the wire the low time comes before the high time, which is the reverse of
                    // the property order.
                    bytes[4] = this.mByteOutputWaveLow;
                    bytes[5] = this.mByteOutputWaveHigh;
                }
                bytes[6] = 0;
                bytes[7] = 0;
                return (bytes);
            }
            set
            {
                // Buffers shorter than 6 bytes, or whose direction the port does not allow, are
                // ignored and leave the configuration unchanged.
                if (value != null && value.Length >= 6)
                {
                    PortsDirections portDirection = (PortsDirections)value[0];
                    if(portDirection == PortsDirections.INPUT)
                    {
                        if ((this.mPortDirectionsAllowed == PortsDirectionsAllowed.IO) ||
                            (this.mPortDirectionsAllowed == PortsDirectionsAllowed.INPUT))
                        {
                            this.mPortDirection = portDirection;
                            
                            // Decode common values.
                            this.mPolarityType = (PolaritiesTypes)(value[1] & 0x01);
                            this.mTriggerType = (TriggersTypes)((value[1] >> 1) & 0x01);

                            // Decode input setup.
                            this.mInputType = (InputsTypes)value[2];
                            // Output-only fields keep their previous values when an input block is
                            // decoded.
                            this.mByteInputTimeDelay = value[3];
                        }
                    }
                    else if(portDirection == PortsDirections.OUTPUT)
                    {
                        if ((this.mPortDirectionsAllowed == PortsDirectionsAllowed.IO) ||
                            (this.mPortDirectionsAllowed == PortsDirectionsAllowed.OUTPUT))
                        {
                            this.mPortDirection = portDirection;

                            // Decode common values.
                            this.mPolarityType = (PolaritiesTypes)(value[1] & 0x01);
                            this.mTriggerType = (TriggersTypes)((value[1] >> 1) & 0x01);

                            // Decode output setup.
                            switch ((value[1] >> 2) & 0x07)
                            {
                                case 0:
                                    this.mOutputModeType = OutputsModeTypes.WAVE;
                                    break;

                                default:
                                    this.mOutputModeType = OutputsModeTypes.DIRECT;
                                    break;
                            }
                            // Input and output types are cast without any range check, so unknown
                            // codes are kept as undefined enum values.
                            this.mOutputType = (OutputsTypes)(value[2]);
                            this.mByteOutputWaveHoldUp = value[3];
                            this.mByteOutputWaveLow = value[4];
                            this.mByteOutputWaveHigh = value[5];
                        }
                    }
                }
            }
        }

        #endregion

        #region ICloneable interface

        /// <summary>
        /// ICloneable interace implemenation.
        /// </summary>
        public object Clone()
        {
            return (new UWDNGConfigPort(this));
        }

        #endregion

        #region Equality

        /// <summary>
        /// Tests equality.
        /// </summary>
        /// <param name="x">Instance to test.</param>
        /// <returns>True, if equals.</returns>
        public bool Equals(UWDNGConfigPort x)
        {
            // Test null reference.
            if (x == null) return false;

            // Test properties.
            if (x.mPortDirectionsAllowed != mPortDirectionsAllowed) return false;
            if (x.mPortDirection != mPortDirection) return false;
            if (x.mPolarityType != mPolarityType) return false;
            if (x.mTriggerType != mTriggerType) return false;
            // Only the fields of the current direction are compared, so two ports can be equal
            // while their inactive settings differ.
            if (x.mPortDirection == PortsDirections.OUTPUT)
            {
                if (x.mOutputModeType != mOutputModeType) return false;
                if (x.mOutputType != mOutputType) return false;
                if (x.mByteOutputWaveLow != mByteOutputWaveLow) return false;
                if (x.mByteOutputWaveHoldUp != mByteOutputWaveHoldUp) return false;
                if (x.mByteOutputWaveHigh != mByteOutputWaveHigh) return false;
            }
            else
            {
                if (x.mInputType != mInputType ) return false;
                if (x.mByteInputTimeDelay != mByteInputTimeDelay) return false;
            }

            // The same!
            return true;
        }


        /// <summary>
        /// Tests equality.
        /// </summary>
        /// <param name="obj">Instance to test.</param>
        /// <returns>True, if equals.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            UWDNGConfigPort portConfig = obj as UWDNGConfigPort;
            if (portConfig == null) return false;
            return Equals(portConfig);
        }

        /// <summary>
        /// Extends base class functionality.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the fields that Equals compares, including only those of the current direction.
            return ((int)mPortDirectionsAllowed << 24) ^ ((int)mPortDirection << 20) ^ ((int)mPolarityType << 18) ^ ((int)mTriggerType << 16)
                ^ ((mPortDirection == PortsDirections.OUTPUT)
                    ? ((int)mOutputModeType << 12) ^ ((int)mOutputType << 8) ^ mByteOutputWaveLow ^ (mByteOutputWaveHoldUp << 4) ^ (mByteOutputWaveHigh << 2)
                    : ((int)mInputType << 8) ^ mByteInputTimeDelay);
        }

        /// <summary>
        /// Equals operator.
        /// </summary>
        /// <param name="x">Left side operand.</param>
        /// <param name="y">Right side operand.</param>
        /// <returns>Result of operation.</returns>
        public static bool operator ==(UWDNGConfigPort x, UWDNGConfigPort y)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(x, y)) return true;

            // if one is null, but not both, return false.
            if ((object)x == null | (object)y == null) return false;

            // Return true if the fields match:
            return x.Equals(y);
        }

        /// <summary>
        /// Not-equals operator.
        /// </summary>
        /// <param name="x">Left side operand.</param>
        /// <param name="y">Right side operand.</param>
        /// <returns>Result of operation.</returns>
        public static bool operator !=(UWDNGConfigPort x, UWDNGConfigPort y)
        {
            return !(x == y);
        }

        #endregion
    }
}
