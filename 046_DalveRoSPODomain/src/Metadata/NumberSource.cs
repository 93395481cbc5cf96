/*
 * Number field constraints: a format string, lower and upper bounds that may each be null, and an
 * optional locale that defaults to null.
 */
namespace DalveRo.SPO.Domain.Metadata {
  public sealed class NumberSource {
    public NumberSource(string fmt, decimal? min, decimal? max, string locale = null) {
      FormatString = fmt;
      Minimum = min;
      Maximum = max;
      Locale = locale;
    }

    public string FormatString { get; }
    public decimal? Minimum { get; }
    public decimal? Maximum { get; }
    public string Locale { get; }
  }
}
