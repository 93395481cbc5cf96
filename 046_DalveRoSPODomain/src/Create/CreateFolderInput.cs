/*
 * Per-site folder creation settings, with the site URL and a content type under dotted JSON keys.
 */
using Newtonsoft.Json;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.Domain.Create
{
	public sealed class CreateFolderInput : DataBag<CreateFolderInput>
	{
		/// <summary>
		/// A new, empty instance on every read.
		/// </summary>
		[JsonIgnore]
		public static CreateFolderInput Default => new CreateFolderInput();

		[JsonProperty("create.site")]
		public string SiteUrl { get; set; }

		[JsonProperty("create.content_type")]
		public string ContentType { get; set; }
	}
}
