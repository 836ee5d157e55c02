using System;
using System.Linq;

namespace dorvaRel.Helpers
{
    public class UseFullMethods
    {
        // One generator for all calls: new ones made close together share a clock seed.
        private static readonly Random random = new Random();

        public static String RandomString(int length)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, length)
                .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }
}
