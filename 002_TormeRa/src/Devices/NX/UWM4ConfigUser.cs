/*
 * Holds one user entry as a four-byte RFID and converts it to and from a six-byte record whose
 * last two bytes are always zero. A new user has every RFID byte set to 0xFF, which IsEmpty treats
 * as an empty slot. Equality, hashing and the operators depend only on those four bytes.
 */
using System;

namespace TormeRa.Devices.NX
{
    public class UWM4ConfigUser : ICloneable
    {
        public const int RFID_LENGTH = 4;
        public const int USERS_COUNT_MAX = 1000;
        public const int ADMINS_COUNT_MAX = 10;

        public const int INDEX_USER_MIN = 0;
        /// <summary>
        /// With 1000 entries and 10 admins, users take indices 0 to 989 and admins take 990 to 999.
        /// </summary>
        public const int INDEX_USER_MAX = (USERS_COUNT_MAX - ADMINS_COUNT_MAX) - 1;
        public const int INDEX_ADMIN_MIN = INDEX_USER_MAX + 1;
        public const int INDEX_ADMIN_MAX = USERS_COUNT_MAX - 1;

        #region Membres

        private byte[] mByteTabRFID;

        #endregion

        #region Constructeur

        public UWM4ConfigUser()
        {
            mByteTabRFID = new byte[RFID_LENGTH];

            for (var i = 0; i < mByteTabRFID.Length; i++)
            {
                mByteTabRFID[i] = 0xFF;
            }
        }

        public UWM4ConfigUser(byte[] tByteTab)
            : this()
        {
            // Runs after this() has filled the RFID with 0xFF, so a null or short array leaves an
            // empty user.
            Bytes = tByteTab;
        }

        public UWM4ConfigUser(UWM4ConfigUser tUWM4ConfigUser)
        {
            // Allocates a new array so the copy does not share RFID storage with the source.
            mByteTabRFID = new byte[RFID_LENGTH];

            for (var i = 0; i < mByteTabRFID.Length; i++)
            {
                mByteTabRFID[i] = tUWM4ConfigUser.mByteTabRFID[i];
            }
        }

        #endregion

        #region Properties

        public byte[] RFID
        {
            get
            {
                // Returns the stored array itself, so writing into the returned array changes this
                // user.
                return mByteTabRFID;
            }
            set
            {
                // A null array or one shorter than four bytes is ignored. Only the first four
                // bytes are copied, into the existing array.
                if ((value == null) || (value.Length < RFID_LENGTH))
                {
                    return;
                }

                for (var i = 0; i < RFID_LENGTH; i++)
                {
                    mByteTabRFID[i] = value[i];
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                foreach (var lByteRFID in mByteTabRFID)
                {
                    if (lByteRFID != 0xFF)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public byte[] Bytes
        {
            get
            {
                // The record is the four RFID bytes followed by two zero bytes.
                var lByteTab = new byte[RFID_LENGTH + 2];

                Buffer.BlockCopy(mByteTabRFID, 0, lByteTab, 0, RFID_LENGTH);

                lByteTab[4] = 0;
                lByteTab[5] = 0;

                return lByteTab;
            }
            set
            {
                // Reads only bytes 0 to 3, so the two trailing bytes of a record are ignored.
                if ((value == null) || (value.Length < RFID_LENGTH))
                {
                    return;
                }

                Buffer.BlockCopy(value, 0, mByteTabRFID, 0, RFID_LENGTH);
            }
        }

        #endregion

        #region Methocds

        public Object Clone()
        {
            return (new UWM4ConfigUser(this));
        }

        public bool Equals(UWM4ConfigUser x)
        {
            // If parameter is null, return false. 
            if ((object)x == null)
            {
                return false;
            }

            for (var i = 0; i < RFID_LENGTH; i++)
            {
                if (mByteTabRFID[i] != x.mByteTabRFID[i])
                {
                    return (false);
                }
            }

            return (true);
        }

        public override bool Equals(Object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to UWM4ConfigUser return false.
            var lUWM4ConfigUser = obj as UWM4ConfigUser;

            if ((object)lUWM4ConfigUser == null)
            {
                return false;
            }

            return Equals(lUWM4ConfigUser);
        }

        /// <summary>
        /// The hash comes from the RFID bytes, the same values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            // Packs the four bytes big-endian, so 12 34 56 78 gives 0x12345678 and an empty user
            // gives -1.
            return ((mByteTabRFID[0] << 24) | (mByteTabRFID[1] << 16) | (mByteTabRFID[2] << 8) | mByteTabRFID[3]);
        }

        /// <summary>
        /// The casts to object keep the null checks from calling this operator again.
        /// </summary>
        public static bool operator ==(UWM4ConfigUser x, UWM4ConfigUser y)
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

        public static bool operator !=(UWM4ConfigUser x, UWM4ConfigUser y)
        {
            return (!(x == y));
        }

        #endregion
    }
}
