/*
 * Declares lookups that turn a data object into an identifier string, map identifiers to relation
 * or current records singly or in batches, and query objects.
 */
using Renrilio.Garredex.FS.DataModel.Core;
using DalveRo.DS.Common.Models;
using System.Collections.Generic;

namespace DalveRo.DS.Dfs
{
  public interface IDfsHelper
  {
    string ObjectId(DataObject dob);
    RelationInfo TargetData(string oid);
    IList<RelationInfo> TargetData(IEnumerable<string> rids);
    CurrentInfo CurrentData(string oid);
    IList<CurrentInfo> CurrentData(IEnumerable<string> oids);
    DataPackage QueryObjects(ObjectIdentitySet idSet);

    bool IsRelationId(string oid);
  }
}
