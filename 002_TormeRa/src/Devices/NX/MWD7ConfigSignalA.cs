using System;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Object holding all Signal A config
    /// </summary>
    public class MWD7ConfigSignalA : ICloneable
    {
        /// <summary>
        /// Enum representing all functions of signal 0
        /// </summary>
        public enum Functions
        {
            /// <summary>
            /// Selects how the three inputs are combined into one signal A output.
            /// </summary>
            OR = 0x00,
            AND = 0x01
        };
        /// <summary>
        /// Enum representing all outputs used for signal A
        /// </summary>
        public enum SignalsA
        {
            /// <summary>
            /// These index the four signal A outputs, which a port selects through OutputsSources
            /// SIGA_0..SIGA_3.
            /// </summary>
            SIGA_0 = 0x00,
            SIGA_1 = 0x01,
            SIGA_2 = 0x02,
            SIGA_3 = 0x03
        };

        #region Attributes

        private Functions mFunction;
        
        /// <summary>
        /// The inputs reuse the port output source list, so a signal A input can select another
        /// signal A or B output, or itself.
        /// </summary>
        private MWD7ConfigPort.OutputsSources mOutputSourceIn0;
        private MWD7ConfigPort.OutputsSources mOutputSourceIn1;
        private MWD7ConfigPort.OutputsSources mOutputSourceIn2;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigSignalA"/> class.
        /// </summary>
        public MWD7ConfigSignalA()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigSignalA"/> class.
        /// </summary>
        /// <param name="tByteTab">Bytes.</param>
        public MWD7ConfigSignalA(byte[] tByteTab)
        {
            // A null array or one shorter than 4 bytes leaves the defaults: OR with every input
            // PERMANENT_0.
            Bytes = tByteTab;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MWD7ConfigSignalA"/> class.
        /// </summary>
        /// <param name="tMWD7ConfigSignalA">Original object.</param>
        public MWD7ConfigSignalA(MWD7ConfigSignalA tMWD7ConfigSignalA)
            : this()
        {
            // Copies all four fields directly; none of them is validated.
            mFunction = tMWD7ConfigSignalA.mFunction;
            mOutputSourceIn0 = tMWD7ConfigSignalA.mOutputSourceIn0;
            mOutputSourceIn1 = tMWD7ConfigSignalA.mOutputSourceIn1;
            mOutputSourceIn2 = tMWD7ConfigSignalA.mOutputSourceIn2;
        }
        #endregion


        #region Properties (public)

        /// <summary>
        /// Gets or sets the function.
        /// </summary>
        /// <value>
        /// The function.
        /// </value>
        public Functions Function
        {
            set { mFunction = value; }
            get { return mFunction; }
        }

        /// <summary>
        /// Gets or sets the output source 1.
        /// </summary>
        /// <value>
        /// The output source 1.
        /// </value>
        public MWD7ConfigPort.OutputsSources In0
        {
            set { mOutputSourceIn0 = value; }
            get { return mOutputSourceIn0; }
        }
        /// <summary>
        /// Gets or sets the output source 2.
        /// </summary>
        /// <value>
        /// The output source 2.
        /// </value>
        public MWD7ConfigPort.OutputsSources In1
        {
            set { mOutputSourceIn1 = value; }
            get { return mOutputSourceIn1; }
        }
        /// <summary>
        /// Gets or sets the output source 3.
        /// </summary>
        /// <value>
        /// The output source 3.
        /// </value>
        public MWD7ConfigPort.OutputsSources In2
        {
            set { mOutputSourceIn2 = value; }
            get { return mOutputSourceIn2; }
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
                // Block layout: [0]=function, [1..3]=sources for In0, In1, In2; any bytes beyond
                // the fourth are ignored.
                if ((value == null) || (value.Length < 4)) return;
                mFunction = (Functions)value[0];
                // Each source byte is cast unchecked, so values above 0x11 stay as unnamed enum
                // values.
                mOutputSourceIn0 = (MWD7ConfigPort.OutputsSources)value[1];
                mOutputSourceIn1 = (MWD7ConfigPort.OutputsSources)value[2];
                mOutputSourceIn2 = (MWD7ConfigPort.OutputsSources)value[3];
            }
            get
            {
                // For example AND of IN_0, IN_1 and BUTTON gives { 0x01, 0x08, 0x09, 0x02 }.
                byte[] tByteTabReturn = new byte[4];
                tByteTabReturn[0] = (byte)mFunction;
                tByteTabReturn[1] = (byte)mOutputSourceIn0;
                tByteTabReturn[2] = (byte)mOutputSourceIn1;
                tByteTabReturn[3] = (byte)mOutputSourceIn2;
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
            return new MWD7ConfigSignalA(this);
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
        public bool Equals(MWD7ConfigSignalA x)
        {
            if ((object)x == null) return false;
            // The function and all three sources must match; swapping the order of the inputs
            // makes the objects unequal even for OR or AND.
            if (x.mFunction != mFunction) return false;
            if (x.mOutputSourceIn0 != mOutputSourceIn0) return false;
            if (x.mOutputSourceIn1 != mOutputSourceIn1) return false;
            if (x.mOutputSourceIn2 != mOutputSourceIn2) return false;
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
            MWD7ConfigSignalA tMWD7ConfigSignalA = obj as MWD7ConfigSignalA;
            if ((object)tMWD7ConfigSignalA == null) return false;
            return Equals(tMWD7ConfigSignalA);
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
            return ((int)mFunction << 24) ^ ((int)mOutputSourceIn0 << 16) ^ ((int)mOutputSourceIn1 << 8) ^ (int)mOutputSourceIn2;
        }

        /// <summary>
        /// Equal to overload.
        /// </summary>
        /// <param name="x">First object.</param>
        /// <param name="y">Second object.</param>
        /// <returns>
        /// True if equal
        /// </returns>
        public static bool operator ==(MWD7ConfigSignalA x, MWD7ConfigSignalA y)
        {
            // Two nulls are equal; the casts to object keep the null check from calling this
            // operator again.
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
        public static bool operator !=(MWD7ConfigSignalA x, MWD7ConfigSignalA y)
        {
            return !(x == y);
        }

        #endregion
    }
}
