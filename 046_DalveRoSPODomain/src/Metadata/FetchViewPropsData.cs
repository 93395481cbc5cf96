/*
 * Message asking for the view property data of the list with the given id.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using DalveRo.SPO.Domain.Messages;
  public sealed class FetchViewPropsData : Message {
    public FetchViewPropsData(Message src, string listId) : base(src) {
      ListId = listId;
    }

    public string ListId { get; }
  }
}
