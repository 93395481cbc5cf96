/*
 * Exposes an array of Newtonsoft.Json converters through a read-only property.
 */
using Newtonsoft.Json;

namespace DalveRo.SP.Domain
{
	public interface IDomainFacade
	{
		JsonConverter[] JsonConverters{get;}
	}
}
