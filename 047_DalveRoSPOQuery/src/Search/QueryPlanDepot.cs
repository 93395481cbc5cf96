/*
 * Keeps an in-memory list of query plans read from the files of one directory. The list is
 * reloaded from disk at construction and after every Select and Save, so it follows files added or
 * removed outside this class. A file that fails to deserialize is logged with its path and
 * skipped. Select filters plans by list id, and Find filters them by file path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Query.Search {
	internal sealed class QueryPlanDepot {
		#region Fields

		private IXLogger2 fLogger;
		private readonly string fPlansDir;
		private readonly List<QueryPlan> fPlans = new List<QueryPlan>();

		#endregion


		#region Constructors

		public QueryPlanDepot(IXLogger2 logger, string plansDir) {
			IXLogger2 log = logger;
			string dir = plansDir;
			fLogger = log;
			fPlansDir = dir;

			_Initialize();
		}

		#endregion


		#region Methods

		/// <summary>
		/// The matches are copied to an array before the reload, so the caller gets the plan
		/// instances loaded before it.
		/// </summary>
		public IEnumerable<QueryPlan> Select(string listId) {
			QueryPlan[] plans = fPlans.Where(plan => plan.Select(listId)).ToArray();

			_Initialize();

			return plans;
		}

		public QueryPlan Find(string filepath) {
			return fPlans.FirstOrDefault(p => p.HasPath(filepath));
		}

		public QueryPlan Save(QueryPlan plan, string name) {
			if (name.HasValue()) {
				// A given name gets the xml extension and a path made unique within the directory.
				// Without a name, the plan is saved to its existing FilePath.
				string path = Path.Combine(fPlansDir, name).EnsureFileExt("xml");
				path = path.GetUniqueFilePath(fPlansDir);
				plan.FilePath = path;
			}

			plan.Save();

			_Initialize();

			return plan;
		}

		#endregion


		#region Internal Methods

		private void _Initialize() {
			// Clearing first drops plans whose files no longer exist.
			fPlans.Clear();

			foreach (string file in Directory.EnumerateFiles(fPlansDir)) {
				try {
					QueryPlan plan = file.XmlToObject<QueryPlan>();
					plan.FilePath = file;

					fPlans.Add(plan);
				} catch (Exception e) {
					e.Data.Add("path", file);
					fLogger.Error(e);
				}
			}
		}

		#endregion
	}
}
