/*
 * Contract for one field of a plan: name, display name, type, sort direction, conversion and XML
 * form.
 */
using System.Xml.Linq;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;

namespace DalveRo.SP.Domain.Search.Plan
{
	public interface ISearchField
	{
		string Name{get;}
		string DisplayName{get;}
		FieldType Type{get;}
		SortDirection SortDirection{get;}
		IFieldInfo ToFieldInfo();
		XElement Save();
	}
}
