/*
 * Collects display and order-by fields into a SearchFields object for a parent SearchPlanBuilder,
 * either from field infos or from XML Field elements, through a fluent chain. Build hands the
 * collected fields to the plan builder and starts a fresh SearchFields, so one builder instance
 * can serve plan after plan. BuildOrderByFields ends a chain by calling Build itself.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;

using DalveRo.SP.Domain.Search.Plan.Core;

namespace DalveRo.SP.Domain.Search.Plan.Builder.Core
{
    internal sealed class SearchFieldsBuilder : ISearchFieldsBuilder
    {
        public SearchFieldsBuilder(SearchPlanBuilder searchPlanBuilder)
        {
            fSearchPlanBuilder = searchPlanBuilder;
            _Initialize();
        }

        #region ISearchFieldsBuilder Members
        /// <summary>
        /// Clears the current set in place. A set already handed over by an earlier Build is a
        /// different instance and stays untouched.
        /// </summary>
        public ISearchFieldsBuilder Prepare()
        {
            fSearchFields.Reset();
            return this;
        }

        public ISearchFieldsBuilder AddDisplayFields(IEnumerable<IFieldInfo> fieldsInfo)
        {
            fieldsInfo.ForEach(fi => fSearchFields.AddDisplayField(Factory.CreateField(fi)));
            return this;
        }

        /// <summary>
        /// Each tuple's boolean picks the direction: true gives ASCENDING and false gives
        /// DESCENDING.
        /// </summary>
        public ISearchFieldsBuilder AddOrderByFields(IEnumerable<Tuple<IFieldInfo, bool>> fieldsInfo)
        {
            fieldsInfo.ForEach(fi => fSearchFields.AddOrderByField(Factory.CreateField(fi.Item1, fi.Item2 ? SortDirection.ASCENDING : SortDirection.DESCENDING)));
            return this;
        }

        public ISearchFieldsBuilder AddOrderByField(IFieldInfo fieldInfo, SortDirection direction)
        {
            fSearchFields.AddOrderByField(Factory.CreateField(fieldInfo, direction));
            return this;
        }

        /// <summary>
        /// Installs the current set and then replaces it with a new empty one, so fields added
        /// after this call go to the next plan rather than altering the installed one.
        /// </summary>
        public ISearchPlanBuilder Build()
        {
            fSearchPlanBuilder.InstallSearchFields(fSearchFields);
            _Initialize();

            return fSearchPlanBuilder;
        }

        /// <summary>
        /// A null element adds nothing. Only direct child elements named Field are read, and each
        /// becomes a display field through Factory.CreateField.
        /// </summary>
        public ISearchFieldsBuilder BuildDisplayFields(XElement displayElem)
        {
            if (displayElem != null)
            {
                displayElem.Elements("Field").ForEach(_BuildDisplayField);
            }
            return this;
        }

        /// <summary>
        /// Unlike BuildDisplayFields, this finishes the chain by calling Build, so display fields
        /// must be built before it is called.
        /// </summary>
        public ISearchPlanBuilder BuildOrderByFields(XElement orderbyElem)
        {
            if (orderbyElem != null)
            {
                orderbyElem.Elements("Field").ForEach(_BuildOrderByField);
            }

            return Build();
        }
        #endregion

        #region
        private void _Initialize()
        {
            fSearchFields = new SearchFields();
        }

        private void _BuildDisplayField(XElement fieldElem)
        {
            fSearchFields.AddDisplayField(Factory.CreateField(fieldElem));
        }

        private void _BuildOrderByField(XElement fieldElem)
        {
            fSearchFields.AddOrderByField(Factory.CreateField(fieldElem));
        }
        #endregion

        #region Fields
        private readonly SearchPlanBuilder fSearchPlanBuilder;
        private SearchFields fSearchFields;
        #endregion
    }
}
