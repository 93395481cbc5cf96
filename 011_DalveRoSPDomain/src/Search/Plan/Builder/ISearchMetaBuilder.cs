/*
 * Fluent contract for a plan's identity and scope settings: id, name, list and folder URLs,
 * recursion, sharing and row limit, or for reading them from XML.
 */
using System.Xml.Linq;

namespace DalveRo.SP.Domain.Search.Plan.Builder
{
	public interface ISearchMetaBuilder
	{
		ISearchMetaBuilder SetId( string id );
		ISearchMetaBuilder SetName( string name );
		ISearchMetaBuilder SetListRelativeUrl( string listRelativeUrl );
		ISearchMetaBuilder SetFolderRelativeUrl( string folderRelativeUrl );
		ISearchMetaBuilder SetRecursive( bool recursive );
		ISearchMetaBuilder SetShared( bool shared );
		ISearchMetaBuilder SetRowLimit( int rowLimit );
		ISearchPlanBuilder Build();
		ISearchPlanBuilder Build( XElement metaElem );
	}
}
