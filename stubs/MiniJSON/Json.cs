// Stand-in for the MiniJSON plug-in: JSON text to plain objects, parsing handed to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		// Dictionary<string,object>, List<object>, string, long, double, bool or null; null for bad JSON.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				JsonTextReader reader = new JsonTextReader(new StringReader(json));
				reader.DateParseHandling = DateParseHandling.None;
				JToken token = JToken.ReadFrom(reader);
				while (reader.Read()) { if (reader.TokenType != JsonToken.Comment) return null; }
				return ToPlain(token);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
					return dict;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken t in (JArray)token) list.Add(ToPlain(t));
					return list;
				// An integer too big for long becomes a double here, whereas MiniJSON's own parser
				// gives 0 for it because Int64.TryParse fails.
				case JTokenType.Integer:
					object v = ((JValue)token).Value;
					return v is long ? v : (object)(double)token;
				case JTokenType.Float: return (double)token;
				case JTokenType.String: return (string)token;
				case JTokenType.Boolean: return (bool)((JValue)token).Value;
				case JTokenType.Null:
				case JTokenType.Undefined: return null;
				default: return token.ToString();
			}
		}
	}
}
