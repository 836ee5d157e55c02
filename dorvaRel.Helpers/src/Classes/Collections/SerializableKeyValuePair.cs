/*
 * Serializable pair of a string Key and a string Value, both settable.
 */
using System;

namespace dorvaRel.Helpers.Classes.Collections
{
    [Serializable()]
    public class SerializableKeyValuePair
    {
        public string Key { set; get; }
        public string Value { set; get; }


    }
}
