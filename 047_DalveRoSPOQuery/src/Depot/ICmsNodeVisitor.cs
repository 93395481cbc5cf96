/*
 * Visits a CmsNode and returns true, false or null.
 */
using JetBrains.Annotations;

namespace DalveRo.SPO.Query.Depot
{
interface ICmsNodeVisitor
{
	[CanBeNull]
	bool? Visit([NotNull] CmsNode node);
}
}
