/*
 * Term set location with flags parsed from strings: Open is true only when the text matches "True"
 * ignoring case, and is false for null; ShowPath is true when the show field starts with "Path".
 */
namespace DalveRo.SPO.Domain.Metadata {
  using System;
  using DalveRo.Kit.Extensions;

  public sealed class TermSetSource {
    public TermSetSource(string sspId, string termsetId, string open, string showField) {
      SspId = sspId;
      TermSetId = termsetId;
      Open = open?.MatchIgnoreCase(bool.TrueString) ?? false;
      ShowPath = showField.StartsWith("Path");
    }

    public string SspId { get; }
    public string TermSetId { get; }
    public bool Open { get; }
    public bool ShowPath { get; set; }
  }
}
