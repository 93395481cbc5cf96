/*
 * Gathers a search plan's display and order-by fields, either from field infos passed in by code
 * or from the child elements of stored XML. Create returns a SearchFields snapshot of both lists.
 * The Add and Build methods only append to the lists, so Prepare must run before the builder is
 * reused. Build and BuildOrderByFields return the parent plan builder so a fluent chain can
 * continue there.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Plan.Core;

namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
{
	/// <summary>
	/// Collects display and sort fields; both lists are kept in the order added and are copied into
	/// the plans built from them.
	/// </summary>
	internal sealed class SearchFieldsBuilder :PlanBuilderBase,ISearchFieldsBuilder
	{
        /// <summary>
        /// Both the code-driven Add methods and the XML-driven Build methods fill these same lists,
        /// so mixing them in one pass appends to one sequence.
        /// </summary>
        readonly List<ISearchField> fDisplayFields = new List<ISearchField>();
        readonly List<ISearchField> fOrderByFields = new List<ISearchField>();

		public SearchFieldsBuilder( ISearchPlanBuilder planBuilder )
			: base(planBuilder)
		{
		}
		//==========================================================================================
		# region ISearchFieldsBuilder Members
		public ISearchFieldsBuilder Prepare()
		{
			// Empties both lists in place; plans already built keep their own copies.
			fDisplayFields.Clear();
			fOrderByFields.Clear();
			return this;
		} 
        //..............................................................................................
        public ISearchFieldsBuilder AddDisplayFields(IEnumerable<IFieldInfo> fieldsInfo)
        {
            // Nothing removes duplicates; adding the same field info twice lists it twice.
            foreach(var fieldInfo in fieldsInfo)
                fDisplayFields.Add(new SearchField(fieldInfo));
            return this;
        }
        public ISearchFieldsBuilder AddOrderByFields(IEnumerable<Tuple<IFieldInfo,bool>> fieldsInfo)
        {
            foreach (var pair in fieldsInfo)
            {
                // Item2 true gives Descending: (Modified, true) becomes Modified Descending and
                // (Title, false) becomes Title Ascending, kept in the order given.
                var field = new SearchField(pair.Item1)
                {
                    SortDirection = pair.Item2 ? SortDirection.Descending : SortDirection.Ascending
                };
                fOrderByFields.Add(field);
            }
            return this;
        }
        //..............................................................................................
		public ISearchPlanBuilder Build()
		{
			// Only leaves the chain and hands nothing to the plan builder; Create is what copies
			// the collected fields.
			return _PlanBuilder;
		}
		//..............................................................................................
		#endregion
        
        #region _
        //==========================================================================================
		public ISearchFieldsBuilder BuildDisplayFields( XElement displayElem )
		{
			// Every child element is read as a field; a missing element or a missing attribute
			// throws.
			foreach(XElement fieldElem in displayElem.Elements())
				fDisplayFields.Add( readSearchField(fieldElem) );
			return this;
		}
		public ISearchPlanBuilder BuildOrderByFields( XElement orderbyElem )
		{
			foreach(XElement fieldElem in orderbyElem.Elements())
				fOrderByFields.Add( readSearchField(fieldElem) );
			// Returns the plan builder rather than itself, since order-by is the last part read
			// when loading.
			return _PlanBuilder;
		}
        //==========================================================================================
		#region _
		static ISearchField readSearchField( XElement fieldElem )
		{
			// Display fields are read by this same method, so they must carry a SortDirection
			// attribute as well; typeFrom and directionFrom turn the attribute text into the
			// field's values.
			return new SearchField
			{
				Name = fieldElem.Attribute(SearchField.Name_Attr).Value,
				DisplayName = fieldElem.Attribute(SearchField.DisplayName_Attr).Value,
				Type = typeFrom(fieldElem.Attribute(SearchField.Type_Attr).Value),
				SortDirection = directionFrom( fieldElem.Attribute(SearchField.SortDirection_Attr).Value)
			};
		}
		#endregion
		#endregion
        //==========================================================================================
        public IList<ISearchField> DisplayFields
		{
			// Returns the live list, not a copy, so edits made through it show up in later Create
			// calls.
			get{return fDisplayFields;}
		}
		public IList<ISearchField> OrderByFields
		{
			get{return fOrderByFields;}
		}
		//----------------------------------------------------------------------------------------------
		public ISearchFields Create()
		{
			// Each call makes fresh lists, so plans built one after another never share a list,
			// but they do share the ISearchField objects themselves.
			var fields = new SearchFields
			{
				DisplayFields = new List<ISearchField>(fDisplayFields),
				OrderByFields = new List<ISearchField>(fOrderByFields)
			};
			return fields;
		}
	}
}
