/*
 * Wraps the factory's object and version-control services to fetch small property sets for batches
 * of ids and map them into RelationInfo and CurrentInfo records. Each batch method turns the ids
 * into an id set through the factory and asks only for the listed properties. It then projects
 * each returned data object into an array. The single-id overloads wrap the id in a one-element
 * batch and return its first result, or the default if nothing comes back.
 */
using System.Collections.Generic;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Models;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Dfs
{
	internal sealed class DfsHelper : IDfsHelper
	{
		//Object Ids are not relation ids, but we use a list of properties that we can extract RelationInfo from
		readonly List<string> RelationProperties = new List<string> { "r_object_id", "component_id", "relation_name", "parent_id", "child_id", "child_label" };
		private IFactory fDfs;
		public DfsHelper(IFactory dfs)
		{
			fDfs = dfs;
		}

		public string ObjectId(DataObject dob)
		{
			return dob.Properties.Get("r_object_id").GetValueAsString();
		}

		public RelationInfo TargetData(string oid)
		{
			return TargetData(new[] { oid }).FirstOrDefault();
		}
		public IList<RelationInfo> TargetData(IEnumerable<string> rids)
		{
			// Empty input returns an empty array without calling the service.
			if (rids.IsEmpty())
				return new RelationInfo[0];
			var pkg = fDfs.CreateIdSet(rids);
			var opt = new OperationOptions
			{
				PropertyProfile = new PropertyProfile
				{
					FilterMode = PropertyFilterMode.SPECIFIED_BY_INCLUDE,
					IncludeProperties = RelationProperties
				}
			};
			return fDfs.ObjectService.Get(pkg, opt).DataObjects.Select(dob =>
			{
				var rid = dob.Properties.Get("r_object_id").GetValueAsString();
				// A relation object carries its target in either component_id or child_id.
				// Component_id wins when present, and TargetId stays null if neither property
				// comes back.
				var tid = (dob.Properties.Get("component_id") ?? dob.Properties.Get("child_id"))?.GetValueAsString();
				return new RelationInfo
				{
					RelationId = rid,
					TargetId = tid
				};
			}).ToArray();
		}

		public CurrentInfo CurrentData(string oid)
		{
			return CurrentData(new[] { oid }).FirstOrDefault();
		}

		public IList<CurrentInfo> CurrentData(IEnumerable<string> oids)
		{
			if (oids.IsEmpty())
				return new CurrentInfo[0];
			var pkg = fDfs.CreateIdSet(oids);
			var opt = new OperationOptions
			{
				PropertyProfile = new PropertyProfile
				{
					FilterMode = PropertyFilterMode.SPECIFIED_BY_INCLUDE,
					IncludeProperties = new List<string> { "r_object_id", "i_vstamp" }
				}
			};
			return fDfs.VersionControlService.GetCurrent(pkg, opt).DataObjects.Select(dob =>
			{
				var oid = dob.Properties.Get("r_object_id").GetValueAsString();
				var stp = dob.Properties.Get("i_vstamp").GetValueAsString();
				return new CurrentInfo(oid, stp);
			}).ToArray();
		}
		public DataPackage QueryObjects(ObjectIdentitySet idSet)
		{
			// Unlike the other queries, this one uses the factory's shared property profile
			// instead of a fixed include list.
			var opt = new OperationOptions
			{
				PropertyProfile = fDfs.PropertyProfile
			};
			return fDfs.ObjectService.Get(idSet, opt);
		}
		public bool IsRelationId(string oid)
		{
			return DfHelper.IsRelationId(oid);
		}
	}
}
