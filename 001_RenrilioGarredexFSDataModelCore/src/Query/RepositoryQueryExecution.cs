using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	/// <summary>
	/// A query execution the search service may hand back in place of the one it was given; the
	/// search port declares it as a known type. It adds nothing to QueryExecution.
	/// </summary>
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class RepositoryQueryExecution : QueryExecution
	{
	}
}
