/*
 * Message naming the chronicle ids of documents to edit. These come either from the single-id
 * constructor or from the setter.
 */
using System.Collections.Generic;

namespace DalveRo.SPO.Domain.Edit
{
	public sealed class EditDocs : Message
	{
		/// <summary>
		/// ChronicleIds stays null until it is assigned.
		/// </summary>
		public EditDocs(Message src) : base(src)
		{
		}

		public EditDocs(Message src, string chronicleId) : base(src)
		{
			ChronicleIds = new[] { chronicleId };
		}

		public IEnumerable<string> ChronicleIds { get; set; }
	}
}
