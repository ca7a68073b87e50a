// Stand-in for the maker's utility library: the text cipher the key list file is kept in.
using System;
using System.Security.Cryptography;
using System.Text;

namespace ObrivioUtilities
{
    /// <summary>
    /// AES (Rijndael, CBC) over UTF-8 text; the key is derived from the pass phrase and salt,
    /// the result is Base64.
    /// </summary>
    public static class RijndaelSimple
    {
        public static string Encrypt(string text, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            using (ICryptoTransform encryptor = Create(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize).CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Decrypt(string text, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            using (ICryptoTransform decryptor = Create(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize).CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static SymmetricAlgorithm Create(string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, Encoding.ASCII.GetBytes(saltValue), hashAlgorithm, passwordIterations);
            RijndaelManaged cipher = new RijndaelManaged { Mode = CipherMode.CBC };
            cipher.Key = password.GetBytes(keySize / 8);
            cipher.IV = Encoding.ASCII.GetBytes(initVector);
            return cipher;
        }
    }
}
