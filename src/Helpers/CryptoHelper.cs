using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class CryptoHelper
    {
        // Utilisation dans les données persistantes, si l'on change cette valeur les fichiers déjà cryptés ne pourront pas être déchifré.
        // Il faut dans se cas chercher toutes les credential encryptée sur disque et la re-cryper dans une nouvelle valeur
        // Ou alors garder les deux anciennes valeurs pour pouvoir continuer à les utilisé.
        public const string CredentialEncryptPass = "CREDENTIAL_ENCRYPT_PASSPHRASE";

        /// <summary>
        /// Encrypt and Decrypt must share this IV and passphrase, or stored ciphertext can no
        /// longer be read.
        /// </summary>
        private static readonly byte[] InitVectorBytes = Encoding.ASCII.GetBytes("vyi2l8e2e2dxigc8");

        // Taile de la clé qui est exigée par rijndael
        private const int Keysize = 256;

        /// <summary>
        /// Chiffre un string en utilisant l'algorithme Rijndael
        /// </summary>
        /// <param name="plainText"></param>
        /// <param name="passPhrase"></param>
        /// <returns></returns>
        public static string Encrypt(string plainText, string passPhrase = CredentialEncryptPass)
        {
            // Null and empty strings pass through unchanged, and Decrypt does the same, so they
            // round-trip.
            if (string.IsNullOrEmpty(plainText)) return plainText;

            try
            {
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                // The key depends only on the passphrase: 256 / 8 = 32 bytes, the same each time
                // for the same passphrase.
                byte[] keyBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(Keysize / 8);
                using (var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC })
                {
                    using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, InitVectorBytes))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                // Writes the padded final block; reading memoryStream before this
                                // would lose the tail.
                                cryptoStream.FlushFinalBlock();
                                return Convert.ToBase64String(memoryStream.ToArray());
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                // Null signals failure, distinct from the empty-string passthrough.
                return null;
            }
        }

        /// <summary>
        /// Déchifre un string en utilisant l'algorithme Rijndael
        /// </summary>
        /// <param name="cipherText"></param>
        /// <param name="passPhrase"></param>
        /// <returns></returns>
        public static string Decrypt(string cipherText, string passPhrase = CredentialEncryptPass)
        {
            if (string.IsNullOrEmpty(cipherText)) return cipherText;

            try
            {
                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
                byte[] keyBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(Keysize / 8);
                using (var symmetricKey = new RijndaelManaged { Mode = CipherMode.CBC })
                {
                    using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, InitVectorBytes))
                    {
                        using (var memoryStream = new MemoryStream(cipherTextBytes))
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                // Decrypted output is never longer than the ciphertext, so this
                                // buffer is large enough. Passing false stops the read at end of
                                // stream without throwing.
                                var plainTextBytes = new byte[cipherTextBytes.Length];
                                int decryptedByteCount = cryptoStream.ReadAtLeast(plainTextBytes, plainTextBytes.Length, false);
                                // Only the bytes actually produced are decoded; the rest of the
                                // buffer is unused.
                                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                // Bad Base64, a wrong passphrase or broken padding all end here as null.
                return null;
            }
        }
    }
}
