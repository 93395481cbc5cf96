/*
 * Coordinates building a SearchPlan. The meta, filters and fields sub-builders each fill one part
 * and store it in the current fSearchPlan through the internal Install methods. Build and
 * BuildAdhoc register the finished plan with the manager, then start a new plan, so each built
 * plan is returned once and later calls fill a new one. Build(XElement) drives the sub-builders
 * from the Meta, Filters, Display and OrderBy child elements.
 */
using System;
using System.Xml.Linq;
using DalveRo.SP.Domain.Search.Plan.Core;

namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
{
    sealed class SearchPlanBuilder : ISearchPlanBuilder
    {
        readonly ISearchPlanManager          fSearchManager;

        SearchPlan                           fSearchPlan;

        public SearchPlanBuilder(ISearchPlanManager searchManager)
        {
            fSearchManager = searchManager;
            // Each sub-builder gets this builder so that its own Build installs its part here.
            SearchMetaBuilder    = new SearchMetaBuilder(this);
            SearchFiltersBuilder = new SearchFiltersBuilder(this);
            SearchFieldsBuilder  = new SearchFieldsBuilder(this);
            _Initialize();
        }

        public ISearchMetaBuilder            SearchMetaBuilder    { get; private set; }

        public ISearchFiltersBuilder         SearchFiltersBuilder { get; private set; }

        public ISearchFieldsBuilder          SearchFieldsBuilder  { get; private set; }

        public ISearchPlan                   Build(ISearchPlan oldPlan)
        {
            // The plan is registered in place of oldPlan. It is captured before _Initialize, which
            // replaces fSearchPlan.
            fSearchManager.Replace(oldPlan, fSearchPlan);
            var result = fSearchPlan;
            _Initialize();
            return result;
        }

        public ISearchPlan                   BuildAdhoc(ISearchPlan oldPlan)
        {
            // The plan is registered as ad hoc; oldPlan is not passed to the manager.
            fSearchManager.AddAdhoc(fSearchPlan);
            var result = fSearchPlan;
            _Initialize();
            return result;
        }

        public ISearchPlan                  Build(XElement planElem)
        {
            if (planElem != null)
            {
                this.SearchMetaBuilder.Build(planElem.Element(@"Meta"));
                this.SearchFiltersBuilder.Build(planElem.Element(@"Filters"));
                this.SearchFieldsBuilder.BuildDisplayFields(planElem.Element(@"Display"))
                                        .BuildOrderByFields(planElem.Element(@"OrderBy"));
            }
            // A null old plan is passed to Replace. With a null planElem, an empty SearchPlan is
            // registered.
            return Build(default(ISearchPlan));
        }

        /// <summary>
        /// Called by the sub-builders' Build methods to place their finished part into the current
        /// plan.
        /// </summary>
        internal void InstallSearchMeta(ISearchMeta searchMeta)
        {
            fSearchPlan.SearchMeta = searchMeta;
        }

        internal void InstallSearchFilters(ISearchFilters searchFilters)
        {
            fSearchPlan.SearchFilters = searchFilters;
        }

        internal void InstallSearchFields(ISearchFields searchFields)
        {
            fSearchPlan.SearchFields = searchFields;
        }

        void _Initialize()
        {
            fSearchPlan = new SearchPlan();
        }

    } // class SearchPlanBuilder
} // namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
