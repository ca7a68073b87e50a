/*
 * Holds the settings written to an MZ device: radio link parameters (baud rate, transmit power,
 * channel, network and device IDs) and an 8-byte key, each with a fixed big-endian byte layout
 * through its Bytes property. CoterEMConfigAll owns one of each and copies them on construction,
 * on Clone and on every property set, so two instances never share parts. Equality in all three
 * classes compares values, not references. The == operators and GetHashCode follow the same rule,
 * so equal configs hash alike. CoterEMConfigAll's equality delegates to the part types.
 */
using System;
using System.IO;
using TormeRa.Interfaces;

namespace TormeRa.Devices.MZ
{
    public class CoterEMConfigMiWi
    {
        public enum MiWiBaudrates : int
        {
            BPS_5K,
            BPS_10K,
            BPS_20K,
            BPS_40K,
            BPS_50K,
            BPS_66K,
            BPS_100K,
            BPS_200K,
        };
        public enum TXPower : int
        {
            DBM_PLUS_13,
            DBM_PLUS_10,
            DBM_PLUS_7,
            DBM_PLUS_4,
            DBM_PLUS_1,
            DBM_MINUS_2,
            DBM_MINUS_5,
            DBM_MINUS_8,
        };
        /// <summary>
        /// Only the top four bits of a channel are kept by the Channel setter, e.g. 0x2345ABCD
        /// becomes 0x20000000.
        /// </summary>
        public const uint CHANNEL_MASK = 0xf0000000;

        protected MiWiBaudrates mMiWiBaudrates = MiWiBaudrates.BPS_20K;
        protected TXPower mTXPower = TXPower.DBM_PLUS_10;
        /// <summary>
        /// The default channel 0x20000000 already fits within CHANNEL_MASK.
        /// </summary>
        protected uint mUIntChannel = 0x20000000;
        protected UInt16 mUShortNetworkID = 0x5555;
        protected int mIntDeviceID = -1;

        /// <summary>
        /// The default DeviceID is random in 0..Int32.MaxValue-1. The seed is taken from a new
        /// Guid.
        /// </summary>
        public CoterEMConfigMiWi()
        {
            // Seeding from a new Guid's hash means instances created in quick succession still get
            // different seeds.
            Random tRandom = new Random(Guid.NewGuid().GetHashCode());
            mIntDeviceID = (int)tRandom.Next(Int32.MaxValue);
        }

        /// <summary>
        /// All five fields are value types, so this copy shares nothing with the source.
        /// </summary>
        public CoterEMConfigMiWi(CoterEMConfigMiWi tCoterEMConfigMiWi)
        {
            this.mMiWiBaudrates = tCoterEMConfigMiWi.mMiWiBaudrates;
            this.mTXPower = tCoterEMConfigMiWi.mTXPower;
            this.mUIntChannel = tCoterEMConfigMiWi.mUIntChannel;
            this.mUShortNetworkID = tCoterEMConfigMiWi.mUShortNetworkID;
            this.mIntDeviceID = tCoterEMConfigMiWi.mIntDeviceID;
        }

        /// <summary>
        /// The array must hold at least the 12 bytes that the Bytes setter reads.
        /// </summary>
        public CoterEMConfigMiWi(byte[] tByteTab)
        {
            this.Bytes = tByteTab;
        }

        public MiWiBaudrates Baudrate
        {
            get { return this.mMiWiBaudrates; }
            set { this.mMiWiBaudrates = value; }
        }
        public TXPower Power
        {
            get { return this.mTXPower; }
            set { this.mTXPower = value; }
        }
        public UInt32 Channel
        {
            get { return this.mUIntChannel; }
            // The Bytes setter assigns mUIntChannel directly without this mask, so a channel read
            // from bytes keeps whatever low bits it carried.
            set { this.mUIntChannel = value & CHANNEL_MASK; }
        }
        public UInt16 NetworkID
        {
            get { return this.mUShortNetworkID; }
            set { this.mUShortNetworkID = value; }
        }
        public int DeviceID
        {
            get { return this.mIntDeviceID; }
            set { this.mIntDeviceID = value; }
        }

        /// <summary>
        /// Serialises to 12 bytes: DeviceID (4, most significant first), NetworkID (2), Channel
        /// (4), TXPower (1), Baudrate (1). With defaults, NetworkID 0x5555 gives 55 55, channel
        /// 0x20000000 gives 20 00 00 00, DBM_PLUS_10 gives 01 and BPS_20K gives 02.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                MemoryStream tMemoryStream = new MemoryStream();

                tMemoryStream.WriteByte((byte)(0xff & (this.mIntDeviceID >> 24)));
                tMemoryStream.WriteByte((byte)(0xff & (this.mIntDeviceID >> 16)));
                tMemoryStream.WriteByte((byte)(0xff & (this.mIntDeviceID >> 8)));
                tMemoryStream.WriteByte((byte)(0xff & (this.mIntDeviceID)));

                tMemoryStream.WriteByte((byte)(0xff & (this.mUShortNetworkID >> 8)));
                tMemoryStream.WriteByte((byte)(0xff & (this.mUShortNetworkID)));

                tMemoryStream.WriteByte((byte)(0xff & (this.mUIntChannel >> 24)));
                tMemoryStream.WriteByte((byte)(0xff & (this.mUIntChannel >> 16)));
                tMemoryStream.WriteByte((byte)(0xff & (this.mUIntChannel >> 8)));
                tMemoryStream.WriteByte((byte)(0xff & (this.mUIntChannel)));

                // Enums are written as their ordinal, so reordering either enum changes the bytes
                // on the wire.
                tMemoryStream.WriteByte((byte)mTXPower);
                tMemoryStream.WriteByte((byte)mMiWiBaudrates);
                
                return tMemoryStream.ToArray();
            }
            set
            {
                // Reads fields in the same order as the getter writes them, so get followed by set
                // round-trips. An array shorter than 12 throws IndexOutOfRangeException, and bytes
                // beyond the twelfth are ignored.
                int i = 0;
                // A first byte of 0x80 or above shifts into the sign bit, giving a negative
                // DeviceID.
                this.mIntDeviceID = value[i++];
                this.mIntDeviceID <<= 8;
                this.mIntDeviceID |= value[i++];
                this.mIntDeviceID <<= 8;
                this.mIntDeviceID |= value[i++];
                this.mIntDeviceID <<= 8;
                this.mIntDeviceID |= value[i++];

                this.mUShortNetworkID = value[i++];
                this.mUShortNetworkID <<= 8;
                this.mUShortNetworkID |= value[i++];

                this.mUIntChannel = value[i++];
                this.mUIntChannel <<= 8;
                this.mUIntChannel |= value[i++];
                this.mUIntChannel <<= 8;
                this.mUIntChannel |= value[i++];
                this.mUIntChannel <<= 8;
                this.mUIntChannel |= value[i++];

                // The casts do not check the value, so a byte outside the enum's range is stored
                // as an undefined enum value.
                this.mTXPower = (TXPower)value[i++];
                this.mMiWiBaudrates = (MiWiBaudrates)value[i++];
            }
        }

        #region other members

        public object Clone()
        {
            return new CoterEMConfigMiWi(this);
        }
        /// <summary>
        /// Value equality over all five fields. GetHashCode is computed from the same fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            CoterEMConfigMiWi tCoterEMConfigMiWi = obj as CoterEMConfigMiWi;

            if ((object)tCoterEMConfigMiWi == null)
            {
                return false;
            }

            // Calls the typed overload below, which compares all five fields.
            return Equals(tCoterEMConfigMiWi);

        }
        public bool Equals(CoterEMConfigMiWi tCoterEMConfigMiWi)
        {
            if ((object)tCoterEMConfigMiWi == null)
            {
                return false;
            }

            if (tCoterEMConfigMiWi.mMiWiBaudrates != this.mMiWiBaudrates)
            {
                return false;
            }
            if (tCoterEMConfigMiWi.mTXPower != this.mTXPower)
            {
                return false;
            }
            if (tCoterEMConfigMiWi.mUIntChannel != this.mUIntChannel)
            {
                return false;
            }
            if (tCoterEMConfigMiWi.mUShortNetworkID != this.mUShortNetworkID)
            {
                return false;
            }
            if (tCoterEMConfigMiWi.mIntDeviceID != this.mIntDeviceID)
            {
                return false;
            }

            return true;
        }
        public override int GetHashCode()
        {
            // NetworkID shifted by 16 and TXPower shifted by 8 move those fields away from the low
            // bits that Baudrate occupies. The unchecked cast lets channels above 0x7FFFFFFF
            // become negative instead of throwing.
            return this.mIntDeviceID ^ (this.mUShortNetworkID << 16) ^ unchecked((int)this.mUIntChannel)
                ^ ((int)this.mTXPower << 8) ^ (int)this.mMiWiBaudrates;
        }

        public static bool operator ==(CoterEMConfigMiWi x, CoterEMConfigMiWi y)
        {
            // Also handles both operands being null, which counts as equal.
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }

            if ((object)x == null || (object)y == null)
            {
                return false;
            }

            return x.Equals(y);
        }
        public static bool operator !=(CoterEMConfigMiWi x, CoterEMConfigMiWi y)
        {
            return !(x == y);
        }

        #endregion
    }
    public class CoterEMConfigKey
    {
        /// <summary>
        /// Always exactly 8 bytes, allocated by every constructor.
        /// </summary>
        protected byte[] mByteTabKey;

        public CoterEMConfigKey()
        {
            this.mByteTabKey = new byte[8];

            for (int i = 0; i < this.mByteTabKey.Length; i++)
            {
                this.mByteTabKey[i] = 0;
            }
        }

        /// <summary>
        /// Copies the bytes into a new array so the two keys never share storage.
        /// </summary>
        public CoterEMConfigKey(CoterEMConfigKey tCoterEMConfigKey)
        {
            this.mByteTabKey = new byte[8];

            for (int i = 0; i < this.mByteTabKey.Length; i++)
            {
                this.mByteTabKey[i] = tCoterEMConfigKey.mByteTabKey[i];
            }
        }

        public CoterEMConfigKey(byte[] tByteTab)
        {
            this.mByteTabKey = new byte[8];
            // The source needs at least 8 bytes; only the first 8 are used.
            this.Bytes = tByteTab;
        }

        /// <summary>
        /// The getter returns a copy, so changing the returned array does not alter this key.
        /// </summary>
        public byte[] Key
        {
            get
            {
                byte[] tByteTabKey = new byte[this.mByteTabKey.Length];

                for (int i = 0; i < this.mByteTabKey.Length; i++)
                {
                    tByteTabKey[i] = this.mByteTabKey[i];
                }
                return tByteTabKey;
            }
            set
            {
                // Copies the given bytes and zero-fills the rest. Null gives an all-zero key, a
                // 3-byte value leaves bytes 3 to 7 zero, and more than 8 bytes throws
                // IndexOutOfRangeException.
                int i = 0;

                if (value != null)
                {
                    for (i = 0; i < value.Length; i++)
                    {
                        this.mByteTabKey[i] = value[i];
                    }
                }
                // i continues from where the copy stopped, so only the tail is cleared.
                for (; i < this.mByteTabKey.Length; i++)
                {
                    this.mByteTabKey[i] = 0;
                }
            }
        }

        /// <summary>
        /// The serialised form is just the 8 raw key bytes.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                MemoryStream tMemoryStream = new MemoryStream();

                tMemoryStream.Write(this.mByteTabKey, 0, this.mByteTabKey.Length);

                return tMemoryStream.ToArray();
            }
            set
            {
                // Unlike Key, this setter requires at least 8 bytes. It neither pads nor accepts
                // null, and extra bytes are ignored.
                int i = 0;

                for (i = 0; i < this.mByteTabKey.Length; i++)
                {
                    this.mByteTabKey[i] = value[i];
                }
            }
        }

        #region other members

        public object Clone()
        {
            return new CoterEMConfigKey(this);
        }
        /// <summary>
        /// Compares the key byte by byte. The hash is built from the key bytes.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            CoterEMConfigKey tCoterEMConfigKey = obj as CoterEMConfigKey;

            if ((object)tCoterEMConfigKey == null)
            {
                return false;
            }

            return Equals(tCoterEMConfigKey);

        }
        public bool Equals(CoterEMConfigKey tCoterEMConfigKey)
        {
            if ((object)tCoterEMConfigKey == null)
            {
                return false;
            }

            // Both arrays are always 8 bytes, so this check passes for any two instances built
            // here.
            if (tCoterEMConfigKey.mByteTabKey.Length != this.mByteTabKey.Length)
            {
                return false;
            }

            for (int i = 0; i < this.mByteTabKey.Length; i++)
            {
                if (tCoterEMConfigKey.mByteTabKey[i] != this.mByteTabKey[i])
                {
                    return false;
                }
            }

            return true;
        }
        public override int GetHashCode()
        {
            // Each byte is XORed into one of four byte lanes (i % 4), so bytes 0 and 4 share a
            // lane. For example, a key whose only nonzero bytes are 01 at index 0 and 01 at index
            // 4 hashes to 8.
            int tIntHash = this.mByteTabKey.Length;

            for (int i = 0; i < this.mByteTabKey.Length; i++)
            {
                tIntHash ^= this.mByteTabKey[i] << ((i % 4) * 8);
            }
            return tIntHash;
        }
        public static bool operator ==(CoterEMConfigKey x, CoterEMConfigKey y)
        {
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }

            if ((object)x == null || (object)y == null)
            {
                return false;
            }

            return x.Equals(y);
        }
        public static bool operator !=(CoterEMConfigKey x, CoterEMConfigKey y)
        {
            return !(x == y);
        }
        #endregion
    }

    public class CoterEMConfigAll : ICloneable
    {
        protected CoterEMConfigMiWi mCoterEMConfigMiWi;
        protected CoterEMConfigKey mCoterEMConfigKey;

        public CoterEMConfigAll()
        {
            this.mCoterEMConfigMiWi = new CoterEMConfigMiWi();
            this.mCoterEMConfigKey = new CoterEMConfigKey();
        }

        public CoterEMConfigAll(CoterEMConfigAll tCoterEMConfigAll)
        {
            // Clone on each part builds a copy, so changes to the source afterwards do not reach
            // this instance.
            this.mCoterEMConfigMiWi = (CoterEMConfigMiWi)tCoterEMConfigAll.mCoterEMConfigMiWi.Clone();
            this.mCoterEMConfigKey = (CoterEMConfigKey)tCoterEMConfigAll.mCoterEMConfigKey.Clone();
        }

        /// <summary>
        /// The getter returns the held object itself, so changes made through it alter this config.
        /// The setter stores a copy, and a null value throws.
        /// </summary>
        public CoterEMConfigMiWi MiWi
        {
            get { return this.mCoterEMConfigMiWi; }
            set { this.mCoterEMConfigMiWi = (CoterEMConfigMiWi)value.Clone(); }
        }
        public CoterEMConfigKey Key
        {
            get { return this.mCoterEMConfigKey; }
            set { this.mCoterEMConfigKey = (CoterEMConfigKey)value.Clone(); }
        }

        #region other members

        public object Clone()
        {
            return new CoterEMConfigAll(this);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            CoterEMConfigAll tCoterEMConfigAll = obj as CoterEMConfigAll;

            if ((object)tCoterEMConfigAll == null)
            {
                return false;
            }

            return Equals(tCoterEMConfigAll);

        }
        public bool Equals(CoterEMConfigAll tCoterEMConfigAll)
        {
            if ((object)tCoterEMConfigAll == null)
            {
                return false;
            }

            // These != operators compare the parts by value through their Equals methods.
            if (tCoterEMConfigAll.mCoterEMConfigMiWi != this.mCoterEMConfigMiWi)
            {
                return false;
            }
            if (tCoterEMConfigAll.mCoterEMConfigKey != this.mCoterEMConfigKey)
            {
                return false;
            }

            return true;
        }
        public override int GetHashCode()
        {
            // A null part contributes 0 to the hash instead of throwing.
            return (((object)this.mCoterEMConfigMiWi == null) ? 0 : this.mCoterEMConfigMiWi.GetHashCode())
                ^ (((object)this.mCoterEMConfigKey == null) ? 0 : this.mCoterEMConfigKey.GetHashCode());
        }

        public static bool operator ==(CoterEMConfigAll x, CoterEMConfigAll y)
        {
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }

            if ((object)x == null || (object)y == null)
            {
                return false;
            }

            return x.Equals(y);
        }
        public static bool operator !=(CoterEMConfigAll x, CoterEMConfigAll y)
        {
            return !(x == y);
        }

        #endregion
    }
}
