using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Telranor
{
    /// <summary>
    /// Handles encrypting and decrypting our data.
    /// </summary>
    class Crypto
    {
        #region Constants

        private const string _encryptionKey = "AAECAwQFBgcICQoLDA0ODw==";
        private const string _encryptionVector = "AAECAwQFBgcICQoLDA0ODw==";

        #endregion

        #region Public Methods

        /// <summary>
        /// Encrypts a string.
        /// </summary>
        /// <param name="decryptedText">The text to be encrypted.</param>
        /// <returns>Finished encrypted text.</returns>
        public string EncryptText(string decryptedText)
        {
            // The decryptor in DecryptText must be built from the same algorithm, key and vector,
            // or every decryption there returns false.
            RC2CryptoServiceProvider RM = new RC2CryptoServiceProvider();

            ICryptoTransform ct = RM.CreateEncryptor(Convert.FromBase64String(_encryptionKey), Convert.FromBase64String(_encryptionVector));

            // Get a stream reference for the memory location.
            using (MemoryStream ms = new MemoryStream())
            {
                // Disposing the CryptoStream would also flush, but the result is read from ms
                // before that happens, so the explicit FlushFinalBlock is needed.
                using (CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write))
                {
                    // The source is taken as Unicode bytes.
                    byte[] sourceData = Encoding.Unicode.GetBytes(decryptedText);

                    // Write our data to the crypto stream.
                    cs.Write(sourceData, 0, sourceData.Length);

                    // Flush the final block.
                    cs.FlushFinalBlock();

                    // Now, get the byte stream and return it as a base64 encoded string.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Decrypts a string.
        /// </summary>
        /// <param name="encryptedText">The text to be decrypted.</param>
        /// <param name="defaultValue">The value to return in case the string can't be decrypted.</param>
        /// <returns>Decrypted text, or defaultValue if passed in encryptedText was not successfully
        /// decrypted.</returns>
        public string DecryptText(string encryptedText, string defaultValue)
        {
            // A null or empty input, bad base64 and a failed decryption all return defaultValue
            // here.
            string decryptedText;
            if (DecryptText(encryptedText, out decryptedText) == false)
                decryptedText = defaultValue;

            return decryptedText;
        }

        /// <summary>
        /// Decrypts a string.
        /// </summary>
        /// <param name="encryptedText">The text to be decrypted.</param>
        /// <param name="decryptedText">The decrypted text if success; otherwise, an empty string.</param>
        /// <returns>True if successful; otherwise, false.</returns>
        public bool DecryptText(string encryptedText, out string decryptedText)
        {
            // The out value must be set before any return, so failure always leaves an empty
            // string.
            decryptedText = "";

            if (String.IsNullOrEmpty(encryptedText))
                return false;

            // Any exception, such as bad base64, wrong padding or the wrong key, is turned into a
            // false result.
            try
            {
                ICryptoTransform ct = new RC2CryptoServiceProvider().CreateDecryptor(Convert.FromBase64String(_encryptionKey), Convert.FromBase64String(_encryptionVector));

                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(encryptedText)))
                {
                    using (CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Read))
                    {
                        List<byte> l_decryptedData = new List<byte>();
                        int b;

                        // Read back from our encrypted data stream.
                        do
                        {
                            // ReadByte returns -1 at the end of the stream, so only values 0 to
                            // 255 are added.
                            b = cs.ReadByte();
                            if (b != -1)
                                l_decryptedData.Add(Convert.ToByte(b));

                        } while (b != -1);

                        // We should have our decrypted data now.
                        decryptedText = Encoding.Unicode.GetString(l_decryptedData.ToArray());
                        return true;
                    }
                }
            }
            catch { return false; }
        }

        #endregion
    }
}
