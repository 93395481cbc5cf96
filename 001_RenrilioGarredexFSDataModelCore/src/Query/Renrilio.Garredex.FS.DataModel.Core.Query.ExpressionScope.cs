/*
 * Binds an ExpressionSet to the repository it should be evaluated against. The repository name is
 * written as an XML attribute, and the expression tree is nested as an element.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class ExpressionScope
	{
		[XmlElement("expressionSet")]
		public ExpressionSet ExpressionSet
		{
			get
			{
				return this.expressionSetField;
			}
			set
			{
				this.expressionSetField = value;
			}
		}

		[XmlAttribute("repositoryName")]
		public string RepositoryName
		{
			get
			{
				return this.repositoryNameField;
			}
			set
			{
				this.repositoryNameField = value;
			}
		}
		
		public ExpressionScope()
		:base()
		{
		}

		/// <summary>
		/// Takes the repository first and the expression set second. Neither argument is checked,
		/// so either may be null.
		/// </summary>
		public ExpressionScope(string repositoryName, ExpressionSet expressionSet)
		:base()
		{
			this.ExpressionSet = expressionSet;
			this.RepositoryName = repositoryName;
		}
		
		private ExpressionSet expressionSetField;

		private string repositoryNameField;
		
	}
}
