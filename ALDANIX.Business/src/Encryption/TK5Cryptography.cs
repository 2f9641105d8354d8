/*
 * Encodes a string by turning each UTF-8 byte into a decimal number offset by an entry of a shared
 * integer table, and decodes it by subtracting the same entries. EncodeString draws a random start
 * index, writes it as the last "!"-separated token and prepends each shifted byte, so the tokens
 * run in reverse byte order. DecodeString reads the start index from the last token and walks the
 * tokens back to front, so both methods must share the table and the index arithmetic.
 */
using System;
using System.Threading;
using System.Security.Cryptography;
using System.Text;

namespace ALDANIX.Business.Encryption
{
    /// <summary>Encodes a plain text string into a cryptic sequence and decodes it back</summary>
    public sealed class TK5Cryptography
    {
        #region Fields

        static RandomNumberGenerator _rng = RandomNumberGenerator.Create();

        static int[] _encoder = new int[200]; // ENCODER_TABLE_PLACEHOLDER: supply the 200-entry encoding table

        #endregion

        /// <summary>Decodes a encoded cipher to a plain string</summary>
        /// <param name="value">Encoded string</param>
        /// <returns>Decodec plain string</returns>
        public static string DecodeString(string value)
        {
            if (value == string.Empty) return string.Empty;

            string retval = string.Empty;

            try
            {
                if (value.StartsWith("!"))
                {
                    var encoding = new UTF8Encoding();
                    var bits = value.Split(Convert.ToChar("!"));
                    int orderIndex = -1;

                    var orderLength = bits.Length - 1;
                    int orderPos = -1;

                    int.TryParse(bits[orderLength], out orderIndex);
                    // int.TryParse yields 0 for a non-numeric last token, so only a parsed
                    // negative index returns empty here.
                    if (orderIndex < 0) return string.Empty;

                    // For "hi" with index 7 the encoded form is "!(105+t[8])!(104+t[7])!7", so
                    // walking down from the second-to-last token pairs orderPos 0 with t[7].
                    for (int i = orderLength - 1; i >= 0; i--)
                    {
                        orderPos++;
                        // The leading "!" leaves an empty first token, which is visited last, so
                        // skipping it after incrementing orderPos shifts no earlier byte.
                        if (bits[i] == string.Empty) continue;
                        
                        // A difference outside 0 to 255 makes Convert.ToByte throw, and the catch
                        // then returns an empty string.
                        byte[] bin = new byte[1] { Convert.ToByte(Convert.ToInt32((Convert.ToInt32(bits[i]) - _encoder[orderIndex + orderPos]))) };
                        retval += encoding.GetString(bin);
                    }
                }
            }
            catch (Exception)
            {
                // failure return empty string
                return string.Empty;
            }

            return retval;
        }

        /// <summary>Encodes the plain string into random string giving different mix</summary>
        /// <param name="value">Plain string</param>
        /// <returns>Encoded string</returns>
        public static string EncodeString(string value)
        {
            if (value == string.Empty) return string.Empty;

            var encoding = new UTF8Encoding();
            var bits = encoding.GetBytes(value);

            Thread.Sleep(1);

            // Next excludes maxValue, so the index lies in 0 to 98.
            int orderIndex = Next(0, 99);

            string retval = "!" + orderIndex.ToString();

            int orderPos = -1;

            foreach (byte item in bits)
            {
                orderPos++;
                retval = "!" + (item + _encoder[orderIndex + orderPos]).ToString() + retval;
            }

            return retval;
        }

        /// <summary>Returns a random number defined with max and min</summary>
        /// <returns>int randomly drawn</returns>
        static int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue) throw new ArgumentOutOfRangeException("minValue");
            if (minValue == maxValue) return minValue;

            long diff = maxValue - minValue;
            byte[] bytes = new byte[4];

            while (true)
            {
                _rng.GetBytes(bytes);
                uint i = BitConverter.ToUInt32(bytes, 0);
                long max = (1 + (long)uint.MaxValue);
                long rem = max % diff;

                // This redraws the top remainder of the 2^32 range so each result is equally
                // likely; for diff 99, rem is 4, so values from 4294967292 up are drawn again.
                if (i < max - rem)
                {
                    return (int)(minValue + (i % diff));
                }
            }
        }

    }
}
