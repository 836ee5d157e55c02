/*
 * Checks SHAUtils' SHA-1 and HMAC-SHA1 routines, which work on arrays of 32-bit words. hex2data
 * turns hex text into a string holding one char per byte. core_sha1 and core_hmac_sha1 return
 * words, and GetBytes turns those words into bytes for printing. The results are compared with
 * published test vectors and with the HMACSHA1 class in .NET.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using dorvaRel.Helpers;
using Xunit;

namespace HelpersTests;

public class SHAUtilsTests
{
    /// <summary>
    /// The bytes from GetBytes are printed as lower-case pairs, the same form as the expected
    /// digests.
    /// </summary>
    static string Hex(int[] words) => string.Concat(SHAUtils.GetBytes(words).Select(b => b.ToString("x2")));

    static string Hmac(string key, string data) => Hex(SHAUtils.core_hmac_sha1(key, data));

    [Theory] // RFC 2202 test cases 1-3
    [InlineData("0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b0b", "4869205468657265", "b617318655057264e28bc0b6fb378c8ef146be00")]
    [InlineData("4a656665", "7768617420646f2079612077616e7420666f72206e6f7468696e673f", "effcdf6ae5eb2fa2d27416d5f184df9c259a7c79")]
    [InlineData("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa", "dddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddddd", "125d7342b9ac11cd91a39af48aa17b4f63f175d3")]
    public void CoreHmacSha1_MatchesRfc2202(string keyHex, string dataHex, string expected)
    {
        Assert.Equal(expected, Hmac(SHAUtils.hex2data(keyHex), SHAUtils.hex2data(dataHex)));
    }

    [Fact]
    public void CoreHmacSha1_KeepsOnlyLowByteOfEachChar()
    {
        // The low byte of U+0165 is 0x65, the same as 'e', so this key acts as "Jefe". It must
        // give the digest of the second RFC case, which shows that the high byte 0x01 is dropped.
        Assert.Equal("effcdf6ae5eb2fa2d27416d5f184df9c259a7c79", Hmac("Jef\u0165", "what do ya want for nothing?"));
    }

    [Fact]
    public void CoreHmacSha1_AcceptsBlockSizeKeyAndRejectsLonger()
    {
        // A 64-character key fills one SHA-1 block exactly. The chars 0..63 match the byte key
        // given to HMACSHA1 one for one.
        var key = new string(Enumerable.Range(0, 64).Select(i => (char)i).ToArray());
        var data = new string('x', 60);
        var expected = new HMACSHA1(Enumerable.Range(0, 64).Select(i => (byte)i).ToArray())
            .ComputeHash(data.Select(c => (byte)c).ToArray());
        Assert.Equal(string.Concat(expected.Select(b => b.ToString("x2"))), Hmac(key, data));
        // One more character, 65 in all, is rejected. The limit sits between 64 and 65 characters,
        // and 16 four-byte words hold exactly 64 bytes.
        Assert.Equal("core_hmac_sha1 > 16", Assert.Throws<Exception>(() => SHAUtils.core_hmac_sha1(key + "x", data)).Message);
    }

    [Theory] // FIPS 180 examples: one block, and padding that spills into a second block
    [InlineData("abc", "a9993e364706816aba3e25717850c26c9cd0d89d")]
    [InlineData("abcdbcdecdefdefgefghfghighijhijkijkljklmklmnlmnomnopnopq", "84983e441c3bd26ebaae4aa1f95129e5e54670f1")]
    public void CoreSha1_HashesBigEndianWords(string text, string expected)
    {
        // Takes the ceiling of length/4. For "abc" this gives (3+3)/4 = 1 word.
        var words = new int[(text.Length + 3) / 4];
        // Packs the chars big-endian, so "abc" becomes 0x61626300. The bit length follows: 24 for
        // "abc", and 448 for the 56-char text. That leaves no room for the padding bit and the
        // 64-bit length inside one 512-bit block, so a second block is needed.
        for (int i = 0; i < text.Length; i++) words[i / 4] |= text[i] << (24 - 8 * (i % 4));
        Assert.Equal(expected, Hex(SHAUtils.core_sha1(words, text.Length * 8)));
    }

    [Fact]
    public void Hex2Data_DecodesPairsAndRejectsOddLength()
    {
        Assert.Equal("Jefe\n\u00ff", SHAUtils.hex2data("4A6566650aff"));
        // A single trailing digit is not ignored; it throws instead.
        Assert.Throws<ArgumentOutOfRangeException>(() => SHAUtils.hex2data("4a6"));
    }
}
