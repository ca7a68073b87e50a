/*
 * Models the configuration of one device port and converts it to and from a six-byte record. A
 * port is built with the set of directions it may take, and that set never changes afterwards.
 * PortDirection and the Bytes setter check any requested direction against it and leave the port
 * unchanged when the direction is not allowed. The current direction decides whether the record
 * carries the output fields or the input fields. Clone uses the copy constructor, and Equals,
 * GetHashCode, == and != all work from the same ten fields by value.
 */
using System;

namespace TormeRa.Devices.NX
{
    public class UWM4ConfigPort : ICloneable
    {
        #region Enum

        /// <summary>
        /// Written as byte 0 of the record; it also picks which group of fields the other record
        /// bytes carry.
        /// </summary>
        public enum Directions
        {
            OUTPUT = 0x00,
            INPUT = 0x01
        }

        /// <summary>
        /// Fixed at construction: IO lets the direction switch either way, while INPUT and OUTPUT
        /// pin it to a single value.
        /// </summary>
        public enum DirectionsAllowed
        {
            OUTPUT = 0x00,
            INPUT = 0x01,
            IO = 0x02
        }

        public enum InputsPolaritiesTypes
        {
            INVERTED = 0x00,
            DIRECT = 0x01
        }

        public enum InputsTypes
        {
            PERMANENT_0 = 0x00,
            PERMANENT_1 = 0x01,
            PORT_STATE = 0x02,
            PORT_STATE2 = 0x03,
            COUNTER = 0x04
        }

        public enum OutputsPolaritiesTypes
        {
            INVERTED = 0x00,
            DIRECT = 0x01,
        }

        /// <summary>
        /// Uses bit 0x02 so it can share record byte 1 with the output polarity, which sits in bit
        /// 0x01.
        /// </summary>
        public enum OutputsTriggersTypes
        {
            ON_STATE = 0x00,
            ON_EDGE = 0x02,
        }

        public enum OutputsTypes
        {
            PERMANENT_0 = 0x00,
            PERMANENT_1 = 0x01,
            RS = 0x02,
            RS_AUTO_LOW = 0x03,
            CARDS_FROM_DB = 0x04,
            CARDS = 0x05,
        }

        public enum Ports
        {
            BUTTON_FRONT = 0,
            IO_1 = 1,
            LED_GREEN = 2,
            LED_RED = 3,
            BUZZER = 4,
            RELAY = 5,
            LED_BLUE = 6,
            BUTTON_TAMPER = 7,
            IO_2 = 8,
            IO_3 = 9,
            IO_4 = 10,
            IO_5 = 11,
            IO_6 = 12
        };

        #endregion

        #region Constantes

        //Masques pour octets
        public const byte OUTPUTS_POLARITIES_TYPES_MASK =  0x01;
        /// <summary>
        /// Together with the polarity mask, splits byte 1 of an output record back into its two
        /// flags.
        /// </summary>
        public const byte OUTPUTS_TRIGGERS_TYPES_MASK =    0x02;

        #endregion

        #region Membres

        private DirectionsAllowed mDirectionAllowed;
        private Directions mDirection;

        /// <summary>
        /// Both polarities start as DIRECT, while the other enum fields start at their zero member,
        /// such as PERMANENT_0 and ON_STATE, and the wave bytes start at 0.
        /// </summary>
        private  OutputsPolaritiesTypes mOutputPolarityType = OutputsPolaritiesTypes.DIRECT;
        private OutputsTypes mOutputType;
        private OutputsTriggersTypes mOutputTriggerType;
        private byte mByteOutputWaveHoldUp;
        private byte mByteOutputWaveLow;
        private byte mByteOutputWaveHigh;

        private InputsPolaritiesTypes mInputPolarityType = InputsPolaritiesTypes.DIRECT;
        private InputsTypes mInputType;

        #endregion

        #region Constructeur

        public UWM4ConfigPort(DirectionsAllowed tDirectionAllowed)
        {
            mDirectionAllowed = tDirectionAllowed;

            // A port that may act as an input starts as one, so an IO port is an input until
            // PortDirection or Bytes switches it.
            if ((mDirectionAllowed == DirectionsAllowed.IO) || (mDirectionAllowed == DirectionsAllowed.INPUT))
            {
                mDirection = Directions.INPUT;
            }
            else
            {
                mDirection = Directions.OUTPUT;
            }
        }

        /// <summary>
        /// Copies every field, so the new port compares equal to the source. All fields are value
        /// types, so later changes to either port do not affect the other.
        /// </summary>
        public UWM4ConfigPort(UWM4ConfigPort tUWM4ConfigPort)
        {
            mDirectionAllowed = tUWM4ConfigPort.mDirectionAllowed;
            mDirection = tUWM4ConfigPort.mDirection;
            mOutputPolarityType = tUWM4ConfigPort.mOutputPolarityType;
            mOutputTriggerType = tUWM4ConfigPort.mOutputTriggerType;
            mOutputType = tUWM4ConfigPort.mOutputType;
            mByteOutputWaveHoldUp = tUWM4ConfigPort.mByteOutputWaveHoldUp;
            mByteOutputWaveLow = tUWM4ConfigPort.mByteOutputWaveLow;
            mByteOutputWaveHigh = tUWM4ConfigPort.mByteOutputWaveHigh;
            mInputPolarityType = tUWM4ConfigPort.mInputPolarityType;
            mInputType = tUWM4ConfigPort.mInputType;
        }

        #endregion

        #region Propriétés

        public DirectionsAllowed PortDirectionsAllowed
        {
            get { return mDirectionAllowed; }
        }

        public Directions PortDirection
        {
            get { return mDirection; }
            // A direction the allowed set rejects is dropped silently, with no exception. For a
            // port built with OUTPUT, assigning INPUT leaves it as OUTPUT.
            set
            {
                if ((value == Directions.INPUT)
                    && ((mDirectionAllowed == DirectionsAllowed.IO) || (mDirectionAllowed == DirectionsAllowed.INPUT)))
                {
                    mDirection = value;
                }

                if ((value == Directions.OUTPUT)
                    && ((mDirectionAllowed == DirectionsAllowed.IO) || (mDirectionAllowed == DirectionsAllowed.OUTPUT)))
                {
                    mDirection = value;
                }
            }
        }

        public OutputsPolaritiesTypes OutputPolarityType
        {
            get { return mOutputPolarityType; }
            set { mOutputPolarityType = value; }
        }

        public OutputsTypes OutputType
        {
            get { return mOutputType; }
            set { mOutputType = value; }
        }

        public OutputsTriggersTypes OutputTriggerType
        {
            get { return mOutputTriggerType; }
            set { mOutputTriggerType = value; }
        }

        public Byte OutputWaveHoldUp
        {
            get { return mByteOutputWaveHoldUp; }
            set { mByteOutputWaveHoldUp = value; }
        }

        public Byte OutputWaveLow
        {
            get { return mByteOutputWaveLow; }
            set { mByteOutputWaveLow = value; }
        }

        public Byte OutputWaveHigh
        {
            get { return mByteOutputWaveHigh; }
            set { mByteOutputWaveHigh = value; }
        }

        public InputsPolaritiesTypes InputPolarityType
        {
            get { return mInputPolarityType; }
            set { mInputPolarityType = value; }
        }

        public InputsTypes InputType
        {
            get { return mInputType; }
            set { mInputType = value; }
        }

        public byte[] Bytes
        {
            get
            {
                // Layout: byte 0 holds the direction, byte 1 the polarity flags, byte 2 the type,
                // and bytes 3 to 5 the output wave bytes, or zeros for an input.
                var lByteTab = new byte[6];

                lByteTab[0] = (byte)mDirection;

                if (mDirection == Directions.OUTPUT)
                {
                    // Combines the two flags: DIRECT (0x01) with ON_EDGE (0x02) gives 0x03, and
                    // INVERTED with ON_STATE gives 0x00.
                    lByteTab[1] = (byte)((byte)mOutputPolarityType | (byte)mOutputTriggerType);
                    lByteTab[2] = (byte)mOutputType;
                    lByteTab[3] = mByteOutputWaveHoldUp;
                    lByteTab[4] = mByteOutputWaveLow;
                    lByteTab[5] = mByteOutputWaveHigh;
                }
                else
                {
                    // In input mode the output fields are not written, so a record cannot carry
                    // them, although Equals still compares them.
                    lByteTab[1] = (byte)mInputPolarityType;
                    lByteTab[2] = (byte)mInputType;
                    lByteTab[3] = 0;
                    lByteTab[4] = 0;
                    lByteTab[5] = 0;
                }

                return lByteTab;
            }
            set
            {
                // A null array or one with fewer than six bytes is ignored, and any bytes past
                // index 5 are not read.
                if ((value != null) && (value.Length >= 6))
                {
                    var lBytePortDirection = (Directions)value[0];

                    // If the direction byte is not allowed for this port, or is neither 0 nor 1,
                    // no branch matches and the whole record is ignored.
                    if ((lBytePortDirection == Directions.OUTPUT)
                        && ((mDirectionAllowed == DirectionsAllowed.IO) || (mDirectionAllowed == DirectionsAllowed.OUTPUT)))
                    {
                        mDirection = lBytePortDirection;
                        // Decodes byte 1 with the masks, so 0x03 gives DIRECT and ON_EDGE.
                        mOutputPolarityType = (OutputsPolaritiesTypes)(value[1] & OUTPUTS_POLARITIES_TYPES_MASK);
                        mOutputTriggerType = (OutputsTriggersTypes)(value[1] & OUTPUTS_TRIGGERS_TYPES_MASK);
                        mOutputType = (OutputsTypes)value[2];
                        mByteOutputWaveHoldUp = value[3];
                        mByteOutputWaveLow = value[4];
                        mByteOutputWaveHigh = value[5];
                    }
                    else if ((lBytePortDirection == Directions.INPUT)
                        && ((mDirectionAllowed == DirectionsAllowed.IO) || (mDirectionAllowed == DirectionsAllowed.INPUT)))
                    {
                        // Sets only the input fields and reads byte 1 whole. The output fields
                        // keep their earlier values, and bytes 3 to 5 are not read.
                        mDirection = lBytePortDirection;
                        mInputPolarityType = (InputsPolaritiesTypes)value[1];
                        mInputType = (InputsTypes)value[2];
                    }
                }
            }
        }
        #endregion

        #region Methodes

        public object Clone()
        {
            // Returns a separate object built by the copy constructor, so it equals this port
            // until one of them changes.
            return (new UWM4ConfigPort(this));
        }

        /// <summary>
        /// Value equality over all ten fields, including the allowed direction set and the fields
        /// of the direction that is not active.
        /// </summary>
        public bool Equals(UWM4ConfigPort x)
        {
            // If parameter is null, return false. 
            if ((object)x == null)
            {
                return false;
            }

            // Return true if the fields match:
            if ((x.mDirectionAllowed != mDirectionAllowed)
                || (x.mDirection != mDirection)
                || (x.mOutputPolarityType != mOutputPolarityType)
                || (x.mOutputTriggerType != mOutputTriggerType)
                || (x.mOutputType != mOutputType)
                || (x.mByteOutputWaveHoldUp != mByteOutputWaveHoldUp)
                || (x.mByteOutputWaveLow != mByteOutputWaveLow)
                || (x.mByteOutputWaveHigh != mByteOutputWaveHigh)
                || (x.mInputPolarityType != mInputPolarityType)
                || (x.mInputType != mInputType))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Any argument that is not a UWM4ConfigPort fails the as cast and yields false. Otherwise
        /// the call goes to the typed Equals.
        /// </summary>
        public override bool Equals(Object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to UWM4ConfigPort return false.
            var lUWM4ConfigPort = obj as UWM4ConfigPort;

            if ((object)lUWM4ConfigPort == null)
            {
                return false;
            }

            return Equals(lUWM4ConfigPort);
        }

        /// <summary>
        /// Built from the fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-31 chain wrap on overflow instead of throwing in a
            // checked build. Equal ports hash equally because the same fields feed the hash.
            unchecked
            {
                int tIntHash = (int)mDirectionAllowed;
                tIntHash = tIntHash * 31 + (int)mDirection;
                tIntHash = tIntHash * 31 + (int)mOutputPolarityType;
                tIntHash = tIntHash * 31 + (int)mOutputTriggerType;
                tIntHash = tIntHash * 31 + (int)mOutputType;
                tIntHash = tIntHash * 31 + mByteOutputWaveHoldUp;
                tIntHash = tIntHash * 31 + mByteOutputWaveLow;
                tIntHash = tIntHash * 31 + mByteOutputWaveHigh;
                tIntHash = tIntHash * 31 + (int)mInputPolarityType;
                tIntHash = tIntHash * 31 + (int)mInputType;
                return (tIntHash);
            }
        }

        /// <summary>
        /// The casts to object make the null checks compare references instead of calling this
        /// operator again.
        /// </summary>
        public static bool operator ==(UWM4ConfigPort x, UWM4ConfigPort y)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(x, y))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }

            return x.Equals(y);
        }

        public static bool operator !=(UWM4ConfigPort x, UWM4ConfigPort y)
        {
            return (!(x == y));
        }

        #endregion
    }
}
