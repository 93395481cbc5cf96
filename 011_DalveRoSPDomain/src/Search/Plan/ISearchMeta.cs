/*
 * Contract for a plan's identity and scope settings, checks against list and node paths, and XML
 * form.
 */
using System.Xml.Linq;

namespace DalveRo.SP.Domain.Search.Plan
{
	public interface ISearchMeta
	{
		string Id{get;}
		string Name{get;}
		string ListRelativeUrl{get;}
		string FolderRelativeUrl{get;}
		bool IsRecursive{get;}
		bool IsShared{get;}
		int RowLimit{get;}
		bool FromList( string listPath );
		bool CanApplyTo( string nodePath );
		XElement Save();
	}
}
