/*
 * Holds a fixed array of PACMKeyMifareClassic keys, sized by KEYS_COUNT_MAX and filled at
 * construction.
 */
using System;

namespace TormeRa.Devices.NX
{
    /// <summary>
    /// Key store of the PAC-M reader: KEYS_COUNT_MAX Mifare classic keys.
    /// </summary>
    public class PACMKeyAll
    {
        protected PACMKeyMifareClassic[] mPACMKeyMifareClassicTab;

        public PACMKeyAll()
        {
            mPACMKeyMifareClassicTab = new PACMKeyMifareClassic[PACMKeyMifareClassic.KEYS_COUNT_MAX];
            for (int i = 0; i < mPACMKeyMifareClassicTab.Length; i++)
            {
                mPACMKeyMifareClassicTab[i] = new PACMKeyMifareClassic();
            }
        }

        /// <summary>
        /// Returns the stored array itself, so callers change keys in place; no entry is null.
        /// </summary>
        public PACMKeyMifareClassic[] KeyMifareClassic
        {
            get { return mPACMKeyMifareClassicTab; }
        }
    }
}
