/*
 * Collects transfer errors and hands them out in batches; Release returns a copy and empties the
 * list, so each error is handed out once.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace DalveRo.Kit.Transfer
{
  /// <summary>
  /// Represents collection of transfer errors.
  /// </summary>
  public sealed class ErrorCollection
  {
    #region Members

    private readonly IList<Error> fErrors = new List<Error>();

    #endregion

    #region Public methods

    public void Add(string id, string message)
    {
      fErrors.Add(new Error { Id = id, Message = message });
    }

    /// <summary>
    /// The stored error reports the exception's message rather than a separate text.
    /// </summary>
    public void Add(string id, Exception ex)
    {
      fErrors.Add(new Error { Id = id, Exception = ex });
    }

    public IEnumerable<Error> Release()
    {
      Error[] errors = fErrors.ToArray();
      fErrors.Clear();

      return errors;
    }

    #endregion
  }
}
