/*
 * Provides the hash and cipher used by the bookmarklet and fill-data code. Hash returns a
 * lowercase hex SHA-1 digest. Encrypt runs an RC4 keystream keyed by that hex hash of the key text
 * and Base64-encodes the result.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace iPhoneSyncWR
{
    public class CryptoTools
    {
        public static string Encrypt(string value, string key)
        {
            // A null or empty key returns the value unchanged, without Base64.
            if (string.IsNullOrEmpty(key))
                return value;

            byte[] bytes = Encoding.UTF8.GetBytes(value);
            // The cipher key is the 40 ASCII bytes of the hex digest, not the raw 20 digest bytes.
            byte[] keyBytes = Encoding.UTF8.GetBytes(Hash(key));

            RC4Encrypt(ref bytes, keyBytes);
            return Convert.ToBase64String(bytes);
        }

        public static string Hash(string msg)
        {
            SHA1 sha = new SHA1Managed();
            byte[] result = sha.ComputeHash(Encoding.UTF8.GetBytes(msg));
            // The 20-byte digest becomes 40 lowercase hex characters once BitConverter's dashes
            // are removed.
            return BitConverter.ToString(result).Replace("-", "").ToLower();
        }

        static void RC4Encrypt(ref byte[] bytes, byte[] key)
        {
            byte s;
            Int32 i, j;
            byte[] keys = new byte[256];
            byte[] s_box = new byte[256];

            for (i = 0; i < 256; i++)
            {
                // fill them up
                s_box[i] = (byte)i;
                // Key bytes repeat to fill 256 entries, so the key must be non-empty; Encrypt
                // always passes 40 bytes.
                keys[i] = key[i % key.GetLength(0)];
            }

            // reset for reuse
            j = 0;
            for (i = 0; i < 256; i++)
            {
                j = (j + s_box[i] + keys[i]) % 256;
                s = s_box[i];
                s_box[i] = s_box[j];
                s_box[j] = s;
            }

            i = j = 0;
            // Each byte is XORed in place with the next keystream byte, so running this again with
            // the same key restores the input.
            for (int x = 0; x < bytes.GetLength(0); x++)
            {
                // make sure we don't go outside array bound
                i = (i + 1) % 256;
                j = (j + s_box[i]) % 256;
                s = s_box[i];
                s_box[i] = s_box[j];
                s_box[j] = s;

                // Xor now
                Int32 letter = (s_box[i] + s_box[j]) % 256;
                bytes[x] ^= s_box[letter];
            }
        }

    }
}
