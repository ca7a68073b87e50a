/*
 * Holds the event trigger configuration: a byte of card-event flags and a two-bit set of edge
 * triggers for each value of the UWM4ConfigPort.Ports enumeration. The constructors size the port
 * array from that enumeration. PortTriggersInt and Bytes both pack it as two bits per port, with
 * port i at bits 2i and 2i+1. Bytes produces five bytes: the card flags, followed by the packed
 * port value as a big-endian 32-bit integer, and its setter reverses this. Clone and Equals copy
 * and compare the flags and every port entry.
 */
using System;

namespace TormeRa.Devices.NX
{
    public class UWM4ConfigEventsTrigger : ICloneable
    {
        [Flags]
        public enum CardTriggersFlags
        {
            MEMORY_FULL             = 0x40,
            CARD_DELETED            = 0x20,
            CARD_ADDED              = 0x10,
            CARD_MASTER             = 0x04,
            CARD_UNKNOWN            = 0x02,
            CARD_FROM_DB            = 0x01,
            NONE                    = 0x00
        }

        [Flags]
        public enum PortTriggersFlags
        {
            ON_FALLING_EDGE         = 0x02,
            ON_RISING_EDGE          = 0x01,
            NONE                    = 0x00
        }

        public const byte CARD_TRIGGER_FLAGS_MASK       = 0x77;
        public const byte PORT_TRIGGERS_FLAGS_MASK      = 0x03;

        #region Defaults
        /// <summary>
        /// Card triggers start empty.
        /// </summary>
        private CardTriggersFlags mCardTriggersFlags    = 0x00;
        private PortTriggersFlags[] mPortTriggersFlagsTab;
        #endregion

        #region Constructors
        public UWM4ConfigEventsTrigger()
        {
            // The array length follows the number of values Enum.GetValues returns for
            // UWM4ConfigPort.Ports, so adding a port there grows this table and the packed bit
            // field with it.
            mPortTriggersFlagsTab   = new PortTriggersFlags[System.Enum.GetValues(typeof(UWM4ConfigPort.Ports)).Length];
            for (int i = 0; i < mPortTriggersFlagsTab.Length; i++)
            {
                mPortTriggersFlagsTab[i] = PortTriggersFlags.NONE;
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor so the port array exists before the Bytes setter
        /// writes into it. Without the chain, the setter's loop would run against a null array.
        /// </summary>
        public UWM4ConfigEventsTrigger(byte[] tByteTab)
            : this()
        {
            Bytes                   = tByteTab;
        }

        public UWM4ConfigEventsTrigger(UWM4ConfigEventsTrigger tUWM4ConfigEventsTrigger)
        {
            mCardTriggersFlags = tUWM4ConfigEventsTrigger.mCardTriggersFlags;
            // Allocates a new array rather than sharing the source's, so a clone's port triggers
            // change independently of the original.
            mPortTriggersFlagsTab = new PortTriggersFlags[System.Enum.GetValues(typeof(UWM4ConfigPort.Ports)).Length];
            for (int i = 0; i < mPortTriggersFlagsTab.Length; i++)
            {
                mPortTriggersFlagsTab[i] = tUWM4ConfigEventsTrigger.mPortTriggersFlagsTab[i];
            }
        }
        #endregion

        #region Properties
        public CardTriggersFlags CardTriggers
        {
            get { return mCardTriggersFlags; }
            set { mCardTriggersFlags = value; }
        }

        public bool CardTriggersMemoryFull
        {
            get
            {
                if ((mCardTriggersFlags & CardTriggersFlags.MEMORY_FULL) != 0x00) return true;
                return false;
            }
            set
            {
                if (value) mCardTriggersFlags |= CardTriggersFlags.MEMORY_FULL;
                else mCardTriggersFlags &= ~CardTriggersFlags.MEMORY_FULL;
            }
        }

        public bool CardTriggersCardDeleted
        {
            get
            {
                if ((mCardTriggersFlags & CardTriggersFlags.CARD_DELETED) != 0x00) return true;
                return false;
            }
            set
            {
                if (value) mCardTriggersFlags |= CardTriggersFlags.CARD_DELETED;
                else mCardTriggersFlags &= ~CardTriggersFlags.CARD_DELETED;
            }
        }

        public bool CardTriggersCardAdded
        {
            get
            {
                if ((mCardTriggersFlags & CardTriggersFlags.CARD_ADDED) != 0x00) return true;
                return false;
            }
            set
            {
                if (value) mCardTriggersFlags |= CardTriggersFlags.CARD_ADDED;
                else mCardTriggersFlags &= ~CardTriggersFlags.CARD_ADDED;
            }
        }

        public bool CardTriggersCardMaster
        {
            get
            {
                if ((mCardTriggersFlags & CardTriggersFlags.CARD_MASTER) != 0x00) return true;
                return false;
            }
            set
            {
                if (value) mCardTriggersFlags |= CardTriggersFlags.CARD_MASTER;
                else mCardTriggersFlags &= ~CardTriggersFlags.CARD_MASTER;
            }
        }

        public bool CardTriggersCardUnknown
        {
            get
            {
                if ((mCardTriggersFlags & CardTriggersFlags.CARD_UNKNOWN) != 0x00) return true;
                return false;
            }
            set
            {
                if (value) mCardTriggersFlags |= CardTriggersFlags.CARD_UNKNOWN;
                else mCardTriggersFlags &= ~CardTriggersFlags.CARD_UNKNOWN;
            }
        }

        public bool CardTriggersCardFromDB
        {
            get
            {
                if ((mCardTriggersFlags & CardTriggersFlags.CARD_FROM_DB) != 0x00) return true;
                return false;
            }
            set
            {
                if (value) mCardTriggersFlags |= CardTriggersFlags.CARD_FROM_DB;
                else mCardTriggersFlags &= ~CardTriggersFlags.CARD_FROM_DB;
            }
        }

        public PortTriggersFlags[] PortTriggers
        {
            // Returns the live array, so writing an element through it changes this instance's
            // configuration directly.
            get { return mPortTriggersFlagsTab; }
        }

        /// <summary>
        /// Uses the same two-bit packing as Bytes, exposed within the assembly as a plain int
        /// without the card flags.
        /// </summary>
        internal int PortTriggersInt
        {
            get
            {
                int tInt = 0;
                for (int i = 0; i < mPortTriggersFlagsTab.Length; i++)
                {
                    // Each port takes two bits. For example, port 0 with ON_RISING_EDGE (0x01) and
                    // port 1 with ON_FALLING_EDGE (0x02) give 0x01 | 0x02 << 2 = 0x09.
                    tInt |= (int)mPortTriggersFlagsTab[i] << (i * 2);
                }
                return tInt;
            }
            set
            {
                int tInt = value;
                for (int i = 0; i < mPortTriggersFlagsTab.Length; i++)
                {
                    // The mask keeps two bits per port, so no value above 0x03 enters the table
                    // through this path.
                    mPortTriggersFlagsTab[i] = (PortTriggersFlags)((tInt >> (i * 2)) & PORT_TRIGGERS_FLAGS_MASK);
                }
            }
        }

        public byte[] Bytes
        {
            get 
            {
                byte[] tTab = new byte[5];
                tTab[0] = (byte)mCardTriggersFlags;
                int tInt = 0;
                for (int i = 0; i < mPortTriggersFlagsTab.Length; i++)
                {
                    tInt |= (int)mPortTriggersFlagsTab[i] << (i * 2);
                }
                // Writes the packed value most significant byte first, so the 0x09 example becomes
                // 0x00, 0x00, 0x00, 0x09 in bytes 1 to 4.
                tTab[1] = (byte)((tInt >> 24) & 0xff);
                tTab[2] = (byte)((tInt >> 16) & 0xff);
                tTab[3] = (byte)((tInt >> 8) & 0xff);
                tTab[4] = (byte)(tInt & 0xff);
                return tTab;
            }
            set 
            {
                if (value != null && value.Length >= 5)
                {
                    // The card flags byte is cast without masking, so bits not named in
                    // CardTriggersFlags are kept as well.
                    mCardTriggersFlags = (CardTriggersFlags)value[0];
                    int tInt = 0;
                    // Rebuilds the 32-bit value by shifting in bytes 1 to 4 in order, the reverse
                    // of the getter.
                    tInt |= value[1];
                    tInt <<= 8;
                    tInt |= value[2];
                    tInt <<= 8;
                    tInt |= value[3];
                    tInt <<= 8;
                    tInt |= value[4];
                    for (int i = 0; i < mPortTriggersFlagsTab.Length; i++)
                    {
                        mPortTriggersFlagsTab[i] = (PortTriggersFlags)((tInt >> (i * 2)) & PORT_TRIGGERS_FLAGS_MASK);
                    }
                }
            }
        }
        #endregion

        #region Methods
        public object Clone()
        {
            return new UWM4ConfigEventsTrigger(this);
        }

        public bool Equals(UWM4ConfigEventsTrigger x)
        {
            // Nulls not accepted here
            if ((object)x == null) return false;

            if (x.mCardTriggersFlags != mCardTriggersFlags) return false;
            // Both arrays are sized from the same enumeration, so using x's length also covers
            // every entry of this instance.
            for (int i = 0; i < x.mPortTriggersFlagsTab.Length; i ++)
            {
                if (x.mPortTriggersFlagsTab[i] != mPortTriggersFlagsTab[i]) return false;
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            // Nulls do not accepted
            if (obj == null) return false;

            // Try case it against its relative class
            UWM4ConfigEventsTrigger x = obj as UWM4ConfigEventsTrigger;
            if ((object)x == null) return false;

            return Equals(x);
        }

        public override int GetHashCode()
        {
            // Hashes only the card flags. Instances that differ only in their port triggers share
            // a hash, which still agrees with Equals.
            return (int)mCardTriggersFlags;
        }

        public static bool operator ==(UWM4ConfigEventsTrigger x, UWM4ConfigEventsTrigger y)
        {
            if (Object.ReferenceEquals(x, y)) return true;

            if ((object)x == null || (object)y == null) return false;

            return x.Equals(y);
        }

        public static bool operator !=(UWM4ConfigEventsTrigger x, UWM4ConfigEventsTrigger y)
        {
            return (!(x == y));
        }
        #endregion
    }
}
