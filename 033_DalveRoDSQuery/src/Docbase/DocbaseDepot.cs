/*
 * Loads the last-used docbase from its JSON file, or starts empty, then keeps it current from
 * three published events. It saves back to the file only when a repository connects, so
 * configuring or fetching a docbase changes the data in memory alone.
 */
using System.IO;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Events;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using Json = DalveRo.DS.Common.Json;

namespace DalveRo.DS.Query.Docbase
{
  /// <summary>
  /// The docbase last used (docbase.json in the cms folder): the configured location, what the
  /// docbase offered and the last login, the password (Base64) only when auto login was chosen.
  /// </summary>
  internal sealed class DocbaseDepot : System.IDisposable
  {
    private IPubSub fPubSub;
    private readonly string fPath;

    public DocbaseDepot(IPubSub pubsub, string cmsPath)
    {
      fPubSub = pubsub;
      fPath = cmsPath.HasValue() ? Path.Combine(cmsPath, "docbase.json") : null;
      // A missing file, or JSON that reads as null, starts with an empty Docbase.
      Data = (fPath.FileExists() ? Json.ToObject<Docbase>(Json.Read(fPath)) : null) ?? new Docbase();
      fPubSub.Subscribe<ConnectorConfigured>(_Handle)
             .Subscribe<DocbaseFetched>(_Handle)
             .Subscribe<RepositoryConnected>(_Handle);
    }

    public void Dispose()
    {
      if (fPubSub != null)
      {
        // Nulling the bus after purging makes a second Dispose do nothing.
        fPubSub.Purge();
        fPubSub = null;
      }
    }

    public Docbase Data { get; private set; }

    private void _Handle(ConnectorConfigured e)
    {
      // Another location than the saved one starts over.
      if (!Data.Match(e.DocbaseLocation))
      {
        Data = new Docbase { Location = e.DocbaseLocation ?? string.Empty };
      }
    }

    private void _Handle(DocbaseFetched e)
    {
      // A fetch for another location starts from an empty Docbase. The repository names then fall
      // back to that empty one's list when the event carries none.
      if (!Data.Match(e.Location))
      {
        Data = new Docbase();
      }
      Data.Location = e.Location;
      Data.DocBroker = e.DocBroker ?? string.Empty;
      Data.HostName = e.HostName ?? string.Empty;
      Data.RepoNames = e.RepoNames ?? Data.RepoNames;
    }

    private void _Handle(RepositoryConnected e)
    {
      // A login replaces every field. The password is kept only with auto login.
      Data = new Docbase
      {
        Location = e.Location ?? string.Empty,
        DocBroker = e.Docbroker ?? string.Empty,
        HostName = e.HostName ?? string.Empty,
        UserName = e.UserName ?? string.Empty,
        Password = e.AutoLogin && e.Password != null ? System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(e.Password)) : string.Empty,
        RepoName = e.RepoName ?? string.Empty,
        Domain = e.Domain ?? string.Empty,
        RepoNames = e.RepoNames ?? Data.RepoNames
      };
      // With no cms folder the path is null and nothing is written.
      if (fPath != null)
      {
        Path.GetDirectoryName(fPath).EnsureFolder();
        Json.Write(fPath, Data);
      }
    }
  }
}
