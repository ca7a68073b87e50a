using System;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Object holding all Transponder config.
    /// </summary>
    public class MWD7ConfigTransponder : ICloneable
    {
        /// <summary>
        /// Enum representing all supported RFID transponders
        /// </summary>
        public enum TranspondersTypes
        {
            /// <summary>
            /// Unique (R/O)
            /// </summary>
            UNIQUE = 0x01,
            /// <summary>
            /// Q5 (R/W)
            /// </summary>
            Q5 = 0x02,
            /// <summary>
            /// HitaG (R/W)
            /// </summary>
            HITAG = 0x03,
            /// <summary>
            /// HID (R/O)
            /// </summary>
            HID = 0x04
        };


        #region Attributes

        /// <summary>
        /// Represent transponder type
        /// </summary>
        private TranspondersTypes mTransponderType = TranspondersTypes.UNIQUE;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigTransponder"/> class.
        /// </summary>
        public MWD7ConfigTransponder()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigTransponder"/> class.
        /// </summary>
        /// <param name="tByteTab">Bytes.</param>
        public MWD7ConfigTransponder(byte[] tByteTab)
        {
            // A null or empty array leaves the type at its default of UNIQUE.
            Bytes = tByteTab;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigTransponder"/> class.
        /// </summary>
        /// <param name="tMWD7ConfigTransponder">Original object.</param>
        public MWD7ConfigTransponder(MWD7ConfigTransponder tMWD7ConfigTransponder)
        {
            mTransponderType = tMWD7ConfigTransponder.mTransponderType;
        }

        #endregion

        #region Properties (public)

        /// <summary>
        /// Gets or sets the type of the transponder.
        /// </summary>
        /// <value>
        /// The type of the transponder.
        /// </value>
        public TranspondersTypes TransponderType
        {
            set { mTransponderType = value; }
            get { return mTransponderType; }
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
                if ((value == null) || (value.Length < 1)) return;
                // The byte is cast without validation, so values outside 0x01..0x04 are kept as
                // unnamed enum values and written back unchanged by the getter.
                mTransponderType = (TranspondersTypes)value[0];
            }
            get
            {
                // The transponder block is a single byte holding the enum value, for example HITAG
                // gives { 0x03 }.
                byte[] tByteTabReturn = new byte[1];
                tByteTabReturn[0] = (byte)mTransponderType;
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
            return new MWD7ConfigTransponder(this);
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
        public bool Equals(MWD7ConfigTransponder x)
        {
            if ((object)x == null) return false;
            if (x.mTransponderType != mTransponderType) return false;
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
            MWD7ConfigTransponder tMWD7ConfigTransponder = obj as MWD7ConfigTransponder;
            if ((object)tMWD7ConfigTransponder == null) return false;
            return Equals(tMWD7ConfigTransponder);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Built from the field that Equals compares.
            return (int)mTransponderType;
        }

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="x">First object.</param>
        /// <param name="y">Second object.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public static bool operator ==(MWD7ConfigTransponder x, MWD7ConfigTransponder y)
        {
            // Two null references compare equal here; a null against a non-null compares unequal
            // without calling Equals.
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
        public static bool operator !=(MWD7ConfigTransponder x, MWD7ConfigTransponder y)
        {
            return !(x == y);
        }

        #endregion
    }
}
