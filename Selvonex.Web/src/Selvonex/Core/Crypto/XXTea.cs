/*
 * Encrypts and decrypts byte arrays with XXTEA. Bytes are packed little-endian into 32-bit words,
 * Encrypt appends one word that holds the plain length, and the rounds mix all the words in place.
 * Decrypt runs the rounds backwards, then ToBytes uses the last word to cut off the padding,
 * giving null when that word is out of range. The key is padded with zeros or cut to 16 bytes.
 * Ciphertext always has 4 * (ceil(n / 4) + 1) bytes, for example 12 bytes for a 5-byte input.
 */
using System;

namespace Selvonex.Core.Crypto
{
    /// <summary>
    /// XXTEA (corrected block TEA) over byte arrays. The plain length is stored in the last word,
    /// so Decrypt gives back exactly the bytes that were encrypted; data that does not decrypt to
    /// a valid length gives null. Only the first 16 bytes of the key are used.
    /// </summary>
    public static class XXTea
    {
        private const uint Delta = 0x9E3779B9;

        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            // An empty array comes back as the same instance, without encryption.
            if (data.Length == 0)
            {
                return data;
            }
            return ToBytes(Encrypt(ToWords(data, true), ToWords(FixKey(key), false)), false);
        }

        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            if (data.Length == 0)
            {
                return data;
            }
            // Encrypt output is made of whole words, at least one data word plus the length word,
            // so any other size cannot be valid.
            if (data.Length % 4 != 0 || data.Length < 8)
            {
                return null;
            }
            return ToBytes(Decrypt(ToWords(data, false), ToWords(FixKey(key), false)), true);
        }

        private static uint Mx(uint sum, uint y, uint z, int p, uint e, uint[] k)
        {
            return (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z));
        }

        private static uint[] Encrypt(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            uint z = v[n], y, sum = 0;
            // Short blocks get more rounds: 3 words give 6 + 52 / 3 = 23 rounds.
            int rounds = 6 + 52 / (n + 1);
            while (rounds-- > 0)
            {
                sum = unchecked(sum + Delta);
                uint e = (sum >> 2) & 3;
                int p;
                for (p = 0; p < n; p++)
                {
                    y = v[p + 1];
                    z = unchecked(v[p] += Mx(sum, y, z, p, e, k));
                }
                y = v[0];
                z = unchecked(v[n] += Mx(sum, y, z, p, e, k));
            }
            return v;
        }

        private static uint[] Decrypt(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            uint z, y = v[0];
            int rounds = 6 + 52 / (n + 1);
            // Delta is odd, so subtracting it once per round reaches zero after exactly the given
            // number of rounds. This undoes Encrypt's additions in reverse order.
            uint sum = unchecked((uint)(rounds * Delta));
            while (sum != 0)
            {
                uint e = (sum >> 2) & 3;
                int p;
                for (p = n; p > 0; p--)
                {
                    z = v[p - 1];
                    y = unchecked(v[p] -= Mx(sum, y, z, p, e, k));
                }
                z = v[n];
                y = unchecked(v[0] -= Mx(sum, y, z, p, e, k));
                sum = unchecked(sum - Delta);
            }
            return v;
        }

        private static byte[] FixKey(byte[] key)
        {
            var fixedKey = new byte[16];
            Array.Copy(key, fixedKey, Math.Min(16, key.Length));
            return fixedKey;
        }

        private static uint[] ToWords(byte[] data, bool includeLength)
        {
            int count = (data.Length + 3) / 4;
            var result = new uint[includeLength ? count + 1 : count];
            for (int i = 0; i < data.Length; i++)
            {
                // Byte i goes into word i / 4 at bit 8 * (i % 4). For example, bytes 01 02 03 04
                // 05 give the words 0x04030201 and 0x00000005.
                result[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
            }
            if (includeLength)
            {
                result[count] = (uint)data.Length;
            }
            return result;
        }

        private static byte[] ToBytes(uint[] data, bool includeLength)
        {
            int length = data.Length << 2;
            if (includeLength)
            {
                int stored = (int)data[data.Length - 1];
                // The stored length must fit in the data words and use at least one byte of the
                // last one: for 12 bytes of words, only 5 to 8 pass. The cast turns values above
                // int.MaxValue negative, and those are rejected here.
                if (stored < 0 || stored > length - 4 || stored <= length - 8)
                {
                    return null;
                }
                length = stored;
            }
            var result = new byte[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = (byte)(data[i >> 2] >> ((i & 3) << 3));
            }
            return result;
        }
    }
}
