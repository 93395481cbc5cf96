/*
 * View data has an id and can be matched against a value; it accepts a visitor, which has one
 * Visit overload for node view data and one for container view data.
 */
using DalveRo.Library.Model;

namespace DalveRo.Library.X
{
    public interface IXViewData
    {
        IXId Id { get; }

        void Accept(IXViewDataVisitor visitor);
        bool HasValue(string value, IStringMatcher matcher);
    }

    public interface IXViewDataVisitor
    {
        void Visit(IXNodeViewData viewData);
        void Visit(IXContainerViewData viewData);
    }
}
