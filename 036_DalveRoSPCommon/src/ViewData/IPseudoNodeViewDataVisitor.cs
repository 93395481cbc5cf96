/*
 * A visitor contract whose only overload handles search result node view data.
 */
namespace DalveRo.SP.Common.ViewData
{
    public interface IPseudoNodeViewDataVisitor
    {
        void Visit(ISearchResultNodeViewData viewData);
    }
}
