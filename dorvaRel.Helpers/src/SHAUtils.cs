/*
 * Computes HMAC-SHA1 and SHA-1 over 32-bit int words, treating each character of a string as one
 * byte. core_hmac_sha1 packs key and data with str2binb and XORs the key into inner and outer
 * pads. It then runs core_sha1 twice: over the inner pad plus the data, then over the outer pad
 * plus the inner hash. GetBytes turns the five result words into 20 bytes. hex2data makes a
 * byte-per-char string from hex, so a hex key can be passed in.
 */
using System;
using System.Net.Http;
using System.IO;
using System.Security.Cryptography;
using System.Security;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto;
using System.Text;
namespace dorvaRel.Helpers
{
    public static class SHAUtils
    {
        const byte chrsz = 8;
        /// <summary>
        /// Packs four chars per int, first char in the high byte, so "abcd" gives 0x61626364. An
        /// empty string gives an empty array, because (0 - 8) &gt;&gt; 5 is -1.
        /// </summary>
        private static int[] str2binb(string str)
        {
            int[] bin = new int[((str.Length * chrsz - chrsz) >> 5) + 1];
            int mask = (1 << chrsz) - 1;

            for (int i = 0; i < str.Length * chrsz; i += chrsz)
            {
                bin[i >> 5] |= (str[i / chrsz] & mask) << (24 - (i % 32));
            }

            return bin;
        }

        /// <summary>
        /// A key over 64 chars (more than 16 words) throws instead of being hashed down first.
        /// Shorter keys are zero-padded to 16 words.
        /// </summary>
        public static int[] core_hmac_sha1(string key, string data)
        {
            int[] bkey = str2binb(key);

            if (bkey.Length > 16)
            {
                throw new Exception("core_hmac_sha1 > 16");
            }

            int[] ipad = new int[16], opad = new int[16];
            for (int i = 0; i < 16; i++)
            {
                int x = 0;
                if (i < bkey.Length)
                {
                    x = bkey[i];
                }
                ipad[i] = x ^ 0x36363636;
                opad[i] = x ^ 0x5C5C5C5C;
            }

            int[] buffer = str2binb(data);
            int[] combined = new int[ipad.Length + buffer.Length];
            Buffer.BlockCopy(ipad, 0, combined, 0, ipad.Length * 4);
            // The offset is in bytes: the 16 pad words take 64 bytes, so the data starts the
            // second 512-bit block.
            Buffer.BlockCopy(buffer, 0, combined, 64, buffer.Length * 4);

            // The length is in bits: 512 for the pad block plus 8 per data char.
            int[] hash = core_sha1(combined, 512 + data.Length * chrsz);

            int[] combined2 = new int[opad.Length + hash.Length];
            Buffer.BlockCopy(opad, 0, combined2, 0, opad.Length * 4);
            Buffer.BlockCopy(hash, 0, combined2, 64, hash.Length * 4);

            return core_sha1(combined2, 512 + 160);
        }

        /// <summary>
        /// Grows x to whole 512-bit blocks, sets a 1 bit just after the message, and stores len (in
        /// bits) in the last word. For len 672, index is ((672 + 64) &gt;&gt; 9 &lt;&lt; 4) + 15 =
        /// 31, which gives two blocks.
        /// </summary>
        public static int[] core_sha1(int[] x, int len)
        {
            int index = ((len + 64 >> 9) << 4) + 15;
            int[] arrx = new int[index + 1];

            for (int i = 0; i < x.Length; i++)
            {
                arrx[i] = x[i];
            }

            x = arrx;
            // For len 672 this sets word 21 to 0x80 << 24. Only the low 32 bits of the length are
            // stored.
            x[len >> 5] |= 0x80 << (24 - len % 32);
            x[index] = len;

            int[] w = new int[80];
            // These are the SHA-1 standard's start words, written as signed ints.
            int a = 1732584193;
            int b = -271733879;
            int c = -1732584194;
            int d = 271733878;
            int e = -1009589776;
            for (int i = 0; i < x.Length; i += 16)
            {
                int olda = a;
                int oldb = b;
                int oldc = c;
                int oldd = d;
                int olde = e;

                for (int j = 0; j < 80; j++)
                {
                    if (j < 16)
                    {
                        w[j] = x[i + j];
                    }
                    else
                    {
                        // Expands 16 block words to 80.
                        w[j] = rol(w[j - 3] ^ w[j - 8] ^ w[j - 14] ^ w[j - 16], 1);
                    }
                    int t = safe_add(safe_add(rol(a, 5), sha1_ft(j, b, c, d)),
                                     safe_add(safe_add(e, w[j]), sha1_kt(j)));

                    e = d;
                    d = c;
                    c = rol(b, 30);
                    b = a;
                    a = t;
                }

                // Each block's result is added to the state it started from.
                a = safe_add(a, olda);
                b = safe_add(b, oldb);
                c = safe_add(c, oldc);
                d = safe_add(d, oldd);
                e = safe_add(e, olde);
            }
            return new int[] { a, b, c, d, e };
        }

        /// <summary>
        /// BitConverter gives the low byte first on little-endian machines, so reversing makes each
        /// word big-endian: 0x01020304 becomes 01 02 03 04.
        /// </summary>
        public static byte[] GetBytes(int[] hash)
        {
            byte[] arr;

            using (MemoryStream ms = new MemoryStream())
            {
                for (int i = 0; i < hash.Length; i++)
                {
                    ms.Write(ReverseBytes(BitConverter.GetBytes(hash[i])), 0, 4);
                }
                arr = ms.ToArray();
            }

            return arr;
        }

        private static byte[] ReverseBytes(byte[] inArray)
        {
            byte temp;
            int highCtr = inArray.Length - 1;

            for (int ctr = 0; ctr < inArray.Length / 2; ctr++)
            {
                temp = inArray[ctr];
                inArray[ctr] = inArray[highCtr];
                inArray[highCtr] = temp;
                highCtr -= 1;
            }
            return inArray;
        }

        /// <summary>
        /// Round functions: choose for rounds 0-19, parity for 20-39 and 60-79, and majority for
        /// 40-59.
        /// </summary>
        private static int sha1_ft(int t, int b, int c, int d)
        {
            if (t < 20)
            {
                return (b & c) | ((~b) & d);
            }

            if (t < 40)
            {
                return b ^ c ^ d;
            }

            if (t < 60)
            {
                return (b & c) | (b & d) | (c & d);
            }

            return b ^ c ^ d; // t < 80
        }

        private static int sha1_kt(int t)
        {
            if (t < 20)
            {
                return 1518500249;
            }
            else if (t < 40)
            {
                return 1859775393;
            }
            else if (t < 60)
            {
                return -1894007588;
            }
            else
            {
                return -899497514;
            }
        }

        /// <summary>
        /// Adds in 16-bit halves, which matches 32-bit wrapping addition and cannot throw even in a
        /// checked context.
        /// </summary>
        private static int safe_add(int x, int y)
        {
            int lsw = (x & 0xFFFF) + (y & 0xFFFF);
            int msw = (x >> 16) + (y >> 16) + (lsw >> 16);
            return (msw << 16) | (lsw & 0xFFFF);
        }

        /// <summary>
        /// The uint cast makes the right shift fill with zeros rather than copies of the sign bit.
        /// </summary>
        private static int rol(int num, int cnt)
        {
            return (num << cnt) | (int)((uint)num >> (32 - cnt));
        }

        /// <summary>
        /// Turns each hex pair into one char with that code, so "4142" gives "AB". An odd length
        /// makes the last Substring throw.
        /// </summary>
        public static string hex2data(string hex)
        {
            string binStr = "";
            for (int i = 0; i < hex.Length; i += 2)
                binStr += Convert.ToChar(Convert.ToInt32(hex.Substring(i, 2), 16));

            return binStr;
        }
    }
}
