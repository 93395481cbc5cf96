/*
 * Combines a plan's meta, filters and fields, derives its id, name and query template from them,
 * and writes them back as one Plan element.
 */
using System.Xml.Linq;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Search.Plan.Core
{
	//============================================================================================================
	//						SearchPlan
	//------------------------------------------------------------------------------------------------------------
	internal sealed class SearchPlan : ISearchPlan
	{
		public string Id
		{
			// SearchMeta must be set before Id, Name or FindId are used, or a
			// NullReferenceException follows.
			get{return SearchMeta.Id;}
		}
		public string Name
		{
			get{return SearchMeta.Name;}
		}
		public ISearchMeta SearchMeta{get;internal set;}
		public ISearchFilters SearchFilters{get;internal set;}
        public ISearchFields SearchFields { get; internal set; }
		public string QueryTemplate
		{
			get
			{
				// The four arguments fill the template slots in order; for a plan that is not
				// recursive, the first one is an empty string.
				string temp = string.Format(SpCaml.QueryTemplate,
                    SearchMeta.IsRecursive ? "Recursive" : string.Empty, 
                    SearchFilters.QueryCaml,
                    SearchFields.ViewFieldsCaml,
                    SearchMeta.RowLimit);
				// The order-by clause is put in after formatting, by replacing the SpCaml.OrderBy
				// token.
				return temp.Replace(SpCaml.OrderBy,SearchFields.OrderByCaml);
			}
		}
		//------------------------------------------------------------------------------------------------------------
		public bool FindId( string id )
		{
			return Id.Match(id);
		}
		public bool FromList( string listPath )
		{
			// A null or empty path is rejected here before the meta is asked.
			return listPath.HasContent() && SearchMeta.FromList(listPath);
		}
		public bool CanApplyTo( string nodePath )
		{
			return SearchMeta.CanApplyTo(nodePath);
		}
		//------------------------------------------------------------------------------------------------------------
		public XElement Save()
		{
			// The fields part gives a sequence of elements, and each is added as a child of Plan.
			return new XElement( "Plan",
                SearchMeta.Save(),
                SearchFilters.Save(),
                SearchFields.Save()
			);
		}
	}
}
