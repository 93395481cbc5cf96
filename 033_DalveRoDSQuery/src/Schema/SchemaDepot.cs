/*
 * Keeps the repository schema for one connection profile in memory and on disk, and turns pub/sub
 * traffic into SchemaReady notifications. On RepositoryConnected it picks schema.json under the
 * profile's folder and loads it if present; otherwise it publishes FetchSchema, and the results
 * come back as *Fetched events. Each *Fetched handler adds the records to Schema and then
 * republishes that category through the matching Notify method. The Notify methods are also public
 * so callers can replay cached data, and they return false when there is nothing to publish. On
 * Shutdown the schema is written back only if it changed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Query.Events;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using static DalveRo.Kit.Extensions.CollectionExtensions;
using static DalveRo.Kit.Extensions.FileExtensions;
using Json = DalveRo.DS.Common.Json;

namespace DalveRo.DS.Query.Schema
{
  internal sealed class SchemaDepot : IDisposable
  {
    /// <summary>
    /// Set to null by Dispose, so a second Dispose does not purge again.
    /// </summary>
    private IPubSub fPubSub;
    private string fCmsPath;
    /// <summary>
    /// Full path of schema.json. It is null until the first RepositoryConnected and null again
    /// after ResetApp, and _Initialized only tests whether it has a value.
    /// </summary>
    private string fPath;

    public SchemaDepot(IPubSub pubsub, string cmsPath)
    {
      fPubSub = pubsub;
      fCmsPath = cmsPath;
      Schema = new DmSchema();
      _Subscribe();
    }

    #region IDisposable

    public void Dispose()
    {
      if (fPubSub != null)
      {
        fPubSub.Purge();
        fPubSub = null;
      }
    }
    #endregion

    #region Public members

    public DmSchema Schema { get; private set; }

    public bool NotifyFolderTypesReady()
    {
      var dmTypes = Schema.FolderTypes;
      if (dmTypes.IsEmpty())
        return false;

      _PublishFolderTypesReady(dmTypes);
      return true;
    }

    public bool NotifyDocumentTypesReady()
    {
      var dmTypes = Schema.DocumentTypes;
      if (dmTypes.IsEmpty())
        return false;

      _PublishDocumentTypesReady(dmTypes);
      return true;
    }

    /// <summary>
    /// With checkEmpty true, an empty list counts as not ready. FormatsFetched passes false, so a
    /// type with zero formats still publishes an empty Formats array. A null list publishes nothing
    /// either way.
    /// </summary>
    public bool NotifyFormatsReady(string type, bool checkEmpty = true)
    {
      var dmFormats = Schema.Formats(type);
      if (checkEmpty)
        if (dmFormats.IsEmpty())
          return false;

      if (dmFormats == null)
        return false;

      _PublishFormatsReady(dmFormats);
      return true;
    }

    public bool NotifyTemplatesReady()
    {
      var dmTemplates = Schema.Templates;
      if (dmTemplates.IsEmpty())
        return false;

      _PublishTemplatesReady(dmTemplates);
      return true;
    }

    public bool NotifyXmlAppsReady()
    {
      var dmXmlApps = Schema.XmlApps;
      if (dmXmlApps.IsEmpty())
        return false;

      _PublishXmlAppsReady(dmXmlApps);
      return true;
    }
    #endregion

    #region Event handlers

    private void _Handle(RepositoryConnected e)
    {
      if (!_Initialized)
        _Initialize(e.ProfileName);
    }

    private void _Handle(ResetSchema e)
    {
      _Reset();
    }

    /// <summary>
    /// Clearing fPath makes _Initialized false, so the next RepositoryConnected runs _Initialize
    /// again, possibly for another profile. Unlike _Reset, the file on disk is kept.
    /// </summary>
    private void _Handle(ResetApp cmd)
    {
      fPath = null;
      Schema.Reset();
    }

    private void _Handle(FolderTypesFetched e)
    {
      Schema.AddFolderTypes(e.Data.Select(d => new DmType(d)));
      NotifyFolderTypesReady();
    }

    private void _Handle(DocumentTypesFetched e)
    {
      Schema.AddDocumentTypes(e.Data.Select(d => new DmType(d)));
      NotifyDocumentTypesReady();
    }

    private void _Handle(TemplatesFetched e)
    {
      Schema.Add(e.Data.Select(d => new DmTemplate(d)));
      NotifyTemplatesReady();
    }

    private void _Handle(XmlAppsFetched e)
    {
      Schema.Add(e.Data.Select(d => new DmXmlApp(d)));
      NotifyXmlAppsReady();
    }

    /// <summary>
    /// Formats are stored per object type, keyed by the type carried on the event.
    /// </summary>
    private void _Handle(FormatsFetched e)
    {
      var type = e.ObjectType;
      var formats = e.Data.Select(d => new DmFormat(d));
      var x = formats.ToArray();
      Schema.Add(e.ObjectType, x);
      NotifyFormatsReady(type, false);
    }

    private void _Handle(Shutdown e)
    {
      Language.NoThrow(_Save);
    }
    #endregion

    #region Others

    private bool _Initialized => fPath.HasValue();

    private void _Subscribe()
    {
      fPubSub
        .Subscribe<RepositoryConnected>(_Handle)
        .Subscribe<ResetSchema>(_Handle)
        .Subscribe<ResetApp>(_Handle)
        .Subscribe<FolderTypesFetched>(_Handle)
        .Subscribe<DocumentTypesFetched>(_Handle)
        .Subscribe<TemplatesFetched>(_Handle)
        .Subscribe<XmlAppsFetched>(_Handle)
        .Subscribe<FormatsFetched>(_Handle)
        .Subscribe<Shutdown>(_Handle);
    }

    private void _Initialize(string profileName)
    {
      var profilePath = System.IO.Path.Combine(fCmsPath, profileName);
      profilePath.EnsureFolder();

      fPath = System.IO.Path.Combine(profilePath, "schema.json");
      var schemaLoaded = false;
      // A null result from Language.NoThrow(_Load) counts as a successful load. A missing file or
      // any other result leaves schemaLoaded false.
      if (fPath.FileExists())
        schemaLoaded = Language.NoThrow(_Load) == null;

      // When no schema loaded, an empty file is created and the whole schema is requested.
      // SchemaProvider answers FetchSchema by starting every fetch.
      if (!schemaLoaded)
      {
        fPath.EnsureFile();
        fPubSub.Publish(new FetchSchema());
      }
    }

    /// <summary>
    /// Keeps fPath, so the depot stays initialized and a later RepositoryConnected neither reloads
    /// nor refetches.
    /// </summary>
    private void _Reset()
    {
      Schema.Reset();
      fPath.RemoveFile();
    }

    private void _Load()
    {
      // A null read leaves the current Schema untouched; otherwise the deserialized object
      // replaces it entirely.
      dynamic data = Json.Read(fPath);
      if (data != null)
        Schema = Json.ToObject<DmSchema>(data);
    }

    private void _Save()
    {
      // An unchanged schema is not rewritten, and the flag is cleared after each write.
      if (Schema.IsUpdated)
      {
        Json.Write(fPath, Schema);
        Schema.IsUpdated = false;
      }
    }

    /// <summary>
    /// Each SchemaReady carries a single category, and the other collections on the event are left
    /// unset.
    /// </summary>
    private void _PublishFolderTypesReady(IEnumerable<DmType> dmTypes)
    {
      var folderTypes = dmTypes.Cast<IDfType>().ToArray();
      fPubSub.Publish(new SchemaReady()
      {
        FolderTypes = folderTypes
      });
    }

    private void _PublishDocumentTypesReady(IEnumerable<DmType> dmTypes)
    {
      var docTypes = dmTypes.Cast<IDfType>().ToArray();
      fPubSub.Publish(new SchemaReady()
      {
        DocumentTypes = docTypes
      });
    }

    private void _PublishFormatsReady(IEnumerable<DmFormat> dmFormats)
    {
      var formats = dmFormats.Cast<IDfFormat>().ToArray();
      fPubSub.Publish(new SchemaReady()
      {
        Formats = formats
      });
    }

    private void _PublishTemplatesReady(IEnumerable<DmTemplate> dmTemplates)
    {
      var templates = dmTemplates.Cast<IDfTemplate>().ToArray();
      fPubSub.Publish(new SchemaReady()
      {
        Templates = templates
      });
    }

    private void _PublishXmlAppsReady(IEnumerable<DmXmlApp> dmXmlApps)
    {
      var xmlapps = dmXmlApps.Cast<IDfXmlApp>().ToArray();
      fPubSub.Publish(new SchemaReady()
      {
        XmlApps = xmlapps
      });
    }
    #endregion
  }
}
