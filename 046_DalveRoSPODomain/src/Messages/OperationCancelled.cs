/*
 * Completion messages: OperationCancelled and WorkDone are bare signals, while OperationDone is
 * the base for results that carry chronicle ids, matching data items and errors, and its
 * single-item accessors read the first entry.
 */
namespace DalveRo.SPO.Domain.Messages {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DalveRo.Kit.Extensions;
  using DalveRo.SPO.Domain.Cms;

  public sealed class OperationCancelled : Message {
    public OperationCancelled() : base() { }
  }

  public abstract class OperationDone : Message {
    private IList<Exception> fErrors;
    /// <summary>
    /// This form gives an empty id list but a null data map.
    /// </summary>
    protected OperationDone(Message src) : this(src, Enumerable.Empty<string>(), null) { }
    protected OperationDone(Message src, IEnumerable<string> chronicleIds) : this(src, chronicleIds, null) { }
    protected OperationDone(Message src, string chronicleId, ICmsData data) : base(src) {
      // If either argument is null, both sequences stay null, so ChronicleId and ObjectData return
      // null.
      if (chronicleId == null || data == null) { return; }
      ChronicleIds = new[] { chronicleId };
      DataMap = new[] { data };
    }
    protected OperationDone(Message src, IEnumerable<string> chronicleIds, IEnumerable<ICmsData> dataMap) : base(src) {
      ChronicleIds = chronicleIds;
      DataMap = dataMap;
    }

    public IEnumerable<string> ChronicleIds { get; }
    public IEnumerable<ICmsData> DataMap { get; }

    /// <summary>
    /// Setting copies the sequence into a list, so later appends through Error leave the caller's
    /// collection alone; setting null clears it.
    /// </summary>
    public IEnumerable<Exception> Errors { get { return fErrors; } set { fErrors = value == null ? null : value.ToList(); } }
    public Exception Error { set { if (value != null) { fErrors = fErrors ?? new List<Exception>(); fErrors.Add(value); } } }

    public string ChronicleId { get { return ChronicleIds?.FirstOrDefault(); } }
    public ICmsData ObjectData { get { return DataMap?.FirstOrDefault(); } }
    public bool HasErrors { get { return !(Errors?.IsEmpty() ?? true); } }
  }

  public sealed class WorkDone : Message {
    public WorkDone(Message src, IEnumerable<string> chronicleIds) : base(src) {
      ChronicleIds = chronicleIds;
    }

    public IEnumerable<string> ChronicleIds { get; }
  }
}
