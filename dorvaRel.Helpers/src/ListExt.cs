using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace dorvaRel.Base.Helpers
{
    public static class ListExt
    {
        /// <summary>
        /// Value of the one pair with this name; throws when it is missing or repeated.
        /// </summary>
        public static string GetSingle(this List<Tuple<string, string>> list, string name)
        {
            return list.Single(s => s.Item1 == name).Item2;
        }

        /// <summary>
        /// Value of the one pair with this name, or null when there is none.
        /// </summary>
        public static string GetSingleOrDefault(this List<Tuple<string, string>> list, string name)
        {
            return list.SingleOrDefault(s => s.Item1 == name)?.Item2;
        }

        public static List<KeyValuePair<string, string>> ToKeyValuePairs(this NameValueCollection collection)
        {
            return collection.AllKeys.Select(key => new KeyValuePair<string, string>(key, collection[key])).ToList();
        }
    }
}
