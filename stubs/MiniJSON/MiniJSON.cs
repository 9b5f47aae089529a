// Stand-in for MiniJSON: Json.Deserialize parses with Newtonsoft.Json into MiniJSON's plain types.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Objects become Dictionary&lt;string,object&gt;, arrays List&lt;object&gt;, numbers long or double; bad JSON gives null.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                    return Plain(JToken.ReadFrom(reader));
            }
            catch (JsonReaderException) { return null; }
        }

        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = Plain(p.Value);
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken t in (JArray)token) list.Add(Plain(t));
                    return list;
                case JTokenType.Integer: return Convert.ToInt64(((JValue)token).Value);
                // A number with an exponent but no point, such as 1e3, gives double 1000 here,
                // while MiniJSON, finding no point, gives long 0.
                case JTokenType.Float: return Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Null: return null;
                default: return ((JValue)token).Value;
            }
        }
    }
}
