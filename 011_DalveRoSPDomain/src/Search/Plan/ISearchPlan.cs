/*
 * Contract for a complete plan: identity, its three parts, the query template, path checks and XML
 * form.
 */
using System.Xml.Linq;

namespace DalveRo.SP.Domain.Search.Plan
{
	public interface ISearchPlan
	{
		string Id{get;}
		string Name{get;}
		ISearchMeta SearchMeta{get;}
		ISearchFilters SearchFilters{get;}
		ISearchFields SearchFields{get;}
		string QueryTemplate{get;}
		bool FindId( string id );
		bool FromList( string listPath );
		bool CanApplyTo( string nodePath );
		XElement Save();
	}
}
