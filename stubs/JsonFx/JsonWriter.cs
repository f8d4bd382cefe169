// Stands in for JsonFx.Json's JsonWriter (JsonFx is served by no registry): it hands on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		// Compact JSON; an object of a plain class is written as its public instance fields.
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, Formatting.None, Settings);
		}

		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new PublicFieldsResolver(),
			DateParseHandling = DateParseHandling.None,
			FloatParseHandling = FloatParseHandling.Double,
		};

		class PublicFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return new List<MemberInfo>(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
			}
		}
	}
}
