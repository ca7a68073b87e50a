using System;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Key store of the PAC-P reader: KEYS_COUNT_MAX Mifare classic keys and KEYS_COUNT_MAX AES/3DES keys.
    /// </summary>
    public class PACPKeyAll
    {
        protected PACPKeyMifareClassic[] mPACPKeyMifareClassicTab;
        protected PACPKeyAES3DES[] mPACPKeyAES3DESTab;

        public PACPKeyAll()
        {
            mPACPKeyMifareClassicTab = new PACPKeyMifareClassic[PACPKeyMifareClassic.KEYS_COUNT_MAX];
            for (int i = 0; i < mPACPKeyMifareClassicTab.Length; i++)
            {
                mPACPKeyMifareClassicTab[i] = new PACPKeyMifareClassic();
            }
            mPACPKeyAES3DESTab = new PACPKeyAES3DES[PACPKeyAES3DES.KEYS_COUNT_MAX];
            for (int i = 0; i < mPACPKeyAES3DESTab.Length; i++)
            {
                mPACPKeyAES3DESTab[i] = new PACPKeyAES3DES();
            }
        }

        public PACPKeyMifareClassic[] KeyMifareClassic
        {
            get { return mPACPKeyMifareClassicTab; }
        }

        public PACPKeyAES3DES[] KeyAES3DES
        {
            get { return mPACPKeyAES3DESTab; }
        }
    }

    /// <summary>
    /// AES/3DES key (16 bytes, all 0x00 when new).
    /// </summary>
    public class PACPKeyAES3DES
    {
        public const int KEY_LENGTH = 16;
        public const int KEYS_COUNT_MAX = 32;

        private byte[] mByteTabKey = new byte[KEY_LENGTH];

        /// <summary>
        /// Copy of the key bytes; a shorter or null value is ignored.
        /// </summary>
        public byte[] Bytes
        {
            get { return (byte[])mByteTabKey.Clone(); }
            set
            {
                if (value != null && value.Length >= KEY_LENGTH)
                {
                    Buffer.BlockCopy(value, 0, mByteTabKey, 0, KEY_LENGTH);
                }
            }
        }
    }
}
