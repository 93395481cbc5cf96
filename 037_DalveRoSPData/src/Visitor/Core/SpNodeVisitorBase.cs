/*
 * Visitor base with an empty virtual Visit for each node type, so subclasses override only the
 * types they handle.
 */
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Visitor.Core
{
	internal class SpNodeVisitorBase : ISpNodeVisitor
	{
		protected SpNodeVisitorBase()
		{
		}

		public virtual void Visit(SpFile spFile)
		{
		}

		public virtual void Visit(SpFolder spFolder)
		{
		}

		public virtual void Visit(SpLibrary spLibrary)
		{
		}

		public virtual void Visit(SpList spList)
		{
		}

		public virtual void Visit(SpWeb spWeb)
		{
		}
	}
}
