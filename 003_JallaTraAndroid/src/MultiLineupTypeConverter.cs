/*
 * Reads polymorphic MultiLineupType JSON and cannot write it. An array is loaded whole, and each
 * element is read again as a single object. Each object is dispatched on its integer "ObjType"
 * field to Header or ProjectionItem. The settings used for that dispatch have a resolver that
 * drops the converter for concrete MultiLineupType subclasses, so deserializing a subclass does
 * not re-enter this converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JallaTra.Core.Models;

namespace JallaTra.Android;

public class MultiLineupTypeConverter : JsonConverter
{
	public static JsonSerializerSettings SpecifiedSubclassConversion = new JsonSerializerSettings() { ContractResolver = new BaseSpecifiedConcreteClassConverter() };

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(MultiLineupType) || objectType == typeof(List<MultiLineupType>);
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.StartArray)
			return JArray.Load(reader).Select(item => (MultiLineupType)ReadJson(item.CreateReader(), typeof(MultiLineupType), null, serializer)).ToList();
		JObject jObject = JObject.Load(reader);

		// The object is buffered as a JObject first, so its type field can be read before the
		// target class is chosen.
		switch (jObject["ObjType"].Value<int>())
		{
		case (int)MultiLineupType.ObjectType.Header:
			return JsonConvert.DeserializeObject<Header>(jObject.ToString(), SpecifiedSubclassConversion);
		case (int)MultiLineupType.ObjectType.Projection:
			return JsonConvert.DeserializeObject<ProjectionItem>(jObject.ToString(), SpecifiedSubclassConversion);
		}

		// Any ObjType value other than Header or Projection ends here with an exception.
		throw new Exception();
	}

	public override bool CanWrite
	{
		get { return false; }
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		throw new NotSupportedException();
	}
}
