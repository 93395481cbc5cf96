/*
 * Message types for import results: FilesImported carries the target site and the imported file
 * URLs, and ImportedFile pairs a local path with its server-relative URL, each stored as given.
 */
namespace DalveRo.SPO.Domain.Import {
  using System.Collections.Generic;
  using DalveRo.SPO.Domain.Cms;
  using DalveRo.SPO.Domain.Messages;

  public sealed class FilesImported : Message {
    public FilesImported(Message src, CmsSite site, IEnumerable<string> fileUrls) : base(src) {
      Site = site;
      FileUrls = fileUrls;
    }

    public CmsSite Site { get; }
    public IEnumerable<string> FileUrls { get; }
  }

  public sealed class ImportedFile {
    public ImportedFile(string localPath, string serverUrl) {
      LocalPath = localPath;
      ServerRelativeUrl = serverUrl;
    }

    public string LocalPath { get; }
    public string ServerRelativeUrl { get; }
  }
}
