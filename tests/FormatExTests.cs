/*
 * Checks the string and account-number helpers of dorvaRel.Helpers against fixed inputs and
 * expected outputs. The cases cover character removal, entity decoding, Contains with a
 * comparison, letter-based date formatting, and the IBAN check-digit, validation and grouping
 * helpers. No case shares state with another.
 */
using System;
using dorvaRel.Helpers;
using Xunit;

namespace HelpersTests;

public class FormatExTests
{
    [Fact]
    public void CleanUps_RemoveTheirCharacters()
    {
        Assert.Equal("123456", "12 34\u00A056".RemoveSpaces());
        Assert.Equal("FV 1", "\"FV\" 1".RemoveQuotes());
        Assert.Equal("OBrien", "O'Brien".RemoveApostrophe());
        // RemoveWhitechars drops CR and LF but keeps spaces and tabs; the WithTabs variant drops
        // tabs as well.
        Assert.Equal("a b\tc", "a\r\n b\tc\n".RemoveWhitechars());
        Assert.Equal("a bc", "a\r\n b\tc\n".RemoveWhitecharsWithTabs());
    }

    [Fact]
    public void HtmlEntitysDecode_DecodesNamedAndNumericEntities()
    {
        Assert.Equal("Zapłata & \"FV\"", "Zap&#322;ata &amp; &quot;FV&quot;".HtmlEntitysDecode());
    }

    [Theory]
    [InlineData(StringComparison.OrdinalIgnoreCase, true)]
    [InlineData(StringComparison.Ordinal, false)]
    public void Contains_UsesGivenComparison(StringComparison cmp, bool expected)
    {
        Assert.Equal(expected, "Faktura FV 1".Contains("fv", cmp));
    }

    [Theory]
    [InlineData(9, 9, "d.M.Y", true, "09.09.2024")]
    [InlineData(3, 5, "y-M-d", false, "2024-3-5")]
    [InlineData(3, 5, "dd.MM.yyyy", true, "0505.0303.2024202420242024")] // every letter is replaced
    public void DateTimeToString_ReplacesLetters(int month, int day, string format, bool twoDigits, string expected)
    {
        // In "d.M.Y" with twoDigits, day and month are padded to two digits and Y gives the
        // four-digit year.
        Assert.Equal(expected, new DateTime(2024, month, day).DateTimeToString(format, twoDigits));
    }

    [Theory]
    [InlineData("109010140000071219812874", "61109010140000071219812874")]
    [InlineData("10901014071219812874", "61109010140000071219812874")] // 20 digits: four zeros inserted
    [InlineData("102010550000000000000004", "04102010550000000000000004")] // check digits below 10 are padded
    public void GetFullIBA_PrependsMod97CheckDigits(string bban, string expected)
    {
        Assert.Equal(expected, FormatEx.GetFullIBA(bban));
    }

    [Fact]
    public void GetFullIBA_RejectsNonDigits()
    {
        // A non-digit is rejected with FormatException rather than skipped.
        Assert.Throws<FormatException>(() => FormatEx.GetFullIBA("10901014000007121981287X"));
    }

    [Theory]
    [InlineData("PL61 1090 1014 0000 0712 1981 2874", true)]
    [InlineData("PL61 1090 1014 0000 0712 1981 287", false)]
    [InlineData("DE89 3704 0044 0532 0130 00", false)]
    public void IsIBANPL_Needs26Digits(string account, bool expected)
    {
        // Only exactly 26 digits pass: 25 digits fail, and so does a German account.
        Assert.Equal(expected, FormatEx.IsIBANPL(account));
    }

    [Theory]
    [InlineData("DE89 3704 0044 0532 0130 00", true)]
    [InlineData("PL61 1090 1014 0000 0712 1981 2874", false)]
    [InlineData("61109010140000071219812874", false)]
    [InlineData(" PL61 1090 1014 0000 0712 1981 2874", false)]
    public void IsIBANNONPL_NeedsForeignCountryPrefix(string account, bool expected)
    {
        // Only a non-PL two-letter prefix at the very start counts. PL, a bare number and a
        // leading space all give false.
        Assert.Equal(expected, FormatEx.IsIBANNONPL(account));
    }

    [Fact]
    public void GetIBANFormatedAccountNo_GroupsTwoThenFours()
    {
        Assert.Equal("61-1090-1014-0000-0712-1981-2874", FormatEx.GetIBANFormatedAccountNo("61109010140000071219812874", "-"));
        // A number shorter than the groups need throws ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => FormatEx.GetIBANFormatedAccountNo("6110901014"));
    }
}
