/*
 * Contract for holding saved and ad hoc search plans, looking them up by id, saving the saved
 * plans and filling query requests from a plan.
 */
using System.Collections.Generic;
using DalveRo.Library.Profile;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Plan.Builder;

namespace DalveRo.SP.Domain.Search
{
	public interface ISearchPlanManager
	{
		ISearchPlan LastAdhocPlan{get;}
		IEnumerable<ISearchPlan> SavedPlans{get;}
		ISearchPlanBuilder SearchPlanBuilder{get;}
		bool IsPlanValid( string planId, string nodePath );
		bool Contains( string planId );
		string FindPlanName( string planId );
		void AddAdhoc( ISearchPlan plan );
		void Delete( ISearchPlan plan );
		void Replace( ISearchPlan oldPlan, ISearchPlan newPlan );
		void Save();
		/// <summary>
		/// Returns false when no plan has the id.
		/// </summary>
		bool InitializeRequest( string planId, IQueryListItemsRequest request );
		IEnumerable<IFieldInfo> QueryDisplayFields( string planId );
	}
}
