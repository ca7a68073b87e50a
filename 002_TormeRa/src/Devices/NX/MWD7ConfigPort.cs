using System;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Object holding all Port config
    /// </summary>
    public class MWD7ConfigPort : ICloneable
    {
        /// <summary>
        /// Enum representing all port directions allowed
        /// </summary>
        public enum DirectionsAllowed
        {
            /// <summary>
            /// Output Only
            /// </summary>
            OUTPUT = 0x00,
            /// <summary>
            /// Input Only
            /// </summary>
            INPUT = 0x01,
            /// <summary>
            /// IO Only
            /// </summary>
            IO = 0x02
        };

        /// <summary>
        /// Enum representing all ports
        /// </summary>
        public enum Ports
        {
            /// <summary>
            /// out_0
            /// </summary>
            OUT_0 = 0x00,
            /// <summary>
            /// colour_0
            /// </summary>
            COLOUR_0 = 0x01,
            /// <summary>
            /// colour_1
            /// </summary>
            COLOUR_1 = 0x02,
            /// <summary>
            /// colour_2
            /// </summary>
            COLOUR_2 = 0x03,
            /// <summary>
            /// colour_3
            /// </summary>
            COLOUR_3 = 0x04,
            /// <summary>
            /// buzzer
            /// </summary>
            BUZZER = 0x05,
            /// <summary>
            /// in_0
            /// </summary>
            IN_0 = 0x06,
            /// <summary>
            /// in_1
            /// </summary>
            IN_1 = 0x07
        };

        /// <summary>
        /// Enum representing all port directions
        /// </summary>
        public enum Directions
        {
            /// <summary>
            /// Output
            /// </summary>
            OUTPUT = 0x00,
            /// <summary>
            /// Input
            /// </summary>
            INPUT = 0x01
        };

        /// <summary>
        /// Enum representing all outputs polarities
        /// </summary>
        public enum OutputsPolaritiesTypes
        {
            /// <summary>
            /// For outputs, 0x00 means INVERTED, whereas for input triggers 0x00 means DIRECT.
            /// </summary>
            INVERTED = 0x00,
            DIRECT = 0x01
        };

        /// <summary>
        /// Enum representing all inputs triggers types
        /// </summary>
        public enum InputsTriggersTypes
        {
            DIRECT = 0x00,
            INVERTED = 0x01,
            ON_EDGE_RISING = 0x02,
            ON_EDGE_FALLING = 0x03
        };

        /// <summary>
        /// Enum representing all outputs sources list
        /// </summary>
        public enum OutputsSources
        {
            /// <summary>
            /// Values 0x0A..0x0D select signal A outputs, and MWD7ConfigSignalA also uses this enum
            /// for its inputs, so the two enums must stay in step.
            /// </summary>
            PERMANENT_0 = 0x00,
            PERMANENT_1 = 0x01,
            BUTTON = 0x02,
            CARDS = 0x03,
            RS_0 = 0x04,
            RS_1 = 0x05,
            RS_2 = 0x06,
            RS_3 = 0x07,
            IN_0 = 0x08,
            IN_1 = 0x09,
            SIGA_0 = 0x0A,
            SIGA_1 = 0x0B,
            SIGA_2 = 0x0C,
            SIGA_3 = 0x0D,
            SIGB_0 = 0x0E,
            SIGB_1 = 0x0F,
            SIGB_2 = 0x10,
            SIGB_3 = 0x11
        };

        /// <summary>
        /// Enum representing all outputs sources transmissions types
        /// </summary>
        public enum OutputsSourcesTransmissionTypes
        {
            ON_EDGE_WAVE = 0x00,
            ON_EDGE_TOGGLE = 0x01,
            DIRECT = 0x02
        };



        #region Attributes

        /// <summary>
        /// Fixed at construction and never changed afterwards; every direction change is checked
        /// against it.
        /// </summary>
        private DirectionsAllowed mDirectionAllowed;
        private Directions mDirection;

        /// <summary>
        /// Only one of the output source and the input trigger is written to the device, depending
        /// on the current direction; the other is kept in memory only.
        /// </summary>
        private OutputsSources mOutputSource;

        private InputsTriggersTypes mInputTriggerType;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigPort"/> class.
        /// </summary>
        /// <param name="tDirectionAllowed">Ports allowed</param>
        public MWD7ConfigPort(DirectionsAllowed tDirectionAllowed)
        {
            // An IO or INPUT port starts as an input and an OUTPUT port starts as an output, so
            // the starting direction always fits what is allowed.
            mDirectionAllowed = tDirectionAllowed;
            if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.INPUT)
                mDirection = Directions.INPUT;
            else
                mDirection = Directions.OUTPUT;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigPort"/> class.
        /// </summary>
        /// <param name="tMWD7ConfigPort">Original object.</param>
        public MWD7ConfigPort(MWD7ConfigPort tMWD7ConfigPort)
        {
            // Copies the allowed directions as well, so the clone enforces the same limits as the
            // original.
            mDirectionAllowed = tMWD7ConfigPort.mDirectionAllowed;
            mDirection = tMWD7ConfigPort.mDirection;
            mOutputSource = tMWD7ConfigPort.mOutputSource;
            mInputTriggerType = tMWD7ConfigPort.mInputTriggerType;
        }

        #endregion

        #region Properties (public)

        /// <summary>
        /// Gets the port directions allowed.
        /// </summary>
        /// <value>
        /// The port directions allowed.
        /// </value>
        public DirectionsAllowed PortDirectionsAllowed
        {
            get { return mDirectionAllowed; }
        }

        /// <summary>
        /// Gets or sets the port direction.
        /// </summary>
        /// <value>
        /// The port direction.
        /// </value>
        public Directions PortDirection
        {
            set
            {
                // A direction the port does not allow is ignored silently, leaving the current
                // direction in place.
                if (value == Directions.INPUT)
                {
                    if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.INPUT)
                        mDirection = value;
                }
                else if (value == Directions.OUTPUT)
                {
                    if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.OUTPUT)
                        mDirection = value;
                }
            }
            get { return mDirection; }
        }

        /// <summary>
        /// Gets or sets the output source.
        /// </summary>
        /// <value>
        /// The output source.
        /// </value>
        public OutputsSources OutputSource
        {
            set { mOutputSource = value; }
            get { return mOutputSource; }
        }

        /// <summary>
        /// Gets or sets the input trigger source.
        /// </summary>
        /// <value>
        /// The input trigger source.
        /// </value>
        public InputsTriggersTypes InputTriggerType
        {
            set { mInputTriggerType = value; }
            get { return mInputTriggerType; }
        }

        /// <summary>
        /// Gets or sets the bytes content.
        /// </summary>
        /// <value>
        /// The bytes content.
        /// </value>
        public byte[] Bytes
        {
            set
            {
                // The port block is two bytes, [0]=direction and [1]=trigger type or output
                // source; a one-byte array is accepted here but changes nothing.
                if ((value == null) || (value.Length < 1)) return;
                Directions tDirection = (Directions)value[0];
                // A disallowed direction or an unknown direction byte is skipped without error,
                // keeping both the direction and its second-byte value.
                if (tDirection == Directions.INPUT && value.Length >= 2)
                {
                    if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.INPUT)
                    {
                        mDirection = tDirection;
                        mInputTriggerType = (InputsTriggersTypes)value[1];
                    }
                }
                else if (tDirection == Directions.OUTPUT && value.Length >= 2)
                {
                    if (mDirectionAllowed == DirectionsAllowed.IO || mDirectionAllowed == DirectionsAllowed.OUTPUT)
                    {
                        mDirection = tDirection;
                        mOutputSource = (OutputsSources)value[1];
                    }
                }
            }
            get
            {
                byte[] tByteTabReturn = new byte[2];
                tByteTabReturn[0] = (byte)mDirection;
                // The second byte depends on the direction, for example an input with
                // ON_EDGE_RISING gives { 0x01, 0x02 }.
                if (mDirection == Directions.INPUT)
                    tByteTabReturn[1] = (byte)mInputTriggerType;
                else
                    tByteTabReturn[1] = (byte)mOutputSource;
                return tByteTabReturn;
            }
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// Clones the current object.
        /// </summary>
        /// <returns>
        /// Cloned object.
        /// </returns>
        public object Clone()
        {
            return new MWD7ConfigPort(this);
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="x">Object to be compared.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public bool Equals(MWD7ConfigPort x)
        {
            if ((object)x == null) return false;
            // The field not sent to the device for the current direction is still compared, so two
            // ports that serialise to identical bytes can be unequal.
            if (x.mDirectionAllowed != mDirectionAllowed) return false;
            if (x.mDirection != mDirection) return false;
            if (x.mOutputSource != mOutputSource) return false;
            if (x.mInputTriggerType != mInputTriggerType) return false;
            return true;
        }

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="obj">Object to be compared.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            MWD7ConfigPort tMWD7ConfigPort = obj as MWD7ConfigPort;
            if ((object)tMWD7ConfigPort == null) return false;
            return Equals(tMWD7ConfigPort);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Built from the fields that Equals compares.
            return ((int)mDirectionAllowed << 24) ^ ((int)mDirection << 16) ^ ((int)mOutputSource << 8) ^ (int)mInputTriggerType;
        }

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="x">First object.</param>
        /// <param name="y">Second object.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public static bool operator ==(MWD7ConfigPort x, MWD7ConfigPort y)
        {
            // Two nulls are equal; a null against a non-null is unequal without calling Equals.
            if (Object.ReferenceEquals(x, y)) return true;
            if (((object)x == null) || ((object)y == null)) return false;
            return x.Equals(y);
        }

        /// <summary>
        /// Not equal to overload.
        /// </summary>
        /// <param name="x">First object.</param>
        /// <param name="y">Second object.</param>
        /// <returns>
        /// True if not equal
        /// </returns>
        public static bool operator !=(MWD7ConfigPort x, MWD7ConfigPort y)
        {
            return !(x == y);
        }

        #endregion
    }
}
