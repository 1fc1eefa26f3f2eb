/*
 * Strings go through UTF-8, packing into little-endian 32-bit words, XXTEA rounds with a fixed
 * 16-byte key, and then Base64. Decrypt runs the same steps in reverse. Only the plaintext side
 * carries the byte count as an extra trailing word, and Decrypt checks that count against the word
 * count to reject input that does not match. Null and empty strings come back unchanged.
 */
using System;
using System.Text;

/// <summary>
/// XXTEA (Corrected Block TEA) over strings with the game's key: Encrypt gives Base64 of the
/// encrypted UTF-8 bytes, Decrypt reverses it. The byte length is kept in the last word, so any
/// length round-trips. The same input always gives the same output, so it also hides prefs keys.
/// </summary>
public static class Xxtea
{
    private const string Key = "FrontierWar#Xxtea";
    private const uint Delta = 0x9E3779B9;

    public static string Encrypt(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return data;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(data);
        uint[] v = EncryptWords(ToWords(bytes, true), KeyWords());
        // The words are written back without a length word, because the byte count is already
        // sealed inside the encrypted words.
        return Convert.ToBase64String(ToBytes(v, false));
    }

    public static string Decrypt(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return data;
        }
        byte[] bytes = Convert.FromBase64String(data);
        uint[] v = DecryptWords(ToWords(bytes, false), KeyWords());
        return Encoding.UTF8.GetString(ToBytes(v, true));
    }

    private static uint[] KeyWords()
    {
        byte[] key = new byte[16];
        byte[] raw = Encoding.UTF8.GetBytes(Key);
        // Key bytes past 16 are dropped and a shorter key is zero-padded, so there are always
        // exactly four key words.
        Array.Copy(raw, key, Math.Min(raw.Length, 16));
        return ToWords(key, false);
    }

    private static uint[] EncryptWords(uint[] v, uint[] k)
    {
        int n = v.Length - 1;
        if (n < 1)
        {
            return v;
        }
        uint z = v[n], y, sum = 0, e;
        // The round count shrinks as the data grows: 2 words give 6 + 52/2 = 32 rounds, while 14
        // words give 6 + 3 = 9.
        int p, q = 6 + 52 / (n + 1);
        while (q-- > 0)
        {
            sum = unchecked(sum + Delta);
            e = sum >> 2 & 3;
            for (p = 0; p < n; p++)
            {
                y = v[p + 1];
                z = unchecked(v[p] += Mx(sum, y, z, p, e, k));
            }
            y = v[0];
            // After the inner loop p equals n, so the last word's key index uses p = n, and the
            // decryption's first inner step uses the same value.
            z = unchecked(v[n] += Mx(sum, y, z, p, e, k));
        }
        return v;
    }

    private static uint[] DecryptWords(uint[] v, uint[] k)
    {
        int n = v.Length - 1;
        if (n < 1)
        {
            return v;
        }
        uint z, y = v[0], sum, e;
        int p, q = 6 + 52 / (n + 1);
        // Starts from the final sum of encryption, q times Delta wrapped to 32 bits, and steps
        // back one Delta per round. Delta is odd, so no smaller multiple wraps to zero, and the
        // loop runs exactly q times.
        sum = unchecked((uint)(q * Delta));
        while (sum != 0)
        {
            e = sum >> 2 & 3;
            // Words are undone from last to first, the reverse of the order in which encryption
            // added to them.
            for (p = n; p > 0; p--)
            {
                z = v[p - 1];
                y = unchecked(v[p] -= Mx(sum, y, z, p, e, k));
            }
            z = v[n];
            // Here p has fallen to 0, which matches the first inner step of an encryption round.
            y = unchecked(v[0] -= Mx(sum, y, z, p, e, k));
            sum = unchecked(sum - Delta);
        }
        return v;
    }

    private static uint Mx(uint sum, uint y, uint z, int p, uint e, uint[] k)
    {
        return unchecked((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (k[p & 3 ^ e] ^ z));
    }

    private static uint[] ToWords(byte[] data, bool includeLength)
    {
        // Rounds up, so 5 bytes give 2 words, and the second word holds only byte 4 in its low 8
        // bits.
        int n = (data.Length + 3) / 4;
        uint[] result = new uint[includeLength ? n + 1 : n];
        for (int i = 0; i < data.Length; i++)
        {
            // Byte i goes into word i/4 at bit 8*(i%4), so byte 5 lands in bits 8 to 15 of word 1.
            result[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
        }
        if (includeLength)
        {
            // The byte count in the extra last word lets ToBytes cut off the zero padding of the
            // final word.
            result[n] = (uint)data.Length;
        }
        return result;
    }

    private static byte[] ToBytes(uint[] data, bool includeLength)
    {
        int n = data.Length << 2;
        if (includeLength)
        {
            int m = (int)data[data.Length - 1];
            n -= 4;
            // The count must fit the data words. With 3 words, n becomes 8 and m must be 5 to 8,
            // and any other value means the key or the data did not match.
            if (m < n - 3 || m > n)
            {
                throw new FormatException("Not data encrypted with this key.");
            }
            n = m;
        }
        byte[] result = new byte[n];
        for (int i = 0; i < n; i++)
        {
            result[i] = (byte)(data[i >> 2] >> ((i & 3) << 3));
        }
        return result;
    }
}
