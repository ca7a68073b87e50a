/*
 * Encrypts and decrypts byte ranges in place with the Tiny Encryption Algorithm, using a 128-bit
 * key held as four 32-bit words. Both methods check the range, then walk it in 8-byte blocks. Each
 * block is read as two big-endian 32-bit halves y and z, run through 32 rounds and written back to
 * the same positions. Decrypt runs the rounds in reverse, so it restores data only when the
 * instance holds the same four key words that Encrypt used.
 */
using System;

namespace SecurityCoder
{
    public class TEA
    {
        // Get from http://en.wikipedia.org/wiki/Tiny_Encryption_Algorithm
        private const UInt32 DELTA = 0x9e3779b9;

        /// <summary>
        /// Key words 0 and 1 are mixed into y, and words 2 and 3 into z.
        /// </summary>
        private UInt32 mUIntKey0;
        private UInt32 mUIntKey1;
        private UInt32 mUIntKey2;
        private UInt32 mUIntKey3;

        public TEA(UInt32 tUIntKey0, UInt32 tUIntKey1, UInt32 tUIntKey2, UInt32 tUIntKey3)
        {
            mUIntKey0 = tUIntKey0;
            mUIntKey1 = tUIntKey1;
            mUIntKey2 = tUIntKey2;
            mUIntKey3 = tUIntKey3;
        }

        /// <summary>
        /// Returns false when the range runs past the array or length is not a multiple of 8.
        /// Otherwise it overwrites the range with ciphertext and returns true.
        /// </summary>
        public bool Encrypt(byte[] tByteTab, int index, int length)
        {
            if (index > tByteTab.Length || index + length > tByteTab.Length)
            {
                return false;
            }
            if ((length % 8) != 0)
            {
                return false;
            }
            int end = index + length;
            UInt32 y, z;
            UInt32 count = 0;
            // A do-while loop, so the body runs once before the end test.
            do
            {
                count = 0;
                /* set up */
                y = tByteTab[index];
                // Big-endian packing: bytes 01 02 03 04 give y = 0x01020304, and the next four
                // bytes give z the same way.
                y <<= 8;
                y += tByteTab[index + 1];
                y <<= 8;
                y += tByteTab[index + 2];
                y <<= 8;
                y += tByteTab[index + 3];

                z = tByteTab[index + 4];
                z <<= 8;
                z += tByteTab[index + 5];
                z <<= 8;
                z += tByteTab[index + 6];
                z <<= 8;
                z += tByteTab[index + 7];

                // count grows by DELTA each round. UInt32 addition wraps by default in C#, and
                // both the key mixing and the count depend on that modulo-2^32 arithmetic.
                for (Int32 i = 0; i < 32; i++) /* basic cycle start */
                {
                    count += DELTA;
                    // y is updated from z first, then z from the new y. Decrypt has to undo these
                    // steps in the opposite order.
                    y += ((z << 4) + mUIntKey0) ^ (z + count) ^ ((z >> 5) + mUIntKey1);
                    z += ((y << 4) + mUIntKey2) ^ (y + count) ^ ((y >> 5) + mUIntKey3);
                }  /* end cycle */
                // Writes the halves back big-endian: the low byte of z goes to index+7 and the
                // high byte of y to index.
                tByteTab[index + 7] = (byte)(z & 0xFF);
                z >>= 8;
                tByteTab[index + 6] = (byte)(z & 0xFF);
                z >>= 8;
                tByteTab[index + 5] = (byte)(z & 0xFF);
                z >>= 8;
                tByteTab[index + 4] = (byte)(z & 0xFF);
                tByteTab[index + 3] = (byte)(y & 0xFF);
                y >>= 8;
                tByteTab[index + 2] = (byte)(y & 0xFF);
                y >>= 8;
                tByteTab[index + 1] = (byte)(y & 0xFF);
                y >>= 8;
                tByteTab[index] = (byte)(y & 0xFF);
                index += 8;
            } while (index < end);
            return true;
        }

        /// <summary>
        /// Uses the same range and length checks and return values as Encrypt, but restores the
        /// plaintext in place.
        /// </summary>
        public bool Decrypt(byte[] tByteTab, int index, int length)
        {
            if (index > tByteTab.Length || index + length > tByteTab.Length)
            {
                return false;
            }
            if ((length % 8) != 0)
            {
                return false;
            }
            int end = index + length;
            /* set up */
            UInt32 y, z;
            // This is the count Encrypt reaches after its 32 additions of DELTA: 0x9E3779B9 × 32 =
            // 0x13C6EF3720, kept to 32 bits. Each decryption round therefore uses the same count
            // as the encryption round it undoes.
            UInt32 count = 0xc6ef3720;
            do
            {
                // Reset for every block, because each block was encrypted starting from count 0.
                count = 0xc6ef3720;
                y = tByteTab[index];
                y <<= 8;
                y += tByteTab[index + 1];
                y <<= 8;
                y += tByteTab[index + 2];
                y <<= 8;
                y += tByteTab[index + 3];

                z = tByteTab[index + 4];
                z <<= 8;
                z += tByteTab[index + 5];
                z <<= 8;
                z += tByteTab[index + 6];
                z <<= 8;
                z += tByteTab[index + 7];

                for (Int32 i = 0; i < 32; i++) /* basic cycle start */
                {
                    // Reverses one encryption round: z first, then y, then count steps back by
                    // DELTA. Each wrapped subtraction cancels the matching wrapped addition.
                    z -= ((y << 4) + mUIntKey2) ^ (y + count) ^ ((y >> 5) + mUIntKey3);
                    y -= ((z << 4) + mUIntKey0) ^ (z + count) ^ ((z >> 5) + mUIntKey1);
                    count -= DELTA;
                }
                tByteTab[index + 7] = (byte)(z & 0xFF);
                z >>= 8;
                tByteTab[index + 6] = (byte)(z & 0xFF);
                z >>= 8;
                tByteTab[index + 5] = (byte)(z & 0xFF);
                z >>= 8;
                tByteTab[index + 4] = (byte)(z & 0xFF);
                tByteTab[index + 3] = (byte)(y & 0xFF);
                y >>= 8;
                tByteTab[index + 2] = (byte)(y & 0xFF);
                y >>= 8;
                tByteTab[index + 1] = (byte)(y & 0xFF);
                y >>= 8;
                tByteTab[index] = (byte)(y & 0xFF);
                index += 8;
            } while (index < end);
            return true;
        }

    }
}
