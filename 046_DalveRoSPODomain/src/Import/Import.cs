/*
 * Import asks for a package to be imported with its input settings, and ImportDone reports
 * completion with the ids of the target's children; both are built from a source message through
 * the Message base.
 */
namespace DalveRo.SPO.Domain.Import {
  using System.Collections.Generic;
  using DalveRo.SPO.Domain.Cms;
  using DalveRo.SPO.Domain.Messages;

  public sealed class Import : Message {
    public Import(Message src, ImportPackage pkg, ImportInput input) : base(src) {
      Package = pkg;
      Input = input;
    }

    public ImportPackage Package { get; }
    public ImportInput Input { get; }
  }

  public sealed class ImportDone : Message {
    public ImportDone(Message src, IEnumerable<string> targetChildIds) : base(src) {
      TargetChildIds = targetChildIds;
    }

    public IEnumerable<string> TargetChildIds { get; }
  }
}
