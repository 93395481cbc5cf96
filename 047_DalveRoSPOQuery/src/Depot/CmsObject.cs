/*
 * Wraps one ICmsData record as an ICmsObject and reads most properties through the record's
 * string-keyed indexer on each access. Id, BaseType and Sid are fixed at construction. Rebase and
 * both patch methods pass through to the record, and PatchDiffFrom also takes over the other
 * object's Lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;

using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fields;


namespace DalveRo.SPO.Query.Depot {
  internal sealed class CmsObject : ICmsObject {
    /// <summary>
    /// Shared by all instances and pre-incremented by each constructor call, so the first object
    /// gets Sid 1 and the second gets 2. Dump reports the last value handed out.
    /// </summary>
    private static int     fSeed;
    private readonly ICmsData fData;


    /// <summary>
    /// Id and BaseType are copied here and do not follow later changes to the record, unlike the
    /// indexer-backed properties.
    /// </summary>
    public CmsObject(ICmsData data) {
      var data0 = data;
      var id0   = data.Id;
      var bt0   = data.BaseType;
      var sid0  = ++fSeed;

      fData    = data0;
      Id       = id0;
      BaseType = bt0;
      Sid      = sid0;
    }

    public string this[string key] => fData[key];


    #region ICmsObject member

    public int       Sid      { get; }
    public CmsId     Id       { get; }
    public string    ChronicleId => fData.UniqueId;
    public string    Name        => fData.DisplayName;
    public string    DisplayName => fData.DisplayName;
    public CmsType   BaseType { get; }
    public CmsLock   Lock     { get; set; }
    public string    Version => fData["_UIVersionString"];
    public string    Format  => fData["File_x0020_Type"];

    /// <summary>
    /// The key depends on the kind of object: lists and libraries report their root folder, folders
    /// and storage locations report their own FileRef, and anything else reports the directory that
    /// holds it.
    /// </summary>
    public string FolderRelativeUrl {
      get {
        switch (BaseType) {
          case CmsType.List:
          case CmsType.DocumentLibrary:
            return fData["RootFolder.ServerRelativeUrl"];

          case CmsType.Folder:
          case CmsType.StorageLocation:
            return fData["FileRef"];

          default:
            return fData["FileDirRef"];
        }
      }
    }

    /// <summary>
    /// Falls back to the record's own Id when the ListId key yields null.
    /// </summary>
    public string ListId => fData["ListId"] ?? fData["Id"];

    /// <summary>
    /// A web site is its own web, so it uses its own Id; every other kind uses its parent web's Id.
    /// </summary>
    public string WebId =>
        BaseType == CmsType.WebSite ? fData["Id"]
                                    : fData["ParentWeb.Id"];

    public string WebRelativeUrl =>
        BaseType == CmsType.WebSite ? fData["ServerRelativeUrl"]
                                    : fData["ParentWebUrl"];

    public string RootFolderRelativeUrl => fData["RootFolder.ServerRelativeUrl"];

    public string ServerRelativeUrl => fData.ServerRelativeUrl;


    public IEnumerable<NamedValue> Hints => _CreateHints();


    public bool IsContainer => !IsDocument;
    public bool IsFolder => BaseType == CmsType.Folder || BaseType == CmsType.StorageLocation;
    public bool IsDocument => BaseType == CmsType.Document;
    public bool IsEditable => Lock == CmsLock.ByDefault || Lock == CmsLock.ByCheckOut;
    public bool IsReadOnly => Lock == CmsLock.ByWebConfig;
    public bool IsDraft => fData.IsDraft;
    #endregion


    #region ICmsObject member

    public bool IsDescendantOf(string serverRelativeUrl) {
      return ServerRelativeUrl.HasUrlPrefix(serverRelativeUrl);
    }


    public void Rebase(string oldRelUrl, string newRelUrl) {
      fData.Rebase(oldRelUrl, newRelUrl);
    }


    public void PatchDeltaFrom(ICmsObject srcObj) {
      // Only another CmsObject exposes its record, so any other ICmsObject reaches the record as
      // null.
      fData.PatchDeltaFrom((srcObj as CmsObject)?.fData);
    }


    public void PatchDiffFrom(ICmsObject newObj) {
      fData.PatchDiffFrom((newObj as CmsObject)?.fData);
      // Lock lives on this wrapper, not on the record, so it is copied separately after the data
      // patch.
      Lock = newObj.Lock;
    }
    #endregion


    internal static FieldDepot ViewHintFields { private get; set; }


    /// <summary>
    /// Rebuilt on each Hints access, and null while ViewHintFields is unset. For example, two
    /// common fields of which only one has a value give a one-element array, and none give null
    /// rather than an empty array.
    /// </summary>
    private IEnumerable<NamedValue> _CreateHints() {
      var hintFields = ViewHintFields?.CommonFields;
      if (hintFields == null) { return null; }


      IEnumerable<NamedValue> create() {
        foreach (var f in hintFields) {
          var val = fData[f.InternalName];
          if (val.HasValue()) {
            yield return new NamedValue(f.FieldName, val);
          }
        }
      }

      var nvals = create().Where(nv => nv != null).ToArray();
      if (!nvals.IsEmpty()) { return nvals; }
      return null;
    }


    public static string Dump() {
      return $"CmsObject.Seed - {fSeed}";
    }
  }
}
