/*
 * Serves and stores query data for lists over a publish/subscribe channel. Construction loads the
 * field definitions from an XML file and then subscribes three handlers. A fetch request is
 * answered with the list's saved plans plus its common and list fields. A field update is applied
 * and written back to the same file, and a save request stores the plan through the plan depot.
 * The plan lookup methods call the plan depot directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.Query.Search
{
    internal sealed class QueryDataDepot : IDisposable, IQueryDataDepot
    {
        public QueryDataDepot(IPubSub pubsub, IXLogger2 logger, string fieldsPath, QueryPlanDepot planDepot)
        {
            fPubSub = pubsub;
            fLogger = logger;
            fFieldsPath = fieldsPath;
            fQueryPlans = planDepot;

            // Fields are loaded before subscribing, so no handler can run while fQueryFields is
            // still null.
            _Initialize();
            _Subscribe();
        }

        public void Dispose()
        {
            fPubSub?.Purge();
            this.Nullify();
        }

        public IEnumerable<IQueryPlan> SelectPlans(string listId)
        {
            return fQueryPlans.Select(listId);
        }

        public IQueryPlan FindPlan(string filepath)
        {
            return fQueryPlans.Find(filepath);
        }

        private void _Initialize()
        {
            // If the fields file is missing or unreadable, the error is logged and an empty
            // FieldDepot is used instead of failing construction.
            try
            {
                fQueryFields = fFieldsPath.XmlToObject<FieldDepot>();
            }
            catch (Exception ex)
            {
                fQueryFields = new FieldDepot();
                fLogger.Error(ex);
            }
        }

        private void _Subscribe()
        {
            fPubSub
                .Subscribe<FetchQueryData>(_Handle)
                .Subscribe<QueryFieldsUpdated>(_Handle)
                .Subscribe<SaveQueryPlan>(_Handle);
        }

        private void _Handle(FetchQueryData e)
        {
            var plans = fQueryPlans.Select(e.ListId);
            var common = fQueryFields.CommonFields;
            var fields = fQueryFields.ListFields(e.ListId);
            fPubSub.Publish(new QueryDataFetched(e, plans, common, fields));
        }

        private void _Handle(QueryFieldsUpdated e)
        {
            if (e.IsValid)
            {
                fQueryFields.Update(e.CommonFields, e.ListId, e.ListFields);
                fFieldsPath.ObjectToXml(fQueryFields);
            }
        }

        private void _Handle(SaveQueryPlan e)
        {
            // The new flag and the plan already stored at that path are read before Save, so the
            // published event can report the state from before the save.
            bool wasNew = e.Plan.IsNew;
            var plan = fQueryPlans.Find(e.Plan.FilePath);

            var newPlan = fQueryPlans.Save(e.Plan, e.Name);
            // The added event is published only when the save request carries a name.
            if (e.Name.HasValue())
            {
                fPubSub.Publish(new QueryPlanAdded(e, newPlan) { SourcePlan = plan, WasNew = wasNew });
            }
        }

        private IPubSub fPubSub;
        private IXLogger2 fLogger;
        private string fFieldsPath;
        private FieldDepot fQueryFields;
        private QueryPlanDepot fQueryPlans;
    }
}
