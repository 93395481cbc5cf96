/*
 * Keeps two lists of search plans: saved plans, which are written to an XML manifest, and ad hoc
 * plans added during the session. The constructor subscribes to data-config updates, which clear
 * both lists and reload the manifest. It also subscribes to logout, which writes the saved plans
 * and then clears both lists. Lookups by id search saved plans before session plans, so a saved
 * plan wins when both share an id.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.Profile;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Plan.Builder;
using DalveRo.SP.Domain.Search.Plan.Builder.Core;

namespace DalveRo.SP.Domain.Search.Core
{
	internal sealed class SearchPlanManager : DomainManagerBase, ISearchPlanManager
	{
		const string PlansPath = "Search/Plans";

		readonly ISpDataConfig fSpDataConfig;
		readonly List<ISearchPlan> fSavedPlans = new List<ISearchPlan>();
		readonly List<ISearchPlan> fSessionPlans = new List<ISearchPlan>();

		public SearchPlanManager( IXLogger logger, IPubSub pubsub, ISpDataConfig spDataConfig )
			:base(logger,pubsub)
		{
			fSpDataConfig = spDataConfig;
			// The builder must exist before _Initialize runs, because loading the manifest hands
			// each plan element to it.
			SearchPlanBuilder = new SearchPlanBuilder(this);
			_SubscribeEvents();
			_Initialize();
		}
		//==============================================================================================
		public ISearchPlan LastAdhocPlan
		{
			// The most recently added ad hoc plan, or null when none was added since the last
			// reset.
			get{return fSessionPlans.LastOrDefault();}
		}
		public IEnumerable<ISearchPlan> SavedPlans
		{
			get{return fSavedPlans;}
		}
		public ISearchPlanBuilder SearchPlanBuilder{get;private set;}
		//----------------------------------------------------------------------------------------------
		public bool IsPlanValid( string planId, string nodePath )
		{
			var plan = _Find(planId);
			return plan!=null && plan.CanApplyTo(nodePath);
		}
		public bool Contains( string planId )
		{
			// Searches in the same order as _Find, but only reports whether any plan matches.
			return fSavedPlans.Any(p=>p.FindId(planId)) || fSessionPlans.Any(p=>p.FindId(planId));
		}
		public string FindPlanName( string planId )
		{
			var plan = _Find(planId);
			// An unknown id gives an empty name rather than null.
			return plan!=null ? plan.Name : string.Empty;
		}
		public void AddAdhoc( ISearchPlan plan )
		{
			fSessionPlans.Add(plan);
		}
		public void Delete( ISearchPlan plan )
		{
			// Only saved plans are removed; an ad hoc plan passed here stays in the session list.
			fSavedPlans.Remove(plan);
		}
		public void Replace( ISearchPlan oldPlan, ISearchPlan newPlan )
		{
			fSavedPlans.Remove(oldPlan);
			// The new plan goes to the end of the list, so the saved order changes on each
			// replace.
			fSavedPlans.Add(newPlan);
		}
		public void Save()
		{
			// An explicit save only writes over a manifest file that already exists, while the
			// logout save needs only a non-empty path.
			if(_ManifestExists) _Save();
		}
		public bool InitializeRequest( string planId, IQueryListItemsRequest request )
		{
			var plan = _Find(planId);
			// When the plan is unknown, the request is left untouched and false is returned.
			if(plan==null) return false;
			request.QueryTemplate = _FindQueryTemplate(plan);
			request.QueryFieldNames = _FindFieldNames(plan);
			request.DisplayFields = _FindDisplayFields(plan);
			return true;
		}
		public IEnumerable<IFieldInfo> QueryDisplayFields( string planId )
		{
			var plan = _Find(planId);
			// An unknown id gives a null plan, which _FindDisplayFields turns into an empty array.
			return _FindDisplayFields(plan);
		}
		//----------------------------------------------------------------------------------------------
		void _OnDataConfigUpdated( DataConfigUpdatedEvent evt )
		{
			_Initialize();
		}
		void _OnLogoutRequested( LogoutRequestedEvent evt )
		{
			// Saving must come before the reset: after _Reset the saved list is empty and nothing
			// would be written.
			_Save();
			_Reset();
		}
		//----------------------------------------------------------------------------------------------
		bool _ManifestExists
		{
			get{return File.Exists(_SearchManifest);}
		}
		string _SearchManifest
		{
			get{return fSpDataConfig.SearchManifest;}
		}
		void _SubscribeEvents()
		{
			_PubSub.Subscribe<DataConfigUpdatedEvent>(_OnDataConfigUpdated);
			_PubSub.Subscribe<LogoutRequestedEvent>(_OnLogoutRequested);
		}
		void _Reset()
		{
			fSavedPlans.Clear();
			fSessionPlans.Clear();
		}
		void _Save()
		{
			if(string.IsNullOrEmpty(_SearchManifest)) return;
			// These element names must match PlansPath and the "Plan" elements that _LoadManifest
			// reads back.
			var searchElem = new XElement("Search",
				new XElement("Version","1.0"),
				new XElement("Plans",_SavePlans())
			);
			searchElem.Save(_SearchManifest);
		}
		IEnumerable<XElement> _SavePlans()
		{
			// Each plan writes its own element, and the sequence is evaluated when the Plans
			// element is built.
			return SavedPlans.Select(plan=>plan.Save());
		}
		void _Initialize()
		{
			// Clearing first means a config update never mixes plans from the old and the new
			// manifest.
			_Reset();
			if(_ManifestExists) _LoadManifest();
		}
		void _LoadManifest()
		{
			var doc = XmlExtensions.LoadXml(_SearchManifest,_Logger);
			var plansElem = doc.XPathSelectElement(PlansPath);
			// A manifest without a Search/Plans element loads nothing and raises no error here.
			if(plansElem!=null)
				CollectionExtensions.ForEach(plansElem.Elements("Plan"), plan=>SearchPlanBuilder.Build(plan));
		}
		ISearchPlan _Find( string planId )
		{
			// The ?? falls back to the session plans only when no saved plan matches.
			return fSavedPlans.FirstOrDefault(p=>p.FindId(planId))
				?? fSessionPlans.FirstOrDefault(p=>p.FindId(planId));
		}
		static string _FindQueryTemplate( ISearchPlan plan )
		{
			return plan!=null ? plan.QueryTemplate : string.Empty;
		}
		static IEnumerable<string> _FindFieldNames( ISearchPlan plan )
		{
			return plan!=null ? plan.SearchFields.QueryFieldNames : new string[0];
		}
		static IEnumerable<IFieldInfo> _FindDisplayFields( ISearchPlan plan )
		{
			return plan!=null
				? plan.SearchFields.DisplayFields.Select(f=>f.ToFieldInfo())
				: new IFieldInfo[0];
		}
	}
}
