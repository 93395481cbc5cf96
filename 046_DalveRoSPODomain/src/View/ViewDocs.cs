/*
 * Message carrying an id-to-path map and chronicle ids, both set after construction.
 */
using System.Collections.Generic;

namespace DalveRo.SPO.Domain.View
{
    public sealed class ViewDocs : Message
    {
        public ViewDocs(Message src) : base(src) {}


        public IDictionary<string, string> IdPathMap { get; set; }
        public IEnumerable<string> ChronicleIds { get; set; }
    }
}
