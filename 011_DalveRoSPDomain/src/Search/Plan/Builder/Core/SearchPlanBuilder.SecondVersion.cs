/*
 * Builds one SearchPlan from three part builders, one each for meta, filters and fields. Each part
 * builder is created with this builder as its parent, so its Build call returns here.
 * Build(XElement) feeds the meta, filters, display-field and order-by sections of a plan element
 * to those builders. BuildPlan then turns their current state into a new plan.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using DalveRo.SP.Domain.Search.Plan.Core;
namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
{
	internal sealed class SearchPlanBuilder : ISearchPlanBuilder
	{
		readonly SearchMetaBuilder fSearchMetaBuilder;
		readonly SearchFiltersBuilder fSearchFiltersBuilder;
		readonly SearchFieldsBuilder fSearchFieldsBuilder;
			
		public SearchPlanBuilder( ISearchPlanManager planManager )
		{
		   PlanManager = planManager;

		   // Each part builder keeps a reference to this builder and returns it from its own
		   // Build, for chaining.
		   fSearchMetaBuilder = new SearchMetaBuilder(this);
		   fSearchFiltersBuilder = new SearchFiltersBuilder(this);
		   fSearchFieldsBuilder = new SearchFieldsBuilder(this);
		}
		//================================================================================================
		//							ISearchPlanBuilder
		//------------------------------------------------------------------------------------------------
		#region ISearchPlanBuilder Members
		IList<ISearchField> IReadOnlySearchPlanBuilder.DisplayFields
		{
			get{return fSearchFieldsBuilder.DisplayFields;}
		}
		IList<ISearchField> IReadOnlySearchPlanBuilder.OrderByFields
		{
			get{return fSearchFieldsBuilder.OrderByFields;}
		}
		public ISearchPlanBuilder PreparePlan(bool clear)
		{
			// Only the filters and fields are cleared; the meta settings stay from the previous
			// plan.
			fSearchFiltersBuilder.Prepare();
			fSearchFieldsBuilder.Prepare();
			return this;
		}
		public ISearchPlan BuildPlan()
		{
			// The filters and the field lists are copied, so a later Prepare or load leaves plans
			// already built unchanged.
			return new SearchPlan
			{
				SearchMeta = fSearchMetaBuilder.Create(),
				SearchFilters = fSearchFiltersBuilder.Create(),
				SearchFields = fSearchFieldsBuilder.Create()
			};
		}
		public ISearchPlanBuilder Build( XElement planElem )
		{
			// XPathSelectElement returns null when the path does not match, and the meta builder
			// then throws on the null element, so the plan element must contain this section.
			var metaElem = planElem.XPathSelectElement("Plan/" + SearchMeta.Meta_Task);
			fSearchMetaBuilder.Build(metaElem);

			var filtersElem = planElem.XPathSelectElement("Plan/" + SearchFilters.Meta_Task);
			fSearchFiltersBuilder.Build(filtersElem);

			var displayElem = planElem.XPathSelectElement("Plan/" + SearchFields.Meta_Task + "/" + SearchFields.Display_Task);
            fSearchFieldsBuilder.BuildDisplayFields(displayElem);

			var orderbyElem = planElem.XPathSelectElement("Plan/" + SearchFields.Meta_Task + "/" + SearchFields.OrderBy_Task);
            fSearchFieldsBuilder.BuildOrderByFields(orderbyElem);
			return this;
		}
		#endregion
        //================================================================================================
		public ISearchPlanManager PlanManager{get;private set;}
    }
}
