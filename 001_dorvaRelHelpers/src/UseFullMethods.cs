using System;
using System.Linq;

namespace dorvaRel.Helpers
{
    public class UseFullMethods
    {
        public static String RandomString(int range)
        {
            // The lowercase set has no 'v', so the 'v' character is never produced.
            const string chars = "abcdefghijklmnopqrstuwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            // A new Random per call is seeded from the clock, so calls made close together can
            // return identical strings.
            var random = new Random();
            return new string(Enumerable.Repeat(chars, range)
                .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }
}
