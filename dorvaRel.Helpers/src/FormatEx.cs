/*
 * String and date helpers written as extension and static methods. They strip spaces, quotes, line
 * breaks and tabs, decode HTML entities, search with a chosen comparison, fill a date pattern, and
 * check, build and group account numbers. The account methods share no state and can be used
 * separately: for example, GetFullIBA yields a 26-character number that GetIBANFormatedAccountNo
 * can split into groups.
 */
using System;
using System.Web;
using System.Text.RegularExpressions;

namespace dorvaRel.Helpers
{
    public static class FormatEx
    {
        /// <summary>
        /// Also strips U+00A0 no-break spaces, which a plain Replace(" ") would leave in pasted
        /// text.
        /// </summary>
        public static string RemoveSpaces(this string s)
        {
            return s.Replace(" ", String.Empty)
                .Replace("\u00A0", String.Empty);
        }

        public static string RemoveQuotes(this string s)
        {
            return s.Replace("\"", String.Empty);
        }

        public static string RemoveApostrophe(this string s)
        {
            return s.Replace("\'", String.Empty);
        }

        public static string RemoveWhitechars(this string s)
        {
            return s.Replace("\n", string.Empty).Replace("\r", string.Empty);
        }

        public static string RemoveWhitecharsWithTabs(this string s)
        {
            return RemoveWhitechars(s).Replace("\t", string.Empty);
        }

        public static string HtmlEntitysDecode(this string s)
        {
            return HttpUtility.HtmlDecode(s);
        }

        /// <summary>
        /// An empty cont yields true, since IndexOf returns 0 for it.
        /// </summary>
        public static Boolean Contains(this String source, String cont, StringComparison compare)
        {
            return source.IndexOf(cont, compare) >= 0;
        }

        /// <summary>
        /// Each Y, y, M and d in format is replaced by the whole year, month or day, so one letter
        /// per field is enough, and any such letter elsewhere in the text is replaced too. With
        /// month 3, day 5 and twoDigits, "d.M" becomes "05.03"; without twoDigits it becomes "5.3".
        /// The year is never padded.
        /// </summary>
        public static String DateTimeToString(this DateTime dt, String format, Boolean twoDigits)
        {
            if (twoDigits)
            {
                format = format.Replace("Y", dt.Year.ToString());
                format = format.Replace("y", dt.Year.ToString());
                format = format.Replace("M", NumberTo2Digits(dt.Month));
                format = format.Replace("d", NumberTo2Digits(dt.Day));
            }
            else
            {
                format = format.Replace("Y", dt.Year.ToString());
                format = format.Replace("y", dt.Year.ToString());
                format = format.Replace("M", dt.Month.ToString());
                format = format.Replace("d", dt.Day.ToString());
            }
            return format;
        }

        private static String NumberTo2Digits(int number)
        {
            if (number < 10)
            {
                return ("0" + number);
            }
            else
            {
                return number.ToString();
            }
        }

        /// <summary>
        /// The result is two check digits followed by the number. They come from a mod-97 remainder
        /// over the digits plus a fixed six-digit suffix. The remainder stays under 97 after every
        /// digit, so any length works without overflow. Any non-digit makes int.Parse throw. If r
        /// ends as 96, then 98 - 96 = 2, which {0:00} prints as "02".
        /// </summary>
        public static String GetFullIBA(String bban)
        {
            if (bban.Length == 20) // umiesc w srodku cztery zera 
            {
                bban = bban.Insert(8, "0000");
            }

            String przygotowanyNaPierwszaIteracje = bban + "252100";

            int r = 0;
            foreach (char c in przygotowanyNaPierwszaIteracje)
            {
                r = (10 * r + int.Parse(c.ToString())) % 97;
            }
            r = 98 - r;

            return String.Format("{0:00}{1}", r, bban);
        }

        public static Boolean IsIBANPL(String numerRachunku)
        {
            // "(PL|)" allows an empty prefix, so 26 digits alone, after removing spaces and
            // dashes, match as well.
            Regex re = new Regex(@"^(PL|)\d{26}$");
            Match m = re.Match(numerRachunku.Replace(" ", "").Replace("-", ""));

            return m.Success;
        }

        public static Boolean IsIBANNONPL(String numerRachunku)
        {
            Boolean bRet = false;
            // Only the first two characters are checked, so two uppercase letters other than PL
            // give true whatever follows.
            Regex re = new Regex(@"^[A-Z]{2}");
            Match m = re.Match(numerRachunku.Replace(" ", "").Replace("-", ""));
            if (m.Success && m.Value != "PL")
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Cuts the first 26 characters into 2 plus six groups of 4, so with "-" the result starts
        /// "12-3456-". Characters past 26 are dropped, and a shorter string makes Substring throw.
        /// </summary>
        public static String GetIBANFormatedAccountNo(String accountNumber, String separator = " ")
        {
            String ret = accountNumber.Substring(0, 2) + separator + accountNumber.Substring(2, 4) + separator + accountNumber.Substring(6, 4) + separator;
            ret += accountNumber.Substring(10, 4) + separator + accountNumber.Substring(14, 4) + separator + accountNumber.Substring(18, 4) + separator + accountNumber.Substring(22, 4);

            return ret;
        }
    }
}
