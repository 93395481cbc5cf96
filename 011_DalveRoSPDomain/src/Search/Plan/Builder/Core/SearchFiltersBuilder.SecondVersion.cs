/*
 * Collects the search filters of one plan, either added one at a time through AddFilter or read
 * from the filter elements of a saved plan, and hands a copy of them to a new SearchFilters in
 * Create. Both Build overloads return the owning plan builder, so a fluent chain can go back to
 * it. Prepare empties the collected filters before a new plan is described.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Search.Plan.Core;
using FieldType = DalveRo.Library.Profile.FieldType;

namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
{
	internal sealed class SearchFiltersBuilder : PlanBuilderBase,ISearchFiltersBuilder
	{
		readonly List<ISearchFilter> fFilters = new List<ISearchFilter>();
			
		public SearchFiltersBuilder( ISearchPlanBuilder planBuilder)
			: base(planBuilder)
		{
		}
		//==========================================================================================
		# region ISearchFiltersBuilder Members
		public ISearchFiltersBuilder Prepare()
		{
			fFilters.Clear();
			return this;
		} 
		public ISearchFiltersBuilder AddFilter( LogicOperator combiner, IFieldInfo field, SelectOperator selector, string value )
		{
			// The field info is wrapped in a SearchField, so the stored filter holds the plan's
			// own field type.
			fFilters.Add( 
                new SearchFilter
                {
                    Combiner = combiner,
				    Field = new SearchField(field),
				    Selector = selector,
				    Value = value
			    }
			);
			return this;
		}
		public ISearchPlanBuilder Build()
		{
			return _PlanBuilder;
		}
		#endregion
        #region _
        //==========================================================================================
		public ISearchPlanBuilder Build( XElement filtersElem )
		{
			// Filters read from the element are added to whatever is already collected; only
			// Prepare clears them.
			foreach( XElement filterElem in filtersElem.Elements(SearchFilter.Meta_Filter))
				fFilters.Add( readSearchFilter(filterElem) );
			return _PlanBuilder;
		}
        #endregion
		//==========================================================================================
		public IEnumerable<ISearchFilter> Filters
		{
			get{return fFilters;}
		}
		//----------------------------------------------------------------------------------------------
		public ISearchFilters Create()
		{
			// Each call returns a new SearchFilters over its own list, so two calls give two
			// separate objects with equal content.
			var filters =  new SearchFilters(fFilters.ToList());
			return filters;
		}
		
		//----------------------------------------------------------------------------------------------
		#region _
		static ISearchFilter readSearchFilter( XElement filterElem )
		{
			// Every attribute read here must be present: Attribute returns null for a missing one,
			// and reading Value then throws NullReferenceException. The field type text goes
			// through typeFrom and is cast to FieldType.
			return new SearchFilter
			{
				Combiner = combinerFrom(filterElem.Attribute(SearchFilter.Combiner_Attr).Value),
				Field = new SearchField
				{
					Name = filterElem.Attribute(SearchFilter.FieldName_Attr).Value,
					DisplayName = filterElem.Attribute(SearchFilter.FieldDisplayName_Attr).Value,
					Type = (FieldType)typeFrom(filterElem.Attribute(SearchFilter.FieldType_Attr).Value)
				},
				Selector = selectorFrom(filterElem.Attribute(SearchFilter.Selector_Attr).Value),
				Value = filterElem.Attribute(SearchFilter.Value_Attr).Value
			};
		}
		#endregion

	}
}
