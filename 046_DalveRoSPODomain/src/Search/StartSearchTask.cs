/*
 * Message that runs a search package over a session; IsValid requires a query plan, and WhereTo
 * passes through the package's clamped code, so Package must be non-null.
 */
namespace DalveRo.SPO.Domain.Search {
  using DalveRo.SPO.Domain.Connect;
  using DalveRo.SPO.Domain.Messages;

  public sealed class StartSearchTask : Message {
    public StartSearchTask(Message src, SearchPackage pkg, ISession session) : base(src) {
      Package = pkg;
      Session = session;
    }

    public SearchPackage Package { get; }
    public ISession Session { get; }
    public bool Exploring { get; set; }

    public bool IsValid { get { return Package.QueryPlan != null; } }
    public int WhereTo { get { return Package.WhereTo; } }
  }
}
