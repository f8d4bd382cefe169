// Stands in for JsonFx.Json's JsonReader (JsonFx is served by no registry): it hands on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	// Untyped values come back as JsonFx gives them: objects as Dictionary<string,object>, whole numbers as int
	// (long when too big, double beyond that), other numbers as double, arrays as T[] when every item is of one
	// type T and as object[] when empty, mixed or holding a null.
	public class JsonReader
	{
		public static T Deserialize<T>(string json)
		{
			return (T)Deserialize(json, typeof(T));
		}

		public static object Deserialize(string json, Type type)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				return null;
			}
			JToken token;
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				token = JToken.ReadFrom(reader);
			}
			return ConvertTo(token, type ?? typeof(object));
		}

		static object ConvertTo(JToken token, Type type)
		{
			object value = ToPlain(token);
			if (value == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type.IsArray && token is JArray items)
			{
				Type itemType = type.GetElementType();
				Array array = Array.CreateInstance(itemType, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(ConvertTo(items[i], itemType), i);
				}
				return array;
			}
			return token.ToObject(type, JsonSerializer.Create(JsonWriter.Settings));
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dic = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
					{
						dic[property.Name] = ToPlain(property.Value);
					}
					return dic;
				case JTokenType.Array:
					JArray items = (JArray)token;
					object[] values = new object[items.Count];
					Type itemType = null;
					bool oneType = items.Count > 0;
					for (int i = 0; i < items.Count; i++)
					{
						values[i] = ToPlain(items[i]);
						if (values[i] == null || (itemType != null && values[i].GetType() != itemType))
						{
							oneType = false;
						}
						else
						{
							itemType = values[i].GetType();
						}
					}
					if (!oneType)
					{
						return values;
					}
					Array typed = Array.CreateInstance(itemType, values.Length);
					Array.Copy(values, typed, values.Length);
					return typed;
				case JTokenType.Integer:
					object number = ((JValue)token).Value;
					if (number is long whole)
					{
						return whole >= int.MinValue && whole <= int.MaxValue ? (object)(int)whole : whole;
					}
					return Convert.ToDouble(number, System.Globalization.CultureInfo.InvariantCulture);
				case JTokenType.Float:
					return Convert.ToDouble(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
				case JTokenType.String:
					return (string)token;
				case JTokenType.Boolean:
					return (bool)token;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)token).Value?.ToString();
			}
		}
	}
}
