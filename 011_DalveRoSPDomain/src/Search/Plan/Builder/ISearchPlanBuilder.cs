/*
 * Declares the contract for producing an ISearchPlan from a prior plan, an ad hoc plan or an XML
 * element, with meta, filter and field sub-builders exposed alongside.
 */
using System.Xml.Linq;

namespace DalveRo.SP.Domain.Search.Plan.Builder
{
    public interface ISearchPlanBuilder
    {
        ISearchMetaBuilder SearchMetaBuilder { get; }

        ISearchFiltersBuilder SearchFiltersBuilder { get; }

        ISearchFieldsBuilder SearchFieldsBuilder { get; }

        ISearchPlan Build(ISearchPlan oldPlan);

        ISearchPlan BuildAdhoc(ISearchPlan adhocPlan);

        ISearchPlan Build(XElement planElem);
    }
}
