/*
 * Message carrying content types. The sequence is stored as given, so a lazy enumerable runs again
 * on every enumeration.
 */
using System.Collections.Generic;

namespace DalveRo.SPO.Domain.ContentType
{
	public sealed class ContentTypesFetched : Message
	{
		public ContentTypesFetched(Message src, IEnumerable<IContentType> cts) : base(src)
		{
			ContentTypes = cts;
		}

		public IEnumerable<IContentType> ContentTypes { get; }
	}
}
