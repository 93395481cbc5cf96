/*
 * Defines the abstract Query base, which keeps the list of source repositories, and
 * PassthroughQuery, which carries a query string and an optional type alias. XmlInclude lets
 * XmlSerializer handle both subtypes wherever a Query is expected.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlInclude(typeof(PassthroughQuery))]
	[XmlInclude(typeof(StructuredQuery))]
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public abstract class Query
	{
		[XmlElement("repositories")]
		public System.Collections.Generic.List<string> Repositories
		{
			get
			{
				if(this.repositoriesField == null)
				{
					this.repositoriesField = new List<string>();
				}
				return this.repositoriesField;
			}
			set
			{
				this.repositoriesField = value;
			}
		}

		public Query()
		:base()
		{
			 // Starts with an empty list of capacity 10. Derived constructors may replace it, as
			 // PassthroughQuery's does.
			 this.Repositories = new List<string>(10);
		}
		
		/**
		 * Return an enumeration over the query source repositories.
		 *
		 * @return An enumeration over the query source repositories.
		 */
		public IEnumerator<string> Enumerator()
		{
			// The List enumerator is boxed into the interface. Adding a repository while it is in
			// use makes its next MoveNext throw InvalidOperationException.
			return (IEnumerator<string>) Repositories.GetEnumerator();
		}
		
		/**
		 * Add the given repository to the query.
		 *
		 * @param repo The repository to add.
		 */
		public void AddRepository(string repo)
		{
			Repositories.Add(repo);
		}

		private List<string> repositoriesField;
		
	}

	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class PassthroughQuery : Query
	{
		[XmlAttribute("queryString")]
		public string QueryString
		{
			get
			{
				return this.queryStringField;
			}
			set
			{
				this.queryStringField = value;
			}
		}

		[XmlAttribute("typeAlias")]
		public string TypeAlias
		{
			get
			{
				return this.typeAliasField;
			}
			set
			{
				this.typeAliasField = value;
			}
		}

		public override string ToString()
		{
		    return QueryString;
		}
		
		/// <summary>
		/// Chains with an empty list and an empty string, so QueryString starts as "" rather than
		/// null, and ToString returns "" until the string is set.
		/// </summary>
		public PassthroughQuery()
		:this(new List<string>(), "")
		{
		}

		public PassthroughQuery(List<string> repositories, string queryString)
		:base()
		{
			 // Replaces the list created by the base constructor. A null here becomes a new empty
			 // list on the next read of Repositories.
			 this.Repositories = repositories;
			 this.QueryString = queryString;
		}
		
		private string queryStringField;

		private string typeAliasField;
	}
}
