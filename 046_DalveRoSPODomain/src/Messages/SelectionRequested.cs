/*
 * Message asking for objects to be selected by chronicle id; ChronicleId gives the first id, or
 * null when the list is empty or null.
 */
namespace DalveRo.SPO.Domain.Messages {
  using System.Collections.Generic;
  using System.Linq;

  public class SelectionRequested : Message {
    public SelectionRequested(Message src, IEnumerable<string> chronicleIds) : base(src) {
      ChronicleIds = chronicleIds;
    }

    public IEnumerable<string> ChronicleIds { get; }
    public string ChronicleId { get { return ChronicleIds?.FirstOrDefault(); } }
  }
}
