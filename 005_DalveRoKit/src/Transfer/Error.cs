#region Using directives

using System;

#endregion

namespace DalveRo.Kit.Transfer
{
  /// <summary>
  /// Represents error information.
  /// </summary>
  public sealed class Error
  {
    private string fMessage;

    #region Properties

    /// <summary>
    /// Gets or sets error id.
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets error message.
    /// </summary>
    public string Message
    {
      // A message from an attached exception takes precedence over a set message. With neither,
      // the result is an empty string, never null.
      get { return Exception?.Message ?? fMessage ?? string.Empty; }
      set { fMessage = value; }
    }

    /// <summary>
    /// Gets or sets exception instance;
    /// </summary>
    public Exception Exception { get; set; }

    #endregion
  }
}
