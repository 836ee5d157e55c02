/*
 * Serializes any object to JSON using Json.NET's default settings.
 */
using System;
using Newtonsoft.Json;

namespace dorvaRel.Helpers
{
    public static class JsonExt
    {
        public static String ToJson(this Object o)
        {
            return JsonConvert.SerializeObject(o);
        }
    }
}
