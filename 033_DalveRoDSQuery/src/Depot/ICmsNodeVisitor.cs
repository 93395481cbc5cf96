/*
 * Visitor contract over CmsNode; Visit returns a nullable flag.
 */
namespace DalveRo.DS.Query.Depot
{
    internal interface ICmsNodeVisitor
    {
        bool? Visit(CmsNode node);
    }
}
