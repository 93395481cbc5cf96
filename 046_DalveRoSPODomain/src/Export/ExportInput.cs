/*
 * Export settings stored under a dotted JSON key.
 */
using Newtonsoft.Json;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.Domain.Export
{
	public sealed class ExportInput : DataBag<ExportInput>
	{
		public static ExportInput Default => new ExportInput();

		/// <summary>
		/// True by default, both for Default and when the JSON omits the key.
		/// </summary>
		[JsonProperty("export.overwrite.enabled")]
		public bool OverwriteEnabled { get; set; } = true;
	}
}
