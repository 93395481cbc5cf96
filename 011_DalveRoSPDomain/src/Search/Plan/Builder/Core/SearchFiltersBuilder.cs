/*
 * Collects search filters for a parent SearchPlanBuilder, from explicit arguments or from XML
 * Filter elements, and installs them on that builder. Build hands over the current SearchFilters
 * and starts a new one, so filters added afterwards belong to the next plan.
 */
using System.Xml.Linq;

using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Extension;
using DalveRo.Library.Profile;

using DalveRo.SP.Domain.Search.Plan.Core;

namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
{
    internal sealed class SearchFiltersBuilder : ISearchFiltersBuilder
    {
        public SearchFiltersBuilder(SearchPlanBuilder searchPlanBuilder)
        {
            fSearchPlanBuilder = searchPlanBuilder;
            _Initialize();
        }

        #region ISearchFiltersBuilder Members
        public ISearchFiltersBuilder Prepare()
        {
            fSearchFilters.Reset();
            return this;
        }

        /// <summary>
        /// A null value is stored as an empty string, so filters added through this method never
        /// carry a null Value.
        /// </summary>
        public ISearchFiltersBuilder AddFilter(LogicOperator combiner, IFieldInfo fieldInfo, SelectOperator selector, string value)
        {
            var filter = new SearchFilter
            {
                Combiner = combiner,
                Field = Factory.CreateField(fieldInfo),
                Selector = selector,
                Value = value ?? string.Empty
            };

            fSearchFilters.AddFilter(filter);
            return this;
        }

        public ISearchPlanBuilder Build()
        {
            fSearchPlanBuilder.InstallSearchFilters(fSearchFilters);
            _Initialize();

            return fSearchPlanBuilder;
        }

        /// <summary>
        /// A null element still calls Build and installs whatever filters were added before. Only
        /// direct children named Filter are read.
        /// </summary>
        public ISearchPlanBuilder Build(XElement filtersElem)
        {
            if (filtersElem != null)
            {
                filtersElem.Elements("Filter").ForEach(_BuildFilter);
            }

            return Build();
        }
        #endregion

        #region
        private void _Initialize()
        {
            fSearchFilters = new SearchFilters();
        }

        private void _BuildFilter(XElement filterElem)
        {
            fSearchFilters.AddFilter(_CreateFilter(filterElem));
        }

        /// <summary>
        /// ToEnum is given AND and CONTAIN as the defaults for the Combiner and Selector
        /// attributes. Unlike AddFilter, no empty-string substitution is made for Value here.
        /// </summary>
        private static ISearchFilter _CreateFilter(XElement filterElem)
        {
            return new SearchFilter
            {
                Combiner = filterElem.AttrString("Combiner").ToEnum(LogicOperator.AND),
                Field = Factory.CreateField(filterElem.Element("Field")),
                Selector = filterElem.AttrString("Selector").ToEnum(SelectOperator.CONTAIN),
                Value = filterElem.AttrString("Value")
            };
        }
        #endregion

        #region Fields
        private readonly SearchPlanBuilder fSearchPlanBuilder;
        private SearchFilters fSearchFilters;
        #endregion
    }
}
