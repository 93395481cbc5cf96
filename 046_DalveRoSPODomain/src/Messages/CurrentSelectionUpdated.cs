/*
 * Message reporting the current selection as a sequence of strings, with a single selection
 * wrapped in a one-element array; the settable container id, URL and type describe the container
 * that holds it.
 */
namespace DalveRo.SPO.Domain.Messages {
  using System.Collections.Generic;
  using DalveRo.SPO.Domain.Cms;

  public sealed class CurrentSelectionUpdated : Message {
    public CurrentSelectionUpdated(string src, string sel) : base(src) {
      Selections = new[] { sel };
    }
    public CurrentSelectionUpdated(string src, IEnumerable<string> sels) : base(src) {
      Selections = sels;
    }

    public IEnumerable<string> Selections { get; }

    public CmsId ContainerId { get; set; }
    public string ContainerUrl { get; set; }
    public CmsType ContainerType { get; set; }
  }
}
