/*
 * Result carrying the fetched term set together with its property, plus a settable Error for a
 * fetch that failed.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using System;
  using DalveRo.SPO.Domain.Messages;

  public sealed class TermSetFetched : Message {
    public TermSetFetched(Message src, IProperty property, ITaxTermSet termset) : base(src) {
      Property = property;
      TermSet = termset;
    }

    public IProperty Property { get; }
    public ITaxTermSet TermSet { get; }
    public Exception Error { get; set; }
  }
}
