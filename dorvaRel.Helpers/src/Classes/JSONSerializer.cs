/*
 * Thin wrapper turning a JSON string into a T with Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace dorvaRel.Helpers.Classes
{
    #region JSONSerializer
    public class JSONSerializer
    {
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
    #endregion
}
