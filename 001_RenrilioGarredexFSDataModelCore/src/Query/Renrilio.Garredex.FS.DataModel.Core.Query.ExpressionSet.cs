/*
 * Defines the query expression tree. Expression is the abstract node, ExpressionSet combines child
 * expressions under one operator, and PropertyExpression and FullTextExpression are the leaves.
 * Because ExpressionSet is itself an Expression, sets can nest to any depth, and the XmlInclude
 * list lets XmlSerializer handle each subtype inside the Expressions list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlInclude(typeof(ExpressionSet))]
	[XmlInclude(typeof(PropertyExpression))]
	[XmlInclude(typeof(FullTextExpression))]
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public abstract class Expression
	{
		protected Expression()
		:base()
		{
			
		}
	}
	
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class ExpressionSet : Expression
	{
		[XmlElement("expressions")]
		public List<Expression> Expressions
		{
			get
			{
				if(this.expressionsField == null)
				{
					this.expressionsField = new List<Expression>();
				}
				return this.expressionsField;
			}
			set
			{
				this.expressionsField = value;
			}
		}
		
		[XmlAttribute("operator")]
		public ExpressionSetOperator Operator
		{
			get
			{
				return this.operatorField;
			}
			set
			{
				// Every assignment marks the operator as specified, so every constructed set,
				// including the default one, has operatorSpecified true.
				this.operatorSpecified = true;
				this.operatorField = value;
			}
		}
		
		[XmlIgnore]
		public bool operatorSpecified
		{
			get
			{
				return this.operatorFieldSpecified;
			}
			set
			{
				this.operatorFieldSpecified = value;
			}
		}

		public ExpressionSet()
		:base()
		{
			// AND is the default. The one-argument constructor chains here first and then
			// overwrites the operator with op.
			this.Operator = ExpressionSetOperator.AND;
		}

		public ExpressionSet(ExpressionSetOperator op)
            : this()
		{
			this.Operator = op;
		}

		public void AddExpression(Expression expression)
		{
			 this.Expressions.Add(expression);
		}

		private List<Expression> expressionsField;

		private ExpressionSetOperator operatorField;

		private bool operatorFieldSpecified;
	}
}
