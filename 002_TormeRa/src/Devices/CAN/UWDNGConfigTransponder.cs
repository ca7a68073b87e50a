using System;
using ObrivioUtilities;

namespace TormeRa.Devices.CAN
{   
    /// <summary>
    /// Holds the transponder card type a reader uses, together with its two-byte form.
    /// </summary>
    public class UWDNGConfigTransponder : ICloneable
    {
        /// <summary>
        /// The numeric values are what goes into the first byte of Bytes, so changing them changes
        /// what is exchanged through Bytes.
        /// </summary>
        public enum CardsTypes { [StringValueAttribute("Unique")]UNIQUE = 1, [StringValueAttribute("Q5")]Q5 = 2, [StringValueAttribute("HID")]HID = 3, [StringValueAttribute("HITAG")]HITAG = 4};

        private CardsTypes mCardType = CardsTypes.UNIQUE;

        public UWDNGConfigTransponder()
        {
        }

        public UWDNGConfigTransponder(UWDNGConfigTransponder tUWDNGConfigTransponder)
        {
            this.mCardType = tUWDNGConfigTransponder.mCardType;
        }

        public CardsTypes CardType
        {
            get { return mCardType; }
            set { mCardType = value; }
        }

        /// <summary>
        /// The getter always returns two bytes: the card type and a fixed 1.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] tByteTab = new byte[2];
                tByteTab[0] = (byte)mCardType;//Card type
                // The comment marks this byte as setting the card to be read all the time. It is
                // always sent as 1.
                tByteTab[1] = (byte)1;//Card reading all the time
                return tByteTab;
            }
            set
            {
                // A null array or one shorter than two bytes is ignored. Only the first byte is
                // used, and the second byte is never read back.
                if ((value != null) && (value.Length >= 2))
                {
                    // The byte is cast as it is, with no range check, so the stored value may not
                    // be one of the named card types.
                    mCardType = (CardsTypes)value[0];
                }
            }
        }

        #region ICloneable Membres

        public object Clone()
        {
            return (object)new UWDNGConfigTransponder(this);
        }

        #endregion

      
        #region Methodes d'égalité

        /// <summary>
        /// Two transponders are equal when their card types match.
        /// </summary>
        public bool Equals(UWDNGConfigTransponder x)
        {
            if ((object)x == null) return false;

            if (x.mCardType != this.mCardType) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to UWDNGConfigTransponder return false.
            UWDNGConfigTransponder tOther = obj as UWDNGConfigTransponder;
            if ((object)tOther == null)
            {
                return false;
            }

            // Return true if the fields match:
            return Equals(tOther);
        }

        public override int GetHashCode()
        {
            return (int)mCardType;
        }

        public static bool operator ==(UWDNGConfigTransponder x, UWDNGConfigTransponder y)
        {
            // If both are null, or both are same instance, return true.
            if (object.ReferenceEquals(x, y)) return true;

            // If one is null, but not both, return false.
            if (((object)x == null) || ((object)y == null)) return false;

            // Return true if the fields match:
            return x.Equals(y);
        }

        public static bool operator !=(UWDNGConfigTransponder x, UWDNGConfigTransponder y)
        {
            return !(x == y);
        }
        #endregion
    }
}
