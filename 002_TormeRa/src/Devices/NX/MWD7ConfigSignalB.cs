/*
 * Holds two small device configuration records that convert to and from fixed-length byte arrays
 * and compare by value. The first holds an output signal as three enumerated settings plus three
 * wave bytes, packed into six bytes. The second holds four colour entries, packed one byte each.
 * Each clones through a copy constructor that copies every field. Equals(object), == and != all
 * reach a typed Equals, so they agree with each other and with GetHashCode. The byte setters
 * ignore null or short arrays and leave the current state unchanged.
 */
using System;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Transmission and polarity start as DIRECT, while the source and the three wave bytes start
    /// at their zero values.
    /// </summary>
    public class MWD7ConfigSignalB: ICloneable
    {
        private MWD7ConfigPort.OutputsSourcesTransmissionTypes mOutputSourceTransmissionType = MWD7ConfigPort.OutputsSourcesTransmissionTypes.DIRECT;
        private MWD7ConfigPort.OutputsPolaritiesTypes mOutputPolarityType = MWD7ConfigPort.OutputsPolaritiesTypes.DIRECT;
        private MWD7ConfigPort.OutputsSources mOutputSourceIn;
        private byte mByteOutputWaveHoldUp;
        private byte mByteOutputWaveHigh;
        private byte mByteOutputWaveLow;

        public enum SignalsB { SIGB_0, SIGB_1, SIGB_2, SIGB_3 }

        public MWD7ConfigSignalB() { }

        /// <summary>
        /// Copies all six fields, which are enums or bytes, so the new object shares no state with
        /// the source; a null argument throws NullReferenceException.
        /// </summary>
        public MWD7ConfigSignalB(MWD7ConfigSignalB tMWD7ConfigSignalB)
        {
            this.mOutputSourceIn = tMWD7ConfigSignalB.mOutputSourceIn;
            this.mOutputSourceTransmissionType = tMWD7ConfigSignalB.mOutputSourceTransmissionType;
            this.mOutputPolarityType = tMWD7ConfigSignalB.mOutputPolarityType;
            this.mByteOutputWaveHoldUp = tMWD7ConfigSignalB.mByteOutputWaveHoldUp;
            this.mByteOutputWaveHigh = tMWD7ConfigSignalB.mByteOutputWaveHigh;
            this.mByteOutputWaveLow = tMWD7ConfigSignalB.mByteOutputWaveLow;
        }

        /// <summary>
        /// Gets or sets the output signal.
        /// </summary>
        /// <value>
        /// The OUT.
        /// </value>
        public MWD7ConfigPort.OutputsSources In { get { return this.mOutputSourceIn; } set { this.mOutputSourceIn = value; } }
        /// <summary>
        /// Gets or sets the type of the output transmission.
        /// </summary>
        /// <value>
        /// The type of the output transmission.
        /// </value>
        public MWD7ConfigPort.OutputsSourcesTransmissionTypes OutputSourceTransmissionType { get { return this.mOutputSourceTransmissionType; } set { this.mOutputSourceTransmissionType = value; } }
        /// <summary>
        /// Gets or sets the type of the output polarity.
        /// </summary>
        /// <value>
        /// The type of the output polarity.
        /// </value>
        public MWD7ConfigPort.OutputsPolaritiesTypes OutputPolarityType { get { return this.mOutputPolarityType; } set { this.mOutputPolarityType = value; } }
        /// <summary>
        /// Gets or sets the hold up value of the output signal.
        /// </summary>
        /// <value>
        /// The hold up value of the output signal.
        /// </value>
        public byte OutputWaveHoldUp { get { return this.mByteOutputWaveHoldUp; } set { this.mByteOutputWaveHoldUp = value; } }
        /// <summary>
        /// Gets or sets the high value of the output signal.
        /// </summary>
        /// <value>
        /// The high value of the output signal.
        /// </value>
        public byte OutputWaveHigh { get { return this.mByteOutputWaveHigh; } set { this.mByteOutputWaveHigh = value; } }
        /// <summary>
        /// Gets or sets the low value of the output signal.
        /// </summary>
        /// <value>
        /// The low value of the output signal.
        /// </value>
        public byte OutputWaveLow { get { return this.mByteOutputWaveLow; } set { this.mByteOutputWaveLow = value; } }

        /// <summary>
        /// Layout is 0 source, 1 transmission, 2 polarity, 3 hold-up, 4 low, 5 high. Low comes
        /// before high here, unlike the property order, and the setter reads the same order, so a
        /// get followed by a set restores the object exactly.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                // A new array is built on every read, so a caller changing it does not change this
                // object.
                byte[] nByteTab = new byte[6];
                nByteTab[0] = (byte)this.mOutputSourceIn;
                nByteTab[1] = (byte)this.mOutputSourceTransmissionType;
                nByteTab[2] = (byte)this.mOutputPolarityType;
                nByteTab[3] = this.mByteOutputWaveHoldUp;
                nByteTab[4] = this.mByteOutputWaveLow;
                nByteTab[5] = this.mByteOutputWaveHigh;

                return nByteTab;
            }
            set
            {
                // Null or fewer than six bytes changes nothing; bytes past index 5 are ignored.
                // The casts to enum types do not check the value, so a byte that matches no named
                // member is still stored.
                if ((value != null) && (value.Length >= 6))
                {
                    this.mOutputSourceIn = (MWD7ConfigPort.OutputsSources)value[0];
                    this.mOutputSourceTransmissionType = (MWD7ConfigPort.OutputsSourcesTransmissionTypes)value[1];
                    this.mOutputPolarityType = (MWD7ConfigPort.OutputsPolaritiesTypes)value[2];
                    this.mByteOutputWaveHoldUp = value[3];
                    this.mByteOutputWaveLow = value[4];
                    this.mByteOutputWaveHigh = value[5];
                }
            }
        }

        /// <summary>
        /// Returns a clone object of configuration.
        /// </summary>
        /// <returns>
        /// A clone object of configuration.
        /// </returns>
        public object Clone()
        {
            // The copy is independent, because the copy constructor copies value fields only.
            return new MWD7ConfigSignalB(this);
        }

        /// <summary>
        /// Compares all six fields and returns false for null. The casts to object keep the null
        /// test off the overloaded == operator, which calls back into this method.
        /// </summary>
        public bool Equals(MWD7ConfigSignalB x)
        {
            if ((object)x == (object)null)
            {
                return false;
            }
            if (x.mOutputSourceIn != this.mOutputSourceIn ||
                x.mOutputSourceTransmissionType != this.mOutputSourceTransmissionType ||
                x.mOutputPolarityType != this.mOutputPolarityType ||
                x.mByteOutputWaveHoldUp != this.mByteOutputWaveHoldUp ||
                x.mByteOutputWaveHigh != this.mByteOutputWaveHigh ||
                x.mByteOutputWaveLow != this.mByteOutputWaveLow)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false for null or for any other type, then defers to the typed Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var x = obj as MWD7ConfigSignalB;
            if ((object)x == null)
            {
                return false;
            }

            return Equals(x);
        }

        /// <summary>
        /// For example, if the underlying field values in order are 1, 0, 0, 2, 3, 4, the hash runs
        /// 1, 31, 961, 29793, 923586, 28631170. Unchecked lets larger values wrap instead of
        /// throwing.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the fields that Equals compares.
            unchecked
            {
                int tIntHash = (int)this.mOutputSourceIn;
                tIntHash = tIntHash * 31 + (int)this.mOutputSourceTransmissionType;
                tIntHash = tIntHash * 31 + (int)this.mOutputPolarityType;
                tIntHash = tIntHash * 31 + this.mByteOutputWaveHoldUp;
                tIntHash = tIntHash * 31 + this.mByteOutputWaveHigh;
                tIntHash = tIntHash * 31 + this.mByteOutputWaveLow;
                return tIntHash;
            }
        }

        /// <summary>
        /// ReferenceEquals makes two nulls equal. After that, a single null is unequal, so x.Equals
        /// is only called on a non-null x.
        /// </summary>
        public static bool operator ==(MWD7ConfigSignalB x, MWD7ConfigSignalB y)
        {
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }

            return x.Equals(y);
        }

        public static bool operator !=(MWD7ConfigSignalB x, MWD7ConfigSignalB y)
        {
            return !(x == y);
        }

    }

    /// <summary>
    /// Four colour entries whose count follows the number of Colours members.
    /// </summary>
    public class MWD7ConfigColours : ICloneable
    {
        public enum Colours { RED, GREEN, BLUE, WHITE }

        private Colours[] mColourTab;

        public MWD7ConfigColours()
        {
            // Default order is GREEN, BLUE, WHITE, RED, which is underlying values 1, 2, 3, 0
            // since the enum gives no explicit values.
            mColourTab = new Colours[Enum.GetValues(typeof(Colours)).Length];
            mColourTab[0] = Colours.GREEN;
            mColourTab[1] = Colours.BLUE;
            mColourTab[2] = Colours.WHITE;
            mColourTab[3] = Colours.RED;
        }

        /// <summary>
        /// Chaining to the default constructor means a null or short array leaves the default
        /// colours in place.
        /// </summary>
        public MWD7ConfigColours(byte[] tByteTab)
            : this()
        {
            this.Bytes = tByteTab;
        }

        /// <summary>
        /// Sizes the new array by the enum count and copies the source entries index by index.
        /// </summary>
        public MWD7ConfigColours(MWD7ConfigColours tMWD7ConfigColours)
        {
            mColourTab = new Colours[Enum.GetValues(typeof(Colours)).Length];
            for (int i = 0; i < tMWD7ConfigColours.mColourTab.Length; i++)
            {
                mColourTab[i] = tMWD7ConfigColours.mColourTab[i];
            }
        }

        /// <summary>
        /// Returns the internal array itself, so writing to an element changes this object, its
        /// equality and its hash.
        /// </summary>
        public Colours[] Colour
        {
            get { return mColourTab; }
        }

        /// <summary>
        /// Byte i holds entry i; exactly four entries are read or written.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] nByteTab = new byte[4];

                nByteTab[0] = (byte)mColourTab[0];
                nByteTab[1] = (byte)mColourTab[1];
                nByteTab[2] = (byte)mColourTab[2];
                nByteTab[3] = (byte)mColourTab[3];

                return nByteTab;
            }
            set
            {
                // Null or fewer than four bytes leaves every entry unchanged, and bytes past index
                // 3 are ignored. As with the signal class, values are cast without a range check.
                if ((value == null) || (value.Length < 4))
                {
                    return;
                }

                this.mColourTab[0] = (Colours)value[0];
                this.mColourTab[1] = (Colours)value[1];
                this.mColourTab[2] = (Colours)value[2];
                this.mColourTab[3] = (Colours)value[3];
            }
        }

        /// <summary>
        /// Returns a clone object of configuration.
        /// </summary>
        /// <returns>
        /// A clone object of configuration.
        /// </returns>
        public object Clone()
        {
            return new MWD7ConfigColours(this);
        }

        /// <summary>
        /// Walks this object's array length and returns false at the first differing entry.
        /// </summary>
        public bool Equals(MWD7ConfigColours x)
        {
            if ((object)x == (object)null)
            {
                return false;
            }
            for (int i = 0; i < this.mColourTab.Length; i++)
            {
                if (x.mColourTab[i] != this.mColourTab[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Non-matching types and null give false before the typed comparison runs.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var x = obj as MWD7ConfigColours;
            if ((object)x == null)
            {
                return false;
            }

            return Equals(x);
        }

        /// <summary>
        /// With the defaults (1, 2, 3, 0) the hash runs 1, 33, 1026, 31806.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the colours Equals compares, over the same index range.
            unchecked
            {
                int tIntHash = 0;
                for (int i = 0; i < this.mColourTab.Length; i++)
                {
                    tIntHash = tIntHash * 31 + (int)this.mColourTab[i];
                }
                return tIntHash;
            }
        }

        /// <summary>
        /// Same null handling as the signal operator: both null is equal, one null is unequal,
        /// otherwise the typed Equals decides.
        /// </summary>
        public static bool operator ==(MWD7ConfigColours x, MWD7ConfigColours y)
        {
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }
            if (((object)x == null) || ((object)y == null))
            {
                return false;
            }

            return x.Equals(y);
        }

        public static bool operator !=(MWD7ConfigColours x, MWD7ConfigColours y)
        {
            return !(x == y);
        }
    }
}
