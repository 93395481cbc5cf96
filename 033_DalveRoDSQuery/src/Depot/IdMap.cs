using System.Collections.Generic;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using Json = DalveRo.DS.Common.Json;

namespace DalveRo.DS.Query.Depot
{
  /// <summary>
  /// Object id to chronicle id of every object seen, kept as JSON in the file at idMapPath so
  /// that ids known in an earlier session resolve again.
  /// </summary>
  internal sealed class IdMap
  {
    private readonly string fPath;
    private Dictionary<string, string> fMap = new Dictionary<string, string>();

    public IdMap(string idMapPath)
    {
      fPath = idMapPath;
      if (fPath.FileExists())
      {
        fMap = Json.ToObject<Dictionary<string, string>>(Json.Read(fPath)) ?? fMap;
      }
    }

    public void Add(ICmsData datum)
    {
      if (datum.ObjectId.HasValue() && datum.ChronicleId.HasValue())
      {
        fMap[datum.ObjectId] = datum.ChronicleId;
      }
    }

    public string FindChronicleId(string objectId)
    {
      return fMap.SafeGet(objectId) ?? objectId;
    }

    public void Save()
    {
      if (fPath.HasValue())
      {
        System.IO.Path.GetDirectoryName(fPath).EnsureFolder();
        Json.Write(fPath, fMap);
      }
    }
  }
}
