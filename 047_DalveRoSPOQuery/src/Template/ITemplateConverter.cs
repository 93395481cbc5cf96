/*
 * Builds every JSON object read as an ITemplate into a concrete Template, whatever fields it
 * holds, so that lists typed by the interface can be deserialised.
 */
using Newtonsoft.Json.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Template;

namespace DalveRo.SPO.Query.Template
{
	internal sealed class ITemplateConverter : JsonCreationConverter<ITemplate>
	{
		protected override ITemplate Create
				(System.Type objectType,
				 JObject jObject)
		{
			return new Template();
		}
	}
}
