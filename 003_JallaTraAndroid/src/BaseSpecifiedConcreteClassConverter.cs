using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using JallaTra.Core.Models;
using System;

namespace JallaTra.Android;

public class BaseSpecifiedConcreteClassConverter : DefaultContractResolver
{
	protected override JsonConverter ResolveContractConverter(Type type)
	{
		// Only concrete subclasses skip their declared converter, so MultiLineupTypeConverter can
		// deserialize them without re-entering itself.
		if (typeof(MultiLineupType).IsAssignableFrom(type) && !type.IsAbstract)
			return null; // pretend the converter is not specified (thus avoiding a stack overflow)
		return base.ResolveContractConverter(type);
	}
}
