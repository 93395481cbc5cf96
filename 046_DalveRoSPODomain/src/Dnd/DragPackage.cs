/*
 * Describes one dragged object as JSON, with short keys such as objectId, server_url and viewonly.
 * These are mapped onto readable property names.
 */
using Newtonsoft.Json;

namespace DalveRo.SPO.Domain.Dnd
{
	public sealed class DragPackage
	{
		[JsonProperty("objectId")]
		public string ChronicleId { get; set; }

		[JsonProperty("server_url")]
		public string ServerRelativeUrl { get; set; }

		[JsonProperty("viewonly")]
		public bool ReadOnly { get; set; }

		[JsonProperty("format")]
		public string Format { get; set; }

		/// <summary>
		/// Starts true, so JSON without this key deserializes as true.
		/// </summary>
		[JsonProperty("internalized")]
		public bool Internalized { get; set; } = true;

		[JsonProperty("metalock")]
		public bool MetaLock { get; set; }

		[JsonProperty("linkvalue")]
		public string LinkValue { get; set; }
	}
}
