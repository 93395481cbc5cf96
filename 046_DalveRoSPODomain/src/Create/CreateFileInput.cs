/*
 * Per-site file creation settings, mapped by Newtonsoft.Json to dotted keys. The remote and local
 * group/template pairs and the edit flag are stored together with the site URL they apply to.
 */
using Newtonsoft.Json;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.Domain.Create
{
	public sealed class CreateFileInput : DataBag<CreateFileInput>
	{
		/// <summary>
		/// Each read builds a fresh instance with null strings and false flags, so changing it
		/// affects no other caller.
		/// </summary>
		[JsonIgnore]
		public static CreateFileInput Default => new CreateFileInput();

		[JsonProperty("create.site")]
		public string SiteUrl { get; set; }

		[JsonProperty("create.remote.active")]
		public bool RemoteActive { get; set; }

		[JsonProperty("create.remote.group")]
		public string RemoteGroup { get; set; }

		[JsonProperty("create.remote.template")]
		public string RemoteTemplate { get; set; }

		[JsonProperty("create.local.group")]
		public string LocalGroup { get; set; }

		[JsonProperty("create.local.template")]
		public string LocalTemplate { get; set; }

		[JsonProperty("create.edit.enabled")]
		public bool EditEnabled { get; set; }
	}
}
